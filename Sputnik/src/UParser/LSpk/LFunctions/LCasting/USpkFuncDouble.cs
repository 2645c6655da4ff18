using Sputnik.LEngine;
using Sputnik.LEnums;
using Sputnik.LInterfaces;


namespace Sputnik.UParser.LSpk.LFunctions.LCasting
{
    public class USpkFuncDouble : IUFunction
    {
        public string FunctionName {
            get {
                return "double";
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

        /// <summary>
        /// Every index gives a new empty value; double defines no default arguments.
        /// </summary>
        public USv FunctionGetDefaultArg(int index, UStack paramStack, UStack stack) {
            return new USv();
        }

        public void FunctionExecute(USpkComputableList args, UStack paramStack, UStack stack) {
            // Exactly one argument is allowed; any other count raises the error and clears the
            // return slot.
            if (args.Count != 1) {
                stack.Handler.ThrowException(UError.FunctionWrongParamCount, "%s() requires 1 param", FunctionName);
                stack.ResetRetVar();
                return;
            }
            stack.SetRetVar(new USv(args[0].GetSv(paramStack).ToDouble()));
        }
    }
}
