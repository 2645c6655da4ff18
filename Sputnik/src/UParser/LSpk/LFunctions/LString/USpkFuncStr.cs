/*
 * Implements a set of script-level string functions. Each is an IUFunction class with a fixed name
 * that checks the argument count, converts the arguments to strings, integers, booleans or
 * characters, and hands the work to UStringUtils or UStringParser. On each call FunctionExecute
 * reads arguments from paramStack through GetSv and writes its answer to stack with SetRetVar. A
 * wrong count is reported through stack.Handler.ThrowException, followed by ResetRetVar and an
 * early return. Optional arguments are positional, so leaving one out also leaves out every later
 * one, and each length argument is paired with a hasLength flag. The classes hold no state beyond
 * a disposed flag, which only FunctionDispose sets.
 */
using System;
using System.Globalization;
using Sputnik.LEnums;
using Sputnik.LInterfaces;
using Sputnik.LEngine;
using Sputnik.LString;
using Sputnik.LUtils;

namespace Sputnik.UParser.LSpk.LFunctions.LString
{
    /// <summary>
    /// Locates the position of the first occurrence of a substring in a given string.
    /// </summary>
    public class USpkFuncStrPos : IUFunction
    {
        #region IUFunction Members
        /// <summary>
        /// The constructor sets nothing. The only instance state is the disposed flag, and
        /// FunctionExecute never reads it.
        /// </summary>
        public USpkFuncStrPos()
        {

        }

        public string FunctionName
        {
            // This is the script-visible name. Every error message in this class passes it as the
            // argument for %s.
            get { return "strpos"; }
        }

        public bool IsFunction => true;

        /// <summary>
        /// Each read builds a new, empty argument descriptor, so no caller shares an instance with
        /// another.
        /// </summary>
        public USpkFunctionArgs FunctionArgs => new USpkFunctionArgs();

        public UFunctionFlags FunctionFlags => UFunctionFlags.None;
        #endregion

        #region IDisposable Members
        /// <summary>
        /// Only FunctionDispose writes this flag, and only FunctionDispose's own guard reads it in
        /// this class.
        /// </summary>
        public bool IsFunctionDisposed
        {
            get;
            set;
        }

        public void FunctionDispose()
        {
            // The guard makes a second call a no-op. Disposing only marks the flag and releases
            // nothing.
            if (IsFunctionDisposed) return;
            IsFunctionDisposed = true;
        }
        #endregion

        #region Function Members
        public USv FunctionGetDefaultArg(int index, UStack paramStack, UStack stack)
        {
            // Every index gets a new empty value, so this hook supplies no meaningful
            // per-parameter default.
            return new USv();
        }

        public void FunctionExecute(USpkComputableList args, UStack paramStack, UStack stack)
        {
            // Accepts 2 to 5 arguments: haystack and needle, then optional options, offset and
            // length, in that order.
            if (args.Count != 2 && args.Count != 3 && args.Count != 4 && args.Count != 5)
            {
                // Once the handler has reported the wrong count, the return value is reset and the
                // method returns before any argument is evaluated.
                stack.Handler.ThrowException(UError.FunctionWrongParamCount, "%s() requires 2, 3, 4 or 5 params", FunctionName);
                stack.ResetRetVar();
                return;
            }

            // Both operands pass through ToString, so a number given as the needle is searched for
            // in its text form.
            string haystack = args[0].GetSv(paramStack).ToString();
            string needle = args[1].GetSv(paramStack).ToString();
            // Missing trailing arguments default to 0. Because arguments are positional, an offset
            // can only be given if options is given too.
            int opts = args.Count >= 3 ? args[2].GetSv(paramStack).ToInt32() : 0;
            int offset = args.Count >= 4 ? args[3].GetSv(paramStack).ToInt32() : 0;
            int length = args.Count >= 5 ? args[4].GetSv(paramStack).ToInt32() : 0;
            // length is 0 both when it is omitted and when the caller passes 0. This flag is the
            // only way StrPos can tell those two cases apart.
            bool hasLength = args.Count >= 5;
            // opts is checked against 1, 2 and 4, one switch each. These are separate powers of
            // two, so for example opts 5 (4 + 1) carries the ignoreCase and reverse values but not
            // 2.
            bool ignoreCase = UEnumUtils.HasFlag(opts, 1);
            bool noEmpty = UEnumUtils.HasFlag(opts, 2);
            bool reverse = UEnumUtils.HasFlag(opts, 4);
            // Every parsed input goes to StrPos unchanged, and the integer it returns becomes the
            // script result as it is.
            int result = UStringUtils.StrPos(haystack, needle, ignoreCase, noEmpty, reverse, offset, hasLength, length);
            stack.SetRetVar(result);
        }

