using System;
using System.Collections.Generic;
using System.Linq;
using Sputnik.LBinary;
using Sputnik.LEnums;
using Sputnik.LInterfaces;
using Sputnik.LUtils;

namespace Sputnik.LEngine
{
	/// <summary>
	/// Operations on values: the assignment operators (DoOperation), the comparison operators
	/// (Compare) and the vector operations (HandleVops) that arrays, strings, binary data and
	/// objects take over from the scalar operators in USv.ConversionsAndArithmetic and
	/// USv.DivisionBitwiseAndNumericCasts.
	/// </summary>
	public partial class USv
	{
		/// <summary>
		/// The vector operations under the names the + - * operators use.
		/// </summary>
		public static class VOperation
		{
			public const UVops Add = UVops.Add;
			public const UVops Sub = UVops.Sub;
			public const UVops Mul = UVops.Mul;
		}

		/// <summary>
		/// Arrays on the current thread whose elements are being worked on by HandleVops, so an
		/// array that contains itself is not entered again.
		/// </summary>
		[ThreadStatic]
		private static HashSet<UAv> _vopsArrays;

		#region Assignment operators

		/// <summary>
		/// Applies an assignment operator to left in place: left = right for Eq, left = left + right
		/// for PlusEq, and so on. right is only read; Eq stores a copy of it. A disposed left is
		/// revived first.
		/// </summary>
		public static void DoOperation(USv left, USv right, UOperationType op)
		{
			if (left is null)
			{
				return;
			}
			if (right is null)
			{
				right = new USv();
			}
			if (left.IsDisposed)
			{
				left.ReInit();
			}
			// The operators change left before they have finished reading right, so x op= x works
			// on a copy of the right side.
			if (ReferenceEquals(left, right))
			{
				right = right.Clone();
			}

			switch (op)
			{
				case UOperationType.None:
					return;
				case UOperationType.Eq:
					left.SetValueSv(right);
					return;
				case UOperationType.PlusEq:
					_ = left + right;
					return;
				case UOperationType.MinusEq:
					_ = left - right;
					return;
				case UOperationType.MultiplyEq:
					_ = left * right;
					return;
				case UOperationType.DivideEq:
					_ = left / right;
					return;
				case UOperationType.ModulusEq:
					_ = left % right;
					return;
				case UOperationType.ExponentsEq:
					Power(left, right);
					return;
				case UOperationType.BitwiseAndEq:
					_ = left & right;
					return;
				case UOperationType.BitwiseOrEq:
					_ = left | right;
					return;
				case UOperationType.BitwiseXorEq:
					_ = left ^ right;
					return;
				case UOperationType.BitwiseShiftLeftEq:
					_ = left << right.ToInt32();
					return;
				case UOperationType.BitwiseShiftRightEq:
					_ = left >> right.ToInt32();
					return;
				case UOperationType.BitwiseShiftLeftUnsignedEq:
					ShiftUnsigned(left, right.ToInt32(), true);
					return;
				case UOperationType.BitwiseShiftRightUnsignedEq:
					ShiftUnsigned(left, right.ToInt32(), false);
					return;
				case UOperationType.NullCoalescingEq:
					// ??= assigns only when left holds nothing.
					if (left.IsNull())
					{
						left.SetValueSv(right);
					}
					return;
				case UOperationType.NullForgivingEq:
					// !!= is the mirror of ??=: it assigns only when left holds something.
					if (!left.IsNull())
					{
						left.SetValueSv(right);
					}
					return;
				case UOperationType.AppendEq:
					Append(left, right, false);
					return;
				case UOperationType.AppendBackEq:
					Append(left, right, true);
					return;
				case UOperationType.OrEq:
				{
					var result = left.IsTrue() || right.IsTrue();
					left.SetValueBool(result);
					return;
				}
				case UOperationType.AndEq:
				{
					var result = left.IsTrue() && right.IsTrue();
					left.SetValueBool(result);
					return;
				}
				case UOperationType.Insert:
				case UOperationType.ArrayPush:
					if (left.Type != USvType.Array)
					{
						left.SetValueArray();
					}
					left.GetArray().Push(right.Clone());
					return;
				case UOperationType.ArrayUnshift:
					if (left.Type != USvType.Array)
					{
						left.SetValueArray();
					}
					left.GetArray().Unshift(right.Clone());
					return;
				case UOperationType.PrintArrayList:
					// left becomes the values of right one per line (right itself if not an array).
					left.SetValueString(right.Type == USvType.Array ? right.GetArray().JoinArray("\n") : right.ToString());
					return;
				case UOperationType.PrintArrayHash:
					left.SetValueString(right.Type == USvType.Array ? right.GetArray().JoinHash("\n") : right.ToString());
					return;
			}
		}

