/*
 * Converts a script value in place between its stored types, tests which kinds of value it can act
 * as, decides its truth and null state, follows chains of values that hold other values, and
 * applies negation and bitwise complement. Every member works on the instance's shared Type tag
 * and Data payload. Each ChangeTo method stores the result of a To* conversion into Data first and
 * only then sets the new Type, so the conversion still sees the old tag. Some tests have side
 * effects: IsNull can rewrite an Error or an empty Object, and the reference walkers can null out
 * a link whose target is missing.
 */
using System;
using System.Collections.Generic;
using System.Collections.Concurrent;
using System.Linq;
using Sputnik.LEnums;
using Sputnik.LString;
using Sputnik.LInterfaces;
using Sputnik.LBinary;
using Sputnik.LUtils;
using System.Runtime.CompilerServices;
using System.Numerics;

namespace Sputnik.LEngine
{
	public partial class USv : IUDisposable
	{
		/// <summary>
		/// Maps a requested cast type onto one of the fewer storage types, then delegates to the
		/// matching ChangeTo method; it returns early when the value is already stored in that
		/// type.
		/// </summary>
		public void ChangeTo(UCastType sType)
		{
			USvType sTypeIs = this.Type;

			switch (sType)
			{
				case UCastType.Null:
      				if (sTypeIs == USvType.Null) return;
					ChangeToNull();
					break;						

				case UCastType.Bool:
					if (sTypeIs == USvType.Bool) return;
					ChangeToBool();
					break;

				case UCastType.Char:
					if (sTypeIs == USvType.Char) return;
					ChangeToChar();
					break;

				// All signed widths share one Int64 store, so a cast to SByte or Int16 calls
				// ChangeToInt64 and does no narrowing here.
				case UCastType.SByte:
				case UCastType.Int16:
				case UCastType.Int32:
				case UCastType.Int64:
					if (sTypeIs == USvType.Int64) return;
					ChangeToInt64();
					break;

				// Unsigned widths share the UInt64 store in the same way, with no narrowing to the
				// requested width.
				case UCastType.Byte:
				case UCastType.UInt16:
				case UCastType.UInt32:
				case UCastType.UInt64:
					if (sTypeIs == USvType.UInt64) return;
					ChangeToUInt64();
					break;

				case UCastType.IntPtr:
					if (sTypeIs == USvType.IntPtr) return;
					ChangeToIntPtr();
					break;

				case UCastType.UIntPtr:
					if (sTypeIs == USvType.UIntPtr) return;
					ChangeToUIntPtr();
					break;

				case UCastType.Float:
					if (sTypeIs == USvType.Float) return;
					ChangeToFloat();
					break;

				case UCastType.Double:
					if (sTypeIs == USvType.Double) return;
					ChangeToDouble();
					break;

				case UCastType.String:
					if (sTypeIs == USvType.String) return;
					ChangeToString();
					break;

				case UCastType.Binary:
					if (sTypeIs == USvType.Binary) return;
					ChangeToBinary();
					break;

				// Any cast type not listed above clears the value to Null instead of failing.
				default:
					if (sTypeIs == USvType.Null) return;
					ChangeToNull();
					break;
			}
		}

		public void ChangeToNull()
		{
			if (this.Type == USvType.Null) return;

			// Dropping Data makes the old payload unreachable from this value.
			this.Data = null;
			this.Type = USvType.Null;
		}

		public void ChangeToBool()
		{
			if (this.Type == USvType.Bool) return;

			// Data is assigned before Type, so ToBool reads the payload while the value still
			// carries its original type tag; the same order holds in every ChangeTo method below.
			this.Data = this.ToBool();
			this.Type = USvType.Bool;
		}

		public void ChangeToChar()
		{
			if (this.Type == USvType.Char) return;

			this.Data = this.ToChar();
			this.Type = USvType.Char;
		}

		public void ChangeToInt64()
		{
			if (this.Type == USvType.Int64) return;

			this.Data = this.ToInt64();
			this.Type = USvType.Int64;
		}

		public void ChangeToUInt64()
		{
			if (this.Type == USvType.UInt64) return;

			this.Data = this.ToUInt64();
			this.Type = USvType.UInt64;
		}

