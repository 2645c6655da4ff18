/*
 * Script function unpacksingle reads one value out of a byte string at a chosen position, using an
 * endian string and UBitConverter.UnpackSingle. The optional third argument is an offset. It goes
 * through UMathUtils.OffsetCalc together with the buffer length, and only the computed Start is
 * used. The value produced is set as the result with no further wrapping.
 */
using Sputnik.LBinary;
using Sputnik.LEngine;
using Sputnik.LEnums;
using Sputnik.LInterfaces;
using Sputnik.LUtils;

namespace Sputnik.UParser.LSpk.LFunctions.LBinary.LBitConversion {
    public class USpkFuncUnpackSingle : IUFunction {
        public string FunctionName {
            get {
                return "unpacksingle";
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
            // Two or three arguments are allowed; any other count raises the error and clears the
            // return slot.
            if(args.Count != 2 && args.Count != 3) {
                stack.Handler.ThrowException(UError.FunctionWrongParamCount, "%s() requires 2 or 3 params", FunctionName);
                stack.ResetRetVar();
                return;
            }

            string endian = args[0].GetSv(paramStack).ToString();
            UByteString bin = args[1].GetSv(paramStack).ToBinary();
            // Without a third argument the offset is 0, so the read starts from that requested
            // position.
            int offsetCalcData = args.Count >= 3 ? args[2].GetSv(paramStack).ToInt32() : 0;
            // OffsetCalc receives the buffer length so it can resolve the requested offset against
            // this buffer. Only the Start field of its result is used afterwards.
            UMathUtils.UOffsetElem offsetElem = UMathUtils.OffsetCalc(bin.Data.Length, offsetCalcData);

            // The whole byte array is passed along with the start position, not a cut copy of it.
            USv sv = UBitConverter.UnpackSingle(endian, (uint)offsetElem.Start, bin.Data);
            stack.SetRetVar(sv);
        }
    }
}
