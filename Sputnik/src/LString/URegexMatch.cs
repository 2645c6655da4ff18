/*
 * Compiles a slash-delimited pattern string of the form /body/letters into a .NET Regex and runs
 * it against strings, or against the values or keys of script arrays, writing what each match
 * captured into an array the caller passes in. Recompile must succeed before any DoMatch call,
 * because it builds RegexObj and sets the mode fields that DoMatch reads. MatchAll chooses the
 * Matches path and SingleDimensionMatchAll flattens its output. Ignore0Group drops the whole-match
 * group, and AdditionalInfo turns each capture into a value, index and length triple. The value
 * and array overloads of DoMatch reduce to the string overload, so every capture lands in the same
 * array.
 */
using Sputnik.LEngine;
using Sputnik.LEnums;
using Sputnik.LInterfaces;
using Sputnik.LUtils;
using System;
using System.Linq;
using System.Text.RegularExpressions;

namespace Sputnik.LString
{
    public class URegexMatch : IUDisposable
    {
        /// <summary>
        /// Full pattern text, including the slashes and the trailing option letters; Recompile
        /// reads it again on each call.
        /// </summary>
        public string                Value;
        public Regex                 RegexObj;
        public RegexOptions          Opt;
        /// <summary>
        /// When false, Recompile returns true at once without rebuilding anything; the 'o' letter
        /// clears it during the first compile.
        /// </summary>
        public bool                  AllowRecompile;
        /// <summary>
        /// Written by each DoMatch call and reset to false by Recompile.
        /// </summary>
        public bool                  Success;
        /// <summary>
        /// Final regex source after parsing and whitespace stripping, stored only when the Regex
        /// constructor succeeds.
        /// </summary>
        public string                CurrentRex;

        public bool                  MatchAll;
        public bool                  SingleDimensionMatchAll;
        public bool                  Ignore0Group;
        public bool                  AdditionalInfo;
        public bool                  AdditionalInfoEx;
        public bool                  FullArrayMatch;
        public bool                  ArrayMatchKeys;
        /// <summary>
        /// Character position the search starts from; for right-to-left patterns a value of zero
        /// means the search starts at the end of the text.
        /// </summary>
        public int                   StartAt;

        /// <summary>
        /// Passed to UStringParser.Parse when the pattern body is parsed; it stays null unless the
        /// caller sets it.
        /// </summary>
        public UStack                Stack;

        public URegexMatch(string value)
        {
            Value            = value;
            Opt              = RegexOptions.None;
            RegexObj         = null;
            AllowRecompile   = true;
            MatchAll         = false;
            SingleDimensionMatchAll = false;
            Success          = false;
            Ignore0Group     = false;
            AdditionalInfo   = false;
            AdditionalInfoEx = false;
            FullArrayMatch   = false;
            ArrayMatchKeys   = false;
            StartAt          = 0;
            IsDisposed       = false;
            Stack            = null;
        }

        public URegexMatch(URegexMatchPattern pattern)
            : this(pattern.ToString())
        {
        }

        public bool IsDisposed { get; set; }

        /// <summary>
        /// A second call returns at once. It restores the constructor defaults but leaves Stack and
        /// CurrentRex as they were; because Value becomes empty and RegexObj null, the instance
        /// needs a new Value and a successful Recompile before it can match again.
        /// </summary>
        public void Dispose()
        {
            if (IsDisposed)
            {
                return;
            }

            IsDisposed       = true;
            Value            = "";
            Opt              = RegexOptions.None;
            RegexObj         = null;
            AllowRecompile   = true;
            MatchAll         = false;
            SingleDimensionMatchAll = false;
            Success          = false;
            Ignore0Group     = false;
            AdditionalInfo   = false;
            AdditionalInfoEx = false;
            FullArrayMatch   = false;
            ArrayMatchKeys   = false;
            StartAt          = 0;
        }