		public void ChangeToFloat()
		{
			if (this.Type == USvType.Float) return;

			this.Data = this.ToFloat();
			this.Type = USvType.Float;
		}

		public void ChangeToDouble()
		{
			if (this.Type == USvType.Double) return;

			this.Data = this.ToDouble();
			this.Type = USvType.Double;
		}

		public void ChangeToIntPtr()
		{
			if (this.Type == USvType.IntPtr) return;

			this.Data = this.ToIntPtr();
			this.Type = USvType.IntPtr;
		}

		public void ChangeToUIntPtr()
		{
			if (this.Type == USvType.UIntPtr) return;

			this.Data = this.ToUIntPtr();
			this.Type = USvType.UIntPtr;
		}

		public void ChangeToString()
		{
			if (this.Type == USvType.String) return;

			this.Data = this.ToString();
			this.Type = USvType.String;
		}

		public void ChangeToBinary()
		{
			if (this.Type == USvType.Binary) return;

			this.Data = this.ToBinary();
			this.Type = USvType.Binary;
		}

		/// <summary>
		/// ChangeTo has no case that leads here or to ChangeToObject, so callers reach these two
		/// directly.
		/// </summary>
		public void ChangeToArray()
		{
			if (this.Type == USvType.Array) return;

			this.Data = this.ToArray();
			this.Type = USvType.Array;
		}

		public void ChangeToObject()
		{
			if (this.Type == USvType.Object) return;

			this.Data = this.ToObject();
			this.Type = USvType.Object;
		}

		/// <summary>
		/// Clears the disposed flag and then the payload, so a disposed instance can be reused as a
		/// fresh Null value.
		/// </summary>
		public void ReInit()
		{
			this.IsDisposed = false;
			this.ChangeToNull();
		}

		
		/// <summary>
		/// Returns true when x2 is a zero divisor and has already written the result into the
		/// dividend x as NaN for 0/0 and as an infinity for any other dividend; false means the
		/// caller should divide normally. Example: x holds -5 and x2 holds Int64 0, so x becomes
		/// NegativeInfinity.
		/// </summary>
		public static bool CorrectDivideByZero(USv x, USv x2)	// check divide by zero
		{
			switch (x2.Type)
			{
				// Bool and IntPtr divisors are read as signed 64-bit values, so the dividend is
				// read the same way and a negative dividend gives NegativeInfinity.
				case USvType.Bool:
				case USvType.Int64:
				case USvType.IntPtr:
					long sL = x2.ToInt64();
					if (sL == 0)
					{
						long tL = x.ToInt64();
						if (tL == 0) x.SetValueDouble(Double.NaN);
						else if (tL >= 0) x.SetValueDouble(Double.PositiveInfinity);
						else x.SetValueDouble(Double.NegativeInfinity);
						return true;
					}
					break;

				// With an unsigned divisor the dividend is also read unsigned and cannot be
				// negative, so only NaN or PositiveInfinity can result.
				case USvType.Char:
				case USvType.UInt64:
				case USvType.UIntPtr:
					ulong sUL = x2.ToUInt64();
					if (sUL == 0)
					{
						ulong tUL = x.ToUInt64();
						x.SetValueDouble(tUL == 0 ? Double.NaN : Double.PositiveInfinity);
						return true;
					}
					break;

				case USvType.Float:
					float sF = x2.ToFloat();
					// Single.Epsilon is the smallest positive float, so the test holds only for +0
					// and -0, not for small non-zero divisors.
					if (Math.Abs(sF) < Single.Epsilon)
					{
						float tF = x.ToFloat();
						if (Math.Abs(tF) < Single.Epsilon) x.SetValueDouble(Double.NaN);
						else if (tF >= 0) x.SetValueDouble(Double.PositiveInfinity);
						else x.SetValueDouble(Double.NegativeInfinity);
						return true;
					}
					break;

				case USvType.Double:
					double sD = x2.ToDouble();
					if (Math.Abs(sD) < Double.Epsilon)
					{
						double tD = x.ToDouble();
						if (Math.Abs(tD) < Double.Epsilon) x.SetValueDouble(Double.NaN);
						else if (tD >= 0) x.SetValueDouble(Double.PositiveInfinity);
						else x.SetValueDouble(Double.NegativeInfinity);
						return true;
					}
					break;

				// The text divisor is parsed once; the flags are tested in the order Double,
				// LongInteger, Integer, and the dividend is read at the width of the first flag
				// that is set.
				case USvType.String:
					string ssV = x2.ToString();
					UStringUtils.NumberInfo snI = UStringUtils.StringToNumber(ssV, out int snV, out long snL, out double snF);
					if ((snI & UStringUtils.NumberInfo.IsNumber) != 0)
					{
						if ((snI & UStringUtils.NumberInfo.Double) != 0)
						{
							if (Math.Abs(snF) < Double.Epsilon)
							{
								double stV = x.ToDouble();
								if (Math.Abs(stV) < Double.Epsilon) x.SetValueDouble(Double.NaN);
								else if (stV >= 0) x.SetValueDouble(Double.PositiveInfinity);
								else x.SetValueDouble(Double.NegativeInfinity);
								return true;
							}
						}
						else if ((snI & UStringUtils.NumberInfo.LongInteger) != 0)
						{
							if (snL == 0)
							{
								long stV = x.ToInt64();
								if (stV == 0) x.SetValueDouble(Double.NaN);
								else if (stV >= 0) x.SetValueDouble(Double.PositiveInfinity);
								else x.SetValueDouble(Double.NegativeInfinity);
								return true;
							}
						}
						else if ((snI & UStringUtils.NumberInfo.Integer) != 0)
						{
							if (snV == 0)
							{
								int stV = x.ToInt32();
								if (stV == 0) x.SetValueDouble(Double.NaN);
								else if (stV >= 0) x.SetValueDouble(Double.PositiveInfinity);
								else x.SetValueDouble(Double.NegativeInfinity);
								return true;
							}
						}
						// A non-zero number leaves the division to go on.
						break;
					}
					// A divisor string that does not parse as a number turns the dividend into NaN
					// whatever it held, and the division is reported as handled.
					x.SetValueDouble(Double.NaN);
					return true;
			}

			// Null, Error, Binary, Array and Object divisors reach here and are left to the
			// caller's own division.
			return false;
		}

