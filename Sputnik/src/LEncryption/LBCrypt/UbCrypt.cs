using System;
using System.Numerics;
using System.Security.Cryptography;
using System.Text;

namespace Sputnik.LEncryption.LBCrypt
{
    /// <summary>
    /// bcrypt password hashing: Blowfish with the expensive key schedule ("EksBlowfish"), 2^rounds
    /// key expansions, and the text "OrpheanBeholderScryDoubt" encrypted 64 times.
    /// Hashes look like "$2b$10$" + 22 salt characters + 31 hash characters, in bcrypt's own
    /// base 64 alphabet. The password is taken as UTF-8 with a closing zero byte, and only its
    /// first 72 bytes count. The Blowfish start tables are the hexadecimal digits of pi, computed
    /// once on first use.
    /// </summary>
    public static class UbCrypt
    {
        private const int SaltLength = 16;
        private const int HashLength = 23;
        private const int MinRounds = 4;
        private const int MaxRounds = 31;
        private const int MaxKeyLength = 72;

        private const string Alphabet = "./ABCDEFGHIJKLMNOPQRSTUVWXYZabcdefghijklmnopqrstuvwxyz0123456789";

        private static readonly uint[] MagicText = WordsOf("OrpheanBeholderScryDoubt");

        private static readonly Lazy<uint[]> PiWords = new Lazy<uint[]>(ComputePiWords);

        /// <summary>
        /// A new random salt for the given cost, e.g. "$2b$10$" and 22 characters. The cost is
        /// the base-2 logarithm of the number of key expansions, from 4 to 31.
        /// </summary>
        public static string GenerateSalt(int logRounds)
        {
            if (logRounds < MinRounds || logRounds > MaxRounds)
            {
                throw new ArgumentOutOfRangeException(nameof(logRounds), logRounds, "bcrypt rounds must be 4 to 31");
            }

            var salt = new byte[SaltLength];
            using (var rng = new RNGCryptoServiceProvider())
            {
                rng.GetBytes(salt);
            }

            return "$2b$" + logRounds.ToString("00") + "$" + Encode(salt, SaltLength);
        }

        /// <summary>
        /// Hashes password with the cost and salt read from salt (a salt from GenerateSalt or a
        /// whole hash). Throws UbCryptSaltParseException when salt is not of that form.
        /// </summary>
        public static string HashPassword(string password, string salt)
        {
            ParseSalt(salt, out var minor, out var logRounds, out var saltBytes);

            var key = Encoding.UTF8.GetBytes((password ?? "") + "\0");
            if (key.Length > MaxKeyLength)
            {
                Array.Resize(ref key, MaxKeyLength);
            }

            var hash = Crypt(key, saltBytes, logRounds);

            return "$2" + minor + "$" + logRounds.ToString("00") + "$" + Encode(saltBytes, SaltLength) + Encode(hash, HashLength);
        }

        /// <summary>
        /// True if hash is the bcrypt hash of password. A malformed hash gives false.
        /// </summary>
        public static bool Verify(string password, string hash)
        {
            if (string.IsNullOrEmpty(hash))
            {
                return false;
            }

            string computed;
            try
            {
                computed = HashPassword(password, hash);
            }
            catch (UbCryptSaltParseException)
            {
                return false;
            }

            // Every character is compared, so the time taken does not tell how much matched.
            var diff = computed.Length ^ hash.Length;
            for (var i = 0; i < computed.Length && i < hash.Length; i++)
            {
                diff |= computed[i] ^ hash[i];
            }

            return diff == 0;
        }

        #region Salt

