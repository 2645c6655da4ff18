using System;
using System.IO;
using System.Text;

namespace Sputnik.BSNParser.Grammar {
	/// <summary>
	/// Reads the record structure of a compiled grammar file: a UTF-16 header string followed by
	/// records, each a 'M' byte, an entry count and that many typed entries.
	/// </summary>
	internal sealed class CgtReader {
		/// <summary>
		/// Marks the start of a record ("multi-type" record, the only kind the format has).
		/// </summary>
		internal const Byte RecordMarker = (Byte)'M';

		private readonly BinaryReader reader;
		private Int32 entriesLeft;

		public CgtReader(Stream stream) {
			reader = new BinaryReader(stream, Encoding.Unicode);
		}

		public Int32 EntriesLeft => entriesLeft;

		public String ReadHeader() {
			return ReadRawString();
		}

		/// <summary>
		/// Moves to the next record. Returns false at the end of the data.
		/// </summary>
		public Boolean NextRecord() {
			// Entries of the previous record that the caller did not read are skipped.
			while (entriesLeft > 0) {
				ReadEntry();
			}
			Int32 marker = reader.BaseStream.CanSeek && reader.BaseStream.Position >= reader.BaseStream.Length ? -1 : ReadRawByteOrEnd();
			if (marker < 0) {
				return false;
			}
			if (marker != RecordMarker) {
				throw new InvalidDataException("Record marker expected but found byte " + marker + ".");
			}
			entriesLeft = reader.ReadUInt16();
			return true;
		}

		private Int32 ReadRawByteOrEnd() {
			try {
				return reader.ReadByte();
			} catch (EndOfStreamException) {
				return -1;
			}
		}

		private CgtEntryType ReadEntryType() {
			if (entriesLeft <= 0) {
				throw new InvalidDataException("Record has fewer entries than expected.");
			}
			entriesLeft--;
			return (CgtEntryType)reader.ReadByte();
		}

		private void Expect(CgtEntryType expected, CgtEntryType found) {
			if (expected != found) {
				throw new InvalidDataException("Entry of type '" + (Char)expected + "' expected but found '" + (Char)found + "'.");
			}
		}

		/// <summary>
		/// Reads any entry and returns its value (null for an empty entry).
		/// </summary>
		public Object ReadEntry() {
			CgtEntryType type = ReadEntryType();
			switch (type) {
				case CgtEntryType.Empty:
					return null;
				case CgtEntryType.Byte:
					return reader.ReadByte();
				case CgtEntryType.Boolean:
					return reader.ReadByte() != 0;
				case CgtEntryType.Integer:
					return (Int32)reader.ReadUInt16();
				case CgtEntryType.String:
					return ReadRawString();
				default:
					throw new InvalidDataException("Unknown entry type " + (Int32)type + ".");
			}
		}

		public Byte ReadByteEntry() {
			Expect(CgtEntryType.Byte, ReadEntryType());
			return reader.ReadByte();
		}

		public Boolean ReadBooleanEntry() {
			Expect(CgtEntryType.Boolean, ReadEntryType());
			return reader.ReadByte() != 0;
		}

		public Int32 ReadIntegerEntry() {
			Expect(CgtEntryType.Integer, ReadEntryType());
			return reader.ReadUInt16();
		}

		public String ReadStringEntry() {
			Expect(CgtEntryType.String, ReadEntryType());
			return ReadRawString();
		}

		public void ReadEmptyEntry() {
			Expect(CgtEntryType.Empty, ReadEntryType());
		}

		private String ReadRawString() {
			StringBuilder sb = new StringBuilder();
			while (true) {
				Char ch = (Char)reader.ReadUInt16();
				if (ch == '\0') {
					return sb.ToString();
				}
				sb.Append(ch);
			}
		}
	}
}