		/// <summary>
		/// Binary has no case in this switch, so it falls through to the final false, like the
		/// container and null types.
		/// </summary>
		public bool IsStringCapable()
		{
			if (this.IsDisposed) return false;
			switch (this.Type)
			{
				case USvType.Array:
				case USvType.Object:
				case USvType.Null:
				case USvType.Error:
					return false;

				case USvType.Bool:
				case USvType.Char:
				case USvType.Int64:
				case USvType.UInt64:
				case USvType.IntPtr:
				case USvType.UIntPtr:
				case USvType.Float:
				case USvType.Double:
				case USvType.String:
					return true;
			}
			return false;
		}

		/// <summary>
		/// Typed numbers always qualify; a String qualifies only when UStringUtils judges its text
		/// numeric.
		/// </summary>
		public bool IsNumericCapable()
		{
			if (this.IsDisposed) return false;

			switch (this.Type)
			{
				case USvType.Array:
				case USvType.Object:
				case USvType.Null:
				case USvType.Error:
					return false;

				case USvType.Bool:
				case USvType.Char:
				case USvType.Int64:
				case USvType.UInt64:
				case USvType.Float:
				case USvType.Double:
				case USvType.IntPtr:
				case USvType.UIntPtr:
					return true;

				case USvType.String:
					return UStringUtils.IsNumericCapable(this.Data as string);
			}
			return false;
		}


		/// <summary>
		/// The Only tests look at the stored type alone and never parse text, so a String holding
		/// "42" is not numeric here.
		/// </summary>
		public bool IsNumericOnly()
		{
			if (this.IsDisposed) return false;

			switch (this.Type)
			{
				case USvType.Array:
				case USvType.Object:
				case USvType.Null:
				case USvType.Error:
				case USvType.String:
				case USvType.Binary:
					return false;

				case USvType.Bool:
				case USvType.Char:
				case USvType.Int64:
				case USvType.UInt64:
				case USvType.Float:
				case USvType.Double:
				case USvType.IntPtr:
				case USvType.UIntPtr:
					return true;
			}
			return false;
		}

