using Sputnik.LString;

namespace Sputnik.LUtils
{
    /// <summary>
    /// Variety of functions to convert a number to a hex number, string, or text.
    /// </summary>
    public static class UHexUtils
    {
        private static readonly char[] HexData =
             {
                '0','1','2','3','4','5','6','7',
                '8','9','A','B','C','D','E','F'
            };

        /// <summary>
        /// Converts a long value containing a number into a Hexadecimal number, and returns as a string.
        /// </summary>
        /// <param name="uVal"></param>
        /// <returns></returns>
        public static string ConvHex(long uVal)
        {
            if (!ConvHex(uVal, out string result, -1))
                return "";
            return result;
        }

        public static string ConvHex(long uVal, int iDigits)
        {
            if (!ConvHex(uVal, out string result, iDigits))
                return "";
            return result;
        }

        /// <summary>
        /// write raw ascii string into out
        /// 
        /// ex 123 in hex:
        /// Decimal	Hex
        /// 0xF000000000000LL	64424509440
        /// 123                121
        /// </summary>
        /// <param name="uVal"> value as number</param>
        /// <param name="szBuffer"> string buffer containing the value</param>
        /// <returns></returns>
        public static bool ConvHex(long uVal, out string szBuffer)
        {
            return ConvHex(uVal, out szBuffer, -1);
        }

        public static bool ConvHex(long uVal, out string szBuffer, int iDigits)
        {
            // iDigits is -1 for "as many as needed" or 1..16 for a fixed width, since 16 hex
            // digits cover 64 bits. Any other width gives an empty string and false.
            if (iDigits < -1 || iDigits == 0 || iDigits > 16)
            {
                szBuffer = "";
                return false;
            }
            var strBuffer = new UStringBuilder(200);
            var workingVal = (long)uVal;

            // Set the length to maximum
            if (iDigits == -1)
            {
                // Zero would skip the loop below entirely, so its single digit is written here.
                if (uVal == 0)
                    strBuffer.Append('0');

                // Write it out
                while (workingVal != 0)
                {
                    long hexDigit = (long)((ulong)workingVal % 0x10);
                    if (hexDigit < 0 || hexDigit >= HexData.Length)
                        break;

                    /* Write to back */
                    strBuffer.Insert(0, HexData[hexDigit]);

                    workingVal = (long)((ulong)workingVal / 0x10);
                }
            }
            else
            {   // Set the string length to specific digits
                // A fixed width pads with leading zeros. For example, 0x1F with width 4 gives
                // "001F". If the value does not fit, the high digits are dropped and false is
                // returned: 0x1FF with width 2 gives "FF" and false.
                for (int i = iDigits - 1; i >= 0; i--)
                {
                    long hexDigit = workingVal % 0x10;

                    if (hexDigit < 0 || hexDigit >= HexData.Length)
                        break;

                    /* Write to back */
                    strBuffer.Insert(0, HexData[hexDigit]);

                    workingVal /= 0x10;
                }
            }

            szBuffer = strBuffer.ToString();
            strBuffer.Dispose();
            // True only when every significant digit was written.
            return workingVal <= 0;
        }

        public static bool ConvHex(long uVal, UCharPtr szBuffer, int iDigits)
        {
            if (iDigits <= 0 || iDigits > 16)
            {
                szBuffer[0] = '\0';
                return false;
            }

            long workingVal = uVal;

            // Digits are filled right to left into slots 0..iDigits-1, then a terminator goes at
            // index iDigits. The buffer therefore needs room for iDigits+1 chars.
            for (int i = iDigits - 1; i >= 0; i--)
            {
                long hexDigit = workingVal % 0x10;

                if (hexDigit < 0 || hexDigit >= HexData.Length)
                    break;

                szBuffer[i] = HexData[hexDigit];

                workingVal /= 0x10;
            }

            szBuffer[iDigits] = '\0';

            return workingVal <= 0;
        }
    }
}