        private static void ParseSalt(string salt, out string minor, out int logRounds, out byte[] saltBytes)
        {
            if (salt == null || salt.Length < 28 || salt[0] != '$' || salt[1] != '2')
            {
                throw new UbCryptSaltParseException("Invalid salt version");
            }

            var offset = 3;
            minor = "";
            if (salt[2] != '$')
            {
                var m = salt[2];
                if ((m != 'a' && m != 'b' && m != 'y') || salt[3] != '$')
                {
                    throw new UbCryptSaltParseException("Invalid salt revision");
                }

                minor = m.ToString();
                offset = 4;
            }

            if (salt.Length < offset + 3 + 22 || salt[offset + 2] != '$' ||
                !char.IsDigit(salt[offset]) || !char.IsDigit(salt[offset + 1]))
            {
                throw new UbCryptSaltParseException("Missing salt rounds");
            }

            logRounds = (salt[offset] - '0') * 10 + (salt[offset + 1] - '0');
            if (logRounds < MinRounds || logRounds > MaxRounds)
            {
                throw new UbCryptSaltParseException("Salt rounds out of range");
            }

            saltBytes = Decode(salt.Substring(offset + 3, 22), SaltLength);
            if (saltBytes == null)
            {
                throw new UbCryptSaltParseException("Invalid salt characters");
            }
        }

        /// <summary>
        /// bcrypt's base 64: the usual bit order without padding, in its own alphabet.
        /// </summary>
        private static string Encode(byte[] data, int length)
        {
            var sb = new StringBuilder((length * 4 + 2) / 3);
            var off = 0;
            while (off < length)
            {
                var c1 = data[off++];
                sb.Append(Alphabet[(c1 >> 2) & 0x3F]);
                var c = (c1 & 0x03) << 4;
                if (off >= length)
                {
                    sb.Append(Alphabet[c]);
                    break;
                }

                var c2 = data[off++];
                c |= (c2 >> 4) & 0x0F;
                sb.Append(Alphabet[c]);
                c = (c2 & 0x0F) << 2;
                if (off >= length)
                {
                    sb.Append(Alphabet[c]);
                    break;
                }

                var c3 = data[off++];
                c |= (c3 >> 6) & 0x03;
                sb.Append(Alphabet[c]);
                sb.Append(Alphabet[c3 & 0x3F]);
            }

            return sb.ToString();
        }

        private static byte[] Decode(string text, int maxBytes)
        {
            var result = new byte[maxBytes];
            var count = 0;
            var pos = 0;
            while (pos < text.Length - 1 && count < maxBytes)
            {
                var c1 = Alphabet.IndexOf(text[pos++]);
                var c2 = Alphabet.IndexOf(text[pos++]);
                if (c1 < 0 || c2 < 0)
                {
                    return null;
                }

                result[count++] = (byte)((c1 << 2) | ((c2 & 0x30) >> 4));
                if (count >= maxBytes || pos >= text.Length)
                {
                    break;
                }

                var c3 = Alphabet.IndexOf(text[pos++]);
                if (c3 < 0)
                {
                    return null;
                }

                result[count++] = (byte)(((c2 & 0x0F) << 4) | ((c3 & 0x3C) >> 2));
                if (count >= maxBytes || pos >= text.Length)
                {
                    break;
                }

                var c4 = Alphabet.IndexOf(text[pos++]);
                if (c4 < 0)
                {
                    return null;
                }

                result[count++] = (byte)(((c3 & 0x03) << 6) | c4);
            }

            return count == maxBytes ? result : null;
        }

        #endregion

        #region EksBlowfish

        private static byte[] Crypt(byte[] key, byte[] salt, int logRounds)
        {
            var pi = PiWords.Value;
            var p = new uint[18];
            var s = new uint[1024];
            Array.Copy(pi, 0, p, 0, 18);
            Array.Copy(pi, 18, s, 0, 1024);

            ExpandKey(p, s, key, salt);

            var rounds = 1L << logRounds;
            for (long i = 0; i < rounds; i++)
            {
                ExpandKey(p, s, key, null);
                ExpandKey(p, s, salt, null);
            }

            var text = (uint[])MagicText.Clone();
            for (var i = 0; i < 64; i++)
            {
                for (var j = 0; j < text.Length; j += 2)
                {
                    Encipher(p, s, ref text[j], ref text[j + 1]);
                }
            }

            var result = new byte[text.Length * 4];
            for (var i = 0; i < text.Length; i++)
            {
                result[i * 4] = (byte)(text[i] >> 24);
                result[i * 4 + 1] = (byte)(text[i] >> 16);
                result[i * 4 + 2] = (byte)(text[i] >> 8);
                result[i * 4 + 3] = (byte)text[i];
            }

            return result;
        }

