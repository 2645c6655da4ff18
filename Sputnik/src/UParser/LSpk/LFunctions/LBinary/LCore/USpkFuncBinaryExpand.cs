/*
 * Implements binaryexpand. It reads a byte string plus an optional start index and length, and
 * passes them to UByteStringUtils.BinaryExpand. The string it builds becomes the return value. The
 * print variants use the same argument handling but write the string to the console instead.
 */
using Sputnik.LBinary;
using Sputnik.LEngine;
using Sputnik.LUtils;
using Sputnik.LEnums;

namespace Sputnik.UParser.LSpk.LFunctions.LBinary.LCore
{
    public class USpkFuncBinaryExpand : LInterfaces.IUFunction
    {
        public USpkFuncBinaryExpand()
        {
        }

        public string FunctionName
        {
            get
            {
                return "binaryexpand";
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
        /// Only the first call changes IsFunctionDisposed.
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
        /// Returns a new empty USv for any index, so the optional arguments get their defaults
        /// inside FunctionExecute instead.
        /// </summary>
        public USv FunctionGetDefaultArg(int index, UStack paramStack, UStack stack)
        {
            return new USv();
        }

        public void FunctionExecute(USpkComputableList args, UStack paramStack, LEngine.UStack stack)
        {
            // One to three arguments are accepted. Any other count raises FunctionWrongParamCount
            // and resets the return value.
            if (args.Count != 1 &&
                args.Count != 2 &&
                args.Count != 3
                )
            {
                stack.Handler.ThrowException(UError.FunctionWrongParamCount, "%s() requires 1, 2 or 3 params", FunctionName);
                stack.ResetRetVar();
                return;
            }

            UByteString init = args[0].GetSv(paramStack).ToBinary();
            // The start defaults to 0 when only the byte string is given.
            int startIdx = args.Count > 1 ? args[1].GetSv(paramStack).ToInt32() : 0;
            int   length = args.Count > 2 ? args[2].GetSv(paramStack).ToInt32() : 0;

            // The offsets flag is true only when a length was passed. With two arguments the start
            // is still passed, but with the flag false and a length of 0.
            bool useOffsets = args.Count >= 3;

            // SetRetVar receives the expanded string together with an extra argument of true,
            // which the print variants do not use.
            stack.SetRetVar(UByteStringUtils.BinaryExpand(init, startIdx, useOffsets, length), true);
        }

    }
}
