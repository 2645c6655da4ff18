/*
 * Holds a date and time as eight sequential 16-bit unsigned fields, each marshalled as U2 for
 * native calls. The constructor fills the fields from a DateTime, and ToDateTime builds a DateTime
 * back from them. Day of week is stored but never read back. Sub-millisecond ticks and the
 * DateTime Kind are lost on the round trip.
 */
using System;
using System.Runtime.InteropServices;

namespace Sputnik.LStructs
{
    public struct USystemTime
    {
        [MarshalAs(UnmanagedType.U2)]
        public ushort wYear;

        [MarshalAs(UnmanagedType.U2)]
        public ushort wMonth;

        [MarshalAs(UnmanagedType.U2)]
        public ushort wDayOfWeek;

        [MarshalAs(UnmanagedType.U2)]
        public ushort wDay;

        [MarshalAs(UnmanagedType.U2)]
        public ushort wHour;

        [MarshalAs(UnmanagedType.U2)]
        public ushort wMinute;

        [MarshalAs(UnmanagedType.U2)]
        public ushort wSecond;

        [MarshalAs(UnmanagedType.U2)]
        public ushort wMilliseconds;

        public USystemTime(DateTime dt)
        {
            wYear = (ushort)dt.Year;
            wMonth = (ushort)dt.Month;
            // DayOfWeek counts from Sunday as 0, so a Monday stores 1.
            wDayOfWeek = (ushort)dt.DayOfWeek;
            wDay = (ushort)dt.Day;
            wHour = (ushort)dt.Hour;
            wMinute = (ushort)dt.Minute;
            wSecond = (ushort)dt.Second;
            wMilliseconds = (ushort)dt.Millisecond;
        }

        public DateTime ToDateTime()
        {
            // Throws ArgumentOutOfRangeException when the fields form no valid date, such as year
            // 0 and month 0 in a default struct.
            DateTime result = new DateTime(wYear, wMonth, wDay, wHour, wMinute, wSecond);
            // Milliseconds are added separately, so 250 turns 12:00:05 into 12:00:05.250.
            result = result.AddMilliseconds(wMilliseconds);
            return result;
        }
    }
}
