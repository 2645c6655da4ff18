/*
 * Exposes the script function print, which evaluates each argument against the parameter stack and
 * writes its string form to the console of the engine reached through the stack, with no separator
 * and no trailing newline.
 */
using Sputnik.LEngine;
using Sputnik.LInterfaces;

namespace Sputnik.UParser.LSpk.LFunctions.LConsole
{
    public class USpkFuncPrint : IUFunction
    {
        public string FunctionName
        {
            get
            {
                return "print";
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
                // A new, empty argument description is built on every read, so no two callers
                // share one instance.
                USpkFunctionArgs args = new();
                return args;
            }
        }

        public LEnums.UFunctionFlags FunctionFlags
        {
            get
            {
                return LEnums.UFunctionFlags.None;
            }
        }

        public bool IsFunctionDisposed
        {
            get;
            set;
        }

        public void FunctionDispose()
        {
            if (IsFunctionDisposed)
            {
                return;
            }

            // Disposal only sets the flag; a second call returns early and changes nothing.
            IsFunctionDisposed = true;
        }

        public USv FunctionGetDefaultArg(int index, UStack paramStack, UStack stack)
        {
            return new();
        }

        public void FunctionExecute(USpkComputableList args, UStack paramStack, UStack stack)
        {
            foreach (USpkComputable param in args.Computables)
            {
                USv paramValue = param.GetSv(paramStack);
                // Arguments are written in call order straight after one another, so two arguments
                // appear with nothing between them; with no arguments the loop body never runs and
                // nothing is written.
                stack.Spk.Console.Write(paramValue.ToString());
            }
        }
    }
}
