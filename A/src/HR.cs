/*
 * Extension methods on UByteBuffer, each passing the buffer and its other arguments to a handler.
 * Two write a string with an alignment, two return a flag for a size, and two return a string for
 * a size.
 */
using Sputnik.LBinary;

namespace A;

public static class HR
{
	public static void Y(this UByteBuffer buffer, string text, int alignment)
	{
		XEB.Y.Invoke(buffer, text, alignment);
	}

	public static void K(this UByteBuffer buffer, string warning, int alignment)
	{
		YGB.Y.Invoke(buffer, warning, alignment);
	}

	public static bool Y(this UByteBuffer buffer, int size)
	{
		return KGB.Y.Invoke(buffer, size);
	}

	public static bool K(this UByteBuffer buffer, int size)
	{
		return MGB.Y.Invoke(buffer, size);
	}

	public static string nym(this UByteBuffer buffer, int size)
	{
		return JGB.Y.Invoke(buffer, size);
	}

	public static string nyn(this UByteBuffer buffer, int size)
	{
		return LGB.Y.Invoke(buffer, size);
	}
}
