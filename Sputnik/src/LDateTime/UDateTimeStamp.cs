/*
 * Represents a point in time as a year plus the seconds and milliseconds elapsed since January 1
 * of that year, where Seconds may run past the end of the year. Arithmetic and most conversions go
 * through a file-time tick count (100 ns per tick) that ToFileTime builds from Year. FromFileTime
 * turns that count back into a new stamp, so the Add methods and operators return new objects
 * rather than changing the instance. ToCalendarDate, ConvertYear and the subtraction operators
 * instead fold whole 365- or 366-day years into or out of Seconds. Equality, ordering and hashing
 * use only the three stored fields. The binary form carries those fields and backs Clone and
 * GetHashCode.
 */
using System;
using Sputnik.LBinary;
using Sputnik.LEngine;
using Sputnik.LEnums;
using Sputnik.LHashers;
using Sputnik.LStructs;
namespace Sputnik.LDateTime;
/// <summary>
/// UDateTimeStamp Object.
/// </summary>
public partial class UDateTimeStamp
{
	/// <summary>
	/// Year that Seconds and Milliseconds count from; 0 marks an unset stamp, as IsValid checks and
	/// as the default constructor and failed conversions produce.
	/// </summary>
	public ushort Year;

	/// <summary>
	/// ToFileTime adds this as Milliseconds × 10000 ticks, and nothing here keeps it below 1000.
	/// </summary>
	public ushort Milliseconds;

	/// <summary>
	/// Not limited to one year's length: ToCalendarDate rolls any excess into later years.
	/// </summary>
	public uint Seconds;

	/// <summary>
	/// Constructor
	/// </summary>
	public UDateTimeStamp()
	{
		this.Year = 0;
		this.Milliseconds = 0;
		this.Seconds = 0;
	}

	/// <summary>
	/// Constructor
	/// </summary>
	public UDateTimeStamp(ushort year, ushort milliseconds, uint seconds)
	{
		this.Year = year;
		this.Milliseconds = milliseconds;
		this.Seconds = seconds;
	}

	/// <summary>
	/// Copies by writing the fields to binary and reading them back, so ToBinary and FromBinary
	/// must cover every field for a clone to be complete.
	/// </summary>
	public UDateTimeStamp Clone()
	{
		return FromBinary(ToBinary());
	}

	/// <summary>
	/// Same as the == operator, so a null argument gives false.
	/// </summary>
	public bool Equals(UDateTimeStamp dts)
	{
		return this == dts;
	}

	public bool Equals(UCalendarDate cd)
	{
		if ((object)cd == null)
		{
			return false;
		}
		return this == cd.ToDateTimeStamp();
	}

	public bool Equals(DateTime dt)
	{
		return this == UCalendarDate.FromDateTime(dt).ToDateTimeStamp();
	}

	public override bool Equals(object obj)
	{
		if (obj == null)
		{
			return false;
		}
		if ((object)this == obj)
		{
			return true;
		}
		// Matches exact runtime types, so an instance of a type derived from UCalendarDate or
		// UDateTimeStamp falls through to false; a DateTime arrives boxed and is unboxed first.
		Type type = obj.GetType();
		if (type == typeof(UCalendarDate))
		{
			return Equals((UCalendarDate)obj);
		}
		if (type == typeof(UDateTimeStamp))
		{
			return Equals((UDateTimeStamp)obj);
		}
		if (obj is DateTime)
		{
			DateTime dt = (DateTime)obj;
			return Equals(dt);
		}
		return false;
	}

	public override int GetHashCode()
	{
		// Hashes the binary form with UCrc32 and reads the first four bytes, so stamps with equal
		// fields, which == treats as equal, get equal hashes.
		byte[] ba = ToBinary();
		byte[] ba2 = new UCrc32().ComputeHash(ba);
		return UBitConverter.ToInt32(ba2, 0);
	}

	/// <summary>
	/// Checks if the current UDateTimeStamp is valid.
	/// </summary>
	public bool IsValid()
	{
		return this.Year > 0;
	}

