using System.Collections.Generic;
using System.Globalization;
using System.Linq;

namespace Sputnik.UParser.LSpk.LMacros
{
    /// <summary>
    /// Named character sets for the character-set macros. Script sets are their Unicode blocks
    /// with the unassigned code points left out, in code point order. The arrays are shared:
    /// callers copy them (new string(set)) and must not change them.
    /// </summary>
    public static class CSetDatas
    {
        /// <summary>'0' to '9'.</summary>
        public static readonly char[] Numbers = Build(false, '0', '9');

        /// <summary>'A' to 'Z' and 'a' to 'z'.</summary>
        public static readonly char[] Letters = Build(false, 'A', 'Z', 'a', 'z');

        public static readonly char[] Alphanumeric = Build(false, '0', '9', 'A', 'Z', 'a', 'z');

        /// <summary>The printable ASCII characters, space to '~'.</summary>
        public static readonly char[] Printable = Build(false, 0x20, 0x7E);

        /// <summary>Printable ASCII plus the printable Latin-1 characters (no-break space to 'ÿ').</summary>
        public static readonly char[] PrintableExt = Build(false, 0x20, 0x7E, 0xA0, 0xFF);

        /// <summary>ASCII letters plus the Latin-1 letters 'À' to 'ÿ' (without '×' and '÷').</summary>
        public static readonly char[] LetterExt = Build(false, 'A', 'Z', 'a', 'z', 0xC0, 0xD6, 0xD8, 0xF6, 0xF8, 0xFF);

        /// <summary>Every character char.IsWhiteSpace accepts.</summary>
        public static readonly char[] Whitespace = Enumerable.Range(0, 0x10000).Where(c => char.IsWhiteSpace((char)c)).Select(c => (char)c).ToArray();

        /// <summary>The C0 and C1 control characters and DEL.</summary>
        public static readonly char[] Controls = Build(false, 0x00, 0x1F, 0x7F, 0x9F);

        /// <summary>The euro sign.</summary>
        public static readonly char[] Euro = { '\u20AC' };

        /// <summary>
        /// The characters Windows-1252 puts in its bytes 0x80 to 0x9F, in byte order.
        /// </summary>
        public static readonly char[] Ansimapped =
        {
            '\u20AC', '\u201A', '\u0192', '\u201E', '\u2026', '\u2020', '\u2021', '\u02C6', '\u2030',
            '\u0160', '\u2039', '\u0152', '\u017D', '\u2018', '\u2019', '\u201C', '\u201D', '\u2022',
            '\u2013', '\u2014', '\u02DC', '\u2122', '\u0161', '\u203A', '\u0153', '\u017E', '\u0178'
        };

        /// <summary>Every printable character of Windows-1252, in byte order.</summary>
        public static readonly char[] Ansiprintable = Build(false, 0x20, 0x7E).Concat(Ansimapped).Concat(Build(false, 0xA0, 0xFF)).ToArray();

