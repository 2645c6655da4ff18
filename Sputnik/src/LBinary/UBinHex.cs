using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using Sputnik.LInterfaces;

namespace Sputnik.LBinary
{
	/// <summary>
	/// BinHex 4.0 (the Macintosh ".hqx" format). Encode packs FileName, FileType, FileCreator, the
	/// two flag bytes and both forks into BinHexChars; Decode reads them back out of BinHexChars.
	/// The packed stream is: name length, name, version 0, type (4), creator (4), flags (2), data
	/// length (4), resource length (4), header CRC (2), data fork, data CRC (2), resource fork,
	/// resource CRC (2); numbers are big endian and the CRCs are CRC-16/XMODEM. That stream is run
	/// length coded (0x90 marks a repeat count) and written with 64 printable characters, six bits
	/// each, between two ':' in lines of 64.
	/// Both methods return 0 on success or one of the non-zero Result codes.
	/// </summary>
	public class UBinHex : IUDisposable
	{
		/// <summary>
		/// Result codes of Encode and Decode.
		/// </summary>
		public const int ResultOk = 0;
		public const int ResultBadName = 1;
		public const int ResultBadTypeOrCreator = 2;
		public const int ResultNoData = 3;
		public const int ResultBadCharacter = 4;
		public const int ResultTruncated = 5;
		public const int ResultHeaderCrc = 6;
		public const int ResultDataCrc = 7;
		public const int ResultResourceCrc = 8;
		public const int ResultBadRunLength = 9;

		/// <summary>
		/// First line of every BinHex 4.0 text.
		/// </summary>
		public const string Banner = "(This file must be converted with BinHex 4.0)";

		private const string Alphabet = "!\"#$%&'()*+,-012345689@ABCDEFGHIJKLMNPQRSTUVXYZ[`abcdefhijklmpqr";
		private const byte RunMarker = 0x90;
		private const int LineLength = 64;
		private static readonly Encoding Latin1 = Encoding.GetEncoding(28591);
		private static readonly int[] Decoding = BuildDecoding();

		public UBinHex()
		{
			IsDisposed = false;
			FileName = new UByteString();
			FileType = "";
			FileCreator = "";
			DataFork = new UByteString();
			ResourceFork = new UByteString();
			BinHexChars = new UByteString();
		}

		/// <summary>
		/// File name bytes, 1 to 63 of them.
		/// </summary>
		public UByteString FileName { get; set; }

		/// <summary>
		/// Four character type code, e.g. "TEXT"; shorter codes are padded with spaces.
		/// </summary>
		public string FileType { get; set; }

		/// <summary>
		/// Four character creator code; shorter codes are padded with spaces.
		/// </summary>
		public string FileCreator { get; set; }

		public byte Flag1 { get; set; }
		public byte Flag2 { get; set; }
		public UByteString DataFork { get; set; }
		public UByteString ResourceFork { get; set; }

		/// <summary>
		/// The BinHex text: written by Encode, read by Decode.
		/// </summary>
		public UByteString BinHexChars { get; set; }

		public bool IsDisposed { get; set; }

		public void Dispose()
		{
			if (IsDisposed)
				return;
			IsDisposed = true;
			FileName = null;
			DataFork = null;
			ResourceFork = null;
			BinHexChars = null;
		}

		#region Encode
		public int Encode()
		{
			byte[] name = Bytes(FileName);
			if (name.Length < 1 || name.Length > 63)
				return ResultBadName;

			byte[] type;
			byte[] creator;
			if (!Code(FileType, out type) || !Code(FileCreator, out creator))
				return ResultBadTypeOrCreator;

			byte[] data = Bytes(DataFork);
			byte[] resource = Bytes(ResourceFork);

			// The packed stream before run length coding.
			var raw = new MemoryStream();
			var header = new MemoryStream();
			header.WriteByte((byte)name.Length);
			header.Write(name, 0, name.Length);
			header.WriteByte(0);
			header.Write(type, 0, 4);
			header.Write(creator, 0, 4);
			header.WriteByte(Flag1);
			header.WriteByte(Flag2);
			WriteInt32(header, data.Length);
			WriteInt32(header, resource.Length);
			byte[] headerBytes = header.ToArray();

			raw.Write(headerBytes, 0, headerBytes.Length);
			WriteUInt16(raw, Crc16(headerBytes));
			raw.Write(data, 0, data.Length);
			WriteUInt16(raw, Crc16(data));
			raw.Write(resource, 0, resource.Length);
			WriteUInt16(raw, Crc16(resource));

			byte[] packed = RunLengthEncode(raw.ToArray());
			string text = SixBitEncode(packed);
			BinHexChars = new UByteString(Latin1.GetBytes(text), true);
			return ResultOk;
		}