        #endregion
    }


    /// <summary>
    /// Returns a string with all occurrences of a search string removed.
    /// </summary>
    public class USpkFuncStrErase : IUFunction
    {
        #region IUFunction Members
        public USpkFuncStrErase()
        {

        }

        public string FunctionName
        {
            get { return "strerase"; }
        }

        public bool IsFunction => true;

        public USpkFunctionArgs FunctionArgs => new USpkFunctionArgs();

        public UFunctionFlags FunctionFlags => UFunctionFlags.None;
        #endregion

        #region IDisposable Members

        public bool IsFunctionDisposed
        {
            get;
            set;
        }

        public void FunctionDispose()
        {
            if (IsFunctionDisposed) return;
            IsFunctionDisposed = true;
        }
        #endregion

        #region Function Members

        public USv FunctionGetDefaultArg(int index, UStack paramStack, UStack stack)
        {
            return new USv();
        }

        public void FunctionExecute(USpkComputableList args, UStack paramStack, UStack stack)
        {
            // Exactly two arguments are allowed. This function has no optional ones.
            if (args.Count != 2)
            {
                stack.Handler.ThrowException(UError.FunctionWrongParamCount, "%s() requires 2 params", FunctionName);
                stack.ResetRetVar();
                return;
            }

            // Both values are converted with ToString, so a non-string search value is erased in
            // its text form.
            string source = args[0].GetSv(paramStack).ToString();
            string search = args[1].GetSv(paramStack).ToString();
            // StrErase does the removal. The result is stored through the two-argument SetRetVar
            // form with true.
            string result = UStringUtils.StrErase(source, search);
            stack.SetRetVar(result, true);
        }

        #endregion
    }

    /// <summary>
    /// Reverses a string.
    /// </summary>
    public class USpkFuncStrRev : IUFunction
    {
        #region IUFunction Members
        public USpkFuncStrRev()
        {

        }

        public string FunctionName
        {
            get { return "strrev"; }
        }

        public bool IsFunction => true;

        public USpkFunctionArgs FunctionArgs => new USpkFunctionArgs();

        public UFunctionFlags FunctionFlags => UFunctionFlags.None;
        #endregion

        #region IDisposable Members

        public bool IsFunctionDisposed
        {
            get;
            set;
        }

        public void FunctionDispose()
        {
            if (IsFunctionDisposed) return;
            IsFunctionDisposed = true;
        }
        #endregion

        #region Function Members

        /// <summary>
        /// The same pattern as the other classes: a new empty value for any index.
        /// </summary>
        public USv FunctionGetDefaultArg(int index, UStack paramStack, UStack stack)
        {
            return new USv();
        }

        public void FunctionExecute(USpkComputableList args, UStack paramStack, UStack stack)
        {
            // Accepts the string alone, with an offset, or with an offset and a length.
            if (args.Count != 1 && args.Count != 2 && args.Count != 3)
            {
                stack.Handler.ThrowException(UError.FunctionWrongParamCount, "%s() requires 1, 2 or 3 param", FunctionName);
                stack.ResetRetVar();
                return;
            }

            string str = args[0].GetSv(paramStack).ToString();
            // offset defaults to 0 when omitted. length is read only when three arguments are
            // given, and hasLength records that, so StrRev can tell an omitted length from a
            // length of 0.
            int offset = args.Count >= 2 ? args[1].GetSv(paramStack).ToInt32() : 0;
            int length = args.Count >= 3 ? args[2].GetSv(paramStack).ToInt32() : 0;
            bool hasLength = args.Count >= 3;
            // The offset and length pair is passed straight to StrRev together with the whole
            // string, so any slicing happens there.
            string result = UStringUtils.StrRev(str, offset, hasLength, length);
            stack.SetRetVar(result);
        }

        #endregion
    }

    /// <summary>
    /// Finds an occurrence of a substring or character in a given string and returns the part of the string around it.
    /// </summary>
    public class USpkFuncStrStr : IUFunction
    {
        #region IUFunction Members
        public USpkFuncStrStr()
        {

        }

        public string FunctionName
        {
            get { return "strstr"; }
        }

        public bool IsFunction => true;

        public USpkFunctionArgs FunctionArgs => new USpkFunctionArgs();

        public UFunctionFlags FunctionFlags => UFunctionFlags.None;
        #endregion

        #region IDisposable Members

        public bool IsFunctionDisposed
        {
            get;
            set;
        }

        public void FunctionDispose()
        {
            if (IsFunctionDisposed) return;
            IsFunctionDisposed = true;
        }
        #endregion

        #region Function Members

        public USv FunctionGetDefaultArg(int index, UStack paramStack, UStack stack)
        {
            return new USv();
        }

