/*
 * Holds a regex search-and-replace pattern as search text, replacement text and a set of option
 * flags, and renders it in a slash-delimited form. ToString writes "/search/replace/" and then
 * adds one letter for each set flag, always in the same fixed order.
 */
using Sputnik.LUtils;
using System;

namespace Sputnik.LString
{
    public class URegexReplacePattern
    {
        public bool AllowRecompile;
        public string SearchChars;
        public string ReplaceChars;

        /// <summary>
        /// A combination of flags; each set member adds exactly one suffix letter in ToString, and
        /// None adds none.
        /// </summary>
        public URegexReplacePatternFlags Flags;
        
        /// <summary>
        /// Stores the arguments as given without checking them; flags default to None, so a pattern
        /// built with only two arguments prints with no suffix letters.
        /// </summary>
        public URegexReplacePattern(string searchChars, string replaceChars, URegexReplacePatternFlags flags = URegexReplacePatternFlags.None)
        {
            SearchChars = searchChars;
            ReplaceChars = replaceChars;
            Flags = flags;
        }

        public override string ToString()
        {
            // The using block disposes the builder, so the text is read with B.ToString() before
            // the block ends.
            using (UStringBuilder B = new UStringBuilder())
            {
                B.Appendf("/%s/%s/", SearchChars, ReplaceChars);
                // Letters come out in this order whatever order the flags were combined in, e.g.
                // search "a", replace "b" with IgnoreCase|ReplaceMulti gives "/a/b/gi".
                if (UEnumUtils.HasFlag(Flags, URegexReplacePatternFlags.IsExpression))
                {
                    B.Append('e');
                }
                if (UEnumUtils.HasFlag(Flags, URegexReplacePatternFlags.ReplaceMulti))
                {
                    B.Append('g');
                }
                if (UEnumUtils.HasFlag(Flags, URegexReplacePatternFlags.IgnoreCase))
                {
                    B.Append('i');
                }
                if (UEnumUtils.HasFlag(Flags, URegexReplacePatternFlags.MultiLine))
                {
                    B.Append('m');
                }
                if (UEnumUtils.HasFlag(Flags, URegexReplacePatternFlags.SingleLine))
                {
                    B.Append('s');
                }
                if (UEnumUtils.HasFlag(Flags, URegexReplacePatternFlags.AllowRecompile))
                {
                    B.Append('o');
                }
                if (UEnumUtils.HasFlag(Flags, URegexReplacePatternFlags.Expand))
                {
                    B.Append('x');
                }
                if (UEnumUtils.HasFlag(Flags, URegexReplacePatternFlags.NonDestructive))
                {
                    B.Append('r');
                }
                if (UEnumUtils.HasFlag(Flags, URegexReplacePatternFlags.RightToLeft))
                {
                    B.Append('t');
                }
                if (UEnumUtils.HasFlag(Flags, URegexReplacePatternFlags.ExplicitCapture))
                {
                    B.Append('n');
                }
                if (UEnumUtils.HasFlag(Flags, URegexReplacePatternFlags.CultureInvariant))
                {
                    B.Append('c');
                }
                if (UEnumUtils.HasFlag(Flags, URegexReplacePatternFlags.ResolveString))
                {
                    // The letters p and P differ only by case, so ResolveString and ResolveReplace
                    // stay distinct in the output.
                    B.Append('p');
                }
                if (UEnumUtils.HasFlag(Flags, URegexReplacePatternFlags.ResolveReplace))
                {
                    B.Append('P');
                }
                if (UEnumUtils.HasFlag(Flags, URegexReplacePatternFlags.ArrayReplaceKeys))
                {
                    B.Append('v');
                }
            
                return B.ToString();
            }
        }
    }
}