		/// <summary>
		/// x = x ** y in place. Whole numbers raised to a whole power of 0 or more stay whole (and
		/// keep their kind); anything else is computed as a double.
		/// </summary>
		private static void Power(USv x, USv y)
		{
			if (x.IsDisposed)
			{
				x.ReInit();
			}
			if (HandleVops(x, y, UVops.Power))
			{
				return;
			}
			x.ConvertToDoubleOrIntIfPossible(y);
			var wholeExponent = y.IsIntegerOnly() || (y.Type == USvType.String && UStringUtils.IsIntegerCapable((string)y.Data));
			if (x.IsIntegerOnly() && wholeExponent && y.ToInt64() >= 0)
			{
				var exponent = y.ToUInt64();
				switch (x.Type)
				{
					case USvType.Bool:
						x.Data = exponent == 0 || (bool)x.Data;
						return;
					case USvType.Char:
						x.Data = (char)IntPow((ulong)(char)x.Data, exponent);
						return;
					case USvType.Int64:
						x.Data = IntPow((long)x.Data, exponent);
						return;
					case USvType.UInt64:
						x.Data = IntPow((ulong)x.Data, exponent);
						return;
					case USvType.IntPtr:
						x.Data = new IntPtr(IntPow(((IntPtr)x.Data).ToInt64(), exponent));
						return;
					case USvType.UIntPtr:
						x.Data = new UIntPtr(IntPow(((UIntPtr)x.Data).ToUInt64(), exponent));
						return;
				}
			}
			var value = Math.Pow(x.ToDouble(), y.ToDouble());
			if (x.Type == USvType.Float)
			{
				x.Data = (float)value;
				return;
			}
			x.SetValueDouble(value);
		}

		/// <summary>
		/// Signed power through the unsigned one: two's-complement products wrap to the same bits.
		/// </summary>
		private static long IntPow(long value, ulong exponent)
		{
			return unchecked((long)IntPow((ulong)value, exponent));
		}

		/// <summary>
		/// Exponentiation by squaring; like the other integer operators it wraps on overflow.
		/// </summary>
		private static ulong IntPow(ulong value, ulong exponent)
		{
			ulong result = 1;
			unchecked
			{
				while (exponent > 0)
				{
					if ((exponent & 1) != 0)
					{
						result *= value;
					}
					value *= value;
					exponent >>= 1;
				}
			}
			return result;
		}

		/// <summary>
		/// The &lt;&lt;&lt; and &gt;&gt;&gt; operators: the bits are shifted as an unsigned 64-bit
		/// number, so &gt;&gt;&gt; fills with zeros even for negative values (-1 &gt;&gt;&gt; 60 is 15).
		/// A negative count shifts the other way. Arrays are shifted element by element; floating
		/// values lose their fraction first, and strings become Int64.
		/// </summary>
		private static void ShiftUnsigned(USv x, int count, bool toLeft)
		{
			if (count < 0)
			{
				count = -count;
				toLeft = !toLeft;
			}
			if (x.Type == USvType.Array)
			{
				if (EnterArray(x.GetArray()))
				{
					try
					{
						foreach (var pair in x.GetArray().GetHash())
						{
							ShiftUnsigned(pair.Value, count, toLeft);
						}
					}
					finally
					{
						LeaveArray(x.GetArray());
					}
				}
				return;
			}
			Func<ulong, ulong> shift = v => toLeft ? v << count : v >> count;
			switch (x.Type)
			{
				case USvType.Bool:
					x.Data = shift((ulong)x.ToInt64()) != 0;
					return;
				case USvType.Char:
					x.Data = (char)shift((char)x.Data);
					return;
				case USvType.Int64:
					x.Data = unchecked((long)shift(unchecked((ulong)(long)x.Data)));
					return;
				case USvType.UInt64:
					x.Data = shift((ulong)x.Data);
					return;
				case USvType.IntPtr:
					x.Data = new IntPtr(unchecked((long)shift(unchecked((ulong)((IntPtr)x.Data).ToInt64()))));
					return;
				case USvType.UIntPtr:
					x.Data = new UIntPtr(shift(((UIntPtr)x.Data).ToUInt64()));
					return;
				case USvType.Float:
					x.Data = (float)unchecked((long)shift(unchecked((ulong)x.ToInt64())));
					return;
				case USvType.Double:
					x.Data = (double)unchecked((long)shift(unchecked((ulong)x.ToInt64())));
					return;
				case USvType.String:
				case USvType.Null:
					x.SetValueInt64(unchecked((long)shift(unchecked((ulong)x.ToInt64()))));
					return;
			}
		}

