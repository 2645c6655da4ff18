/*
 * Static class whose public methods each pass their arguments unchanged to a handler and return
 * its result. They cover query strings and building UParameters from a type, headers, tables,
 * files or key material. The static constructor sets both fields once, before any member can run.
 */
using Sputnik;
using Sputnik.LBinary;
using Sputnik.LEncryption;
using Sputnik.LEngine;
using Sputnik.LString;

namespace A;

public static class DR
{
	private static readonly object adw;

	private static readonly URabinKarp adx;

	/// <summary>
	/// Order matters here: adx has to exist before the third step can pass it on together with
	/// LJ.J.
	/// </summary>
	static DR()
	{
		adw = ZAJ.Y();
		adx = CAJ.Y();
		RAJ.Y(adx, LJ.J);
	}

	public static int Y(string queryString)
	{
		return SAB.Y.Invoke(queryString);
	}

	public static bool nxl(string queryString)
	{
		return NAB.Y.Invoke(queryString);
	}

	public static (UAv, string) nxm(string queryString)
	{
		return WAB.Y.Invoke(queryString);
	}

	public static string nxn(string queryString)
	{
		return IAB.Y.Invoke(queryString);
	}

	public static string Y(KT base1, UParameters extra)
	{
		return AAB.Y.Invoke(base1, extra);
	}

	public static string Y(KT base1, uint type, UParameters extra)
	{
		return FAB.Y.Invoke(base1, type, extra);
	}

	/// <summary>
	/// When omitted, type is 0.
	/// </summary>
	public static UParameters Y(uint type = 0u)
	{
		return QAB.Y.Invoke(type);
	}

	public static UParameters Y(FD header)
	{
		return HAB.Y.Invoke(header);
	}

	public static UParameters Y(ED header)
	{
		return EAB.Y.Invoke(header);
	}

	public static UParameters Y(JJ table, string filePath, bool memOnly)
	{
		return GAB.Y.Invoke(table, filePath, memOnly);
	}

	public static UParameters Y(string filePath, bool memOnly)
	{
		return UAB.Y.Invoke(filePath, memOnly);
	}

	/// <summary>
	/// versionData defaults to 0, and every other argument reaches the handler exactly as given.
	/// </summary>
	public static UParameters Y(bool reservedMBZ, string commit, byte[] aesPassword, uint passLen, UCryptoKey rsaKey, uint versionData = 0u)
	{
		return PAB.Y.Invoke(reservedMBZ, commit, aesPassword, passLen, rsaKey, versionData);
	}

	public static UParameters Y(string nameHash, uint prefab, string commit, byte[] aesPassword, uint passLen, UCryptoKey rsaKey, uint versionData = 0u)
	{
		return VAB.Y.Invoke(nameHash, prefab, commit, aesPassword, passLen, rsaKey, versionData);
	}
}
