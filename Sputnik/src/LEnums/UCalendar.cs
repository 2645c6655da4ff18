using System;

namespace Sputnik.LEnums {
	public enum UCalendar : ulong {
		/// <summary>
		/// Fixed calendar constants as unsigned 64-bit values, since several exceed the Int32
		/// range.
		/// </summary>
		YearMonths  = 12,
		YearDays    = 365,
		/// <summary>
		/// Derived values: 365 × 24 = 8760 hours, and 8760 × 60 = 525600 minutes.
		/// </summary>
		YearHours   = 8760,
		YearMinutes = 525600,
		YearSeconds = 31536000,

		LeapYearDays    = 366,
		/// <summary>
		/// A leap year adds one day: 366 × 24 = 8784 hours, and 8784 × 3600 = 31622400 seconds.
		/// </summary>
		LeapYearHours   = 8784,
		LeapYearMinutes = 527040,
		LeapYearSeconds = 31622400,

		WeekDays    = 7,
		WeekHours   = 168,
		WeekMinutes = 10080,
		WeekSeconds = 604800,

		DayHours   = 24,
		DayMinutes = 1440,
		DaySeconds = 86400,

		HourMinutes = 60,
		HourSeconds = 3600,

		MinuteSeconds      = 60,
		MinuteMilliseconds = 60000,

		SecondMilliseconds = 1000,

		EpochWeekDay = 1,
		EpochYear    = 1601,

		/// <summary>
		/// A tick is 100 ns, giving 10000 per millisecond and 10000000 per second.
		/// </summary>
		TicksPerMillisecond = 10000,
		TicksPerSecond      = 10000000,
		/// <summary>
		/// TicksPerMinutes is 10000000 × 60. TicksPerHour multiplies that by 60.
		/// </summary>
		TicksPerMinutes     = 600000000,
		TicksPerHour        = 36000000000,
		/// <summary>
		/// This equals TicksPerHour × 24. A day of 100 ns ticks is 864000000000.
		/// </summary>
		TicksPerDay         = 864000000000,

		DaysPerYear    = 365,
		/// <summary>
		/// 4 × 365 + 1 leap day = 1461. A century drops one leap day (36524), and 400 years adds it
		/// back (146097).
		/// </summary>
		DaysPer4Years  = 1461,
		DaysPer100Years = 36524,
		DaysPer400Years = 146097,
		DaysTo1601 = 584388,
		DaysTo1899 = 693593,
		DaysTo10000 = 3652059,
		DateTimeOffset = 1262278080000000000,
	}

	[Flags]
	public enum UCalendarDateToText : uint {
		ShortDateText      = 0x01,
		ShortDateFullYearText = 0x02,
		AbbrevDateText     = 0x04,
		LongDateText       = 0x08,
		TimeText           = 0x10,
		TimeWithSecsText   = 0x20,
		/// <summary>
		/// Numeric month/day/year with a two-digit year, the same bit as ShortDateText.
		/// </summary>
		NumDateText        = ShortDateText,
		/// <summary>
		/// Numeric month/day/year with the full year, the same bit as ShortDateFullYearText.
		/// </summary>
		NumDateText4       = ShortDateFullYearText
	}
}
