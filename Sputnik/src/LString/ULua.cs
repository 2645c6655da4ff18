using System;
using System.Collections.Generic;
using System.Globalization;
using System.Text;
using Sputnik.LEngine;
using Sputnik.LEnums;
using Sputnik.LInterfaces;
using Sputnik.UParser.LSpk;

namespace Sputnik.LString
{
    /// <summary>
    /// Lua string patterns: find, match, gmatch and gsub as in Lua's string library.
    /// The functions take their arguments from a ULuaState, the way Lua functions read the Lua
    /// stack: ArgVars slot 0 is unused, slots 1, 2, ... are the arguments, and results are pushed
    /// after them, the return value being the number of results.
    /// Patterns: '.' any character; %a %c %d %g %l %p %s %u %w %x (letters, controls, digits,
    /// printable non-space, lower case, punctuation, whitespace, upper case, alphanumerics, hex
    /// digits; upper-case letters complement them) and %z ('\0'); %x for any other x is x itself;
    /// sets [...] and [^...] with ranges and classes; the repeaters *, +, - (shortest) and ?;
    /// anchors ^ and $; captures (...) and the position capture (); back references %1-%9;
    /// %bxy for balanced text between x and y; %f[set] for the frontier into set.
    /// Positions given to and taken from scripts are 0-based; inside the engine they are Lua's
    /// 1-based positions.
    /// </summary>
    public static partial class ULua
    {
        /// <summary>
        /// Most captures a pattern may open.
        /// </summary>
        public const int MaxCaptures = 32;

        /// <summary>
        /// Deepest nesting of pattern items before a pattern is rejected as too complex.
        /// </summary>
        private const int MaxMatchDepth = 200;

        private const int CapUnfinished = -1;
        private const int CapPosition = -2;
        private const char LEsc = '%';
        private const string Specials = "^$*+?.([%-";

        #region Positions

        /// <summary>
        /// Resolves a script position against a length: a negative position counts from the end
        /// (-1 is the last character, index len - 1) and one further back than the start gives 0.
        /// </summary>
        public static int PosRelatSpk(int pos, int len)
        {
            if (pos >= 0)
            {
                return pos;
            }

            if (-pos > len)
            {
                return 0;
            }

            return len + pos;
        }

        /// <summary>
        /// Turns a 0-based script index into a 1-based Lua position; negative positions count
        /// from the end in both and are kept.
        /// </summary>
        public static int SpkPosToLua(int index)
        {
            return index >= 0 ? index + 1 : index;
        }

        /// <summary>
        /// Lua's posrelat: a negative position counts from the end (-1 is len), one further back
        /// than the start gives 0.
        /// </summary>
        private static int PosRelatLua(int pos, int len)
        {
            if (pos >= 0)
            {
                return pos;
            }

            if (-pos > len)
            {
                return 0;
            }

            return len + pos + 1;
        }

        #endregion

        #region Library functions

        /// <summary>
        /// find(s, pattern [, init [, plain]]): pushes the 0-based start and the 0-based last index
        /// of the first match at or after init (1-based, negative from the end) followed by the
        /// captures, or a single null when there is none. With plain set, or a pattern without
        /// special characters, the pattern is looked for as plain text.
        /// </summary>
        public static int StrFind(ULuaState state)
        {
            return Guard(state, () => FindAux(state, true));
        }

        /// <summary>
        /// match(s, pattern [, init]): pushes the captures of the first match at or after init
        /// (the whole match when the pattern has none), or a single null.
        /// </summary>
        public static int StrMatch(ULuaState state)
        {
            return Guard(state, () => FindAux(state, false));
        }

