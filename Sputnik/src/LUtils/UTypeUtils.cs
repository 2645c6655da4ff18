using System;
using System.Linq;
using System.Reflection;
using Sputnik.LInterfaces;
using Sputnik.LEngine;
using Sputnik.LEnums;

namespace Sputnik.LUtils
{
    /// <summary>
    /// Matches runtime types and script values against type names, walking base types and
    /// interfaces by hand.
    /// </summary>
    public class UTypeUtils
    {
        /// <summary>
        /// Does the <see cref="Type"/> Equal the <see cref="object"/>'s type?
        /// </summary>
        /// <param name="type">The <see cref="Type"/> to check.</param>
        /// <param name="o">The <see cref="object"/> to check.</param>
        /// <returns>Whether the type is correct or not.</returns>
        public static bool IsType(Type type, object o)
        {
            // Throws when o is null, since GetType is called on it directly.
            var t2 = o.GetType();
            // The base type and interface checks are already covered by IsAssignableFrom, so the
            // result rests on that test.
            return t2 == type ||
                t2.BaseType == type ||
                type.IsAssignableFrom(t2) ||
                t2.GetInterfaces().Any(t1 => t1 == type);
        }

        /// <summary>
        /// Does the <see cref="Type"/> T Equal the <see cref="object"/>'s type?
        /// </summary>
        /// <param name="o">The <see cref="object"/> to check</param>
        /// <returns>Whether <paramref name="o"/> is of type <typeparamref name="T"/>.</returns>
        public static bool IsType<T>(object o)
        {
            Type type = o.GetType();
            Type type2 = typeof(T);
            return type == type2 ||
                type.BaseType == type2 ||
                type2.IsAssignableFrom(type) ||
                type.GetInterfaces().Any(t1 => t1 == type2);
        }

        /// <summary>
        /// Is a <see cref="MethodInfo"/>'s parameters and return type compatible with a <see cref="Type"/>'s delegate?
        /// </summary>
        /// <param name="type">The <see cref="Type"/> to check.</param>
        /// <param name="method">The <see cref="MethodInfo"/> to check.</param>
        /// <returns>Whether the <see cref="MethodInfo"/> is compatible with the <see cref="Type"/>'s delegate.</returns>
        public static bool IsMethodCompatibleWithDelegate(Type type, MethodInfo method)
        {
            var delegateType = type;
            // Every delegate type has an Invoke method; for a non-delegate type without one this
            // is null and the next line throws.
            var delegateInfo = delegateType.GetMethod("Invoke");
            // Parameter types must match exactly and in order; a method taking a base type of a
            // delegate parameter is rejected.
            return delegateInfo.ReturnType == method.ReturnType &&
                delegateInfo.GetParameters().Select(x => x.ParameterType).SequenceEqual(method.GetParameters().Select(x => x.ParameterType));
        }

        /// <summary>
        /// Is a <see cref="Type"/> a nullable type (<see cref="Nullable{T}"/>)?
        /// </summary>
        /// <param name="type">The <see cref="Type"/> to check.</param>
        /// <returns>Whether the <paramref name="type"/> is nullable.</returns>
        public static bool IsNullableType(Type type)
        {
            if (!type.IsGenericType)
            {
                return false;
            }
            Type aType = type.GetGenericTypeDefinition();
            // The IsGenericType test repeats the guard above and is always true here.
            return aType != null && type.IsGenericType && aType == typeof(Nullable<>);
        }

        /// <summary>
        /// Specifies whether a <see cref="Type"/> can be cast to a different type using implicit or explicit type casts.
        /// </summary>
        /// <param name="from">The <see cref="Type"/> to cast from.</param>
        /// <param name="to">The <see cref="Type"/> to cast to.</param>
        /// <returns>Whether the <paramref name="from"/> <see cref="Type"/> can be cast to the <paramref name="to"/> <see cref="Type"/>.</returns>
        public static bool IsCastableTo(Type from, Type to)
        {
            if (to.IsAssignableFrom(from))
            {
                return true;
            }
            // Only user-defined operators declared on the source type are found, so built-in
            // numeric conversions such as int to long report false.
            var methods = from.GetMethods(BindingFlags.Public | BindingFlags.Static)
                .Where(m => m.ReturnType == to && (m.Name == "op_Implicit" || m.Name == "op_Explicit"));
            return methods.Any();
        }

        /// <summary>
        /// Converts a shorthand script type name into its full type name.
        /// </summary>
        /// <param name="typeStr">The type name to convert.</param>
        /// <param name="lowerCase">Whether the type should be all lower case.</param>
        /// <returns>The full name of the type.</returns>
        public static string ShortTypeToSpkType(string typeStr, bool lowerCase)
        {
            // Only these eight shorthand names are mapped; any other name passes through,
            // lower-cased when asked.
            switch (typeStr)
            {
                case "short":
                    return lowerCase ? "int16" : "Int16";
                case "int":
                    return lowerCase ? "int32" : "Int32";
                case "long":
                    return lowerCase ? "int64" : "Int64";
                case "ptr":
                    return lowerCase ? "intptr" : "IntPtr";
                case "ushort":
                    return lowerCase ? "uint16" : "UInt16";
                case "uint":
                    return lowerCase ? "uint32" : "UInt32";
                case "ulong":
                    return lowerCase ? "uint64" : "UInt64";
                case "uptr":
                    return lowerCase ? "uintptr" : "UIntPtr";
                default:
                    return lowerCase ? typeStr.ToLower() : typeStr;
            }
        }