		/// <summary>
		/// Bool and Char count as integers in this test and in IsIntegerCapable.
		/// </summary>
		public bool IsIntegerOnly()
		{
			if (this.IsDisposed) return false;

			switch (this.Type)
			{
				case USvType.Array:
				case USvType.Object:
				case USvType.Null:
				case USvType.Error:
				case USvType.Float:
				case USvType.Double:
				case USvType.String:
				case USvType.Binary:
					return false;

				case USvType.Bool:
				case USvType.Char:
				case USvType.Int64:
				case USvType.UInt64:
				case USvType.IntPtr:
				case USvType.UIntPtr:
					return true;
			}
			return false;
		}

		/// <summary>
		/// Same as IsIntegerOnly, except that a String is accepted when its text passes
		/// UStringUtils.IsIntegerCapable.
		/// </summary>
		public bool IsIntegerCapable()
		{
			if (this.IsDisposed) return false;

			switch (this.Type)
			{
				case USvType.Array:
				case USvType.Object:
				case USvType.Null:
				case USvType.Error:
				case USvType.Float:
				case USvType.Double:
				case USvType.Binary:
					return false;

				case USvType.Bool:
				case USvType.Char:
				case USvType.Int64:
				case USvType.UInt64:
				case USvType.IntPtr:
				case USvType.UIntPtr:
					return true;

				case USvType.String:
					return UStringUtils.IsIntegerCapable(this.Data as string);
			}

			return false;
		}


		/// <summary>
		/// Bool and Char are treated as unsigned, so only Int64 and IntPtr count as signed.
		/// </summary>
		public bool IsSignedIntegerOnly()
		{
			if (this.IsDisposed) return false;

			switch (this.Type)
			{
				case USvType.Array:
				case USvType.Object:
				case USvType.Null:
				case USvType.Error:
				case USvType.Float:
				case USvType.Double:
				case USvType.String:
				case USvType.Binary:
				case USvType.Bool:
				case USvType.Char:
				case USvType.UInt64:
				case USvType.UIntPtr:
					return false;

				case USvType.Int64:
				case USvType.IntPtr:
					return true;
			}
			return false;
		}

		public bool IsUnsignedIntegerOnly()
		{
			if (this.IsDisposed) return false;

			switch (this.Type)
			{
				case USvType.Array:
				case USvType.Object:
				case USvType.Null:
				case USvType.Error:
				case USvType.Float:
				case USvType.Double:
				case USvType.String:
				case USvType.Binary:
				case USvType.Int64:
				case USvType.IntPtr:
					return false;

				case USvType.Bool:
				case USvType.Char:
				case USvType.UInt64:
				case USvType.UIntPtr:
					return true;
			}
			return false;
		}

		/// <summary>
		/// Only the two floating storage types count; integer and text values never do, even when
		/// they hold a value such as 2.
		/// </summary>
		public bool IsFloatOnly()
		{
			if (this.IsDisposed) return false;

			switch (this.Type)
			{
				case USvType.Array:
				case USvType.Object:
				case USvType.Null:
				case USvType.Error:
				case USvType.Bool:
				case USvType.Char:
				case USvType.Int64:
				case USvType.UInt64:
				case USvType.IntPtr:
				case USvType.UIntPtr:
				case USvType.String:
				case USvType.Binary:
					return false;

				case USvType.Float:
				case USvType.Double:
					return true;
			}
			return false;
		}

		/// <summary>
		/// Every typed number can act as a float; a String is decided by
		/// UStringUtils.IsFloatCapable.
		/// </summary>
		public bool IsFloatCapable()
		{
			if (this.IsDisposed) return false;

			switch (this.Type)
			{
				case USvType.Array:
				case USvType.Object:
				case USvType.Null:
				case USvType.Error:
				case USvType.Binary:
					return false;

				case USvType.Bool:
				case USvType.Char:
				case USvType.Int64:
				case USvType.UInt64:
				case USvType.Float:
				case USvType.Double:
				case USvType.IntPtr:
				case USvType.UIntPtr:
					return true;

				case USvType.String:
					return UStringUtils.IsFloatCapable(this.Data as string);
			}

			return false;
		}

