/*
 * Character translation in the manner of a tr operator. A pattern string "/search/replace/flags"
 * held in Value is parsed by Recompile into expanded search and replacement character lists plus
 * option flags, and DoTranslation then maps each character of a string through those lists. The
 * constructor only stores the pattern, so Recompile has to succeed before translating; until then
 * SearchChars is empty and no character matches. GetTranslationChars expands ranges such as "a-e"
 * and the escapes "\-" and "\\". The USv and UAv overloads write translated text back into values
 * and walk arrays, and UTrPattern builds the pattern string from parts and flags.
 */
using Sputnik.LEngine;
using Sputnik.LEnums;
using Sputnik.LInterfaces;
using Sputnik.LUtils;
using System;
using System.Globalization;
using System.Linq;
using System.Text.RegularExpressions;

namespace Sputnik.LString
{
    /// <summary>
    /// A character translation builder
    /// This is meant to be used to translate characters not words
    /// </summary>
    public class UTr : IUDisposable
    {
        #region PUBLIC MEMBERS
        /// <summary>
        /// Pattern text in the form "/search/replace/flags", read by Recompile.
        /// </summary>
        public string Value;
        public bool AllowRecompile;
        /// <summary>
        /// Expanded lists: the character at index n of SearchChars is replaced by the one at index
        /// n of ReplaceChars.
        /// </summary>
        public string SearchChars;
        public string ReplaceChars;
        public bool DeleteNotReplaed;
        public bool Squash;
        public bool IgnoreCase;
        public bool NonDestructive;
        public bool ResolveSearch;
        public bool ResolveReplace;
        /// <summary>
        /// Passed to UStringParser.Parse when the 'p' or 'P' flag asks for a part to be resolved;
        /// it is null unless the caller sets it.
        /// </summary>
        public UStack Stack;
        #endregion

        #region CONSTRUCTORS
        public UTr(string value)
        {
            Value = value;
            AllowRecompile = true;
            SearchChars = "";
            ReplaceChars = "";
            DeleteNotReplaed = false;
            Squash = false;
            IgnoreCase = false;
            NonDestructive = false;
            ResolveSearch = false;
            ResolveReplace = false;
            IsDisposed = false;
            Stack = null;
        }

        public UTr(UTrPattern pattern) : this(pattern.ToString()) { }
        #endregion

        #region INTERFACES
        public bool IsDisposed { get; set; }

        public void Dispose()
        {
            if (IsDisposed) return;
            IsDisposed = true;
            Value = "";
            AllowRecompile = true;
            SearchChars = "";
            ReplaceChars = "";
            DeleteNotReplaed = false;
            Squash = false;
            IgnoreCase = false;
            NonDestructive = false;

        }
        #endregion INTERFACES
        public bool Recompile()
        {
            // With the 'o' flag, a first successful compile turns AllowRecompile off, so later
            // calls keep the lists already built and report success.
            if (!AllowRecompile) return true;

            try
            {
                string sVal = Value;
                // The greedy first group takes everything from the first '/' to the last '/' that
                // is followed only by word characters. For example, "/a-c/x-z/d" gives "a-c/x-z"
                // and "d", and the first group is split into its two parts below.
                GroupCollection candidates = URegexUtils.MatchGroupRet(sVal, @"/(.*)/(\w{0,})$");

                // A result other than the whole match plus two groups is treated as a malformed
                // pattern.
                if (candidates.Count != 3) return false;
                

                string s = URegexUtils.DoCharSets(candidates[1].Value);
                string sMode = candidates[2].Value;
                sVal = s;
                string spaceFinal = "";
                string spaceTemp = "";
                char chLast = '.';
                bool bInsertChar = false;

                // Options read here are set but never cleared. An unknown letter fails the
                // compile, while letters read before it stay applied.
                foreach (char ch in sMode)
                {
                    switch (ch)
                    {
                        case 'o':
                            AllowRecompile = false;
                            break;
                        case 'd':
                            DeleteNotReplaed = true;
                            break;
                        case 's':
                            Squash = true;
                            break;
                        case 'i':
                            IgnoreCase = true;
                            break;
                        case 'p':
                            ResolveSearch = true;
                            break;
                        case 'P':
                            ResolveReplace = true;
                            break;
                        case 'r':
                            NonDestructive = true;
                            break;
                        default:
                            return false;
                    }
                }

                foreach (char ch in sVal)
                {
                    // An unescaped '/' moves collection from the search part to the replacement
                    // part and is itself dropped. For example, "a\/b/x" yields search "a/b" and
                    // replacement "x" after the unescape below.
                    if (ch == '/' && chLast != '\\') { bInsertChar = true; }
                    else
                    {
                        if (bInsertChar) { spaceTemp += ch.ToString(); }
                        else { spaceFinal += ch.ToString(); }
                    }
                    chLast = ch;
                }
                // An escaped slash stands for a plain '/' in both parts.
                spaceFinal = spaceFinal.Replace("\\/", "/");
                spaceTemp = spaceTemp.Replace("\\/", "/");

                // Resolution runs before range expansion, so resolved text can itself contain
                // ranges.
                if (ResolveSearch)
                    spaceFinal = UStringParser.Parse(spaceFinal, true, false, true, true, this.Stack);
                if (ResolveReplace)
                    spaceTemp = UStringParser.Parse(spaceTemp, true, false, true, true, this.Stack);

                SearchChars = GetTranslationChars(spaceFinal);
                ReplaceChars = GetTranslationChars(spaceTemp);

                return true;
            }
            catch
            {
                // Any exception while parsing or resolving reports failure instead of propagating.
                return false;
            }

        }

