/*
 * Static collection of application helpers that each forward to a handler. The helpers cover form
 * placement, file reads, writes and logging, random numbers and strings, checks taking pass, salt
 * and IV strings, string conversions, bitmap saving and combining, lookups by section and key name
 * with a wow64 flag, and preference loading and saving. The static constructor sets four shared
 * fields before any member runs: an object, the Assembly in aea, and two string-keyed
 * USafeDictionary instances holding byte arrays and strings. The private nested classes carry
 * captured state, such as strings, uints, a char array or a char, for predicates and projections
 * the handlers receive.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Imaging;
using System.Reflection;
using System.Security.Cryptography;
using System.Windows;
using System.Windows.Forms;
using Microsoft.Win32;
using Sputnik;
using Sputnik.LEngine;
using Sputnik.LGenerics;
using Sputnik.LImaging;
using Sputnik.LWrappers;
using Application = System.Windows.Forms.Application;
using Color = System.Drawing.Color;
using Control = System.Windows.Forms.Control;

namespace A;

public static class NR
{
	/// <summary>
	/// Holds a string and two uints next to three predicates over a text argument; each predicate
	/// passes this instance to its handler, which can therefore read the fields.
	/// </summary>
	private sealed class ZR
	{
		public string fbn;

		public uint fbo;

		public uint fbp;

		internal bool Y(string text)
		{
			return AHQ.Y.Invoke(this, text);
		}

		internal bool K(string text)
		{
			return FHQ.Y.Invoke(this, text);
		}

		internal bool J(string text)
		{
			return QHQ.Y.Invoke(this, text);
		}
	}

	/// <summary>
	/// Carries a char array; its method maps one char to a char sequence through a handler that
	/// receives this instance.
	/// </summary>
	private sealed class BR
	{
		public char[] fbq;

		internal IEnumerable<char> Y(char ch)
		{
			return HHQ.Y.Invoke(this, ch);
		}
	}

	private static readonly object ady;

	private static int adz;

	/// <summary>
	/// Public and not readonly, so callers can replace the Assembly after the static constructor
	/// has set it.
	/// </summary>
	public static Assembly aea;

	private static readonly USafeDictionary<string, byte[]> aeb;

	private static readonly USafeDictionary<string, string> aec;

	/// <summary>
	/// Singleton with three cached delegate fields: one pairs two chars into Y&lt;char, char&gt;,
	/// one tests a pair, and one projects a pair to a char. The instance methods match those
	/// signatures so they can fill the fields.
	/// </summary>
	[Serializable]
	internal sealed class am
	{
		public static readonly am fbr = ZSR.Y();

		public static Func<char, char, Y<char, char>> fbs;

		public static Func<Y<char, char>, bool> fbt;

		public static Func<Y<char, char>, char> fbu;

		internal Y<char, char> Y(char first, char second)
		{
			return EHQ.Y.Invoke(this, first, second);
		}

		internal bool Y(Y<char, char> pair)
		{
			return GHQ.Y.Invoke(this, pair);
		}

		internal char oox(Y<char, char> pair)
		{
			return UHQ.Y.Invoke(this, pair);
		}
	}

	/// <summary>
	/// Carries a single char for use by its char predicate.
	/// </summary>
	private sealed class SR
	{
		public char fbv;

		internal bool Y(char ch)
		{
			return PHQ.Y.Invoke(this, ch);
		}
	}

	static NR()
	{
		ady = ZAJ.Y();
		aea = CTM.Y();
		aeb = WFJ.Y();
		aec = NFJ.Y();
	}

	public static void Y()
	{
		JFB.Y.Invoke();
	}

	/// <summary>
	/// bl defaults to false here and in the two overloads below; whether a Form, a JKK or both are
	/// passed decides which handler gets the call.
	/// </summary>
	public static bool Y(JKK target, bool bl = false)
	{
		return LFB.Y.Invoke(target, bl);
	}

	public static bool Y(Form form, bool bl = false)
	{
		return TFB.Y.Invoke(form, bl);
	}

	public static bool Y(Form form, JKK target, bool bl = false)
	{
		return DFB.Y.Invoke(form, target, bl);
	}

	public static bool Y(string path)
	{
		return RFB.Y.Invoke(path);
	}

	public static string nxp()
	{
		return CFB.Y.Invoke();
	}

	public static bool nxq()
	{
		return ZFB.Y.Invoke();
	}

	public static uint Y(char ch)
	{
		return BFB.Y.Invoke(ch);
	}

	/// <summary>
	/// Takes the same char as the overload above together with a uint, and returns the handler's
	/// bool.
	/// </summary>
	public static bool Y(char ch, uint value)
	{
		return SFB.Y.Invoke(ch, value);
	}

	public static bool K(string pass, string salt, string iv, string second)
	{
		return NFB.Y.Invoke(pass, salt, iv, second);
	}

	/// <summary>
	/// first and second2 are uints, while salt, iv and second are strings, all passed through as
	/// given.
	/// </summary>
	public static bool J(string text, uint first, uint second2, string salt, string iv, string second)
	{
		return WFB.Y.Invoke(text, first, second2, salt, iv, second);
	}

	public static bool L(string path, string message)
	{
		return IFB.Y.Invoke(path, message);
	}

	public static bool Y(string path, byte[] arr)
	{
		return AFB.Y.Invoke(path, arr);
	}

	public static string nxs(string file)
	{
		return FFB.Y.Invoke(file);
	}

	public static string Y(string file, int length, bool flag)
	{
		return QFB.Y.Invoke(file, length, flag);
	}

	public static bool K(string text, bool flag)
	{
		return HFB.Y.Invoke(text, flag);
	}

	public static string J()
	{
		return EFB.Y.Invoke();
	}

	public static string K(string file)
	{
		return GFB.Y.Invoke(file);
	}

	public static string L()
	{
		return UFB.Y.Invoke();
	}

	public static string J(string file)
	{
		return PFB.Y.Invoke(file);
	}

	public static bool T(string path, string name)
	{
		return VFB.Y.Invoke(path, name);
	}

	public static void Y(string path, Exception ex)
	{
		OFB.Y.Invoke(path, ex);
	}

	/// <summary>
	/// Both defaults span the whole int range, so calling Y() with no arguments binds to the
	/// parameterless Y() above, while Y(minimum: 5) passes 5 and int.MaxValue.
	/// </summary>
	public static int Y(int minimum = int.MinValue, int maximum = int.MaxValue)
	{
		return XFB.Y.Invoke(minimum, maximum);
	}

	public static string Y(char[] chars, int length)
	{
		return YQB.Y.Invoke(chars, length);
	}

	public static int K(long first, long second)
	{
		return KQB.Y.Invoke(first, second);
	}

	public static string T(long first, long second)
	{
		return MQB.Y.Invoke(first, second);
	}

	public static string D(ulong first, ulong second, ulong third, ulong fourth)
	{
		return JQB.Y.Invoke(first, second, third, fourth);
	}

	public static string C(ulong first, ulong second, ulong third, ulong fourth, ulong fifth, ulong sixth)
	{
		return LQB.Y.Invoke(first, second, third, fourth, fifth, sixth);
	}

	public static long nxt(string text)
	{
		return TQB.Y.Invoke(text);
	}

	public static bool nxw(string str)
	{
		return DQB.Y.Invoke(str);
	}

	/// <summary>
	/// Extension on string: "abc".J(2) passes "abc" and 2 to the handler.
	/// </summary>
	public static string J(this string str, int i)
	{
		return RQB.Y.Invoke(str, i);
	}

	/// <summary>
	/// Extension on byte[]; multiple and bl, which defaults to false, go to the handler along with
	/// the array.
	/// </summary>
	public static byte[] K(this byte[] arr, int multiple, bool bl = false)
	{
		return CQB.Y.Invoke(arr, multiple, bl);
	}

	/// <summary>
	/// minMax defaults to false here and in K below, which takes the same arguments.
	/// </summary>
	public static void Y(string path, Form form, bool minMax = false)
	{
		ZQB.Y.Invoke(path, form, minMax);
	}

	public static void K(string path, Form form, bool minMax = false)
	{
		BQB.Y.Invoke(path, form, minMax);
	}

	public static UPrefs nxu(string path)
	{
		return SQB.Y.Invoke(path);
	}

	public static void Y(string path, UPrefs prefs)
	{
		NQB.Y.Invoke(path, prefs);
	}

	public static string L(string str)
	{
		return WQB.Y.Invoke(str);
	}

	public static string T(string str)
	{
		return IQB.Y.Invoke(str);
	}

	public static bool D(string str, string str2)
	{
		return AQB.Y.Invoke(str, str2);
	}

	public static string Y(string str, char ch)
	{
		return FQB.Y.Invoke(str, ch);
	}

	public static bool nxx(string str)
	{
		return QQB.Y.Invoke(str);
	}

	public static string[] nya(string text, char separator)
	{
		return HQB.Y.Invoke(text, separator);
	}

	public static USv[] nyb(string text, char separator)
	{
		return EQB.Y.Invoke(text, separator);
	}

	public static USv[] Y(string[] values)
	{
		return GQB.Y.Invoke(values);
	}

	/// <summary>
	/// A call with two ints binds to Y(int, int), and a single string[] binds to the more specific
	/// Y(string[]) overload, so this params overload is reached only when no other overload fits;
	/// its arguments arrive packed in an object[].
	/// </summary>
	public static USv[] Y(params object[] args)
	{
		return UQB.Y.Invoke(args);
	}

	/// <summary>
	/// index and rightIndex both default to -1 when omitted.
	/// </summary>
	public static string Y(USv[] terms, int index = -1, int rightIndex = -1)
	{
		return PQB.Y.Invoke(terms, index, rightIndex);
	}

	public static string D(string value)
	{
		return VQB.Y.Invoke(value);
	}

	/// <summary>
	/// Returns one string and sets base64 through the out parameter; both values come from the
	/// handler.
	/// </summary>
	public static string Y(string value, out string base64)
	{
		return OQB.Y.Invoke(value, out base64);
	}

	public static string C(string input)
	{
		return XQB.Y.Invoke(input);
	}

	public static string C(string input, bool zlib4)
	{
		return YHB.Y.Invoke(input, zlib4);
	}

	public static bool nxy(string str)
	{
		return KHB.Y.Invoke(str);
	}

	public static string Z(string str)
	{
		return MHB.Y.Invoke(str);
	}

	public static string Z(string input, string encoding)
	{
		return JHB.Y.Invoke(input, encoding);
	}

	public static bool Y(Control control)
	{
		return LHB.Y.Invoke(control);
	}

	/// <summary>
	/// padEven and padWord both default to false; B below takes the same arguments but returns a
	/// string instead of bytes.
	/// </summary>
	public static byte[] Y(string text, bool padEven = false, bool padWord = false)
	{
		return THB.Y.Invoke(text, padEven, padWord);
	}

	public static string B(string text, bool padEven = false, bool padWord = false)
	{
		return DHB.Y.Invoke(text, padEven, padWord);
	}

	/// <summary>
	/// targetEntry defaults to 0, and entry and header default to empty strings.
	/// </summary>
	public static bool Y(string exeName, uint targetEntry = 0u, string entry = "", string header = "")
	{
		return RHB.Y.Invoke(exeName, targetEntry, entry, header);
	}

	public static bool K(Control control)
	{
		return CHB.Y.Invoke(control);
	}

	public static bool Y(System.Drawing.Bitmap map)
	{
		return ZHB.Y.Invoke(map);
	}

	public static System.Drawing.Bitmap Y(System.Drawing.Bitmap[] maps, int targetSize)
	{
		return BHB.Y.Invoke(maps, targetSize);
	}

	/// <summary>
	/// quality defaults to 1L when omitted.
	/// </summary>
	public static bool Y(System.Drawing.Bitmap bitmap, string path, ImageFormat format, long quality = 1L)
	{
		return SHB.Y.Invoke(bitmap, path, format, quality);
	}

	/// <summary>
	/// Private helper; it is the only overload taking just an ImageFormat.
	/// </summary>
	private static ImageCodecInfo Y(ImageFormat imageFormat)
	{
		return NHB.Y.Invoke(imageFormat);
	}

	public static System.Drawing.Image nxr()
	{
		return WHB.Y.Invoke();
	}

	public static string B()
	{
		return IHB.Y.Invoke();
	}

	public static string N(string input)
	{
		return AHB.Y.Invoke(input);
	}

	public static string N()
	{
		return FHB.Y.Invoke();
	}

	public static string W(string text)
	{
		return QHB.Y.Invoke(text);
	}

	public static bool W(string text, bool wow64 = false)
	{
		return HHB.Y.Invoke(text, wow64);
	}

	public static bool I(string sectionName, string keyName, bool wow64 = false)
	{
		return EHB.Y.Invoke(sectionName, keyName, wow64);
	}

	public static bool I(string sectionName, string keyName, bool wow64, string value)
	{
		return GHB.Y.Invoke(sectionName, keyName, wow64, value);
	}

	public static bool nxz(string str)
	{
		return UHB.Y.Invoke(str);
	}

	public static bool nyc(string messenger)
	{
		return PHB.Y.Invoke(messenger);
	}

	public static string A(string uri)
	{
		return VHB.Y.Invoke(uri);
	}

	/// <summary>
	/// Converts a System.Drawing.Color to the WPF System.Windows.Media.Color, as the two types
	/// show.
	/// </summary>
	public static System.Windows.Media.Color Y(Color color)
	{
		return OHB.Y.Invoke(color);
	}

	public static bool Z()
	{
		return XHB.Y.Invoke();
	}

	public static uint nxv(string text)
	{
		return YEB.Y.Invoke(text);
	}
}