        /// <summary>
        /// gmatch(s, pattern [, start]): runs the pattern over the whole subject from the 0-based
        /// start and pushes one value per match: its only capture (or the whole match), or a list
        /// of its captures when there are several. Returns the number of matches.
        /// </summary>
        public static int StrGMatch(ULuaState state)
        {
            return Guard(state, () =>
            {
                var src = state.CheckString(1);
                var pattern = state.CheckString(2);
                var start = Math.Max(0, Math.Min(state.OptInt(3, 0), src.Length));

                var ms = new MatchState(src, pattern);
                var count = 0;
                var lastMatch = -1;
                var s = start;
                while (s <= src.Length)
                {
                    ms.Reprep();
                    var e = DoMatch(ms, s, 0);
                    if (e != -1 && e != lastMatch)
                    {
                        var captures = GetCaptures(ms, s, e, true);
                        if (captures.Count == 1)
                        {
                            state.Push(captures[0]);
                        }
                        else
                        {
                            var list = new UAv();
                            foreach (var capture in captures)
                            {
                                list.Push(capture);
                            }

                            state.Push(new USv(list));
                        }

                        count++;
                        s = lastMatch = e;
                    }
                    else
                    {
                        s++;
                    }
                }

                return count;
            });
        }

        /// <summary>
        /// gsub(s, pattern, repl, max): replaces up to max matches and pushes the new string and
        /// the number of replacements. repl may be a string (where %0 is the whole match, %1-%9
        /// the captures and %% a percent sign), an array (looked up by the first capture or the
        /// whole match), a script function or a Func&lt;USv[], USv&gt; (called with the
        /// captures), or null for an empty replacement. An array, function or callback result
        /// that is null or false keeps the original text.
        /// </summary>
        public static int StrGSub(ULuaState state)
        {
            return Guard(state, () =>
            {
                var src = state.CheckString(1);
                var pattern = state.CheckString(2);
                var repl = state.GetArg(3);
                var maxS = state.OptInt(4, src.Length + 1);

                var p = 0;
                var anchor = pattern.Length > 0 && pattern[0] == '^';
                if (anchor)
                {
                    p = 1;
                }

                var replacer = MakeReplacer(state, repl);
                var ms = new MatchState(src, pattern);
                var sb = new StringBuilder(src.Length);
                var s = 0;
                var lastMatch = -1;
                var n = 0;
                while (n < maxS)
                {
                    ms.Reprep();
                    var e = DoMatch(ms, s, p);
                    if (e != -1 && e != lastMatch)
                    {
                        n++;
                        replacer(ms, sb, s, e);
                        s = lastMatch = e;
                    }
                    else if (s < src.Length)
                    {
                        sb.Append(src[s++]);
                    }
                    else
                    {
                        break;
                    }

                    if (anchor)
                    {
                        break;
                    }
                }

                if (s < src.Length)
                {
                    sb.Append(src, s, src.Length - s);
                }

                state.Push(new USv(sb.ToString()));
                state.Push(new USv((long)n));
                return 2;
            });
        }

        private static int Guard(ULuaState state, Func<int> body)
        {
            try
            {
                return body();
            }
            catch (ULuaException ex)
            {
                state.SetError(ex.Message);
                return 0;
            }
        }

        private static int FindAux(ULuaState state, bool find)
        {
            var src = state.CheckString(1);
            var pattern = state.CheckString(2);
            var init = PosRelatLua(state.OptInt(3, 1), src.Length);
            if (init < 1)
            {
                init = 1;
            }

            if (init > src.Length + 1)
            {
                state.PushNull();
                return 1;
            }

            if (find && (state.OptBool(4) || NoSpecials(pattern)))
            {
                var idx = src.IndexOf(pattern, init - 1, StringComparison.Ordinal);
                if (idx < 0)
                {
                    state.PushNull();
                    return 1;
                }

                state.Push(new USv((long)idx));
                state.Push(new USv((long)(idx + pattern.Length - 1)));
                return 2;
            }

            var ms = new MatchState(src, pattern);
            var anchor = pattern.Length > 0 && pattern[0] == '^';
            var p = anchor ? 1 : 0;
            var s1 = init - 1;
            do
            {
                ms.Reprep();
                var e = DoMatch(ms, s1, p);
                if (e != -1)
                {
                    if (find)
                    {
                        state.Push(new USv((long)s1));
                        state.Push(new USv((long)(e - 1)));
                        var captures = GetCaptures(ms, s1, e, false);
                        foreach (var capture in captures)
                        {
                            state.Push(capture);
                        }

                        return 2 + captures.Count;
                    }

                    var values = GetCaptures(ms, s1, e, true);
                    foreach (var value in values)
                    {
                        state.Push(value);
                    }

                    return values.Count;
                }
            } while (s1++ < src.Length && !anchor);

            state.PushNull();
            return 1;
        }

