/*
 * Static entry points that pass a path, an entry name, a four-character code, or an id with
 * results and a timestamp to separate handlers and return their success flag.
 */
using Sputnik;

namespace A;

public static class CR
{
	public static bool Y(string path, out YK[] sockets)
	{
		return XAB.Y.Invoke(path, out sockets);
	}

	public static bool Y(string path, string entry, out YK[] sockets)
	{
		return YFB.Y.Invoke(path, entry, out sockets);
	}

	public static bool K(string path, string entry, string fourCC, out YK[] sockets)
	{
		return KFB.Y.Invoke(path, entry, fourCC, out sockets);
	}

	public static bool Y(uint vID, SB results, uint timestamp)
	{
		return MFB.Y.Invoke(vID, results, timestamp);
	}
}