        public void FunctionExecute(USpkComputableList args, UStack paramStack, UStack stack)
        {
            // Accepts 2 to 7 arguments: haystack and search value, then optional brfore,
            // case-insensitive and last switches, an offset and a length.
            if (args.Count != 2 && args.Count != 3 && args.Count != 4 && args.Count != 5 && args.Count != 6 && args.Count != 7)
            {
                stack.Handler.ThrowException(UError.FunctionWrongParamCount, "%s() requires 2, 3, 4, 5, 6 or 7 params", FunctionName);
                stack.ResetRetVar();
                return;
            }

            string haystack = args[0].GetSv(paramStack).ToString();
            USv searchArg = args[1].GetSv(paramStack);
            // Each switch is false unless its argument is present and converts to true. The
            // short-circuit && keeps a missing args index from being read.
            bool brfore = args.Count > 2 && args[2].GetSv(paramStack).ToBool();
            bool caseInsensitive = args.Count > 3 && args[3].GetSv(paramStack).ToBool();
            bool last = args.Count > 4 && args[4].GetSv(paramStack).ToBool();
            // Offset and length follow the same convention as elsewhere in this file: 0 when
            // omitted, with hasLength set only when all seven arguments are present.
            int offset = args.Count >= 6 ? args[5].GetSv(paramStack).ToInt32() : 0;
            int length = args.Count >= 7 ? args[6].GetSv(paramStack).ToInt32() : 0;
            bool hasLength = args.Count >= 7;
            string search;

            // The search value is handled by type. A string must be non-empty, and any other type
            // is reduced to one character through ToChar rather than through ToString.
            if (searchArg.Type == USvType.String)
            {
                // An empty string needle is reported as a wrong parameter type and ends the call
                // with a reset return value, so StrStr never sees an empty search.
                if (string.IsNullOrEmpty((string)searchArg))
                {
                    stack.Handler.ThrowException(UError.FunctionWrongParamType, "%s() Empty needle", FunctionName);
                    stack.ResetRetVar();
                    return;
                }

                search = searchArg.ToString();
            }
            else
            {
                // The character becomes a one-character string using the invariant culture, so
                // StrStr always receives a string needle.
                search = searchArg.ToChar().ToString(CultureInfo.InvariantCulture);
            }

            // The brfore, caseInsensitive and last switches are passed through unchanged, along
            // with the offset and length pair.
            string result = UStringUtils.StrStr(haystack, search, brfore, caseInsensitive, last, offset, hasLength, length);

            // A null from StrStr becomes a reset return value instead of a string. Any non-null
            // result, even an empty string, is returned as found.
            if (result == null)
            {
                stack.ResetRetVar();
                return;
            }

            stack.SetRetVar(result, true);
        }

        #endregion
    }

    /// <summary>
    /// Replaces characters in a string.
    /// </summary>
    public class USpkFuncStrTr : IUFunction
    {
        #region IUFunction Members
        public USpkFuncStrTr()
        {

        }

        public string FunctionName
        {
            get { return "strtr"; }
        }

        public bool IsFunction => true;

        public USpkFunctionArgs FunctionArgs => new USpkFunctionArgs();

        public UFunctionFlags FunctionFlags => UFunctionFlags.None;
        #endregion

        #region IDisposable Members

        public bool IsFunctionDisposed
        {
            get;
            set;
        }

        public void FunctionDispose()
        {
            if (IsFunctionDisposed) return;
            IsFunctionDisposed = true;
        }
        #endregion

        #region Function Members

        /// <summary>
        /// Returns a new empty value whatever the index.
        /// </summary>
        public USv FunctionGetDefaultArg(int index, UStack paramStack, UStack stack)
        {
            return new USv();
        }

        public void FunctionExecute(USpkComputableList args, UStack paramStack, UStack stack)
        {
            // Two call forms are accepted: (input, array) with two arguments, or (input, from, to)
            // with three.
            if (args.Count != 2 && args.Count != 3)
            {
                stack.Handler.ThrowException(UError.FunctionWrongParamCount, "%s() requires 2 or 3 params", FunctionName);
                stack.ResetRetVar();
                return;
            }

            USv input = args[0].GetSv(paramStack);
            USv from = args[1].GetSv(paramStack);
            // to stays null in the two-argument form, where it is never passed on.
            USv to = args.Count > 2 ? args[2].GetSv(paramStack) : null;

            // In the two-argument form, a second argument that is not an array gives a reset
            // return value rather than a reported error.
            if (args.Count == 2 && from.Type != USvType.Array)
            {
                stack.ResetRetVar();
                return;
            }

            if (args.Count == 2)
            {
                if (from.Type != USvType.Array)
                {
                    stack.ResetRetVar();
                    return;
                }

                // The array overload receives the input, converted through the USv string cast,
                // together with the array taken from the second argument.
                string resultA = UStringUtils.StrTr((string)input, from.GetArray());
                stack.SetRetVar(resultA);
                return;
            }

            // In the three-argument form all three values are cast to strings and passed to the
            // string overload. The type of from is not examined on this path.
            string result = UStringUtils.StrTr((string)input, (string)from, (string)to);
            stack.SetRetVar(result);
        }

