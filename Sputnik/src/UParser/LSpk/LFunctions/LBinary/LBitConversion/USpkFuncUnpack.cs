/*
 * Script function unpack decodes a byte string with a format string through UBitConverter.Unpack,
 * then shapes the result according to an optional third mode argument. Argument 1 is turned into
 * binary first. An empty buffer makes the function return a reset value before the format or the
 * mode is even evaluated. Mode 1 joins the elements, mode 2 takes the first entry, mode 3 unwraps
 * a one-element list, and any other mode returns the whole result.
 */
using Sputnik.LEngine;
using Sputnik.LBinary;
using Sputnik.LInterfaces;
using Sputnik.LUtils;
using Sputnik.LEnums;

namespace Sputnik.UParser.LSpk.LFunctions.LBinary.LBitConversion {
    public class USpkFuncUnpack : IUFunction {
        public string FunctionName {
            get {
                return "unpack";
            }
        }

        public bool IsFunction {
            get {
                return true;
            }
        }

        public USpkFunctionArgs FunctionArgs {
            get {
                return new USpkFunctionArgs();
            }
        }

        public UFunctionFlags FunctionFlags {
            get {
                return UFunctionFlags.None;
            }
        }

        public bool IsFunctionDisposed { get; set; }


        public void FunctionDispose() {
            if(IsFunctionDisposed)
                return;
            IsFunctionDisposed = true;
        }

        public USv FunctionGetDefaultArg(int index, UStack paramStack, UStack stack) {
            return new USv();
        }

        public void FunctionExecute(USpkComputableList args, UStack paramStack, UStack stack) {
            // Two or three arguments are allowed; any other count raises the error and clears the
            // return slot.
            if(args.Count != 2 && args.Count != 3) {
                stack.Handler.ThrowException(UError.FunctionWrongParamCount, "%s() requires 2 or 3 params", FunctionName);
                stack.ResetRetVar();
                return;
            }
            USv sv = args[1].GetSv(paramStack);
            UByteString bin = sv.ToBinary();
            // With empty input Unpack is never called, so neither the format nor the mode argument
            // is evaluated.
            if(bin.Data.Length == 0) {
                stack.ResetRetVar();
                return;
            }
            // The mode defaults to 0, which falls to the default branch and returns the whole
            // result array.
            int cutMode = 0;
            if(args.Count > 2)
                cutMode = args[2].GetSv(paramStack).ToInt32();
            UAv av = UBitConverter.Unpack(args[0].GetSv(paramStack).ToString(), bin);
            if(av != null) {
                switch(cutMode) {
                    case 1:
                        // Mode 1 joins the elements with an empty separator, so nothing is placed
                        // between neighbouring values.
                        stack.SetRetVar(av.JoinArray(""), true);
                        break;
                    // return first key
                    case 2:
                        // Mode 2 returns only the value of the first pair the hash enumeration
                        // yields. If the enumeration yields nothing, this branch sets no return
                        // value.
                        foreach(var kvp in av.GetHash()) {
                            stack.SetRetVar(kvp.Value);
                            break;
                        }
                        break;
                    // return single/array instead of hash
                    case 3:
                        // Mode 3 unwraps only when the result is in array form and holds exactly
                        // one element. Shift removes that element, and a null element resets the
                        // return slot. In every other case the whole result is returned, as in the
                        // default branch.
                        if(av.Count == 1 && av.IsArray) {
                            USv set;
                            av.Shift(out set);
                            if(set == null)
                                stack.ResetRetVar();
                            else
                                stack.SetRetVar(set);
                        } else
                            stack.SetRetVar(new USv(av));
                        break;
                    default:
                        stack.SetRetVar(new USv(av));
                        break;
                }
            }
            else
                stack.ResetRetVar();
        }
    }
}
