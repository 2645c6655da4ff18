/*
 * Formats a date and time from a strftime-like pattern, in which '%' followed by one character
 * picks a field, a culture pattern or a nested pattern, and all other characters are copied as
 * they are. Format first picks the moment and sets Zone for %Z and %z. The moment is an explicit
 * date read from ticks, the local time now, or UTC now when the pattern starts with '!'. Format
 * then walks the pattern: IsValidFormat screens each specifier, and AddFormat expands it, calling
 * itself again for composites such as %D or %T. All text goes through AddString and
 * AddFormattedNumber into the shared Output buffer, which becomes the returned UFormatTimeRet. The
 * exact pattern "*t" returns a map of the date's parts instead of text.
 */
using Sputnik.LEngine;
using Sputnik.LEnums;
using Sputnik.LInterfaces;
using Sputnik.LString;
using Sputnik.LUtils;
using System;
using System.Collections.Generic;
using System.Globalization;

namespace Sputnik.LDateTime
{
	public class UFormatTime : IUDisposable
	{
		/// <summary>
		/// Shared by every call on this instance: Format clears it at the start and turns it into
		/// the result string at the end, so the helpers only ever append to it.
		/// </summary>
		public UStringBuilder Output;
		public TimeZoneInfo Zone;
		/// <summary>
		/// Supplies the names, designators, separators and patterns used by %A, %c, %x and similar
		/// specifiers. The default empty code gives the invariant culture.
		/// </summary>
		public CultureInfo Culture;
		/// <summary>
		/// Format resets Error on each call but leaves LastError alone, so LastError only describes
		/// the current call while Error is true.
		/// </summary>
		public string LastError;
		public bool Error;
		private static readonly int TmYearBase;
		private const int DaysPerLeapYear = 366;
		private const int DaysPerYear = 365;
		private const int DaysPerWeek = 7;

		/// <summary>
		/// The CultureInfo constructor throws for a culture code it does not know.
		/// </summary>
		public UFormatTime( string cultureCode = "" )
		{
			Zone = null;
			LastError = "";
			Error = false;

			Culture = new CultureInfo( cultureCode );
			Output = new UStringBuilder();
		}

		static UFormatTime()
		{
			TmYearBase = DateTime.MinValue.Year;
		}

		public bool IsDisposed
		{
			get;
			set;
		}

		/// <summary>
		/// The flag is set before Output is disposed, so a second call returns at once. After
		/// disposal, Format returns an empty result and the append helpers do nothing.
		/// </summary>
		public void Dispose()
		{
			if ( IsDisposed )
			{
				return;
			}

			IsDisposed = true;

			Output.Dispose();
		}

		public UFormatTimeRet Format( string format )
		{
			return Format( format, 0, false );
		}

		/// <summary>
		/// date is read as ticks by UCalendarDate.FromTicks.
		/// </summary>
		public UFormatTimeRet Format( string format, ulong date )
		{
			return Format( format, date, true );
		}