		/// <summary>
		/// Integer types are always whole; Float and Double are whole when their remainder by 1 is
		/// zero. NaN and infinities give a NaN remainder, which fails the comparison, so they are
		/// not whole.
		/// </summary>
		public bool IsWholeNumberOnly()
		{
			if (this.IsDisposed) return false;

			switch (this.Type)
			{
				case USvType.Array:
				case USvType.Object:
				case USvType.Null:
				case USvType.Error:
				case USvType.String:
				case USvType.Binary:
					return false;

				case USvType.Bool:
				case USvType.Char:
				case USvType.Int64:
				case USvType.UInt64:
				case USvType.IntPtr:
				case USvType.UIntPtr:
					return true;

				case USvType.Float:
					// A whole value has no remainder: 3.0 % 1 is 0, so it counts as whole, while
					// 3.5 % 1 is 0.5 (and -3.5 % 1 is -0.5), so it does not.
					return Math.Abs(((Single)this.Data) % 1) < float.Epsilon;

				case USvType.Double:
					return Math.Abs(((Double)this.Data) % 1) < Double.Epsilon;
			}
			return false;
		}

		/// <summary>
		/// For text this reuses the integer test, so whether a string such as "3.0" counts depends
		/// on UStringUtils.IsIntegerCapable.
		/// </summary>
		public bool IsWholeNumberCapable()
		{
			if (this.IsDisposed) return false;

			switch (this.Type)
			{
				case USvType.Array:
				case USvType.Object:
				case USvType.Null:
				case USvType.Error:
				case USvType.Binary:
					return false;

				case USvType.Bool:
				case USvType.Char:
				case USvType.Int64:
				case USvType.UInt64:
				case USvType.IntPtr:
				case USvType.UIntPtr:
					return true;

				// Float and Double are whole when IsWholeNumberOnly finds no fraction.
				case USvType.Float:
				case USvType.Double:
					return this.IsWholeNumberOnly();

				case USvType.String:
					return UStringUtils.IsIntegerCapable(this.Data as string);
			}

			return false;
		}

		/// <summary>
		/// A disposed value always counts as null. The test also changes state: an Error value
		/// becomes Null, and an Object whose wrapped object is null has its Data cleared while its
		/// Type stays Object.
		/// </summary>
		public bool IsNull()
		{
			if (this.IsDisposed) return true;

			switch (this.Type)
			{
				case USvType.Null:
					return true;

				case USvType.Error:
					this.Type = USvType.Null;
					this.Data = null;
					return true;

				case USvType.Object:
					UOv sobj = this.GetObject();
					Object obj = sobj.Object();
					if (obj != null)
					{
						// A live object counts as null only if it can be cast to Null and that
						// cast yields a USv that is itself null.
						if (!(obj is IUCastable)) return false;
						IUCastable oCastable = obj as IUCastable;
						return oCastable.IsCastable(UCastType.Null) && ((USv)oCastable.CastTo(UCastType.Null)).IsNull();
					}
					this.Data = null;
					return true;
			}
			return false;
		}

