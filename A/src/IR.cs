/*
 * String helpers, each passing the string, and a second string where one is taken, to its own
 * handler and returning that result unchanged. They fall into string-to-string transforms, bool
 * predicates, and one that produces a WR from the string.
 */
namespace A;

public static class IR
{
	/// <summary>
	/// Unlike the other members, this one is not an extension method, so both strings are ordinary
	/// arguments.
	/// </summary>
	public static string Y(string str, string str2)
	{
		return MEB.Y.Invoke(str, str2);
	}

	public static string Y(this string str)
	{
		return JEB.Y.Invoke(str);
	}

	public static bool nye(this string str)
	{
		return LEB.Y.Invoke(str);
	}

	public static WR nyf(this string str)
	{
		return TEB.Y.Invoke(str);
	}

	public static bool K(this string str)
	{
		return DEB.Y.Invoke(str);
	}

	public static string K(this string str, string str2)
	{
		return REB.Y.Invoke(str, str2);
	}

	public static bool nyd(this string str, string str2)
	{
		return CEB.Y.Invoke(str, str2);
	}

	public static string nyg(this string str)
	{
		return ZEB.Y.Invoke(str);
	}

	public static bool J(this string str)
	{
		return BEB.Y.Invoke(str);
	}

	public static string nyh(this string str)
	{
		return SEB.Y.Invoke(str);
	}

	public static bool L(this string str)
	{
		return NEB.Y.Invoke(str);
	}

	public static string nyi(this string str)
	{
		return WEB.Y.Invoke(str);
	}

	public static bool T(this string str)
	{
		return IEB.Y.Invoke(str);
	}

	public static string nyj(this string str)
	{
		return AEB.Y.Invoke(str);
	}

	public static bool D(this string str)
	{
		return FEB.Y.Invoke(str);
	}
}