        #endregion
    }

    /// <summary>
    /// Finds the length of the initial segment of a string consisting
    /// entirely of characters contained within a given string.
    /// </summary>
    public class USpkFuncStrSpn : IUFunction
    {
        #region IUFunction Members
        public USpkFuncStrSpn()
        {

        }

        public string FunctionName
        {
            get { return "strspn"; }
        }

        public bool IsFunction => true;

        public USpkFunctionArgs FunctionArgs => new USpkFunctionArgs();

        public UFunctionFlags FunctionFlags => UFunctionFlags.None;
        #endregion

        #region IDisposable Members
        public bool IsFunctionDisposed
        {
            get;
            set;
        }

        public void FunctionDispose()
        {
            if (IsFunctionDisposed) return;
            IsFunctionDisposed = true;
        }
        #endregion

        #region Function Members

        public USv FunctionGetDefaultArg(int index, UStack paramStack, UStack stack)
        {
            return new USv();
        }

        public void FunctionExecute(USpkComputableList args, UStack paramStack, UStack stack)
        {
            // Accepts haystack and character list, then an optional start and an optional length.
            if (args.Count != 2 && args.Count != 3 && args.Count != 4)
            {
                stack.Handler.ThrowException(UError.FunctionWrongParamCount, "%s() requires 2, 3 or 4 param", FunctionName);
                stack.ResetRetVar();
                return;
            }

            // Both the haystack and the character list are taken as text, so a numeric list stands
            // for the digits of its text form.
            string haystack = args[0].GetSv(paramStack).ToString();
            string charlist = args[1].GetSv(paramStack).ToString();
            // start defaults to 0. hasLength is true only when the fourth argument is present, so
            // a given length of 0 stays distinct from no length.
            int start = args.Count >= 3 ? args[2].GetSv(paramStack).ToInt32() : 0;
            int length = args.Count >= 4 ? args[3].GetSv(paramStack).ToInt32() : 0;
            bool hasLength = args.Count >= 4;
            // StrSpn computes the span, and its integer result is returned unchanged.
            int result = UStringUtils.StrSpn(haystack, charlist, start, hasLength, length);
            stack.SetRetVar(result);
        }

        #endregion
    }

    /// <summary>
    /// Finds the last occurrence of a character in a string.
    /// </summary>
    public class USpkFuncStrrChr : IUFunction
    {
        #region IUFunction Members
        public USpkFuncStrrChr()
        {

        }

        public string FunctionName
        {
            get { return "strrchr"; }
        }

        public bool IsFunction => true;

        public USpkFunctionArgs FunctionArgs => new USpkFunctionArgs();

        public UFunctionFlags FunctionFlags => UFunctionFlags.None;
        #endregion

        #region IDisposable Members

        public bool IsFunctionDisposed
        {
            get;
            set;
        }

        public void FunctionDispose()
        {
            if (IsFunctionDisposed) return;
            IsFunctionDisposed = true;
        }
        #endregion

        #region Function Members

        /// <summary>
        /// As in the other classes, every index yields a new empty value.
        /// </summary>
        public USv FunctionGetDefaultArg(int index, UStack paramStack, UStack stack)
        {
            return new USv();
        }

        public void FunctionExecute(USpkComputableList args, UStack paramStack, UStack stack)
        {
            // Accepts haystack and character, then an optional offset and an optional length.
            if (args.Count != 2 && args.Count != 3 && args.Count != 4)
            {
                stack.Handler.ThrowException(UError.FunctionWrongParamCount, "%s() requires 2, 3 or 4 param", FunctionName);
                stack.ResetRetVar();
                return;
            }

            string haystack = args[0].GetSv(paramStack).ToString();
            // Only a single character is looked for. ToChar converts the second argument whatever
            // its type, so a longer string still yields just one char.
            char needle = args[1].GetSv(paramStack).ToChar();
            int offset = args.Count >= 3 ? args[2].GetSv(paramStack).ToInt32() : 0;
            int length = args.Count >= 4 ? args[3].GetSv(paramStack).ToInt32() : 0;
            bool hasLength = args.Count >= 4;
            // StrrChr receives the offset and length pair as parsed, and its integer position is
            // the script result.
            int result = UStringUtils.StrrChr(haystack, needle, offset, hasLength, length);
            stack.SetRetVar(result);
        }