		/// <summary>
		/// The . (append) and .. (prepend) operators. An object that concatenates itself does so
		/// on a copy when it can be cloned, so `$b = $a . "x"` leaves $a's object alone. An array
		/// gets right added at its end (or front): an array's entries, or the value itself. Binary
		/// data gets right's bytes. Anything else becomes the joined text.
		/// </summary>
		private static void Append(USv left, USv right, bool prepend)
		{
			switch (left.Type)
			{
				case USvType.Object:
				{
					var concatable = left.GetObject<IUConcatable>();
					if (concatable != null && (prepend ? concatable.IsConcatableLeft() : concatable.IsConcatableRight()))
					{
						var cloneable = left.GetObject<IUCloneable>();
						if (cloneable != null && cloneable.IsCloneable() && cloneable.CloneObj() is IUConcatable copy)
						{
							concatable = copy;
							left.SetValueObject(new UOv(copy));
						}
						if (prepend)
							concatable.ConcatLeft(right);
						else
							concatable.ConcatRight(right);
						return;
					}
					break;
				}
				case USvType.Array:
				{
					var av = left.GetArray();
					if (right.Type == USvType.Array)
					{
						var other = right.GetArray();
						if (prepend)
						{
							var joined = new UAv();
							joined.Append(other, true);
							joined.Append(av, false);
							left.SetValueArray(joined);
						}
						else
						{
							av.Append(other, true);
						}
						return;
					}
					if (prepend)
						av.Unshift(right.Clone());
					else
						av.Push(right.Clone());
					return;
				}
				case USvType.Binary:
				{
					var own = left.ToBinary();
					var ownBytes = own.ToByteArray();
					var otherBytes = right.ToBinary().ToByteArray();
					var joined = new byte[ownBytes.Length + otherBytes.Length];
					Buffer.BlockCopy(prepend ? otherBytes : ownBytes, 0, joined, 0, prepend ? otherBytes.Length : ownBytes.Length);
					Buffer.BlockCopy(prepend ? ownBytes : otherBytes, 0, joined, prepend ? otherBytes.Length : ownBytes.Length,
						prepend ? ownBytes.Length : otherBytes.Length);
					var result = new UByteString(joined, true);
					result.TextEncoding = own.TextEncoding;
					left.SetValueBinary(result);
					return;
				}
			}
			var leftText = left.ToString();
			var rightText = right.ToString();
			left.SetValueString(prepend ? rightText + leftText : leftText + rightText);
		}

		/// <summary>
		/// Appends text to this value, which becomes a string.
		/// </summary>
		public void Concat(string text)
		{
			SetValueString(ToString() + text);
		}

		/// <summary>
		/// Pads the text of this value on the right with fill up to length characters; the value
		/// becomes a string. Longer text is left as it is.
		/// </summary>
		public void Grow(int length, char fill)
		{
			var text = ToString();
			SetValueString(text.Length >= length ? text : text.PadRight(length, fill));
		}

		#endregion

		#region Comparison

