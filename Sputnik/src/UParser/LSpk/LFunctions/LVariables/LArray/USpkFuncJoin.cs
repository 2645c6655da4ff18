/*
 * Implements the script function join(array, glue = ""). UAv.JoinArray turns the first argument's
 * array into one string, using the glue between elements, and that string becomes the return
 * value. A wrong argument count raises a script error and clears the return value. A first
 * argument that yields no array returns an empty string rather than an error.
 */
using Sputnik.LInterfaces;
using Sputnik.LEngine;
using Sputnik.LUtils;
using Sputnik.LEnums;

namespace Sputnik.UParser.LSpk.LFunctions.LVariables.LArray
{
    public class USpkFuncJoin : IUFunction
    {
        public USpkFuncJoin() { }

        public string FunctionName { get { return "join"; } }
        public bool IsFunction { get { return true; } }
        public USpkFunctionArgs FunctionArgs { get { return new USpkFunctionArgs(); } }
        public UFunctionFlags FunctionFlags { get { return UFunctionFlags.None; } }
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
            // Only one or two arguments are accepted. After ThrowException the method still clears
            // the return value and returns, so it never reads arguments that are not there.
            if (args.Count != 1 && args.Count != 2)
            {
                stack.Handler.ThrowException(UError.FunctionWrongParamCount, "%s() requires 1 or 2 params", FunctionName);
                stack.ResetRetVar();
                return;
            };

            // As in joinkv, a value that is not an array joins to an empty string.
            var array = args[0].GetSv(paramStack).GetArray();
            if (array == null)
            {
                stack.SetRetVar(string.Empty, true);
                return;
            }
            // The second argument is evaluated only when it is present. Without it, an empty
            // string is passed to JoinArray as the glue.
            var glue = args.Count >= 2 ? args[1].GetSv(paramStack).ToString() : string.Empty;

            stack.SetRetVar(array.JoinArray(glue), true);
        }
    }
}
