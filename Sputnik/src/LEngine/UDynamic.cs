using System;
using System.Collections;
using System.Globalization;
using System.Linq;
using System.Reflection;
using Sputnik.LEnums;
using Sputnik.LInterfaces;
using Sputnik.UParser.LSpk;

namespace Sputnik.LEngine
{
    /// <summary>
    /// A .NET object handed to scripts: `$obj->Method(...)` and `$obj->Property` reach its public
    /// members through reflection (see UOp's class accessor), casts convert it to script values
    /// and foreach walks it when it is enumerable. A UDynamicStaticWrapper as the object gives
    /// the static members of its type instead. A wrapper that failed to come into being has
    /// Error set and the reason in ErrorStr.
    /// </summary>
    public class UDynamic : IUCastable, IUEnumerable
    {
        public object Obj;
        public bool Error;
        public string ErrorStr;

        /// <summary>
        /// Wraps an existing object; null gives an empty wrapper (Obj null, no error).
        /// </summary>
        public UDynamic(object obj)
        {
            Obj = obj;
            Error = false;
            ErrorStr = "";
        }

        /// <summary>
        /// Wraps a System.Type itself, so its reflection members can be called; a null type is an
        /// error.
        /// </summary>
        public UDynamic(Type type)
            : this((object)type)
        {
            if (type == null)
            {
                Error = true;
                ErrorStr = "Type not found";
            }
        }

        /// <summary>
        /// Creates a new instance of the named type with its parameterless constructor. The name
        /// is looked up as an assembly-qualified or full name first, then as a full or short name
        /// (ignoring case) in every loaded assembly.
        /// </summary>
        public UDynamic(string typeName)
            : this((object)null)
        {
            Type type = FindType(typeName);
            if (type == null)
            {
                Error = true;
                ErrorStr = "Type '" + typeName + "' not found";
                return;
            }
            try
            {
                Obj = Activator.CreateInstance(type);
            }
            catch (Exception ex)
            {
                Error = true;
                ErrorStr = (ex is TargetInvocationException && ex.InnerException != null) ? ex.InnerException.Message : ex.Message;
            }
        }

        public static Type FindType(string name)
        {
            if (string.IsNullOrEmpty(name))
            {
                return null;
            }
            Type type = null;
            try
            {
                type = Type.GetType(name, false, true);
            }
            catch
            {
                // A malformed name is just not found.
            }
            if (type != null)
            {
                return type;
            }
            foreach (Assembly asm in AppDomain.CurrentDomain.GetAssemblies())
            {
                Type[] types;
                try
                {
                    types = asm.GetTypes();
                }
                catch (ReflectionTypeLoadException ex)
                {
                    types = ex.Types.Where(t => t != null).ToArray();
                }
                catch
                {
                    continue;
                }
                type = types.FirstOrDefault(t => string.Equals(t.FullName, name, StringComparison.OrdinalIgnoreCase)) ??
                       types.FirstOrDefault(t => t.IsPublic && string.Equals(t.Name, name, StringComparison.OrdinalIgnoreCase));
                if (type != null)
                {
                    return type;
                }
            }
            return null;
        }

        /// <summary>
        /// True when the wrapper holds an object and did not fail.
        /// </summary>
        public bool IsValid()
        {
            return !Error && Obj != null;
        }

        private bool IsStatic => Obj is UDynamicStaticWrapper;

        private Type TargetType => IsStatic ? ((UDynamicStaticWrapper)Obj).Type : Obj?.GetType();

        private object Target => IsStatic ? null : Obj;

        private BindingFlags MemberFlags => BindingFlags.Public | (IsStatic ? BindingFlags.Static : BindingFlags.Instance);

        /// <summary>
        /// Calls the public method of that name (exact case first, then ignoring case) whose
        /// parameters the arguments fit best: an overload taking the argument types as they are
        /// wins over one needing numeric conversions, which wins over one needing text or boolean
        /// conversions. Gives the result wrapped (a void method gives an empty wrapper). failed is
        /// true when nothing could be called: no such method, no overload fitting the arguments,
        /// or the method threw (the wrapper then has Error set and the reason in ErrorStr).
        /// </summary>
        public UDynamic InvokeMethod(out bool failed, string name, object[] args)
        {
            failed = true;
            Type type = TargetType;
            if (type == null || Error)
            {
                return null;
            }
            args = args ?? new object[0];

            MethodInfo[] methods = type.GetMethods(MemberFlags);
            foreach (bool ignoreCase in new[] { false, true })
            {
                MethodInfo best = null;
                object[] bestArgs = null;
                int bestCost = int.MaxValue;
                foreach (MethodInfo method in methods)
                {
                    if (method.IsGenericMethodDefinition ||
                        !string.Equals(method.Name, name, ignoreCase ? StringComparison.OrdinalIgnoreCase : StringComparison.Ordinal))
                    {
                        continue;
                    }
                    object[] callArgs;
                    int cost;
                    if (TryBindArgs(method.GetParameters(), args, out callArgs, out cost) && cost < bestCost)
                    {
                        best = method;
                        bestArgs = callArgs;
                        bestCost = cost;
                    }
                }
                if (best == null)
                {
                    continue;
                }
                try
                {
                    object result = best.Invoke(Target, bestArgs);
                    failed = false;
                    return new UDynamic(result);
                }
                catch (Exception ex)
                {
                    UDynamic err = new UDynamic((object)null);
                    err.Error = true;
                    err.ErrorStr = (ex is TargetInvocationException && ex.InnerException != null) ? ex.InnerException.Message : ex.Message;
                    return err;
                }
            }
            return null;
        }

