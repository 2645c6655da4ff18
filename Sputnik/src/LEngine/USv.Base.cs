using System;
using System.Collections.Generic;
using Sputnik.LBinary;
using Sputnik.LEnums;
using Sputnik.LInterfaces;
using Sputnik.LUtils;

namespace Sputnik.LEngine
{
	/// <summary>
	/// Storage of a script value. Data holds, by Type: bool, char, long (Int64), ulong (UInt64),
	/// float, double, IntPtr, UIntPtr, string, UByteString (Binary), UAv (Array) or UOv (Object);
	/// Null holds nothing. Strings and numbers are immutable, so copies share them freely. Arrays,
	/// byte strings and object holders are shared by reference when they are handed in (the UAv,
	/// UByteString and UOv constructors and SetValue calls keep the instance given), and copied only
	/// by Clone, SetValueSv and the USv copy constructor: an array is then copied deeply, a byte
	/// string byte for byte, and an object holder points at the same object.
	/// </summary>
	public partial class USv
	{
		/// <summary>
		/// The stored payload; its meaning depends on Type (see the class summary).
		/// </summary>
		public object Data { get; set; }

		/// <summary>
		/// A disposed value reads as Null everywhere and is revived (as Null) by the operators or by
		/// any SetValue call.
		/// </summary>
		public bool IsDisposed { get; set; }

		#region Constructors

		/// <summary>
		/// An empty (Null) value. RawType stays None until a real kind is stored.
		/// </summary>
		public USv()
		{
			Data = null;
			Type = USvType.Null;
			IsDisposed = false;
		}

		public USv(bool value) { SetValueBool(value); }

		public USv(char value) { SetValueChar(value); }

		// Signed widths are stored as Int64, unsigned widths as UInt64.
		public USv(sbyte value) { SetValueInt64(value); }

		public USv(short value) { SetValueInt64(value); }

		public USv(int value) { SetValueInt64(value); }

		public USv(long value) { SetValueInt64(value); }

		public USv(byte value) { SetValueUInt64(value); }

		public USv(ushort value) { SetValueUInt64(value); }

		public USv(uint value) { SetValueUInt64(value); }

		public USv(ulong value) { SetValueUInt64(value); }

		public USv(float value) { SetValueFloat(value); }

		public USv(double value) { SetValueDouble(value); }

		public USv(IntPtr value) { SetValueIntPtr(value); }

		public USv(UIntPtr value) { SetValueUIntPtr(value); }

		/// <summary>
		/// A string value; null becomes the empty string.
		/// </summary>
		public USv(string value) { SetValueString(value); }

		/// <summary>
		/// A string value taken as it is (addAsRef) or as a copy. Strings cannot change, so both
		/// store the same text.
		/// </summary>
		public USv(string value, bool addAsRef)
		{
			if (addAsRef)
				SetValueStringRef(value);
			else
				SetValueString(value);
		}

		/// <summary>
		/// A string made by formatting args into a Sputnik format string, e.g. ("{X=%lld}", 5)
		/// gives "{X=5}".
		/// </summary>
		public USv(string format, params object[] args)
		{
			SetValueString(args == null || args.Length == 0 ? format : UStringUtils.Sprintf(format, args));
		}

		/// <summary>
		/// A binary value holding a copy of the bytes; null gives an empty binary.
		/// </summary>
		public USv(byte[] value) { SetValueBinary(value); }

		/// <summary>
		/// A binary value sharing the byte string given.
		/// </summary>
		public USv(UByteString value) { SetValueBinary(value); }

		/// <summary>
		/// An array value sharing the array given.
		/// </summary>
		public USv(UAv value) { SetValueArray(value); }

		/// <summary>
		/// An object value using the holder given.
		/// </summary>
		public USv(UOv value) { SetValueObject(value); }

		/// <summary>
		/// A copy of another value: arrays are copied deeply, so later changes to either side do
		/// not reach the other.
		/// </summary>
		public USv(USv value) { SetValueSv(value); }

		/// <summary>
		/// A value converted from a host object by FromObject; for example an int becomes Int64, a
		/// string[] becomes an array, and an unknown object becomes its ToString text.
		/// </summary>
		public USv(object value)
		{
			Type = USvType.Null;
			FromObject(value);
		}