		private static bool Code(string value, out byte[] code)
		{
			code = new byte[] { 0x20, 0x20, 0x20, 0x20 };
			if (string.IsNullOrEmpty(value))
				return true;
			byte[] bytes = Latin1.GetBytes(value);
			if (bytes.Length > 4)
				return false;
			Array.Copy(bytes, code, bytes.Length);
			return true;
		}

		/// <summary>
		/// Repeats of three or more bytes become byte, 0x90, count (count at most 255); a 0x90 byte
		/// itself is written as 0x90, 0x00.
		/// </summary>
		private static byte[] RunLengthEncode(byte[] input)
		{
			var output = new MemoryStream(input.Length + 16);
			int i = 0;
			while (i < input.Length)
			{
				byte b = input[i];
				int run = 1;
				while (i + run < input.Length && input[i + run] == b && run < 255)
					run++;

				if (b == RunMarker)
				{
					output.WriteByte(RunMarker);
					output.WriteByte(0);
				}
				else
				{
					output.WriteByte(b);
				}

				if (run >= 3 || (b == RunMarker && run >= 2))
				{
					output.WriteByte(RunMarker);
					output.WriteByte((byte)run);
				}
				else if (run == 2)
				{
					// Two plain bytes are as short as a repeat.
					output.WriteByte(b);
				}
				i += run;
			}
			return output.ToArray();
		}

		private static string SixBitEncode(byte[] data)
		{
			var body = new StringBuilder(data.Length * 4 / 3 + 4);
			int i = 0;
			for (; i + 2 < data.Length; i += 3)
			{
				int v = (data[i] << 16) | (data[i + 1] << 8) | data[i + 2];
				body.Append(Alphabet[(v >> 18) & 63]);
				body.Append(Alphabet[(v >> 12) & 63]);
				body.Append(Alphabet[(v >> 6) & 63]);
				body.Append(Alphabet[v & 63]);
			}
			int left = data.Length - i;
			if (left == 1)
			{
				int v = data[i] << 16;
				body.Append(Alphabet[(v >> 18) & 63]);
				body.Append(Alphabet[(v >> 12) & 63]);
			}
			else if (left == 2)
			{
				int v = (data[i] << 16) | (data[i + 1] << 8);
				body.Append(Alphabet[(v >> 18) & 63]);
				body.Append(Alphabet[(v >> 12) & 63]);
				body.Append(Alphabet[(v >> 6) & 63]);
			}

			// Lines of 64 characters; the opening ':' counts in the first line.
			var text = new StringBuilder(body.Length + body.Length / LineLength * 2 + Banner.Length + 8);
			text.Append(Banner).Append("\r\n\r\n:");
			int column = 1;
			for (int k = 0; k < body.Length; k++)
			{
				if (column == LineLength)
				{
					text.Append("\r\n");
					column = 0;
				}
				text.Append(body[k]);
				column++;
			}
			if (column == LineLength)
				text.Append("\r\n");
			text.Append(":\r\n");
			return text.ToString();
		}
		#endregion

		#region Decode
		public int Decode()
		{
			byte[] text = Bytes(BinHexChars);

			// The data starts at the first ':' after the banner (or at the first ':' when there is
			// no banner) and ends at the next ':'.
			int start = IndexOf(text, Latin1.GetBytes(Banner));
			start = start < 0 ? 0 : start + Banner.Length;
			int open = Array.IndexOf(text, (byte)':', start);
			if (open < 0)
				return ResultNoData;

			var sixBit = new List<byte>(text.Length);
			int pos = open + 1;
			bool closed = false;
			for (; pos < text.Length; pos++)
			{
				byte c = text[pos];
				if (c == (byte)':')
				{
					closed = true;
					break;
				}
				if (c == '\r' || c == '\n' || c == ' ' || c == '\t')
					continue;
				int v = Decoding[c];
				if (v < 0)
					return ResultBadCharacter;
				sixBit.Add((byte)v);
			}
			if (!closed)
				return ResultTruncated;
			if (sixBit.Count == 0)
				return ResultNoData;

			byte[] packed = SixBitDecode(sixBit);
			byte[] raw;
			if (!RunLengthDecode(packed, out raw))
				return ResultBadRunLength;

			int p = 0;
			if (raw.Length < 1)
				return ResultTruncated;
			int nameLength = raw[p];
			int headerLength = 1 + nameLength + 1 + 4 + 4 + 2 + 4 + 4;
			if (raw.Length < headerLength + 2)
				return ResultTruncated;

			byte[] headerBytes = new byte[headerLength];
			Array.Copy(raw, 0, headerBytes, 0, headerLength);
			if (ReadUInt16(raw, headerLength) != Crc16(headerBytes))
				return ResultHeaderCrc;

			p = 1;
			byte[] name = Slice(raw, p, nameLength);
			p += nameLength + 1;
			string type = Latin1.GetString(raw, p, 4).TrimEnd('\0');
			p += 4;
			string creator = Latin1.GetString(raw, p, 4).TrimEnd('\0');
			p += 4;
			byte flag1 = raw[p++];
			byte flag2 = raw[p++];
			long dataLength = ReadUInt32(raw, p);
			p += 4;
			long resourceLength = ReadUInt32(raw, p);
			p += 4 + 2;

			if (raw.Length - p < dataLength + 2)
				return ResultTruncated;
			byte[] data = Slice(raw, p, (int)dataLength);
			p += (int)dataLength;
			if (ReadUInt16(raw, p) != Crc16(data))
				return ResultDataCrc;
			p += 2;

			if (raw.Length - p < resourceLength + 2)
				return ResultTruncated;
			byte[] resource = Slice(raw, p, (int)resourceLength);
			p += (int)resourceLength;
			if (ReadUInt16(raw, p) != Crc16(resource))
				return ResultResourceCrc;

			FileName = new UByteString(name, true);
			FileType = type;
			FileCreator = creator;
			Flag1 = flag1;
			Flag2 = flag2;
			DataFork = new UByteString(data, true);
			ResourceFork = new UByteString(resource, true);
			return ResultOk;
		}

