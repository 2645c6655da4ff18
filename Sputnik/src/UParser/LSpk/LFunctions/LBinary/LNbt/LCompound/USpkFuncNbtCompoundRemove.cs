/*
 * Gives scripts nbtcompoundremove(compound, name): FunctionExecute checks for two arguments, pulls
 * an NbtTagCompound out of the first, removes the tag keyed by the second's text and returns
 * whether a tag was there.
 */
using Sputnik.LEnums;
using Sputnik.LEngine;
using Sputnik.LInterfaces;
using Sputnik.LNbt;

namespace Sputnik.UParser.LSpk.LFunctions.LBinary.LNbt.LCompound
{
    public class USpkFuncNbtCompoundRemove : IUFunction
    {
        public USpkFuncNbtCompoundRemove() { }

        public string FunctionName => "nbtcompoundremove";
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
            if (args.Count != 2)
            {
                stack.Handler.ThrowException(UError.FunctionWrongParamCount, "%s() requires 2 params", FunctionName);
                stack.ResetRetVar();
                return;
            }

            NbtTagCompound pNbt = args[0].GetSv(paramStack).GetObject<NbtTagCompound>();
            // A null compound raises ObjectNull and resets the return variable, leaving nothing
            // removed.
            if (pNbt == null)
            {
                stack.Handler.ThrowException(UError.ObjectNull, "%s() expects an nbt compound", FunctionName);
                stack.ResetRetVar();
                return;
            }

            USv pName = args[1].GetSv(paramStack);
            // The key is the name argument's string form, so non-string names are matched by their
            // text.
            string tagName = pName.ToString();

            // HasKey is checked first so the result is informative: true after RemoveTag, false
            // when the key is absent and the compound is untouched.
            if (pNbt.HasKey(tagName))
            {
                pNbt.RemoveTag(tagName);
                stack.SetRetVar(true);
            }
            else
                stack.SetRetVar(false);
        }
    }
}
