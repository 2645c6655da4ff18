/*
 * Script function that loads an NBT compound from a file path. The first argument is cast to a
 * string path. The optional second argument is cast to bool and chooses compressed reading, which
 * is the default when it is left out. The decoded root is written into the freshly reset return
 * variable with NbtBase.SetTagToSv.
 */
using Sputnik.LEngine;
using Sputnik.LEnums;
using Sputnik.LInterfaces;
using Sputnik.LNbt;
using Sputnik.LUtils;

namespace Sputnik.UParser.LSpk.LFunctions.LBinary.LNbt.LCompound {
    public class USpkFuncNbtCompoundReadFile : IUFunction {
        public USpkFuncNbtCompoundReadFile() {
        }


        public string FunctionName => "nbtcompoundreadfile";

        public bool IsFunction => true;

        public USpkFunctionArgs FunctionArgs => new USpkFunctionArgs();

        public UFunctionFlags FunctionFlags => UFunctionFlags.None;

        public bool IsFunctionDisposed { get; set; }

        public void FunctionDispose() {
            if (IsFunctionDisposed)
                return;
            IsFunctionDisposed = true;
        }

        public USv FunctionGetDefaultArg(int index, UStack paramStack, UStack stack) => new USv();

        public void FunctionExecute(USpkComputableList args, UStack paramStack, UStack stack) {
            // One or two arguments are valid, so zero or three or more are rejected.
            if (args.Count != 1 && args.Count != 2) {
                stack.Handler.ThrowException(UError.FunctionWrongParamCount, "%s() requires 1 or 2 params", FunctionName);
                stack.ResetRetVar();
                return;
            }

            USv sv = args[0].GetSv(paramStack);
            // With one argument compressed is true, while a call such as nbtcompoundreadfile(path,
            // false) passes false to ReadFile.
            bool compressed = (args.Count >= 2) ? (bool)args[1].GetSv(paramStack) : true;

            NbtTagCompound tagRoot = UNbtUtils.ReadFile((string)sv, compressed);
            stack.ResetRetVar();
            NbtBase.SetTagToSv(stack.GetRetVar(), tagRoot);
        }
    }
}
