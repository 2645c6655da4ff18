/*
 * Exposes UStringUtils.WordExPosition as the script function wordexposition. It takes two or three
 * arguments: a string, an integer position, and optional characters. The script order (string,
 * position) is reversed when the helper is called, and the helper's result is stored as the return
 * value.
 */
using System;
using System.Linq;
using Sputnik.LEngine;
using Sputnik.LEnums;
using Sputnik.LInterfaces;
using Sputnik.LUtils;

namespace Sputnik.UParser.LSpk.LFunctions.LString.LWordEx
{
    public class USpkFuncWordExPosition : IUFunction
    {
        #region IFunction members

        public USpkFuncWordExPosition() { }

        public string FunctionName
        {
            // The name appears through %s in the parameter-count error below.
            get { return "wordexposition"; }
        }

        public bool IsFunction
        {
            get { return true; }
        }

        public USpkFunctionArgs FunctionArgs
        {
            // A new instance is created on each read.
            get { return new USpkFunctionArgs(); }
        }

        public UFunctionFlags FunctionFlags
        {
            get { return UFunctionFlags.None; }
        }

        public bool IsFunctionDisposed { get; set; }

        public void FunctionDispose()
        {
            // Later dispose calls return here; the flag is the only state.
            if (IsFunctionDisposed == true) return;
            IsFunctionDisposed = true;
        }

        public USv FunctionGetDefaultArg(int index, UStack paramStack, UStack stack)
        {
            return new USv();
        }

        public void FunctionExecute(USpkComputableList args, UStack paramStack, UStack stack)
        {
            // Only two or three arguments pass; for any other count the return value is reset and
            // neither overload runs.
            if (args.Count != 2 && args.Count != 3)
            {
                stack.Handler.ThrowException(UError.FunctionWrongParamCount, 
                    "%s() requires 2 or 3 params", FunctionName);
                stack.ResetRetVar();
                return;
            }

            var wordEx = args[0].GetSv(paramStack).ToString();
            // ToInt32 narrows the position to a 32-bit signed integer, so a negative value is
            // passed on as it is.
            var position = args[1].GetSv(paramStack).ToInt32();
            
            // After the check, only counts 2 and 3 reach this switch, so the default branch never
            // runs.
            switch (args.Count)
            {
                case 2:
                    // The helper takes position first: wordexposition(s, 3) calls
                    // WordExPosition(3, s).
                    stack.SetRetVar(UStringUtils.WordExPosition(position, wordEx));
                    return;
                case 3:
                    // The third argument is turned into characters with ToChars and passed as the
                    // helper's third parameter; the first two stay in swapped order.
                    var chars = args[2].GetSv(paramStack).ToChars();
                    stack.SetRetVar(UStringUtils.WordExPosition(position, wordEx, chars));
                    return;
                default:
                    return;
            }
        }

        #endregion
    }
}
