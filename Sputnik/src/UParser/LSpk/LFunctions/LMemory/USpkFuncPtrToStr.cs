/*
 * Script function that reads a string from a native pointer. The encoding is chosen by a numeric
 * type, each mapped to one Marshal.PtrToString method. Any exception raised during the read is
 * caught and turns into a cleared return value, with no error reported.
 */
using System.Runtime.InteropServices;
using Sputnik.LEngine;
using Sputnik.LMarshal;
using Sputnik.LEnums;
using Sputnik.LInterfaces;

namespace Sputnik.UParser.LSpk.LFunctions.LMemory
{
    public class USpkFuncPtrToStr : IUFunction
    {
        #region Helpers

        #endregion
        
        #region Public

        public string FunctionName => @"ptrtostr";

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
            // Exactly two arguments are required: the pointer and the encoding type.
            if (args.Count != 2)
            {
                stack.Handler.ThrowException(UError.FunctionWrongParamCount, @"%s() requires 2 params", FunctionName);
                stack.ResetRetVar();
                return;
            }
            var ptr = args[0].GetSv(paramStack).ToIntPtr();
            // The type must be 0 for ANSI, 1 for UTF-16, 2 for BSTR or 3 for the platform default;
            // any other number is rejected.
            var type = args[1].GetSv(paramStack).ToInt32();
            try
            {
                switch (type)
                {
                    case 0:
                        stack.SetRetVar(Marshal.PtrToStringAnsi(ptr), true);
                        break;
                    case 1:
                        stack.SetRetVar(Marshal.PtrToStringUni(ptr), true);
                        break;
                    case 2:
                        stack.SetRetVar(Marshal.PtrToStringBSTR(ptr), true);
                        break;
                    case 3:
                        stack.SetRetVar(Marshal.PtrToStringAuto(ptr), true);
                        break;
                    default:
                        // Here the return value is cleared before the error is reported, and this
                        // happens inside the try, so an exception from ThrowException is also
                        // caught below.
                        stack.ResetRetVar();
                        stack.Handler.ThrowException(UError.FunctionWrongParamType, 
                            @"%s() type '%d' is invalid", FunctionName, type);
                        break;
                }
            }
            catch
            {
                // Any exception from the Marshal call or the handler ends here and leaves the
                // return value cleared.
                stack.ResetRetVar();
            }
        }

        #endregion

        #region Class

        #endregion
    }
}