        /// <summary>
        /// Blowfish key schedule; with a salt, the salt words are mixed into the blocks before each
        /// encryption (the EksBlowfish variant).
        /// </summary>
        private static void ExpandKey(uint[] p, uint[] s, byte[] key, byte[] salt)
        {
            var keyOffset = 0;
            for (var i = 0; i < p.Length; i++)
            {
                p[i] ^= StreamToWord(key, ref keyOffset);
            }

            uint l = 0, r = 0;
            var saltOffset = 0;
            for (var i = 0; i < p.Length; i += 2)
            {
                if (salt != null)
                {
                    l ^= StreamToWord(salt, ref saltOffset);
                    r ^= StreamToWord(salt, ref saltOffset);
                }

                Encipher(p, s, ref l, ref r);
                p[i] = l;
                p[i + 1] = r;
            }

            for (var i = 0; i < s.Length; i += 2)
            {
                if (salt != null)
                {
                    l ^= StreamToWord(salt, ref saltOffset);
                    r ^= StreamToWord(salt, ref saltOffset);
                }

                Encipher(p, s, ref l, ref r);
                s[i] = l;
                s[i + 1] = r;
            }
        }

        private static void Encipher(uint[] p, uint[] s, ref uint left, ref uint right)
        {
            var l = left ^ p[0];
            var r = right;
            for (var i = 1; i <= 16; i += 2)
            {
                r ^= F(s, l) ^ p[i];
                l ^= F(s, r) ^ p[i + 1];
            }

            left = r ^ p[17];
            right = l;
        }

        private static uint F(uint[] s, uint x)
        {
            return ((s[x >> 24] + s[256 + ((x >> 16) & 0xFF)]) ^ s[512 + ((x >> 8) & 0xFF)]) + s[768 + (x & 0xFF)];
        }

        /// <summary>
        /// The next four bytes of data (cycling back to its start) as a big-endian word.
        /// </summary>
        private static uint StreamToWord(byte[] data, ref int offset)
        {
            uint word = 0;
            for (var i = 0; i < 4; i++)
            {
                word = (word << 8) | data[offset];
                offset = (offset + 1) % data.Length;
            }

            return word;
        }

        private static uint[] WordsOf(string text)
        {
            var words = new uint[text.Length / 4];
            for (var i = 0; i < words.Length; i++)
            {
                words[i] = (uint)text[i * 4] << 24 | (uint)text[i * 4 + 1] << 16 | (uint)text[i * 4 + 2] << 8 | text[i * 4 + 3];
            }

            return words;
        }

        /// <summary>
        /// The first 18 + 1024 32-bit words of the fractional part of pi (0x243F6A88, 0x85A308D3,
        /// ...), computed with Machin's formula pi = 16 atan(1/5) - 4 atan(1/239) in fixed point.
        /// </summary>
        private static uint[] ComputePiWords()
        {
            const int words = 18 + 1024;
            const int bits = words * 32;
            const int guard = 64;

            var unity = BigInteger.One << (bits + guard);
            var pi = 16 * ArcTanInverse(5, unity) - 4 * ArcTanInverse(239, unity);
            var fraction = (pi - 3 * unity) >> guard;

            var result = new uint[words];
            var mask = new BigInteger(uint.MaxValue);
            for (var i = 0; i < words; i++)
            {
                result[i] = (uint)((fraction >> (bits - 32 * (i + 1))) & mask);
            }

            return result;
        }

        /// <summary>
        /// atan(1/x) * unity by its Taylor series.
        /// </summary>
        private static BigInteger ArcTanInverse(int x, BigInteger unity)
        {
            var sum = BigInteger.Zero;
            var power = unity / x;
            var x2 = x * x;
            var n = 1;
            var add = true;
            while (!power.IsZero)
            {
                var term = power / n;
                sum = add ? sum + term : sum - term;
                power /= x2;
                n += 2;
                add = !add;
            }

            return sum;
        }

        #endregion
    }
}
