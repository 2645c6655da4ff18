/*
 * Gives scripts nbtcompoundwritefile(compound, fileName[, makeCopy]): it validates the count and
 * the compound, then hands the compound, the file name and the makeCopy flag to
 * UNbtUtils.WriteFile and returns the bool it reports.
 */
using Sputnik.LEnums;
using Sputnik.LEngine;
using Sputnik.LInterfaces;
using Sputnik.LNbt;
using Sputnik.LUtils;

namespace Sputnik.UParser.LSpk.LFunctions.LBinary.LNbt.LCompound
{
    public class USpkFuncNbtCompoundWriteFile : IUFunction
    {
        public USpkFuncNbtCompoundWriteFile() { }

        public string FunctionName => "nbtcompoundwritefile";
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
                stack.Handler.ThrowException(UError.FunctionWrongParamCount, "%s() requires 2 or 3 params", FunctionName);
                stack.ResetRetVar();
                return;
            }

            NbtTagCompound pNbt = args[0].GetSv(paramStack).GetObject<NbtTagCompound>();
            // A null compound raises ObjectNull and resets the return variable, so no file is
            // written.
            if (pNbt == null)
            {
                stack.Handler.ThrowException(UError.ObjectNull, "%s() expects an nbt compound", FunctionName);
                stack.ResetRetVar();
                return;
            }

            USv pFileName = args[1].GetSv(paramStack);

            // makeCopy defaults to true; a third argument replaces it through USv's explicit bool
            // conversion, not ToBool.
            bool makeCopy = true;
            if (args.Count >= 3)
                makeCopy = (bool)args[2].GetSv(paramStack);

            // The file name also comes from an explicit conversion, to string; WriteFile's result
            // is passed to the script unchanged.
            bool result = UNbtUtils.WriteFile(pNbt, (string)pFileName, makeCopy);
            stack.SetRetVar(result);
        }
    }
}
