using Sputnik;
using Sputnik.LString;
using System;
using System.Drawing;

namespace SputnikGame.LGraphics {
	/// <summary>
	/// A helper static class for color encoding during the parsing of chat.
	/// </summary>
	public static class UChatColor {
		public const string Black  = "&0";
		public const string Navy   = "&1";
		public const string Green  = "&2";
		public const string Teal   = "&3";
		public const string Maroon = "&4";
		public const string Purple = "&5";
		public const string Gold   = "&6";
		public const string Silver = "&7";
		public const string Gray   = "&8";
		public const string Blue   = "&9";
		public const string Lime   = "&a";
		public const string Aqua   = "&b";
		public const string Red    = "&c";
		public const string Pink   = "&d";
		public const string Yellow = "&e";
		public const string White  = "&f";

		/// <summary>
		/// ColorCodes, ColorNames, EnglishColorNames, Colors and ColorBinaryCodes are parallel
		/// arrays, so an entry added, removed or moved in one must change the same index in all of
		/// them.
		/// </summary>
		public static string[] ColorCodes = new string[] {
			Black,
			Navy,
			Green,
			Teal,
			Maroon,
			Purple,
			Gold,
			Silver,
			Gray,
			Blue,
			Lime,
			Aqua,
			Red,
			Pink,
			Yellow,
			White,
		};

		public static string[] ColorNames = new string[] {
			"black",
			"navy",
			"green",
			"teal",
			"maroon",
			"purple",
			"gold",
			"silver",
			"gray",
			"blue",
			"lime",
			"aqua",
			"red",
			"pink",
			"yellow",
			"white",
		};
		
		public static string[] EnglishColorNames = new string[] {
			"Black",
			"Navy",
			"Green",
			"Teal",
			"Maroon",
			"Purple",
			"Gold",
			"Silver",
			"Gray",
			"Blue",
			"Lime",
			"Aqua",
			"Red",
			"Pink",
			"Yellow",
			"White",
		};

		public static Color[] Colors = new Color[] {
			System.Drawing.Color.Black,
			System.Drawing.Color.Navy,
			System.Drawing.Color.Green,
			System.Drawing.Color.Teal,
			System.Drawing.Color.Maroon,
			System.Drawing.Color.Purple,
			System.Drawing.Color.Gold,
			System.Drawing.Color.Silver,
			System.Drawing.Color.Gray,
			System.Drawing.Color.Blue,
			System.Drawing.Color.Lime,
			System.Drawing.Color.Aqua,
			System.Drawing.Color.Red,
			System.Drawing.Color.Pink,
			System.Drawing.Color.Yellow,
			System.Drawing.Color.White,
		};

		/// <summary>
		/// Each colour gets its own bit, so index 10 (lime) is 1 &lt;&lt; 10 = 1024 and several
		/// colours can be ORed into one mask; only a single-bit value maps back to a name.
		/// </summary>
		public static int[] ColorBinaryCodes = new int[] {
			1 << 0,
			1 << 1,
			1 << 2,
			1 << 3,
			1 << 4,
			1 << 5,
			1 << 6,
			1 << 7,
			1 << 8,
			1 << 9,
			1 << 10,
			1 << 11,
			1 << 12,
			1 << 13,
			1 << 14,
			1 << 15,
		};

		//Self-referential for simplified code elsewhere
		public static int ColorCount = ColorNames.Length;
		
		/// <summary>
		/// Built lazily and shared by StripColor, HasColor and StartsWithColor, with no locking
		/// around its creation or Reset.
		/// </summary>
		private static URabinKarp _rabin;

		/// <summary>
		/// Matching ignores case, so "RED" and "Red" both give "&amp;c"; an unknown name gives an
		/// empty string.
		/// </summary>
		public static string Parse(string str) {
			string test = str.ToLower();

			switch (test) {
				case "black" : return UChatColor.Black;
				case "navy"  : return UChatColor.Navy;
				case "green" : return UChatColor.Green;
				case "teal"  : return UChatColor.Teal;
				case "maroon": return UChatColor.Maroon;
				case "purple": return UChatColor.Purple;
				case "gold"  : return UChatColor.Gold;
				case "silver": return UChatColor.Silver;
				case "gray"  : return UChatColor.Gray;
				case "blue"  : return UChatColor.Blue;
				case "lime"  : return UChatColor.Lime;
				case "aqua"  : return UChatColor.Aqua;
				case "red"   : return UChatColor.Red;
				case "pink"  : return UChatColor.Pink;
				case "yellow": return UChatColor.Yellow;
				case "white" : return UChatColor.White;
			}
			
			return "";
		}
		
		/// <summary>
		/// Only the exact lowercase codes match, so "&amp;A" is not read as lime and returns an
		/// empty string.
		/// </summary>
		public static string Name(string str) {
			switch (str) {
				case UChatColor.Black : return "black";
				case UChatColor.Navy  : return "navy";
				case UChatColor.Green : return "green";
				case UChatColor.Teal  : return "teal";
				case UChatColor.Maroon: return "maroon";
				case UChatColor.Purple: return "purple";
				case UChatColor.Gold  : return "gold";
				case UChatColor.Silver: return "silver";
				case UChatColor.Gray  : return "gray";
				case UChatColor.Blue  : return "blue";
				case UChatColor.Lime  : return "lime";
				case UChatColor.Aqua  : return "aqua";
				case UChatColor.Red   : return "red";
				case UChatColor.Pink  : return "pink";
				case UChatColor.Yellow: return "yellow";
				case UChatColor.White : return "white";
			}
			
			return "";
		}
		
