/*
 * Holds a 32-byte key in the public array A, with the same byte handling, Base64 text form,
 * truthiness, equality and hashing rules as UGuid but twice the length. New builds the first half
 * from a UGuid.New value and the second half from a System.Guid. Every constructor and factory
 * goes through SetBytes, which keeps A at 32 bytes. The serialized name is UKey and the dump
 * prefix is ukey.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Sputnik.LInterfaces;
using Sputnik.LEngine;
using Sputnik.LEnums;
using Sputnik.LBinary;
using Sputnik.LUtils;

namespace Sputnik.LMath
{
  public class UKey : IUObjSerializable, IUCastable, IUIsTrue, IUHandlesComparisonType, IUHandlesSvPrint, IUHandlesSvPrintDump
  {
    /// <summary>
    /// Key bytes; constructors keep it at 32 entries, though as a public field it can be
    /// reassigned.
    /// </summary>
    public byte[] A;

    private const int ByteSize = 32;

    public UKey()
    {
      GenBytes();
    }

    public UKey(IList<byte> a)
    {
      SetBytes(a);
    }

    public UKey(string a)
    {
      SetFromString(a);
    }

    /// <summary>
    /// Layout: bytes 0–7 big-endian UTC ticks and 8–15 random bytes, both from UGuid.New, then
    /// 16–31 from Guid.NewGuid. Each source is 16 bytes, so the two copies fill the 32-byte buffer
    /// exactly.
    /// </summary>
    public static UKey New() {
      var x = UBinaryUtils.NewZeroByteArray(ByteSize);
      var guidbs = UGuid.New().ToBytes();
      var guidonly = Guid.NewGuid().ToByteArray();
      Buffer.BlockCopy(guidbs, 0, x, 0, guidbs.Length);
      Buffer.BlockCopy(guidonly, 0, x, 16, guidonly.Length);
      return FromBytes(x);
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
    /// Input with fewer than 32 entries, even 31 or a 16-byte UGuid value, leaves the key all zero;
    /// longer input keeps only its first 32 entries.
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

    public static UKey Zero()
    {
      return new UKey();
    }

    /// <summary>
    /// Returns a new 32-byte copy, independent of A.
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

    public static UKey FromBytes(byte[] data)
    {
      var g = new UKey();
      g.SetFromBytes(data);
      return g;
    }

    public void SetFromBytes(byte[] data)
    {
      SetBytes(data);
    }

    /// <summary>
    /// 32 bytes encode to 44 Base64 characters ending in a single "=".
    /// </summary>
    public override string ToString()
    {
      return Convert.ToBase64String(A);
    }

    public static UKey FromString(string str)
    {
      var g = new UKey();
      g.SetFromString(str);
      return g;
    }

    /// <summary>
    /// Decoding errors from Convert.FromBase64String propagate; a valid 24-character UGuid string
    /// decodes to 16 bytes and therefore produces the zero key.
    /// </summary>
    public void SetFromString(string str)
    {
      byte[] data = Convert.FromBase64String(str);
      SetFromBytes(data);
    }

    public bool DoesHandleComparisionType()
    {
      return true;
    }

    public USvType GetComparisionType(USv against)
    {
      return USvType.Binary;
    }

    /// <summary>
    /// False only for the all-zero key, detected by matching its Base64 text against a new zero
    /// key's.
    /// </summary>
    public bool IsTrue()
    {
      return (this.ToString() != UKey.Zero().ToString());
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
    /// Unsupported cast types return a default USv instead of throwing.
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
    /// Writes ukey(...) with no trailing newline, unlike HandleSvPrint.
    /// </summary>
    public void HandleSvPrintDump(USvPrinter printer)
    {
      printer.Output.Write("ukey({0})", this.ToString());
    }

    public string SerializableNameObj()
    {
      return "UKey";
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

    /// <summary>
    /// Byte-by-byte comparison that requires equal, nonzero lengths; a UGuid never equals a UKey,
    /// since Equals(object) checks the type first.
    /// </summary>
    public bool Equals(UKey other) {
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
      if (!(obj is UKey)) {
        return false;
      }
      return Equals((UKey) obj);
    }

    /// <summary>
    /// Hash comes from A alone, matching what Equals compares.
    /// </summary>
    public override int GetHashCode() {
      return UBinaryUtils.Crc32(A);
    }

    public long GetHashCode64() {
      return UBinaryUtils.Crc64(A);
    }

  }
}
