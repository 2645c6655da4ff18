/*
 * Two pattern-search script functions, rabinfind and strwild, are defined here. rabinfind searches
 * the string form of its first argument for the second, using the Rabin-Karp string extensions,
 * and returns index pairs as arrays. strwild matches a string against one wildcard pattern or an
 * array of patterns, with optional case-insensitivity, and returns StrWild's result. Both accept
 * two or three arguments, and both report other counts as FunctionWrongParamCount and reset the
 * return variable.
 */
#region

using Sputnik.LEngine;
using Sputnik.LEnums;
using Sputnik.LInterfaces;
using Sputnik.LUtils;

#endregion


namespace Sputnik.UParser.LSpk.LFunctions.LString
{
    public class USpkFuncRabinFind : IUFunction
    {
        public USpkFuncRabinFind()
        {
        }

        #region Public methods and operators

        public string FunctionName
        {
            get { return "rabinfind"; }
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

            var haystack = args[0].GetSv(paramStack).ToString();
            var needle = args[1].GetSv(paramStack).ToString();
            // The third argument is optional; when it is absent, findAll is false and only the
            // first match is returned.
            var findAll = args.Count >= 3 && args[2].GetSv(paramStack).ToBool();

            if (findAll)
            {
                // Return USv array containing all matches in the form: [startIndex, endIndex]
                var tuples = haystack.RabinKarpFindAll(needle);
                var result = new UAv();
                // Each (start, end) tuple becomes a two-element UAv, with both indices widened to
                // long for the USv constructor.
                foreach (var (start, end) in tuples)
                {
                    // Each match is an inner array with two elements (index only)
                    result.Push(new UAv(new USv((long)start), new USv((long)end)));
                }

                // With findAll the result is an array of pairs. For example, two matches give
                // [[s1, e1], [s2, e2]], and no match gives an empty array.
                stack.SetRetVar(result);
                return;
            }

            // Without findAll a single flat pair [Item1, Item2] is returned, not nested in an
            // outer array.
            var first = haystack.RabinKarpFind(needle);
            var idx1 = first.Item1;
            var idx2 = first.Item2;
            stack.SetRetVar(new UAv(new USv((long)idx1), new USv((long)idx2)));
        }

        #endregion
    }


    public class USpkFuncStrWild : IUFunction
    {
        public USpkFuncStrWild()
        {
        }

        #region Public methods and operators

        public string FunctionName
        {
            get { return "strwild"; }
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

            var str = args[0].GetSv(paramStack).ToString();
            var wild = args[1].GetSv(paramStack);
            // ignoreCase is false unless a third argument converts to true.
            var ignoreCase = args.Count >= 3 && args[2].GetSv(paramStack).ToBool();

            // The pattern's type picks the overload. An array passes its values as strings, with
            // ignoreCase first. Any other type is turned into one string, with ignoreCase second.
            if (wild.Type == USvType.Array)
            {
                // Match against multiple wild patterns (values of array)
                var wildcards = wild.GetArray().ValuesAsString;
                stack.SetRetVar(str.StrWild(ignoreCase, wildcards));
            }
            else
            {
                var wildcard = wild.ToString();
                stack.SetRetVar(str.StrWild(wildcard, ignoreCase));
            }
        }

        #endregion
    }
}
