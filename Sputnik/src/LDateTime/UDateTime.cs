/*
 * Calendar and clock helpers: leap-year and weekday arithmetic, text formatting of UCalendarDate
 * values, conversions between time parts and 100 ns ticks, stopwatch and wall-clock readings, and
 * conversions between FILETIME-style counts, their broken-down fields and Unix seconds. DateToText
 * and the daylight-saving checks read a UCalendarDate, built from a stamp or the current clock,
 * and pass through DateTime or USprintfh. SystemTimeToFileTime and FileTimeToSystemTime go through
 * the private Rtl helpers, which both rely on DaysSinceEpoch, IsLeapYear and the month tables.
 * FileTimeToUnixTime and UnixTimeToFileTime do 64-bit offset and scaling work in 16-bit pieces,
 * and EpochMil chains the UTC clock through FileTimeToUnixTime. Shared state is the read-only
 * tables plus one stopwatch, started during type initialization and read by TickCount.
 */
using System;
using System.Diagnostics;
using System.Threading;
using Sputnik.LStructs;
using Sputnik.LEnums;
using Sputnik.LString;

namespace Sputnik.LDateTime
{
    public class UDateTime
    {
	    public static readonly DateTime UtcStartOfUnixEpoch = new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc);

        /// <summary>
        /// Month lengths indexed by month minus one; RtlTimeToTimeFields picks this table or the
        /// leap one below by the leap flag.
        /// </summary>
        private static readonly uint[] MonthLengthsNormalYear = new uint[ 12 ] { 31u, 28u, 31u, 30u, 31u, 30u, 31u, 31u, 30u, 31u, 30u, 31u };
        private static readonly uint[] MonthLengthsLeapYear = new uint[ 12 ] { 31u, 29u, 31u, 30u, 31u, 30u, 31u, 31u, 30u, 31u, 30u, 31u };
        /// <summary>
        /// The same lengths as a two-row table, indexed as [leap ? 1 : 0, month - 1], so
        /// RtlTimeFieldsToTime can select the row inline.
        /// </summary>
        private static readonly uint[,] MonthLengths = new uint[ 2, 12 ] {
                { 31u, 28u, 31u, 30u, 31u, 30u, 31u, 31u, 30u, 31u, 30u, 31u },
                { 31u, 29u, 31u, 30u, 31u, 30u, 31u, 31u, 30u, 31u, 30u, 31u }
        };
        /// <summary>
        /// Cumulative days before each month with a 13th closing entry, so the difference of
        /// neighbours gives a month's length: for a leap February, 60 - 31 = 29.
        /// </summary>
        private static readonly int[] DaysToMonthNormalYear = new int[ 13 ] { 0, 31, 59, 90, 120, 151, 181, 212, 243, 273, 304, 334, 365 };
        private static readonly int[] DaysToMonthLeapYear = new int[ 13 ] { 0, 31, 60, 91, 121, 152, 182, 213, 244, 274, 305, 335, 366 };
        /// <summary>
        /// Indexed by the leap flag, 0 or 1, while RtlTimeToTimeFields steps through whole years.
        /// </summary>
        private static readonly uint[] YearLengths = new uint[ 2 ] { 365u, 366u };

        /// <summary>
        /// Weekday 1 maps to index 0, so WeekDay values are read as 1 = Monday through 7 = Sunday,
        /// matching CalculateWeekDay.
        /// </summary>
        private static readonly string[] DayName = new string[ 7 ] { "Monday", "Tuesday", "Wednesday", "Thursday", "Friday", "Saturday", "Sunday" };
        private static readonly string[] AbbrevDayName = new string[ 7 ] { "Mon", "Tue", "Wed", "Thu", "Fri", "Sat", "Sun" };
        private static readonly string[] MonthName = new string[ 12 ] { "January", "February", "March", "April", "May", "June", "July", "August", "September", "October", "November", "December" };
        private static readonly string[] AbbrevMonthName = new string[ 12 ] { "Jan", "Feb", "Mar", "Apr", "May", "Jun", "Jul", "Aug", "Sep", "Oct", "Nov", "Dec" };

        /// <summary>
        /// Started while the type initializes; TickCount reports milliseconds elapsed on it, so
        /// readings are relative and only useful as differences.
        /// </summary>
        private static readonly Stopwatch TickyWatch = Stopwatch.StartNew();