		/// <summary>
		/// Evaluates a comparison operator. The numeric comparisons (== &lt; &lt;=&gt; ...) give
		/// Bool, and &lt;=&gt; gives Int64 -1, 0 or 1; the string comparisons (eq lt cmp ...) work
		/// on the text of both sides, ordinally, with the "i" forms ignoring case. An object that
		/// overloads the comparison (IUComparable) decides for itself. Arrays are equal when they
		/// hold equal values under the same keys in the same order.
		/// </summary>
		public static USv Compare(UCompareType type, USv left, USv right)
		{
			if (left is null)
			{
				left = new USv();
			}
			if (right is null)
			{
				right = new USv();
			}

			var comparable = left.GetObject<IUComparable>();
			if (comparable != null && comparable.IsComparable(type))
			{
				return comparable.Compare(type, right) ?? new USv();
			}

			switch (type)
			{
				case UCompareType.Equate:
					return new USv(LooseEquals(left, right));
				case UCompareType.EquateStrict:
					return new USv(StrictEquals(left, right));
				case UCompareType.EquateNot:
					return new USv(!LooseEquals(left, right));
				case UCompareType.EquateNotStrict:
					return new USv(!StrictEquals(left, right));
				case UCompareType.EquateLower:
					return new USv(left < right);
				case UCompareType.EquateHigher:
					return new USv(left > right);
				case UCompareType.EquateLowerOrEqual:
					return new USv(left <= right);
				case UCompareType.EquateHigherOrEqual:
					return new USv(left >= right);
				case UCompareType.EquateLowerOrHigher:
					return new USv(left < right || left > right);
				case UCompareType.Cmp:
					return new USv((long)(left < right ? -1 : left > right ? 1 : 0));
				case UCompareType.StringEquate:
					return new USv(TextCompare(left, right, false) == 0);
				case UCompareType.StringEquateInsensitive:
					return new USv(TextCompare(left, right, true) == 0);
				case UCompareType.StringNotEquate:
					return new USv(TextCompare(left, right, false) != 0);
				case UCompareType.StringNotEquateInsensitive:
					return new USv(TextCompare(left, right, true) != 0);
				case UCompareType.StringCmp:
					return new USv((long)Math.Sign(TextCompare(left, right, false)));
				case UCompareType.StringCmpInsensitive:
					return new USv((long)Math.Sign(TextCompare(left, right, true)));
				case UCompareType.StringLowerThan:
					return new USv(TextCompare(left, right, false) < 0);
				case UCompareType.StringGreaterThan:
					return new USv(TextCompare(left, right, false) > 0);
				case UCompareType.StringLowerOrEqual:
					return new USv(TextCompare(left, right, false) <= 0);
				case UCompareType.StringGreaterOrEqual:
					return new USv(TextCompare(left, right, false) >= 0);
				case UCompareType.StringLowerThanInsensitive:
					return new USv(TextCompare(left, right, true) < 0);
				case UCompareType.StringGreaterThanInsensitive:
					return new USv(TextCompare(left, right, true) > 0);
				case UCompareType.StringLowerOrEqualInsensitive:
					return new USv(TextCompare(left, right, true) <= 0);
				case UCompareType.StringGreaterOrEqualInsensitive:
					return new USv(TextCompare(left, right, true) >= 0);
				case UCompareType.StringLowerOrGreaterThan:
					return new USv(TextCompare(left, right, false) != 0);
				case UCompareType.StringLowerOrGreaterThanInsensitive:
					return new USv(TextCompare(left, right, true) != 0);
				default:
					return new USv();
			}
		}

		private static int TextCompare(USv left, USv right, bool ignoreCase)
		{
			return ignoreCase
				? string.Compare(left.ToString(), right.ToString(), StringComparison.OrdinalIgnoreCase)
				: string.CompareOrdinal(left.ToString(), right.ToString());
		}

		/// <summary>
		/// == as the operator defines it, except that two arrays are equal when they hold equal
		/// values under the same keys in the same order.
		/// </summary>
		private static bool LooseEquals(USv left, USv right)
		{
			if (left.Type == USvType.Array && right.Type == USvType.Array && !left.IsDisposed && !right.IsDisposed)
			{
				return ArraysEqual(left.GetArray(), right.GetArray(), false, new HashSet<UAv>());
			}
			return left == right;
		}