	/// <summary>
	/// Convert the seconds field with a leap year to one of inYear number of seconds.
	/// </summary>
	/// <returns>True if successful, false otherwise</returns>
	public bool ConvertYear(uint inYear)
	{
		if (inYear == 0)
		{
			return false;
		}
		// Each step moves Year one toward inYear and shifts a whole year's seconds between Year
		// and Seconds. Going down adds the length of the year entered: Year 2001, Seconds 10,
		// inYear 2000 gives Seconds 31622410, since 2000 is a leap year.
		while (this.Year != inYear)
		{
			uint num;
			if (this.Year > inYear)
			{
				// 31622400 is 366 × 86400 and 31536000 is 365 × 86400.
				num = (UDateTime.IsLeapYear(this.Year - 1u) ? 31622400u : 31536000u);
				this.Year--;
				this.Seconds += num;
			}
			else
			{
				num = (UDateTime.IsLeapYear(this.Year) ? 31622400u : 31536000u);
				// Going up needs at least the current year's length in Seconds. Returning false
				// here keeps the steps already taken, so Year and Seconds may have moved partway
				// toward inYear.
				if (this.Seconds < num)
				{
					return false;
				}
				this.Year++;
				this.Seconds -= num;
			}
		}
		return true;
	}

	public UDateTimeStamp Add(TimeSpan ts)
	{
		// The cast truncates TotalMilliseconds toward zero, dropping sub-millisecond parts of the
		// span.
		return AddMilliseconds((long)ts.TotalMilliseconds);
	}

	public UDateTimeStamp Subtract(TimeSpan ts)
	{
		return AddMilliseconds(-(long)ts.TotalMilliseconds);
	}

	public UDateTimeStamp AddTicks(ulong ticks)
	{
		// Zero still returns a clone, not this instance. Otherwise the tick count is shifted and a
		// new stamp is built from it.
		if (ticks == 0L)
		{
			return Clone();
		}
		UFileTime fileTime = ToFileTime();
		fileTime.FromMultiInt(new UMultiInt(fileTime.ToMultiInt().Quad + ticks));
		return FromFileTime(fileTime);
	}

	public UDateTimeStamp SubtractTicks(ulong ticks)
	{
		if (ticks == 0L)
		{
			return Clone();
		}
		UFileTime fileTime = ToFileTime();
		fileTime.FromMultiInt(new UMultiInt(fileTime.ToMultiInt().Quad - ticks));
		return FromFileTime(fileTime);
	}

	/// <summary>
	/// The first argument is the unit length in milliseconds; it is scaled by |value| and by 10000
	/// ticks per millisecond, then added or subtracted by value's sign. AddMinutes(2) passes 60000
	/// and 2, giving 60000 × 2 × 10000 = 1,200,000,000 ticks, 120 s.
	/// </summary>
	private UDateTimeStamp AddMilliseconds(ulong milliseconds, long value)
	{
		if (value == 0)
		{
			return Clone();
		}
		UFileTime fileTime = ToFileTime();
		ulong num = fileTime.ToMultiInt().Quad;
		ulong num2 = milliseconds * (ulong)Math.Abs(value) * 10000;
		if (value > 0)
		{
			num += num2;
		}
		else
		{
			num -= num2;
		}
		fileTime.FromMultiInt(new UMultiInt(num));
		return FromFileTime(fileTime);
	}

	public UDateTimeStamp AddMilliseconds(long milliseconds)
	{
		return AddMilliseconds(1uL, milliseconds);
	}

	public UDateTimeStamp AddSeconds(ulong seconds, long value)
	{
		return AddMilliseconds(seconds * 1000, value);
	}

	public UDateTimeStamp AddSeconds(long seconds)
	{
		return AddMilliseconds(1000uL, seconds);
	}

	public UDateTimeStamp AddMinutes(long value)
	{
		return AddSeconds(60uL, value);
	}

	public UDateTimeStamp AddHours(long value)
	{
		return AddSeconds(3600uL, value);
	}

	public UDateTimeStamp AddDays(long value)
	{
		return AddSeconds(86400uL, value);
	}

	public UDateTimeStamp AddWeeks(long value)
	{
		return AddSeconds(604800uL, value);
	}

	public UDateTimeStamp AddMonths(long value)
	{
		// 2628000 is 31536000 / 12, a twelfth of a 365-day year, so this adds fixed steps of about
		// 30.4 days rather than calendar months.
		return AddSeconds(2628000uL, value);
	}