        /// <summary>
        /// Splits Value into a body and option letters, turns the letters into RegexOptions and
        /// mode fields, and builds RegexObj. It returns false on a malformed pattern, an unknown
        /// letter, a line break in the body without 'x', or any exception.
        /// </summary>
        public bool Recompile()
        {
            Success = false;
            if (!AllowRecompile)
            {
                return true;
            }

            try
            {
                string rexStr = Value;
                // The greedy body group runs to the last slash that is followed only by word
                // characters, so /a/b/i gives the body a/b and the letters i.
                GroupCollection m = LUtils.URegexUtils.MatchGroupRet(rexStr, "^/(.*)/(\\w{0,})$");
                // Anything other than the whole match plus two groups means Value is not in
                // /body/letters form.
                if (m.Count != 3)
                {
                    return false;
                }

                string sChars      = LUtils.URegexUtils.DoCharSets(m[1].Value);
                string sOpt        = m[2].Value;
                bool   bIgnoreCase = false;
                bool   bMultiLine  = false;
                bool   bSingleLine = false;
                bool   bRightToLeft = false;
                bool   bExplicitCapture = false;
                bool   bCultureInvariant = false;
                bool   bIgnoreWhitespace = false;
                bool   bPattern          = false;
                // Only these two mode fields are cleared before the letters are read; the other
                // fields driven by letters keep any true value from earlier calls.
                MatchAll                 = false;
                SingleDimensionMatchAll = false;
                foreach (char c in sOpt)
                {
                    switch (c)
                    {
                        case 'i':
                            bIgnoreCase = true;
                            break;
                        case 'm':
                            bMultiLine = true;
                            break;
                        case 's':
                            bSingleLine = true;
                            break;
                        case 'o':
                            // This compile still runs to the end; only later calls skip the
                            // rebuild.
                            AllowRecompile = false;
                            break;
                        case 'g':
                            MatchAll = true;
                            break;
                        case 'd':
                            SingleDimensionMatchAll = true;
                            break;
                        case 'k':
                            Ignore0Group = true;
                            break;
                        case 'x':
                            bIgnoreWhitespace = true;
                            break;
                        case 'a':
                            AdditionalInfo = true;
                            break;
                        case 'z':
                            AdditionalInfo   = true;
                            AdditionalInfoEx = true;
                            break;
                        case 't':
                            bRightToLeft = true;
                            break;
                        case 'n':
                            bExplicitCapture = true;
                            break;
                        case 'c':
                            bCultureInvariant = true;
                            break;
                        case 'p':
                            bPattern = true;
                            break;
                        case 'b':
                            FullArrayMatch = true;
                            break;
                        case 'v':
                            ArrayMatchKeys = true;
                            break;
                        // An unknown letter rejects the whole pattern before anything is compiled.
                        default:
                            return false;
                    }
                }

                // With 'p' the body is used as written; otherwise it goes through
                // UStringParser.Parse with the current Stack.
                rexStr = bPattern ? sChars : UStringParser.Parse(sChars, true, false, true, true, Stack);

                Opt = RegexOptions.None;
                if (bIgnoreCase)
                {
                    Opt |= RegexOptions.IgnoreCase;
                }

                if (bMultiLine)
                {
                    Opt |= RegexOptions.Multiline;
                }

                if (bSingleLine)
                {
                    Opt |= RegexOptions.Singleline;
                }

                if (bRightToLeft)
                {
                    Opt |= RegexOptions.RightToLeft;
                }

                if (bExplicitCapture)
                {
                    Opt |= RegexOptions.ExplicitCapture;
                }

                if (bCultureInvariant)
                {
                    Opt |= RegexOptions.CultureInvariant;
                }

                if (bIgnoreWhitespace)
                {
                    // Removes a # and the rest of its line when no double quote lies between them,
                    // so a # inside a quoted section survives.
                    rexStr = Regex.Replace(rexStr, "#(?=[^\"]*$).*$", "", RegexOptions.Multiline);
                    // Then removes each whitespace character that has an even number of double
                    // quotes after it, which is whitespace outside quoted sections.
                    rexStr = Regex.Replace(rexStr, @"[\s]       # Match a space (brackets for legibility)
                                        (?=          # Assert that the string after the current position matches...
                                         [^""]*      # any non-quote characters
                                            (?:      # followed by...
                                        ""[^""]*     # one quote, followed by 0+ non-quotes
                                        ""[^""]*     # a second quote and 0+ non-quotes
                                            )*       # any number of times, ensuring an even number of quotes
                                        $            # until the end of the string
                                        )            # End of lookahead", "", RegexOptions.IgnorePatternWhitespace);
                }
                else if (sChars.Any(c => c == '\n' || c == '\r'))
                {
                    // Without 'x', a raw line break in the body rejects the pattern; the check
                    // runs on the text before parsing.
                    return false;
                }

                // These are assigned last, so a failing Regex constructor, caught below, leaves
                // the previous RegexObj and CurrentRex in place.
                RegexObj    = new Regex(rexStr, Opt);
                CurrentRex = rexStr;
            }
            catch
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// Matching without a capture array: only the return value and Success report the result.
        /// </summary>
        public bool DoMatch(string sText)
        {
            return DoMatch(null, sText);
        }

        /// <summary>
        /// Fills captures according to the mode fields. Captures may be null; then every push and
        /// set is skipped, but Success and the return value are still computed.
        /// </summary>
        public bool DoMatch(UAv captures, string sText)
        {
            bool isNull = captures == null;

            Success = false;
            USv  sv = new USv("");
            bool ret;
            if (MatchAll)
            {
                if (SingleDimensionMatchAll)
                {
                    // For right-to-left patterns a StartAt of zero is replaced by the text length,
                    // because that direction scans backwards from the start position.
                    MatchCollection mmc = RegexObj.Matches(sText, RegexObj.RightToLeft && StartAt == 0 ? sText.Length : StartAt);
                    ret = true;

                    if (mmc.Count == 0)
                    {
                        ret = false;
                    }

                    // Success only reflects whether at least one match was found.
                    Success = ret;

                    bool provided = false;
                    foreach (Match mm in mmc)
                    {
                        if (mm.Success)
                        {
                            GroupCollection mg = mm.Groups;

                            sv.SetValueArray();

                            foreach (string g in RegexObj.GetGroupNames())
                            {
                                // Named groups are skipped because their names don't start with a
                                // digit, and the test for a number above zero drops group 0. Only
                                // numbered capture groups are pushed, flat, across all matches in
                                // order. Example: /(\d)(\w)/gd on 1a2b pushes 1, a, 2, b.
                                if (char.IsNumber(g[0]))
                                {
                                    if (int.Parse(g) > 0)
                                    {
                                        if (!Ignore0Group || g[0] != '0')
                                        {
                                            provided = true;
                                            // With 'a' or 'z', each capture becomes a
                                            // three-element array holding the value, the index and
                                            // the length.
                                            if (AdditionalInfo)
                                            {
                                                USv    dubv = new USv();
                                                dubv.SetValueArray();
                                                UAv dubvarr = dubv.GetArray();
                                                dubvarr.Clear();
                                                dubvarr.Push(mg[g].Value);
                                                dubvarr.Push(mg[g].Index);
                                                dubvarr.Push(mg[g].Length);
                                                if (!isNull)
                                                {
                                                    captures.Push(dubv);
                                                }
                                            }
                                            else
                                            {
                                                if (!isNull)
                                                {
                                                    captures.Push(mg[g].Value);
                                                }
                                            }
                                        }
                                    }
                                }
                            }
                        }
                        else
                        {
                            ret = false;
                            break;
                        }
                    }

                    // When the pattern has no numbered capture groups nothing was pushed, so with
                    // 'z' the first match's index and length are pushed instead. Example: /\d+/gdz
                    // on a12b3 pushes 1 and 2.
                    if (mmc.Count > 0 && !provided && AdditionalInfo && AdditionalInfoEx && !isNull)
                    {
                        captures.Push(mmc[0].Index);
                        captures.Push(mmc[0].Length);
                    }
                }
                else
                {
                    MatchCollection mmc = RegexObj.Matches(sText, RegexObj.RightToLeft && StartAt == 0 ? sText.Length : StartAt);
                    ret = true;

                    if (mmc.Count == 0)
                    {
                        ret = false;
                    }

                    Success = ret;

                    bool provided = false;
                    foreach (Match mm in mmc)
                    {
                        if (mm.Success)
                        {
                            GroupCollection mg = mm.Groups;

                            sv.SetValueArray();
                            UAv sarr = sv.GetArray();

                            foreach (string g in RegexObj.GetGroupNames())
                            {
                                if (char.IsNumber(g[0]))
                                {
                                    // Here group 0 is kept unless 'k' is given, and each match
                                    // adds one row. Example: /(\d)(\w)/g on 1a2b pushes [1a, 1, a]
                                    // and [2b, 2, b]; with 'k' the rows are [1, a] and [2, b].
                                    if (!Ignore0Group || g[0] != '0')
                                    {
                                        provided = true;
                                        if (AdditionalInfo)
                                        {
                                            USv dubv = new USv();
                                            dubv.SetValueArray();
                                            UAv dubvarr = dubv.GetArray();
                                            dubvarr.Clear();
                                            dubvarr.Push(mg[g].Value);
                                            dubvarr.Push(mg[g].Index);
                                            dubvarr.Push(mg[g].Length);
                                            sarr.Push(dubv);
                                        }
                                        else
                                        {
                                            sarr.Push(mg[g].Value);
                                        }
                                    }
                                }
                            }

                            if (!isNull)
                            {
                                // The row is cloned before it is pushed, because sv is reused for
                                // the next match.
                                captures.Push(sv.Clone());
                            }
                        }
                        else
                        {
                            ret = false;
                            break;
                        }
                    }

                    // provided stays false only when no numbered group was included; with group 0
                    // present, that needs 'k' and a pattern without capture groups.
                    if (mmc.Count > 0 && !provided && AdditionalInfo && AdditionalInfoEx && !isNull)
                    {
                        captures.Push(mmc[0].Index);
                        captures.Push(mmc[0].Length);
                    }
                }

                if (!ret)
                {
                    // A failed global match calls Recompile, which clears Success and, unless 'o'
                    // was given, rebuilds RegexObj from Value.
                    Recompile();
                }

                return ret;
            }

            // Single-match mode: each group that passes the 'k' filter, named or numbered, is
            // stored under its group name, so group 1 becomes key 1 and (?<y>...) becomes key y.
            // The group loop runs whether or not the match succeeded.
            Match mc = RegexObj.Match(sText, RegexObj.RightToLeft && StartAt == 0 ? sText.Length : StartAt);
            Success = mc.Success;
            GroupCollection gc = mc.Groups;
            bool            g0 = false;
            foreach (string g in RegexObj.GetGroupNames())
            {
                if (!Ignore0Group || g[0] != '0')
                {
                    // g0 records that at least one group passed the 'k' filter.
                    g0 = true;
                    if (!char.IsNumber(g[0]))
                    {
                        if (AdditionalInfo)
                        {
                            USv    @new   = new USv();
                            @new.SetValueArray();
                            UAv iok   = @new.GetArray();
                            iok.Clear();
                            iok.Push(gc[g].Value);
                            iok.Push(gc[g].Index);
                            iok.Push(gc[g].Length);
                            if (!isNull)
                            {
                                captures.Set(g, @new);
                            }
                        }
                        else
                        {
                            // sv is a scratch holder, so each stored value is a clone of it.
                            sv.SetValueString(gc[g].Value);
                            if (!isNull)
                            {
                                captures.Set(g, sv.Clone());
                            }
                        }
                    }
                    else if (AdditionalInfo)
                    {
                        USv    @new   = new USv();
                        @new.SetValueArray();
                        UAv iok   = @new.GetArray();
                        iok.Clear();
                        iok.Push(gc[g].Value);
                        iok.Push(gc[g].Index);
                        iok.Push(gc[g].Length);
                        if (!isNull)
                        {
                            captures.Set(g, @new);
                        }
                    }
                    else
                    {
                        sv.SetValueString(gc[g].Value);
                        if (!isNull)
                        {
                            captures.Set(g, sv.Clone());
                        }
                    }
                }
            }

            if (mc.Success)
            {
                // With 'k' and no groups to store, 'z' pushes the whole match's index and length
                // instead. Example: /\w+/kz on two spaces followed by ab pushes 2 and 2.
                if (!g0)
                {
                    if (AdditionalInfo && AdditionalInfoEx && !isNull)
                    {
                        captures.Push(gc[0].Index);
                        captures.Push(gc[0].Length);
                    }
                }
            }

            return mc.Success;
        }

        /// <summary>
        /// Arrays go to the array overload; any other value is matched on its string form.
        /// </summary>
        public bool DoMatch(UAv captures, USv a)
        {
            USvType t = a.Type;
            if (t == USvType.Array)
            {
                return DoMatch(captures, a.GetArray());
            }

            return DoMatch(captures, a.ToString());
        }

        /// <summary>
        /// Tests the array's entries with LINQ Any or All. Matching stops at the first success for
        /// Any or the first failure for All, so captures holds only what the tested entries
        /// produced. An empty array gives false for Any and true for All.
        /// </summary>
        public bool DoMatch(UAv captures, UAv a)
        {
            // 'v' tests keys instead of values, keeping only keys for which IsDigit is false; 'b'
            // requires every tested key to match.
            if (ArrayMatchKeys)
            {
                if (!FullArrayMatch)
                {
                    return a.GetHash().Where(key => !key.Key.IsDigit()).Any(c => DoMatch(captures, c.Key));
                }

                return a.GetHash().Where(key => !key.Key.IsDigit()).All(c => DoMatch(captures, c.Key));
            }

            if (!FullArrayMatch)
            {
                // Each value goes through the USv overload, so nested arrays are searched
                // recursively.
                return a.GetHash().Any(c => DoMatch(captures, c.Value));
            }

            return a.GetHash().All(c => DoMatch(captures, c.Value));
        }
    }
}
