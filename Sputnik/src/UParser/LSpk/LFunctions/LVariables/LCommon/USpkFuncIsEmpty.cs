/*
 * Three script functions that each take exactly one argument and return a boolean about its value.
 * isempty tests whether the value's Count() is zero or less, and the other two ask the value
 * whether it IsWholeNumberCapable or IsWholeNumberOnly. Each class implements IUFunction with a
 * fixed lowercase name, an empty argument description and no flags. FunctionExecute evaluates the
 * argument against paramStack and writes the answer into the return slot of stack. When the
 * argument count is wrong, the error is reported through the stack's handler and a fallback return
 * value is left in place.
 */
using System;
using Sputnik.LEngine;
using Sputnik.LEnums;
using Sputnik.LInterfaces;

namespace Sputnik.UParser.LSpk.LFunctions.LVariables.LCommon
{
    public class USpkFuncIsEmpty : IUFunction
    {
        public USpkFuncIsEmpty() { }

        public string FunctionName => "isempty";

        public bool IsFunction => true;

        public USpkFunctionArgs FunctionArgs => new();

        public UFunctionFlags FunctionFlags => UFunctionFlags.None;

        public bool IsFunctionDisposed { get; set; }

        /// <summary>
        /// Disposal only records that it happened; a second call sees the flag and returns early,
        /// so repeated calls change nothing.
        /// </summary>
        public void FunctionDispose()
        {
            if (IsFunctionDisposed)
                return;
            IsFunctionDisposed = true;
        }

        /// <summary>
        /// Every argument index gets a new empty USv as its default; the index and both stacks are
        /// ignored.
        /// </summary>
        public USv FunctionGetDefaultArg(int index, UStack paramStack, UStack stack)
        {
            return new USv();
        }

        public void FunctionExecute(USpkComputableList args, UStack paramStack, UStack stack)
        {
            // Any count other than one is reported as an error, and the return slot is set to 0
            // before returning.
            if (args.Count != 1)
            {
                stack.Handler.ThrowException(UError.FunctionWrongParamCount, "%s() requires 1 param", FunctionName);
                stack.SetRetVar(0);
                return;
            }

            // The argument is evaluated in the caller's scope (paramStack), while the result goes
            // to the function's own stack.
            var sv0 = args[0].GetSv(paramStack);
            // The value counts as empty only when Count() is zero or negative, so any positive
            // count gives false.
            stack.SetRetVar(sv0.Count() <= 0);
        }
    }

    /// <summary>
    /// Same shape as isempty, but the answer comes from IsWholeNumberCapable, and a wrong argument
    /// count resets the return slot instead of setting it to 0.
    /// </summary>
    public class USpkFuncIsWholeNumberCapable : IUFunction
    {
        public USpkFuncIsWholeNumberCapable()
        {
        }

        public string FunctionName => "iswholenumbercapable";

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
            stack.SetRetVar(sv0.IsWholeNumberCapable());
        }
    }

    /// <summary>
    /// Same shape as iswholenumbercapable, but the answer comes from the stricter-named
    /// IsWholeNumberOnly check on the value.
    /// </summary>
    public class USpkFuncIsWholeNumberOnly : IUFunction
    {
        public USpkFuncIsWholeNumberOnly()
        {
        }

        public string FunctionName => "iswholenumberonly";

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
            stack.SetRetVar(sv0.IsWholeNumberOnly());
        }
    }
}
