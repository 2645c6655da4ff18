/*
 * Tree node holding a ZJ, a name, an integer, an optional bitmap and an optional child collection.
 * Both constructors leave the bitmap and children null; the first takes its integer from a lookup
 * rather than a parameter.
 */
using BrightIdeasSoftware;
using Sputnik;
using Sputnik.LGenerics;

namespace A;

public sealed class MR
{
	public ZJ adq;

	public string adr;

	public int ads;

	public System.Drawing.Bitmap adt;

	public UArrayManager<MR> adu;

	public MR(ZJ vPL, string name)
	{
		adq = vPL;
		adr = name;
		ads = ZQK.Y(21396);
		adt = null;
		adu = null;
	}

	public MR(ZJ vPL, string name, int val)
	{
		adq = vPL;
		adr = name;
		ads = val;
		adt = null;
		adu = null;
	}

	public void Y(MR sub)
	{
		YAB.Y.Invoke(this, sub);
	}

	public override string ToString()
	{
		return KAB.Y.Invoke(this);
	}
}
