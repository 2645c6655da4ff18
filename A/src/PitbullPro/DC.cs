/*
 * Declares a ushort-backed enumeration of thirteen values, implicitly numbered 0 through 12.
 */
namespace PitbullPro
{
	public enum DC : ushort
	{
		Y,
		K,
		J,
		L,
		T,
		D,
		C,
		Z,
		B,
		N,
		W,
		I,
		A
	}
}
