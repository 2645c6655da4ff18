/*
 * Script function that allocates memory through UMarshalHelper.MemAlloc and returns its result. It
 * takes a size and an optional fill byte, which defaults to 0 when only the size is given.
 */
using Sputnik.LEngine;
using Sputnik.LMarshal;
using Sputnik.LEnums;
using Sputnik.LInterfaces;

namespace Sputnik.UParser.LSpk.LFunctions.LMemory
{
    public class USpkFuncAlloc : IUFunction
    {
        #region Helpers

        #endregion

        #region Public

        public string FunctionName => @"alloc";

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
            // One argument gives the size; a second gives the byte value passed as the
            // initialization value.
            if (args.Count != 1 && args.Count != 2)
            {
                stack.Handler.ThrowException(UError.FunctionWrongParamCount, @"%s() requires 1 or 2 params", FunctionName);
                stack.ResetRetVar();
                return;
            }
            // The size is converted with ToInt32, and no bounds are checked here, so zero or
            // negative sizes reach MemAlloc as they are.
            var size = args[0].GetSv(paramStack).ToInt32();
            // The second argument is converted with ToByte, so it is narrowed to a single byte
            // before use.
            var initializationValue = args.Count == 2 ? args[1].GetSv(paramStack).ToByte() : (byte)0;
            var ret = UMarshalHelper.MemAlloc(size, initializationValue);
            // MemAlloc's result goes straight to the script, so any failure signal it returns
            // reaches the caller unchanged.
            stack.SetRetVar(ret);
        }

        #endregion

        #region Class

        #endregion
    }
    
}
