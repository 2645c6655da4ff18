/*
 * Implements getbit, which reads a single bit. It takes two arguments, a value and a bit index.
 * The value is converted to binary if it is not already, and the index goes through ToInt32. The
 * boolean from UBinaryUtils.GetBit becomes the return value, so the result is true or false for
 * the bit at that position.
 */
using Sputnik.LBinary;
using Sputnik.LEngine;
using Sputnik.LUtils;
using System;
using Sputnik.LEnums;

namespace Sputnik.UParser.LSpk.LFunctions.LBinary.LBits
{
    public class USpkFuncGetBit : LInterfaces.IUFunction
    {
        public USpkFuncGetBit()
        {
        }

        public string FunctionName
        {
            get
            {
                return "getbit";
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
        /// Only the first call sets IsFunctionDisposed; later calls return at once.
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
        /// Returns a new empty USv for every index, so no argument has a default.
        /// </summary>
        public USv FunctionGetDefaultArg(int index, UStack paramStack, UStack stack)
        {
            return new USv();
        }

        public void FunctionExecute(USpkComputableList args, UStack paramStack, LEngine.UStack stack)
        {
            // Any count other than two raises FunctionWrongParamCount and resets the return value.
            if (args.Count != 2)
            {
                stack.Handler.ThrowException(UError.FunctionWrongParamCount, "%s() requires at 2 params", FunctionName);
                stack.ResetRetVar();
                return;
            }

            USv binary = args[0].GetSv(paramStack);
            if (binary.Type != USvType.Binary)
            {
                binary.ChangeToBinary();
            }
            UByteString bin = binary.ToBinary();

            // No range check is made here. Any int, including a negative one, is handed to GetBit.
            int index = args[1].GetSv(paramStack).ToInt32();

            bool value = UBinaryUtils.GetBit(bin, index);

            stack.SetRetVar(value);

        }

    }
}
