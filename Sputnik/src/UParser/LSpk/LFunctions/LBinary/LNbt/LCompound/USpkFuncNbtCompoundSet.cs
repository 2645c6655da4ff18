/*
 * Gives scripts nbtcompoundset(compound, name, value): after the count and null checks,
 * NbtBase.ConvSvToTag converts the value to an NBT tag, which is stored in the compound under the
 * name's text.
 */
using Sputnik.LEnums;
using Sputnik.LEngine;
using Sputnik.LInterfaces;
using Sputnik.LNbt;

namespace Sputnik.UParser.LSpk.LFunctions.LBinary.LNbt.LCompound
{
    public class USpkFuncNbtCompoundSet : IUFunction
    {
        public USpkFuncNbtCompoundSet() { }

        public string FunctionName => "nbtcompoundset";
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
            if (args.Count != 3)
            {
                // Exactly three arguments are required; otherwise the error is raised and the
                // return variable reset.
                stack.Handler.ThrowException(UError.FunctionWrongParamCount, "%s() requires 3 params", FunctionName);
                stack.ResetRetVar();
                return;
            }

            NbtTagCompound pNbt = args[0].GetSv(paramStack).GetObject<NbtTagCompound>();
            if (pNbt == null)
            {
                stack.Handler.ThrowException(UError.ObjectNull, "%s() expects an nbt compound", FunctionName);
                stack.ResetRetVar();
                return;
            }

            USv pName = args[1].GetSv(paramStack);
            string tagName = pName.ToString();

            USv pValue = args[2].GetSv(paramStack);

            // The same name goes to ConvSvToTag and SetTag, so the built tag and its key in the
            // compound agree.
            NbtBase pTag = NbtBase.ConvSvToTag(tagName, pValue);
            pNbt.SetTag(tagName, pTag);
            // Returns true whenever a compound was found; no HasKey check is made, so the result
            // does not tell whether the key existed before.
            stack.SetRetVar(true);
        }
    }
}