		/// <summary>
		/// === : same kind and equal value; arrays compare their entries strictly, objects must
		/// be the same object (or the same class instance).
		/// </summary>
		private static bool StrictEquals(USv left, USv right)
		{
			if (ReferenceEquals(left, right))
			{
				return true;
			}
			var lt = left.IsDisposed ? USvType.Null : left.Type;
			var rt = right.IsDisposed ? USvType.Null : right.Type;
			if (lt != rt)
			{
				return false;
			}
			switch (lt)
			{
				case USvType.Null:
					return true;
				case USvType.Array:
					return ArraysEqual(left.GetArray(), right.GetArray(), true, new HashSet<UAv>());
				case USvType.String:
					return string.Equals((string)left.Data, (string)right.Data, StringComparison.Ordinal);
				case USvType.Object:
					return left.GetObject().Id == right.GetObject().Id || left == right;
				default:
					return left == right;
			}
		}

		private static bool ArraysEqual(UAv a, UAv b, bool strict, HashSet<UAv> path)
		{
			if (ReferenceEquals(a, b))
			{
				return true;
			}
			if (a.Count != b.Count)
			{
				return false;
			}
			// An array met again inside itself counts as equal, so comparing ends.
			if (!path.Add(a))
			{
				return true;
			}
			try
			{
				var left = a.GetHash().ToArray();
				var right = b.GetHash().ToArray();
				for (var i = 0; i < left.Length; i++)
				{
					if (left[i].Key != right[i].Key)
					{
						return false;
					}
					var lv = left[i].Value;
					var rv = right[i].Value;
					if (lv.Type == USvType.Array && rv.Type == USvType.Array)
					{
						if (!ArraysEqual(lv.GetArray(), rv.GetArray(), strict, path))
						{
							return false;
						}
						continue;
					}
					if (strict ? !StrictEquals(lv, rv) : !(lv == rv))
					{
						return false;
					}
				}
				return true;
			}
			finally
			{
				path.Remove(a);
			}
		}

		/// <summary>
		/// The kind both values are compared as by the comparison operators. An object that
		/// chooses its own kind (IUHandlesComparisonType) is asked first. A Null side gives Null,
		/// and so do two objects (compared by identity) or an object that cannot be cast to the
		/// other side's kind. Equal kinds compare as themselves. Otherwise: Bool beats everything;
		/// a string against a number compares as a number when its text is one (Double when either
		/// side has a fraction) and as text when not; binary data against text or numbers compares
		/// as Binary; mixed numbers compare as Double when a floating kind is involved, as UInt64
		/// when an unsigned side meets a signed side that is not negative, and as Int64 otherwise.
		/// </summary>
		public USvType GetComparisionType(USv x, USv y)
		{
			if (x is null || y is null)
			{
				return USvType.Null;
			}
			var hx = x.GetObject<IUHandlesComparisonType>();
			if (hx != null && hx.DoesHandleComparisionType())
			{
				return hx.GetComparisionType(y);
			}
			var hy = y.GetObject<IUHandlesComparisonType>();
			if (hy != null && hy.DoesHandleComparisionType())
			{
				return hy.GetComparisionType(x);
			}

			var tx = ComparableKind(x);
			var ty = ComparableKind(y);
			if (tx == USvType.Null || ty == USvType.Null)
			{
				return USvType.Null;
			}
			if (tx == USvType.Object || ty == USvType.Object)
			{
				if (tx == ty)
				{
					return USvType.Null;
				}
				var objectSide = tx == USvType.Object ? x : y;
				var other = tx == USvType.Object ? ty : tx;
				var castable = objectSide.GetObject<IUCastable>();
				var castType = CastTypeOf(other);
				if (castable != null && castType != UCastType.None && castable.IsCastable(castType))
				{
					return other;
				}
				return USvType.Null;
			}
			if (tx == USvType.Array || ty == USvType.Array)
			{
				return tx == ty ? USvType.Array : USvType.Null;
			}
			if (tx == ty)
			{
				return tx;
			}
			if (tx == USvType.Bool || ty == USvType.Bool)
			{
				return USvType.Bool;
			}
			if (tx == USvType.String || ty == USvType.String)
			{
				var text = (string)(tx == USvType.String ? x : y).Data;
				var other = tx == USvType.String ? ty : tx;
				var otherSv = tx == USvType.String ? y : x;
				if (other == USvType.Binary)
				{
					return USvType.Binary;
				}
				if (other == USvType.Char || !UStringUtils.IsNumericCapable(text))
				{
					return USvType.String;
				}
				if (other == USvType.Float || other == USvType.Double || !UStringUtils.IsIntegerCapable(text))
				{
					return USvType.Double;
				}
				if ((other == USvType.UInt64 || other == USvType.UIntPtr) && !text.TrimStart().StartsWith("-"))
				{
					return USvType.UInt64;
				}
				return otherSv.Type == USvType.IntPtr ? USvType.IntPtr : USvType.Int64;
			}
			if (tx == USvType.Binary || ty == USvType.Binary)
			{
				return USvType.Binary;
			}
			if (tx == USvType.Double || ty == USvType.Double || tx == USvType.Float || ty == USvType.Float)
			{
				return USvType.Double;
			}
			var xUnsigned = tx == USvType.UInt64 || tx == USvType.UIntPtr || tx == USvType.Char;
			var yUnsigned = ty == USvType.UInt64 || ty == USvType.UIntPtr || ty == USvType.Char;
			if (xUnsigned && yUnsigned)
			{
				return USvType.UInt64;
			}
			if (xUnsigned != yUnsigned)
			{
				var signedSide = xUnsigned ? y : x;
				var unsignedKind = xUnsigned ? tx : ty;
				if (unsignedKind != USvType.Char && signedSide.ToInt64() >= 0)
				{
					return USvType.UInt64;
				}
			}
			return USvType.Int64;
		}

