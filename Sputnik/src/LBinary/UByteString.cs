using System;
using System.Security.Cryptography;
using System.Text;
using Sputnik.LHashers;
using Sputnik.LInterfaces;
using Sputnik.LUtils;
using Sputnik.UParser.LSpk;

namespace Sputnik.LBinary
{
    /// <summary>
    /// The binary string of script values: a byte array with a length, searches, joins, the
    /// base-N text forms and the checksums. Data is the live array, so writes through it change
    /// the string. TextEncoding, when set, is the encoding ToString uses for the bytes; otherwise
    /// Sputnik's text encoding (USpk.SpkEncoding) is used.
    /// </summary>
    public class UByteString : IUDisposable, IUProvidesHash, IComparable<UByteString>, IEquatable<UByteString>
    {
        /// <summary>
        /// A shared array of length zero, safe to share since it can hold nothing.
        /// </summary>
        public static readonly byte[] EmptyByteArray = new byte[0];

        private byte[] _data;

        public UByteString()
        {
            _data = EmptyByteArray;
        }

        /// <summary>
        /// size zero bytes; a negative size gives an empty string.
        /// </summary>
        public UByteString(int size)
        {
            _data = UBinaryUtils.NewZeroByteArray(size);
        }

        /// <summary>
        /// size bytes, each set to fill.
        /// </summary>
        public UByteString(byte fill, int size)
        {
            _data = UBinaryUtils.NewByteArray(fill, size);
        }

        /// <summary>
        /// A copy of data, so later changes to the array don't reach this string.
        /// </summary>
        public UByteString(byte[] data) : this(data, false)
        {
        }

        /// <summary>
        /// With useDirectly the array itself becomes the storage and is shared with the caller;
        /// otherwise it is copied. Null gives an empty string.
        /// </summary>
        public UByteString(byte[] data, bool useDirectly)
        {
            if (data == null)
                _data = EmptyByteArray;
            else
                _data = useDirectly ? data : UBinaryUtils.Copy(data);
        }

        /// <summary>
        /// A copy of other's bytes, keeping its TextEncoding.
        /// </summary>
        public UByteString(UByteString other)
        {
            _data = other == null ? EmptyByteArray : UBinaryUtils.Copy(other._data);
            TextEncoding = other?.TextEncoding;
        }

        /// <summary>
        /// The text in Sputnik's text encoding.
        /// </summary>
        public UByteString(string text)
        {
            _data = UBinaryUtils.StringToBin(text);
        }

        /// <summary>
        /// A new empty string on every access, so changing one never changes another.
        /// </summary>
        public static UByteString Empty => new UByteString();

        public byte[] Data
        {
            get => _data;
            set => _data = value ?? EmptyByteArray;
        }

        /// <summary>
        /// Setting it resizes the string: bytes past the new length are dropped, and new bytes are
        /// zero.
        /// </summary>
        public int Length
        {
            get => _data.Length;
            set
            {
                if (value < 0)
                    value = 0;
                if (value == _data.Length)
                    return;

                var resized = new byte[value];
                Buffer.BlockCopy(_data, 0, resized, 0, Math.Min(value, _data.Length));
                _data = resized;
            }
        }

        public Encoding TextEncoding { get; set; }

        public byte this[int index]
        {
            get => _data[index];
            set => _data[index] = value;
        }

        public bool IsDisposed { get; set; }

        /// <summary>
        /// Drops the bytes; the string reads as empty afterwards.
        /// </summary>
        public void Dispose()
        {
            if (IsDisposed)
                return;
            IsDisposed = true;
            _data = EmptyByteArray;
        }

        #region Changes

        /// <summary>
        /// Takes other's contents and TextEncoding. With useDirectly other's array is shared
        /// rather than copied, which suits a string that is thrown away afterwards.
        /// </summary>
        public void Assign(UByteString other, bool useDirectly = false)
        {
            if (other == null)
            {
                _data = EmptyByteArray;
                return;
            }

            if (ReferenceEquals(other, this))
                return;

            _data = useDirectly ? other._data : UBinaryUtils.Copy(other._data);
            TextEncoding = other.TextEncoding;
        }

