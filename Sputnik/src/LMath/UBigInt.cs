using System;
using System.Globalization;
using System.Numerics;
using Sputnik.LBinary;
using Sputnik.LEngine;
using Sputnik.LEnums;
using Sputnik.LHashers;
using Sputnik.LInterfaces;

namespace Sputnik.LMath
{
    /// <summary>
    /// A script-side big integer around System.Numerics.BigInteger. RawInt is the value and can be
    /// replaced in place, so the BigInt class can change a stored instance. The narrowing To*
    /// conversions keep the low bits of the two's complement value instead of failing, the way
    /// casts between the fixed-width types do.
    /// </summary>
    public class UBigInt : IUObjSerializable, IUProvidesHash, IComparable<UBigInt>, IEquatable<UBigInt>
    {
        public BigInteger RawInt;

        public UBigInt()
        {
            RawInt = BigInteger.Zero;
        }

        public UBigInt(BigInteger value)
        {
            RawInt = value;
        }

        /// <summary>
        /// Decimal text with an optional sign; anything else gives zero.
        /// </summary>
        public UBigInt(string value)
        {
            RawInt = ParseDecimal(value);
        }

        /// <summary>
        /// The little-endian two's complement bytes that ToByteArray gives.
        /// </summary>
        public UBigInt(byte[] value)
        {
            ParseBin(value);
        }

        /// <summary>
        /// A new zero on every access, so a stored value that is later changed in place never
        /// changes another one.
        /// </summary>
        public static UBigInt Zero => new UBigInt(BigInteger.Zero);

        public bool IsZero => RawInt.IsZero;
        public bool IsOne => RawInt.IsOne;
        public bool IsEven => RawInt.IsEven;
        public bool IsOdd => !RawInt.IsEven;
        public bool IsPowerOfTwo => RawInt.Sign > 0 && RawInt.IsPowerOfTwo;
        public bool IsTrue => !RawInt.IsZero;

        /// <summary>
        /// -1, 0 or 1.
        /// </summary>
        public int Sign => RawInt.Sign;

        public UBigInt Clone()
        {
            return new UBigInt(RawInt);
        }

        #region Conversion from script values

        /// <summary>
        /// A value holding a UBigInt object gives a copy of it; any other value is converted with
        /// SvRawToBigInt.
        /// </summary>
        public static UBigInt SvToBigInt(USv sv)
        {
            if ((object)sv == null)
                return Zero;

            if (sv.Type == USvType.Object)
            {
                UBigInt held = sv.GetObject<UBigInt>();
                if (held != null)
                    return held.Clone();
            }
            return SvRawToBigInt(sv);
        }

        /// <summary>
        /// Converts by the value's own type: whole numbers exactly, floating values with the
        /// fraction dropped, text as decimal digits (or hex after "0x"), binary as the bytes of
        /// ToByteArray. Anything else, and text that is not a number, gives zero.
        /// </summary>
        public static UBigInt SvRawToBigInt(USv sv)
        {
            if ((object)sv == null)
                return Zero;

            switch (sv.Type)
            {
                case USvType.Bool:
                case USvType.Char:
                case USvType.Int64:
                case USvType.IntPtr:
                    return new UBigInt(new BigInteger(sv.ToInt64()));
                case USvType.UInt64:
                case USvType.UIntPtr:
                    return new UBigInt(new BigInteger(sv.ToUInt64()));
                case USvType.Float:
                case USvType.Double:
                {
                    double d = sv.ToDouble();
                    if (double.IsNaN(d) || double.IsInfinity(d))
                        return Zero;
                    return new UBigInt(new BigInteger(Math.Truncate(d)));
                }
                case USvType.String:
                    return new UBigInt(ParseText(sv.ToString()));
                case USvType.Binary:
                    return new UBigInt(sv.ToBinary().Data);
                default:
                    return Zero;
            }
        }

        private static BigInteger ParseDecimal(string value)
        {
            if (string.IsNullOrEmpty(value))
                return BigInteger.Zero;

            return BigInteger.TryParse(value.Trim(), NumberStyles.AllowLeadingSign | NumberStyles.AllowLeadingWhite |
                NumberStyles.AllowTrailingWhite, CultureInfo.InvariantCulture, out BigInteger result)
                ? result
                : BigInteger.Zero;
        }