        /// <summary>
        /// Whether the local time zone treats this date as daylight-saving time; the answer depends
        /// on the DateTime and the Kind that ToDateTime produces.
        /// </summary>
        public static bool IsDaylightSavingTime( UCalendarDate cd ) {
            DateTime dt = cd.ToDateTime();
            bool bb = TimeZoneInfo.Local.IsDaylightSavingTime( dt );
            return bb;
        }

        public static bool IsDaylightSavingTime( UDateTimeStamp dts ) {
            DateTime dt = dts.ToDateTime();
            bool bb = TimeZoneInfo.Local.IsDaylightSavingTime( dt );
            return bb;
        }

        /// <summary>
        /// The UTC zone has no daylight-saving rules, so these UTC variants report false.
        /// </summary>
        public static bool IsDaylightSavingTimeUtc( UCalendarDate cd ) {
            DateTime dt = cd.ToDateTime();
            bool bb = TimeZoneInfo.Utc.IsDaylightSavingTime( dt );
            return bb;
        }

        public static bool IsDaylightSavingTimeUtc( UDateTimeStamp dts ) {
            DateTime dt = dts.ToDateTime();
            bool bb = TimeZoneInfo.Utc.IsDaylightSavingTime( dt );
            return bb;
        }

        /// <summary>
        /// Two-digit years are taken as 1900 + year before the Gregorian rule applies, so 0 counts
        /// as 1900, which is not a leap year. 2000 is a leap year because 2000 % 400 == 0.
        /// </summary>
        public static bool IsLeapYear(uint inYear)
        {
            if(inYear < 100) inYear += 1900;
            return (inYear % 4 == 0 && inYear % 100 != 0) || (inYear % 400 == 0);
        }

        // (inDay + 2inMonth + Fix(0.6(inMonth + 1)) + inYear + Fix(inYear/4) - Fix(inYear/100) + Fix(inYear/400) + 1) mod 7
        public static uint CalculateWeekDay(uint inYear, uint inMonth, uint inDay)
        {
            // An impossible date makes the method return 0, which no valid date gives, since the
            // result is kept in 1..7.
            if (inYear <= 0 || inMonth < 1 || inMonth > 12 || inDay < 1 || inDay > 31)
                return 0;

            if (inDay > 30)
            {
                switch (inMonth)
                {
                    case 4: // April
                    case 6: // June
                    case 9: // September
                    case 11: // November
                        return 0;
                }
            }

            if (inMonth == 2) // Handle February
            {
                if (IsLeapYear(inYear))
                {
                    if (inDay > 29) return 0;
                }
                else
                {
                    if (inDay > 28) return 0;
                }
            }

            // January and February are treated as months 13 and 14 of the year before, so the leap
            // day falls at the end of the counted year and the formula holds.
            switch (inMonth) // Adjust month and year handle Jan. and Feb.
            {
                case 1:
                    inYear--;
                    inMonth = 13;
                    break;
                case 2:
                    inYear--;
                    inMonth = 14;
                    break;
            }

            // Worked case for 2017-08-04: 4 + 16 + 5 + 2017 + 504 - 20 + 5 + 1 = 2532, and 2532 %
            // 7 = 5, which is Friday with 1 = Monday.
            uint result = (inDay + 2 * inMonth + (uint)(0.6 * (inMonth + 1)) + inYear + inYear / 4 - inYear / 100 + inYear / 400 + 1) % 7;
            // A remainder of 0 becomes 7, so the range is 1..7, with 7 = Sunday.
            if(result == 0) result = 7;
            return result;
        }

        /// <summary>
        /// Returns 0 for a month outside 1..12; otherwise it subtracts neighbouring cumulative
        /// totals, for example 59 - 31 = 28 for February in a normal year.
        /// </summary>
        public static uint DaysInMonth(uint year, uint month) {
            if (month < 1 || month > 12) return 0;
            var daysToMonth = IsLeapYear(year) ? DaysToMonthLeapYear : DaysToMonthNormalYear;
            return (uint)( daysToMonth[ month ] - daysToMonth[ month - 1 ] );
        }

        /// <summary>
        /// Formats the current local calendar date.
        /// </summary>
        public static string DateToText(UCalendarDateToText options) {
            UCalendarDate info = UCalendarDate.GetCalendarDateNow();
            return DateToText(info, options);
        }

        public static string DateToText(UDateTimeStamp stamp, UCalendarDateToText options)
        {
            UCalendarDate info = UCalendarDate.FromDateTimeStamp(stamp);
            return DateToText(info, options);
        }