		public static string IndexToName(int index) {
			if (index < 0 || index >= UChatColor.ColorNames.Length) return "";
			return UChatColor.ColorNames[index];
		}
		
		/// <summary>
		/// I wasn't sure what the best name for this was. This function is basically the same as <c>IndexToName</c>
		/// but instead returns the English capitalized version of the name for more fancy formatting and such.
		/// </summary>
		public static string IndexToEnglishName(int index) {
			if (index < 0 || index >= UChatColor.EnglishColorNames.Length) return "";
			return UChatColor.EnglishColorNames[index];
		}

		/// <summary>
		/// A code that has more than one bit set, or none, matches no entry and returns an empty
		/// string.
		/// </summary>
		public static string BinaryCodeToName(int code) {
			for (int i = 0; i < UChatColor.ColorBinaryCodes.Length; i++) {
				if (UChatColor.ColorBinaryCodes[i] == code) return UChatColor.ColorNames[i];
			}
			
			return "";
		}
		
		public static string BinaryCodeToEnglishName(int code) {
			for (int i = 0; i < UChatColor.ColorBinaryCodes.Length; i++) {
				if (UChatColor.ColorBinaryCodes[i] == code) return UChatColor.EnglishColorNames[i];
			}
			
			return "";
		}

		/// <summary>
		/// Output is the names separated by single spaces, with no trailing space, e.g. "Black Navy
		/// ... White".
		/// </summary>
		public static string ColorList() {
			using (UStringBuilder sb = new UStringBuilder()) {
				for (int i = 0; i < UChatColor.EnglishColorNames.Length; i++) {
					string colorName = EnglishColorNames[i];

					sb.Append(colorName);
					
					//Add spaces for every color until the last one
					if (i + 1 < UChatColor.EnglishColorNames.Length) sb.Append(" ");
				}
				
				return sb.ToString();
			}
		}

		/// <summary>
		/// Each name is preceded by its own code, e.g. "&amp;0Black &amp;1Navy", so the list shows
		/// every colour in that colour.
		/// </summary>
		public static string ColoredColorList() {
			using (UStringBuilder sb = new UStringBuilder()) {
				for (int i = 0; i < UChatColor.EnglishColorNames.Length; i++) {
					string colorCode = ColorCodes[i];
					string colorName = EnglishColorNames[i];

					sb.Append(colorCode);
					sb.Append(colorName);
					
					//Add spaces for every color until the last one
					if (i + 1 < UChatColor.EnglishColorNames.Length) sb.Append(" ");
				}
				
				return sb.ToString();
			}
		}

		/// <summary>
		/// Strips SputnikSharp-safe color codes from a provided source string.
		/// </summary>
		public static string StripColor(string source) {
			//RabinKarp is used to strip the codes
			if (_rabin == null) {
				_rabin = new URabinKarp();
				
				//Populate a search database with all the codes to search for
				foreach (string code in ColorCodes) _rabin.Add(code);
			}
			
			// Reset is called before each search so that state left over from the previous search
			// does not carry into this one.
			_rabin.Reset();
			
			using (UStringBuilder sb = new UStringBuilder()) {
				// backIndex marks the first character not yet copied; after each match it jumps to
				// the match end, so the code itself is skipped.
				int backIndex = 0;

				//Find all, iterating a second level list of start/end
				foreach ((int start, int end) in _rabin.FindAll(source)) {
					//Check that there's no difference between back/start. A difference means we have
					//text that we haven't appended yet so we have to fix it by appending the text
					//from the back index to the start of the code
					if (start - backIndex > 0) sb.Append(source.Substring(backIndex, (start - backIndex)));
					
					//Update the back index for indexing the next potential piece of text if applicable
					backIndex = end;
				}
				
				//We're done finding matches, but if the back index is not at the end of the source
				//string, there's still more text that we need to grab since it hasn't been appended
				if (backIndex < source.Length) sb.Append(source.Substring(backIndex));
				
				return sb.ToString();
			}
		}

		/// <summary>
		/// Returns true if the source string contains a SputnikSharp-safe color code and false otherwise.
		/// </summary>
		public static bool HasColor(string source) {
			// Same lazy setup as StripColor; any of the three methods may be the first one to
			// create the shared matcher.
			if (_rabin == null) {
				_rabin = new URabinKarp();
				
				//Populate a search database with all the codes to search for
				foreach (string code in ColorCodes) _rabin.Add(code);
			}

			_rabin.Reset();
			
			(int start, int end) = _rabin.Find(source);

			// A start or end of -1 means the search found no code.
			if (start == -1 || end == -1) return false;
			
			return true;
		}

		public static bool StartsWithColor(string source) {
			if (_rabin == null) {
				_rabin = new URabinKarp();
				foreach (string code in ColorCodes) _rabin.Add(code);
			}
			
			_rabin.Reset();
			
			(int start, int end) = _rabin.Find(source);
			// Only a code at index 0 counts; a code found later in the string returns false.
			return start == 0;
		}
	}
}
