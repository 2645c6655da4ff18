/*
 * Returns a flag paired with a JJ from a single handler call.
 */
using Sputnik;

namespace A;

public static class TR
{
	public static (bool, JJ) Y()
	{
		return BAB.Y.Invoke();
	}
}