        public static string DateToText(UCalendarDate inInfo, UCalendarDateToText inOptions)
        {
            // Empty text is returned for a date that fails IsValid or whose weekday or month would
            // index outside the name tables.
            if (!inInfo.IsValid())
                return "";

            UStringBuilder sb = new UStringBuilder();

            if(inInfo.WeekDay < 1 || inInfo.WeekDay > 7 || inInfo.Month < 1 || inInfo.Month > 12) {
                return "";
            }

            // The date flags are checked in this order and only the first one set is used, so
            // combining NumDateText with LongDateText gives the numeric form.
            if(((int)inOptions & (int)UCalendarDateToText.NumDateText) > 0)
            {
                // The year is cut to two digits here, so 2017 prints as 17; NumDateText4 below
                // keeps all four.
                sb.Append( USprintfh.Format( "%02hu/%02hu/%2.2hu", inInfo.Month, inInfo.Day, inInfo.Year % 100 ) );
            } else if(((int)inOptions & (int)UCalendarDateToText.NumDateText4) > 0) 
            {
                sb.Append( USprintfh.Format( "%02hu/%02hu/%hu", inInfo.Month, inInfo.Day, inInfo.Year ) );
            }
            else if(((int)inOptions & (int)UCalendarDateToText.AbbrevDateText) > 0) 
            {
                sb.Append( USprintfh.Format( "%s, %s %hu, %hu", AbbrevDayName[ inInfo.WeekDay - 1 ], AbbrevMonthName[ inInfo.Month - 1 ], inInfo.Day, inInfo.Year ) );
            }
            else if(((int)inOptions & (int)UCalendarDateToText.LongDateText) > 0) 
            {
                sb.Append( USprintfh.Format( "%s, %s %hu, %hu", DayName[ inInfo.WeekDay - 1 ], MonthName[ inInfo.Month - 1 ], inInfo.Day, inInfo.Year ) );
            }

            if(((int)inOptions & (int)UCalendarDateToText.TimeText) > 0
                || ((int)inOptions & (int)UCalendarDateToText.TimeWithSecsText) > 0)
            {
                // A separator is added only when a date part was written. If either of the two
                // lowest option bits is set, a single space is used; otherwise ", " is used.
                if( sb.Size() > 0 ) {
                    if(((int)inOptions & 3) > 0)
                        sb.Append( ' ' );
                    else {
                        sb.Append( ',' );
                        sb.Append( ' ' );
                    }
                }

                // Converts to a 12-hour clock: 0 gives 12 AM, 12 gives 12 PM, and 15 gives 3 PM.
                short hour = inInfo.Hour;

                string ampm;
                if(hour < 12) {
                    ampm = "AM";
                }
                else {
                    ampm = "PM";
                    hour -= 12;
                }
                if(hour == 0) hour = 12;

                // When both time flags are set, TimeWithSecsText takes precedence.
                if(((int)inOptions & (int)UCalendarDateToText.TimeWithSecsText) > 0)
                {
                    sb.Append( USprintfh.Format( "%hu:%2.2hu:%2.2hu %s", hour, inInfo.Minute, inInfo.Second, ampm ) );
                } else {
                    sb.Append( USprintfh.Format( "%hu:%2.2hu %s", hour, inInfo.Minute, ampm ) );
                }
            }

            string retstr = sb.ToString();
            // The text is copied out before the builder is disposed.
            sb.Dispose();
            return retstr;
        }

        #region Conversions
        /// <summary>
        /// Ticks are 100 ns units, 10,000,000 per second; for example, 1 hour gives 3600 s × 10^7 =
        /// 36,000,000,000 ticks.
        /// </summary>
        public static ulong TimeToTicks( short hour, short minute = 0, short second = 0, short millisecond = 0 ) {
            ulong seconds = (ulong)hour * 60 * 60 + (ulong)minute * 60 + (ulong)second;
            ulong ticksFromSeconds = seconds * 10000000;
            ulong ticksFromMillis = (ulong)millisecond * 10000;
            return ticksFromSeconds + ticksFromMillis;
        }

        /// <summary>
        /// Each part is taken modulo its unit, so ticks covering more than a day keep only the time
        /// of day.
        /// </summary>
        public static void TicksToTime( ulong ticks, out short hour, out short minute, out short second, out short millisecond) {
            hour = TicksToHours( ticks );
            minute = TicksToMinutes( ticks );
            second = TicksToSeconds( ticks );
            millisecond = TicksToMilliseconds( ticks );
        }

        public static void TicksToTime( ulong ticks, out short hour, out short minute, out short second ) {
            hour = TicksToHours( ticks );
            minute = TicksToMinutes( ticks );
            second = TicksToSeconds( ticks );
        }

