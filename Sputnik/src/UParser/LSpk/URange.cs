using System.Globalization;
using Sputnik.LEngine;
using Sputnik.LEnums;

namespace Sputnik.UParser.LSpk
{
    /// <summary>
    /// The range operator `a rr b`: every value from First to Second, both ends included, counting
    /// up or down as the bounds are ordered. Whole numbers give a number range (1 rr 4 is 1, 2, 3,
    /// 4); single characters give a character range ('a' rr 'd' is a, b, c, d); equal-length
    /// words of letters and digits count like an odometer ("aa" rr "ad" is aa, ab, ac, ad).
    /// </summary>
    public class URange
    {
        public enum URangeType
        {
            None,
            Number,
            Alpha
        }

        /// <summary>
        /// Upper limit of the values one range may produce, so a mistyped bound cannot exhaust the
        /// memory; a longer range raises an IllegalAction exception in the script and gives an
        /// empty array.
        /// </summary>
        public const long MaxItems = 100000000;

        public USpkComputable First;
        public USpkComputable Second;

        /// <summary>
        /// Kind of the bounds when both are constants (see IsPatternUsingNum); None otherwise.
        /// </summary>
        public URangeType OpType;

        /// <summary>
        /// True when both bounds are literal constants, so they are known without running
        /// anything: BeginNum/EndNum then hold the bounds (character codes for a character
        /// range) and BeginChar/EndChar the characters of a character range.
        /// </summary>
        public bool IsPatternUsingNum;
        public long BeginNum;
        public long EndNum;
        public char BeginChar;
        public char EndChar;

        public URange(USpkComputable first, USpkComputable second)
        {
            First = first;
            Second = second;
            OpType = URangeType.None;
            IsPatternUsingNum = false;

            URangeType firstType, secondType;
            long firstNum, secondNum;
            if (GetConstant(first, out firstType, out firstNum) &&
                GetConstant(second, out secondType, out secondNum) &&
                firstType == secondType)
            {
                OpType = firstType;
                IsPatternUsingNum = true;
                BeginNum = firstNum;
                EndNum = secondNum;
                if (OpType == URangeType.Alpha)
                {
                    BeginChar = (char)firstNum;
                    EndChar = (char)secondNum;
                }
            }
        }

        /// <summary>
        /// Reads a literal bound: a whole number literal (also negated) or a character literal /
        /// one-character constant string.
        /// </summary>
        private static bool GetConstant(USpkComputable c, out URangeType type, out long value)
        {
            type = URangeType.None;
            value = 0;
            bool negate = false;
            while (c is USpkExpression)
            {
                c = (c as USpkExpression).Expr;
            }
            if (c is USpkOpNegate)
            {
                negate = true;
                c = (c as USpkOpNegate).Expr;
            }

            if (c is USpkDecLiteral) value = (c as USpkDecLiteral).Value;
            else if (c is USpkHexLiteral) value = (c as USpkHexLiteral).Value;
            else if (c is USpkOctLiteral) value = (c as USpkOctLiteral).Value;
            else if (c is USpkBinLiteral) value = (c as USpkBinLiteral).Value;
            else if (!negate && c is USpkCharLiteral)
            {
                type = URangeType.Alpha;
                value = (c as USpkCharLiteral).Value;
                return true;
            }
            else if (!negate && c is USpkStaticStringLiteral && (c as USpkStaticStringLiteral).Value.Length == 1)
            {
                char ch = (c as USpkStaticStringLiteral).Value[0];
                if (char.IsDigit(ch))
                {
                    type = URangeType.Number;
                    value = ch - '0';
                }
                else
                {
                    type = URangeType.Alpha;
                    value = ch;
                }
                return true;
            }
            else
            {
                return false;
            }

            type = URangeType.Number;
            if (negate) value = -value;
            return true;
        }

        /// <summary>
        /// The range as an array value.
        /// </summary>
        public USv GetSv(UStack stack)
        {
            return GetSvArray(stack);
        }

        /// <summary>
        /// Builds a new array holding every value of the range. Bounds that are neither whole
        /// numbers, characters nor counting words give an empty array.
        /// </summary>
        public USv GetSvArray(UStack stack)
        {
            USv ret = new USv();
            ret.SetValueArray();
            UAv arr = ret.GetArray();

            if (IsPatternUsingNum)
            {
                if (OpType == URangeType.Alpha)
                    PushChars(arr, BeginChar, EndChar);
                else
                    PushNumbers(stack, arr, BeginNum, EndNum);
                return ret;
            }

            USv a = First.GetSv(stack);
            USv b = Second.GetSv(stack);

            string sa, sb;
            if (IsCharBound(a, out sa) && IsCharBound(b, out sb))
            {
                // Two single non-digit characters make a character range; the values keep the type
                // of the first bound (characters for characters, strings for strings).
                if (a.Type == USvType.Char)
                    PushChars(arr, sa[0], sb[0]);
                else
                    PushCharStrings(arr, sa[0], sb[0]);
                return ret;
            }

            long na, nb;
            if (IsNumberBound(a, out na) && IsNumberBound(b, out nb))
            {
                PushNumbers(stack, arr, na, nb);
                return ret;
            }

            if (IsWordBound(a, out sa) && IsWordBound(b, out sb) && sa.Length == sb.Length)
            {
                PushWords(stack, arr, sa, sb);
            }

            return ret;
        }

