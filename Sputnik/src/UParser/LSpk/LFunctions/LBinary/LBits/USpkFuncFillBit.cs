/*
 * Implements fillbit. The first argument is read as a UByteString and passed with a boolean fill
 * value to UBinaryUtils.FillBit, and that call's boolean result becomes the return value. The
 * value is converted to binary first when needed, as in clearbit, but fillbit takes no bit index.
 */
using Sputnik.LBinary;
using Sputnik.LEngine;
using Sputnik.LUtils;
using System;
using Sputnik.LEnums;

namespace Sputnik.UParser.LSpk.LFunctions.LBinary.LBits
{
    public class USpkFuncFillBit : LInterfaces.IUFunction
    {
        public USpkFuncFillBit()
        {
        }

        public string FunctionName
        {
            get
            {
                return "fillbit";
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
        /// Idempotent: only the first call changes IsFunctionDisposed.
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
            // One or two arguments are accepted. Other counts raise FunctionWrongParamCount and
            // reset the return value.
            if (args.Count != 1 &&
                args.Count != 2
                )
            {
                stack.Handler.ThrowException(UError.FunctionWrongParamCount, "%s() requires at 1 or 2 params", FunctionName);
                stack.ResetRetVar();
                return;
            }

            USv binary = args[0].GetSv(paramStack);
            if (binary.Type != USvType.Binary)
            {
                binary.ChangeToBinary();
            }
            UByteString bin = binary.ToBinary();

            // With one argument the fill value is false. Because && short-circuits, args[1] is
            // read only when it exists, so fillbit(b) behaves like fillbit(b, false).
            bool fillValue = args.Count >= 2 && args[1].GetSv(paramStack).ToBool();


            bool value = UBinaryUtils.FillBit(bin, fillValue);

            stack.SetRetVar(value);

        }

    }
}