        /// <summary>
        /// Reads a public property or field (exact case first, then ignoring case); null when
        /// there is no such member or reading it throws.
        /// </summary>
        public UDynamic InvokeGet(string name)
        {
            Type type = TargetType;
            if (type == null || Error)
            {
                return null;
            }
            foreach (BindingFlags extra in new[] { BindingFlags.Default, BindingFlags.IgnoreCase })
            {
                try
                {
                    PropertyInfo prop = type.GetProperty(name, MemberFlags | extra);
                    if (prop != null && prop.CanRead && prop.GetIndexParameters().Length == 0)
                    {
                        return new UDynamic(prop.GetValue(Target, null));
                    }
                    FieldInfo field = type.GetField(name, MemberFlags | extra);
                    if (field != null)
                    {
                        return new UDynamic(field.GetValue(Target));
                    }
                }
                catch (AmbiguousMatchException)
                {
                    // Two members differing only in case: try the next lookup.
                }
                catch
                {
                    return null;
                }
            }
            return null;
        }

        /// <summary>
        /// Fits script arguments to the parameters: missing trailing arguments take the
        /// parameter defaults, nulls go to reference types, and values are converted when the
        /// parameter type is a primitive, an enum or a string. cost adds up how far each argument
        /// had to be converted (see TryConvert).
        /// </summary>
        private static bool TryBindArgs(ParameterInfo[] parameters, object[] args, out object[] callArgs, out int cost)
        {
            callArgs = null;
            cost = 0;
            if (args.Length > parameters.Length)
            {
                return false;
            }
            object[] result = new object[parameters.Length];
            for (int i = 0; i < parameters.Length; i++)
            {
                Type pt = parameters[i].ParameterType;
                if (i >= args.Length)
                {
                    if (!parameters[i].IsOptional)
                    {
                        return false;
                    }
                    result[i] = parameters[i].DefaultValue;
                    cost += 1;
                    continue;
                }
                object converted;
                int argCost;
                if (!TryConvert(args[i], pt, out converted, out argCost))
                {
                    return false;
                }
                result[i] = converted;
                cost += argCost;
            }
            callArgs = result;
            return true;
        }

        private static bool IsNumeric(Type t)
        {
            switch (Type.GetTypeCode(t))
            {
                case TypeCode.SByte:
                case TypeCode.Byte:
                case TypeCode.Int16:
                case TypeCode.UInt16:
                case TypeCode.Int32:
                case TypeCode.UInt32:
                case TypeCode.Int64:
                case TypeCode.UInt64:
                case TypeCode.Single:
                case TypeCode.Double:
                case TypeCode.Decimal:
                    return true;
            }
            return false;
        }

        /// <summary>
        /// Converts one argument to the parameter type. cost: 0 for the exact type (or null), 1
        /// for a base type or interface, 2 between number types or to an enum, 4 to or from text,
        /// 5 for anything else (number to boolean or character ...).
        /// </summary>
        private static bool TryConvert(object value, Type type, out object converted, out int cost)
        {
            converted = null;
            cost = 0;
            if (type.IsByRef)
            {
                type = type.GetElementType();
            }
            if (value is UDynamic)
            {
                value = ((UDynamic)value).Obj;
            }
            if (value == null)
            {
                return !type.IsValueType || Nullable.GetUnderlyingType(type) != null;
            }
            if (type.IsInstanceOfType(value))
            {
                converted = value;
                cost = value.GetType() == type ? 0 : 1;
                return true;
            }
            Type target = Nullable.GetUnderlyingType(type) ?? type;
            try
            {
                if (target.IsEnum)
                {
                    converted = value is string ? Enum.Parse(target, (string)value, true) : Enum.ToObject(target, Convert.ToInt64(value, CultureInfo.InvariantCulture));
                    cost = 2;
                    return true;
                }
                if ((target.IsPrimitive || target == typeof(string) || target == typeof(decimal)) && value is IConvertible)
                {
                    converted = Convert.ChangeType(value, target, CultureInfo.InvariantCulture);
                    if (IsNumeric(target) && IsNumeric(value.GetType()))
                        cost = 2;
                    else if (target == typeof(string) || value is string)
                        cost = 4;
                    else
                        cost = 5;
                    return true;
                }
            }
            catch
            {
                // Not convertible: this overload does not fit.
            }
            return false;
        }