        /// <summary>
        /// Adds size bytes of filler at the end. A size below one changes nothing.
        /// </summary>
        public void Grow(int size, byte filler = 0)
        {
            if (size <= 0)
                return;

            int oldLength = _data.Length;
            Length = oldLength + size;
            if (filler != 0)
            {
                for (int i = oldLength; i < _data.Length; ++i)
                    _data[i] = filler;
            }
        }

        /// <summary>
        /// A new string with other placed before the byte at index; this one is unchanged. An
        /// index past the end appends, a negative one prepends.
        /// </summary>
        public UByteString Insert(int index, UByteString other)
        {
            byte[] insert = other?._data ?? EmptyByteArray;
            if (index < 0)
                index = 0;
            if (index > _data.Length)
                index = _data.Length;

            var result = new byte[_data.Length + insert.Length];
            Buffer.BlockCopy(_data, 0, result, 0, index);
            Buffer.BlockCopy(insert, 0, result, index, insert.Length);
            Buffer.BlockCopy(_data, index, result, index + insert.Length, _data.Length - index);
            return new UByteString(result, true) { TextEncoding = TextEncoding };
        }

        /// <summary>
        /// A new string without the trailing bytes that occur anywhere in trim, in the way
        /// string.TrimEnd treats its chars. Example: {1, 0, 2, 0, 0} trimmed by {0} gives {1, 0, 2}.
        /// </summary>
        public UByteString TrimEnd(UByteString trim)
        {
            byte[] set = trim?._data ?? EmptyByteArray;
            int end = _data.Length;
            while (end > 0 && Array.IndexOf(set, _data[end - 1]) >= 0)
                end--;

            var result = new byte[end];
            Buffer.BlockCopy(_data, 0, result, 0, end);
            return new UByteString(result, true) { TextEncoding = TextEncoding };
        }

        /// <summary>
        /// An independent copy, TextEncoding included.
        /// </summary>
        public UByteString Copy()
        {
            return new UByteString(this);
        }

        /// <summary>
        /// A copy of the bytes, not the live array that Data gives.
        /// </summary>
        public byte[] ToByteArray()
        {
            return UBinaryUtils.Copy(_data);
        }

        #endregion

        #region Searching

        /// <summary>
        /// The position of needle inside the window of length bytes from start, or -1. The window
        /// is cut at the end of the string, and an empty needle is found at start.
        /// </summary>
        public int IndexOf(UByteString needle, int start, int length)
        {
            if (!Window(ref start, ref length))
                return -1;

            byte[] find = needle?._data ?? EmptyByteArray;
            if (find.Length == 0)
                return start;

            int last = start + length - find.Length;
            for (int i = start; i <= last; ++i)
            {
                int j = 0;
                while (j < find.Length && _data[i + j] == find[j])
                    j++;
                if (j == find.Length)
                    return i;
            }
            return -1;
        }

        public int IndexOf(byte needle, int start, int length)
        {
            if (!Window(ref start, ref length))
                return -1;
            return Array.IndexOf(_data, needle, start, length);
        }

        /// <summary>
        /// The first position in the window holding any of the needle bytes, or -1.
        /// </summary>
        public int IndexOfAny(byte[] needles, int start, int length)
        {
            if (needles == null || needles.Length == 0)
                return -1;
            if (!Window(ref start, ref length))
                return -1;

            for (int i = start; i < start + length; ++i)
            {
                if (Array.IndexOf(needles, _data[i]) >= 0)
                    return i;
            }
            return -1;
        }

        public bool Contains(UByteString needle, int start, int length)
        {
            return IndexOf(needle, start, length) >= 0;
        }

        public bool Contains(byte needle, int start, int length)
        {
            return IndexOf(needle, start, length) >= 0;
        }

        /// <summary>
        /// An empty needle matches any string.
        /// </summary>
        public bool EndsWith(UByteString needle)
        {
            byte[] find = needle?._data ?? EmptyByteArray;
            if (find.Length > _data.Length)
                return false;
            return Compare(_data, _data.Length - find.Length, find, 0, find.Length, false) == 0;
        }