        /// <summary>
        /// Does the <see cref="Type"/> name of a <see cref="USv"/>'s value equal another type name?
        /// </summary>
        /// <param name="sv">The <see cref="USv"/> to check.</param>
        /// <param name="typeStr">The <see cref="Type"/> name to check.</param>
        /// <param name="typeStrOrig">The original <see cref="Type"/> name to check.</param>
        /// <param name="strict">Whether it has to be an exact match.</param>
        /// <returns>Whether the <see cref="Type"/> name of a <see cref="USv"/>'s value equals another <see cref="Type"/> name.</returns>
        public static bool IsTypeAssignableFrom(USv sv, string typeStr, string typeStrOrig, bool strict)
        {
            // Comparisons in this method run against the lower-cased name, so script class names
            // must match in lower case.
            typeStr = ShortTypeToSpkType(typeStr, true);
            if (sv.Type == USvType.Object)
            {
                IUClass _class = sv.GetObject<IUClass>();
                // Script classes are matched by class name and inherited names, not by .NET type.
                if (_class != null && _class.IsClass())
                {
                    string typeName = _class.GetClassName();
                    if (strict)
                    {
                        return typeName == typeStr;
                    }
                    if (typeName == typeStr)
                    {
                        return true;
                    }
                    // Non-strict mode also accepts any class name found in the inherited set.
                    if (_class.GetClassInherited().KeyExists(typeStr))
                    {
                        return true;
                    }
                    return false;
                }

                // Wrapped host objects are checked by .NET type using the original-case name,
                // since Type.Name is case sensitive.
                object o = sv.GetObject().Object();
                if (o == null)
                {
                    // A null host object matches only the name null; strict mode allows only
                    // "null" or "Null".
                    return strict ? "null" == typeStr || "Null" == typeStr : "null" == typeStr.ToLower();
                }
                var t = o.GetType();
                typeStrOrig = ShortTypeToSpkType(typeStrOrig, false);
                return IsTypeAssignableFrom(t, typeStrOrig, strict);
            }

            // Non-object values compare their script type name in lower case.
            return USv.SvTypeToString((byte)sv.Type).ToLower() == typeStr;
        }

        /// <summary>
        /// Does the <see cref="Type"/> name of a <see cref="USv"/>'s value equal another type name?
        /// </summary>
        /// <param name="t">The <see cref="Type"/> to check.</param>
        /// <param name="typeStr">The <see cref="Type"/> name to check.</param>
        /// <param name="strict">Whether it has to be an exact match.</param>
        /// <returns>Whether the <see cref="Type"/> name of a <see cref="USv"/>'s value equals another <see cref="Type"/> name.</returns>
        public static bool IsTypeAssignableFrom(Type t, string typeStr, bool strict)
        {
            Type orig = t;

            if (t == null)
            {
                // Strict mode accepts only "null" or "Null"; otherwise any casing of null matches.
                return strict ? typeStr == "null" || typeStr == "Null" : typeStr.ToLower() == "null";
            }

            if (t.Name == typeStr)
            {
                return true;
            }

            // Strict mode skips base classes and looks only through the interfaces of t.
            if (strict)
            {
                // Each interface recurses with its own interfaces, so inherited interfaces are
                // reached too.
                var interfaces = t.GetInterfaces();
                if (interfaces.Length == 0)
                {
                    return false;
                }
                var ret = interfaces.Select(tType => IsTypeAssignableFrom(tType, typeStr, true)).Any(r => r);
                return ret;
            }

            bool found = false;
            // Starts from the base type because t itself was checked above.
            t = t.BaseType;

            while (t != null)
            {
                if (t.Name == typeStr)
                {
                    found = true; break;
                }
                t = t.BaseType;
            }
            if (found)
            {
                return true;
            }

            t = orig;
            // Interfaces are searched level by level up the base chain; the loop stops at the
            // first level with no interfaces.
            while (t != null)
            {
                var interfaces = t.GetInterfaces();
                if (interfaces.Length == 0)
                {
                    break;
                }
                var ret = interfaces.Select(tType => IsTypeAssignableFrom(tType, typeStr, false)).Any(r => r);
                if (ret)
                {
                    return true;
                }
                t = t.BaseType;
            }
            return false;
        }

        /// <summary>
        /// Does the <see cref="Type"/> of a <see cref="USv"/>'s value equal another <see cref="Type"/>?
        /// </summary>
        /// <param name="type">The <see cref="Type"/> to check.</param>
        /// <param name="from">The <see cref="Type"/> to check.</param>
        /// <returns>Whether the <see cref="Type"/> of a <see cref="USv"/>'s value equals another <see cref="Type"/>.</returns>
        public static bool IsTypeAssignableFrom(Type type, Type from)
        {
            Type orig = type;

            bool found = false;
            // Begins at the base type, so a type is never reported as assignable from itself.
            type = type.BaseType;

            while (type != null)
            {
                if (type == from)
                {
                    found = true; break;
                }
                type = type.BaseType;
            }
            if (found)
            {
                return true;
            }

            type = orig;
            // Each interface recurses, so an interface inherited by another interface also
            // matches.
            while (type != null)
            {
                var interfaces = type.GetInterfaces();
                if (interfaces.Length == 0)
                {
                    break;
                }
                var ret = interfaces.Select(tType => tType == from || IsTypeAssignableFrom(tType, from)).Any(r => r);
                if (ret)
                {
                    return true;
                }
                type = type.BaseType;
            }
            return false;
        }
    }
}
