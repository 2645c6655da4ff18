/*
 * Represents a calendar date and time as separate Int16 fields and converts it to and from system
 * time, file time, ticks, Unix time, DateTime, timestamps and a packed binary form. Most
 * conversions go through USystemTime and then UFileTime, whose 64-bit tick count is the base for
 * all tick, millisecond and unit arithmetic. Equality and hashing go through UDateTimeStamp. The
 * ordering operators instead compare the raw fields directly. Conversion failures do not throw;
 * they produce an all-zero date or file time.
 */
using System;
using System.Globalization;

using Sputnik.LBinary;
using Sputnik.LEnums;
using Sputnik.LHashers;
using Sputnik.LStructs;

namespace Sputnik.LDateTime
{
    public class UCalendarDate
    {
        /// <summary>
        /// The fields are public and are never checked on assignment, so callers must run IsValid
        /// before trusting them. Expected ranges are Year above 0, Month 1–12, Day 1–31, Hour 0–23,
        /// Minute and Second 0–59, Millisecond 0–999 and WeekDay 1–7.
        /// </summary>
        public Int16 Year;
        public Int16 Month;
        public Int16 Day;
        public Int16 Hour;
        public Int16 Minute;
        public Int16 Second;
        public Int16 Millisecond;
        public Int16 WeekDay;

        public UCalendarDate()
        {
            Year = 0;
            Month = 0;
            Day = 0;
            Hour = 0;
            Minute = 0;
            Second = 0;
            Millisecond = 0;
            WeekDay = 0;
        }

        /// <summary>
        /// Makes a copy by packing the fields with ToBinary and unpacking them with FromBinary. The
        /// copy is independent of this instance.
        /// </summary>
        public UCalendarDate Clone()
        {
            return FromBinary(ToBinary());
        }

        /// <summary>
        /// Both sides are compared as UDateTimeStamp values, so fields the stamp does not keep do
        /// not affect the result.
        /// </summary>
        public bool Equals(UDateTimeStamp dts)
        {
            return dts is null ? false : ToDateTimeStamp() == dts;
        }

        public bool Equals(UCalendarDate cd)
        {
            return cd is null ? false : ToDateTimeStamp() == cd.ToDateTimeStamp();
        }

        /// <summary>
        /// The DateTime is first turned into a calendar date through USystemTime, and the two
        /// stamps are then compared.
        /// </summary>
        public bool Equals(DateTime dt)
        {
            return ToDateTimeStamp() == FromDateTime(dt).ToDateTimeStamp();
        }

        /// <summary>
        /// The type checks match exactly, so an instance of a class derived from UCalendarDate or
        /// UDateTimeStamp falls through to false. A boxed DateTime is matched with is.
        /// </summary>
        public override bool Equals(object obj)
        {
            if (obj is null)
                return false;
            if (ReferenceEquals(this, obj))
                return true;
            if (obj.GetType() == typeof(UCalendarDate))
                return Equals((UCalendarDate)obj);
            if (obj.GetType() == typeof(UDateTimeStamp))
                return Equals((UDateTimeStamp)obj);
            if (obj is DateTime)
            {
                DateTime dt = (DateTime)obj;
                return Equals(dt);
            }

            return false;
        }

        /// <summary>
        /// Hashes the stamp's binary form rather than the raw fields, matching how Equals compares.
        /// The first four bytes of the CRC32 result become the int.
        /// </summary>
        public override int GetHashCode()
        {
            byte[] buffer = ToDateTimeStamp().ToBinary();
            byte[] hash = new UCrc32().ComputeHash(buffer);
            return UBitConverter.ToInt32(hash, 0);
        }

        /// <summary>
        /// Uses the CRC64 hasher and reads only the first four bytes of its output as the 32-bit
        /// value.
        /// </summary>
        public uint GetHashCode32()
        {
            using (UCrc64Iso hasher = new UCrc64Iso())
            {
                byte[] buffer = ToDateTimeStamp().ToBinary();
                byte[] hash = hasher.ComputeHash(buffer);
                return UBitConverter.ToUInt32(hash, 0);
            }
        }

