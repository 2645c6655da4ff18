/*
 * Settings record: the five strings start empty, and each bool and byte-backed enum field starts
 * from a looked-up integer, where any nonzero value means true.
 */
namespace A;

public sealed class OD
{
	public enum VD : byte
	{
		Y,
		K,
		J
	}

	public enum GD : byte
	{
		Y,
		K
	}

	public enum UD : byte
	{
		Y,
		K
	}

	public enum PD : byte
	{
		Y,
		K
	}

	public string adb;

	public string K;

	public string J;

	public string L;

	public string T;

	public bool adc;

	public bool ade;

	public VD adf;

	public GD adg;

	public UD adh;

	public PD adi;

	public PD adj;

	public bool adk;

	public bool adl;

	public bool adm;

	public bool D;

	public bool C;

	public bool Z;

	public OD()
	{
		adb = "";
		K = "";
		J = "";
		L = "";
		T = "";
		adc = ZQK.Y(20772) != 0;
		ade = ZQK.Y(20776) != 0;
		// The (byte) cast keeps only the low 8 bits, so a lookup of 258 becomes 2 (VD.J); a value
		// outside 0–2 still casts without error, leaving an unnamed VD.
		adf = (VD)(byte)ZQK.Y(20780);
		adg = (GD)(byte)ZQK.Y(20784);
		adh = (UD)(byte)ZQK.Y(20788);
		adi = (PD)(byte)ZQK.Y(20792);
		adj = (PD)(byte)ZQK.Y(20796);
		adk = ZQK.Y(20800) != 0;
		adl = ZQK.Y(20804) != 0;
		adm = ZQK.Y(20808) != 0;
		D = ZQK.Y(20812) != 0;
		C = ZQK.Y(20816) != 0;
		Z = ZQK.Y(20820) != 0;
	}

	public bool Y(ED ed)
	{
		return FIB.Y.Invoke(this, ed);
	}
}
