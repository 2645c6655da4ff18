/*
 * Three string script functions are defined here: strsort, strpad and strrepeat. Each one checks
 * its argument count first. On a mismatch it reports FunctionWrongParamCount through the stack's
 * handler, resets the return variable and returns. Otherwise it reads its arguments from the
 * parameter stack and converts each one to the type it needs. It then passes them to a
 * UStringUtils helper or a string extension, and stores the resulting string on the stack's return
 * variable.
 */
#region

using Sputnik.LEngine;
using Sputnik.LEnums;
using Sputnik.LInterfaces;
using Sputnik.LUtils;

#endregion


namespace Sputnik.UParser.LSpk.LFunctions.LString
{
    public class USpkFuncStrSort : IUFunction
    {
        public USpkFuncStrSort()
        {
        }

        #region Public methods and operators

        public string FunctionName
        {
            get { return "strsort"; }
        }

        public bool IsFunction
        {
            get { return true; }
        }

        public USpkFunctionArgs FunctionArgs
        {
            get { return new USpkFunctionArgs(); }
        }

        public UFunctionFlags FunctionFlags
        {
            get { return UFunctionFlags.None; }
        }

        public bool IsFunctionDisposed { get; set; }

        public void FunctionDispose()
        {
            if (IsFunctionDisposed)
            {
                return;
            }

            IsFunctionDisposed = true;
        }


        /// <summary>
        /// Returns the default argument for the function at the specified index,
        /// or an empty USv if no default argument exists.
        /// </summary>
        public USv FunctionGetDefaultArg(int index, UStack paramStack, UStack stack)
        {
            return new USv();
        }

        public void FunctionExecute(USpkComputableList args, UStack paramStack, UStack stack)
        {
            // strsort needs exactly two arguments: the string and a sort pattern.
            if (args.Count != 2)
            {
                stack.Handler.ThrowException(UError.FunctionWrongParamCount, "%s() requires 2 params", FunctionName);
                stack.ResetRetVar();
                return;
            }

            var str = args[0].GetSv(paramStack).ToString();
            var sortPattern = args[1].GetSv(paramStack);

            // src is the variable passed by ref to StrSort, and it is the one returned, so
            // whatever StrSort leaves in it becomes the result.
            var src = UStringUtils.Copy(str);
            // Only an array pattern is passed through; any other type, such as a string or a
            // number, is replaced by an empty UAv.
            var dst = sortPattern.Type == USvType.Array
                ? sortPattern.GetArray()
                : new UAv();

            // StrSort also receives stack.Spk alongside the source and the pattern.
            var swaps = UStringUtils.StrSort(ref src, dst, stack.Spk);

            // Return possibly re-ordered string
            stack.SetRetVar(src, true);
        }

        #endregion
    }


    public class USpkFuncStrPad : IUFunction
    {
        public USpkFuncStrPad()
        {
        }

        #region Public methods and operators

        public string FunctionName
        {
            get { return "strpad"; }
        }

        public bool IsFunction
        {
            get { return true; }
        }

        public USpkFunctionArgs FunctionArgs
        {
            get { return new USpkFunctionArgs(); }
        }

        public UFunctionFlags FunctionFlags
        {
            get { return UFunctionFlags.None; }
        }

        public bool IsFunctionDisposed { get; set; }

        public void FunctionDispose()
        {
            if (IsFunctionDisposed)
            {
                return;
            }

            IsFunctionDisposed = true;
        }


        /// <summary>
        /// Returns the default argument for the function at the specified index,
        /// or an empty USv if no default argument exists.
        /// </summary>
        public USv FunctionGetDefaultArg(int index, UStack paramStack, UStack stack)
        {
            return new USv();
        }

        public void FunctionExecute(USpkComputableList args, UStack paramStack, UStack stack)
        {
            // strpad takes two to four arguments: input, length, and optional pad string and
            // padding type.
            if (args.Count != 2 && args.Count != 3 && args.Count != 4)
            {
                stack.Handler.ThrowException(UError.FunctionWrongParamCount, "%s() requires 2, 3 or 4 params", FunctionName);
                stack.ResetRetVar();
                return;
            }

            string input = args[0].GetSv(paramStack).ToString();
            // The target length is converted with ToInt32 whatever the argument's type.
            int padLength = args[1].GetSv(paramStack).ToInt32();
            // Without a third argument the pad string is a single space.
            string padString = args.Count >= 3 ? args[2].GetSv(paramStack).ToString() : " ";
            // Without a fourth argument the type is the cast of 1; otherwise the fourth argument
            // is narrowed to a byte first. For example, strpad("ab", 6) pads with " " using type
            // 1.
            var paddingType = (UStrPaddingType)(args.Count < 4 ? 1 : args[3].GetSv(paramStack).ToByte());

            string result = input.StrPad(padLength, padString, paddingType);

            stack.SetRetVar(result, true);
        }

        #endregion
    }


    public class USpkFuncStrRepeat : IUFunction
    {
        public USpkFuncStrRepeat()
        {
        }

        #region Public methods and operators

        public string FunctionName
        {
            get { return "strrepeat"; }
        }

        public bool IsFunction
        {
            get { return true; }
        }

        public USpkFunctionArgs FunctionArgs
        {
            get { return new USpkFunctionArgs(); }
        }

        public UFunctionFlags FunctionFlags
        {
            get { return UFunctionFlags.None; }
        }

        public bool IsFunctionDisposed { get; set; }

        public void FunctionDispose()
        {
            if (IsFunctionDisposed)
            {
                return;
            }

            IsFunctionDisposed = true;
        }


        /// <summary>
        /// Returns the default argument for the function at the specified index,
        /// or an empty USv if no default argument exists.
        /// </summary>
        public USv FunctionGetDefaultArg(int index, UStack paramStack, UStack stack)
        {
            return new USv();
        }

        public void FunctionExecute(USpkComputableList args, UStack paramStack, UStack stack)
        {
            // strrepeat needs exactly two arguments: the string and the repeat count.
            if (args.Count != 2)
            {
                stack.Handler.ThrowException(UError.FunctionWrongParamCount, "%s() requires 2 params", FunctionName);
                stack.ResetRetVar();
                return;
            }

            var str = args[0].GetSv(paramStack).ToString();
            // The count is converted with ToInt32, and StrRepeat receives it unchanged.
            var n = args[1].GetSv(paramStack).ToInt32();

            stack.SetRetVar(str.StrRepeat(n), true);
        }

        #endregion
    }
}