        public ulong GetHashCode64()
        {
            using (UCrc64Iso hasher = new UCrc64Iso())
            {
                byte[] buffer = ToDateTimeStamp().ToBinary();
                byte[] hash = hasher.ComputeHash(buffer);
                return UBitConverter.ToUInt64(hash, 0);
            }
        }

        /// <summary>
        /// Checks each field's range, then the month length: 30 days for April, June, September and
        /// November, and 28 or 29 days for February depending on UDateTime.IsLeapYear. WeekDay is
        /// only range-checked and is not compared with the actual date, so 2023-03-15 passes with
        /// any WeekDay from 1 to 7.
        /// </summary>
        public bool IsValid()
        {
            if (Year <= 0 || Month < 1 || Month > 12 || Day < 1 || Day > 31 || WeekDay < 1 || WeekDay > 7)
                return false;

            if (Day > 30 && (Month == 4 || Month == 6 || Month == 9 || Month == 11))
                return false;

            if (Month == 2)
            {
                if (UDateTime.IsLeapYear((uint)Year))
                {
                    if (Day > 29)
                        return false;
                }
                else
                {
                    if (Day > 28)
                        return false;
                }
            }

            if (Hour < 0 || Hour > 23 || Minute < 0 || Minute > 59 || Second < 0 || Second > 59)
                return false;

            if (Millisecond < 0 || Millisecond > 999)
                return false;

            return true;
        }

        /// <summary>
        /// Returns 366 when UDateTime.IsLeapYear reports a leap year, otherwise 365.
        /// </summary>
        public short GetYearDays()
        {
            uint DiffDays = (uint)(UDateTime.IsLeapYear((uint)Year) ? 366 : 365);
            return (short)DiffDays;
        }

        /// <summary>
        /// TotalMilliseconds is truncated to long, so any part below a millisecond is lost. For
        /// example, 1.5 ms becomes 1 ms.
        /// </summary>
        public UCalendarDate Add(TimeSpan ts)
        {
            return AddMilliseconds((long)ts.TotalMilliseconds);
        }

        public UCalendarDate Subtract(TimeSpan ts)
        {
            return AddMilliseconds(-(long)ts.TotalMilliseconds);
        }

        /// <summary>
        /// A zero count still returns a new copy rather than this instance. Otherwise the ticks are
        /// added to the file time's 64-bit value, and the result is converted back through
        /// FromFileTime.
        /// </summary>
        public UCalendarDate AddTicks(ulong ticks)
        {
            if (ticks == 0)
                return Clone();

            UFileTime ft = ToFileTime();
            ft.FromMultiInt(new UMultiInt(ft.ToMultiInt().Quad + ticks));
            return FromFileTime(ft);
        }

        public UCalendarDate SubtractTicks(ulong ticks)
        {
            if (ticks == 0)
                return Clone();

            UFileTime ft = ToFileTime();
            ft.FromMultiInt(new UMultiInt(ft.ToMultiInt().Quad - ticks));
            return FromFileTime(ft);
        }

        /// <summary>
        /// Shared by every Add unit method. The step size is a unit in milliseconds, and value is a
        /// signed count of units. The magnitude is converted to 100-ns ticks (10000 per
        /// millisecond) and then added or subtracted according to the sign. Example: AddMinutes(2)
        /// goes through AddSeconds(60, 2) to here with milliseconds 60000 and value 2, which gives
        /// 60000 × 2 × 10000 = 1,200,000,000 ticks.
        /// </summary>
        private UCalendarDate AddMilliseconds(ulong milliseconds, long value)
        {
            if (value == 0)
            {
                return Clone();
            }

            UFileTime ft = ToFileTime();
            ulong qw = ft.ToMultiInt().Quad;
            ulong qw2 = milliseconds * (ulong)Math.Abs(value) * 10000ul;

            if (value > 0)
                qw += qw2;
            else
                qw -= qw2;

            ft.FromMultiInt(new UMultiInt(qw));
            return FromFileTime(ft);
        }
        public UCalendarDate AddMilliseconds(long milliseconds)
        {
            return AddMilliseconds(1, milliseconds);
        }

