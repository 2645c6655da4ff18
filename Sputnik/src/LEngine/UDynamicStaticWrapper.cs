using System;

namespace Sputnik.LEngine
{
    /// <summary>
    /// Marks a type whose static members a UDynamic should reach: a UDynamic holding this wrapper
    /// calls and reads the static methods, properties and fields of Type instead of the members
    /// of an instance.
    /// </summary>
    public class UDynamicStaticWrapper
    {
        public readonly Type Type;

        public UDynamicStaticWrapper(Type type)
        {
            Type = type;
        }

        public override string ToString()
        {
            return Type == null ? "" : Type.FullName;
        }
    }
}
