using System;
using System.Collections.Generic;
using System.Globalization;
using System.Text;
using Sputnik.LBinary;
using Sputnik.LEnums;
using Sputnik.LInterfaces;

namespace Sputnik.LEngine
{
	/// <summary>
	/// Converts a value to a text form and back (serialize/unserialize in scripts). Each value is a
	/// one-letter tag and its payload:
	/// <code>
	/// N;                         Null (also Error, Undefined, None)
	/// b:1;                       Bool
	/// c:65;                      Char, as its code
	/// i:-5;  u:5;                Int64, UInt64
	/// f:1.5; d:1.5;              Float, Double (round-trip text)
	/// p:16;  P:16;               IntPtr, UIntPtr
	/// s:3:"abc";                 String; the length counts characters
	/// x:65001:4:"0AFF";          Binary: code page (-1 for none), then the bytes as hex digits
	/// a:2:0:2:{i:0;s:1:"a";s:1:"k";b:1;}   Array: count, BottomLevel, TopLevel, then key/value
	///                            pairs; integer keys as i:, other keys as s:
	/// o:4:"name":3:"txt";        Object that serializes itself (IUObjSerializable), by its
	///                            registered name and its own text
	/// </code>
	/// Objects that cannot serialize themselves, and disposed ones, are written as N;. Names are
	/// looked up in the registry filled through RegisterObjSerializable, then in the one of
	/// USerializerOctets.
	/// </summary>
	public class USerializer : IUDisposable
	{
		/// <summary>
		/// Names written into the text for objects, and the types ReadObject creates for them.
		/// Shared by all instances.
		/// </summary>
		private static readonly Dictionary<string, Type> ObjectSerializers = new Dictionary<string, Type>();

		private static readonly object ObjectSerializersLock = new object();

		private readonly UStack _stack;
		private StringBuilder _out;
		private string _text;
		private int _pos;

		public USerializer(UStack stack)
		{
			_stack = stack;
			IsDisposed = false;
		}

		public bool IsDisposed { get; set; }

		/// <summary>
		/// Makes objects of type readable under name; a name registered again gets the new type.
		/// The type needs a public parameterless constructor and must implement
		/// IUObjSerializable.
		/// </summary>
		public static void RegisterObjSerializable(string name, Type type)
		{
			lock (ObjectSerializersLock)
			{
				ObjectSerializers[name] = type;
			}
		}

		/// <summary>
		/// The type registered under name here, or else the one registered with
		/// USerializerOctets, or null.
		/// </summary>
		public static Type GetObjSerializableType(string name)
		{
			lock (ObjectSerializersLock)
			{
				if (name != null && ObjectSerializers.TryGetValue(name, out var type))
				{
					return type;
				}
			}
			return USerializerOctets.GetObjSerializableType(name);
		}

		public void Dispose()
		{
			if (IsDisposed)
			{
				return;
			}
			IsDisposed = true;
			_out = null;
			_text = null;
		}

		#region Writing

		/// <summary>
		/// The text form of a value; null gives "N;".
		/// </summary>
		public string Serialize(USv value)
		{
			_out = new StringBuilder();
			Write(value);
			var result = _out.ToString();
			_out = null;
			return result;
		}

		private void Write(USv value)
		{
			if (value is null || value.IsDisposed)
			{
				_out.Append("N;");
				return;
			}
			switch (value.Type)
			{
				case USvType.Bool:
					_out.Append("b:").Append(value.ToBool() ? '1' : '0').Append(';');
					return;
				case USvType.Char:
					_out.Append("c:").Append(((int)value.ToChar()).ToString(CultureInfo.InvariantCulture)).Append(';');
					return;
				case USvType.Int64:
					_out.Append("i:").Append(value.ToInt64().ToString(CultureInfo.InvariantCulture)).Append(';');
					return;
				case USvType.UInt64:
					_out.Append("u:").Append(value.ToUInt64().ToString(CultureInfo.InvariantCulture)).Append(';');
					return;
				case USvType.Float:
					_out.Append("f:").Append(value.ToFloat().ToString("R", CultureInfo.InvariantCulture)).Append(';');
					return;
				case USvType.Double:
					_out.Append("d:").Append(value.ToDouble().ToString("R", CultureInfo.InvariantCulture)).Append(';');
					return;
				case USvType.IntPtr:
					_out.Append("p:").Append(value.ToIntPtr().ToInt64().ToString(CultureInfo.InvariantCulture)).Append(';');
					return;
				case USvType.UIntPtr:
					_out.Append("P:").Append(value.ToUIntPtr().ToUInt64().ToString(CultureInfo.InvariantCulture)).Append(';');
					return;
				case USvType.String:
					WriteString('s', value.ToString());
					_out.Append(';');
					return;
				case USvType.Binary:
					WriteBinary(value.ToBinary());
					return;
				case USvType.Array:
					WriteArray(value.GetArray());
					return;
				case USvType.Object:
					WriteObject(value.GetObject());
					return;
				default:
					_out.Append("N;");
					return;
			}
		}