		/// <summary>
		/// The kind a value compares as: disposed values and the kinds without content count as
		/// Null.
		/// </summary>
		private static USvType ComparableKind(USv value)
		{
			if (value.IsDisposed)
			{
				return USvType.Null;
			}
			switch (value.Type)
			{
				case USvType.Error:
				case USvType.Undefined:
				case USvType.None:
					return USvType.Null;
				default:
					return value.Type;
			}
		}

		private static UCastType CastTypeOf(USvType type)
		{
			switch (type)
			{
				case USvType.Bool: return UCastType.Bool;
				case USvType.Char: return UCastType.Char;
				case USvType.Int64: return UCastType.Int64;
				case USvType.UInt64: return UCastType.UInt64;
				case USvType.Float: return UCastType.Float;
				case USvType.Double: return UCastType.Double;
				case USvType.String: return UCastType.String;
				case USvType.IntPtr: return UCastType.IntPtr;
				case USvType.UIntPtr: return UCastType.UIntPtr;
				case USvType.Binary: return UCastType.Binary;
				default: return UCastType.None;
			}
		}

		/// <summary>
		/// Brings x to a kind the scalar operators can combine with y, before they switch on x's
		/// kind: a whole number meeting a floating value (or text with a fraction) becomes a
		/// Double, a Float meeting a Double becomes a Double, Bool meeting another integer kind
		/// becomes that integer, numeric text becomes Int64 or Double (text meeting text is left
		/// alone, so + joins it), an empty x takes y's kind with a zero value, and an object that
		/// casts to y's kind (a .NET number, say) takes that value.
		/// </summary>
		public void ConvertToDoubleOrIntIfPossible(USv y)
		{
			if (y is null)
			{
				return;
			}
			var other = y.IsDisposed ? USvType.Null : y.Type;
			var otherFloating = other == USvType.Float || other == USvType.Double || (other == USvType.String && IsFractionText((string)y.Data));

			switch (Type)
			{
				case USvType.Null:
				case USvType.Error:
				case USvType.Undefined:
				case USvType.None:
					switch (other)
					{
						case USvType.Bool: ChangeToBool(); break;
						case USvType.Char: ChangeToChar(); break;
						case USvType.UInt64: ChangeToUInt64(); break;
						case USvType.IntPtr: ChangeToIntPtr(); break;
						case USvType.UIntPtr: ChangeToUIntPtr(); break;
						case USvType.Float: ChangeToFloat(); break;
						case USvType.Double: ChangeToDouble(); break;
						case USvType.String:
							if (!UStringUtils.IsNumericCapable((string)y.Data)) ChangeToString();
							else if (otherFloating) ChangeToDouble();
							else ChangeToInt64();
							break;
						default: ChangeToInt64(); break;
					}
					return;

				case USvType.Bool:
					if (otherFloating)
					{
						ChangeToDouble();
					}
					else if (other == USvType.UInt64 || other == USvType.UIntPtr)
					{
						ChangeToUInt64();
					}
					else if (other == USvType.Char || other == USvType.Int64 || other == USvType.IntPtr ||
					         (other == USvType.String && UStringUtils.IsIntegerCapable((string)y.Data)))
					{
						ChangeToInt64();
					}
					return;

				case USvType.Char:
				case USvType.Int64:
				case USvType.UInt64:
				case USvType.IntPtr:
				case USvType.UIntPtr:
					if (otherFloating)
					{
						ChangeToDouble();
					}
					return;

				case USvType.Float:
					if (other == USvType.Double || (other == USvType.String && otherFloating))
					{
						ChangeToDouble();
					}
					return;

				case USvType.String:
				{
					if (other == USvType.String)
					{
						return;
					}
					var text = (string)Data;
					if (!UStringUtils.IsNumericCapable(text))
					{
						return;
					}
					if (otherFloating || !UStringUtils.IsIntegerCapable(text))
					{
						ChangeToDouble();
					}
					else
					{
						ChangeToInt64();
					}
					return;
				}

				case USvType.Object:
				{
					var castable = GetObject<IUCastable>();
					var castType = CastTypeOf(other);
					if (castable != null && castType != UCastType.None && castable.IsCastable(castType))
					{
						SetValueSv(castable.CastTo(castType));
					}
					return;
				}
			}
		}