        public UCalendarDate AddSeconds(ulong seconds, long value)
        {
            return AddMilliseconds(seconds * 1000, value);
        }
        /// <summary>
        /// Reuses the unit helper with a 1000 ms unit and the seconds as the count.
        /// </summary>
        public UCalendarDate AddSeconds(long seconds)
        {
            return AddMilliseconds(1000, seconds);
        }
        public UCalendarDate AddMinutes(long value)
        {
            return AddSeconds(60ul, value);
        }
        public UCalendarDate AddHours(long value)
        {
            return AddSeconds(3600ul, value);
        }
        public UCalendarDate AddDays(long value)
        {
            return AddSeconds(86400ul, value);
        }
        public UCalendarDate AddWeeks(long value)
        {
            return AddSeconds(604800ul, value);
        }
        /// <summary>
        /// A month is taken as a fixed 2,628,000 seconds, which is 365/12 days or 30 days 10 hours.
        /// The result therefore does not land on the same day of the next month; from Jan 31 00:00
        /// it reaches Mar 2 10:00 in a non-leap year.
        /// </summary>
        public UCalendarDate AddMonths(long value)
        {
            return AddSeconds(2628000ul, value);
        }
        /// <summary>
        /// A fixed span of 31,536,000 seconds (365 days). AddLeapYears below uses 31,622,400
        /// seconds (366 days).
        /// </summary>
        public UCalendarDate AddYears(long value)
        {
            return AddSeconds(31536000ul, value);
        }
        public UCalendarDate AddLeapYears(long value)
        {
            return AddSeconds(31622400ul, value);
        }

        /// <summary>
        /// Reads the local clock, while GetCalendarDateUtcNow reads the UTC clock; both convert
        /// through USystemTime.
        /// </summary>
        public static UCalendarDate GetCalendarDateNow()
        {
            USystemTime st = new USystemTime(DateTime.Now);
            UCalendarDate cd = UCalendarDate.FromSystemTime(st);
            return cd;
        }

        public static UCalendarDate GetCalendarDateUtcNow()
        {
            USystemTime st = new USystemTime(DateTime.UtcNow);
            UCalendarDate cd = UCalendarDate.FromSystemTime(st);
            return cd;
        }

        /// <summary>
        /// Получить смещение GMT в секундах.
        /// </summary>
        public ulong GetGmtDelta()
        {
            USystemTime cst = new USystemTime(DateTime.Now);
            // The inline construction repeats FromSystemTime's mapping, including weekday 0
            // becoming 7.
            UCalendarDate cdnow =
                new UCalendarDate()
                {
                    Year = (short)cst.wYear,
                    Month = (short)cst.wMonth,
                    Day = (short)cst.wDay,
                    Hour = (short)cst.wHour,
                    Minute = (short)cst.wMinute,
                    Second = (short)cst.wSecond,
                    Millisecond = (short)cst.wMilliseconds,
                    WeekDay = (short)(cst.wDayOfWeek == 0 ? 7 : cst.wDayOfWeek)
                };

            USystemTime gmtst = new USystemTime(DateTime.UtcNow);
            UCalendarDate gmtdnow =
                new UCalendarDate()
                {
                    Year = (short)gmtst.wYear,
                    Month = (short)gmtst.wMonth,
                    Day = (short)gmtst.wDay,
                    Hour = (short)gmtst.wHour,
                    Minute = (short)gmtst.wMinute,
                    Second = (short)gmtst.wSecond,
                    Millisecond = (short)gmtst.wMilliseconds,
                    WeekDay = (short)(gmtst.wDayOfWeek == 0 ? 7 : gmtst.wDayOfWeek)
                };

            return cdnow < gmtdnow ? unchecked((ulong)(-(long)(gmtdnow - cdnow))) : cdnow - gmtdnow;
        }

        /// <summary>
        /// Получить разницу смещений летнего времени, действующих для этой даты и для cd
        /// </summary>
        public TimeSpan GetDaylightTimeDifference(UCalendarDate cd)
        {
            return GetDaylightTimeDifference(this, cd);
        }