		/// <summary>
		/// A value of the given kind holding data as it is. Data that does not fit the kind is
		/// corrected: an Array without a UAv gets an empty array, an Object without a UOv gets its
		/// data wrapped.
		/// </summary>
		public USv(USvType type, object data)
		{
			switch (type)
			{
				case USvType.Array:
					if (!(data is UAv)) data = new UAv();
					break;
				case USvType.Object:
					if (!(data is UOv)) data = new UOv(data);
					break;
				case USvType.Binary:
					if (!(data is UByteString)) data = new UByteString();
					break;
				case USvType.String:
					if (!(data is string)) data = data == null ? "" : data.ToString();
					break;
			}
			Store(type, data);
		}

		#endregion

		#region SetValue

		/// <summary>
		/// Every SetValue call ends here: it records the kind in both Type and RawType and revives a
		/// disposed value.
		/// </summary>
		private void Store(USvType type, object data)
		{
			Data = data;
			Type = type;
			RawType = type;
			IsDisposed = false;
		}

		public void SetValueNull()
		{
			Store(USvType.Null, null);
		}

		public void SetValueBool(bool value)
		{
			Store(USvType.Bool, value);
		}

		public void SetValueChar(char value)
		{
			Store(USvType.Char, value);
		}

		public void SetValueInt64(long value)
		{
			Store(USvType.Int64, value);
		}

		public void SetValueUInt64(ulong value)
		{
			Store(USvType.UInt64, value);
		}

		public void SetValueFloat(float value)
		{
			Store(USvType.Float, value);
		}

		public void SetValueDouble(double value)
		{
			Store(USvType.Double, value);
		}

		public void SetValueIntPtr(IntPtr value)
		{
			Store(USvType.IntPtr, value);
		}

		public void SetValueUIntPtr(UIntPtr value)
		{
			Store(USvType.UIntPtr, value);
		}

		/// <summary>
		/// Null text is stored as the empty string, so a String value never holds null.
		/// </summary>
		public void SetValueString(string value)
		{
			Store(USvType.String, value ?? "");
		}

		/// <summary>
		/// Stores the string instance itself. .NET strings cannot change, so this behaves like
		/// SetValueString; it is kept for callers that hand over freshly built text.
		/// </summary>
		public void SetValueStringRef(string value)
		{
			Store(USvType.String, value ?? "");
		}

		/// <summary>
		/// Shares the byte string given; null gives an empty one.
		/// </summary>
		public void SetValueBinary(UByteString value)
		{
			Store(USvType.Binary, value ?? new UByteString());
		}

		/// <summary>
		/// Stores a copy of the bytes, so the caller's array stays its own.
		/// </summary>
		public void SetValueBinary(byte[] value)
		{
			Store(USvType.Binary, new UByteString(value, false));
		}

		/// <summary>
		/// Turns this value into a new empty array.
		/// </summary>
		public void SetValueArray()
		{
			Store(USvType.Array, new UAv());
		}

		/// <summary>
		/// Shares the array given; null gives a new empty array.
		/// </summary>
		public void SetValueArray(UAv value)
		{
			Store(USvType.Array, value ?? new UAv());
		}

		/// <summary>
		/// Stores a deep copy of the array when clone is set, otherwise shares it.
		/// </summary>
		public void SetValueArray(UAv value, bool clone)
		{
			if (value is null)
			{
				SetValueArray();
				return;
			}
			Store(USvType.Array, clone ? value.Clone() : value);
		}

		/// <summary>
		/// Uses the holder given; null gives a holder of nothing.
		/// </summary>
		public void SetValueObject(UOv value)
		{
			Store(USvType.Object, value ?? new UOv((object)null));
		}

		/// <summary>
		/// Makes this value a reference to another one (an object holding that USv), as the &amp;
		/// operator does; *x and GetRealSv follow it back. A reference to itself is refused, since
		/// following it would never end.
		/// </summary>
		public void SetValueReference(USv target)
		{
			if (ReferenceEquals(target, this))
			{
				return;
			}
			SetValueObject(new UOv(target));
		}

