/*
 * Creates a new enum at run time. It builds a USpkEnum token, optionally seeds it with entries
 * taken from an array argument, and sends it through the interpreter's AddTokens path, the same
 * path parsed code takes. The result is whether the enum list holds the name afterwards, so
 * success depends on registration and not on building the token.
 */
namespace Sputnik.UParser.LSpk.LFunctions.LProgram.LEnum {
    using System;
    using Sputnik.LEngine;
    using Sputnik.LEnums;
    using Sputnik.LInterfaces;

    /// <summary>
    /// Class USpkFuncEnumCreate
    /// </summary>
    public class USpkFuncEnumCreate : IUFunction {

        public USpkFuncEnumCreate() {
        }

        public String FunctionName {
            get { return "enumcreate" ; }
        }

        public bool IsFunction {
            get { return true; }
        }

        public USpkFunctionArgs FunctionArgs {
            get { return new USpkFunctionArgs(); }
        }

        public UFunctionFlags FunctionFlags {
            get { return UFunctionFlags.None; }
        }
 
        public bool IsFunctionDisposed { get; set; }

        public void FunctionDispose() {
            if (IsFunctionDisposed) {
                return;
            }
            IsFunctionDisposed = true;
        }

        public USv FunctionGetDefaultArg(int index, UStack paramStack, UStack stack) {
            return new USv();
        }

        /// <summary>
        /// Takes one to three arguments: the enum name, an optional namespace name and an optional
        /// array of initial entries.
        /// </summary>
        public void FunctionExecute(USpkComputableList args, UStack paramStack, UStack stack) {
            if (args.Count != 1 && args.Count != 2 && args.Count != 3) {
                stack.Handler.ThrowException(UError.FunctionWrongParamCount, "%s() requires 1, 2 or 3 params", FunctionName);
                stack.ResetRetVar();
                return;
            }
            String name = args[0].GetSv(paramStack).ToStringLc();
            // An empty name or an already registered name returns false before anything is built,
            // so this call never replaces an existing enum.
            if (String.IsNullOrEmpty(name) || stack.Spk.EnumList.KeyExists(name)) {
                stack.SetRetVar(false);
                return;
            }
            // With one argument the namespace part is empty and the literal becomes '#'. With
            // namespace "app" the concatenation below yields '#app'.
            String namespaceName = args.Count >= 2 ? args[1].GetSv(paramStack).ToStringLc() : "";
            USpkComputableList tokenList = new USpkComputableList();
            USpkEnum enumerator = new USpkEnum(new USpkStaticStringLiteral("'#" + namespaceName + "'"), new USpkIdentifier(name), null);
            USv argsArray = args.Count >= 3 ? args[2].GetSv(paramStack) : null;
            // A third argument that is not an array is ignored. Each array value goes through
            // Clone() before it is stored under its key.
            if (argsArray != null && argsArray.Type == USvType.Array) {
                foreach (var iter in argsArray.GetArray().GetHash()) {
                    enumerator.Vars.Set(iter.Key, iter.Value.Clone());
                }
            }
            tokenList.Add(enumerator);
            stack.Spk.AddTokens(tokenList, stack);
            // Success is read back from EnumList after AddTokens, so a token that AddTokens did
            // not register gives false.
            stack.SetRetVar(stack.Spk.EnumList.KeyExists(name));
        }
    }
}
