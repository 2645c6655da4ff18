/*
 * Exposes vprintf, which treats the first argument as a format string and each later argument that
 * is an array as one set of values for it. The format is applied once per array, the pieces are
 * joined in order, and the joined text is written to the console without a newline. Fewer than two
 * arguments raise a wrong-parameter-count error before any argument is evaluated.
 */
using Sputnik.LEngine;
using Sputnik.LEnums;
using Sputnik.LInterfaces;
using Sputnik.LString;
using Sputnik.LUtils;

namespace Sputnik.UParser.LSpk.LFunctions.LConsole
{
    public class USpkFuncVPrintf : IUFunction
    {
        public string FunctionName
        {
            get
            {
                return "vprintf";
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

            IsFunctionDisposed = true;
        }

        public USv FunctionGetDefaultArg(int index, UStack paramStack, UStack stack)
        {
            return new();
        }

        public void FunctionExecute(USpkComputableList args, UStack paramStack, UStack stack)
        {
            if (args.Count < 2)
            {
                stack.Handler.ThrowException(
                    UError.FunctionWrongParamCount,
                    "%s() requires at least 2 params",
                    FunctionName);
                // After the error is raised the return variable is reset and execution stops, so
                // no argument is evaluated.
                stack.ResetRetVar();
                return;
            }

            USv paramValue;


            using (UStringBuilder stackString = new())
            {
                USv[] stackVars;
                string result;
                // The format is evaluated once here; the loop below skips index 0 so the first
                // argument is not evaluated a second time.
                string format = args[0].GetSv(paramStack).ToString();
                int index = 0;

                foreach (USpkComputable param in args.Computables)
                {
                    // Skip the first param
                    if (index == 0)
                    {
                        index++;
                        continue;
                    }

                    paramValue = param.GetSv(paramStack);

                    // Arguments that are not arrays are evaluated but add nothing, so
                    // vprintf("%s", "x") passes the count check yet writes an empty string.
                    if (paramValue.Type == USvType.Array)
                    {
                        stackVars = paramValue.GetArray().Values;

                        // Every array reuses the same format, so vprintf(fmt, a, b) appends two
                        // formatted copies of fmt back to back, the first filled from a and the
                        // second from b.
                        result = UStringUtils.Sprintf(format, stackVars);
                        stackString.Append(result);
                    }
                }
                // The console is written once, after all arrays are formatted, rather than once
                // per array.
                stack.Spk.Console.Write(stackString.ToString());
            }
        }
    }
}