		/// <summary>
		/// Writes tag:length:"text" without the closing ';'.
		/// </summary>
		private void WriteString(char tag, string text)
		{
			text = text ?? "";
			_out.Append(tag).Append(':').Append(text.Length.ToString(CultureInfo.InvariantCulture)).Append(":\"").Append(text).Append('"');
		}

		private void WriteBinary(UByteString binary)
		{
			var data = binary.Data ?? new byte[0];
			var codePage = binary.TextEncoding?.CodePage ?? -1;
			_out.Append("x:").Append(codePage.ToString(CultureInfo.InvariantCulture)).Append(':')
				.Append((data.Length * 2).ToString(CultureInfo.InvariantCulture)).Append(":\"");
			foreach (var b in data)
			{
				_out.Append(b.ToString("X2", CultureInfo.InvariantCulture));
			}
			_out.Append("\";");
		}

		private void WriteArray(UAv array)
		{
			var pairs = array.GetHash();
			_out.Append("a:").Append(array.Count.ToString(CultureInfo.InvariantCulture)).Append(':')
				.Append(array.BottomLevel.ToString(CultureInfo.InvariantCulture)).Append(':')
				.Append(array.TopLevel.ToString(CultureInfo.InvariantCulture)).Append(":{");
			foreach (var pair in pairs)
			{
				if (long.TryParse(pair.Key, NumberStyles.AllowLeadingSign, CultureInfo.InvariantCulture, out var n) &&
				    n.ToString(CultureInfo.InvariantCulture) == pair.Key)
				{
					_out.Append("i:").Append(pair.Key).Append(';');
				}
				else
				{
					WriteString('s', pair.Key);
					_out.Append(';');
				}
				Write(pair.Value);
			}
			_out.Append('}');
		}

		private void WriteObject(UOv holder)
		{
			var obj = holder == null || holder.IsDisposed ? null : holder.Object();
			if (!(obj is IUObjSerializable serializable))
			{
				_out.Append("N;");
				return;
			}
			// A class gets the chance to prepare its state before its text is taken.
			(obj as IUClass)?.ClassSleep(_stack);
			WriteString('o', serializable.SerializableNameObj());
			_out.Append(':');
			var text = serializable.SerializeObj(_stack) ?? "";
			_out.Append(text.Length.ToString(CultureInfo.InvariantCulture)).Append(":\"").Append(text).Append("\";");
		}

		#endregion

		#region Reading

		/// <summary>
		/// The value written in the text. Text that is not in the form above, or is cut short,
		/// gives a Null value; text after the first complete value is ignored.
		/// </summary>
		public USv Unserialize(string serialization)
		{
			_text = serialization ?? "";
			_pos = 0;
			try
			{
				return Read() ?? new USv();
			}
			catch (FormatException)
			{
				return new USv();
			}
			catch (OverflowException)
			{
				return new USv();
			}
			finally
			{
				_text = null;
			}
		}

		private USv Read()
		{
			var tag = Next();
			if (tag == 'N')
			{
				Expect(';');
				return new USv();
			}
			Expect(':');
			switch (tag)
			{
				case 'b':
					return new USv(ReadNumber(';') != "0");
				case 'c':
					return new USv((char)int.Parse(ReadNumber(';'), CultureInfo.InvariantCulture));
				case 'i':
					return new USv(long.Parse(ReadNumber(';'), NumberStyles.AllowLeadingSign, CultureInfo.InvariantCulture));
				case 'u':
					return new USv(ulong.Parse(ReadNumber(';'), CultureInfo.InvariantCulture));
				case 'f':
					return new USv(float.Parse(ReadNumber(';'), NumberStyles.Float, CultureInfo.InvariantCulture));
				case 'd':
					return new USv(double.Parse(ReadNumber(';'), NumberStyles.Float, CultureInfo.InvariantCulture));
				case 'p':
					return new USv(new IntPtr(long.Parse(ReadNumber(';'), NumberStyles.AllowLeadingSign, CultureInfo.InvariantCulture)));
				case 'P':
					return new USv(new UIntPtr(ulong.Parse(ReadNumber(';'), CultureInfo.InvariantCulture)));
				case 's':
				{
					var text = ReadQuoted();
					Expect(';');
					return new USv(text);
				}
				case 'x':
					return ReadBinary();
				case 'a':
					return new USv(ReadArray());
				case 'o':
					return ReadObject();
				default:
					throw new FormatException("Unknown tag '" + tag + "'");
			}
		}