        #endregion
    }

    /// <summary>
    /// Locates the position of the first occurrence of a character in a given string.
    /// </summary>
    public class USpkFuncStrChr : IUFunction
    {
        #region IUFunction Members
        public USpkFuncStrChr()
        {

        }

        public string FunctionName
        {
            get { return "strchr"; }
        }

        public bool IsFunction => true;

        public USpkFunctionArgs FunctionArgs => new USpkFunctionArgs();

        public UFunctionFlags FunctionFlags => UFunctionFlags.None;
        #endregion

        #region IDisposable Members

        public bool IsFunctionDisposed
        {
            get;
            set;
        }

        public void FunctionDispose()
        {
            if (IsFunctionDisposed) return;
            IsFunctionDisposed = true;
        }
        #endregion

        #region Function Members

        public USv FunctionGetDefaultArg(int index, UStack paramStack, UStack stack)
        {
            return new USv();
        }

        public void FunctionExecute(USpkComputableList args, UStack paramStack, UStack stack)
        {
            // Accepts 2 to 4 arguments, with the same layout as strrchr: haystack, character,
            // optional offset and optional length.
            if (args.Count != 2 && args.Count != 3 && args.Count != 4)
            {
                stack.Handler.ThrowException(UError.FunctionWrongParamCount, "%s() requires 2, 3 or 4 params", FunctionName);
                stack.ResetRetVar();
                return;
            }

            string haystack = args[0].GetSv(paramStack).ToString();
            // The needle is reduced to one character with ToChar, as in strrchr.
            char needle = args[1].GetSv(paramStack).ToChar();
            int offset = args.Count >= 3 ? args[2].GetSv(paramStack).ToInt32() : 0;
            int length = args.Count >= 4 ? args[3].GetSv(paramStack).ToInt32() : 0;
            bool hasLength = args.Count >= 4;
            // StrChr receives the same argument shape as StrrChr. The two functions differ only in
            // which helper is called.
            int result = UStringUtils.StrChr(haystack, needle, offset, hasLength, length);
            stack.SetRetVar(result);
        }

        #endregion
    }

    /// <summary>
    /// Finds the length of the initial segment of a string consisting
    /// entirely of characters not contained within a given string.
    /// </summary>
    public class USpkFuncStrCSpn : IUFunction
    {
        #region IUFunction Members
        public USpkFuncStrCSpn()
        {

        }

        public string FunctionName
        {
            get { return "strcspn"; }
        }

        public bool IsFunction => true;

        public USpkFunctionArgs FunctionArgs => new USpkFunctionArgs();

        public UFunctionFlags FunctionFlags => UFunctionFlags.None;
        #endregion

        #region IDisposable Members

        public bool IsFunctionDisposed
        {
            get;
            set;
        }

        public void FunctionDispose()
        {
            if (IsFunctionDisposed) return;
            IsFunctionDisposed = true;
        }
        #endregion

        #region Function Members

        public USv FunctionGetDefaultArg(int index, UStack paramStack, UStack stack)
        {
            return new USv();
        }

        public void FunctionExecute(USpkComputableList args, UStack paramStack, UStack stack)
        {
            // Accepts haystack and character list, then an optional start and an optional length,
            // as strspn does.
            if (args.Count != 2 && args.Count != 3 && args.Count != 4)
            {
                stack.Handler.ThrowException(UError.FunctionWrongParamCount, "%s() requires 2, 3 or 4 param", FunctionName);
                stack.ResetRetVar();
                return;
            }

            string haystack = args[0].GetSv(paramStack).ToString();
            string charlist = args[1].GetSv(paramStack).ToString();
            // start defaults to 0, and hasLength is set only when the length argument is actually
            // supplied.
            int start = args.Count >= 3 ? args[2].GetSv(paramStack).ToInt32() : 0;
            int length = args.Count >= 4 ? args[3].GetSv(paramStack).ToInt32() : 0;
            bool hasLength = args.Count >= 4;
            // The complementary span comes from StrCSpn, and its integer is returned as it is.
            int result = UStringUtils.StrCSpn(haystack, charlist, start, hasLength, length);
            stack.SetRetVar(result);
        }

        #endregion
    }

    /// <summary>
    /// Binary safe string comparison.
    /// </summary>
    public class USpkFuncStrCmp : IUFunction
    {
        #region IUFunction Members
        public USpkFuncStrCmp()
        {

        }

        public string FunctionName
        {
            get { return "strcmp"; }
        }

        public bool IsFunction => true;

        public USpkFunctionArgs FunctionArgs => new USpkFunctionArgs();