        /// <summary>
        /// ToDateTime always produces a DateTime of Unspecified kind, so both values go through
        /// ToLocalTime before daylight rules are looked up for their own years. Each side
        /// contributes its year's Delta only if it falls in daylight time. Example: cd1 in winter
        /// and cd2 in summer with a 1 h delta gives +1 h, and the reverse gives −1 h.
        /// </summary>
        public static TimeSpan GetDaylightTimeDifference(UCalendarDate cd1, UCalendarDate cd2)
        {
            DateTime d1 = cd1.ToDateTime();
            DateTime d2 = cd2.ToDateTime();
            TimeZone tz = TimeZone.CurrentTimeZone;

            if (d1.Kind != DateTimeKind.Local)
                d1 = tz.ToLocalTime(d1);
            if (d2.Kind != DateTimeKind.Local)
                d2 = tz.ToLocalTime(d2);

            DaylightTime dt1 = tz.GetDaylightChanges(d1.Year);
            DaylightTime dt2 = tz.GetDaylightChanges(d2.Year);
            TimeSpan ts1 = TimeZone.IsDaylightSavingTime(d1, dt1) ? dt1.Delta : TimeSpan.Zero;
            TimeSpan ts2 = TimeZone.IsDaylightSavingTime(d2, dt2) ? dt2.Delta : TimeSpan.Zero;
            return ts2 - ts1;
        }

        /// <summary>
        /// If UDateTime.SystemTimeToFileTime fails, an empty UFileTime is returned instead of an
        /// error. Callers such as AddTicks then continue from that zero value.
        /// </summary>
        public UFileTime ToFileTime()
        {
            USystemTime st = ToSystemTime();
            UFileTime ft = new UFileTime();
            return UDateTime.SystemTimeToFileTime(ref st, ref ft) ? ft : new UFileTime();
        }

        /// <summary>
        /// A failed conversion yields an all-zero UCalendarDate, which IsValid rejects.
        /// </summary>
        public static UCalendarDate FromFileTime(UFileTime ft)
        {
            USystemTime st;

            if (!UDateTime.FileTimeToSystemTime(ref ft, out st))
                return new UCalendarDate();

            return UCalendarDate.FromSystemTime(st);
        }

        /// <summary>
        /// Each field is cast straight to ushort with no range check. A WeekDay of 7 is written as
        /// 7 and not mapped back to 0.
        /// </summary>
        public USystemTime ToSystemTime()
        {
            USystemTime st =
                new USystemTime()
                {
                    wYear = (ushort)Year,
                    wMonth = (ushort)Month,
                    wDayOfWeek = (ushort)WeekDay,
                    wDay = (ushort)Day,
                    wHour = (ushort)Hour,
                    wMinute = (ushort)Minute,
                    wSecond = (ushort)Second,
                    wMilliseconds = (ushort)Millisecond
                };

            return st;
        }
        /// <summary>
        /// A system weekday of 0 becomes 7, so weekdays read in here fall within the 1–7 range that
        /// IsValid expects.
        /// </summary>
        public static UCalendarDate FromSystemTime(USystemTime st)
        {
            return new UCalendarDate()
            {
                Year = (short)st.wYear,
                Month = (short)st.wMonth,
                Day = (short)st.wDay,
                Hour = (short)st.wHour,
                Minute = (short)st.wMinute,
                Second = (short)st.wSecond,
                Millisecond = (short)st.wMilliseconds,
                WeekDay = (short)(st.wDayOfWeek == 0 ? 7 : st.wDayOfWeek)
            };
        }

        /// <summary>
        /// Returns the file time's full 64-bit value, which is the tick base that AddTicks and the
        /// unit methods change.
        /// </summary>
        public ulong ToTicks()
        {
            UFileTime ft = ToFileTime();
            ulong ticks = (new UMultiInt(ft)).Quad;
            return ticks;
        }