		/// <summary>
		/// Text that is a number but not a whole one, such as "1.5" or "2e3".
		/// </summary>
		private static bool IsFractionText(string text)
		{
			return UStringUtils.IsFloatCapable(text) && !UStringUtils.IsIntegerCapable(text);
		}

		#endregion

		#region Vector operations

		/// <summary>
		/// Takes over an operator for the operands the scalar code cannot combine, changing x in
		/// place, and reports whether it did. An object that overloads the operator (IUOperable)
		/// runs its overload. An array applies the operation to each of its values, with the value
		/// of y under the same key when y is an array too (keys y lacks are left alone), or with y
		/// itself otherwise. A scalar x meeting an array y becomes an array of x combined with each
		/// of y's values. Two strings combine character by character for &amp; | ^ (DoStrVop), and
		/// binary data byte by byte.
		/// </summary>
		public static bool HandleVops(USv x, USv x2, UVops op)
		{
			if (x is null || x2 is null)
			{
				return false;
			}

			switch (x.Type)
			{
				case USvType.Object:
				{
					var operable = x.GetObject<IUOperable>();
					var opType = OperationTypeOf(op);
					if (operable != null && operable.IsOperable(opType))
					{
						var result = operable.Operate(opType, x2, true);
						// An overload that changed the object itself may hand back nothing or the
						// object; anything else becomes the new value.
						if (!(result is null) && result.Type != USvType.Null &&
						    !(result.Type == USvType.Object && result.GetObject().Id == x.GetObject().Id))
						{
							x.SetValueSv(result);
						}
						return true;
					}
					return false;
				}

				case USvType.Array:
				{
					var av = x.GetArray();
					if (!EnterArray(av))
					{
						return true;
					}
					try
					{
						var other = x2.Type == USvType.Array ? x2.GetArray() : null;
						foreach (var pair in av.GetHash())
						{
							if (other != null)
							{
								var match = other.Find(pair.Key);
								if (match is null)
								{
									continue;
								}
								ApplyVop(pair.Value, match, op);
							}
							else
							{
								ApplyVop(pair.Value, x2, op);
							}
						}
					}
					finally
					{
						LeaveArray(av);
					}
					return true;
				}
			}

			if (x2.Type == USvType.Array)
			{
				var result = new UAv();
				foreach (var pair in x2.GetArray().GetHash())
				{
					var element = x.Clone();
					ApplyVop(element, pair.Value, op);
					result.Set(pair.Key, element);
				}
				x.SetValueArray(result);
				return true;
			}

			var bitwise = op == UVops.And || op == UVops.Or || op == UVops.Xor;
			if (bitwise && x.Type == USvType.String && x2.Type == USvType.String)
			{
				DoStrVop((int)op, x, (string)x.Data, (string)x2.Data);
				return true;
			}
			if (bitwise && x.Type == USvType.Binary)
			{
				var a = x.ToBinary().ToByteArray();
				var b = x2.ToBinary().ToByteArray();
				var length = op == UVops.Or ? Math.Max(a.Length, b.Length) : Math.Min(a.Length, b.Length);
				var bytes = new byte[length];
				for (var i = 0; i < length; i++)
				{
					var l = i < a.Length ? a[i] : (byte)0;
					var r = i < b.Length ? b[i] : (byte)0;
					bytes[i] = (byte)(op == UVops.And ? l & r : op == UVops.Or ? l | r : l ^ r);
				}
				x.SetValueBinary(new UByteString(bytes, true));
				return true;
			}
			return false;
		}