        public UFunctionFlags FunctionFlags => UFunctionFlags.None;
        #endregion

        #region IDisposable Members

        public bool IsFunctionDisposed
        {
            get;
            set;
        }

        public void FunctionDispose()
        {
            if (IsFunctionDisposed) return;
            IsFunctionDisposed = true;
        }
        #endregion

        #region Function Members

        public USv FunctionGetDefaultArg(int index, UStack paramStack, UStack stack)
        {
            return new USv();
        }

        public void FunctionExecute(USpkComputableList args, UStack paramStack, UStack stack)
        {
            // Accepts the two strings, then optional ignoreCase, offset and length.
            if (args.Count != 2 && args.Count != 3 && args.Count != 4 && args.Count != 5)
            {
                stack.Handler.ThrowException(UError.FunctionWrongParamCount, "%s() requires 2, 3, 4 or 5 param", FunctionName);
                stack.ResetRetVar();
                return;
            }

            // Both operands are compared as text, so values of other types are compared by their
            // ToString form.
            string input = args[0].GetSv(paramStack).ToString();
            string to = args[1].GetSv(paramStack).ToString();
            // ignoreCase is false unless a third argument is given and converts to true.
            bool ignoreCase = args.Count >= 3 && args[2].GetSv(paramStack).ToBool();
            int offset = args.Count >= 4 ? args[3].GetSv(paramStack).ToInt32() : 0;
            int length = args.Count >= 5 ? args[4].GetSv(paramStack).ToInt32() : 0;
            bool hasLength = args.Count >= 5;
            // StrCmp's integer result is passed straight back to the script.
            int result = UStringUtils.StrCmp(input, to, ignoreCase, offset, hasLength, length);
            stack.SetRetVar(result);
        }

        #endregion
    }

    /// <summary>
    /// Pad a string to a certain length with a character.
    /// </summary>
    public class USpkFuncStrGrow : IUFunction
    {
        #region IUFunction Members
        public USpkFuncStrGrow()
        {

        }

        public string FunctionName
        {
            get { return "strgrow"; }
        }

        public bool IsFunction => true;

        public USpkFunctionArgs FunctionArgs => new USpkFunctionArgs();

        public UFunctionFlags FunctionFlags => UFunctionFlags.None;
        #endregion

        #region IDisposable Members

        public bool IsFunctionDisposed
        {
            get;
            set;
        }

        public void FunctionDispose()
        {
            if (IsFunctionDisposed) return;
            IsFunctionDisposed = true;
        }
        #endregion

        #region Function Members

        public USv FunctionGetDefaultArg(int index, UStack paramStack, UStack stack)
        {
            return new USv();
        }

        public void FunctionExecute(USpkComputableList args, UStack paramStack, UStack stack)
        {
            // Accepts the string and the required length, plus an optional pad character.
            if (args.Count != 2 && args.Count != 3)
            {
                stack.Handler.ThrowException(UError.FunctionWrongParamCount, "%s() requires 2 or 3 param", FunctionName);
                stack.ResetRetVar();
                return;
            }

            string str = args[0].GetSv(paramStack).ToString();
            // The target length is taken as an integer, and its handling, including values shorter
            // than the string, is left to StrGrow.
            int reqLength = args[1].GetSv(paramStack).ToInt32();
            // Without a third argument the pad character is a space. A given one is reduced to a
            // single character through ToChar.
            char filler = args.Count >= 3 ? args[2].GetSv(paramStack).ToChar() : ' ';
            // The padded string is stored through the two-argument SetRetVar form with true.
            stack.SetRetVar(UStringUtils.StrGrow(str, reqLength, filler), true);
        }

        #endregion
    }

    /// <summary>
    /// Parse string with function syntax.
    /// </summary>
    public class USpkFuncResolveStr : IUFunction
    {
        #region IUFunction Members
        public USpkFuncResolveStr()
        {

        }

        public string FunctionName
        {
            get { return "resolvestr"; }
        }

        public bool IsFunction => true;

        public USpkFunctionArgs FunctionArgs => new USpkFunctionArgs();

        public UFunctionFlags FunctionFlags => UFunctionFlags.None;
        #endregion

        #region IDisposable Members

        public bool IsFunctionDisposed
        {
            get;
            set;
        }

        public void FunctionDispose()
        {
            if (IsFunctionDisposed) return;
            IsFunctionDisposed = true;
        }
        #endregion

        #region Function Members

        public USv FunctionGetDefaultArg(int index, UStack paramStack, UStack stack)
        {
            return new USv();
        }

