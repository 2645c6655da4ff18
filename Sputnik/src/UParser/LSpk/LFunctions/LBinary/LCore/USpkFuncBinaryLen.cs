/*
 * Implements binarylen, which has two modes. With one argument it reports the byte count of a
 * binary value, or -1 when the value is not binary. With two or three arguments it can also
 * enlarge the byte string to a new size, filling the added bytes with an optional byte value, and
 * it returns the resulting length. A non-binary value is never converted; it yields -1.
 */
using Sputnik.LBinary;
using Sputnik.LEngine;
using System;
using System.Linq;
using Sputnik.LEnums;

namespace Sputnik.UParser.LSpk.LFunctions.LBinary.LCore
{
    public class USpkFuncBinaryLen : LInterfaces.IUFunction
    {
        public USpkFuncBinaryLen()
        {
        }

        public string FunctionName
        {
            get
            {
                return "binarylen";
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
        /// No argument has a default; any index gets a new empty USv.
        /// </summary>
        public USv FunctionGetDefaultArg(int index, UStack paramStack, UStack stack)
        {
            return new USv();
        }

        public void FunctionExecute(USpkComputableList args, UStack paramStack, LEngine.UStack stack)
        {
            if (args.Count != 1 &&
                args.Count != 2 &&
                args.Count != 3)
            {
                stack.Handler.ThrowException(UError.FunctionWrongParamCount, "%s() requires 1, 2 or 3 params", FunctionName);
                stack.ResetRetVar();
                return;
            }

            USv binary = args[0].GetSv(paramStack);

            // Query mode reads Data.Length directly and returns -1 for any non-binary type, such
            // as a string or a number.
            if (args.Count == 1)
            {
                if (binary.Type == USvType.Binary)
                {
                    stack.SetRetVar(binary.ToBinary().Data.Length);
                }
                else
                {
                    stack.SetRetVar(-1);
                }
                return;
            }

            if (args.Count <= 1)
            {
                stack.SetRetVar(-1);
                return;
            }

            if (binary.Type != USvType.Binary)
            {
                stack.SetRetVar(-1);
                return;
            }

            UByteString init = binary.ToBinary();

            // The new size is taken from the second argument. The fill byte defaults to 0 when no
            // third argument is given.
            int newSize = args[1].GetSv(paramStack).ToInt32();
            byte fill = args.Count > 2 ? args[2].GetSv(paramStack).ToByte() : (byte)0;

            // A size at or below the current length never shrinks the string. For example, a
            // 6-byte string with newSize 4 stays 6 bytes and 6 is returned.
            if (newSize <= init.Length)
            {
                stack.SetRetVar(init.Length);
                return;
            }

            int initial = init.Length;

            // Growing happens through the Length setter. Bytes from the old length up to newSize
            // are then touched only when the fill byte is not zero.
            init.Length = newSize;

            if (fill != 0)
            {
                // Example: with a length of 4, newSize 6 and fill 255, indexes 4 and 5 are set to
                // 255 and 6 is returned. With fill 0 the loop is skipped.
                for (int i = initial; i < newSize; i++)
                {
                    init.Data[i] = fill;
                }
            }

            stack.SetRetVar(init.Length);
        }

    }
}