        public static readonly char[] LatinExt = Build(true, 0x0100, 0x017F);
        public static readonly char[] Latinextadd = Build(true, 0x1E00, 0x1EFF);
        public static readonly char[] Greek = Build(true, 0x0370, 0x03FF);
        public static readonly char[] GreekExt = Build(true, 0x1F00, 0x1FFF);
        public static readonly char[] Cyrillic = Build(true, 0x0400, 0x04FF);
        public static readonly char[] Cyrillicsup = Build(true, 0x0500, 0x052F);
        public static readonly char[] Armenian = Build(true, 0x0530, 0x058F);
        public static readonly char[] Hebrew = Build(true, 0x0590, 0x05FF);
        public static readonly char[] Arabic = Build(true, 0x0600, 0x06FF);
        public static readonly char[] Syriac = Build(true, 0x0700, 0x074F);
        public static readonly char[] Thaana = Build(true, 0x0780, 0x07BF);
        public static readonly char[] Devanagari = Build(true, 0x0900, 0x097F);
        public static readonly char[] Bengali = Build(true, 0x0980, 0x09FF);
        public static readonly char[] Gurmukhi = Build(true, 0x0A00, 0x0A7F);
        public static readonly char[] Gujarati = Build(true, 0x0A80, 0x0AFF);
        public static readonly char[] Oriya = Build(true, 0x0B00, 0x0B7F);
        public static readonly char[] Tamil = Build(true, 0x0B80, 0x0BFF);
        public static readonly char[] Telugu = Build(true, 0x0C00, 0x0C7F);
        public static readonly char[] Kannada = Build(true, 0x0C80, 0x0CFF);
        public static readonly char[] Malayalam = Build(true, 0x0D00, 0x0D7F);
        public static readonly char[] Sinhala = Build(true, 0x0D80, 0x0DFF);
        public static readonly char[] Thai = Build(true, 0x0E00, 0x0E7F);
        public static readonly char[] Lao = Build(true, 0x0E80, 0x0EFF);
        public static readonly char[] Tibetan = Build(true, 0x0F00, 0x0FFF);
        public static readonly char[] Myanmar = Build(true, 0x1000, 0x109F);
        public static readonly char[] Georgian = Build(true, 0x10A0, 0x10FF);
        public static readonly char[] Hanguljamo = Build(true, 0x1100, 0x11FF);
        public static readonly char[] Ethiopic = Build(true, 0x1200, 0x137F);
        public static readonly char[] Cherokee = Build(true, 0x13A0, 0x13FF);
        public static readonly char[] Ogham = Build(true, 0x1680, 0x169F);
        public static readonly char[] Runic = Build(true, 0x16A0, 0x16FF);
        public static readonly char[] Tagalog = Build(true, 0x1700, 0x171F);
        public static readonly char[] Hanunoo = Build(true, 0x1720, 0x173F);
        public static readonly char[] Buhid = Build(true, 0x1740, 0x175F);
        public static readonly char[] Tagbanwa = Build(true, 0x1760, 0x177F);
        public static readonly char[] Khmer = Build(true, 0x1780, 0x17FF);
        public static readonly char[] Mongolian = Build(true, 0x1800, 0x18AF);

        /// <summary>CJK symbols and punctuation (ideographic space, 、。「」 ...).</summary>
        public static readonly char[] Jappunct = Build(true, 0x3000, 0x303F);

        /// <summary>The halfwidth and fullwidth forms: fullwidth Latin letters, digits and halfwidth katakana.</summary>
        public static readonly char[] Japromkat = Build(true, 0xFF00, 0xFFEF);

        public static readonly char[] Hiragana = Build(true, 0x3040, 0x309F);
        public static readonly char[] Katakana = Build(true, 0x30A0, 0x30FF);
        public static readonly char[] Bopomofo = Build(true, 0x3100, 0x312F);
        public static readonly char[] BopomofoExt = Build(true, 0x31A0, 0x31BF);
        public static readonly char[] Kanbun = Build(true, 0x3190, 0x319F);

        /// <summary>The CJK unified ideographs of the Basic Multilingual Plane.</summary>
        public static readonly char[] Kanji = Build(true, 0x4E00, 0x9FFF);

        /// <summary>
        /// Every assigned character of the Basic Multilingual Plane except NUL, surrogates and
        /// private-use characters.
        /// </summary>
        public static readonly char[] AllValid = Enumerable.Range(1, 0xFFFF).Where(c => IsValid((char)c)).Select(c => (char)c).ToArray();

        private static bool IsValid(char c)
        {
            UnicodeCategory cat = char.GetUnicodeCategory(c);
            return cat != UnicodeCategory.OtherNotAssigned && cat != UnicodeCategory.Surrogate && cat != UnicodeCategory.PrivateUse;
        }

        /// <summary>
        /// Joins inclusive ranges given as first/last pairs; assignedOnly leaves out unassigned
        /// code points.
        /// </summary>
        private static char[] Build(bool assignedOnly, params int[] ranges)
        {
            List<char> set = new List<char>();
            for (int r = 0; r + 1 < ranges.Length; r += 2)
            {
                for (int c = ranges[r]; c <= ranges[r + 1]; c++)
                {
                    if (!assignedOnly || char.GetUnicodeCategory((char)c) != UnicodeCategory.OtherNotAssigned)
                    {
                        set.Add((char)c);
                    }
                }
            }
            return set.ToArray();
        }
    }
}
