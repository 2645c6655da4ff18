/*
 * Exposes UStringUtils.ExtractAllWordEx as the script function extractallwordex. It takes a string
 * and an optional second argument; with one argument the one-parameter overload is called, and
 * with two the second argument is converted to characters and passed along. The helper's result is
 * wrapped in a new UAv and stored as the return value.
 */
using System;
using System.Linq;
using Sputnik.LEngine;
using Sputnik.LEnums;
using Sputnik.LInterfaces;
using Sputnik.LUtils;

namespace Sputnik.UParser.LSpk.LFunctions.LString.LWordEx
{
    public class USpkFuncExtractAllWordEx : IUFunction
    {
        #region IFunction members

        public USpkFuncExtractAllWordEx() { }

        public string FunctionName
        {
            // Also fills %s in the wrong-count error below.
            get { return "extractallwordex"; }
        }

        public bool IsFunction
        {
            get { return true; }
        }

        public USpkFunctionArgs FunctionArgs
        {
            // A new instance is built on every read.
            get { return new USpkFunctionArgs(); }
        }

        public UFunctionFlags FunctionFlags
        {
            get { return UFunctionFlags.None; }
        }

        public bool IsFunctionDisposed { get; set; }

        public void FunctionDispose()
        {
            // Repeat dispose calls return here and change nothing.
            if (IsFunctionDisposed == true) return;
            IsFunctionDisposed = true;
        }

        public USv FunctionGetDefaultArg(int index, UStack paramStack, UStack stack)
        {
            return new USv();
        }

        public void FunctionExecute(USpkComputableList args, UStack paramStack, UStack stack)
        {
            // Any count other than one or two raises the error, resets the return value and leaves
            // before the switch.
            if (args.Count != 1 && args.Count != 2)
            {
                stack.Handler.ThrowException(UError.FunctionWrongParamCount, 
                    "%s() requires 1 or 2 params", FunctionName);
                stack.ResetRetVar();
                return;
            }

            // The first argument is coerced to text whichever overload is chosen.
            var str = args[0].GetSv(paramStack).ToString();
            
            // After the check above only 1 or 2 can reach this switch, so the default branch never
            // runs.
            switch (args.Count)
            {
                case 1:
                    // extractallwordex(s) uses the one-parameter overload of ExtractAllWordEx.
                    stack.SetRetVar(new UAv(UStringUtils.ExtractAllWordEx(str)));
                    return;
                case 2:
                    // ToChars converts the second argument into the characters given to the
                    // two-parameter overload.
                    var chars = args[1].GetSv(paramStack).ToChars();
                    // Wrapping in UAv makes the return value a UAv rather than the helper's raw
                    // result.
                    stack.SetRetVar(new UAv(UStringUtils.ExtractAllWordEx(str, chars)));
                    return;
                default:
                    return;
            }
        }

        #endregion
    }
}