		private static byte[] SixBitDecode(List<byte> values)
		{
			var output = new MemoryStream(values.Count * 3 / 4 + 3);
			int bits = 0;
			int count = 0;
			foreach (byte v in values)
			{
				bits = (bits << 6) | v;
				count += 6;
				if (count >= 8)
				{
					count -= 8;
					output.WriteByte((byte)(bits >> count));
					bits &= (1 << count) - 1;
				}
			}
			return output.ToArray();
		}

		private static bool RunLengthDecode(byte[] input, out byte[] output)
		{
			var result = new MemoryStream(input.Length * 2);
			int last = -1;
			for (int i = 0; i < input.Length; i++)
			{
				byte b = input[i];
				if (b != RunMarker)
				{
					result.WriteByte(b);
					last = b;
					continue;
				}

				// A marker as the very last byte is the leftover of a final partial group.
				if (i + 1 >= input.Length)
					break;
				byte count = input[++i];
				if (count == 0)
				{
					result.WriteByte(RunMarker);
					last = RunMarker;
					continue;
				}
				if (last < 0)
				{
					output = null;
					return false;
				}
				for (int k = 1; k < count; k++)
					result.WriteByte((byte)last);
			}
			output = result.ToArray();
			return true;
		}

		private static int[] BuildDecoding()
		{
			var table = new int[256];
			for (int i = 0; i < table.Length; i++)
				table[i] = -1;
			for (int i = 0; i < Alphabet.Length; i++)
				table[Alphabet[i]] = i;
			return table;
		}
		#endregion

		#region Helpers
		/// <summary>
		/// CRC-16/XMODEM: polynomial 0x1021, start 0, no reflection.
		/// </summary>
		public static ushort Crc16(byte[] data)
		{
			int crc = 0;
			foreach (byte b in data)
			{
				crc ^= b << 8;
				for (int bit = 0; bit < 8; bit++)
				{
					crc = (crc & 0x8000) != 0 ? (crc << 1) ^ 0x1021 : crc << 1;
					crc &= 0xFFFF;
				}
			}
			return (ushort)crc;
		}

		private static byte[] Bytes(UByteString s)
		{
			if (s == null || s.Data == null)
				return new byte[0];
			byte[] data = s.Data;
			int length = (int)Math.Min((long)s.Length, data.Length);
			if (length == data.Length)
				return data;
			return Slice(data, 0, length);
		}

		private static byte[] Slice(byte[] data, int offset, int count)
		{
			var ret = new byte[count];
			Array.Copy(data, offset, ret, 0, count);
			return ret;
		}

		private static int IndexOf(byte[] haystack, byte[] needle)
		{
			for (int i = 0; i + needle.Length <= haystack.Length; i++)
			{
				int k = 0;
				while (k < needle.Length && haystack[i + k] == needle[k])
					k++;
				if (k == needle.Length)
					return i;
			}
			return -1;
		}

		private static void WriteInt32(Stream s, int v)
		{
			s.WriteByte((byte)(v >> 24));
			s.WriteByte((byte)(v >> 16));
			s.WriteByte((byte)(v >> 8));
			s.WriteByte((byte)v);
		}

		private static void WriteUInt16(Stream s, ushort v)
		{
			s.WriteByte((byte)(v >> 8));
			s.WriteByte((byte)v);
		}

		private static uint ReadUInt32(byte[] b, int p)
		{
			return ((uint)b[p] << 24) | ((uint)b[p + 1] << 16) | ((uint)b[p + 2] << 8) | b[p + 3];
		}

		private static ushort ReadUInt16(byte[] b, int p)
		{
			return (ushort)((b[p] << 8) | b[p + 1]);
		}
		#endregion
	}
}
