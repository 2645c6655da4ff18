/*
 * Exposes println, which writes each argument's string form to the engine console on a line of its
 * own, or writes a single blank line when called with no arguments.
 */
using Sputnik.LEngine;
using Sputnik.LInterfaces;

namespace Sputnik.UParser.LSpk.LFunctions.LConsole
{
    public class USpkFuncPrintln : IUFunction
    {
        public string FunctionName
        {
            get
            {
                return "println";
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
                // A fresh, empty argument description is returned on every read.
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

            // Only the first call changes state; later calls return early above.
            IsFunctionDisposed = true;
        }

        public USv FunctionGetDefaultArg(int index, UStack paramStack, UStack stack)
        {
            return new();
        }

        public void FunctionExecute(USpkComputableList args, UStack paramStack, UStack stack)
        {
            // The empty-call branch is needed because the loop below would write nothing at all;
            // without it println() would not end the current line.
            if (args.Count <= 0)
            {
                stack.Spk.Console.WriteLine();
                return;
            }

            foreach (USpkComputable param in args.Computables)
            {
                USv paramValue = param.GetSv(paramStack);
                // Each argument gets its own WriteLine, so println("a", "b") prints a and b on
                // separate lines rather than joined together.
                stack.Spk.Console.WriteLine(paramValue.ToString());
            }
        }
    }
}