        /// <summary>
        /// Clamps the window to the string. False when nothing of it lies inside.
        /// </summary>
        private bool Window(ref int start, ref int length)
        {
            if (start < 0)
                start = 0;
            if (start >= _data.Length || length <= 0)
                return false;
            if (length > _data.Length - start)
                length = _data.Length - start;
            return true;
        }

        #endregion

        #region Comparing

        /// <summary>
        /// Byte order first and then length, so a prefix sorts before the longer string. Null
        /// counts as empty.
        /// </summary>
        public static int Compare(UByteString first, UByteString second)
        {
            return UBinaryUtils.Compare(first?._data, second?._data);
        }

        /// <summary>
        /// Compares length bytes of first from firstOffset with those of second from
        /// secondOffset. With ignoreCase the ASCII letters A to Z and a to z match each other.
        /// Bytes past the end of either string count as missing, and a string that runs out
        /// first sorts first.
        /// </summary>
        public static int Compare(UByteString first, int firstOffset, UByteString second, int secondOffset,
            int length, bool ignoreCase)
        {
            return Compare(first?._data ?? EmptyByteArray, firstOffset, second?._data ?? EmptyByteArray,
                secondOffset, length, ignoreCase);
        }

        private static int Compare(byte[] first, int firstOffset, byte[] second, int secondOffset, int length,
            bool ignoreCase)
        {
            for (int i = 0; i < length; ++i)
            {
                int a = firstOffset + i;
                int b = secondOffset + i;
                bool hasA = a >= 0 && a < first.Length;
                bool hasB = b >= 0 && b < second.Length;
                if (!hasA || !hasB)
                {
                    if (hasA == hasB)
                        return 0;
                    return hasA ? 1 : -1;
                }

                int x = first[a];
                int y = second[b];
                if (ignoreCase)
                {
                    x = FoldCase(x);
                    y = FoldCase(y);
                }
                if (x != y)
                    return x - y;
            }
            return 0;
        }

        private static int FoldCase(int b)
        {
            return b >= 'A' && b <= 'Z' ? b + ('a' - 'A') : b;
        }

        public int CompareTo(UByteString other)
        {
            return Compare(this, other);
        }

        public bool Equals(UByteString other)
        {
            if (other is null)
                return false;
            return Compare(this, other) == 0;
        }

        public override bool Equals(object obj)
        {
            return obj is UByteString other && Equals(other);
        }

        /// <summary>
        /// Follows the bytes, so a string must not change while it is a key in a hashed
        /// collection.
        /// </summary>
        public override int GetHashCode()
        {
            return (int)GetHash32();
        }

        #endregion

        #region Joining

        /// <summary>
        /// The parts in order with separator between each pair. Null parts count as empty.
        /// </summary>
        public static UByteString Join(UByteString separator, params UByteString[] parts)
        {
            if (parts == null || parts.Length == 0)
                return new UByteString();

            byte[] sep = separator?._data ?? EmptyByteArray;
            int total = sep.Length * (parts.Length - 1);
            foreach (UByteString part in parts)
                total += part?._data.Length ?? 0;

            var result = new byte[total];
            int pos = 0;
            for (int i = 0; i < parts.Length; ++i)
            {
                if (i > 0)
                {
                    Buffer.BlockCopy(sep, 0, result, pos, sep.Length);
                    pos += sep.Length;
                }

                byte[] data = parts[i]?._data ?? EmptyByteArray;
                Buffer.BlockCopy(data, 0, result, pos, data.Length);
                pos += data.Length;
            }
            return new UByteString(result, true);
        }

        #endregion

        #region Text forms

        /// <summary>
        /// The bytes decoded as text in TextEncoding, or in Sputnik's text encoding when that is
        /// not set.
        /// </summary>
        public override string ToString()
        {
            if (_data.Length == 0)
                return "";
            return (TextEncoding ?? USpk.SpkEncoding).GetString(_data);
        }

