/*
 * Two script functions, sha384 and sha512, hash their single argument. Each one reads the argument
 * from the parameter stack and converts it to a string. It then stores the result of the matching
 * string extension on the stack's return variable. A wrong argument count is reported through the
 * stack's handler as FunctionWrongParamCount, and the return variable is cleared. The other
 * interface members return fixed values: no declared args, no flags, an empty USv for every
 * default argument, and a dispose that only sets a flag.
 */
#region

using Sputnik.LEngine;
using Sputnik.LEnums;
using Sputnik.LInterfaces;
using Sputnik.LUtils;

#endregion


namespace Sputnik.UParser.LSpk.LFunctions.LString
{
    public class USpkFuncSha384 : IUFunction
    {
        public USpkFuncSha384()
        {
        }

        #region Public methods and operators

        public string FunctionName
        {
            get { return "sha384"; }
        }

        public bool IsFunction
        {
            get { return true; }
        }

        public USpkFunctionArgs FunctionArgs
        {
            // A new, empty USpkFunctionArgs is built on every read, so the argument count is
            // checked by hand in FunctionExecute.
            get { return new USpkFunctionArgs(); }
        }

        public UFunctionFlags FunctionFlags
        {
            get { return UFunctionFlags.None; }
        }

        public bool IsFunctionDisposed { get; set; }

        public void FunctionDispose()
        {
            // Nothing is released here; the flag only makes a second call return early.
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
            // Exactly one argument is accepted; zero or two, for example, take the error path.
            if (args.Count != 1)
            {
                stack.Handler.ThrowException(UError.FunctionWrongParamCount, "%s() requires 1 param", FunctionName);
                // Execution continues after ThrowException, so the return variable is reset and
                // the method returns before any argument is read.
                stack.ResetRetVar();
                return;
            }

            // Any argument type is accepted, since only its string form is hashed.
            var str = args[0].GetSv(paramStack).ToString();
            stack.SetRetVar(str.Sha384(), true);
        }

        #endregion
    }


    public class USpkFuncSha512 : IUFunction
    {
        public USpkFuncSha512()
        {
        }

        #region Public methods and operators

        public string FunctionName
        {
            get { return "sha512"; }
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

        /// <summary>
        /// Same flow as sha384, with the same arity check and string conversion; only the hash
        /// extension called differs.
        /// </summary>
        public void FunctionExecute(USpkComputableList args, UStack paramStack, UStack stack)
        {
            if (args.Count != 1)
            {
                stack.Handler.ThrowException(UError.FunctionWrongParamCount, "%s() requires 1 param", FunctionName);
                stack.ResetRetVar();
                return;
            }

            var str = args[0].GetSv(paramStack).ToString();
            stack.SetRetVar(str.Sha512(), true);
        }

        #endregion
    }
}
