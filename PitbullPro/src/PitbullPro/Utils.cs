namespace PitbullPro {
	using System.Windows.Forms;
	using System;
	using Sputnik.LBinary;
	using Sputnik.LEngine;
	using Sputnik.LUtils;
	using Sputnik.LWrappers;
	using SpkIo = Sputnik.LFileSystem.UIo;
	using System.Globalization;
	using System.Net;
	using System.Text;

	/// <summary>
	/// pitbull utilities
	/// </summary>
	public static class Utils {
		private static readonly object LogLock = new object();

		/// <summary>
		/// converts a string to binary data
		/// </summary>
		public static byte[] StringToBin(string value) {
			return HotlineEncoder.StringToBin(value);
		}

		/// <summary>
		/// converts a binary array to a string:
		/// </summary>
		public static string BinToString(byte[] value) {
			return HotlineEncoder.BinToString(value);
		}

		/// <summary>
		/// returns whether the file was written after it's verified to be correct
		/// </summary>
		public static bool SafeSave(string fileName, string text) {
			// The text is written to "name.tmp" and read back before the real file is replaced. A
			// short or failed write therefore never overwrites good settings.
			try {
				var x = fileName + ".tmp";

				if (SpkIo.File.Exists(x))
					SpkIo.File.Delete(x);
				SpkIo.File.WriteAllText(x, text);

				var y = SpkIo.File.ReadAllText(x);
				if (text == y) {

					// The old file is deleted before the move because the move fails when the
					// target exists. A crash between these two steps leaves only the .tmp copy.
					if (SpkIo.File.Exists(fileName))
						SpkIo.File.Delete(fileName);
					SpkIo.File.Move(x, fileName);

					if (SpkIo.File.Exists(fileName) == false)
						return false;

					// The final file is read back once more, so success means the text on disk
					// matches exactly.
					y = SpkIo.File.ReadAllText(fileName);
					// return 'success'
					return text == y;
				}

				SpkIo.File.Delete(x);
				return false;
			} catch {
				return false;
			}
		}

		/// <summary>
		/// checks if an ip is valid
		/// </summary>
		public static bool IsValidIp(string ip, bool allowWildcards = false) {
			// The wildcard form only checks for four dot-separated parts, each "*" or an integer.
			// The numbers are not range-checked, so "1.2.999.*" passes.
			if (allowWildcards && ip.Contains("*")) {
				var x = ip.Split('.');
				if (x.Length != 4)
					return false;

				foreach (var y in x) {
					if (y == "*")
						continue;

					// must be an integer:
					int z;
					if (int.TryParse(y, out z) == false)
						return false;
				}

				// fine then!
				return true;
			}

			// just a standard ip to test
			if (URegexUtils.Match(ip, "\\b\\d{1,3}\\.\\d{1,3}\\.\\d{1,3}\\.\\d{1,3}\\b") == false)
				return false;

			// it can be converted into an IP address object correctly:
			IPAddress tmp;
			if (IPAddress.TryParse(ip, out tmp) == false)
				return false;

			if (tmp.ToString() != ip)
				return false;

			return true;
		}

		/// <summary>
		/// logs to a file safely:
		/// </summary>
		public static void LogToFile(string file, string str, bool addDate = false, bool addTime = false) {
			lock (LogLock) {
				try {
					// The escaped copy is built but never written; the plain text is what gets
					// logged.
					var escaped = new StringBuilder(str.Length);
					
					foreach (var c in str) {
						switch (c) {
							case '\x07':
							case '\x08':
							case '\t':
							case '\n':
							case '\x0C':
							case '\r':
								escaped.Append('\\');
								escaped.Append(c);
								break;
							default:
								escaped.Append(c);
								break;
						}
					}

					// add to the beginning
					if (addDate && addTime) {
						str = string.Format("{0} {1} {2}", GetDateOnly(), GetFullTimeOnly(), str);
					} else if (addDate) {
						str = string.Format("{0} {1}", GetDateOnly(), str);
					} else if (addTime) {
						str = string.Format("{0} {1}", GetFullTimeOnly(), str);
					}

					if (!SpkIo.Directory.Exists("./Logs")) {
						SpkIo.Directory.CreateDirectory("./Logs");
					}

					// The file name is always taken relative to ./Logs under the current working
					// directory.
					file = "./Logs/" + file;

					if (SpkIo.File.Exists(file) == false)
						SpkIo.File.WriteAllText(file, str + "\n");
					else
						SpkIo.File.AppendAllText(file, str + "\n");
				} catch {
					// failed to save log.
				}
			}
		}

		/// <summary>
		/// converts a string to a type
		/// </summary>
		public static uint TB(string str) {
			// Type codes are exactly four characters. Shorter text is padded with '.' and longer
			// text is cut, so "ab" becomes "ab..".
			while (str.Length < 4)
				str += ".";
			if (str.Length > 4)
				str = str.Substring(0, 4);

			// The four characters are packed as bytes and read back as one big-endian 32-bit
			// number.
			return (uint) UBitConverter.UnpackSingle("N", 0, UBitConverter.PackSingle("z0", str));
		}

		/// <summary>
		/// converts a type to a string
		/// </summary>
		public static string BT(uint data) {
			return (string) UBitConverter.UnpackSingle("z0", 0, UBitConverter.PackSingle("N", new USv(data)));
		}

		/// <summary>
		/// reads a Hotline-style P-String (one length byte, then that many bytes of text in the
		/// TextEncoding setting) at pos and moves pos past it. Past the end of the data it gives
		/// "" and a string cut short by the end of the data gives what is there.
		/// </summary>
		public static string UnpackPString(ref uint pos, byte[] data) {
			if (data == null || pos >= data.Length)
				return "";
			var size = (int) Math.Min(data[pos], data.Length - pos - 1);
			pos++;
			var bytes = new byte[size];
			Array.Copy(data, pos, bytes, 0, size);
			pos += (uint) size;
			return BinToString(bytes);
		}

		/// <summary>
		/// trims the string to the specified size
		/// </summary>
		public static string Resize(this string str, int size) {
			if (str.Length <= size)
				return str;
			return str.Substring(0, size);
		}

		/// <summary>
		/// gets the number of seconds that have passed since.... whenever.
		/// </summary>
		public static ulong GetSeconds() {
			// This counts seconds of local time since year 1 and is only meaningful as a
			// difference. It can jump when the clock or daylight saving changes.
			var now = DateTime.Now;
			return (ulong) new TimeSpan(now.Ticks).TotalSeconds;
		}

		/// <summary>
		/// loads window position / size from the preferences object
		/// </summary>
		public static void LoadWindowPos(UPrefs p, Form window, bool loadSize = false) {
			if (p.KeyExists("Left")) {
				var x = p.GetInteger("Left");
				// Negative stored values are skipped, so a window saved at a negative position on
				// a left-side monitor opens at its default spot.
				if (x >= 0)
					window.Left = x;
			}
			if (p.KeyExists("Top")) {
				var y = p.GetInteger("Top");
				if (y >= 0)
					window.Top = y;
			}

			if (loadSize) {
				if (p.KeyExists("Width")) {
					var width = p.GetInteger("Width");
					if (width >= 0)
						window.Width = width;
				}
				if (p.KeyExists("Height")) {
					var height = p.GetInteger("Height");
					if (height >= 0)
						window.Height = height;
				}

			}
		}

		/// <summary>
		/// saves window pos to the preferences object:
		/// </summary>
		public static void SaveWindowPos(UPrefs p, Form window, bool saveSize = false) {
			p.SetInteger("Left", window.Left);
			p.SetInteger("Top", window.Top);
			// When size is not saved, any old size is removed so a later load with size does not
			// use stale numbers.
			if (saveSize == false) {
				p.Delete("Width");
				p.Delete("Height");
			} else {
				p.SetInteger("Width", window.Width);
				p.SetInteger("Height", window.Height);
			}
		}

		/// <summary>
		/// gets the current time
		/// </summary>
		public static string GetFullTimeOnly() {
			var now = DateTime.Now;
			var sec = now.Second;
			var min = now.Minute;
			var hour = now.Hour;

			// Values below 10 get a leading zero, giving "hh:mm:ss" such as "09:05:03".
			var s2 = sec < 10 ? "0" + sec : sec.ToString(CultureInfo.InvariantCulture);
			var m2 = min < 10 ? "0" + min : min.ToString(CultureInfo.InvariantCulture);
			var h2 = hour < 10 ? "0" + hour : hour.ToString(CultureInfo.InvariantCulture);

			var time = h2 + ":" + m2 + ":" + s2;
			return time;
		}

		/// <summary>
		/// returns the current date and time:
		/// </summary>
		public static string GetDate() {
			var now = DateTime.Now;
			var sec = now.Second;
			var min = now.Minute;
			var hour = now.Hour;
			var day = now.Day;
			var month = now.Month;
			var year = now.Year;

			var s2 = sec < 10 ? "0" + sec : sec.ToString(CultureInfo.InvariantCulture);
			var m2 = min < 10 ? "0" + min : min.ToString(CultureInfo.InvariantCulture);
			var h2 = hour < 10 ? "0" + hour : hour.ToString(CultureInfo.InvariantCulture);

			var d2 = day < 10 ? "0" + day : day.ToString(CultureInfo.InvariantCulture);
			var m4 = month < 10 ? "0" + month : month.ToString(CultureInfo.InvariantCulture);

			var time = d2 + "-" + m4 + "-" + year + " " + h2 + ":" + m2 + ":" + s2;
			return time;
		}

		/// <summary>
		/// returns the current date:
		/// </summary>
		public static string GetDateOnly() {
			var now = DateTime.Now;
			var day = now.Day;
			var month = now.Month;
			var year = now.Year;

			var d2 = day < 10 ? "0" + day : day.ToString(CultureInfo.InvariantCulture);
			var m4 = month < 10 ? "0" + month : month.ToString(CultureInfo.InvariantCulture);

			var time = d2 + "-" + m4 + "-" + year;
			return time;
		}
	}

	/// <summary>
	/// encodes data
	/// </summary>
	public static class HotlineEncoder {
		public static Encoding MacEncoding = Encoding.GetEncoding("macintosh");
		public static Encoding JapEncoding = Encoding.GetEncoding("shift_jis");
		public static Encoding Iso8859Encoding = Encoding.GetEncoding("iso-8859-1");
		public static Encoding Utf8Encoding = Encoding.UTF8;

		/// <summary>
		/// converts a string to binary data
		/// </summary>
		public static byte[] StringToBin(string value) {
			// Every conversion reads the current TextEncoding setting from the shared settings.
			// Changing that setting changes how all text after it is converted, and an unknown
			// value gives empty output.
			switch ((HotlineEncoding) WMain.P.GetInteger("TextEncoding")) {
				case HotlineEncoding.MacOSRoman: {
					var utf8 = Utf8Encoding.GetBytes(value);
					// Going through UTF-8 bytes and Encoding.Convert gives the same result as
					// encoding directly. Characters the target set cannot hold are replaced by
					// that encoding's fallback.
					var mac = Encoding.Convert(Utf8Encoding, MacEncoding, utf8);
					return mac;
				}
				case HotlineEncoding.ShiftJIS: {
					var utf8 = Utf8Encoding.GetBytes(value);
					var jap = Encoding.Convert(Utf8Encoding, JapEncoding, utf8);
					return jap;
				}
				case HotlineEncoding.ISO_8859_1: {
					var utf8 = Utf8Encoding.GetBytes(value);
					var latin1 = Encoding.Convert(Utf8Encoding, Iso8859Encoding, utf8);
					return latin1;
				}
				case HotlineEncoding.UTF8:
					var utf8x = Utf8Encoding.GetBytes(value);
					return utf8x;
			}

			return new byte[0];
		}

		/// <summary>
		/// converts a binary array to a string:
		/// </summary>
		public static string BinToString(byte[] value) {
			switch ((HotlineEncoding) WMain.P.GetInteger("TextEncoding")) {
				case HotlineEncoding.MacOSRoman: {
					var utf8 = Encoding.Convert(MacEncoding, Utf8Encoding, value);
					return Encoding.UTF8.GetString(utf8);
				}
				case HotlineEncoding.ShiftJIS: {
					var utf8 = Encoding.Convert(JapEncoding, Utf8Encoding, value);
					return Encoding.UTF8.GetString(utf8);
				}
				case HotlineEncoding.ISO_8859_1: {
					var utf8 = Encoding.Convert(Iso8859Encoding, Utf8Encoding, value);
					return Encoding.UTF8.GetString(utf8);
				}
				case HotlineEncoding.UTF8:
					return Encoding.UTF8.GetString(value);
			}
			return "";
		}
	}
} // namespace PitbullPro
