/*
 * Holds a path in K and a value in J. aee is set by comparing a character position found in the
 * path against looked-up constants. When aee holds, the path is split and aed and L take two of
 * the parts, with L set to null if a check on it passes; otherwise aed is the whole path and L is
 * null.
 */
namespace A;

public sealed class WR
{
	public string aed;

	public string K;

	public string J;

	public bool aee;

	public string L;

	public WR(string path, string value)
	{
		K = path;
		J = value;
		int index = BOK.Y(K, (char)ZQK.Y(23156));
		aee = (index == ZQK.Y(23160) ? 1 : 0) == ZQK.Y(23164);
		if (aee)
		{
			char[] separators = new char[ZQK.Y(23168)];
			separators[ZQK.Y(23172)] = (char)ZQK.Y(23176);
			string[] parts = NVK.Y(K, separators);
			aed = parts[ZQK.Y(23180)];
			L = parts[ZQK.Y(23184)];
			if (LHK.Y(L))
			{
				L = null;
			}
		}
		else
		{
			aed = K;
			L = null;
		}
	}

	public bool Y(WR other)
	{
		return KEB.Y.Invoke(this, other);
	}
}