		/// <summary>
		/// Takes a copy of another value's content (see Clone); a null or disposed source gives
		/// Null. Assigning a value to itself changes nothing.
		/// </summary>
		public void SetValueSv(USv value)
		{
			if (ReferenceEquals(value, this))
			{
				return;
			}
			if (value is null || value.IsDisposed)
			{
				SetValueNull();
				return;
			}
			var type = value.Type;
			var raw = value.RawType;
			Data = CloneData(type, value.Data);
			Type = type;
			RawType = raw;
			IsDisposed = false;
		}

		#endregion

		#region Access

		/// <summary>
		/// The array of an Array value, or null for any other kind.
		/// </summary>
		public UAv GetArray()
		{
			if (Type != USvType.Array)
			{
				return null;
			}
			if (!(Data is UAv av))
			{
				av = new UAv();
				Data = av;
			}
			return av;
		}

		/// <summary>
		/// The holder of an Object value, or null for any other kind. An Object value always
		/// answers with a holder, one of nothing when its content was cleared.
		/// </summary>
		public UOv GetObject()
		{
			if (Type != USvType.Object)
			{
				return null;
			}
			if (Data is UOv ov)
			{
				return ov;
			}
			// ChangeToObject stores the raw host object; it is wrapped on first use.
			ov = new UOv(Data);
			Data = ov;
			return ov;
		}

		/// <summary>
		/// The held object as T, or default when it is not a T. For values that are not objects,
		/// the stored payload itself is returned when it is exactly a T (e.g. GetObject&lt;long&gt;()
		/// on an Int64, GetObject&lt;UAv&gt;() on an array); interfaces and object only match
		/// held host objects.
		/// </summary>
		public T GetObject<T>()
		{
			if (IsDisposed)
			{
				return default;
			}
			if (Type == USvType.Object)
			{
				return GetObject().Object() is T held ? held : default;
			}
			if (Data is T data && !typeof(T).IsInterface && typeof(T) != typeof(object))
			{
				return data;
			}
			return default;
		}

		/// <summary>
		/// True when this is an Object value whose held object is a T.
		/// </summary>
		public bool ObjectIs<T>()
		{
			return !IsDisposed && Type == USvType.Object && GetObject().Object() is T;
		}

		/// <summary>
		/// An element of an Array value, by position, as T (through GetObject&lt;T&gt;). A negative
		/// index takes the first element, in array order, that gives a value other than default.
		/// Anything that is not an array, or an index past the end, gives default.
		/// </summary>
		public T GetElement<T>(int index)
		{
			var av = GetArray();
			if (av is null)
			{
				return default;
			}
			if (index >= 0)
			{
				return av[index].GetObject<T>();
			}
			var comparer = EqualityComparer<T>.Default;
			foreach (var pair in av.GetHash())
			{
				var found = pair.Value.GetObject<T>();
				if (!comparer.Equals(found, default))
				{
					return found;
				}
			}
			return default;
		}

		/// <summary>
		/// A copy of this value: arrays are copied deeply, binary data byte for byte, object holders
		/// point at the same object. A disposed value clones into a new Null.
		/// </summary>
		public USv Clone()
		{
			var copy = new USv();
			if (IsDisposed)
			{
				return copy;
			}
			copy.Data = CloneData(Type, Data);
			copy.Type = Type;
			copy.RawType = RawType;
			return copy;
		}

		private static object CloneData(USvType type, object data)
		{
			switch (type)
			{
				case USvType.Array:
					return data is UAv av ? av.Clone() : new UAv();
				case USvType.Binary:
					return data is UByteString bin ? bin.Copy() : new UByteString();
				case USvType.Object:
					if (data is UOv ov) return ov.Clone();
					return new UOv(data);
				default:
					// Numbers, characters and strings cannot change, so they are shared.
					return data;
			}
		}

		/// <summary>
		/// Releases the content: the value reads as Null from then on. The array, byte string or
		/// object holder it held is let go but not disposed, since other values may share it;
		/// USpk.DisposeSv disposes the content on purpose where that is wanted.
		/// </summary>
		public void Dispose()
		{
			if (IsDisposed)
			{
				return;
			}
			IsDisposed = true;
			Data = null;
			Type = USvType.Null;
		}

		#endregion
	}
}
