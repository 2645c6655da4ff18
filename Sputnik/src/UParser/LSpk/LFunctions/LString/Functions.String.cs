/*
 * Exposes a set of script-level string builtins, each as one IUFunction class that checks how many
 * arguments it got, converts them from USv values to plain strings, integers, booleans or a
 * character, and passes them to a UStringUtils helper. The interpreter calls FunctionExecute with
 * the argument list, with paramStack used to evaluate each argument through GetSv, and with stack
 * supplying both the error handler and the return slot. When the argument count is wrong, the
 * error is raised through the handler, the return value is reset and the method returns before any
 * argument is evaluated. Optional trailing arguments fall back to false, 0 or a tab character when
 * absent. The only state any class keeps is its disposal flag.
 */
using System;
using System.Linq;
using Sputnik.LEngine;
using Sputnik.LUtils;
using Sputnik.LEnums;
using Sputnik.LInterfaces;

namespace Sputnik.UParser.LSpk.LFunctions.LString
{
    /// <summary>Performs various special string manipulations.</summary>
    public class USpkFuncPadSep : IUFunction
    {
        /// <summary>
        /// Script-visible name, also substituted for %s in the argument-count error messages below.
        /// </summary>
        public string FunctionName => "padsep";

        public bool IsFunction => true;

        /// <summary>
        /// A new instance built with the default constructor is returned on every read; the
        /// accepted argument counts are enforced in FunctionExecute instead.
        /// </summary>
        public USpkFunctionArgs FunctionArgs => new USpkFunctionArgs();

        public UFunctionFlags FunctionFlags => UFunctionFlags.None;

        /// <summary>
        /// The only mutable state in this class; FunctionDispose sets it and nothing else reads it
        /// here.
        /// </summary>
        public bool IsFunctionDisposed { get; set; }

        /// <summary>
        /// Releases nothing; it only marks the object disposed, and a second call returns early, so
        /// calling it repeatedly is harmless.
        /// </summary>
        public void FunctionDispose()
        {
            if (IsFunctionDisposed) return;
            IsFunctionDisposed = true;
        }

        /// <summary>
        /// Returns a new empty USv for any index; the index and both stacks are ignored.
        /// </summary>
        public USv FunctionGetDefaultArg(int index, UStack paramStack, UStack stack)
        {
            return new USv();
        }

