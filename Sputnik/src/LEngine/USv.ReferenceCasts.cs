/*
 * Converts a USv into a string, a UByteString, a raw byte array or a UAv array through implicit
 * operators. Each operator treats a null reference or a null variable as empty, then switches on
 * Type. The byte[] operator reuses the UByteString conversion, and the Array cases of the other
 * operators reach into the elements. Objects are asked through IUCastable before any fallback is
 * used.
 */
#region

	using System;
	using System.Collections.Generic;
	using System.Globalization;
	using System.Linq;
	using Sputnik.LEnums;
	using Sputnik.LInterfaces;
	using Sputnik.LBinary;
	using Sputnik.LUtils;

#endregion

namespace Sputnik.LEngine {
	/// <summary>
	///   This is our smart variable class which is used to store
	///   all sorts of internal data type variables within Sputnik.
	/// </summary>
	public partial class USv : IUDisposable {
		/// <summary>
		///   Returns the string representation of this variable.
		/// </summary>
		/// <returns>A string representation of the variable.</returns>
		public static implicit operator string(USv x) {
			if (x == null || x.IsNull()) {
				return "";
			}

			switch (x.Type) {
				case USvType.Bool:
					// Lowercase literals are written out because bool.ToString would give "True"
					// or "False".
					return !(bool) x.Data ? "false" : "true";
				case USvType.Char:
					// Invariant culture keeps numbers the same in every locale, so 1.5 becomes
					// "1.5" and not "1,5".
					return ((char) x.Data).ToString(CultureInfo.InvariantCulture);
				case USvType.Int64:
					return ((long) x.Data).ToString(CultureInfo.InvariantCulture);
				case USvType.UInt64:
					return ((ulong) x.Data).ToString(CultureInfo.InvariantCulture);
				case USvType.IntPtr:
					// Pointers are widened to 64 bits before formatting, so the text does not
					// depend on the process bitness.
					return ((IntPtr) x.Data).ToInt64().ToString(CultureInfo.InvariantCulture);
				case USvType.UIntPtr:
					return ((UIntPtr) x.Data).ToUInt64().ToString(CultureInfo.InvariantCulture);
				case USvType.Float:
					return ((float) x.Data).ToString(CultureInfo.InvariantCulture);
				case USvType.Double:
					return ((double) x.Data).ToString(CultureInfo.InvariantCulture);
				case USvType.String:
					return (string) x.Data;
				case USvType.Binary:
					return x.ToBinary().ToString();
				case USvType.Array: {
					var array = x.GetArray();
					// Only a summary is produced and elements are not visited; three elements with
					// levels 0 and 2 give "{Array;Elements:3,Bottom:0,Top:2}".
					return "{Array;Elements:" + array.Count + ",Bottom:" + array.BottomLevel + ",Top:" + array.TopLevel +
					       "}";
				}
				case USvType.Object: {
					var o     = x.GetObject();
					var data  = o.Object();
					if (data == null) {
						return "";
					}
					// A variable that refers to another USv shows only its reference depth, so a
					// chain of references is never expanded into its target's text.
					if (data is USv) {
						return "{Ref;Depth=" + x.GetRefDepth() + "}";
					}
					// The checks run in order: a string cast, then a function name, then ToString.
					// An object that is both castable and a function is printed through its cast.
					if (data is IUCastable castable) {
						if (castable.IsCastable(UCastType.String)) {
							return (string) castable.CastTo(UCastType.String);
						}
					}
					if (data is IUFunction function) {
						var funcName = function.FunctionName;
						if (string.IsNullOrEmpty(funcName)) {
							return "{FuncRef}";
						}
						return "{FuncRef;Name=" + funcName + "}";
					}
					var refText = data.ToString();
					// When ToString gives null or empty, only the runtime type name is shown.
					if (string.IsNullOrEmpty(refText)) {
						return "{Object;" + data.GetType().Name + "}";
					}
					return "{Object;" + data.GetType().Name + ";Value=" + refText + "}";
				}
				default:
					return "";
			}
		}