        public static void TicksToTime( ulong ticks, out short hour, out short minute ) {
            hour = TicksToHours( ticks );
            minute = TicksToMinutes( ticks );
        }

        public static void TicksToTime( ulong ticks, out short hour ) {
            hour = TicksToHours( ticks );
        }

        /// <summary>
        /// Each step narrows its product back to short, so values overflow past 32767. DaysToTicks
        /// takes at most 1365 days before value × 24 wraps, and a year at the default 28-day month
        /// already needs 336 days.
        /// </summary>
        public static ulong YearsToTicks(short value, short monthDays = 28 ) {
            return MonthsToTicks( (short)( value * 12 ), monthDays );
        }

        public static ulong MonthsToTicks( short value, short monthDays = 28 ) {
            return DaysToTicks( (short)( value * monthDays ) );
        }

        public static ulong DaysToTicks( short value ) {
            return HoursToTicks( (short) ( value * 24 ) );
        }

        public static ulong HoursToTicks( short value ) {
            return (ulong)value * 60 * 60 * 10000000;
        }

        public static ulong MinutesToTicks(short value)
        {
            return (ulong)value * 60 * 10000000;
        }

        public static ulong SecondsToTicks(short value)
        {
            return (ulong)value * 10000000;
        }

        public static ulong MillisecondsToTicks(short value)
        {
            return (ulong)value * 10000;
        }

        /// <summary>
        /// These four go through UCalendarDate.FromTicks, so they read calendar fields of an
        /// absolute instant, unlike the modulo-based hour to millisecond helpers below.
        /// </summary>
        public static short TicksToYears(ulong ticks)
        {
            UCalendarDate info = UCalendarDate.FromTicks(ticks);
            return (short)info.Year;
        }

        public static short TicksToMonths(ulong ticks) {
            UCalendarDate info = UCalendarDate.FromTicks(ticks);
            return (short)info.Month;
        }

        public static short TicksToDays(ulong ticks) {
            UCalendarDate info = UCalendarDate.FromTicks(ticks);
            return (short)info.Day;
        }

        public static short TicksToWeekDays(ulong ticks) {
            UCalendarDate info = UCalendarDate.FromTicks(ticks);
            return (short)info.WeekDay;
        }

        /// <summary>
        /// For example, 36,000,000,000 ticks is 3600 s, which gives hour 1, minute 0 and second 0.
        /// </summary>
        public static short TicksToHours( ulong ticks ) {
            return (short)( (ticks / 10000000 / 60 / 60) % 24 );
        }

        public static short TicksToMinutes(ulong ticks)
        {
            return (short)((ticks / 10000000 / 60) % 60);
        }

        public static short TicksToSeconds(ulong ticks)
        {
            return (short)( (ticks / 10000000 ) % 60 );
        }

        public static short TicksToMilliseconds(ulong ticks)
        {
            return (short)( (ticks / 10000) % 1000 );
        }
        #endregion

        #region Ticks
        private static long Tickies => UDateTime.TickyWatch.ElapsedMilliseconds;

        /// <summary>
        /// The overload with an argument returns milliseconds elapsed since an earlier TickCount
        /// reading.
        /// </summary>
        public static long TickCount() { return Tickies; }
        public static long TickCount( long prevTicks ) { return Tickies - prevTicks; }

        /// <summary>
        /// Wall-clock ticks from the local calendar date; the overload with an argument subtracts
        /// an earlier reading in unsigned arithmetic.
        /// </summary>
        public static ulong Ticks() {
            UCalendarDate now = UCalendarDate.GetCalendarDateNow();
            return now.ToTicks();
        }

        public static ulong Ticks(ulong prevTicks)
        {
            return Ticks() - prevTicks;
        }

        public static ulong TicksUtc() {
            UCalendarDate nowUtc = UCalendarDate.GetCalendarDateUtcNow();
            return nowUtc.ToTicks();
        }

        public static ulong TicksUtc(ulong prevTicks)
        {
            return TicksUtc() - prevTicks;
        }

        public static ulong Epoch() {
            // Unix time counts from 1970-01-01 UTC, so the UTC clock is read (as EpochMil does).
            UCalendarDate now = UCalendarDate.GetCalendarDateUtcNow();
            return now.ToUnixTime();
        }

        public static ulong Epoch( ulong prevEpoch ) {
            return Epoch() - prevEpoch;
        }

