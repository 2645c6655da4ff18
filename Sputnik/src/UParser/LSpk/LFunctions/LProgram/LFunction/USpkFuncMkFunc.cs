/*
 * Implements mkfunc, which builds a function value at run time from text. It takes parameter-list
 * and body strings plus an optional label and assembles them into one function declaration. The
 * declaration is parsed and must yield exactly one computable. That computable is then evaluated,
 * and the function wrapper it produces becomes the return value. Parse failures and wrong shapes
 * are raised as parse exceptions after the return value is cleared.
 */
using Sputnik.LEngine;
using Sputnik.LEnums;
using Sputnik.LInterfaces;

namespace Sputnik.UParser.LSpk.LFunctions.LProgram.LFunction {
    public class USpkFuncMkFunc : IUFunction {
        public USpkFuncMkFunc() { }

        public string FunctionName { get { return "mkfunc"; } }
        public bool IsFunction { get { return true; } }
        public USpkFunctionArgs FunctionArgs { get { return new USpkFunctionArgs(); } }
        public UFunctionFlags FunctionFlags { get { return UFunctionFlags.None; } }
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

        public void FunctionExecute(USpkComputableList args, UStack paramStack, UStack stack) {
            // One to three arguments are accepted, as parameter list, body and label; the last two
            // default to an empty string.
            if (args.Count != 1 && args.Count != 2 && args.Count != 3) {
                stack.Handler.ThrowException(UError.FunctionWrongParamCount, "%s() requires 1, 2 or 3 params", FunctionName);
                stack.ResetRetVar();
                return;
            }

            string func = args[0].GetSv(paramStack).ToString();
            string block = args.Count >= 2 ? args[1].GetSv(paramStack).ToString() : "";
            string source = args.Count >= 3 ? args[2].GetSv(paramStack).ToString() : "";

            // Doubled braces are literal, so mkfunc("$a, $b", "return $a + $b;") yields ''
            // Function($a, $b){return $a + $b;};
            string funcSource = $"'{source}' Function({func}){{{block}}};";
            string errorMessage = "";
            // A non-null errorMessage counts as failure even when a result comes back.
            UParserReturn<USpkDecls> parseRet = stack.Spk.Parser.Parse<USpkDecls>($"({FunctionName})", funcSource, false, out errorMessage);
            if (parseRet == null || errorMessage != null) {
                stack.ResetRetVar();
                stack.Spk.ThrowParseException($"{FunctionName}() Failed to parse source:\n{errorMessage}");
                return;
            }

            // The text must produce exactly one top-level computable; zero or several are
            // rejected.
            if (parseRet.ComputableList.Count != 1) {
                stack.ResetRetVar();
                stack.Spk.ThrowParseException($"{FunctionName}() Failed to parse source:\nCould not find function!");
                return;
            }

            USpkComputable comp = parseRet.ComputableList.Computables[0];
            // Evaluating the declaration on paramStack yields the function value, which must be a
            // function wrapper to be returned.
            USv funcSv = comp.GetSv(paramStack);
            if(!funcSv.ObjectIs<USpkSvFunction.USpkSvFunctionWrapper>()) {
                stack.ResetRetVar();
                stack.Spk.ThrowParseException($"{FunctionName}() Failed to parse source:\nCould not wrap function!");
                return;
            }

            stack.SetRetVar(funcSv);
        }
    }
}