		/// <summary>
		///   Returns a byte array containing binary data, uninterpreted,
		///   of the variable.
		/// </summary>
		/// <returns>The binary data of this variable.</returns>
		public static implicit operator UByteString(USv x) {
			if (x == null || x.IsNull()) {
				return new UByteString();
			}

			switch (x.Type) {
				case USvType.Bool:
					// Each scalar is packed with its own format code; IntPtr shares the Int64 code
					// and UIntPtr shares the UInt64 code.
					return new UByteString(UBitConverter.PackSingle("C", (bool) x ? (byte) 1 : (byte) 0), true);
				case USvType.Char:
					return new UByteString(UBitConverter.PackSingle("C", x), true);
				case USvType.Int64:
					return new UByteString(UBitConverter.PackSingle("q", x), true);
				case USvType.UInt64:
					return new UByteString(UBitConverter.PackSingle("Q", x), true);
				case USvType.IntPtr:
					return new UByteString(UBitConverter.PackSingle("q", x), true);
				case USvType.UIntPtr:
					return new UByteString(UBitConverter.PackSingle("Q", x), true);
				case USvType.Float:
					return new UByteString(UBitConverter.PackSingle("f", x), true);
				case USvType.Double:
					return new UByteString(UBitConverter.PackSingle("d", x), true);
				case USvType.String: {
					var str = (string) x.Data;
					// A null or empty string gives an empty byte string instead of being passed to
					// StringToBin.
					if (!string.IsNullOrEmpty(str)) {
						return new UByteString(UBinaryUtils.StringToBin(str), true);
					}
					return new UByteString();
				}
				case USvType.Binary: {
					// A Binary variable whose Data is not actually a UByteString falls back to an
					// empty result.
					if (!(x.Data is UByteString data)) {
						return new UByteString();
					}
					return data;
				}
				case USvType.Array: {
					var arr     = x.GetArray();
					// Every element from GetHashRecursive is turned into binary and joined in
					// enumeration order; elements of 8 and 3 bytes give an 11-byte result.
					var records = new List<UByteString>(arr.GetHashRecursive().Select(c => c.Value.ToBinary()));
					var length  = records.Aggregate(0L, (current, c) => current + c.Length);
					var temp    = new byte[length];
					var i       = 0L;
					foreach (var bin in records.SelectMany(c => c.Data)) {
						temp[i] = bin;
						i++;
					}
					return new UByteString(temp, true);
				}
				case USvType.Object: {
					var o     = x.GetObject();
					var data  = o.Object();
					if (data == null) {
						return new UByteString();
					}
					// Objects that cannot cast to Binary give empty bytes, not their ToString
					// text.
					if (!(data is IUCastable castable) || !castable.IsCastable(UCastType.Binary)) {
						return new UByteString();
					}
					var ubs = (UByteString) castable.CastTo(UCastType.Binary);
					return ubs;
				}
				default:
					return new UByteString();
			}
		}

		/// <summary>
		///   Returns a raw byte array of this variable's byte string contents.
		/// </summary>
		/// <returns>The raw bytes of this variable.</returns>
		public static implicit operator byte[](USv x) {
			if (x == null || x.IsNull()) {
				// The shared EmptyArray is returned here instead of a new array.
				return UBinaryUtils.EmptyArray;
			}
			return ((UByteString) x).Data;
		}

		/// <summary>
		///   Returns an array representation of this variable.
		/// </summary>
		/// <returns>The array value of this variable.</returns>
		public static implicit operator UAv(USv x) {
			if (x == null || x.IsNull()) {
				return new UAv();
			}

			// An array value is already array-castable: its own array is returned, like binary data.
			if (x.Type == USvType.Array) {
				return x.GetArray();
			}

			if (x.Type == USvType.Object) {
				var o     = x.GetObject();
				var data  = o.Object();
				if (data == null) {
					return new UAv();
				}
				if (data is IUCastable castable) {
					if (castable.IsCastable(UCastType.Array)) {
						return (UAv) castable.CastTo(UCastType.Array);
					}
				}
			}
			// Scalars, and objects with no array cast, become a one-element array that holds
			// x.Clone() rather than x itself.
			var array = new UAv();
			array.Push(x.Clone());
			return array;
		}
	}
}