        /// <summary>
        /// Unix milliseconds: whole seconds × 1000 plus the 100 ns remainder divided by 10,000, so
        /// a remainder of 6,700,000 adds 670 ms.
        /// </summary>
        public static ulong EpochMil() {
            UCalendarDate nowUtc = UCalendarDate.GetCalendarDateUtcNow();
            UFileTime ft = nowUtc.ToFileTime();
            ulong ret, remain;
            ret = FileTimeToUnixTime( ft, out remain ) * 1000 + remain / 10000;
            return ret;
        }

        public static ulong EpochMil( ulong prevEpoch ) {
            return EpochMil() - prevEpoch;
        }

        /// <summary>
        /// Returns "fraction seconds": the part below one second, then the whole seconds since the
        /// Unix epoch. The double is formatted with the current culture.
        /// </summary>
        public static string MicroTime() {
            var span = DateTime.UtcNow - UDateTime.UtcStartOfUnixEpoch;
            long baseTime = (long)span.TotalSeconds;
            // Subtracting the whole seconds leaves the sub-second part of the span in ticks.
            var millidiff = span.Subtract( new TimeSpan( baseTime * TimeSpan.TicksPerSecond ) );
            double seconds = millidiff.Ticks / (double)TimeSpan.TicksPerSecond;
            return String.Format( "{0} {1}", seconds, baseTime );
        }

        public static double MicroTimeAsDouble()
        {
            var span = DateTime.UtcNow - UDateTime.UtcStartOfUnixEpoch;
			return span.TotalSeconds;
        }
        #endregion

        #region Days. ( Should accept uint year )
        /// <summary>
        /// Days from 1 January 1601 to 1 January of the given year. For 1601 the sum is 1600 × 365
        /// + 400 - 16 + 4 = 584388, giving 0; for 1602 it gives 365. Years before 1601 wrap below
        /// zero in uint.
        /// </summary>
        public static uint DaysSinceEpoch(uint year)
        {
            --year;
            uint retval = year * 365 + year / 4 - year / 100 + year / 400 - 584388;
            return retval;
        }
        #endregion

        #region Windows FILETIME / SYSTEMTIME
        /// <summary>
        /// Returns false and leaves ft untouched when any field is out of range; otherwise ft holds
        /// 100 ns units since 1601 split into low and high halves.
        /// </summary>
        public static bool SystemTimeToFileTime(ref USystemTime st, ref UFileTime ft)
        {
            UTimeFields timeFields = new UTimeFields();
            UMultiInt time = new UMultiInt();

            // Set up the time fields
            timeFields.Year = (short)st.wYear;
            timeFields.Month = (short)st.wMonth;
            timeFields.Day = (short)st.wDay;
            timeFields.Hour = (short)st.wHour;
            timeFields.Minute = (short)st.wMinute;
            timeFields.Second = (short)st.wSecond;
            timeFields.Milliseconds = (short)st.wMilliseconds;

            // Check ranges and calculate days-since-Jan01-1601
            if(!RtlTimeFieldsToTime(timeFields, ref time))
            {
                return false;
            }

            // Fill FILETIME
            ft.dwLowDateTime = time.Low;
            ft.dwHighDateTime = time.High;
            return true;
        }

        private static bool RtlTimeFieldsToTime(UTimeFields timeFields, ref UMultiInt time)
        {
            // The month bounds are tested before the day test indexes MonthLengths with Month - 1,
            // and short-circuit evaluation keeps that index in range. Years before 1601 are
            // rejected, which would otherwise go below the start of DaysSinceEpoch.
            if (timeFields.Milliseconds < 0 || timeFields.Milliseconds > 999 || timeFields.Second < 0 || timeFields.Second > 59 || timeFields.Minute < 0 || timeFields.Minute > 59 || timeFields.Hour < 0 || timeFields.Hour > 23 || timeFields.Month < 1 || timeFields.Month > 12 || timeFields.Day < 1 || timeFields.Day > MonthLengths[IsLeapYear((uint)timeFields.Year) ? 1 : 0, timeFields.Month - 1] || timeFields.Year < 1601)
            {
                return false;
            }

            // Calculate the day of year.
            time.SQuad = UDateTime.DaysSinceEpoch((uint)timeFields.Year);
            for (int i = 1; i < timeFields.Month; i++)
            {
                // Get the month lengths for this year.
                time.SQuad += MonthLengths[IsLeapYear((uint)timeFields.Year) ? 1 : 0, i - 1];
            }
            // For example, 1601-01-02 00:00:00.000 gives 1 day, then 86,400 s, then
            // 864,000,000,000 units.
            time.SQuad += timeFields.Day - 1;
            time.SQuad *= 86400;                                // Seconds in a day
            time.SQuad += timeFields.Hour * 60 * 60 + timeFields.Minute * 60 + timeFields.Second; // Change to seconds
            time.SQuad *= 10000000;                             // Change to 100ns units
            time.SQuad += timeFields.Milliseconds * 10000;                 // Get millisecs

            return true;
        }