        /// <summary>
        /// Turns a .NET value into a script value: text, numbers, booleans, characters and byte
        /// arrays become plain values, anything else stays wrapped.
        /// </summary>
        public static USv ToSv(object o)
        {
            if (o == null) return new USv();
            if (o is UDynamic) o = ((UDynamic)o).Obj;
            if (o == null) return new USv();
            if (o is USv) return (USv)o;
            if (o is string) return new USv((string)o);
            if (o is bool) return new USv((bool)o);
            if (o is char) return new USv((char)o);
            if (o is sbyte || o is short || o is int || o is long) return new USv(Convert.ToInt64(o, CultureInfo.InvariantCulture));
            if (o is byte || o is ushort || o is uint || o is ulong) return new USv(Convert.ToUInt64(o, CultureInfo.InvariantCulture));
            if (o is float) return new USv((float)o);
            if (o is double) return new USv((double)o);
            if (o is decimal) return new USv((double)(decimal)o);
            if (o is byte[]) return new USv((byte[])o);
            return new USv(new UOv(new UDynamic(o)));
        }

        public override string ToString()
        {
            if (Error) return "";
            return Obj == null ? "" : Convert.ToString(IsStatic ? TargetType.FullName : Obj, CultureInfo.InvariantCulture);
        }

        #region IUCastable
        /// <summary>
        /// An empty or failed wrapper casts only to null (so it reads as null); a live one casts
        /// to string always, to numbers, booleans and characters when the object is
        /// IConvertible, to binary from byte arrays and text, and to an array when enumerable.
        /// </summary>
        public bool IsCastable(UCastType castType)
        {
            if (!IsValid())
            {
                return castType == UCastType.Null;
            }
            switch (castType)
            {
                case UCastType.String:
                    return true;
                case UCastType.Null:
                case UCastType.Object:
                    return false;
                case UCastType.Binary:
                    return Obj is byte[] || Obj is string;
                case UCastType.Array:
                    return Obj is IEnumerable && !(Obj is string);
                case UCastType.IntPtr:
                case UCastType.UIntPtr:
                    return Obj is IntPtr || Obj is UIntPtr || Obj is IConvertible;
                case UCastType.Error:
                case UCastType.None:
                    return false;
                default:
                    return Obj is IConvertible;
            }
        }

        /// <summary>
        /// Converts the wrapped object with the invariant culture; a conversion that is not
        /// possible gives an empty value.
        /// </summary>
        public USv CastTo(UCastType castType)
        {
            if (!IsCastable(castType))
            {
                return new USv();
            }
            try
            {
                switch (castType)
                {
                    case UCastType.Null:
                        return new USv();
                    case UCastType.String:
                        return new USv(ToString());
                    case UCastType.Bool:
                        return new USv(Convert.ToBoolean(Obj, CultureInfo.InvariantCulture));
                    case UCastType.Char:
                        return new USv(Convert.ToChar(Obj, CultureInfo.InvariantCulture));
                    case UCastType.SByte:
                    case UCastType.Int16:
                    case UCastType.Int32:
                    case UCastType.Int64:
                        return new USv(Convert.ToInt64(Obj, CultureInfo.InvariantCulture));
                    case UCastType.Byte:
                    case UCastType.UInt16:
                    case UCastType.UInt32:
                    case UCastType.UInt64:
                        return new USv(Convert.ToUInt64(Obj, CultureInfo.InvariantCulture));
                    case UCastType.IntPtr:
                        return new USv(Obj is IntPtr ? (IntPtr)Obj : new IntPtr(Convert.ToInt64(Obj, CultureInfo.InvariantCulture)));
                    case UCastType.UIntPtr:
                        return new USv(Obj is UIntPtr ? (UIntPtr)Obj : new UIntPtr(Convert.ToUInt64(Obj, CultureInfo.InvariantCulture)));
                    case UCastType.Float:
                        return new USv(Convert.ToSingle(Obj, CultureInfo.InvariantCulture));
                    case UCastType.Double:
                        return new USv(Convert.ToDouble(Obj, CultureInfo.InvariantCulture));
                    case UCastType.Binary:
                        return new USv(Obj is byte[] ? (byte[])Obj : USpk.SpkEncoding.GetBytes((string)Obj));
                    case UCastType.Array:
                        {
                            UAv arr = new UAv();
                            foreach (object item in (IEnumerable)Obj)
                            {
                                arr.Push(ToSv(item));
                            }
                            return new USv(arr);
                        }
                }
            }
            catch
            {
                // Falls through to the empty value.
            }
            return new USv();
        }
        #endregion

        #region IUEnumerable
        public bool IsIEnumerable()
        {
            return IsValid() && !IsStatic && Obj is IEnumerable && !(Obj is string);
        }

        /// <summary>
        /// The items are .NET objects, so foreach wraps each of them in a UDynamic.
        /// </summary>
        public bool IsIEnumerableDynamic()
        {
            return true;
        }

        public IEnumerable GetIEnumerable()
        {
            return IsIEnumerable() ? (IEnumerable)Obj : new object[0];
        }
        #endregion
    }
}
