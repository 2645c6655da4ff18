/*
 * Passes a string, two flags, a formatting callback and a params object array to one handler and
 * returns its string.
 */
using System;

namespace A;

public sealed class YR
{
	private enum XD
	{
		Y,
		K,
		J,
		L,
		T,
		D,
		C
	}

	public static string Y(string str, bool bl, bool bl2, Func<string, object[], string> func, params object[] battle)
	{
		return QIB.Y.Invoke(str, bl, bl2, func, battle);
	}
}
