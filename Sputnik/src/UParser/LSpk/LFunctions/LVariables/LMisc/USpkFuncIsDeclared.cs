/*
 * isdeclared(name, [scope]) reports whether a variable exists, using the lowercased name. Scope 1
 * checks the caller's locals and scope 2 the globals. Scope 3 checks the locals of the class
 * object held in @this. Any other scope, including an omitted one, checks the globals.
 */
using Sputnik.LEngine;
using Sputnik.LEnums;
using Sputnik.LInterfaces;

namespace Sputnik.UParser.LSpk.LFunctions.LVariables.LMisc
{
    public class USpkFuncIsDeclared : IUFunction
    {
        public USpkFuncIsDeclared()
        {
        }

        public string FunctionName => "isdeclared";

        public bool IsFunction => true;

        public USpkFunctionArgs FunctionArgs => new();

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
            if (args.Count != 1 && args.Count != 2)
            {
                stack.Handler.ThrowException(UError.FunctionWrongParamCount, "%s() requires 1 or 2 params", FunctionName);
                stack.ResetRetVar();
                return;
            }

            var name = args[0].GetSv(paramStack).ToStringLc();
            // An omitted scope becomes 0, which falls to the default branch and behaves like scope
            // 2.
            var scope = args.Count > 1 ? (int)args[1].GetSv(paramStack) : 0;
            switch (scope)
            {
                case 1:
                    stack.SetRetVar(UVariableTable.LocalExists(name, paramStack));
                    break;
                case 2:
                    stack.SetRetVar(UVariableTable.GlobalExists(name, paramStack));
                    break;
                case 3:
                    // @this is read from the function's own stack. Anything that is not a class
                    // object gives false.
                    var thisClass = UVariableTable.GetSvLocal("@this", stack).GetObject<IUClass>();
                    if (thisClass is null || !thisClass.IsClass())
                    {
                        stack.SetRetVar(false);
                    }
                    else
                    {
                        stack.SetRetVar(UVariableTable.LocalExists(name, thisClass.GetStack()));
                    }
                    break;
                // 0 and any unlisted number, such as 7, check the global table only.
                default:
                    stack.SetRetVar(UVariableTable.GlobalExists(name, paramStack));
                    break;
            }
        }
    }
}
