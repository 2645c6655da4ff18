using System;
using System.Collections.Generic;
using Sputnik.LEngine;
using Sputnik.LUtils;

namespace Sputnik.LString.UScanf
{
    /// <summary>
    /// A sscanf-style reader. Parse walks the format over the subject and collects every
    /// converted field in Results, in order.
    /// Supported: whitespace in the format (matches any run of whitespace, also none), literal
    /// characters, "%%", and conversions with optional '*' (read but not stored), a width and
    /// the size letters h, hh, l, ll, L, q, j, z, t (accepted and ignored):
    /// %d signed decimal, %i signed with base from the prefix, %u unsigned decimal, %o octal,
    /// %x/%X hex, %b binary, %p hex, %f %e %g %a (and upper case) floating point, %s a run of
    /// non-whitespace, %c width characters (default 1, whitespace not skipped), %[set] or
    /// %[^set] a run of characters in (or not in) the set, and %n the number of subject
    /// characters used so far (not counted as a field).
    /// </summary>
    public class UScanfParser
    {
        /// <summary>
        /// Values of the last Parse: integers as Int64 (%u as UInt64), floats as Double, text as
        /// String.
        /// </summary>
        public List<USv> Results { get; } = new List<USv>();

        /// <summary>
        /// Reads subject with fmt. Returns the number of stored fields, or -1 when the subject
        /// ran out before the first conversion.
        /// </summary>
        public int Parse(string subject, string fmt)
        {
            Results.Clear();
            subject ??= "";
            fmt ??= "";

            var si = 0;
            var fi = 0;
            var stored = 0;
            var converted = false;

            while (fi < fmt.Length)
            {
                var fc = fmt[fi];

                if (char.IsWhiteSpace(fc))
                {
                    while (fi < fmt.Length && char.IsWhiteSpace(fmt[fi])) fi++;
                    while (si < subject.Length && char.IsWhiteSpace(subject[si])) si++;
                    continue;
                }

                if (fc != '%')
                {
                    if (si >= subject.Length || subject[si] != fc)
                        break;
                    si++;
                    fi++;
                    continue;
                }

                fi++;
                if (fi >= fmt.Length)
                    break;

                if (fmt[fi] == '%')
                {
                    while (si < subject.Length && char.IsWhiteSpace(subject[si])) si++;
                    if (si >= subject.Length || subject[si] != '%')
                        break;
                    si++;
                    fi++;
                    continue;
                }

                var suppress = false;
                if (fmt[fi] == '*')
                {
                    suppress = true;
                    fi++;
                }

                var width = 0;
                while (fi < fmt.Length && fmt[fi] >= '0' && fmt[fi] <= '9')
                {
                    width = width * 10 + (fmt[fi] - '0');
                    fi++;
                }

                while (fi < fmt.Length && "hlLqjzt".IndexOf(fmt[fi]) >= 0)
                    fi++;

                if (fi >= fmt.Length)
                    break;

                var conv = fmt[fi++];

                if (conv != 'c' && conv != '[' && conv != 'n')
                {
                    while (si < subject.Length && char.IsWhiteSpace(subject[si])) si++;
                }

                if (conv == 'n')
                {
                    if (!suppress)
                        Results.Add(new USv((long)si));
                    continue;
                }

                if (si >= subject.Length)
                {
                    return converted || stored > 0 ? stored : -1;
                }

                var available = subject.Length - si;
                var limit = width > 0 ? Math.Min(width, available) : available;
                var window = subject.Substring(si, limit);
                USv value = null;
                var used = 0;

                switch (conv)
                {
                    case 'd':
                    case 'i':
                    case 'o':
                    case 'x':
                    case 'X':
                    case 'b':
                    case 'p':
                    {
                        var radix = conv switch
                        {
                            'd' => 10,
                            'i' => 0,
                            'o' => 8,
                            'b' => 2,
                            _ => 16
                        };
                        var number = UStringUtils.StrToL(window, 0, ref used, radix);
                        if (used > 0)
                            value = new USv(number);
                        break;
                    }
                    case 'u':
                    {
                        var number = UStringUtils.StrTouL(window, 0, ref used, 10);
                        if (used > 0)
                            value = new USv(number);
                        break;
                    }
                    case 'f':
                    case 'F':
                    case 'e':
                    case 'E':
                    case 'g':
                    case 'G':
                    case 'a':
                    case 'A':
                    {
                        var number = UStringUtils.StrToD(window, 0, ref used);
                        if (used > 0)
                            value = new USv(number);
                        break;
                    }
                    case 's':
                    {
                        while (used < window.Length && !char.IsWhiteSpace(window[used])) used++;
                        if (used > 0)
                            value = new USv(window.Substring(0, used));
                        break;
                    }
                    case 'c':
                    {
                        var count = width > 0 ? width : 1;
                        if (available >= count)
                        {
                            used = count;
                            value = new USv(subject.Substring(si, count));
                        }
                        break;
                    }
                    case '[':
                    {
                        var set = ReadSet(fmt, ref fi, out var negate);
                        if (set == null)
                            return stored;
                        while (used < window.Length && set.Contains(window[used]) != negate) used++;
                        if (used > 0)
                            value = new USv(window.Substring(0, used));
                        break;
                    }
                    default:
                        // An unknown conversion ends the scan.
                        return stored;
                }

                if (value == null)
                    break;

                converted = true;
                si += used;
                if (!suppress)
                {
                    Results.Add(value);
                    stored++;
                }
            }

            return stored;
        }

        /// <summary>
        /// Reads the set of a %[...] conversion; fi points just after '[' and is left after ']'.
        /// A ']' right after '[' or "[^" is a member, and "a-z" is a range.
        /// </summary>
        private static HashSet<char> ReadSet(string fmt, ref int fi, out bool negate)
        {
            negate = false;
            if (fi < fmt.Length && fmt[fi] == '^')
            {
                negate = true;
                fi++;
            }

            var set = new HashSet<char>();
            var first = true;
            while (fi < fmt.Length)
            {
                var c = fmt[fi];
                if (c == ']' && !first)
                {
                    fi++;
                    return set;
                }

                if (fi + 2 < fmt.Length && fmt[fi + 1] == '-' && fmt[fi + 2] != ']' && fmt[fi + 2] >= c)
                {
                    for (var r = (int)c; r <= fmt[fi + 2]; r++)
                        set.Add((char)r);
                    fi += 3;
                }
                else
                {
                    set.Add(c);
                    fi++;
                }

                first = false;
            }

            // No closing ']'.
            return null;
        }
    }
}