        /// <summary>
        /// Each entry of args is an unevaluated expression that becomes a value only through
        /// GetSv(paramStack); the result is delivered through stack rather than returned.
        /// </summary>
        public void FunctionExecute(USpkComputableList args, UStack paramStack, UStack stack)
        {
            // At least one argument must exist before args[0] can be inspected to choose between
            // the array and string forms, so this check comes before the per-form counts.
            if (args.Count < 1)
            {
                stack.Handler.ThrowException(UError.FunctionWrongParamCount, "%s() requires at least 1 param", FunctionName);
                // After ThrowException the code still resets the return slot and returns; if the
                // handler comes back normally, the script sees a cleared return value rather than
                // a stale one.
                stack.ResetRetVar();
                return;
            }

            // The type of the first argument selects the overload: an array takes the array form,
            // and any other type takes the string form.
            var p0noi = args[0].GetSv(paramStack);

            if (p0noi.Type == USvType.Array)
            {
                //              <string> PadSep(array arr, string sep, bool repeat_sep);

                if (args.Count != 2 && args.Count != 3)
                {
                    // The array form takes the array, the separator and an optional repeat flag,
                    // so only 2 or 3 arguments are accepted.
                    stack.Handler.ThrowException(UError.FunctionWrongParamCount, "%s() requires 2 or 3 params (when used on an array)", FunctionName);
                    stack.ResetRetVar();
                    return;
                }

                var p1str = args[1].GetSv(paramStack).ToString();
                // The && short-circuits, so the third argument is evaluated only when it exists;
                // with two arguments the flag is false.
                var p2bolRS = args.Count >= 3 && args[2].GetSv(paramStack).ToBool();

                var arr = p0noi.GetArray();

                // Reads the pairs from GetHashRecursive, keeps only each Value, and converts it
                // with ToString; keys are dropped and order follows that enumeration. For example,
                // values 1 and "x" give the string array {"1", "x"}.
                var arrstrs = arr.GetHashRecursive().Select(c => c.Value).Select(sv => sv.ToString()).ToArray();

                // Uses the array overload of PadSep, whose result goes back with the two-argument
                // SetRetVar.
                var arrResult = UStringUtils.PadSep(arrstrs, p1str, p2bolRS);
                stack.SetRetVar(arrResult, true);
            }
            else
            {
                // PadSep(string str, string sep, int length, bool repeat_sep)
                if (args.Count != 3 && args.Count != 4)
                {
                    // The string form takes string, separator, length and an optional repeat flag,
                    // so only 3 or 4 arguments are accepted.
                    stack.Handler.ThrowException(UError.FunctionWrongParamCount, "%s() requires 3 or 4 params (when not used on an array)", FunctionName);
                    stack.ResetRetVar();
                    return;
                }

                // Argument 0 is evaluated a second time here, this time converted to a string.
                var p0str = args[0].GetSv(paramStack).ToString();
                var p1sep = args[1].GetSv(paramStack).ToString();
                // The length is converted with ToInt32, so a non-integer script value depends on
                // that conversion.
                var p2int = args[2].GetSv(paramStack).ToInt32();
                var p3bolRS = args.Count >= 4 && args[3].GetSv(paramStack).ToBool();

                // For example, padsep("ab", "-", 5) arrives with three arguments, so this calls
                // PadSep("ab", "-", 5, false).
                var result = UStringUtils.PadSep(p0str, p1sep, p2int, p3bolRS);
                stack.SetRetVar(result, true);
            }
        }
    }

    /// <summary>Equivalent of PHP's sscanf family function</summary>

    public class USpkFuncScanf : IUFunction
    {
        /// <summary>
        /// Script-visible name used in lookups of this builtin and in its error message.
        /// </summary>
        public string FunctionName => "scanf";

        public bool IsFunction => true;

        public USpkFunctionArgs FunctionArgs => new USpkFunctionArgs();

        public UFunctionFlags FunctionFlags => UFunctionFlags.None;

        public bool IsFunctionDisposed { get; set; }

        public void FunctionDispose()
        {
            if (IsFunctionDisposed) return;
            IsFunctionDisposed = true;
        }

        public USv FunctionGetDefaultArg(int index, UStack paramStack, UStack stack)
        {
            return new USv();
        }

        public void FunctionExecute(USpkComputableList args, UStack paramStack, UStack stack)
        {
            // Accepts exactly two or three arguments; the third, when present, receives the match
            // count.
            if (args.Count != 2 && args.Count != 3)
            {
                stack.Handler.ThrowException(UError.FunctionWrongParamCount, "%s() requires 2 or 3 params", this.FunctionName);
                stack.ResetRetVar();
                return;
            }

            // Both required arguments are converted to strings and passed to Scanf in the same
            // order the script gave them.
            var p0noi = args[0].GetSv(paramStack).ToString();
            var p1noi = args[1].GetSv(paramStack).ToString();

            // Scanf yields the result through its return value and the number of matches through
            // the out variable.
            var arrResult = UStringUtils.Scanf(p0noi, p1noi, out var matches);

            // Since the count is already limited to 2 or 3, this is true only when the third
            // argument was given.
            if (args.Count >= 3)
            {
                var p3oi = args[2].GetSv(paramStack);
                // Writes the count into the USv that GetSv returns for the third argument; this is
                // the only place the count is exposed to the script.
                p3oi.SetValueInt64(matches);
            }

            // The Scanf result goes back with the one-argument SetRetVar, while the count is
            // delivered only through the third argument.
            stack.SetRetVar(arrResult);
        }
    }