	public UDateTimeStamp AddYears(long value)
	{
		// A fixed 365-day year; AddLeapYears uses 366 days, and neither checks which years are
		// crossed.
		return AddSeconds(31536000uL, value);
	}

	public UDateTimeStamp AddLeapYears(long value)
	{
		return AddSeconds(31622400uL, value);
	}

	public static UDateTimeStamp GetDateTimeStampNow()
	{
		// Built from local wall-clock time; the UtcNow variant below uses UTC.
		USystemTime time = new USystemTime(DateTime.Now);
		return FromSystemTime(time);
	}

	public static UDateTimeStamp GetDateTimeStampUtcNow()
	{
		USystemTime time = new USystemTime(DateTime.UtcNow);
		return FromSystemTime(time);
	}

	public UCalendarDate ToCalendarDate()
	{
		UCalendarDate result = new UCalendarDate();
		// A stamp with Year 0 returns a fresh UCalendarDate with no fields set here.
		if (!IsValid())
		{
			return result;
		}
		result.Year = (short)Year;
		uint num = Seconds;
		// Rolls whole years out of Seconds, using the length of each year it leaves, so an
		// overflowing Seconds lands in a later year.
		while (true)
		{
			uint num2 = (UDateTime.IsLeapYear((ushort)result.Year) ? 31622400u : 31536000u);
			if (num < num2)
			{
				break;
			}
			result.Year++;
			num -= num2;
		}

		// Seconds from January 1 to the first of each month in a 365-day year; February starts at
		// 31 × 86400 = 2678400.
		uint[] array = new uint[12]
		{
			/* January   */ 0,
			/* February  */ 2678400,
			/* March     */ 5097600,
			/* April     */ 7776000,
			/* May       */ 10368000,
			/* June      */ 13046400,
			/* July      */ 15638400,
			/* August    */ 18316800,
			/* September */ 20995200,
			/* October   */ 23587200,
			/* November  */ 26265600,
			/* December  */ 28857600
		};
		// In a leap year, months from March onward start one day later, so indexes 2 to 11 gain
		// 86400.
		if (UDateTime.IsLeapYear((ushort)result.Year))
		{
			for (int i = 2; i < 12; i++)
			{
				array[i] += 86400u;
			}
		}
		result.Month = 1;
		// Stops at the first month whose start is at or past num, and the check below steps back
		// when num lies before it. num 100 reaches February, then steps back to January. num
		// 2678400 stays on February, giving February 1. Past December's start, the Month < 12
		// bound holds it at 12.
		while (num > array[result.Month - 1] && result.Month < 12)
		{
			result.Month++;
		}
		if (num < array[result.Month - 1])
		{
			result.Month--;
		}
		num -= array[result.Month - 1];
		// The remainder is seconds into the month; Day is 1-based, and hours, minutes and seconds
		// are peeled off in turn, so 100 s gives Day 1, 00:01:40.
		result.Day = (short)(num / 86400 + 1);
		num -= (uint)((result.Day - 1) * 86400);
		result.Hour = (short)(num / 3600);
		num -= (uint)(result.Hour * 3600);
		result.Minute = (short)(num / 60);
		num -= (uint)(result.Minute * 60);
		result.Second = (short)num;
		result.Millisecond = (short)Milliseconds;
		result.WeekDay = (short)UDateTime.CalculateWeekDay((uint)result.Year, (uint)result.Month, (uint)result.Day);
		return result;
	}

	public static UDateTimeStamp FromCalendarDate(UCalendarDate date)
	{
		return date.ToDateTimeStamp();
	}

	public ulong ToTicks()
	{
		UFileTime fileTime = ToFileTime();
		// The file-time tick count, which differs from the DateTime ticks that ToDateTimeTicks
		// returns.
		ulong quad = new UMultiInt(fileTime).Quad;
		return quad;
	}

	public static UDateTimeStamp FromTicks(ulong ticks)
	{
		UFileTime fileTime = default(UFileTime);
		UMultiInt uMultiInt = new UMultiInt(ticks);
		fileTime.dwLowDateTime = uMultiInt.Low;
		fileTime.dwHighDateTime = uMultiInt.High;
		return FromFileTime(fileTime);
	}

	public ulong ToUnixTime()
	{
		UFileTime ft = ToFileTime();
		ulong result = UDateTime.FileTimeToUnixTime(ft, out var _);
		return result;
	}