		private char Next()
		{
			if (_pos >= _text.Length)
			{
				throw new FormatException("Unexpected end of text");
			}
			return _text[_pos++];
		}

		private void Expect(char c)
		{
			if (Next() != c)
			{
				throw new FormatException("Expected '" + c + "'");
			}
		}

		/// <summary>
		/// Reads up to the end character and steps past it.
		/// </summary>
		private string ReadNumber(char end)
		{
			var stop = _text.IndexOf(end, _pos);
			if (stop < 0)
			{
				throw new FormatException("Expected '" + end + "'");
			}
			var number = _text.Substring(_pos, stop - _pos);
			_pos = stop + 1;
			return number;
		}

		/// <summary>
		/// Reads length:"text" (the quotes included) and returns the text.
		/// </summary>
		private string ReadQuoted()
		{
			var length = int.Parse(ReadNumber(':'), CultureInfo.InvariantCulture);
			Expect('"');
			if (length < 0 || _pos + length > _text.Length)
			{
				throw new FormatException("String runs past the end");
			}
			var text = _text.Substring(_pos, length);
			_pos += length;
			Expect('"');
			return text;
		}

		private USv ReadBinary()
		{
			var codePage = int.Parse(ReadNumber(':'), NumberStyles.AllowLeadingSign, CultureInfo.InvariantCulture);
			var hex = ReadQuoted();
			Expect(';');
			if (hex.Length % 2 != 0)
			{
				throw new FormatException("Odd number of hex digits");
			}
			var data = new byte[hex.Length / 2];
			for (var i = 0; i < data.Length; i++)
			{
				data[i] = byte.Parse(hex.Substring(i * 2, 2), NumberStyles.AllowHexSpecifier, CultureInfo.InvariantCulture);
			}
			var binary = new UByteString(data, true);
			if (codePage >= 0)
			{
				try
				{
					binary.TextEncoding = Encoding.GetEncoding(codePage);
				}
				catch (Exception)
				{
					// A code page this runtime does not know leaves the bytes without an encoding.
					binary.TextEncoding = null;
				}
			}
			return new USv(binary);
		}

		private UAv ReadArray()
		{
			var count = int.Parse(ReadNumber(':'), CultureInfo.InvariantCulture);
			var bottom = long.Parse(ReadNumber(':'), NumberStyles.AllowLeadingSign, CultureInfo.InvariantCulture);
			var top = long.Parse(ReadNumber(':'), NumberStyles.AllowLeadingSign, CultureInfo.InvariantCulture);
			Expect('{');
			var array = new UAv();
			for (var i = 0; i < count; i++)
			{
				string key;
				var keyTag = Next();
				Expect(':');
				if (keyTag == 'i')
				{
					key = long.Parse(ReadNumber(';'), NumberStyles.AllowLeadingSign, CultureInfo.InvariantCulture)
						.ToString(CultureInfo.InvariantCulture);
				}
				else if (keyTag == 's')
				{
					key = ReadQuoted();
					Expect(';');
				}
				else
				{
					throw new FormatException("Bad array key");
				}
				array.Set(key, Read());
			}
			Expect('}');
			// The saved levels replace whatever the Set calls above worked out.
			array.SetBottomLevel = bottom;
			array.SetTopLevel = top;
			return array;
		}

		private USv ReadObject()
		{
			var name = ReadQuoted();
			Expect(':');
			var text = ReadQuoted();
			Expect(';');
			var type = name.Length == 0 ? null : GetObjSerializableType(name);
			if (type == null)
			{
				// An unknown name gives a holder that is already disposed, so it reads as Null and
				// is written back as N;.
				var lost = new UOv((object)null);
				lost.Dispose();
				return new USv(lost);
			}
			var obj = (IUObjSerializable)Activator.CreateInstance(type);
			obj.UnserializeObj(text, _stack);
			(obj as IUClass)?.ClassWakeUp(_stack);
			return new USv(new UOv(obj));
		}

		#endregion
	}
}