        private static bool NoSpecials(string pattern)
        {
            return pattern.IndexOfAny(Specials.ToCharArray()) < 0;
        }

        #endregion

        #region Replacements

        private delegate void Replacer(MatchState ms, StringBuilder sb, int s, int e);

        private static Replacer MakeReplacer(ULuaState state, USv repl)
        {
            if (repl == null || repl.Type == USvType.Null)
            {
                return (ms, sb, s, e) => { };
            }

            if (repl.Type == USvType.Array)
            {
                var table = repl.GetArray();
                return (ms, sb, s, e) =>
                {
                    var key = GetOneCapture(ms, 0, s, e).ToString();
                    var value = table.KeyExists(key) ? table.Get(key) : null;
                    AppendResult(ms, sb, s, e, value);
                };
            }

            if (repl.Type != USvType.String)
            {
                var func = repl.GetObject<IUFunction>();
                if (func != null && func.IsFunction && !func.IsFunctionDisposed)
                {
                    return (ms, sb, s, e) =>
                    {
                        var stack = state.SpkStack ?? throw new ULuaException("a function replacement needs a script stack");
                        AppendResult(ms, sb, s, e, CallFunction(stack, func, GetCaptures(ms, s, e, true)));
                    };
                }

                var callBack = repl.GetObject<Func<USv[], USv>>();
                if (callBack != null)
                {
                    return (ms, sb, s, e) => AppendResult(ms, sb, s, e, callBack(GetCaptures(ms, s, e, true).ToArray()));
                }
            }

            var text = repl.ToString();
            return (ms, sb, s, e) => AddString(ms, sb, s, e, text);
        }

        /// <summary>
        /// Appends a table, function or callback result: null and false keep the matched text.
        /// </summary>
        private static void AppendResult(MatchState ms, StringBuilder sb, int s, int e, USv value)
        {
            if (value == null || value.Type == USvType.Null || (value.Type == USvType.Bool && !value.ToBool()))
            {
                sb.Append(ms.Src, s, e - s);
                return;
            }

            sb.Append(value.ToString());
        }

        private static void AddString(MatchState ms, StringBuilder sb, int s, int e, string news)
        {
            for (var i = 0; i < news.Length; i++)
            {
                var c = news[i];
                if (c != LEsc)
                {
                    sb.Append(c);
                    continue;
                }

                i++;
                if (i >= news.Length)
                {
                    throw new ULuaException("invalid use of '%' in replacement string");
                }

                c = news[i];
                if (c == LEsc)
                {
                    sb.Append(LEsc);
                }
                else if (c >= '0' && c <= '9')
                {
                    if (c == '0')
                    {
                        sb.Append(ms.Src, s, e - s);
                    }
                    else
                    {
                        sb.Append(GetOneCapture(ms, c - '1', s, e).ToString());
                    }
                }
                else
                {
                    throw new ULuaException("invalid use of '%' in replacement string");
                }
            }
        }

        private static USv CallFunction(UStack stack, IUFunction func, List<USv> captures)
        {
            var spk = stack.Spk;
            using (var ustack = spk.NewStack())
            {
                var args = new USpkComputableList();
                foreach (var capture in captures)
                {
                    args.Add(new USpkSvLink(capture));
                }

                ustack.ResetRetVar();
                spk.CallFunction(func, args, ustack, ustack);
                args.Clear();

                // Disposing the stack disposes its return value, so a copy is handed back.
                return ustack.GetRetVar()?.Clone();
            }
        }