        /// <summary>
        /// Decimal, or hex after "0x" (either with an optional leading '-').
        /// </summary>
        private static BigInteger ParseText(string value)
        {
            if (string.IsNullOrEmpty(value))
                return BigInteger.Zero;

            string text = value.Trim();
            bool negative = text.StartsWith("-", StringComparison.Ordinal);
            string digits = negative || text.StartsWith("+", StringComparison.Ordinal) ? text.Substring(1) : text;
            if (digits.StartsWith("0x", StringComparison.OrdinalIgnoreCase))
            {
                // The leading zero keeps the hex digits from being read as a negative value.
                if (!BigInteger.TryParse("0" + digits.Substring(2), NumberStyles.AllowHexSpecifier,
                        CultureInfo.InvariantCulture, out BigInteger hex))
                    return BigInteger.Zero;
                return negative ? -hex : hex;
            }
            return ParseDecimal(text);
        }

        #endregion

        #region Binary

        /// <summary>
        /// Replaces the value with the one in the little-endian two's complement bytes; empty or
        /// null data gives zero.
        /// </summary>
        public void ParseBin(byte[] data)
        {
            RawInt = data == null || data.Length == 0 ? BigInteger.Zero : new BigInteger(data);
        }

        /// <summary>
        /// The little-endian two's complement bytes, as few as hold the value.
        /// </summary>
        public byte[] ToByteArray()
        {
            return RawInt.ToByteArray();
        }

        public UByteString ToBinary()
        {
            return new UByteString(ToByteArray(), true);
        }

        #endregion

        #region Conversion to scalars

        public bool ToBool() => !RawInt.IsZero;
        public char ToChar() => (char)LowBits(16);
        public sbyte ToSByte() => unchecked((sbyte)LowBits(8));
        public byte ToByte() => (byte)LowBits(8);
        public short ToInt16() => unchecked((short)LowBits(16));
        public int ToInt32() => unchecked((int)LowBits(32));
        public long ToInt64() => unchecked((long)LowBits(64));
        public ushort ToUInt16() => (ushort)LowBits(16);
        public uint ToUInt32() => (uint)LowBits(32);
        public ulong ToUInt64() => LowBits(64);
        public IntPtr ToIntPtr() => IntPtr.Size == 8 ? new IntPtr(ToInt64()) : new IntPtr(ToInt32());
        public UIntPtr ToUIntPtr() => UIntPtr.Size == 8 ? new UIntPtr(ToUInt64()) : new UIntPtr(ToUInt32());

        /// <summary>
        /// Values beyond the float range give infinity.
        /// </summary>
        public float ToFloat() => (float)(double)RawInt;
        public double ToDouble() => (double)RawInt;

        private ulong LowBits(int bits)
        {
            BigInteger mask = (BigInteger.One << bits) - 1;
            return (ulong)(RawInt & mask);
        }

        /// <summary>
        /// Decimal digits with a leading '-' for negatives.
        /// </summary>
        public override string ToString()
        {
            return RawInt.ToString(CultureInfo.InvariantCulture);
        }

        public static explicit operator string(UBigInt value)
        {
            return value?.ToString() ?? "0";
        }

        #endregion

        #region Comparison and hashing

        public int CompareTo(UBigInt other)
        {
            return RawInt.CompareTo(other?.RawInt ?? BigInteger.Zero);
        }

        public bool Equals(UBigInt other)
        {
            return other is not null && RawInt == other.RawInt;
        }

        public override bool Equals(object obj)
        {
            return obj is UBigInt other && Equals(other);
        }

        public override int GetHashCode()
        {
            return RawInt.GetHashCode();
        }

        /// <summary>
        /// xxHash of ToByteArray, so equal values hash alike.
        /// </summary>
        public uint GetHash32()
        {
            return UHashXx.Hash32(ToByteArray());
        }

        public ulong GetHash64()
        {
            return UHashXx.Hash64(ToByteArray());
        }

        /// <summary>
        /// Null compares as zero, so a missing value equals a zero one.
        /// </summary>
        public static bool operator ==(UBigInt left, UBigInt right)
        {
            return Value(left) == Value(right);
        }

        public static bool operator !=(UBigInt left, UBigInt right)
        {
            return Value(left) != Value(right);
        }

        public static bool operator <(UBigInt left, UBigInt right)
        {
            return Value(left) < Value(right);
        }

        public static bool operator >(UBigInt left, UBigInt right)
        {
            return Value(left) > Value(right);
        }

        public static bool operator <=(UBigInt left, UBigInt right)
        {
            return Value(left) <= Value(right);
        }

        public static bool operator >=(UBigInt left, UBigInt right)
        {
            return Value(left) >= Value(right);
        }

        private static BigInteger Value(UBigInt value)
        {
            return value is null ? BigInteger.Zero : value.RawInt;
        }

        #endregion

        #region IUObjSerializable

        public string SerializableNameObj()
        {
            return "BigInt";
        }

        public string SerializeObj(UStack stack)
        {
            return ToString();
        }

        public void UnserializeObj(string data, UStack stack)
        {
            RawInt = ParseDecimal(data);
        }

        #endregion
    }
}