        public void FunctionExecute(USpkComputableList args, UStack paramStack, UStack stack)
        {
            // Accepts the string, then up to three optional switches.
            if (args.Count != 1 && args.Count != 2 && args.Count != 3 && args.Count != 4)
            {
                stack.Handler.ThrowException(UError.FunctionWrongParamCount, "%s() requires 1, 2, 3 or 4 params", FunctionName);
                stack.ResetRetVar();
                return;
            }

            string str = args[0].GetSv(paramStack).ToString();
            // Each switch defaults to false, and a later switch can only be set if the earlier
            // ones are passed as well.
            bool quotReplace = args.Count >= 2 && args[1].GetSv(paramStack).ToBool();
            bool commands = args.Count >= 3 && args[2].GetSv(paramStack).ToBool();
            bool replNewLines = args.Count >= 4 && args[3].GetSv(paramStack).ToBool();
            // UStringParser.Parse receives the string with false fixed as its second argument, the
            // three switches, and the current stack, so parsing runs against this call's stack.
            string result = UStringParser.Parse(str, false, quotReplace, commands, replNewLines, stack);
            stack.SetRetVar(result);
        }

        #endregion
    }

    /// <summary>
    /// Perform the rot13 transform on a string.
    /// </summary>
    public class USpkFuncRot13 : IUFunction
    {
        #region IUFunction Members
        public USpkFuncRot13()
        {

        }

        public string FunctionName
        {
            get { return "rot13"; }
        }

        public bool IsFunction => true;

        public USpkFunctionArgs FunctionArgs => new USpkFunctionArgs();

        public UFunctionFlags FunctionFlags => UFunctionFlags.None;
        #endregion

        #region IDisposable Members

        public bool IsFunctionDisposed
        {
            get;
            set;
        }

        public void FunctionDispose()
        {
            if (IsFunctionDisposed) return;
            IsFunctionDisposed = true;
        }
        #endregion

        #region Function Members

        public USv FunctionGetDefaultArg(int index, UStack paramStack, UStack stack)
        {
            return new USv();
        }

        public void FunctionExecute(USpkComputableList args, UStack paramStack, UStack stack)
        {
            // Exactly one argument is required.
            if (args.Count != 1)
            {
                stack.Handler.ThrowException(UError.FunctionWrongParamCount, "%s() requires 1 param", FunctionName);
                stack.ResetRetVar();
                return;
            }

            // The input is converted with ToString, so a non-string value is transformed in its
            // text form.
            string str = args[0].GetSv(paramStack).ToString();
            // Rotate13 does the transform, and the result is stored with the two-argument
            // SetRetVar form.
            stack.SetRetVar(UStringUtils.Rotate13(str), true);
        }

        #endregion
    }

    /// <summary>
    /// Reverse a string (Multi-byte safe).
    /// </summary>
    public class USpkFuncReverse : IUFunction
    {
        #region IUFunction Members
        public USpkFuncReverse()
        {

        }

        public string FunctionName
        {
            get { return "reverse"; }
        }

        public bool IsFunction => true;

        public USpkFunctionArgs FunctionArgs => new USpkFunctionArgs();

        public UFunctionFlags FunctionFlags => UFunctionFlags.None;
        #endregion

        #region IDisposable Members

        public bool IsFunctionDisposed
        {
            get;
            set;
        }

        public void FunctionDispose()
        {
            if (IsFunctionDisposed) return;
            IsFunctionDisposed = true;
        }
        #endregion

        #region Function Members

        public USv FunctionGetDefaultArg(int index, UStack paramStack, UStack stack)
        {
            return new USv();
        }

        public void FunctionExecute(USpkComputableList args, UStack paramStack, UStack stack)
        {
            // Exactly one argument is required.
            if (args.Count != 1)
            {
                stack.Handler.ThrowException(UError.FunctionWrongParamCount, "%s() requires 1 param", FunctionName);
                stack.ResetRetVar();
                return;
            }

            string str = args[0].GetSv(paramStack).ToString();
            // The whole string is reversed by UStringUtils.Reverse. Unlike strrev, this function
            // takes no offset or length.
            stack.SetRetVar(UStringUtils.Reverse(str), true);
        }

        #endregion
    }

    /// <summary>
    /// Returns the position of the n-th occurrence of a search string, searching from the end.
    /// </summary>
    public class USpkFuncInStrRev : IUFunction
    {
        #region IUFunction Members
        public USpkFuncInStrRev()
        {

        }

        public string FunctionName
        {
            get { return "instrrev"; }
        }

        public bool IsFunction => true;

        public USpkFunctionArgs FunctionArgs => new USpkFunctionArgs();

        public UFunctionFlags FunctionFlags => UFunctionFlags.None;
        #endregion

        #region IDisposable Members

        public bool IsFunctionDisposed
        {
            get;
            set;
        }