    /// <summary>Returns a random string of the desired length.</summary>

    public class USpkFuncRandStr : IUFunction
    {
        /// <summary>
        /// Script-visible name of the random string builtin.
        /// </summary>
        public string FunctionName => "randstr";

        public bool IsFunction => true;

        public USpkFunctionArgs FunctionArgs => new USpkFunctionArgs();

        public UFunctionFlags FunctionFlags => UFunctionFlags.None;

        public bool IsFunctionDisposed { get; set; }

        public void FunctionDispose()
        {
            if (IsFunctionDisposed) return;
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
                stack.Handler.ThrowException(UError.FunctionWrongParamCount, "%s() requires 1 param", this.FunctionName);
                stack.ResetRetVar();
                return;
            }

            // The requested length is converted with ToInt32 before being handed to the generator.
            var p0i = args[0].GetSv(paramStack).ToInt32();

            // Whatever GenerateRandomString returns for a zero or negative length is passed
            // through unchanged.
            var result = UStringUtils.GenerateRandomString(p0i);
            stack.SetRetVar(result, true);
        }
    }

    /// <summary>Converts a string to proper case.</summary>

    public class USpkFuncStrProper : IUFunction
    {
        /// <summary>
        /// Script-visible name of the proper-case builtin.
        /// </summary>
        public string FunctionName => "strproper";

        public bool IsFunction => true;

        public USpkFunctionArgs FunctionArgs => new USpkFunctionArgs();

        public UFunctionFlags FunctionFlags => UFunctionFlags.None;

        public bool IsFunctionDisposed { get; set; }

        public void FunctionDispose()
        {
            if (IsFunctionDisposed) return;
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
                stack.Handler.ThrowException(UError.FunctionWrongParamCount, "%s() requires 1 param", this.FunctionName);
                stack.ResetRetVar();
                return;
            }

            // Any argument type is accepted and turned into text with ToString before conversion.
            var p0s = args[0].GetSv(paramStack).ToString();

            var result = UStringUtils.StrProper(p0s);
            stack.SetRetVar(result, true);
        }
    }

    /// <summary>Returns the number of desired substrings in a string.</summary>

    public class USpkFuncSubStrCount : IUFunction
    {
        /// <summary>
        /// Script-visible name of the substring-count builtin.
        /// </summary>
        public string FunctionName => "substrcount";

        public bool IsFunction => true;

        public USpkFunctionArgs FunctionArgs => new USpkFunctionArgs();

        public UFunctionFlags FunctionFlags => UFunctionFlags.None;

        public bool IsFunctionDisposed { get; set; }

        public void FunctionDispose()
        {
            if (IsFunctionDisposed) return;
            IsFunctionDisposed = true;
        }

        public USv FunctionGetDefaultArg(int index, UStack paramStack, UStack stack)
        {
            return new USv();
        }

        public void FunctionExecute(USpkComputableList args, UStack paramStack, UStack stack)
        {
            // Takes the string and search text, followed by an optional match-case flag, an
            // optional start and an optional end, which gives 2 to 5 arguments.
            if (args.Count != 2 && args.Count != 3 && args.Count != 4 && args.Count != 5)
            {
                stack.Handler.ThrowException(UError.FunctionWrongParamCount, "%s() requires 2, 3, 4 or 5 params", this.FunctionName);
                stack.ResetRetVar();
                return;
            }

            var p0Str = args[0].GetSv(paramStack).ToString();
            var p1SearchStr = args[1].GetSv(paramStack).ToString();
            // Case matching defaults to false when the third argument is absent, and the argument
            // is not evaluated in that case.
            var p2MatchCase = args.Count >= 3 && args[2].GetSv(paramStack).ToBool();
            // The start index defaults to 0 when the fourth argument is absent.
            var p3Start = args.Count >= 4 ? args[3].GetSv(paramStack).ToInt32() : 0;
            var p4End = args.Count >= 5 ? args[4].GetSv(paramStack).ToInt32() : 0;
            // p4End is 0 both when the end is omitted and when a script passes 0, so this flag is
            // what records whether an end was actually given.
            var p4EndBool = args.Count >= 5;

            // The helper takes the end flag before the end value. For example, substrcount("aXa",
            // "a", true, 1) calls SubStrCount("aXa", "a", true, 1, false, 0).
            var result = UStringUtils.SubStrCount(p0Str, p1SearchStr, p2MatchCase, p3Start, p4EndBool, p4End);
            // The count goes back with the one-argument SetRetVar.
            stack.SetRetVar(result);
        }
    }

    /// <summary>Converts a string to it's opposite case, for each character.</summary>

    public class USpkFuncSwitchCase : IUFunction
    {
        /// <summary>
        /// Script-visible name of the case-swapping builtin.
        /// </summary>
        public string FunctionName => "switchcase";

        public bool IsFunction => true;

        public USpkFunctionArgs FunctionArgs => new USpkFunctionArgs();

        public UFunctionFlags FunctionFlags => UFunctionFlags.None;

        public bool IsFunctionDisposed { get; set; }

        public void FunctionDispose()
        {
            if (IsFunctionDisposed) return;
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
                stack.Handler.ThrowException(UError.FunctionWrongParamCount, "%s() requires 1 param", this.FunctionName);
                stack.ResetRetVar();
                return;
            }

            // The argument is turned into text with ToString before its case is swapped.
            var p0s = args[0].GetSv(paramStack).ToString();

            var result = UStringUtils.SwitchCase(p0s);
            stack.SetRetVar(result, true);
        }
    }

    /// <summary>Wraps a string around based on the specified width</summary>

    public class USpkFuncWordWrap : IUFunction
    {
        /// <summary>
        /// Script-visible name of the word-wrap builtin.
        /// </summary>
        public string FunctionName => "wordwrap";

        public bool IsFunction => true;

        public USpkFunctionArgs FunctionArgs => new USpkFunctionArgs();

        public UFunctionFlags FunctionFlags => UFunctionFlags.None;

        public bool IsFunctionDisposed { get; set; }

        public void FunctionDispose()
        {
            if (IsFunctionDisposed) return;
            IsFunctionDisposed = true;
        }

        public USv FunctionGetDefaultArg(int index, UStack paramStack, UStack stack)
        {
            return new USv();
        }

        public void FunctionExecute(USpkComputableList args, UStack paramStack, UStack stack)
        {
            // Takes the string, width and break text, plus an optional cut flag, which gives 3 or
            // 4 arguments.
            if (args.Count != 3 && args.Count != 4)
            {
                stack.Handler.ThrowException(UError.FunctionWrongParamCount, "%s() requires 3 or 4 params", this.FunctionName);
                stack.ResetRetVar();
                return;
            }

            var p0Str = args[0].GetSv(paramStack).ToString();
            // The width is the second script argument and is converted with ToInt32.
            var p1Width = args[1].GetSv(paramStack).ToInt32();
            var p2Break = args[2].GetSv(paramStack).ToString();
            // The cut flag defaults to false and is evaluated only when a fourth argument exists.
            var p3Cut = args.Count >= 4 && args[3].GetSv(paramStack).ToBool();

            // The helper takes the break text before the width, which is the reverse of the script
            // order. For example, wordwrap("abc def", 3, "\n") calls WordWrap("abc def", "\n", 3,
            // false).
            var result = UStringUtils.WordWrap(p0Str, p2Break, p1Width, p3Cut);
            stack.SetRetVar(result, true);
        }
    }

    /// <summary>Generates a string of \t characters, or a custom character.</summary>

    public class USpkFuncGenTabs : IUFunction
    {
        /// <summary>
        /// Script-visible name of the tab-generating builtin.
        /// </summary>
        public string FunctionName => "gentabs";

        public bool IsFunction => true;

        public USpkFunctionArgs FunctionArgs => new USpkFunctionArgs();

        public UFunctionFlags FunctionFlags => UFunctionFlags.None;

        public bool IsFunctionDisposed { get; set; }

        public void FunctionDispose()
        {
            if (IsFunctionDisposed) return;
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
                stack.Handler.ThrowException(UError.FunctionWrongParamCount, "%s() requires 1 or 2 params", this.FunctionName);
                stack.ResetRetVar();
                return;
            }

            // The first script argument is the count, converted with ToInt32.
            var p0Depth = args[0].GetSv(paramStack).ToInt32();
            // The optional second argument is converted with ToChar; without it, the tab character
            // is used. For example, gentabs(3) calls GenTabs('\t', 3).
            var p1C = args.Count >= 2 ? args[1].GetSv(paramStack).ToChar() : '\t';

            // The character is passed first and the count second, which is the reverse of the
            // script order.
            var result = UStringUtils.GenTabs(p1C, p0Depth);
            stack.SetRetVar(result, true);
        }
    }

    /// <summary>Detects the presence of a string in another string</summary>

    public class USpkFuncContains : IUFunction
    {
        /// <summary>
        /// Script-visible name of the substring-detection builtin.
        /// </summary>
        public string FunctionName => "contains";

        public bool IsFunction => true;

        public USpkFunctionArgs FunctionArgs => new USpkFunctionArgs();

        public UFunctionFlags FunctionFlags => UFunctionFlags.None;

        public bool IsFunctionDisposed { get; set; }

        public void FunctionDispose()
        {
            if (IsFunctionDisposed) return;
            IsFunctionDisposed = true;
        }

        public USv FunctionGetDefaultArg(int index, UStack paramStack, UStack stack)
        {
            return new USv();
        }

        public void FunctionExecute(USpkComputableList args, UStack paramStack, UStack stack)
        {
            // Takes the string and search text, followed by an optional match-case flag, an
            // optional start and an optional end, which gives 2 to 5 arguments.
            if (args.Count != 2 && args.Count != 3 && args.Count != 4 && args.Count != 5)
            {
                stack.Handler.ThrowException(UError.FunctionWrongParamCount, "%s() requires 2, 3, 4 or 5 params", this.FunctionName);
                stack.ResetRetVar();
                return;
            }

            // Computed before any argument is read; it records whether an end was supplied, since
            // p4End is 0 when it is absent.
            var p4Ended = args.Count >= 5;
            var p0Str = args[0].GetSv(paramStack).ToString();
            var p1Search = args[1].GetSv(paramStack).ToString();
            // Converts with USv's explicit bool cast rather than ToBool, and is evaluated only
            // when the third argument exists.
            var p2MatchCase = args.Count >= 3 && (bool)args[2].GetSv(paramStack);
            // The start and end use the explicit int cast of USv and default to 0 when absent.
            var p3Start = args.Count >= 4 ? (int)args[3].GetSv(paramStack) : 0;
            var p4End = p4Ended ? (int)args[4].GetSv(paramStack) : 0;

            // The helper order is string, search, start, end, match case, end flag. For example,
            // contains("hello", "ELL") calls Contains("hello", "ELL", 0, 0, false, false).
            var bol = UStringUtils.Contains(p0Str, p1Search, p3Start, p4End, p2MatchCase, p4Ended);
            // The boolean result goes back with the one-argument SetRetVar.
            stack.SetRetVar(bol);
        }
    }

    /// <summary>Whether a string terminates in a specific string value.</summary>

    public class USpkFuncEndsWith : IUFunction
    {
        /// <summary>
        /// Script-visible name of the suffix-test builtin.
        /// </summary>
        public string FunctionName => "endswith";

        public bool IsFunction => true;

        public USpkFunctionArgs FunctionArgs => new USpkFunctionArgs();

        public UFunctionFlags FunctionFlags => UFunctionFlags.None;

        public bool IsFunctionDisposed { get; set; }

        public void FunctionDispose()
        {
            if (IsFunctionDisposed) return;
            IsFunctionDisposed = true;
        }

        public USv FunctionGetDefaultArg(int index, UStack paramStack, UStack stack)
        {
            return new USv();
        }

        public void FunctionExecute(USpkComputableList args, UStack paramStack, UStack stack)
        {
            // Takes the string and suffix, plus an optional match-case flag.
            if (args.Count != 2 && args.Count != 3)
            {
                stack.Handler.ThrowException(UError.FunctionWrongParamCount, "%s() requires 2 or 3 params", this.FunctionName);
                stack.ResetRetVar();
                return;
            }

            var p0Str = args[0].GetSv(paramStack).ToString();
            var p1Search = args[1].GetSv(paramStack).ToString();
            // Case matching defaults to false, and the third argument is evaluated only when
            // present.
            var p2MatchCase = args.Count >= 3 && args[2].GetSv(paramStack).ToBool();

            // The three values reach the helper in the same order as the script arguments.
            var bol = UStringUtils.EndsWith(p0Str, p1Search, p2MatchCase);
            stack.SetRetVar(bol);
        }
    }

    /// <summary>Whether a string begins in a specific string value.</summary>
    
    public class USpkFuncStartsWith : IUFunction
    {
        /// <summary>
        /// Script-visible name of the prefix-test builtin.
        /// </summary>
        public string FunctionName => "startswith";

        public bool IsFunction => true;

        public USpkFunctionArgs FunctionArgs => new USpkFunctionArgs();

        public UFunctionFlags FunctionFlags => UFunctionFlags.None;

        public bool IsFunctionDisposed { get; set; }

        public void FunctionDispose()
        {
            if (IsFunctionDisposed) return;
            IsFunctionDisposed = true;
        }

        public USv FunctionGetDefaultArg(int index, UStack paramStack, UStack stack)
        {
            return new USv();
        }

        public void FunctionExecute(USpkComputableList args, UStack paramStack, UStack stack)
        {
            // Takes the string and prefix, followed by an optional match-case flag and an optional
            // start, which gives 2 to 4 arguments.
            if (args.Count != 2 && args.Count != 3 && args.Count != 4)
            {
                stack.Handler.ThrowException(UError.FunctionWrongParamCount, "%s() requires 2, 3 or 4 params", FunctionName);
                stack.ResetRetVar();
                return;
            }

            var p0Str = args[0].GetSv(paramStack).ToString();
            var p1Search = args[1].GetSv(paramStack).ToString();
            var p2MatchCase = args.Count >= 3 && args[2].GetSv(paramStack).ToBool();
            // The start defaults to 0 when the fourth argument is absent.
            var p3Start = args.Count >= 4 ? args[3].GetSv(paramStack).ToInt32() : 0;

            // The helper takes the start before the match-case flag, which is the reverse of the
            // script order. For example, startswith("abc", "B", false, 1) calls StartsWith("abc",
            // "B", 1, false).
            var bol = UStringUtils.StartsWith(p0Str, p1Search, p3Start, p2MatchCase);
            stack.SetRetVar(bol);
        }
    }

    /// <summary>Generates the Md5sum of a string.</summary>

    public class USpkFuncMd5 : IUFunction
    {
        /// <summary>
        /// Script-visible name of the MD5 builtin.
        /// </summary>
        public string FunctionName => "md5";

        public bool IsFunction => true;

        public USpkFunctionArgs FunctionArgs => new USpkFunctionArgs();

        public UFunctionFlags FunctionFlags => UFunctionFlags.None;

        public bool IsFunctionDisposed { get; set; }

        public void FunctionDispose()
        {
            if (IsFunctionDisposed) return;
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
                stack.Handler.ThrowException(UError.FunctionWrongParamCount, "%s() requires 1 param", this.FunctionName);
                stack.ResetRetVar();
                return;
            }

            // The input is reduced to text with ToString before hashing, so non-string values are
            // hashed in their string form.
            var p0Str = args[0].GetSv(paramStack).ToString();

            var bol = UStringUtils.Md5(p0Str);
            // The digest goes back with the two-argument SetRetVar, as in padsep.
            stack.SetRetVar(bol, true);
        }
    }
    
    /// <summary>Generates the Sha256sum of a string.</summary>

    public class USpkFuncSha256 : IUFunction
    {
        /// <summary>
        /// Script-visible name of the SHA-256 builtin.
        /// </summary>
        public string FunctionName => "sha256";

        public bool IsFunction => true;

        public USpkFunctionArgs FunctionArgs => new USpkFunctionArgs();

        public UFunctionFlags FunctionFlags => UFunctionFlags.None;

        public bool IsFunctionDisposed { get; set; }

        public void FunctionDispose()
        {
            if (IsFunctionDisposed) return;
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
                stack.Handler.ThrowException(UError.FunctionWrongParamCount, "%s() requires 1 param", this.FunctionName);
                stack.ResetRetVar();
                return;
            }

            // The input is turned into text with ToString before it is hashed.
            var p0Str = args[0].GetSv(paramStack).ToString();

            var bol = UStringUtils.Sha256(p0Str);
            stack.SetRetVar(bol, true);
        }
    }

    /// <summary>Generates the Sha1sum of a string.</summary>
    
    public class USpkFuncSha1 : IUFunction
    {
        /// <summary>
        /// Script-visible name of the SHA-1 builtin.
        /// </summary>
        public string FunctionName => "sha1";

        public bool IsFunction => true;

        public USpkFunctionArgs FunctionArgs => new USpkFunctionArgs();

        public UFunctionFlags FunctionFlags => UFunctionFlags.None;

        public bool IsFunctionDisposed { get; set; }

        public void FunctionDispose()
        {
            if (IsFunctionDisposed) return;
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
                stack.Handler.ThrowException(UError.FunctionWrongParamCount, "%s() requires 1 param", this.FunctionName);
                stack.ResetRetVar();
                return;
            }

            // The input is turned into text with ToString before it is hashed.
            var p0Str = args[0].GetSv(paramStack).ToString();

            var bol = UStringUtils.Sha1(p0Str);
            stack.SetRetVar(bol, true);
        }
    }

    /// <summary>Generates the Crc64 checksum of a string.</summary>

    public class USpkFuncCrc64 : IUFunction
    {
        /// <summary>
        /// Script-visible name of the 64-bit CRC builtin.
        /// </summary>
        public string FunctionName => "crc64";

        public bool IsFunction => true;

        public USpkFunctionArgs FunctionArgs => new USpkFunctionArgs();

        public UFunctionFlags FunctionFlags => UFunctionFlags.None;

        public bool IsFunctionDisposed { get; set; }

        public void FunctionDispose()
        {
            if (IsFunctionDisposed) return;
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
                stack.Handler.ThrowException(UError.FunctionWrongParamCount, "%s() requires 1 param", this.FunctionName);
                stack.ResetRetVar();
                return;
            }

            var p0Str = args[0].GetSv(paramStack).ToString();

            // The checksum is computed over the ToString form of the argument.
            var bol = UStringUtils.Crc64(p0Str);
            // Unlike the digest builtins, the checksum goes back with the one-argument SetRetVar.
            stack.SetRetVar(bol);
        }
    }

    /// <summary>Generates the Crc32 checksum of a string.</summary>
    
    public class USpkFuncCrc32 : IUFunction
    {
        /// <summary>
        /// Script-visible name of the 32-bit CRC builtin.
        /// </summary>
        public string FunctionName => "crc32";

        public bool IsFunction => true;

        public USpkFunctionArgs FunctionArgs => new USpkFunctionArgs();

        public UFunctionFlags FunctionFlags => UFunctionFlags.None;

        public bool IsFunctionDisposed { get; set; }

        public void FunctionDispose()
        {
            if (IsFunctionDisposed) return;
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
                stack.Handler.ThrowException(UError.FunctionWrongParamCount, "%s() requires 1 param", this.FunctionName);
                stack.ResetRetVar();
                return;
            }

            var p0Str = args[0].GetSv(paramStack).ToString();

            // The checksum is computed over the ToString form of the argument and returned with
            // the one-argument SetRetVar.
            var bol = UStringUtils.Crc32(p0Str);
            stack.SetRetVar(bol);
        }
    }

    /// <summary>Generates the Crc16 checksum of a string.</summary>
    
    public class USpkFuncCrc16 : IUFunction
    {
        /// <summary>
        /// Script-visible name of the 16-bit CRC builtin.
        /// </summary>
        public string FunctionName => "crc16";

        public bool IsFunction => true;

        public USpkFunctionArgs FunctionArgs => new USpkFunctionArgs();

        public UFunctionFlags FunctionFlags => UFunctionFlags.None;

        public bool IsFunctionDisposed { get; set; }

        public void FunctionDispose()
        {
            if (IsFunctionDisposed) return;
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
                stack.Handler.ThrowException(UError.FunctionWrongParamCount, "%s() requires 1 param", this.FunctionName);
                stack.ResetRetVar();
                return;
            }

            var p0Str = args[0].GetSv(paramStack).ToString();

            // The checksum is computed over the ToString form of the argument and returned with
            // the one-argument SetRetVar.
            var bol = UStringUtils.Crc16(p0Str);
            stack.SetRetVar(bol);
        }
    }

    /// <summary>Generates the Hash32 checksum of a string.</summary>
    
    public class USpkFuncHash32 : IUFunction
    {
        /// <summary>
        /// Script-visible name of the hash32 builtin.
        /// </summary>
        public string FunctionName => "hash32";

        public bool IsFunction => true;

        public USpkFunctionArgs FunctionArgs => new USpkFunctionArgs();

        public UFunctionFlags FunctionFlags => UFunctionFlags.None;

        public bool IsFunctionDisposed { get; set; }

        public void FunctionDispose()
        {
            if (IsFunctionDisposed) return;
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
                stack.Handler.ThrowException(UError.FunctionWrongParamCount, "%s() requires 1 param", this.FunctionName);
                stack.ResetRetVar();
                return;
            }

            var p0Str = args[0].GetSv(paramStack).ToString();

            // Hash32 is applied to the ToString form of the argument, and its result goes back
            // through the one-argument SetRetVar.
            var bol = UStringUtils.Hash32(p0Str);
            stack.SetRetVar(bol);
        }
    }

    /// <summary>Generates the Hash64 checksum of a string.</summary>
    
    public class USpkFuncHash64 : IUFunction
    {
        /// <summary>
        /// Script-visible name of the hash64 builtin.
        /// </summary>
        public string FunctionName => "hash64";

        public bool IsFunction => true;

        public USpkFunctionArgs FunctionArgs => new USpkFunctionArgs();

        public UFunctionFlags FunctionFlags => UFunctionFlags.None;

        public bool IsFunctionDisposed { get; set; }

        public void FunctionDispose()
        {
            if (IsFunctionDisposed) return;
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
                stack.Handler.ThrowException(UError.FunctionWrongParamCount, "%s() requires 1 param", this.FunctionName);
                stack.ResetRetVar();
                return;
            }

            var p0Str = args[0].GetSv(paramStack).ToString();

            // Hash64 is applied to the ToString form of the argument, and its result goes back
            // through the one-argument SetRetVar.
            var bol = UStringUtils.Hash64(p0Str);
            stack.SetRetVar(bol);
        }
    }
}