		private static void ApplyVop(USv x, USv y, UVops op)
		{
			switch (op)
			{
				case UVops.And: _ = x & y; break;
				case UVops.Or: _ = x | y; break;
				case UVops.Xor: _ = x ^ y; break;
				case UVops.Add: _ = x + y; break;
				case UVops.Sub: _ = x - y; break;
				case UVops.Mul: _ = x * y; break;
				case UVops.Divide: _ = x / y; break;
				case UVops.Modulo: _ = x % y; break;
				case UVops.LeftShift: _ = x << y.ToInt32(); break;
				case UVops.RightShift: _ = x >> y.ToInt32(); break;
				case UVops.Power: Power(x, y); break;
			}
		}

		private static bool EnterArray(UAv av)
		{
			if (_vopsArrays == null)
			{
				_vopsArrays = new HashSet<UAv>();
			}
			return _vopsArrays.Add(av);
		}

		private static void LeaveArray(UAv av)
		{
			_vopsArrays?.Remove(av);
		}

		private static UOperationType OperationTypeOf(UVops op)
		{
			switch (op)
			{
				case UVops.And: return UOperationType.BitwiseAndEq;
				case UVops.Or: return UOperationType.BitwiseOrEq;
				case UVops.Xor: return UOperationType.BitwiseXorEq;
				case UVops.Add: return UOperationType.PlusEq;
				case UVops.Sub: return UOperationType.MinusEq;
				case UVops.Mul: return UOperationType.MultiplyEq;
				case UVops.Divide: return UOperationType.DivideEq;
				case UVops.Modulo: return UOperationType.ModulusEq;
				case UVops.LeftShift: return UOperationType.BitwiseShiftLeftEq;
				case UVops.RightShift: return UOperationType.BitwiseShiftRightEq;
				case UVops.Power: return UOperationType.ExponentsEq;
				default: return UOperationType.None;
			}
		}

		/// <summary>
		/// Combines two strings character by character into result, which becomes a string.
		/// Operation codes are those of UVops: 0 And and 2 Xor keep the length of the shorter
		/// string, 1 Or the length of the longer one (the missing characters count as 0). Any
		/// other code leaves a copy of a.
		/// </summary>
		public static void DoStrVop(int op, USv result, string a, string b)
		{
			a = a ?? "";
			b = b ?? "";
			char[] chars;
			switch ((UVops)op)
			{
				case UVops.And:
				case UVops.Xor:
				{
					chars = new char[Math.Min(a.Length, b.Length)];
					for (var i = 0; i < chars.Length; i++)
					{
						chars[i] = (UVops)op == UVops.And ? (char)(a[i] & b[i]) : (char)(a[i] ^ b[i]);
					}
					break;
				}
				case UVops.Or:
				{
					chars = new char[Math.Max(a.Length, b.Length)];
					for (var i = 0; i < chars.Length; i++)
					{
						var l = i < a.Length ? a[i] : '\0';
						var r = i < b.Length ? b[i] : '\0';
						chars[i] = (char)(l | r);
					}
					break;
				}
				default:
					chars = a.ToCharArray();
					break;
			}
			result?.SetValueString(new string(chars));
		}

		#endregion
	}
}