        /// <summary>
        /// Splits the 64-bit count into low and high 32-bit halves of a file time before
        /// converting. FromTicks(0) therefore gives the date at file time zero.
        /// </summary>
        public static UCalendarDate FromTicks(ulong ticks)
        {
            UFileTime ft = new UFileTime();
            UMultiInt mi = new UMultiInt(ticks);
            ft.dwLowDateTime = mi.Low;
            ft.dwHighDateTime = mi.High;
            return FromFileTime(ft);
        }

        /// <summary>
        /// The remainder returned by the conversion is dropped. The overload below passes it to the
        /// caller.
        /// </summary>
        public ulong ToUnixTime()
        {
            UFileTime ft = ToFileTime();
            ulong rem;
            ulong unixTime = UDateTime.FileTimeToUnixTime(ft, out rem);

            return unixTime;
        }
        public ulong ToUnixTime(out ulong remainder)
        {
            UFileTime ft = ToFileTime();
            ulong unixTime = UDateTime.FileTimeToUnixTime(ft, out remainder);

            return unixTime;
        }

        public static UCalendarDate FromUnixTime(ulong unixTime)
        {
            UFileTime ft = new UFileTime();
            UDateTime.UnixTimeToFileTime(unixTime, ref ft, 0);
            return UCalendarDate.FromFileTime(ft);
        }

        /// <summary>
        /// The tick count is read as a DateTime counted from year 1 and then moved forward 1600
        /// years. A count measured from the start of 1601 therefore lands on the matching DateTime.
        /// Any exception, such as a count out of DateTime's range, gives DateTime.MinValue.
        /// </summary>
        public DateTime ToDateTime()
        {
            DateTime dt;
            try
            {
                DateTime rtfs = new DateTime((long)ToTicks());
                dt = rtfs.AddYears(1600);
            }
            catch
            {
                dt = DateTime.MinValue;
            }
            return dt;
        }

        public static UCalendarDate FromDateTime(DateTime date)
        {
            USystemTime st = new USystemTime(date);
            return UCalendarDate.FromSystemTime(st);
        }

        public long ToDateTimeTicks()
        {
            return ToDateTime().Ticks;
        }

        /// <summary>
        /// Ticks outside DateTime's range make the constructor throw, and the catch then returns
        /// the date for tick zero instead.
        /// </summary>
        public static UCalendarDate FromDateTimeTicks(long ticks)
        {
            try
            {
                DateTime date = new DateTime(ticks);
                return FromDateTime(date);
            }
            catch
            {
                return FromTicks(0);
            }
        }

        /// <summary>
        /// Equality, hashing and the arithmetic operators all depend on this conversion.
        /// </summary>
        public UDateTimeStamp ToDateTimeStamp()
        {
            USystemTime st = ToSystemTime();
            UDateTimeStamp stamp = UDateTimeStamp.FromSystemTime(st);
            return stamp;
        }

        public static UCalendarDate FromDateTimeStamp(UDateTimeStamp stamp)
        {
            USystemTime st = stamp.ToSystemTime();
            UCalendarDate cd = FromSystemTime(st);
            return cd;
        }

        /// <summary>
        /// Packs the eight fields in a fixed order with the 'G' format. FromBinary reads them back
        /// in the same order, so the order and format must change together in both methods, or
        /// Clone will scramble fields.
        /// </summary>
        public byte[] ToBinary()
        {
            using (UByteBuffer buf = new UByteBuffer())
            {
                buf.AppendPack('G', Year);
                buf.AppendPack('G', Month);
                buf.AppendPack('G', Day);
                buf.AppendPack('G', Hour);
                buf.AppendPack('G', Minute);
                buf.AppendPack('G', Second);
                buf.AppendPack('G', Millisecond);
                buf.AppendPack('G', WeekDay);
                return buf.ReadAll();
            }
        }

        public static UCalendarDate FromBinary(byte[] data)
        {
            using (UByteBuffer buf = new UByteBuffer(data))
            {
                UCalendarDate cd =
                    new UCalendarDate()
                    {
                        Year = (short)buf.ReadUnpack('G'),
                        Month = (short)buf.ReadUnpack('G'),
                        Day = (short)buf.ReadUnpack('G'),
                        Hour = (short)buf.ReadUnpack('G'),
                        Minute = (short)buf.ReadUnpack('G'),
                        Second = (short)buf.ReadUnpack('G'),
                        Millisecond = (short)buf.ReadUnpack('G'),
                        WeekDay = (short)buf.ReadUnpack('G')
                    };
                return cd;
            }
        }