		/// <summary>
		/// When useDate is false, date is not read, and the current time is used instead.
		/// </summary>
		public UFormatTimeRet Format( string format, ulong date, bool useDate )
		{
			if ( IsDisposed )
			{
				return new UFormatTimeRet( "" );
			}

			Output.Clear();
			Error = false;

			int n    = format.Length;
			int pos  = 0;

			// An empty pattern returns the text of the current local calendar date; the date
			// argument and the '!' prefix are not looked at.
			if ( n == 0 )
			{
				return new UFormatTimeRet( UCalendarDate.GetCalendarDateNow().ToString() );
			}

			DateTime      t;
			UCalendarDate cd;

			if ( useDate )
			{
				cd = UCalendarDate.FromTicks( date );
				t  = cd.ToDateTime();
				// An explicit date is a local calendar date; %Z/%z read the local zone unless an
				// earlier call on this instance chose one.
				Zone ??= TimeZoneInfo.Local;
			}
			else if ( format[ pos ] == '!' )
			{
				cd = UCalendarDate.GetCalendarDateUtcNow();
				t  = cd.ToDateTime();
				// Starting the walk at index 1 keeps the '!' out of the output.
				pos++;
				// The "now" branches choose the zone; with an explicit date a zone chosen before is
				// kept (else the local one), and %Z/%z read it.
				Zone = TimeZoneInfo.Utc;
			}
			else
			{
				cd = UCalendarDate.GetCalendarDateNow();
				t  = cd.ToDateTime();
				Zone = TimeZoneInfo.Local;
			}

			// The comparison is on the whole string, so "!*t" is formatted as literal text. With
			// an explicit date, the map holds that date's parts, and YDay is 1-based.
			if ( format == "*t" )
			{
				var map = new Dictionary<UFormatTimeRetType, USv>()
				{
					{ UFormatTimeRetType.MSec, new USv( cd.Millisecond ) },
					{ UFormatTimeRetType.Sec,  new USv( cd.Second      ) },
					{ UFormatTimeRetType.Min,  new USv( cd.Minute      ) },
					{ UFormatTimeRetType.Hour, new USv( cd.Hour        ) },
					{ UFormatTimeRetType.Day,  new USv( cd.Day         ) },
					{ UFormatTimeRetType.Month, new USv( cd.Month      ) },
					{ UFormatTimeRetType.Year, new USv( cd.Year        ) },
					{ UFormatTimeRetType.WDay, new USv( cd.WeekDay     ) },
					{ UFormatTimeRetType.YDay, new USv( t.DayOfYear            ) },
					{ UFormatTimeRetType.IsDst, new USv( t.IsDaylightSavingTime() ) },
				};
				return new UFormatTimeRet( map );
			}

			while ( pos < format.Length )
			{
				if ( format[ pos ] != '%' )
				{
					Output.Append( format[ pos ] );
				}
				else
				{
					string fmt = "%";
					// A valid specifier uses two characters: this increment and the one at the end
					// of the loop step past both.
					if ( IsValidFormat( format, pos + 1 ) )
					{
						fmt += format[ pos + 1 ];
						pos++;
					}
					else
					{
						// An unknown or missing specifier still emits the %c text, and pos stays
						// on the '%'. The offending character is therefore copied literally on the
						// next pass: "%q" gives the date text followed by "q".
						fmt = "%c";
					}

					AddFormat( fmt, cd, t );
				}

				pos++;
			}

			// The text is kept, but an invalid specifier marks the result invalid with its message.
			UFormatTimeRet ret = new UFormatTimeRet( Output.ToString() );
			if ( Error )
			{
				ret.SetError( LastError );
			}

			return ret;
		}

		/// <summary>
		/// pos at or past the end means the pattern ended in a lone '%'. On failure, the message
		/// goes to LastError and Error is set, which Format turns into an error result.
		/// </summary>
		private bool IsValidFormat( string format, int pos )
		{
			if ( pos < format.Length )
			{
				if ( UStringUtils.IndexOf( "AaBbCcDdEeFfHhIiJjKkLlMmNnOoPpQRrSsTtUuVGgvWwXxyYZz+-/:%", format[ pos ].ToString() ) > -1 )
				{
					return true;
				}
			}

			LastError = pos < format.Length ? UStringUtils.Sprintf( "invalid conversion specifier '%%%s'", format[ pos ] ) : "invalid conversion specifier '%'";
			Error = true;

			return false;
		}