        /// <summary>
        /// Counts with the sign bit set are rejected and leave st all zero; otherwise every field,
        /// including the weekday, is filled from RtlTimeToTimeFields.
        /// </summary>
        public static bool FileTimeToSystemTime(ref UFileTime ft, out USystemTime st)
        {
            st = default(USystemTime);
            var timeFields = default(UTimeFields);
            UMultiInt time = new UMultiInt(ft); // Put in SQuad format

            // Check for illegal values
            if (time.SQuad < 0)
            {
                return false;
            }

            // Get time fields
            RtlTimeToTimeFields(ref time, ref timeFields);

            // Fill TIME_FIELDS structure
            st.wYear = (ushort)timeFields.Year;
            st.wMonth = (ushort)timeFields.Month;
            st.wDay = (ushort)timeFields.Day;
            st.wHour = (ushort)timeFields.Hour;
            st.wMinute = (ushort)timeFields.Minute;
            st.wSecond = (ushort)timeFields.Second;
            st.wMilliseconds = (ushort)timeFields.Milliseconds;
            st.wDayOfWeek = (ushort)timeFields.WeekDay;
            return true;
        }

        /// <summary>
        /// Splits a 100 ns count since 1601 into fields by peeling off milliseconds, seconds, time
        /// of day and weekday, then whole years, months and days.
        /// </summary>
        private static void RtlTimeToTimeFields(ref UMultiInt time, ref UTimeFields timeFields)
        {
            UInt32 SecondsInDay;
            UInt32 DaySinceEpoch;
            UInt32 CurYear;
            UInt32 YearLength;
            UInt32 Month;

            long tmpTime = time.SQuad;

            timeFields.Milliseconds = (short)((tmpTime % 10000000 / 10000)); // milliseconds
            tmpTime /= 10000000;  // Seconds

            DaySinceEpoch = (UInt32)(tmpTime / 86400);// Seconds in a day
            SecondsInDay = (UInt32)(tmpTime % 86400);

            timeFields.Hour = (short)(SecondsInDay / 3600);   // Seconds in an Hour
            SecondsInDay %= 3600;
            timeFields.Minute = (short)(SecondsInDay / 60);  // Seconds in a minute
            timeFields.Second = (short)(SecondsInDay % 60);

            // Calculate day of week. This will work for a few hundred years.
            timeFields.WeekDay = (short)((1 + DaySinceEpoch) % 7);

            // Leap years are every 4 years, except years divisible by
            // 100 and not 400. Calculate the (estimated) year.
            CurYear = 1601;
            // Dividing by 366 never overshoots, since no year is longer, so the loop below only
            // moves forward. For example, day 365 estimates 1601, then steps to 1602 with 0 days
            // left.
            CurYear += DaySinceEpoch / 366;

            // Calculate the (estimated) number of days since
            // year began
            DaySinceEpoch -= UDateTime.DaysSinceEpoch(CurYear);

            // Improve the estimate
            while (DaySinceEpoch >= YearLengths[(YearLength = (UInt32)(UDateTime.IsLeapYear(CurYear) ? 1 : 0))])
            {
                CurYear++;
                DaySinceEpoch -= YearLengths[YearLength];
            }

            timeFields.Year = (short)CurYear;

            // Get the month lengths for this year.
            YearLength = (UInt32)(UDateTime.IsLeapYear(CurYear) ? 1 : 0);
            // This local array hides the two-dimensional MonthLengths field within this method.
            UInt32[] MonthLengths = YearLength == 1 ? UDateTime.MonthLengthsLeapYear : UDateTime.MonthLengthsNormalYear;

            // Calculate the month
            Month = 0;
            // Subtracts whole months until the remainder fits. In a normal year, day 59 loses 31
            // and then 28, leaving 0 in Month 2, which is 1 March.
            for( ; DaySinceEpoch >= MonthLengths[Month]; DaySinceEpoch -= MonthLengths[Month], Month++ )
            {
			}
            timeFields.Month = (short)(Month + 1);
            timeFields.Day = (short)(DaySinceEpoch + 1);
        }