        /// <summary>
        /// Uses the abbreviated date with time including seconds.
        /// </summary>
        public override string ToString()
        {
            string date = UDateTime.DateToText(this, UCalendarDateToText.AbbrevDateText | UCalendarDateToText.TimeWithSecsText);
            return date;
        }

        public string ToString(UCalendarDateToText flags)
        {
            string date = UDateTime.DateToText(this, flags);
            return date;
        }

        /// <summary>
        /// Formats from ToTicks through UFormatTime. If the result is an array, an empty string is
        /// returned instead of a formatted date.
        /// </summary>
        public string ToString(string format)
        {
            UFormatTime fmtTime = new UFormatTime(string.Empty);
            ulong ticks = ToTicks();
            UFormatTimeRet res = fmtTime.Format(format, ticks, true);
            return res.IsArray ? string.Empty : res.FormattedDate;
        }

        #region Операторы

        /// <summary>
        /// The null checks use is so they do not call this overload again. Either operand being
        /// null gives false, so even two nulls compare unequal.
        /// </summary>
        public static bool operator ==(UCalendarDate us, UDateTimeStamp dts)
        {
            if (us is null)
                return false;
            if (dts is null)
                return false;
            UDateTimeStamp stamp = us.ToDateTimeStamp();
            return stamp.Equals(dts);
        }

        public static bool operator ==(UCalendarDate us, UCalendarDate cd)
        {
            if (us is null)
                return false;
            if (cd is null)
                return false;
            UDateTimeStamp stamp = us.ToDateTimeStamp();
            UDateTimeStamp cstamp = cd.ToDateTimeStamp();
            return stamp.Equals(cstamp);
        }

        /// <summary>
        /// DateTime cannot be null, so only the calendar date is checked. It is converted through
        /// FromDateTime and then through a stamp before comparing.
        /// </summary>
        public static bool operator ==(UCalendarDate us, DateTime dt)
        {
            if (us is null)
                return false;
            UDateTimeStamp stamp = us.ToDateTimeStamp();
            UDateTimeStamp dtstamp = UCalendarDate.FromDateTime(dt).ToDateTimeStamp();
            return stamp.Equals(dtstamp);
        }

        public static bool operator !=(UCalendarDate us, UDateTimeStamp dts)
        {
            return !(us == dts);
        }

        /// <summary>
        /// Defined as the negation of ==, so null != null is true.
        /// </summary>
        public static bool operator !=(UCalendarDate us, UCalendarDate cd)
        {
            return !(us == cd);
        }

        public static bool operator !=(UCalendarDate us, DateTime dt)
        {
            return !(us == dt);
        }

        /// <summary>
        /// Compares fields from Year down to Millisecond and stops at the first field that differs.
        /// WeekDay is ignored and no field is normalized. Unlike ==, this compares fields directly
        /// and not through stamps, and a null operand throws NullReferenceException when its fields
        /// are read. The same holds for &lt;, &gt;= and &lt;=.
        /// </summary>
        public static bool operator >(UCalendarDate us, UCalendarDate cd)
        {
            if (us.Year > cd.Year)
                return true;
            if (us.Year != cd.Year)
                return false;
            if (us.Month > cd.Month)
                return true;
            if (us.Month != cd.Month)
                return false;
            if (us.Day > cd.Day)
                return true;
            if (us.Day != cd.Day)
                return false;
            if (us.Hour > cd.Hour)
                return true;
            if (us.Hour != cd.Hour)
                return false;
            if (us.Minute > cd.Minute)
                return true;
            if (us.Minute != cd.Minute)
                return false;
            if (us.Second > cd.Second)
                return true;
            if (us.Second != cd.Second)
                return false;
            if (us.Millisecond > cd.Millisecond)
                return true;
            return false;
        }
        public static bool operator <(UCalendarDate us, UCalendarDate cd)
        {
            if (us.Year < cd.Year)
                return true;
            if (us.Year != cd.Year)
                return false;
            if (us.Month < cd.Month)
                return true;
            if (us.Month != cd.Month)
                return false;
            if (us.Day < cd.Day)
                return true;
            if (us.Day != cd.Day)
                return false;
            if (us.Hour < cd.Hour)
                return true;
            if (us.Hour != cd.Hour)
                return false;
            if (us.Minute < cd.Minute)
                return true;
            if (us.Minute != cd.Minute)
                return false;
            if (us.Second < cd.Second)
                return true;
            if (us.Second != cd.Second)
                return false;
            if (us.Millisecond < cd.Millisecond)
                return true;
            return false;
        }