        #endregion

        #region Captures

        /// <summary>
        /// The captures of a match from s to e. When the pattern has none and wholeIfNone is set,
        /// the whole match is the only value.
        /// </summary>
        private static List<USv> GetCaptures(MatchState ms, int s, int e, bool wholeIfNone)
        {
            var levels = ms.Level == 0 && wholeIfNone ? 1 : ms.Level;
            var values = new List<USv>(levels);
            for (var i = 0; i < levels; i++)
            {
                values.Add(GetOneCapture(ms, i, s, e));
            }

            return values;
        }

        private static USv GetOneCapture(MatchState ms, int i, int s, int e)
        {
            if (i >= ms.Level)
            {
                if (i != 0)
                {
                    throw new ULuaException("invalid capture index %" + (i + 1).ToString(CultureInfo.InvariantCulture));
                }

                return new USv(ms.Src.Substring(s, e - s));
            }

            var len = ms.CaptureLen[i];
            if (len == CapUnfinished)
            {
                throw new ULuaException("unfinished capture");
            }

            if (len == CapPosition)
            {
                // Position captures are 0-based, like every position the scripts see.
                return new USv((long)ms.CaptureInit[i]);
            }

            return new USv(ms.Src.Substring(ms.CaptureInit[i], len));
        }

        #endregion

        #region Matcher

        /// <summary>
        /// Matcher state: subject, pattern and the open captures.
        /// </summary>
        private sealed class MatchState
        {
            public readonly string Src;
            public readonly string Pat;
            public int Level;
            public int MatchDepth;
            public readonly int[] CaptureInit = new int[MaxCaptures];
            public readonly int[] CaptureLen = new int[MaxCaptures];

            public MatchState(string src, string pat)
            {
                Src = src;
                Pat = pat;
            }

            public void Reprep()
            {
                Level = 0;
                MatchDepth = MaxMatchDepth;
            }
        }

        /// <summary>
        /// Matches the pattern from p against the subject from s; returns the end of the match or
        /// -1.
        /// </summary>
        private static int DoMatch(MatchState ms, int s, int p)
        {
            if (ms.MatchDepth-- == 0)
            {
                throw new ULuaException("pattern too complex");
            }

            var src = ms.Src;
            var pat = ms.Pat;
            try
            {
                while (true)
                {
                    if (p >= pat.Length)
                    {
                        return s;
                    }

                    switch (pat[p])
                    {
                        case '(':
                            return p + 1 < pat.Length && pat[p + 1] == ')'
                                ? StartCapture(ms, s, p + 2, CapPosition)
                                : StartCapture(ms, s, p + 1, CapUnfinished);

                        case ')':
                            return EndCapture(ms, s, p + 1);

                        case '$' when p + 1 == pat.Length:
                            return s == src.Length ? s : -1;

                        case LEsc when p + 1 < pat.Length && pat[p + 1] == 'b':
                            s = MatchBalance(ms, s, p + 2);
                            if (s == -1)
                            {
                                return -1;
                            }

                            p += 4;
                            continue;

                        case LEsc when p + 1 < pat.Length && pat[p + 1] == 'f':
                        {
                            p += 2;
                            if (p >= pat.Length || pat[p] != '[')
                            {
                                throw new ULuaException("missing '[' after '%f' in pattern");
                            }

                            var ep = ClassEnd(ms, p);
                            var previous = s == 0 ? '\0' : src[s - 1];
                            var current = s < src.Length ? src[s] : '\0';
                            if (!MatchBracketClass(ms, previous, p, ep - 1) && MatchBracketClass(ms, current, p, ep - 1))
                            {
                                p = ep;
                                continue;
                            }

                            return -1;
                        }

                        case LEsc when p + 1 < pat.Length && pat[p + 1] >= '0' && pat[p + 1] <= '9':
                            s = MatchCapture(ms, s, pat[p + 1]);
                            if (s == -1)
                            {
                                return -1;
                            }

                            p += 2;
                            continue;
                    }

                    // A single-character class, possibly followed by a repeater.
                    var end = ClassEnd(ms, p);
                    var repeater = end < pat.Length ? pat[end] : '\0';
                    var hasRepeater = end < pat.Length && (repeater == '?' || repeater == '+' || repeater == '*' || repeater == '-');
                    if (!SingleMatch(ms, s, p, end))
                    {
                        if (hasRepeater && repeater != '+')
                        {
                            // '*', '?' and '-' accept zero repetitions.
                            p = end + 1;
                            continue;
                        }

                        return -1;
                    }

                    if (!hasRepeater)
                    {
                        s++;
                        p = end;
                        continue;
                    }

                    switch (repeater)
                    {
                        case '?':
                        {
                            var result = DoMatch(ms, s + 1, end + 1);
                            if (result != -1)
                            {
                                return result;
                            }

                            p = end + 1;
                            continue;
                        }
                        case '+':
                            return MaxExpand(ms, s + 1, p, end);
                        case '*':
                            return MaxExpand(ms, s, p, end);
                        default:
                            return MinExpand(ms, s, p, end);
                    }
                }
            }
            finally
            {
                ms.MatchDepth++;
            }
        }

