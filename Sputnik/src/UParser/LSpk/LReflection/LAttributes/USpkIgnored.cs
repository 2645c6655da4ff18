/*
 * Method-only marker attribute with no data; its presence alone carries meaning.
 */
namespace Sputnik.UParser.LSpk.LReflection.LAttributes;

using System;

[AttributeUsage(AttributeTargets.Method)]
internal class USpkIgnored : Attribute
{
	public USpkIgnored() : base() {}
}
