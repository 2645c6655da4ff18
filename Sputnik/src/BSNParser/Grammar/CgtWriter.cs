using System;
using System.IO;

namespace Sputnik.BSNParser.Grammar {
	/// <summary>
	/// Writes the record structure that CgtReader reads: the header string, then records made of
	/// typed entries. Integers are unsigned 16 bit, strings UTF-16 with a terminating zero.
	/// </summary>
	internal sealed class CgtWriter {
		private readonly BinaryWriter writer;
		private Int32 entriesLeft;

		public CgtWriter(Stream stream) {
			writer = new BinaryWriter(stream);
		}

		public void WriteHeader(String header) {
			WriteRawString(header);
		}

		/// <summary>
		/// Starts a record of entryCount entries; the first entry is the record type byte.
		/// </summary>
		public void BeginRecord(CgtRecordType type, Int32 entryCount) {
			if (entriesLeft != 0) {
				throw new InvalidOperationException("The previous record is missing " + entriesLeft + " entries.");
			}
			if (entryCount < 1 || entryCount > UInt16.MaxValue) {
				throw new InvalidOperationException("A record holds 1 to 65535 entries.");
			}
			writer.Write(CgtReader.RecordMarker);
			writer.Write((UInt16)entryCount);
			entriesLeft = entryCount;
			WriteByte((Byte)type);
		}

		private void WriteType(CgtEntryType type) {
			if (entriesLeft <= 0) {
				throw new InvalidOperationException("More entries written than the record declared.");
			}
			entriesLeft--;
			writer.Write((Byte)type);
		}

		public void WriteByte(Byte value) {
			WriteType(CgtEntryType.Byte);
			writer.Write(value);
		}

		public void WriteBoolean(Boolean value) {
			WriteType(CgtEntryType.Boolean);
			writer.Write((Byte)(value ? 1 : 0));
		}

		public void WriteInteger(Int32 value) {
			if (value < 0 || value > UInt16.MaxValue) {
				throw new InvalidOperationException("Value " + value + " does not fit a table integer.");
			}
			WriteType(CgtEntryType.Integer);
			writer.Write((UInt16)value);
		}

		public void WriteString(String value) {
			WriteType(CgtEntryType.String);
			WriteRawString(value ?? String.Empty);
		}

		public void WriteEmpty() {
			WriteType(CgtEntryType.Empty);
		}

		public void Flush() {
			if (entriesLeft != 0) {
				throw new InvalidOperationException("The last record is missing " + entriesLeft + " entries.");
			}
			writer.Flush();
		}

		private void WriteRawString(String value) {
			foreach (Char ch in value) {
				if (ch == '\0') {
					throw new InvalidOperationException("Table strings cannot hold a zero character.");
				}
				writer.Write((UInt16)ch);
			}
			writer.Write((UInt16)0);
		}
	}
}