        /// <summary>
        /// Index just past the single-character class at p.
        /// </summary>
        private static int ClassEnd(MatchState ms, int p)
        {
            var pat = ms.Pat;
            var c = pat[p++];
            if (c == LEsc)
            {
                if (p >= pat.Length)
                {
                    throw new ULuaException("malformed pattern (ends with '%')");
                }

                return p + 1;
            }

            if (c == '[')
            {
                if (p < pat.Length && pat[p] == '^')
                {
                    p++;
                }

                // The first character after '[' (or "[^") is a member even if it is ']'.
                do
                {
                    if (p >= pat.Length)
                    {
                        throw new ULuaException("malformed pattern (missing ']')");
                    }

                    if (pat[p++] == LEsc && p < pat.Length)
                    {
                        p++;
                    }
                } while (p >= pat.Length || pat[p] != ']');

                return p + 1;
            }

            return p;
        }

        private static bool SingleMatch(MatchState ms, int s, int p, int ep)
        {
            if (s >= ms.Src.Length)
            {
                return false;
            }

            var c = ms.Src[s];
            switch (ms.Pat[p])
            {
                case '.':
                    return true;
                case LEsc:
                    return MatchClass(c, ms.Pat[p + 1]);
                case '[':
                    return MatchBracketClass(ms, c, p, ep - 1);
                default:
                    return ms.Pat[p] == c;
            }
        }

        private static bool MatchClass(char c, char cl)
        {
            bool result;
            switch (char.ToLowerInvariant(cl))
            {
                case 'a': result = char.IsLetter(c); break;
                case 'c': result = char.IsControl(c); break;
                case 'd': result = c >= '0' && c <= '9'; break;
                case 'g': result = !char.IsWhiteSpace(c) && !char.IsControl(c); break;
                case 'l': result = char.IsLower(c); break;
                case 'p': result = char.IsPunctuation(c) || char.IsSymbol(c); break;
                case 's': result = char.IsWhiteSpace(c); break;
                case 'u': result = char.IsUpper(c); break;
                case 'w': result = char.IsLetterOrDigit(c); break;
                case 'x': result = (c >= '0' && c <= '9') || (c >= 'a' && c <= 'f') || (c >= 'A' && c <= 'F'); break;
                case 'z': result = c == '\0'; break;
                default: return cl == c;
            }

            return char.IsUpper(cl) ? !result : result;
        }

