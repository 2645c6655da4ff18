/*
 * Two script functions test keys of an array: iskeysset checks a whole list of keys, and iskeyset
 * checks one key. Both read the first argument as the array to inspect. When that argument, or
 * iskeysset's key list, is not an array, they return false without raising an error. Wrong
 * argument counts are reported as FunctionWrongParamCount through the stack's handler.
 */
#region

using System.Linq;
using Sputnik.LEngine;
using Sputnik.LEnums;
using Sputnik.LInterfaces;

#endregion


namespace Sputnik.UParser.LSpk.LFunctions.LVariables.LArray
{
    public class USpkFuncIsKeysSet : IUFunction
    {
        public USpkFuncIsKeysSet()
        {
        }

        #region Public methods and operators

        public string FunctionName
        {
            get { return "iskeysset"; }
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
            if (args.Count != 2 && args.Count != 3)
            {
                stack.Handler.ThrowException(UError.FunctionWrongParamCount, "%s() requires 2 or 3 params", FunctionName);
                stack.ResetRetVar();
                return;
            }

            var firstParam = args[0].GetSv(paramStack);
            var paramArr = args[1].GetSv(paramStack);
            // The mode comes from an explicit int conversion of the third argument's USv; without
            // one it is REQUIRE_ALL_KEY.
            var type = args.Count >= 3 ? (int)args[2].GetSv(paramStack) : (int)USpkArrayKeysComparisonType.REQUIRE_ALL_KEY;

            if (firstParam.Type == USvType.Array && paramArr.Type == USvType.Array)
            {
                var svArr = firstParam.GetArray();
                var svParamArr = paramArr.GetArray();
                // hit counts the entries of the second array whose value, as a string, is a key of
                // the first; the second array's keys play no part. For example, first {a:1, b:2}
                // and second ["a", "c"] give hit = 1.
                var hit = svParamArr.GetHash().Count(c => svArr.KeyExists(c.Value.ToString()));

                switch (type)
                {
                    // All keys: hit must equal the second array's Count, so ["a", "c"] above
                    // fails, while ["a", "b"] passes.
                    case (int)USpkArrayKeysComparisonType.REQUIRE_ALL_KEY:
                        if (hit == svParamArr.Count)
                        {
                            stack.SetRetVar(true);
                            return;
                        }

                        break;
                    // At least one key: any hit above zero passes, so hit = 1 is enough.
                    case (int)USpkArrayKeysComparisonType.REQUIRE_AT_LEAST_ONE_KEY:
                        if (hit > 0)
                        {
                            stack.SetRetVar(true);
                            return;
                        }

                        break;
                    // No key: passes only when no listed key exists, that is when hit is 0.
                    case (int)USpkArrayKeysComparisonType.UNREQUIRE_KEY:
                        if (hit <= 0)
                        {
                            stack.SetRetVar(true);
                            return;
                        }

                        break;
                }
            }

            // A failed test, an unknown mode, or a non-array argument all end here with false.
            stack.SetRetVar(false);
        }

        #endregion
    }


    public class USpkFuncIsKeySet : IUFunction
    {
        public USpkFuncIsKeySet()
        {
        }

        #region Public methods and operators

        public string FunctionName
        {
            get { return "iskeyset"; }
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
            if (args.Count != 2)
            {
                stack.Handler.ThrowException(UError.FunctionWrongParamCount, "%s() requires 2 params", FunctionName);
                stack.ResetRetVar();
                return;
            }

            var firstParam = args[0].GetSv(paramStack);
            // The key is compared as a string, so a number argument such as 3 is looked up as "3".
            var paramStr = args[1].GetSv(paramStack).ToString();

            if (firstParam.Type == USvType.Array)
            {
                var svArr = firstParam.GetArray();
                stack.SetRetVar(svArr.KeyExists(paramStr));
                return;
            }

            // A non-array first argument gives false instead of an error.
            stack.SetRetVar(false);
        }

        #endregion
    }
}
