/*
 * Implements binarycrc16. It takes one argument, reads it as a UByteString and returns the 16-bit
 * checksum that UByteString.GetCrc16 computes over it.
 */
using Sputnik.LBinary;
using Sputnik.LEngine;
using Sputnik.LEnums;
using Sputnik.LUtils;

namespace Sputnik.UParser.LSpk.LFunctions.LBinary.LCore
{
    public class USpkFuncBinaryCrc16 : LInterfaces.IUFunction
    {
        public USpkFuncBinaryCrc16()
        {
        }

        public string FunctionName
        {
            get
            {
                return "binarycrc16";
            }
        }

        public bool IsFunction
        {
            get
            {
                return true;
            }
        }

        public USpkFunctionArgs FunctionArgs
        {
            get
            {
                return new USpkFunctionArgs();
            }
        }

        public UFunctionFlags FunctionFlags { get { return UFunctionFlags.None; } }

        public bool IsFunctionDisposed { get; set; }

        /// <summary>
        /// Only the first call sets IsFunctionDisposed.
        /// </summary>
        public void FunctionDispose()
        {
            if (IsFunctionDisposed)
            {
                return;
            }
            IsFunctionDisposed = true;
        }

        /// <summary>
        /// No argument has a default; a new empty USv is returned for any index.
        /// </summary>
        public USv FunctionGetDefaultArg(int index, UStack paramStack, UStack stack)
        {
            return new USv();
        }

        public void FunctionExecute(USpkComputableList args, UStack paramStack, LEngine.UStack stack)
        {
            // Any count other than one raises FunctionWrongParamCount and resets the return value.
            if (args.Count != 1)
            {
                stack.Handler.ThrowException(UError.FunctionWrongParamCount, "%s() requires 1 param", FunctionName);
                stack.ResetRetVar();
                return;
            }

            // Unlike the bit functions, there is no type check or ChangeToBinary call. ToBinary is
            // applied directly to the argument.
            UByteString bin = args[0].GetSv(paramStack).ToBinary();

            // The checksum is a ushort, so the returned number always lies in 0 to 65535.
            ushort checksum = bin.GetCrc16();

            stack.SetRetVar(checksum);
        }

    }
}
