using System;
using Sputnik.LBinary;
using Sputnik.LEnums;
using Sputnik.LInterfaces;
using Sputnik.LUtils;

namespace Sputnik.LEngine
{
	/// <summary>
	/// Facts about a value (type names, size, bounds) and its text dumps.
	/// </summary>
	public partial class USv
	{
		/// <summary>
		/// The name of a value kind as scripts see it, e.g. 4 gives "Int64" and 12 "Array"; a
		/// number that is no kind gives "Unknown".
		/// </summary>
		public static string SvTypeToString(byte type)
		{
			return Enum.IsDefined(typeof(USvType), type) ? ((USvType)type).ToString() : "Unknown";
		}

		/// <summary>
		/// The kind named by a type name, ignoring case. Besides the kind names ("Int64",
		/// "String" ...) the usual short names are understood: signed integer names ("int",
		/// "long", "int32" ...) give Int64, unsigned ones ("uint", "byte" ...) UInt64, "single"
		/// Float, "ptr" IntPtr, "uptr" UIntPtr, "bin" Binary. An unknown name gives None.
		/// </summary>
		public static USvType StringToSvType(string name)
		{
			if (string.IsNullOrEmpty(name))
			{
				return USvType.None;
			}
			switch (name.Trim().ToLowerInvariant())
			{
				case "error": return USvType.Error;
				case "null": return USvType.Null;
				case "bool":
				case "boolean": return USvType.Bool;
				case "char": return USvType.Char;
				case "sbyte":
				case "int8":
				case "short":
				case "int16":
				case "int":
				case "int32":
				case "integer":
				case "long":
				case "int64": return USvType.Int64;
				case "byte":
				case "uint8":
				case "ushort":
				case "uint16":
				case "uint":
				case "uint32":
				case "ulong":
				case "uint64": return USvType.UInt64;
				case "float":
				case "single": return USvType.Float;
				case "double": return USvType.Double;
				case "string":
				case "str": return USvType.String;
				case "ptr":
				case "intptr": return USvType.IntPtr;
				case "uptr":
				case "uintptr": return USvType.UIntPtr;
				case "bin":
				case "binary": return USvType.Binary;
				case "array": return USvType.Array;
				case "object": return USvType.Object;
				case "undefined": return USvType.Undefined;
				default: return USvType.None;
			}
		}

		/// <summary>
		/// A printed form of the value with newLine as line break: the readable print form
		/// (USvPrinter.Print), or with detailed the typed dump (USvPrinter.Dump), which shows the
		/// kind of every value and quotes strings. Binary bytes appear in hex in both.
		/// </summary>
		public string VarDump(bool detailed, string newLine)
		{
			using (var printer = new USvPrinter(newLine ?? "\n"))
			{
				return detailed ? printer.Dump(this) : printer.Print(this);
			}
		}

		/// <summary>
		/// The characters of the value (see USvUtils.ToChars): a char, the characters of a string,
		/// those of every element of an array.
		/// </summary>
		public char[] ToChars()
		{
			return USvUtils.ToChars(this);
		}

		/// <summary>
		/// The size of the value: entries of an array, characters of a string, bytes of binary
		/// data, the count of a countable object (IUCountable); 0 for Null and an empty object,
		/// 1 for any other single value.
		/// </summary>
		public long Count()
		{
			if (IsDisposed)
			{
				return 0;
			}
			switch (Type)
			{
				case USvType.Null:
				case USvType.Error:
				case USvType.Undefined:
				case USvType.None:
					return 0;
				case USvType.Array:
					return GetArray().Count;
				case USvType.String:
					return ((string)Data).Length;
				case USvType.Binary:
					return ToBinary().ToByteArray().Length;
				case USvType.Object:
				{
					var held = GetObject().Object();
					if (held == null)
					{
						return 0;
					}
					var countable = held as IUCountable;
					if (countable != null && countable.IsCountable())
					{
						return countable.Count();
					}
					return 1;
				}
				default:
					return 1;
			}
		}

		/// <summary>
		/// The lowest index: the array's BottomLevel, 0 for text and binary data, the object's own
		/// answer when it has bounds (IUBounds), otherwise 0.
		/// </summary>
		public long LBound()
		{
			if (IsDisposed)
			{
				return 0;
			}
			switch (Type)
			{
				case USvType.Array:
					return GetArray().BottomLevel;
				case USvType.Object:
				{
					var bounds = GetObject<IUBounds>();
					return bounds != null && bounds.HasLBound() ? bounds.LBound() : 0;
				}
				default:
					return 0;
			}
		}

		/// <summary>
		/// The highest index: TopLevel - 1 of an array, length - 1 of text and binary data (so -1
		/// when empty), the object's own answer when it has bounds (IUBounds), -1 for Null and 0
		/// for any other single value.
		/// </summary>
		public long UBound()
		{
			if (IsDisposed)
			{
				return -1;
			}
			switch (Type)
			{
				case USvType.Array:
					return GetArray().TopLevel - 1;
				case USvType.String:
				case USvType.Binary:
					return Count() - 1;
				case USvType.Object:
				{
					var bounds = GetObject<IUBounds>();
					return bounds != null && bounds.HasUBound() ? bounds.UBound() : 0;
				}
				case USvType.Null:
				case USvType.Error:
				case USvType.Undefined:
				case USvType.None:
					return -1;
				default:
					return 0;
			}
		}

		/// <summary>
		/// The byte form (USerializerOctets) without a stack; objects that serialize themselves get
		/// none.
		/// </summary>
		public UOctets SerializeOctets()
		{
			return SerializeOctets((UStack)null);
		}

		public static USv UnserializeOctets(UOctets serialization)
		{
			return UnserializeOctets(serialization, null);
		}
	}
}