	public ulong ToUnixTime(out ulong remainder)
	{
		UFileTime ft = ToFileTime();
		// remainder gets whatever FileTimeToUnixTime reports beyond the returned value; the other
		// overload discards it.
		ulong result = UDateTime.FileTimeToUnixTime(ft, out remainder);
		return result;
	}

	public static UDateTimeStamp FromUnixTime(ulong unixTime)
	{
		UFileTime ft = default(UFileTime);
		UDateTime.UnixTimeToFileTime(unixTime, ref ft, 0uL);
		return FromFileTime(ft);
	}

	public UFileTime ToFileTime()
	{
		// Starts from January 1 of Year at 00:00:00.000 and adds Seconds × 10^7 and Milliseconds ×
		// 10^4 ticks. If this base conversion fails, the default file time is returned without
		// those additions.
		USystemTime lpSystemTime = new USystemTime
		{
			wYear = Year,
			wMonth = 1,
			wDayOfWeek = 0,
			wDay = 1,
			wHour = 0,
			wMinute = 0,
			wSecond = 0,
			wMilliseconds = 0
		};
		UFileTime uFileTime = default(UFileTime);
		if (!UDateTime.SystemTimeToFileTime(ref lpSystemTime, ref uFileTime))
		{
			return default(UFileTime);
		}
		ulong num = new UMultiInt(uFileTime).Quad;
		// Multiplying as long keeps the largest Seconds, about 4.29e9, times 10^7 (about 4.3e16)
		// in range.
		num += (ulong)((long)Seconds * 10000000L);
		num += (ulong)((long)Milliseconds * 10000L);
		uFileTime.FromMultiInt(new UMultiInt(num));
		return uFileTime;
	}

	public static UDateTimeStamp FromFileTime(UFileTime ft)
	{
		// A failed conversion yields an empty stamp with Year 0, which IsValid reports as invalid.
		if (!UDateTime.FileTimeToSystemTime(ref ft, out var lpSystemTime))
		{
			return new UDateTimeStamp();
		}
		UDateTimeStamp result = FromSystemTime(lpSystemTime);
		return result;
	}

	public USystemTime ToSystemTime()
	{
		UFileTime ft = ToFileTime();
		if (!UDateTime.FileTimeToSystemTime(ref ft, out var lpSystemTime))
		{
			return default(USystemTime);
		}
		return lpSystemTime;
	}

	public DateTime ToDateTime()
	{
		try
		{
			// Reads the file-time count as DateTime ticks from year 1, then moves it forward 1600
			// years to align the origins. Any exception, such as a result past DateTime's range,
			// gives DateTime.MinValue.
			DateTime dateTime = new DateTime((long)ToTicks());
			dateTime = dateTime.AddYears(1600);
			return dateTime;
		}
		catch
		{
			return DateTime.MinValue;
		}
	}

	public static UDateTimeStamp FromDateTime(DateTime date)
	{
		USystemTime time = new USystemTime(date);
		return FromSystemTime(time);
	}

	public long ToDateTimeTicks()
	{
		return ToDateTime().Ticks;
	}

	public static UDateTimeStamp FromDateTimeTicks(long ticks)
	{
		try
		{
			// Ticks outside DateTime's range throw, and the catch falls back to the stamp for
			// file-time tick 0.
			DateTime date = new DateTime(ticks);
			return FromDateTime(date);
		}
		catch
		{
			return FromTicks(0uL);
		}
	}

	public byte[] ToBinary()
	{
		using UByteBuffer uByteBuffer = new UByteBuffer();
		// Year, Milliseconds, Seconds in this order; FromBinary reads the same order with the same
		// pack codes, so the two must change together.
		uByteBuffer.AppendPack('n', Year);
		uByteBuffer.AppendPack('n', Milliseconds);
		uByteBuffer.AppendPack('N', Seconds);
		return uByteBuffer.ReadAll();
	}

	public static UDateTimeStamp FromBinary(byte[] data)
	{
		using UByteBuffer uByteBuffer = new UByteBuffer(data);
		USv num = uByteBuffer.ReadUnpack('n');
		USv num2 = uByteBuffer.ReadUnpack('n');
		USv num3 = uByteBuffer.ReadUnpack('N');
		return new UDateTimeStamp((ushort)num, (ushort)num2, (uint)num3);
	}