        /// <summary>
        /// Subtracts the constant split as 0x19DB1DE:0xD53E:0x8000 from the 64-bit count using two
        /// 16-bit low pieces and manual borrows, then divides by 10^7. It returns whole seconds,
        /// with the leftover 100 ns units in remainder (0..9,999,999).
        /// </summary>
        public static ulong FileTimeToUnixTime( UFileTime ft, out ulong remainder )
        {
            ulong buffhigh = ft.dwHighDateTime;
            ulong bufflow1 = ft.dwLowDateTime >> 16;
            ulong bufflow0 = ft.dwLowDateTime & 0xFFFFu;
            ulong borrow;

            if( bufflow0 >= 0x8000u ) {
                bufflow0 -= 0x8000u;
                borrow = 0u;
            }
            else {
                bufflow0 += 0x8000u;
                borrow = 1u;
            }
            if( bufflow1 >= 0xD53Eu + borrow ) {
                bufflow1 -= 0xD53Eu + borrow;
                borrow = 0u;
            }
            else {
                bufflow1 += 0x2AC2u - borrow;
                borrow = 1u;
            }
            buffhigh -= 0x19DB1DEu + borrow;

            // If the subtraction went below zero, the high part has its top bit set. The pieces
            // are complemented so the division works on a magnitude, and complemented back
            // afterwards, with the remainder flipped to 9,999,999 - lastfrac.
            ulong flag = (ulong)(buffhigh < 2147483648u ? 0 : 1);
            if( flag > 0 ) {
                bufflow0 = 0xFFFFu - bufflow0;
                bufflow1 = 0xFFFFu - bufflow1;
                buffhigh = ~buffhigh;
            }
            // Long division by 10,000 and then 1000, a total of 10^7, from the high piece
            // downwards. Each piece's remainder is shifted into the next lower 16 bits before that
            // piece is divided.
            bufflow1 += ( buffhigh % 10000u ) << 16;
            buffhigh /= 10000u;
            bufflow0 += ( bufflow1 % 10000u ) << 16;
            bufflow1 /= 10000u;
            // The remainder by 10,000 and then by 1000 (× 10,000) together form the sub-second
            // part in 100 ns units.
            ulong lastfrac = bufflow0 % 10000u;
            bufflow0 /= 10000u;
            bufflow1 += ( buffhigh % 1000u ) << 16;
            buffhigh /= 1000u;
            bufflow0 += ( bufflow1 % 1000u ) << 16;
            bufflow1 /= 1000u;
            lastfrac += ( bufflow0 % 1000u ) * 10000u;
            bufflow0 /= 1000u;
            if( flag > 0 ) {
                bufflow0 = 0xFFFFu - bufflow0;
                bufflow1 = 0xFFFFu - bufflow1;
                buffhigh = ~buffhigh;
                lastfrac = 9999999u - lastfrac;
            }
            remainder = lastfrac;
            // Shifting twice by 16 equals a 32-bit shift; the three pieces are put back together
            // as one 64-bit value.
            return ( ( ( buffhigh << 16 ) << 16 ) + ( bufflow1 << 16 ) + bufflow0 );
        }

        /// <summary>
        /// The inverse of FileTimeToUnixTime. It multiplies by 10,000 and then 1000 in 16-bit
        /// pieces with carries, adds remainder (in 100 ns units) and the same three-piece constant,
        /// and packs the result into the low and high halves.
        /// </summary>
        public static void UnixTimeToFileTime( ulong unixTime, ref UFileTime ft, ulong remainder )
        {
            ulong bufflow0 = unixTime & 0xFFFFu;
            ulong bufflow1 = ( unixTime >> 16 ) & 0xFFFFu;
            ulong bufflow2 = ( unixTime >> 16 ) >> 16;
            bufflow0 *= 10000u;
            bufflow1 = bufflow1 * 10000u + ( bufflow0 >> 16 );
            bufflow2 = bufflow2 * 10000u + ( bufflow1 >> 16 );
            bufflow0 &= 0xFFFFu;
            bufflow1 &= 0xFFFFu;
            bufflow0 *= 1000u;
            bufflow1 = bufflow1 * 1000u + ( bufflow0 >> 16 );
            bufflow2 = bufflow2 * 1000u + ( bufflow1 >> 16 );
            bufflow0 &= 0xFFFFu;
            bufflow1 &= 0xFFFFu;
            bufflow0 += 0x8000u + ( remainder & 0xFFFFu );
            bufflow1 += 0xD53Eu + ( remainder >> 16 ) + ( bufflow0 >> 16 );
            bufflow2 += 0x19DB1DEu + ( bufflow1 >> 16 );
            bufflow0 &= 0xFFFFu;
            bufflow1 &= 0xFFFFu;
            ft.dwLowDateTime = (uint)( ( bufflow1 << 16 ) + bufflow0 );
            ft.dwHighDateTime = (uint)bufflow2;
        }
        #endregion

