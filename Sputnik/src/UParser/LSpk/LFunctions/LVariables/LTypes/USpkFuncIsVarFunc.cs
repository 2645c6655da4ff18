/*
 * Three type checks for scripts, each returning a boolean. isvarfunc tells whether a value holds
 * an IUFunction object and, given a second argument, whether that function's name matches it.
 * isvarfp asks whether the value IsFloatOnly, and isvarref whether it IsRef. Each resets the
 * return slot and reports an error when the argument count is wrong.
 */
using Sputnik.LEngine;
using Sputnik.LEnums;
using Sputnik.LInterfaces;

namespace Sputnik.UParser.LSpk.LFunctions.LVariables.LTypes
{
    public class USpkFuncIsVarFunc : IUFunction
    {
        public USpkFuncIsVarFunc()
        {
        }

        public string FunctionName => "isvarfunc";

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

            var sv0 = args[0].GetSv(paramStack);
            // With a second argument, the function's name must also match, not just its type.
            if (args.Count == 2)
            {
                // The name argument is lowercased, while FunctionName is compared with plain
                // string equality. It only matches when FunctionName is itself lowercase, as the
                // names defined here are.
                var sv1 = args[1].GetSv(paramStack).ToStringLc();
                var func = sv0.GetObject<IUFunction>();
                // A value that holds no IUFunction gives false before any name comparison.
                stack.SetRetVar(func is not null && func.FunctionName == sv1);
            }
            else
            {
                // With one argument, only the held object's type is tested.
                stack.SetRetVar(sv0.ObjectIs<IUFunction>());
            }
        }
    }

    /// <summary>
    /// isvarfp(value) takes one argument and returns the value's IsFloatOnly answer.
    /// </summary>
    public class USpkFuncIsVarFp : IUFunction
    {
        public USpkFuncIsVarFp()
        {
        }

        public string FunctionName => "isvarfp";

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
            if (args.Count != 1)
            {
                stack.Handler.ThrowException(UError.FunctionWrongParamCount, "%s() requires 1 param", FunctionName);
                stack.ResetRetVar();
                return;
            }

            var sv0 = args[0].GetSv(paramStack);
            stack.SetRetVar(sv0.IsFloatOnly());
        }
    }

    /// <summary>
    /// isvarref(value) takes one argument and returns whether the evaluated value IsRef.
    /// </summary>
    public class USpkFuncIsVarRef : IUFunction
    {
        public USpkFuncIsVarRef()
        {
        }

        public string FunctionName => "isvarref";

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
            if (args.Count != 1)
            {
                stack.Handler.ThrowException(UError.FunctionWrongParamCount, "%s() requires 1 param", FunctionName);
                stack.ResetRetVar();
                return;
            }

            var sv0 = args[0].GetSv(paramStack);
            stack.SetRetVar(sv0.IsRef());
        }
    }
}
