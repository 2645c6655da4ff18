/*
 * Script function binnew returns a new byte array of a requested length. When a fill byte is given
 * it comes from UBinaryUtils.NewByteArray, otherwise from NewZeroByteArray.
 */
using Sputnik.LEngine;
using Sputnik.LUtils;
using Sputnik.LInterfaces;
using Sputnik.LEnums;


namespace Sputnik.UParser.LSpk.LFunctions.LBinary
{
    public class USpkFuncBinNew : IUFunction
    {
        public string FunctionName {
            get {
                return "binnew";
            }
        }

        public bool IsFunction {
            get {
                return true;
            }
        }

        public USpkFunctionArgs FunctionArgs {
            get {
                return new USpkFunctionArgs();
            }
        }

        public UFunctionFlags FunctionFlags {
            get {
                return UFunctionFlags.None;
            }
        }

        public bool IsFunctionDisposed { get; set; }


        public void FunctionDispose() {
            if(IsFunctionDisposed)
                return;
            IsFunctionDisposed = true;
        }

        public USv FunctionGetDefaultArg(int index, UStack paramStack, UStack stack) {
            return new USv();
        }

        public void FunctionExecute(USpkComputableList args, UStack paramStack, UStack stack) {
            // One or two arguments are allowed; any other count raises the error and clears the
            // return slot.
            if(args.Count != 1 && args.Count != 2) {
                stack.Handler.ThrowException(UError.FunctionWrongParamCount, "%s() requires at 1 or 2 params", FunctionName);
                stack.ResetRetVar();
                return;
            }
            // The length is read as a 32-bit integer and passed on unchecked, so zero or negative
            // lengths are left to the UBinaryUtils helpers.
            int length = args[0].GetSv(paramStack).ToInt32();
            // With a single argument b stays 0 and goes unused, because the next line picks
            // NewZeroByteArray instead.
            byte b = args.Count >= 2 ? args[1].GetSv(paramStack).ToByte() : (byte)0;
            // For example, binnew(4, 255) calls NewByteArray with byte 255 and length 4, while
            // binnew(4) calls NewZeroByteArray with length 4.
            byte[] buff = args.Count >= 2 ? UBinaryUtils.NewByteArray(b, length) : UBinaryUtils.NewZeroByteArray(length);

            stack.SetRetVar(new USv(buff));
        }
    }
}