        /// <summary>
        /// Expands a list: "a-c" becomes "abc", a reversed "c-a" also becomes "abc", "\-" is a
        /// literal hyphen and "\\" a literal backslash. Any other escape, a trailing backslash or a
        /// range without an upper bound makes the whole result empty, as does any exception.
        /// </summary>
        public string GetTranslationChars(string source)
        {
            try
            {
                using (UStringBuilder b = new UStringBuilder(source.Length))
                {
                    for (int i = 0; i < source.Length; i++)
                    {
                        bool appendChar = true;
                        char ch = source[i];

                        if (ch == '\\')
                        {
                            // An escaped character is appended as is and never starts a range,
                            // because the range test sits in the else branch.
                            i++;
                            if (i >= source.Length) return "";

                            char chl = source[i];
                            switch (chl)
                            {
                                case '-':
                                    ch = '-';
                                    break;
                                case '\\':
                                    ch = '\\';
                                    break;
                                default:
                                    return "";
                            }
                        }
                        else if (i + 1 < source.Length && source[i + 1] == '-')
                        {
                            appendChar = false;
                            i++;
                            // i now points at the '-', so an upper bound must exist at i + 1.
                            if ((i >= source.Length) || (i + 1 >= source.Length)) return "";
                            char chl = source[i - 1];
                            char chh = source[i + 1];
                            ushort u = Math.Min(chl, chh);
                            ushort v = Math.Max(chl, chh);
                            // Both bounds are written here and the second one is skipped, so a
                            // reversed range gives the same characters. That is why appendChar is
                            // false here.
                            for (int j = u; j <= v; j++)
                                b.Append(((char)j).ToString(CultureInfo.InvariantCulture));
                            // Skips the upper bound, and the loop increment then moves past it; in
                            // "a-cx", the next character read is 'x'.
                            i++;
                        }

                        if (appendChar) b.Append(ch);
                    }
                    return b.ToString();
                }
            }
            catch
            {
                return "";
            }
        }
        /// <summary>
        /// Maps each character through the lists and counts every character found in SearchChars,
        /// including ones later deleted or squashed. Take search "abc", replacement "x" and input
        /// "abcd": 'b' and 'c' have no partner, so they reuse the last replacement and give "xxxd".
        /// With 'd' they are deleted for "xd", and with 's' the repeated x collapses, also giving
        /// "xd". changed is 3 in every case.
        /// </summary>
        public string DoTranslation(string sText, out int changed)
        {
            changed = 0;
            using (UStringBuilder b = new UStringBuilder(sText.Length))
            {
                int i = 0;
                // chp tracks the previous source character, matched or not, so squashing only
                // applies to adjacent characters.
                char chp = '\0';
                while (i < sText.Length)
                {
                    bool bAddChar = true;
                    char ch = sText[i];
                    int index = SearchChars.IndexOf(ch);
                    // With IgnoreCase, the other case is tried only after the exact character
                    // misses.
                    if (index == -1 && IgnoreCase && char.IsUpper(ch)) index = SearchChars.IndexOf(char.ToLower(ch));
                    if (index == -1 && IgnoreCase && char.IsLower(ch)) index = SearchChars.IndexOf(char.ToUpper(ch));

                    if (index != -1)
                    {
                        bool bWriteChar = true;
                        // A search character with no partner at its index is deleted with 'd'.
                        // Otherwise it takes the last replacement character, or stays unchanged
                        // when the replacement list is empty, and in every case it is still
                        // counted.
                        if (index >= ReplaceChars.Length)
                        {
                            if (DeleteNotReplaed)
                            {
                                bAddChar = false;
                                bWriteChar = false;
                            }
                            else if (ReplaceChars.Length > 0) index = ReplaceChars.Length - 1;
                            else bWriteChar = false;
                        }

                        // Squash drops a matched character equal to the previous source character,
                        // and also a replacement equal to the last character already written, so
                        // runs collapse to one.
                        if (ch == chp && Squash) bAddChar = false;
                        else
                        {
                            chp = ch;
                            if (bWriteChar)
                            {
                                ch = ReplaceChars[index];
                                if (b.Size() > 0 && b[b.Size() - 1] == ch && Squash) bAddChar = false;
                            }
                        }
                        changed++;
                    }
                    else { chp = ch; }


                    i++;
                    if (bAddChar) b.Append( ch );
                }
                return b.ToString();
            }
        }

