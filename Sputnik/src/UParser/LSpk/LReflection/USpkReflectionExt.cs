namespace Sputnik.UParser.LSpk.LReflection;

using System.Reflection;

using Sputnik.UParser.LSpk.LReflection.LAttributes;

/// <summary>
/// Reflection helpers for the classes UReflectionClass builds.
/// </summary>
public static class USpkReflectionExt
{
	/// <summary>
	/// True when the method carries [USpkIgnored], directly or on the base method it overrides,
	/// and so must not become a script function.
	/// </summary>
	public static bool IsSpkIgnored(this MethodInfo method)
	{
		return method.IsDefined(typeof(USpkIgnored), true);
	}
}
