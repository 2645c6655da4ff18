/*
 * Script function that releases memory: it converts its one argument to a pointer, passes it to
 * UMarshalHelper.MemFree, and returns MemFree's result. It pairs with the alloc and realloc
 * functions, which produce such pointers.
 */
using Sputnik.LEngine;
using Sputnik.LMarshal;
using Sputnik.LEnums;
using Sputnik.LInterfaces;

namespace Sputnik.UParser.LSpk.LFunctions.LMemory
{
    public class USpkFuncFree : IUFunction
    {
        #region Helpers

        #endregion
        
        #region Public

        public string FunctionName => @"free";

        public bool IsFunction => true;

        public USpkFunctionArgs FunctionArgs => new USpkFunctionArgs();

        public UFunctionFlags FunctionFlags => UFunctionFlags.None;

        public bool IsFunctionDisposed { get; set; }

        /// <summary>
        /// Setting the flag after the first call turns later calls into no-ops.
        /// </summary>
        public void FunctionDispose()
        {
            if (IsFunctionDisposed)
                return;

            IsFunctionDisposed = true;
        }

        public USv FunctionGetDefaultArg(int index, UStack paramStack, UStack stack)
        {
            return new USv();
        }

        public void FunctionExecute(USpkComputableList args, UStack paramStack, UStack stack)
        {
            // Exactly one argument, the pointer, is accepted.
            if (args.Count != 1)
            {
                stack.Handler.ThrowException(UError.FunctionWrongParamCount, @"%s() requires 1 param", FunctionName);
                stack.ResetRetVar();
                return;
            }
            // The pointer is not checked here; zero or any other value goes to MemFree as given.
            var ptr = args[0].GetSv(paramStack).ToIntPtr();
            stack.SetRetVar(UMarshalHelper.MemFree(ptr));
        }

        #endregion

        #region Class

        #endregion
    }
    
}