		/// <summary>
		/// IsNull runs first and may rewrite Error or empty Object values as described there.
		/// Signed numbers are true only when strictly positive, so Int64 -3 is false and 3 is true;
		/// Float NaN is false.
		/// </summary>
		public bool IsTrue()
		{
			if (this.IsNull()) return false;
			switch (this.Type)
			{
				case USvType.Null:
					return false;

				case USvType.Bool:
					return (bool)this.Data;

				// Char and the pointer types are true for any non-zero value, since they have no
				// negative side to test.
				case USvType.Char:
					if ((char)this.Data != 0) return true;
					break;

				case USvType.Int64:
					if ((Int64)this.Data > 0) return true;
					break;

				case USvType.UInt64:
					if ((UInt64)this.Data > 0) return true;
					break;

				case USvType.IntPtr:
					if ((IntPtr)this.Data != IntPtr.Zero) return true;
					break;

				case USvType.UIntPtr:
					if ((UIntPtr)this.Data != UIntPtr.Zero) return true;
					break;

				case USvType.Float:
					if ((Single)this.Data > 0) return true;
					break;

				case USvType.Double:
					if ((Double)this.Data > 0) return true;
					break;

				// Any non-empty string is true, including "0" and "false"; only null or empty text
				// is false.
				case USvType.String:
					string ssV = this.Data as string;
					if (!string.IsNullOrEmpty(ssV)) return true;
					break;

				// A Binary value is true when it holds at least one byte; a null payload falls
				// through to false.
				case USvType.Binary:
					UByteString sbsV = this.Data as UByteString;
					if (sbsV != null) return sbsV.Length > 0;
					break;

				case USvType.Array:
					if (this.GetArray().Count > 0) return true;
					break;

				// An object's own truth overload wins, then a cast to Bool, and otherwise the
				// value is true whenever the wrapped object is non-null.
				case USvType.Object:
					IUIsTrue sIUIsTrue = this.GetObject<IUIsTrue>();
					if (sIUIsTrue != null && sIUIsTrue.OverloadsIsTrue()) return sIUIsTrue.HandleIsTrue();
					IUCastable sIUCastable = this.GetObject<IUCastable>();
					if (sIUCastable != null && sIUCastable.IsCastable(UCastType.Bool)) return (bool)sIUCastable.CastTo(UCastType.Bool);
					UOv sof = this.GetObject();
					Object sfof = sof.Object();
					return sfof != null;
			}
			return false;
		}

		/// <summary>
		/// A value is a reference when its object payload is another USv.
		/// </summary>
		public bool IsRef()
		{
			return this.ObjectIs<USv>();
		}

		public USv GetRef()
		{
			return this.GetObject<USv>();
		}

		/// <summary>
		/// Counts the links until the first value that is not a reference. Example: this holds A
		/// and A holds plain B; the first pass sees A is a reference and moves on, the second sees
		/// B is not and returns 2. A link with a missing target is set to Null and the count so far
		/// is returned.
		/// </summary>
		public int GetRefDepth()
		{
			if (!this.IsRef()) return 0;
			int sLevel = 0;
			USv sos = this;
			while (true)
			{
				sLevel++;
				if (!sos.IsRef()) return sLevel;
				USv soSub = sos.GetRef();
				if ((object)soSub == null)
				{
					sos.SetValueNull();
					return sLevel;
				}
				if (!soSub.IsRef()) return sLevel;
				sos = soSub;
			}
		}
		/// <summary>
		/// Returns the first non-reference value in the chain, or this itself when it is not a
		/// reference; a link whose target is missing is nulled and returned in place of a target.
		/// </summary>
		public USv GetRealSv()
		{
			USv sos = this;
			while (true)
			{
				if (!sos.IsRef()) return sos;
				USv osSub = sos.GetRef();
				if ((object)osSub == null)
				{
					sos.SetValueNull();
					return sos;
				}
				if (!osSub.IsRef()) return osSub;
				sos = osSub;
			}
		}


