/*
 * Holds a byte array with a separate length, built from hex text, plain text or raw bytes, and
 * read back as hex or text. ToBinary writes the length as an int followed by the bytes, and
 * FromBinary reads them in that same order.
 */
using System.Text;
using Sputnik.LUtils;
using Sputnik.UParser.LSpk;

namespace Sputnik.LBinary;

public class UOctets {
  public int Length;
  public byte[] Data;

  public UOctets(byte[] data) {
    Data = data;
    Length = Data.Length;
  }

  public UOctets(string octets) {
    Data = UBinaryUtils.HexStringToBin(octets);
    Length = Data.Length;
  }
  public UOctets(string str, bool isOctetString) {
    Data = isOctetString ? UBinaryUtils.HexStringToBin(str) : UBinaryUtils.StringToBin(str);
    Length = Data.Length;
  }

  /// <summary>
  /// Unlike the other constructors, Length comes from the caller rather than from data.
  /// </summary>
  public UOctets(int length, byte[] data) {
    Length = length;
    Data = data;
  }

  public string AsOctets => UBitConverter.Unpack(@"H*", Data).ToString();

  public string AsString {
    get => USpk.SpkEncoding.GetString(Data);
    set {
      Data = USpk.SpkEncoding.GetBytes(value);
      Length = Data.Length;
    }
  }

  public byte[] ToBinary() {
    using var buffer = new UByteBuffer();
    // FromBinary reads this int prefix to know how many bytes follow.
    buffer.AppendInt(Length);
    buffer.Append(Data);
    return buffer.ReadAll();
  }

  public void FromBinary(byte[] data) {
    using var buffer = new UByteBuffer(data);
    // Reuses the static reader, then copies its length and bytes into this instance.
    var res = FromBinary(buffer);
    Length = res.Length;
    Data = res.Data;
  }

  public static UOctets FromBinary(UByteBuffer buffer) {
    var len = buffer.ReadInt();
    var octets = buffer.Read(len);
    return new UOctets(len, octets);
  }
}
