/*
 * Implements binaryspin. It transforms a range of bytes with a signed delta and returns a new
 * UByteString built from the input. The range comes from UMathUtils.OffsetCalc, using an optional
 * start and an optional length. A positive or zero delta subtracts the delta from each byte. A
 * negative delta replaces each byte with the absolute delta minus that byte. Both forms wrap
 * modulo 256.
 */
using Sputnik.LBinary;
using Sputnik.LEngine;
using Sputnik.LUtils;
using System;
using Sputnik.LEnums;

namespace Sputnik.UParser.LSpk.LFunctions.LBinary.LCore
{
    public class USpkFuncBinarySpin : LInterfaces.IUFunction
    {
        public USpkFuncBinarySpin()
        {
        }

        public string FunctionName
        {
            get
            {
                return "binaryspin";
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
        /// No argument has a default; each call returns a new empty USv.
        /// </summary>
        public USv FunctionGetDefaultArg(int index, UStack paramStack, UStack stack)
        {
            return new USv();
        }

        public void FunctionExecute(USpkComputableList args, UStack paramStack, LEngine.UStack stack)
        {
            // Two to four arguments are accepted. Other counts raise FunctionWrongParamCount and
            // reset the return value.
            if (args.Count != 2 &&
                args.Count != 3 &&
                args.Count != 4)
            {
                stack.Handler.ThrowException(UError.FunctionWrongParamCount, "%s() requires 2, 3 or 4 params", FunctionName);
                stack.ResetRetVar();
                return;
            }

            UByteString bin = args[0].GetSv(paramStack).ToBinary();
            int delta = args[1].GetSv(paramStack).ToInt32();

            // The start defaults to 0. A length is used only when a fourth argument is present.
            int startPos = args.Count >= 3 ? args[2].GetSv(paramStack).ToInt32() : 0;
            bool useLength = args.Count >= 4;
            int length = useLength ? args[3].GetSv(paramStack).ToInt32() : 0;

            // OffsetCalc works against the byte count. When it reports the range as invalid, an
            // empty UByteString is returned.
            UMathUtils.UOffsetElem off = UMathUtils.OffsetCalc(bin.Data.Length, startPos, useLength, length);

            if (!off.IsValid)
            {
                stack.SetRetVar(new UByteString());
                return;
            }

            bool isNeg = false;

            if (delta < 0)
            {
                delta = Math.Abs(delta);
                isNeg = true;
            }

            // Only the low 8 bits of the delta are kept. For example, 300 becomes 44.
            byte realDelta = (byte)delta;

            // The loop writes into this UByteString built from bin, and that object is what gets
            // returned.
            UByteString data = new UByteString(bin);

            for (int j = off.Start; j < off.Start + off.Length; j++)
            {
                if (!isNeg)
                {
                    // Byte arithmetic wraps. For example, byte 5 with delta 10 becomes 251.
                    data.Data[j] -= realDelta;
                }
                else
                {
                    // Negative mode: with delta -10, byte 3 becomes 7 and byte 20 becomes
                    // (byte)(10 - 20), which is 246.
                    data.Data[j] = (byte)(realDelta - data.Data[j]);
                }
            }

            stack.SetRetVar(data);
        }

    }
}