        private static bool IsCharBound(USv sv, out string s)
        {
            s = null;
            if (sv.Type != USvType.Char && sv.Type != USvType.String)
                return false;
            s = sv.ToString();
            return s.Length == 1 && !char.IsDigit(s[0]);
        }

        private static bool IsNumberBound(USv sv, out long n)
        {
            n = 0;
            switch (sv.Type)
            {
                case USvType.Bool:
                case USvType.Int64:
                case USvType.UInt64:
                case USvType.IntPtr:
                case USvType.UIntPtr:
                case USvType.Float:
                case USvType.Double:
                case USvType.Null:
                    // Fractions are cut towards zero: 1.7 rr 3 is 1, 2, 3.
                    n = sv.ToInt64();
                    return true;
                case USvType.Char:
                case USvType.String:
                    {
                        string s = sv.ToString().Trim();
                        if (long.TryParse(s, NumberStyles.Integer, CultureInfo.InvariantCulture, out n))
                            return true;
                        double d;
                        if (double.TryParse(s, NumberStyles.Float, CultureInfo.InvariantCulture, out d) &&
                            d >= long.MinValue && d <= long.MaxValue)
                        {
                            n = (long)d;
                            return true;
                        }
                        return false;
                    }
            }
            return false;
        }

        private static bool IsWordBound(USv sv, out string s)
        {
            s = null;
            if (sv.Type != USvType.String)
                return false;
            s = sv.ToString();
            if (s.Length == 0)
                return false;
            foreach (char c in s)
            {
                if (!IsCountingChar(c))
                    return false;
            }
            return true;
        }

        private static bool IsCountingChar(char c)
        {
            return (c >= 'a' && c <= 'z') || (c >= 'A' && c <= 'Z') || (c >= '0' && c <= '9');
        }

        private static bool CheckSize(UStack stack, UAv arr, ulong count)
        {
            if (count < MaxItems)
                return true;
            arr.Clear();
            stack?.Handler.ThrowException(UError.IllegalAction, "Range of %s values is too large", count.ToString(CultureInfo.InvariantCulture));
            return false;
        }

        private static void PushNumbers(UStack stack, UAv arr, long from, long to)
        {
            if (from <= to)
            {
                if (!CheckSize(stack, arr, (ulong)(to - from))) return;
                for (long i = from; ; i++)
                {
                    arr.Push(new USv(i));
                    if (i == to) break;
                }
            }
            else
            {
                if (!CheckSize(stack, arr, (ulong)(from - to))) return;
                for (long i = from; ; i--)
                {
                    arr.Push(new USv(i));
                    if (i == to) break;
                }
            }
        }

        private static void PushChars(UAv arr, char from, char to)
        {
            int step = from <= to ? 1 : -1;
            for (int i = from; ; i += step)
            {
                arr.Push(new USv((char)i));
                if (i == to) break;
            }
        }

        private static void PushCharStrings(UAv arr, char from, char to)
        {
            int step = from <= to ? 1 : -1;
            for (int i = from; ; i += step)
            {
                arr.Push(new USv(((char)i).ToString()));
                if (i == to) break;
            }
        }

        /// <summary>
        /// Counts from one word to the other the way an odometer does: the last character goes up
        /// within its class (a-z, A-Z, 0-9) and wraps, carrying into the one before it. A word
        /// that does not reach the end within the length of the words stops at the last one.
        /// </summary>
        private static void PushWords(UStack stack, UAv arr, string from, string to)
        {
            bool down = string.CompareOrdinal(from, to) > 0;
            char[] cur = from.ToCharArray();
            long count = 0;
            while (true)
            {
                string s = new string(cur);
                arr.Push(new USv(s));
                if (s == to) break;
                if (!CheckSize(stack, arr, (ulong)++count)) return;
                if (!(down ? Decrement(cur) : Increment(cur))) break;
            }
        }

        private static bool Increment(char[] w)
        {
            for (int i = w.Length - 1; i >= 0; i--)
            {
                char c = w[i];
                if (c == 'z') { w[i] = 'a'; continue; }
                if (c == 'Z') { w[i] = 'A'; continue; }
                if (c == '9') { w[i] = '0'; continue; }
                w[i] = (char)(c + 1);
                return true;
            }
            // Every position wrapped: the word has overflowed its length.
            return false;
        }

        private static bool Decrement(char[] w)
        {
            for (int i = w.Length - 1; i >= 0; i--)
            {
                char c = w[i];
                if (c == 'a') { w[i] = 'z'; continue; }
                if (c == 'A') { w[i] = 'Z'; continue; }
                if (c == '0') { w[i] = '9'; continue; }
                w[i] = (char)(c - 1);
                return true;
            }
            return false;
        }
    }
}