		/// <summary>
		/// format is either one specifier from Format or a fixed composite such as "%m/%d/%y".
		/// Composites call this method again with the same cd and t, so their parts match the
		/// output of the single specifiers. Specifiers are not screened here, and a character with
		/// no case adds nothing.
		/// </summary>
		private void AddFormat( string format, UCalendarDate cd, DateTime t )
		{
			if ( IsDisposed )
			{
				return;
			}

			int n = format.Length;

			for ( int pos = 0; pos < n; pos ++ )
			{
				// Text between specifiers of a nested format ("%m/%d/%y") is copied as it is.
				if ( format[ pos ] != '%' )
				{
					AddString( format[ pos ].ToString() );
				}
				else
				{
					pos++;

					// A '%' at the end of the pattern ends expansion without adding anything.
					if ( pos >= format.Length )
					{
						return;
					}

					switch ( format[ pos ] )
					{
						case '\0':
							pos--;
							break;
						case 'A':
							AddString( t.ToString( "dddd", Culture ) );
							break;
						case 'a':
							AddString( t.ToString( "ddd", Culture ) );
							break;
						case 'B':
							AddString( t.ToString( "MMMM", Culture ) );
							break;
						case 'b':
						case 'h':
							AddString( t.ToString( "MMM", Culture ) );
							break;
						case 'C':
							// The century: 1999 gives 19, 2024 gives 20.
							AddFormattedNumber( t.Year / 100, "%02d" );
							break;
						case 'c':
							// The culture's full date-time pattern, with day and month names cut
							// to their abbreviations.
							var fmt = Culture.DateTimeFormat.FullDateTimePattern;
							fmt = fmt.Replace( "dddd", "ddd" ).Replace( "MMMM", "MMM" );
							AddString( t.ToString( fmt, Culture ) );
							break;
						case 'o':
							AddString( t.ToString( Culture.DateTimeFormat.ShortTimePattern, Culture ) );
							break;
						case 'O':
							AddString( t.ToString( Culture.DateTimeFormat.LongTimePattern, Culture ) );
							break;
						case 'J':
							AddString( t.ToString( Culture.DateTimeFormat.LongDatePattern, Culture ) );
							break;
						case 'D':
							AddFormat( "%m/%d/%y", cd, t );
							break;
						case 'd':
							AddFormattedNumber( t.Day, "%02d" );
							break;
						case 'e':
							AddFormattedNumber( t.Day, "%2d" );
							break;
						case 'E':
							AddString( t.ToString( Culture.DateTimeFormat.RFC1123Pattern, Culture ) );
							break;
						case 'F':
							AddFormat( "%Y-%m-%d", cd, t );
							break;
						case 'f':
							AddString( t.ToString( Culture.DateTimeFormat.FullDateTimePattern, Culture ) );
							break;
						case 'H':
							AddFormattedNumber( t.Hour, "%02d" );
							break;
						case 'I':
							// 12-hour clock: hour 0 gives 12, hour 13 gives 01, and hour 12 stays
							// 12.
							AddFormattedNumber( ( ( t.Hour % 12 ) > 0 ? ( t.Hour % 12 ) : 12 ), "%02d" );
							break;
						case 'i':
							AddString( t.ToString( Culture.DateTimeFormat.MonthDayPattern, Culture ) );
							break;
						case 'j':
							AddFormattedNumber( t.DayOfYear, "%03d" );
							break;
						case 'K':
							AddString( t.ToString( Culture.DateTimeFormat.YearMonthPattern, Culture ) );
							break;
						case 'k':
							AddFormattedNumber( t.Hour, "%2d" );
							break;
						case 'L':
							AddString( t.ToString( Culture.DateTimeFormat.ShortDatePattern, Culture ) );
							break;
						case 'l':
							AddFormattedNumber( ( ( t.Hour % 12 ) > 0 ? ( t.Hour % 12 ) : 12 ), "%2d" );
							break;
						case 'M':
							AddFormattedNumber( t.Minute, "%02d" );
							break;
						case 'm':
							AddFormattedNumber( t.Month, "%02d" );
							break;
						case 'N':
							AddFormat( "%H:%M", cd, t );
							break;
						case 'n':
							AddString( "\n" );
							break;
						case 'p':
							// Hours 12 to 23 take the PM designator.
							AddString( t.Hour >= 12 ? Culture.DateTimeFormat.PMDesignator.ToUpper() : Culture.DateTimeFormat.AMDesignator.ToUpper() );
							break;
						case 'P':
							AddString( t.Hour >= 12 ? Culture.DateTimeFormat.PMDesignator.ToLower() : Culture.DateTimeFormat.AMDesignator.ToLower() );
							break;
						case 'R':
							// Only 'h' becomes 'H', so "h:mm tt" turns into "H:mm tt" and keeps
							// any designator.
							var timeFormat = Culture.DateTimeFormat.ShortTimePattern.Replace( "h", "H" );
							AddString( t.ToString( timeFormat, Culture ) );
							break;
						case 'r':
							// 12-hour form of the long time pattern, followed by an uppercase
							// AM/PM designator unless the pattern places its own ('t').
							var timeFormatLong = Culture.DateTimeFormat.LongTimePattern.Replace( "H", "h" );
							AddString( t.ToString( timeFormatLong, Culture ) );
							if ( timeFormatLong.IndexOf( 't' ) < 0 )
							{
								AddFormat( " %p", cd, t );
							}
							break;
						case 'S':
							AddFormattedNumber( t.Second, "%02d" );
							break;
						case 's':
							// Unlike the other numeric fields, %s and %Q come from UDateTime
							// rather than from t or cd.
							AddString( UDateTime.Epoch().ToString( CultureInfo.InvariantCulture ) );
							break;
						case 'Q':
							AddString( UDateTime.EpochMil().ToString( CultureInfo.InvariantCulture ) );
							break;
						case 'T':
							AddFormat( "%H:%M:%S", cd, t );
							break;
						case 't':
							AddString( "\t" );
							break;
						case 'U':
							// Sunday-based week number from the 0-based day of the year: days before
							// the first Sunday give week 00. For 1 Jan on a Monday, (0+7-1)/7 = 0.
							AddFormattedNumber( ( t.DayOfYear - 1 + DaysPerWeek - (int) t.DayOfWeek ) / DaysPerWeek, "%02d" );
							break;
						case 'u':
							// ISO weekday from Monday 1 to Sunday 7, where DayOfWeek counts Sunday
							// as 0.
							AddFormattedNumber( (int) t.DayOfWeek == 0 ? 7 : (int) t.DayOfWeek, "%d" );
							break;
						case 'G':
						case 'V':
						case 'g':
							{
								uint   year = (uint) t.Year;
								// The week arithmetic below counts days of the year from 0.
								int    yday = t.DayOfYear - 1;
								long   wday = (int) t.DayOfWeek;

								int yearNumber;

								// hu is the 0-based day of the year on which ISO week 1 starts (-3
								// to 3), and yst is the same day for the following year. A day on
								// or after yst is in week 1 of the next year. A day before hu
								// belongs to the previous year, so the loop steps back one year
								// and adds that year's length to yday. Example: 1 Jan 2021, a
								// Friday, gives hu = (0+11-5)%7-3 = 3. Stepping back to leap year
								// 2020 gives yday 366 and hu = 372%7-3 = -2, so the week is
								// 1+(366+2)/7 = 53 of 2020.
								for (; ; )
								{
									int  hq = UDateTime.IsLeapYear( year ) ? DaysPerLeapYear : DaysPerYear;
									long hu = ( ( yday + 11 - wday ) % DaysPerWeek ) - ( DaysPerWeek / 2 );

									long yst = hu - ( hq % DaysPerWeek );

									if ( yst < -( DaysPerWeek / 2 ) )
									{
										yst += DaysPerWeek;
									}

									yst += hq;

									if ( yday >= yst )
									{
										year ++;
										yearNumber = 1;
										break;
									}

									if ( yday >= hu )
									{
										yearNumber = 1 + ( ( yday - (int) hu ) / DaysPerWeek );
										break;
									}

									--year;
									yday += UDateTime.IsLeapYear( year ) ? DaysPerLeapYear : DaysPerYear;
								}

								// %V is the ISO week, %g the two-digit ISO year and %G the
								// four-digit ISO year.
								switch ( format[ pos ] )
								{
									case 'V':
										AddFormattedNumber( yearNumber, "%02d" );
										break;
									case 'g':
										AddFormattedNumber( (int) year % 100, "%02d" );
										break;
									default:
										AddFormattedNumber( (int) year, "%04d" );
										break;
								}

							}

							break;
						case 'v':
							AddFormat( "%e-%b-%Y", cd, t );
							break;
						case 'W':
							// Monday-based week: Sunday maps to 6 and Monday to 0. So 1 Jan on a
							// Monday gives (0+7-0)/7 = 01, and 1 Jan on a Sunday gives (0+7-6)/7 =
							// 00.
							AddFormattedNumber( ( t.DayOfYear - 1 + DaysPerWeek - ( ( (int) t.DayOfWeek > 0 ) ? (int) t.DayOfWeek - 1 : 6 ) ) / DaysPerWeek, "%02d" );
							break;
						case 'w':
							AddFormattedNumber( (int) t.DayOfWeek, "%d" );
							break;
						case 'X':
							// The long time pattern forced to the 24-hour clock.
							AddString( t.ToString( Culture.DateTimeFormat.LongTimePattern.Replace( "h", "H" ), Culture ) );
							break;
						case 'x':
							// Shortens a four-digit year in the culture's short date pattern to
							// two digits.
							AddString( t.ToString( Culture.DateTimeFormat.ShortDatePattern.Replace( "yyyy", "yy" ), Culture ) );
							break;
						case 'y':
							AddFormattedNumber( t.Year % 100, "%02d" );
							break;
						case 'Y':
							AddFormattedNumber( t.Year, "%04d" );
							break;
						case 'Z':
							// StandardName does not depend on the date, so it is printed even
							// while daylight saving time is in effect.
							AddString( Zone.StandardName );
							break;
						case 'z':
							{
								long off;
								// Uses the zone's base offset, so daylight saving time is never
								// added. An offset of -3:30 gives off = 12600, which prints "-"
								// then 03 and 30.
								if ( Zone.BaseUtcOffset.TotalMilliseconds >= 0 )
								{
									off = (long) Zone.BaseUtcOffset.TotalSeconds;
									AddString( "+" );
								}
								else
								{
									off = -(long) Zone.BaseUtcOffset.TotalSeconds;
									AddString( "-" );
								}

								AddFormattedNumber( (int) ( off / 3600 ), "%02d" );
								AddFormattedNumber( (int) ( ( off % 3600 ) / 60 ), "%02d" );
							}
							break;
						case '/':
							// Culture separators; for example, the invariant culture gives '/' and
							// ':'.
							AddString( Culture.DateTimeFormat.DateSeparator );
							break;
						case ':':
							AddString( Culture.DateTimeFormat.TimeSeparator );
							break;
						case ',':
						case '.':
						case '0':
						case '1':
						case '2':
						case '3':
						case '4':
						case '5':
						case '6':
						case '7':
						case '8':
						case '9':
						case ';':
						case '<':
						case '=':
						case '>':
						case '?':
						case '@':
						case '[':
						case '\\':
						case ']':
						case '^':
						case '_':
						case '`':
						case 'q':
							break;
						case '-':
							// UCalendarDate's own text, with the AbbrevDateText and
							// TimeWithSecsText flags.
							AddString( cd.ToString( UCalendarDateToText.AbbrevDateText | UCalendarDateToText.TimeWithSecsText ) );
							break;
						case '+':
							// A fixed day, date and time layout built from other specifiers,
							// unlike %E, which uses the culture's RFC1123Pattern.
							AddFormat( "%a, %d %b %Y %H:%M:%S", cd, t );
							break;
						case '%':
							AddString( "%" );
							break;
					}
				}
			}
		}

		/// <summary>
		/// The spec is C-style: "%02d" is used for zero-padded two-digit fields, and "%2d" for
		/// space-padded ones such as %e, %k and %l.
		/// </summary>
		private void AddFormattedNumber( int n, string format )
		{
			if ( IsDisposed )
			{
				return;
			}

			var str = UStringUtils.Sprintf( format, n );
			AddString( str );
		}

		/// <summary>
		/// Every specifier's text reaches Output through this single append point.
		/// </summary>
		private void AddString( string str )
		{
			if ( IsDisposed )
			{
				return;
			}

			Output.Append( str );
		}
	}
}