        public void FunctionDispose()
        {
            if (IsFunctionDisposed) return;
            IsFunctionDisposed = true;
        }
        #endregion

        #region Function Members

        public USv FunctionGetDefaultArg(int index, UStack paramStack, UStack stack)
        {
            return new USv();
        }

        public void FunctionExecute(USpkComputableList args, UStack paramStack, UStack stack)
        {
            // Accepts haystack and needle, then optional noEmpty, occurrence number, offset and
            // length.
            if (args.Count != 2 && args.Count != 3 && args.Count != 4 && args.Count != 5 && args.Count != 6)
            {
                stack.Handler.ThrowException(UError.FunctionWrongParamCount, "%s() requires 2, 3, 4, 5 or 6 params", FunctionName);
                stack.ResetRetVar();
                return;
            }

            string haystack = args[0].GetSv(paramStack).ToString();
            // noEmpty defaults to true when omitted, unlike the boolean switches elsewhere in this
            // file. It is read from args[2] before the needle is read from args[1].
            bool noEmpty = args.Count < 3 || args[2].GetSv(paramStack).ToBool();
            string needle = args[1].GetSv(paramStack).ToString();
            // n picks the occurrence to find and defaults to 1, the first one.
            int n = args.Count >= 4 ? args[3].GetSv(paramStack).ToInt32() : 1;

            // A non-positive n returns -1 at once, before the offset and length arguments are
            // evaluated. For example, n = 0 gives -1 whatever the haystack.
            if (n <= 0)
            {
                stack.SetRetVar(-1);
                return;
            }

            // The offset defaults to 0. hasLength is set only when all six arguments are present.
            int offset = args.Count >= 5 ? args[4].GetSv(paramStack).ToInt32() : 0;
            int length = args.Count >= 6 ? args[5].GetSv(paramStack).ToInt32() : 0;
            bool hasLength = args.Count >= 6;
            // InStrRev receives the n-th occurrence request together with the range, and its
            // integer result is returned unchanged.
            int result = UStringUtils.InStrRev(haystack, needle, noEmpty, n, offset, hasLength, length);
            stack.SetRetVar(result);
        }

        #endregion
    }

    /// <summary>
    /// Returns the position of the n-th occurrence of a search string.
    /// </summary>
    public class USpkFuncInStr : IUFunction
    {
        #region IUFunction Members
        public USpkFuncInStr()
        {

        }

        public string FunctionName
        {
            get { return "instr"; }
        }

        public bool IsFunction => true;

        public USpkFunctionArgs FunctionArgs => new USpkFunctionArgs();

        public UFunctionFlags FunctionFlags => UFunctionFlags.None;
        #endregion

        #region IDisposable Members

        public bool IsFunctionDisposed
        {
            get;
            set;
        }

        public void FunctionDispose()
        {
            if (IsFunctionDisposed) return;
            IsFunctionDisposed = true;
        }
        #endregion

        #region Function Members

        public USv FunctionGetDefaultArg(int index, UStack paramStack, UStack stack)
        {
            return new USv();
        }

        public void FunctionExecute(USpkComputableList args, UStack paramStack, UStack stack)
        {
            // The argument layout matches instrrev: haystack, needle, optional noEmpty, n, offset
            // and length.
            if (args.Count != 2 && args.Count != 3 && args.Count != 4 && args.Count != 5 && args.Count != 6)
            {
                stack.Handler.ThrowException(UError.FunctionWrongParamCount, "%s() requires 2, 3, 4, 5 or 6 params", FunctionName);
                stack.ResetRetVar();
                return;
            }

            string haystack = args[0].GetSv(paramStack).ToString();
            // As in instrrev, noEmpty is true unless a third argument is given and converts to
            // false.
            bool noEmpty = args.Count < 3 || args[2].GetSv(paramStack).ToBool();
            string needle = args[1].GetSv(paramStack).ToString();
            // n defaults to 1, so a two-argument call asks for the first occurrence.
            int n = args.Count >= 4 ? args[3].GetSv(paramStack).ToInt32() : 1;

            // Zero or negative n short-circuits to -1 without calling InStr, and the offset and
            // length arguments are then never evaluated.
            if (n <= 0)
            {
                stack.SetRetVar(-1);
                return;
            }

            int offset = args.Count >= 5 ? args[4].GetSv(paramStack).ToInt32() : 0;
            int length = args.Count >= 6 ? args[5].GetSv(paramStack).ToInt32() : 0;
            bool hasLength = args.Count >= 6;
            // InStr gets the same parameters as InStrRev. Only the helper that does the search
            // differs between the two functions.
            int result = UStringUtils.InStr(haystack, needle, noEmpty, n, offset, hasLength, length);
            stack.SetRetVar(result);
        }

        #endregion
    }
}
