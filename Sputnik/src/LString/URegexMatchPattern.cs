/*
 * Builds the /body/letters text that URegexMatch parses, so a matcher can be made from typed flags
 * instead of a hand-written string. Each set flag adds one option letter, in a fixed order. With
 * no flags the result is just the body between two slashes.
 */
using Sputnik.LUtils;

namespace Sputnik.LString
{
    public class URegexMatchPattern
    {
        public bool                 AllowRecompile;
        public string               PatternChars;
        public URegexMatchPatternFlags Flags;

        /// <summary>
        /// flags defaults to zero, which adds no letters.
        /// </summary>
        public URegexMatchPattern(string                 patternChars,
                                  URegexMatchPatternFlags flags = 0)
        {
            PatternChars = patternChars;
            Flags        = flags;
        }

        public override string ToString()
        {
            using (var res = new UStringBuilder())
            {
                // PatternChars goes between the slashes. A slash inside it is still read correctly
                // by Recompile, whose body group is greedy up to the last slash.
                res.Appendf("/%s/", PatternChars);
                if (UEnumUtils.HasFlag(Flags, URegexMatchPatternFlags.IgnoreCase))
                {
                    res.Append('i');
                }

                if (UEnumUtils.HasFlag(Flags, URegexMatchPatternFlags.MultiLine))
                {
                    res.Append('m');
                }

                if (UEnumUtils.HasFlag(Flags, URegexMatchPatternFlags.SingleLine))
                {
                    res.Append('s');
                }

                if (UEnumUtils.HasFlag(Flags, URegexMatchPatternFlags.AllowRecompile))
                {
                    res.Append('o');
                }

                if (UEnumUtils.HasFlag(Flags, URegexMatchPatternFlags.MatchAll))
                {
                    res.Append('g');
                }

                if (UEnumUtils.HasFlag(Flags, URegexMatchPatternFlags.SingleDimensionMatchAll))
                {
                    res.Append('d');
                }

                if (UEnumUtils.HasFlag(Flags, URegexMatchPatternFlags.Ignore0Group))
                {
                    res.Append('k');
                }

                if (UEnumUtils.HasFlag(Flags, URegexMatchPatternFlags.Expand))
                {
                    res.Append('x');
                }

                // Setting both info flags writes only 'z', which Recompile turns back into both;
                // AdditionalInfoEx on its own writes nothing.
                if (UEnumUtils.HasFlag(Flags, URegexMatchPatternFlags.AdditionalInfo) &&
                    UEnumUtils.HasFlag(Flags, URegexMatchPatternFlags.AdditionalInfoEx))
                {
                    res.Append('z');
                }
                else if (UEnumUtils.HasFlag(Flags, URegexMatchPatternFlags.AdditionalInfo))
                {
                    res.Append('a');
                }

                if (UEnumUtils.HasFlag(Flags, URegexMatchPatternFlags.RightToLeft))
                {
                    res.Append('t');
                }

                if (UEnumUtils.HasFlag(Flags, URegexMatchPatternFlags.ExplicitCapture))
                {
                    res.Append('n');
                }

                if (UEnumUtils.HasFlag(Flags, URegexMatchPatternFlags.CultureInvariant))
                {
                    res.Append('c');
                }

                if (UEnumUtils.HasFlag(Flags, URegexMatchPatternFlags.ResolvePattern))
                {
                    // 'p' makes Recompile use the body as written, without UStringParser.Parse.
                    res.Append('p');
                }

                if (UEnumUtils.HasFlag(Flags, URegexMatchPatternFlags.FullArrayMatch))
                {
                    res.Append('b');
                }

                if (UEnumUtils.HasFlag(Flags, URegexMatchPatternFlags.ArrayMatchKeys))
                {
                    res.Append('v');
                }

                // The using block disposes the builder after its text is taken.
                return res.ToString();
            }
        }
    }
}