        /// <summary>
        /// Two uppercase hex digits per byte, without separators.
        /// </summary>
        public string ToHexString()
        {
            return UBinaryUtils.BinToHexString(_data, "");
        }

        /// <summary>
        /// Reverses ToHexString; anything that is not a hex digit is skipped.
        /// </summary>
        public static UByteString FromHexString(string hex)
        {
            return new UByteString(UBinaryUtils.HexStringToBin(hex), true);
        }

        public string ToBase64()
        {
            return Convert.ToBase64String(_data);
        }

        /// <summary>
        /// Whitespace is ignored; text that is not base 64 gives an empty string.
        /// </summary>
        public static UByteString FromBase64(string text)
        {
            try
            {
                return new UByteString(Convert.FromBase64String(RemoveWhitespace(text)), true);
            }
            catch (FormatException)
            {
                return new UByteString();
            }
        }

        public string ToBase32()
        {
            return UBaseN.ToBase32(_data);
        }

        public static UByteString FromBase32(string text)
        {
            return new UByteString(UBaseN.FromBase32(text), true);
        }

        public string ToBase91()
        {
            return UBaseN.ToBase91(_data);
        }

        public static UByteString FromBase91(string text)
        {
            return new UByteString(UBaseN.FromBase91(text), true);
        }

        public string ToBase65536()
        {
            return UBaseN.ToBase65536(_data);
        }

        public static UByteString FromBase65536(string text)
        {
            return new UByteString(UBaseN.FromBase65536(text), true);
        }

        public string ToAscii85()
        {
            return UBaseN.ToAscii85(_data);
        }

        /// <summary>
        /// Text that is not Ascii85 gives an empty string.
        /// </summary>
        public static UByteString FromAscii85(string text)
        {
            try
            {
                return new UByteString(UBaseN.FromAscii85(text), true);
            }
            catch (FormatException)
            {
                return new UByteString();
            }
        }

        /// <summary>
        /// Uuencoded lines; withHeader wraps them in "begin 644 data" and "end" lines.
        /// </summary>
        public string ToUU(bool withHeader = false)
        {
            return UUEncoder.EncodeLines(_data, withHeader);
        }

        /// <summary>
        /// Reverses ToUU, with or without the header lines.
        /// </summary>
        public static UByteString FromUU(string text)
        {
            return new UByteString(UUEncoder.Decode(text), true);
        }

        private static string RemoveWhitespace(string text)
        {
            if (string.IsNullOrEmpty(text))
                return "";

            var sb = new StringBuilder(text.Length);
            foreach (char c in text)
            {
                if (!char.IsWhiteSpace(c))
                    sb.Append(c);
            }
            return sb.ToString();
        }

        #endregion

        #region Checksums

        /// <summary>
        /// xxHash of the bytes.
        /// </summary>
        public uint GetHash32()
        {
            return UHashXx.Hash32(_data);
        }

        /// <summary>
        /// xxHash of the bytes.
        /// </summary>
        public ulong GetHash64()
        {
            return UHashXx.Hash64(_data);
        }

        public ushort GetCrc16()
        {
            return UBinaryUtils.Crc16(_data);
        }

        public int GetCrc32()
        {
            return UBinaryUtils.Crc32(_data);
        }

        public long GetCrc64()
        {
            return UBinaryUtils.Crc64(_data);
        }

        /// <summary>
        /// The digest as uppercase hex, like the file hashes of UIo.
        /// </summary>
        public string GetSha1()
        {
            using (var sha = SHA1.Create())
                return UBinaryUtils.BinToHexString(sha.ComputeHash(_data), "");
        }

        public string GetSha256()
        {
            using (var sha = SHA256.Create())
                return UBinaryUtils.BinToHexString(sha.ComputeHash(_data), "");
        }

        public string GetSha384()
        {
            using (var sha = SHA384.Create())
                return UBinaryUtils.BinToHexString(sha.ComputeHash(_data), "");
        }

        public string GetSha512()
        {
            using (var sha = SHA512.Create())
                return UBinaryUtils.BinToHexString(sha.ComputeHash(_data), "");
        }

        #endregion
    }
}
