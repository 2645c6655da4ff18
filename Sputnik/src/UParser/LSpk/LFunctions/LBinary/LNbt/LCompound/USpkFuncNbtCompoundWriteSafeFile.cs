/*
 * Gives scripts nbtcompoundwritesafefile(compound, fileName[, makeCopy]): it does the same checks
 * and argument handling as nbtcompoundwritefile, but the write goes through
 * UNbtUtils.WriteSafeFile, whose bool result is returned.
 */
using Sputnik.LEnums;
using Sputnik.LEngine;
using Sputnik.LInterfaces;
using Sputnik.LNbt;
using Sputnik.LUtils;

namespace Sputnik.UParser.LSpk.LFunctions.LBinary.LNbt.LCompound
{
    public class USpkFuncNbtCompoundWriteSafeFile : IUFunction
    {
        public USpkFuncNbtCompoundWriteSafeFile() { }

        public string FunctionName => "nbtcompoundwritesafefile";
        public bool IsFunction => true;
        public USpkFunctionArgs FunctionArgs => new USpkFunctionArgs();
        public UFunctionFlags FunctionFlags => UFunctionFlags.None;

        public bool IsFunctionDisposed { get; set; }
        public void FunctionDispose()
        {
            if (IsFunctionDisposed)
                return;

            IsFunctionDisposed = true;
        }

        public USv FunctionGetDefaultArg(int index, UStack paramStack, UStack stack)
        {
            return new USv();
        }

        public void FunctionExecute(USpkComputableList args, UStack paramStack, UStack stack)
        {
            if (args.Count != 2 && args.Count != 3)
            {
                // Two or three arguments are allowed; any other count raises the error and resets
                // the return variable.
                stack.Handler.ThrowException(UError.FunctionWrongParamCount, "%s() requires 2 or 3 params", FunctionName);
                stack.ResetRetVar();
                return;
            }

            NbtTagCompound pNbt = args[0].GetSv(paramStack).GetObject<NbtTagCompound>();
            if (pNbt == null)
            {
                // A null compound is reported as ObjectNull and the return variable is reset
                // before anything is written.
                stack.Handler.ThrowException(UError.ObjectNull, "%s() expects an nbt compound", FunctionName);
                stack.ResetRetVar();
                return;
            }

            USv pFileName = args[1].GetSv(paramStack);

            // Defaults to true when the third argument is missing; when present it is read with
            // USv's explicit bool conversion.
            bool makeCopy = true;
            if (args.Count >= 3)
                makeCopy = (bool)args[2].GetSv(paramStack);

            // The file name is the second argument's explicit string conversion.
            bool result = UNbtUtils.WriteSafeFile(pNbt, (string)pFileName, makeCopy);
            stack.SetRetVar(result);
        }
    }
}