        /// <summary>
        /// Same order as &gt;, except that equal Millisecond values still return true at the last
        /// step. Two identical dates therefore satisfy both &gt;= and &lt;=.
        /// </summary>
        public static bool operator >=(UCalendarDate us, UCalendarDate cd)
        {
            if (us.Year > cd.Year)
                return true;
            if (us.Year != cd.Year)
                return false;
            if (us.Month > cd.Month)
                return true;
            if (us.Month != cd.Month)
                return false;
            if (us.Day > cd.Day)
                return true;
            if (us.Day != cd.Day)
                return false;
            if (us.Hour > cd.Hour)
                return true;
            if (us.Hour != cd.Hour)
                return false;
            if (us.Minute > cd.Minute)
                return true;
            if (us.Minute != cd.Minute)
                return false;
            if (us.Second > cd.Second)
                return true;
            if (us.Second != cd.Second)
                return false;
            if (us.Millisecond >= cd.Millisecond)
                return true;
            return false;
        }
        public static bool operator <=(UCalendarDate us, UCalendarDate cd)
        {
            if (us.Year < cd.Year)
                return true;
            if (us.Year != cd.Year)
                return false;
            if (us.Month < cd.Month)
                return true;
            if (us.Month != cd.Month)
                return false;
            if (us.Day < cd.Day)
                return true;
            if (us.Day != cd.Day)
                return false;
            if (us.Hour < cd.Hour)
                return true;
            if (us.Hour != cd.Hour)
                return false;
            if (us.Minute < cd.Minute)
                return true;
            if (us.Minute != cd.Minute)
                return false;
            if (us.Second < cd.Second)
                return true;
            if (us.Second != cd.Second)
                return false;
            if (us.Millisecond <= cd.Millisecond)
                return true;
            return false;
        }

        /// <summary>
        /// Goes through the explicit cast to UDateTimeStamp, adds the seconds there, and casts
        /// back. A null date starts from an empty stamp.
        /// </summary>
        public static UCalendarDate operator +(UCalendarDate us, int seconds)
        {
            UDateTimeStamp stamp = (UDateTimeStamp)us;
            stamp += seconds;
            UCalendarDate cd = (UCalendarDate)stamp;
            return cd;
        }

        public static UCalendarDate operator -(UCalendarDate us, int seconds)
        {
            UDateTimeStamp stamp = (UDateTimeStamp)us;
            stamp -= seconds;
            UCalendarDate cd = (UCalendarDate)stamp;
            return cd;
        }

        /// <summary>
        /// Takes the difference of the two stamps as the stamp subtraction operator defines it and
        /// returns a uint. GetGmtDelta checks the order before calling it.
        /// </summary>
        public static uint operator -(UCalendarDate us, UCalendarDate cd)
        {
            UDateTimeStamp st1 = us.ToDateTimeStamp();
            UDateTimeStamp st2 = cd.ToDateTimeStamp();
            return st1 - st2;
        }

        public static explicit operator UDateTimeStamp(UCalendarDate date)
        {
            return date is null ? new UDateTimeStamp() : date.ToDateTimeStamp();
        }

        /// <summary>
        /// A null date gives the default DateTime, which is DateTime.MinValue.
        /// </summary>
        public static explicit operator DateTime(UCalendarDate date)
        {
            return date is null ? new DateTime() : date.ToDateTime();
        }

        #endregion
    }
}
