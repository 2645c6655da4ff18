/*
 * Implements binarymid. It takes a byte string, a start position and an optional length, and
 * returns the result of UByteStringUtils.BinaryMid for them.
 */
using Sputnik.LBinary;
using Sputnik.LEngine;
using Sputnik.LUtils;
using Sputnik.LEnums;

namespace Sputnik.UParser.LSpk.LFunctions.LBinary.LCore
{
    public class USpkFuncBinaryMid : LInterfaces.IUFunction
    {
        public USpkFuncBinaryMid()
        {
        }

        public string FunctionName
        {
            get
            {
                return "binarymid";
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
            // Two or three arguments are accepted. Otherwise FunctionWrongParamCount is raised and
            // the return value is reset.
            if (args.Count != 2 &&
                args.Count != 3)
            {
                stack.Handler.ThrowException(UError.FunctionWrongParamCount, "%s() requires 2 or 3 params", FunctionName);
                stack.ResetRetVar();
                return;
            }

            // ToBinary is applied directly, with no type check first.
            UByteString init = args[0].GetSv(paramStack).ToBinary();
            int startPos = args[1].GetSv(paramStack).ToInt32();
            // Without a third argument the length is 0 and the length flag below is false, so the
            // 0 is passed to BinaryMid only alongside that false flag.
            int length   = args.Count >= 3 ? args[2].GetSv(paramStack).ToInt32() : 0;

            bool useLen = args.Count >= 3;

            stack.SetRetVar(UByteStringUtils.BinaryMid(init, startPos, useLen, length));
        }

    }
}
