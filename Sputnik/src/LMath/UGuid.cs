/*
 * Holds a 16-byte identifier in the public array A and converts it to and from Base64 text and
 * byte copies for the scripting engine. Constructors and the static factories all go through
 * SetBytes, which keeps A at exactly 16 bytes. New fills it from the current UTC tick count and
 * random bytes, while the parameterless constructor and Zero leave it all zero. Serialization,
 * string casts and both print hooks use the same Base64 form, and truthiness, equality and hashing
 * all come from the bytes in A.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Sputnik.LInterfaces;
using Sputnik.LEngine;
using Sputnik.LEnums;
using Sputnik.LBinary;
using Sputnik.LUtils;
using Sputnik.LDateTime;

namespace Sputnik.LMath
{
  public class UGuid : IUObjSerializable, IUCastable, IUIsTrue, IUHandlesComparisonType, IUHandlesSvPrint, IUHandlesSvPrintDump
  {
    /// <summary>
    /// Raw identifier bytes; every constructor leaves it at 16 entries, but as a public field
    /// callers can replace it.
    /// </summary>
    public byte[] A;

    private const int ByteSize = 16;

    private readonly int[] _dashes = { 8, 4, 4, 4 };

    public UGuid()
    {
      GenBytes();
    }

    public UGuid(IList<byte> a)
    {
      SetBytes(a);
    }

    public UGuid(string a)
    {
      SetFromString(a);
    }

    /// <summary>
    /// Bytes 0–7 hold the UTC tick count as a big-endian 64-bit value, so byte-wise order of that
    /// half follows tick order; bytes 8–15 are random.
    /// </summary>
    public static UGuid New()
    {
      byte[] a;
      byte[] b;
      byte[] c;
      a = UBinaryUtils.NewZeroByteArray(ByteSize);
      b = UBitConverter.GetUInt64Bytes(UDateTime.TicksUtc(), UEndian.Big);
      c = UMathUtils.RandomSeedBytes(8);
      Array.Copy(b, 0, a, 0, b.Length);
      Array.Copy(c, 0, a, 8, c.Length);
      return FromBytes(a);
    }

    private void GenBytes()
    {
      if (A == null || A.Length != ByteSize)
      {
        A = new byte[ByteSize];
      }

      for (int i = 0; i < ByteSize; i++)
      {
        A[i] = 0;
      }
    }

    /// <summary>
    /// Copies the first 16 entries when data has at least 16; any shorter input, including an empty
    /// list, yields an all-zero value rather than a partial copy. For example 20 bytes keep indexes
    /// 0–15 and drop 16–19, while 15 bytes give all zeros.
    /// </summary>
    private void SetBytes(IList<byte> data)
    {
      if (A == null || A.Length != ByteSize)
      {
        A = new byte[ByteSize];
      }

      if (data.Count >= ByteSize)
      {
        for (int i = 0; i < ByteSize; i++)
        {
          A[i] = data[i];
        }
      }
      else
      {
        for (int i = 0; i < ByteSize; i++)
        {
          A[i] = 0;
        }
      }
    }

    public static UGuid Zero()
    {
      return new UGuid();
    }

    /// <summary>
    /// Returns a fresh array, so changing the result leaves A untouched.
    /// </summary>
    public byte[] ToBytes()
    {
      byte[] data;
      data = new byte[ByteSize];

      for (int i = 0; i < ByteSize; i++)
      {
        data[i] = A[i];
      }

      return data;
    }

    public static UGuid FromBytes(byte[] data)
    {
      var g = new UGuid();
      g.SetFromBytes(data);
      return g;
    }

    public void SetFromBytes(byte[] data)
    {
      SetBytes(data);
    }

    /// <summary>
    /// Base64 of 16 bytes is 24 characters ending in "=="; this text is the form used by
    /// serialization, string casts and printing.
    /// </summary>
    public override string ToString()
    {
      return Convert.ToBase64String(A);
    }

    public static UGuid FromString(string str)
    {
      var g = new UGuid();
      g.SetFromString(str);
      return g;
    }

    /// <summary>
    /// Convert.FromBase64String throws on null or malformed text; text that decodes to fewer than
    /// 16 bytes gives the zero value through SetBytes.
    /// </summary>
    public void SetFromString(string str)
    {
      byte[] data = Convert.FromBase64String(str);
      SetFromBytes(data);
    }

    /// <summary>
    /// True when any byte is nonzero, found by comparing this Base64 text against that of a freshly
    /// built zero value.
    /// </summary>
    public bool IsTrue()
    {
      return (this.ToString() != UGuid.Zero().ToString());
    }

    public string SerializableNameObj()
    {
      return "Guid";
    }

    public bool IsSerializableObj()
    {
      return true;
    }

    public string SerializeObj(UStack stack)
    {
      return this.ToString();
    }

    public void UnserializeObj(string data, UStack stack)
    {
      this.SetFromString(data);
    }

    public bool DoesHandleComparisionType()
    {
      return true;
    }

    /// <summary>
    /// Always Binary, whatever the other operand is.
    /// </summary>
    public USvType GetComparisionType(USv against)
    {
      return USvType.Binary;
    }

    public bool OverloadsIsTrue()
    {
      return true;
    }

    public bool HandleIsTrue()
    {
      return this.IsTrue();
    }

    public bool IsCastable(UCastType castType)
    {
      switch (castType)
      {
        case UCastType.String:
        case UCastType.Binary:
          return true;
        default:
          return false;
      }
    }

    /// <summary>
    /// Types other than String and Binary, which IsCastable also rejects, fall through to a default
    /// USv instead of throwing.
    /// </summary>
    public USv CastTo(UCastType castType)
    {
      switch (castType)
      {
        case UCastType.String:
          return new USv(ToString(), true);

        case UCastType.Binary:
          return new USv(ToBytes());
      }

      return new USv();
    }

    public bool HandlesSvPrint()
    {
      return true;
    }
    
    public void HandleSvPrint(USvPrinter printer)
    {
      printer.Output.Write("{0}", this.ToString());
      printer.Output.Write(printer.NewLine);
    }

    public bool HandlesSvPrintDump()
    {
      return true;
    }

    /// <summary>
    /// Unlike HandleSvPrint, the dump form wraps the text in guid(...) and writes no newline.
    /// </summary>
    public void HandleSvPrintDump(USvPrinter printer)
    {
      printer.Output.Write("guid({0})", this.ToString());
    }

    /// <summary>
    /// Equal only when both arrays have the same nonzero length and match at every index; a null
    /// argument gives false.
    /// </summary>
    public bool Equals(UGuid other) {
      if (other == null) {
        return false;
      }
      if (this.A.Length == 0 || this.A.Length != other.A.Length) {
        return false;
      }
      var thisdiff = this.A.Where((t, i) => (t != other.A[i]));
      return !(thisdiff.Any());
    }

    public override bool Equals(object obj) {
      if (obj == null) {
        return false;
      }
      if (!(obj is UGuid)) {
        return false;
      }
      return Equals((UGuid) obj);
    }

    /// <summary>
    /// Crc32 over the same bytes that Equals compares, so equal values hash alike.
    /// </summary>
    public override int GetHashCode() {
      return UBinaryUtils.Crc32(A);
    }

    public long GetHashCode64() {
      return UBinaryUtils.Crc64(A);
    }

  }
}
