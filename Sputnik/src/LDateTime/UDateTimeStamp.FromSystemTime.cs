using Sputnik.LStructs;
namespace Sputnik.LDateTime;
public partial class UDateTimeStamp
{
	private static readonly uint[] DaysBeforeMonth = new uint[12] { 0, 31, 59, 90, 120, 151, 181, 212, 243, 273, 304, 334 };

	private static readonly uint[] DaysInMonth = new uint[12] { 31, 28, 31, 30, 31, 30, 31, 31, 30, 31, 30, 31 };

	/// <summary>
	/// Stamp of a SYSTEMTIME: the same year, the seconds from 1 January 00:00:00 of that year and
	/// the milliseconds. The day of the week is not read. A field out of range (year 0, month
	/// 13, 30 February, hour 24 ...) gives the empty, invalid stamp. For example 2 January
	/// 00:01:05.250 gives Seconds 86465 and Milliseconds 250.
	/// </summary>
	public static UDateTimeStamp FromSystemTime(USystemTime st)
	{
		if (st.wYear == 0 || st.wMonth < 1 || st.wMonth > 12 || st.wDay < 1 ||
			st.wHour > 23 || st.wMinute > 59 || st.wSecond > 59 || st.wMilliseconds > 999)
		{
			return new UDateTimeStamp();
		}
		bool leap = UDateTime.IsLeapYear(st.wYear);
		uint monthDays = DaysInMonth[st.wMonth - 1] + ((leap && st.wMonth == 2) ? 1u : 0u);
		if (st.wDay > monthDays)
		{
			return new UDateTimeStamp();
		}
		// February 29 pushes every later month one day on.
		uint days = DaysBeforeMonth[st.wMonth - 1] + ((leap && st.wMonth > 2) ? 1u : 0u) + (uint)(st.wDay - 1);
		uint seconds = days * 86400u + st.wHour * 3600u + st.wMinute * 60u + st.wSecond;
		return new UDateTimeStamp(st.wYear, st.wMilliseconds, seconds);
	}
}