	public override string ToString()
	{
		string result = UDateTime.DateToText(this, UCalendarDateToText.AbbrevDateText | UCalendarDateToText.TimeWithSecsText);
		return result;
	}

	public string ToString(UCalendarDateToText flags)
	{
		string result = UDateTime.DateToText(this, flags);
		return result;
	}

	public string ToString(string format)
	{
		UFormatTime uFormatTime = new UFormatTime("");
		ulong ticks = ToTicks();
		// A result flagged as an array yields an empty string instead of a date.
		UFormatTimeRet uFormatTimeRet = uFormatTime.Format(format, ticks, useDate: true);
		if (uFormatTimeRet.IsArray)
		{
			return "";
		}
		return uFormatTimeRet.FormattedDate;
	}

	public static bool operator ==(UDateTimeStamp us, UDateTimeStamp dts)
	{
		// Compares the stored fields without folding years, and gives false when either operand is
		// null, including when both are, so != then gives true.
		if ((object)us == null)
		{
			return false;
		}
		if ((object)dts == null)
		{
			return false;
		}
		return us.Year == dts.Year && us.Seconds == dts.Seconds && us.Milliseconds == dts.Milliseconds;
	}

	public static bool operator ==(UDateTimeStamp us, UCalendarDate cd)
	{
		if ((object)us == null)
		{
			return false;
		}
		if ((object)cd == null)
		{
			return false;
		}
		// The calendar date becomes a stamp first, then the fields are compared.
		UDateTimeStamp uDateTimeStamp = cd.ToDateTimeStamp();
		return us.Year == uDateTimeStamp.Year && us.Seconds == uDateTimeStamp.Seconds && us.Milliseconds == uDateTimeStamp.Milliseconds;
	}

	public static bool operator ==(UDateTimeStamp us, DateTime dt)
	{
		if ((object)us == null)
		{
			return false;
		}
		UDateTimeStamp uDateTimeStamp = UCalendarDate.FromDateTime(dt).ToDateTimeStamp();
		return us.Year == uDateTimeStamp.Year && us.Seconds == uDateTimeStamp.Seconds && us.Milliseconds == uDateTimeStamp.Milliseconds;
	}

	public static bool operator !=(UDateTimeStamp us, UDateTimeStamp dts)
	{
		return !(us == dts);
	}

	public static bool operator !=(UDateTimeStamp us, UCalendarDate cd)
	{
		return !(us == cd);
	}

	public static bool operator !=(UDateTimeStamp us, DateTime dt)
	{
		return !(us == dt);
	}

	public static bool operator >(UDateTimeStamp us, UDateTimeStamp dts)
	{
		// Lexicographic on Year, then Seconds, then Milliseconds; a stamp whose Seconds runs past
		// its year still orders by its stored Year. Operands are dereferenced unchecked, so null
		// throws NullReferenceException.
		if (us.Year > dts.Year)
		{
			return true;
		}
		if (us.Year != dts.Year)
		{
			return false;
		}
		if (us.Seconds > dts.Seconds)
		{
			return true;
		}
		if (us.Seconds != dts.Seconds)
		{
			return false;
		}
		if (us.Milliseconds > dts.Milliseconds)
		{
			return true;
		}
		return false;
	}

	public static bool operator <(UDateTimeStamp us, UDateTimeStamp dts)
	{
		if (us.Year < dts.Year)
		{
			return true;
		}
		if (us.Year != dts.Year)
		{
			return false;
		}
		if (us.Seconds < dts.Seconds)
		{
			return true;
		}
		if (us.Seconds != dts.Seconds)
		{
			return false;
		}
		if (us.Milliseconds < dts.Milliseconds)
		{
			return true;
		}
		return false;
	}

	public static bool operator >=(UDateTimeStamp us, UDateTimeStamp dts)
	{
		if (us.Year > dts.Year)
		{
			return true;
		}
		if (us.Year != dts.Year)
		{
			return false;
		}
		if (us.Seconds > dts.Seconds)
		{
			return true;
		}
		if (us.Seconds != dts.Seconds)
		{
			return false;
		}
		// Same order as >, with equality allowed only in this last test.
		if (us.Milliseconds >= dts.Milliseconds)
		{
			return true;
		}
		return false;
	}

