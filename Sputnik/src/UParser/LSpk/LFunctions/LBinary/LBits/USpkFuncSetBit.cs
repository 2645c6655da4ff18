/*
 * Implements setbit. The first argument is read as a UByteString, converted to binary first when
 * needed, and the second is read as a bit index. An optional third argument picks which
 * UBinaryUtils.SetBit overload runs, and that overload's boolean result is the return value.
 */
using Sputnik.LBinary;
using Sputnik.LEngine;
using Sputnik.LUtils;
using System;
using Sputnik.LEnums;

namespace Sputnik.UParser.LSpk.LFunctions.LBinary.LBits
{
    /// <summary>
    /// Sets the value of the bit at the specific position.
    /// </summary>
    public class USpkFuncSetBit : LInterfaces.IUFunction
    {
        public USpkFuncSetBit()
        {
        }

        public string FunctionName
        {
            get
            {
                return "setbit";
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

        public void FunctionDispose()
        {
            if (IsFunctionDisposed)
            {
                return;
            }
            IsFunctionDisposed = true;
        }

        /// <summary>
        /// Returns a new empty USv for any index, so none of the three arguments has a default.
        /// </summary>
        public USv FunctionGetDefaultArg(int index, UStack paramStack, UStack stack)
        {
            return new USv();
        }

        public void FunctionExecute(USpkComputableList args, UStack paramStack, LEngine.UStack stack)
        {
            // Two or three arguments are accepted. Other counts raise FunctionWrongParamCount and
            // reset the return value.
            if (args.Count != 2 &&
                args.Count != 3
                )
            {
                stack.Handler.ThrowException(UError.FunctionWrongParamCount, "%s() requires at 2 or 3 params", FunctionName);
                stack.ResetRetVar();
                return;
            }

            USv binary = args[0].GetSv(paramStack);
            if (binary.Type != USvType.Binary)
            {
                binary.ChangeToBinary();
            }
            UByteString bin = binary.ToBinary();

            int index = args[1].GetSv(paramStack).ToInt32();

            // Because && short-circuits, args[2] is evaluated only when a third argument was
            // passed. Otherwise the flag is false and is not used.
            bool usePointValue = args.Count >= 3 && args[2].GetSv(paramStack).ToBool();


            // With three arguments the overload that takes a value is called, so setbit(b, 3,
            // false) calls SetBit(bin, 3, false). With two arguments, setbit(b, 3) calls the
            // two-argument SetBit(bin, 3).
            bool value = args.Count >= 3 ? UBinaryUtils.SetBit(bin, index, usePointValue) : UBinaryUtils.SetBit(bin, index);

            stack.SetRetVar(value);

        }

    }
}
