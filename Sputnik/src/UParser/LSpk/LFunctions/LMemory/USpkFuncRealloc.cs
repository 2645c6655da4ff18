/*
 * Script function that resizes a memory block by passing the pointer and new size to
 * UMarshalHelper.MemRealloc, with a fixed third argument of 0, and returns that call's result. It
 * takes exactly two arguments.
 */
using Sputnik.LEngine;
using Sputnik.LMarshal;
using Sputnik.LEnums;
using Sputnik.LInterfaces;

namespace Sputnik.UParser.LSpk.LFunctions.LMemory
{
    public class USpkFuncRealloc : IUFunction
    {
        #region Helpers

        #endregion

        #region Public

        public string FunctionName => @"realloc";

        public bool IsFunction => true;

        public USpkFunctionArgs FunctionArgs => new USpkFunctionArgs();

        public UFunctionFlags FunctionFlags => UFunctionFlags.None;

        public bool IsFunctionDisposed { get; set; }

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
            // The pointer comes first and the new size second; no optional arguments are accepted.
            if (args.Count != 2)
            {
                stack.Handler.ThrowException(UError.FunctionWrongParamCount, @"%s() requires 2 params", FunctionName);
                stack.ResetRetVar();
                return;
            }
            var ptr = args[0].GetSv(paramStack).ToIntPtr();
            // The size is converted with ToInt32 and passed on without range checks.
            var size = args[1].GetSv(paramStack).ToInt32();
            var ret = UMarshalHelper.MemRealloc(ptr, size, 0);
            // MemRealloc's result is returned unchanged, so scripts must use this pointer rather
            // than the old one when it differs.
            stack.SetRetVar(ret);
        }

        #endregion

        #region Class

        #endregion
    }
}