        /// <summary>
        /// Tests c against the set from '[' at p to ']' at ec.
        /// </summary>
        private static bool MatchBracketClass(MatchState ms, char c, int p, int ec)
        {
            var pat = ms.Pat;
            var sig = true;
            if (pat[p + 1] == '^')
            {
                sig = false;
                p++;
            }

            while (++p < ec)
            {
                if (pat[p] == LEsc)
                {
                    p++;
                    if (MatchClass(c, pat[p]))
                    {
                        return sig;
                    }
                }
                else if (pat[p + 1] == '-' && p + 2 < ec)
                {
                    p += 2;
                    if (pat[p - 2] <= c && c <= pat[p])
                    {
                        return sig;
                    }
                }
                else if (pat[p] == c)
                {
                    return sig;
                }
            }

            return !sig;
        }

        private static int MaxExpand(MatchState ms, int s, int p, int ep)
        {
            var i = 0;
            while (SingleMatch(ms, s + i, p, ep))
            {
                i++;
            }

            // Tries the longest run first, giving back one character at a time.
            while (i >= 0)
            {
                var result = DoMatch(ms, s + i, ep + 1);
                if (result != -1)
                {
                    return result;
                }

                i--;
            }

            return -1;
        }

        private static int MinExpand(MatchState ms, int s, int p, int ep)
        {
            while (true)
            {
                var result = DoMatch(ms, s, ep + 1);
                if (result != -1)
                {
                    return result;
                }

                if (!SingleMatch(ms, s, p, ep))
                {
                    return -1;
                }

                s++;
            }
        }

        private static int StartCapture(MatchState ms, int s, int p, int what)
        {
            if (ms.Level >= MaxCaptures)
            {
                throw new ULuaException("too many captures");
            }

            ms.CaptureInit[ms.Level] = s;
            ms.CaptureLen[ms.Level] = what;
            ms.Level++;
            var result = DoMatch(ms, s, p);
            if (result == -1)
            {
                ms.Level--;
            }

            return result;
        }

        private static int EndCapture(MatchState ms, int s, int p)
        {
            var l = CaptureToClose(ms);
            ms.CaptureLen[l] = s - ms.CaptureInit[l];
            var result = DoMatch(ms, s, p);
            if (result == -1)
            {
                ms.CaptureLen[l] = CapUnfinished;
            }

            return result;
        }

        private static int CaptureToClose(MatchState ms)
        {
            for (var level = ms.Level - 1; level >= 0; level--)
            {
                if (ms.CaptureLen[level] == CapUnfinished)
                {
                    return level;
                }
            }

            throw new ULuaException("invalid pattern capture");
        }

        private static int MatchBalance(MatchState ms, int s, int p)
        {
            if (p + 1 >= ms.Pat.Length)
            {
                throw new ULuaException("malformed pattern (missing arguments to '%b')");
            }

            var src = ms.Src;
            if (s >= src.Length || src[s] != ms.Pat[p])
            {
                return -1;
            }

            var open = ms.Pat[p];
            var close = ms.Pat[p + 1];
            var depth = 1;
            while (++s < src.Length)
            {
                if (src[s] == close)
                {
                    if (--depth == 0)
                    {
                        return s + 1;
                    }
                }
                else if (src[s] == open)
                {
                    depth++;
                }
            }

            return -1;
        }

        private static int MatchCapture(MatchState ms, int s, char l)
        {
            var index = l - '1';
            if (index < 0 || index >= ms.Level || ms.CaptureLen[index] == CapUnfinished)
            {
                throw new ULuaException("invalid capture index %" + (index + 1).ToString(CultureInfo.InvariantCulture));
            }

            var len = ms.CaptureLen[index];
            if (len == CapPosition)
            {
                len = 0;
            }

            if (ms.Src.Length - s >= len &&
                string.CompareOrdinal(ms.Src, ms.CaptureInit[index], ms.Src, s, len) == 0)
            {
                return s + len;
            }

            return -1;
        }

        /// <summary>
        /// A pattern or argument error; reported through the state.
        /// </summary>
        private sealed class ULuaException : Exception
        {
            public ULuaException(string message) : base(message)
            {
            }
        }

        #endregion
    }
}