        public static void Sleep(int millisecondsTimeout)
        {
            // Zero or negative timeouts return at once, so Timeout.Infinite (-1) does not block
            // here.
            if (millisecondsTimeout <= 0)
                return;
            Thread.Sleep(millisecondsTimeout);
        }

        /// <summary>
        /// Round-trips one stamp through ticks, SYSTEMTIME and DateTime, formats each with the
        /// abbreviated date and seconds time, and prints the first text with whether all four equal
        /// shouldBe.
        /// </summary>
        private static void DebugTest(ushort year, ushort milliseconds, uint seconds, String shouldBe) {
            UDateTimeStamp stamp = new UDateTimeStamp(year, milliseconds, seconds);
            UCalendarDate ccal = UCalendarDate.FromDateTimeStamp(stamp);
            string result = DateToText(ccal, UCalendarDateToText.AbbrevDateText | UCalendarDateToText.TimeWithSecsText);

            UCalendarDate ccal2 = UCalendarDate.FromTicks(ccal.ToTicks());
            string result2 = DateToText(ccal2, UCalendarDateToText.AbbrevDateText | UCalendarDateToText.TimeWithSecsText);

            UCalendarDate ccal3 = UCalendarDate.FromSystemTime(ccal.ToSystemTime());
            string result3 = DateToText(ccal3, UCalendarDateToText.AbbrevDateText | UCalendarDateToText.TimeWithSecsText);

            UCalendarDate ccal4 = UCalendarDate.FromDateTime(ccal.ToDateTime());
            string result4 = DateToText(ccal4, UCalendarDateToText.AbbrevDateText | UCalendarDateToText.TimeWithSecsText);
            
            bool ss = shouldBe == result && shouldBe == result2 && shouldBe == result3 && shouldBe == result4;
            Console.WriteLine( result + " -> " + ss.ToString() );
        }



        public static void DebugTest() {
            // The expected texts contain ", " before the time, which DateToText produces only when
            // neither of the two lowest option bits is set. They also match seconds counted from
            // the start of the year: 18,630,628 = 215 × 86,400 + 54,628, which is Aug 4 at
            // 15:10:28 in 2017.
            DebugTest((ushort)2017, (ushort)670, (uint)18630628u, "Fri, Aug 4, 2017, 3:10:28 PM");

            DebugTest((ushort)2017, (ushort)200, (uint)18371445u, "Tue, Aug 1, 2017, 3:10:45 PM");
            DebugTest((ushort)2017, (ushort)510, (uint)18457857u, "Wed, Aug 2, 2017, 3:10:57 PM");
            DebugTest((ushort)2015, (ushort)20, (uint)19235466u, "Tue, Aug 11, 2015, 3:11:06 PM");
            DebugTest((ushort)2015, (ushort)260, (uint)20790674u, "Sat, Aug 29, 2015, 3:11:14 PM");
            DebugTest((ushort)2014, (ushort)640, (uint)18803479u, "Wed, Aug 6, 2014, 3:11:19 PM");
            DebugTest((ushort)1997, (ushort)600, (uint)1955483u, "Thu, Jan 23, 1997, 3:11:23 PM");
            DebugTest((ushort)2017, (ushort)200, (uint)18285045u, "Mon, Jul 31, 2017, 3:10:45 PM");
            DebugTest((ushort)2017, (ushort)200, (uint)18371445u, "Tue, Aug 1, 2017, 3:10:45 PM");
            DebugTest((ushort)2017, (ushort)200, (uint)18457845u, "Wed, Aug 2, 2017, 3:10:45 PM");
            DebugTest((ushort)2017, (ushort)200, (uint)18544245u, "Thu, Aug 3, 2017, 3:10:45 PM");
            DebugTest((ushort)2017, (ushort)200, (uint)18630645u, "Fri, Aug 4, 2017, 3:10:45 PM");
            DebugTest((ushort)2017, (ushort)200, (uint)18717045u, "Sat, Aug 5, 2017, 3:10:45 PM");
            DebugTest((ushort)2017, (ushort)200, (uint)18803445u, "Sun, Aug 6, 2017, 3:10:45 PM");
            DebugTest((ushort)2017, (ushort)200, (uint)18889845u, "Mon, Aug 7, 2017, 3:10:45 PM");
        }
    }
}