        /// <summary>
        /// Translates source characters to destination characters
        /// </summary>
        /// <param name="a"></param>
        /// <returns></returns>
        public long DoTranslation(USv a)
        {
            long changed = 0;
            // Arrays are translated element by element through the UAv overload; any other value
            // is read as a string, translated and written back into a.
            if (a.Type == USvType.Array) return DoTranslation(a.GetArray());
            a.SetValueString(DoTranslation((string)a, out int tempChanged)); changed += tempChanged;
            return changed;
        }
        public long DoTranslation(UAv a)
        {
            // Sums the counts over every value in the hash, and nested arrays recurse through the
            // USv overload.
            return a.GetHash().Sum(c => DoTranslation(c.Value));
        }
    }

    /// <summary>
    /// Builds the pattern text that UTr.Recompile parses, from raw search and replacement lists and
    /// a set of flags.
    /// </summary>
    public class UTrPattern
    {
        #region PUBLIC MEMBERS
        public bool AllowRecompile;
        public string SearchChars;
        public string ReplaceChars;
        public UTrPatternFlags Flags;
        #endregion
        #region CONSTRUCTORS
        public UTrPattern(string searchChars, string replaceChars, UTrPatternFlags flags= UTrPatternFlags.None)
        {
            SearchChars = searchChars;
            ReplaceChars = replaceChars;
            Flags = flags;
        }
        #endregion
        public override string ToString()
        {
            using (UStringBuilder b = new UStringBuilder())
            {
                // Both lists are inserted as given, so a '/' inside them has to be written as "\/"
                // for Recompile to split the parts in the right place.
                b.Appendf("/%s/%s/", SearchChars, ReplaceChars);
                // Each flag adds its letter after the closing '/', and Recompile accepts the
                // letters in any order.
                if (Flags.HasFlag(UTrPatternFlags.AllowRecompile)) b.Append('o');
                if (Flags.HasFlag(UTrPatternFlags.DeleteNotReplaed)) b.Append('d');
                if (Flags.HasFlag(UTrPatternFlags.Squash)) b.Append('s');
                if (Flags.HasFlag(UTrPatternFlags.IgnoreCase)) b.Append('i');
                if (Flags.HasFlag(UTrPatternFlags.ResolveSearch)) b.Append('p');
                if (Flags.HasFlag(UTrPatternFlags.ResolveReplace)) b.Append('P');
                if (Flags.HasFlag(UTrPatternFlags.NonDestructive)) b.Append('r');
                return b.ToString();
            }

        }
        


    }


}