	public static bool operator <=(UDateTimeStamp us, UDateTimeStamp dts)
	{
		if (us.Year < dts.Year)
		{
			return true;
		}
		if (us.Year != dts.Year)
		{
			return false;
		}
		if (us.Seconds < dts.Seconds)
		{
			return true;
		}
		if (us.Seconds != dts.Seconds)
		{
			return false;
		}
		if (us.Milliseconds <= dts.Milliseconds)
		{
			return true;
		}
		return false;
	}

	/// <summary>
	/// This works on a copy, so the passed instance and other references to it keep their value.
	/// </summary>
	public static UDateTimeStamp operator +(UDateTimeStamp us, int seconds)
	{
		// Zero returns the operand itself, not a copy, and a negative count goes to the - operator
		// negated.
		if (seconds == 0)
		{
			return us;
		}
		if (seconds < 0)
		{
			us -= -seconds;
			return us;
		}
		us = us.Clone();
		while ((long)us.Seconds + seconds < seconds)
		{
			uint num = (UDateTime.IsLeapYear(us.Year) ? 31622400u : 31536000u);
			if (us.Seconds < num)
			{
				return us;
			}
			us.Year++;
			us.Seconds -= num;
		}
		us.Seconds += (uint)seconds;
		return us;
	}

	public static UDateTimeStamp operator -(UDateTimeStamp us, int seconds)
	{
		if (seconds == 0)
		{
			// As with +, zero returns the same instance and a negative count goes to + negated.
			return us;
		}
		if (seconds < 0)
		{
			us += -seconds;
			return us;
		}
		us = us.Clone();
		// Borrows years while Seconds is too small, adding the length of the year entered. Year
		// 2001, Seconds 5, minus 10 gives Year 2000, Seconds 31622405, then 31622395.
		while ((long)us.Seconds < seconds)
		{
			// At Year 1 borrowing stops and the copy returns without the subtraction.
			if (us.Year <= 1)
			{
				return us;
			}
			uint num = (UDateTime.IsLeapYear(us.Year - 1u) ? 31622400u : 31536000u);
			us.Year--;
			us.Seconds += num;
		}
		us.Seconds -= (uint)seconds;
		return us;
	}

	/// <summary>
	/// Both locals are copies of the operands, so the year folding below leaves the callers'
	/// objects as they were. The later stamp's year is folded into its Seconds until both share a
	/// year. For example, 2001 with 10 s minus 2000 with 0 s folds the leap year 2000 and gives
	/// 31622410.
	/// </summary>
	public static uint operator -(UDateTimeStamp us, UDateTimeStamp dts)
	{
		UDateTimeStamp uDateTimeStamp = us.Clone();
		UDateTimeStamp uDateTimeStamp2 = dts.Clone();
		while (uDateTimeStamp.Year > uDateTimeStamp2.Year)
		{
			if (UDateTime.IsLeapYear(uDateTimeStamp.Year - 1u))
			{
				uDateTimeStamp.Seconds += 31622400u;
			}
			else
			{
				uDateTimeStamp.Seconds += 31536000u;
			}
			uDateTimeStamp.Year--;
		}
		// Mirrors the loop above for when dts has the later year.
		while (uDateTimeStamp.Year < uDateTimeStamp2.Year)
		{
			if (UDateTime.IsLeapYear(uDateTimeStamp2.Year - 1u))
			{
				uDateTimeStamp2.Seconds += 31622400u;
			}
			else
			{
				uDateTimeStamp2.Seconds += 31536000u;
			}
			uDateTimeStamp2.Year--;
		}
		// Milliseconds are divided by 1000 in integer arithmetic, so 999 adds nothing and the
		// result counts whole seconds.
		return uDateTimeStamp.Seconds + uDateTimeStamp.Milliseconds / 1000u - uDateTimeStamp2.Seconds - uDateTimeStamp2.Milliseconds / 1000u;
	}

	public static explicit operator UCalendarDate(UDateTimeStamp date)
	{
		if ((object)date != null)
		{
			return date.ToCalendarDate();
		}
		return new UCalendarDate();
	}

	public static explicit operator DateTime(UDateTimeStamp date)
	{
		if ((object)date != null)
		{
			return date.ToDateTime();
		}
		// The same value as the DateTime.MinValue that ToDateTime returns on failure.
		return default(DateTime);
	}
}