		public void Negate()
		{
			// A disposed or null value becomes Bool true rather than staying null.
			if (this.IsDisposed || this.IsNull())
			{
				this.SetValueBool(true);
				return;
			}

			switch (this.Type)
			{
				case USvType.Bool:
					this.Data = !((bool)this.Data);
					break;

				// Char negation wraps within 16 bits: 'A' (65) becomes 65471.
				case USvType.Char:
					char c = (char)this.Data;
					c = (char)(-c);
					this.Data = c;
					break;

				case USvType.Int64:
					Int64 sL = (Int64)this.Data;
					sL = -sL;
					this.Data = sL;
					break;

				// Unsigned values are negated through signed two's complement, so 1 becomes
				// 18446744073709551615; the UIntPtr case works the same way.
				case USvType.UInt64:
					UInt64 sUL = (UInt64)this.Data;
					sUL = (UInt64)(-(Int64)sUL);
					this.Data = sUL;
					break;

				case USvType.IntPtr:
					Int64 spL = ((IntPtr)this.Data).ToInt64();
					this.Data = new IntPtr(-spL);
					break;

				case USvType.UIntPtr:
					UInt64 supL = ((UIntPtr)this.Data).ToUInt64();
					this.Data = new UIntPtr((UInt64)(-(Int64)supL));
					break;

				case USvType.Float:
					Single sF = (Single)this.Data;
					sF = -sF;
					this.Data = sF;
					break;

				case USvType.Double:
					Double sD = (Double)this.Data;
					sD = -sD;
					this.Data = sD;
					break;

				// Text is negated by editing its sign: "5" and "+5" become "-5", "-5" becomes
				// "+5", and null or empty text becomes "-".
				case USvType.String:
					string ssV = this.Data as string;
					if (!string.IsNullOrEmpty(ssV))
					{
						if (ssV[0] != '-')
						{
							if (ssV[0] == '+')
							{
								UStringBuilder ssSB = new UStringBuilder(ssV);
								ssSB[0] = '-';
								this.Data = ssSB.ToString();
								ssSB.Dispose();

							}
							else this.Data = "-" + ssV;
							break;
						}
						else
						{
							UStringBuilder ssSB = new UStringBuilder(ssV);
							ssSB[0] = '+';
							this.Data = ssSB.ToString();
							ssSB.Dispose();
						}
						break;
					}
					this.Data = "-";
					break;

				// Binary and Array values are left unchanged by negation.
				case USvType.Binary:
				case USvType.Array:
					break;

				// An object changes only when it says it overloads negation; otherwise it is left
				// as it is.
				case USvType.Object:
					IUNegate sIUNegate = this.GetObject<IUNegate>();
					if (sIUNegate != null && sIUNegate.OverloadsNegate()) sIUNegate.HandleNegate();
					break;
			}
		}

		/// <summary>
		/// Unlike Negate, this does not check the disposed or null state; a Null or Error value
		/// matches no case and stays as it is.
		/// </summary>
		public void BitwiseComplement()
		{
			switch (this.Type)
			{
				case USvType.Bool:
					this.Data = !(bool)this.Data;
					break;

				// The complement is taken as an int and cut back to 16 bits: 'A' (65) becomes
				// 65470.
				case USvType.Char:
					this.Data = (char)~(char)this.Data;
					break;

				case USvType.Int64:
					this.Data = ~(Int64)this.Data;
					break;

				case USvType.IntPtr:
					this.Data = new IntPtr(~((IntPtr)this.Data).ToInt64());
					break;

				case USvType.UInt64:
					this.Data = ~(UInt64)this.Data;
					break;

				case USvType.UIntPtr:
					this.Data = new UIntPtr(~((UIntPtr)this.Data).ToUInt64());
					break;

				// Float and Double are complemented through their Int64 form and keep their
				// floating type: if ToInt64 yields 5, the result is -6.
				case USvType.Float:
					this.Data = (float)~this.ToInt64();
					break;

				case USvType.Double:
					this.Data = (double)~this.ToInt64();
					break;

				case USvType.String:
					string sV = (string)this.Data;
					// Each character is complemented in a new string, so other holders keep theirs.
					char[] sC = sV.ToCharArray();
					for (int i = 0; i < sC.Length; i++) sC[i] = (char)~sC[i];
					this.Data = new string(sC);
					break;

				// The byte buffer is complemented in place, so every holder of the same
				// UByteString sees the change, unlike the string case, which builds a new string.
				case USvType.Binary:
					UByteString bs = (UByteString)this.Data;
					for (int i = 0; i < bs.Length; i++) bs.Data[i] = (byte)~bs.Data[i];
					break;

				// Each element of the array is complemented recursively, using the same rules per
				// element type.
				case USvType.Array:
					foreach (KeyValuePair<string, USv> kp in this.GetArray().GetHash()) kp.Value.BitwiseComplement();
					break;

				case USvType.Object:
					IUBitwiseComplement sIUBitwiseComplement = this.GetObject<IUBitwiseComplement>();
					if (sIUBitwiseComplement != null && sIUBitwiseComplement.OverloadsBitwiseComplement()) sIUBitwiseComplement.HandleBitwiseComplement();
					break;
			}
		}
	}
}
