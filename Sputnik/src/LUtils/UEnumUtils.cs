using Sputnik.LEngine;
using System;
using System.Collections;
using System.Reflection;

namespace Sputnik.LUtils
{
    /// <summary>
    /// Enumeration functions
    /// </summary>
    public static class UEnumUtils
    {
        /// <summary>
        /// Casts an boxed value to an enum type
        /// </summary>
        /// <param name="value"></param>
        /// <param name="destType">The Enum type to create</param>
        /// <returns></returns>
        public static object CastBoxedValue(object value, Type destType)
        {
            try
            {
                if (value is null)
                    return value;

                var enumType = GetEnumType(destType);
                return enumType != null ? Enum.ToObject(enumType, value) : value;
            }
            catch
            {
                return null;
            }
        }


        /// <summary>
        /// Gets the enum type of a type.
        /// </summary>
        /// <param name="type"></param>
        /// <returns></returns>
        public static Type GetEnumType(Type type)
        {
            try
            {
                if (type.IsEnum)
                    return type;
                if (!type.IsGenericType)
                    return null;

                // Only Nullable<TEnum> is unwrapped to TEnum; any other generic type, such as a
                // List of an enum, gives null.
                Type genArg1 = type.GetGenericTypeDefinition();
                if (genArg1 != typeof(Nullable<>))
                    return null;
                Type[] genArg2 = type.GetGenericArguments();
                return genArg2[0].IsEnum ? genArg2[0] : null;
            }
            catch
            {
                return null;
            }
        }

        /// <summary>
        /// Determines if type is definde
        /// </summary>
        /// <param name="type"></param>
        /// <param name="value"></param>
        /// <returns></returns>
        public static bool IsDefined(Type type, object value)
        {
            try
            {
                return Enum.IsDefined(type, value);
            }
            catch
            {
                return false;
            }
        }

        /// <summary>
        /// Determines whether a an enum contains a Flag.
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="opt"></param>
        /// <param name="flag"></param>
        /// <returns></returns>
        public static bool HasFlag<T>(T opt, T flag) {
            var value = Convert.ToInt64(opt);
            var iflag = Convert.ToInt64(flag);
            var result = ((value & iflag) == iflag);
            return result;
        }

        /// <summary>
        /// Determines whether a an enum contains a Flag.
        /// </summary>
        /// <param name="opt"></param>
        /// <param name="flag"></param>
        /// <returns></returns>
        public static bool HasFlag(Enum opt, Enum flag)
        {
            var value = Convert.ToInt64(opt);
            var iflag = Convert.ToInt64(flag);
            var result = ((value & iflag) == iflag);
            return result;
        }

        /// <summary>
        /// Determines whether the rhs flag is in the lhs opt
        /// </summary>
        /// <param name="opt"> value</param>
        /// <param name="flag"> flag</param>
        /// <returns></returns>
        public static bool HasFlag(int opt, int flag)
        {
            var result = ((opt & flag) == flag);
            return result;
        }

        /// <summary>
        /// Determines whether the rhs flag is in the lhs opt
        /// </summary>
        /// <param name="opt"> value</param>
        /// <param name="flag"> flag</param>
        /// <returns></returns>
        public static bool HasFlag(uint opt, uint flag)
        {
            var result = ((opt & flag) == flag);
            return result;
        }

        /// <summary>
        /// Determines whether the rhs flag is in the lhs opt
        /// </summary>
        /// <param name="opt"> value</param>
        /// <param name="flag"> flag</param>
        /// <returns></returns>
        public static bool HasFlag(long opt, long flag)
        {
            var result = ((opt & flag) == flag);
            return result;
        }

        /// <summary>
        /// Determines whether the rhs flag is in the lhs opt
        /// </summary>
        /// <param name="opt"> value</param>
        /// <param name="flag"> flag</param>
        /// <returns></returns>
        public static bool HasFlag(ulong opt, ulong flag)
        {
            var result = ((opt & flag) == flag);
            return result;
        }

        /// <summary>
        /// Add OR Removes the flag from lhs
        /// </summary>
        /// <typeparam name="T"> value</typeparam>
        /// <param name="opt"></param>
        /// <param name="flag"></param>
        /// <param name="state"></param>
        /// <returns></returns>
        public static T SetFlag<T>(T opt, T flag, bool state = true)
        {
            // Both operands pass through long. Convert.ToInt64 throws OverflowException for
            // ulong-based values above long.MaxValue, so every value must fit in a long.
            var value = Convert.ToInt64(opt);
            var iflag = Convert.ToInt64(flag);
            var result = SetFlag(value, iflag, state);
            // The long result is converted back to the runtime type of opt, so an enum opt gets an
            // enum result. If that conversion fails, the cast of a null to a value type T throws.
            var castedvalue = (T)(GetEnumType(opt.GetType()) != null
                ? CastBoxedValue(result, opt.GetType())
                : Convert.ChangeType(result, opt.GetType()));
            return castedvalue;
        }

        /// <summary>
        /// Add OR Removes the flag from lhs
        /// </summary>
        /// <param name="opt"> value</param>
        /// <param name="flag"></param>
        /// <param name="state"></param>
        /// <returns></returns>
        public static Enum SetFlag(Enum opt , Enum flag, bool state = true)
        {
            var value = Convert.ToInt64(opt);
            var iflag = Convert.ToInt64(flag);
            var result = SetFlag(value, iflag, state);
            var castedValue = CastBoxedValue(result, opt.GetType());
            return castedValue as Enum;
        }

        /// <summary>
        /// Add OR Removes the flag from lhs
        /// </summary>
        /// <param name="opt"> value</param>
        /// <param name="flag"></param>
        /// <param name="state"></param>
        /// <returns></returns>
        public static int SetFlag(int opt, int flag, bool state = true)
        {
            // The early returns give the same result as the bit operation; they only skip a write.
            // Setting ORs the bits in and clearing masks them out. For example, opt 0b0101 with
            // flag 0b0100 and state false gives 0b0001.
            if (state)
            {
                if (HasFlag(opt, flag))
                    return opt;
                opt |= flag;
            }
            else
            {
                if (!HasFlag(opt, flag))
                    return opt;
                opt &= ~flag;
            }

            return opt;
        }

        /// <summary>
        /// Add OR Removes the flag from lhs
        /// </summary>
        /// <param name="opt"> value</param>
        /// <param name="flag"></param>
        /// <param name="state"></param>
        /// <returns></returns>
        public static uint SetFlag(uint opt, uint flag, bool state = true)
        {
            if (state)
            {
                if (HasFlag(opt, flag))
                    return opt;
                opt |= flag;
            }
            else
            {
                if (!HasFlag(opt, flag))
                    return opt;
                opt &= ~flag;
            }

            return opt;
        }

        /// <summary>
        /// Add OR Removes the flag from lhs
        /// </summary>
        /// <param name="opt"> value</param>
        /// <param name="flag"></param>
        /// <param name="state"></param>
        /// <returns></returns>
        public static long SetFlag(long opt, long flag, bool state = true)
        {
            if (state)
            {
                if (HasFlag(opt, flag))
                    return opt;
                opt |= flag;
            }
            else
            {
                if (!HasFlag(opt, flag))
                    return opt;
                opt &= ~flag;
            }

            return opt;
        }

        /// <summary>
        /// Add OR Removes the flag from lhs
        /// </summary>
        /// <param name="opt"> value</param>
        /// <param name="flag"></param>
        /// <param name="state"></param>
        /// <returns></returns>
        public static ulong SetFlag(ulong opt, ulong flag, bool state = true)
        {
            if (state)
            {
                if (HasFlag(opt, flag))
                    return opt;
                opt |= flag;
            }
            else
            {
                if (!HasFlag(opt, flag))
                    return opt;
                opt &= ~flag;
            }

            return opt;
        }

        /// <summary>
        /// Convert an ENUM to Dictionary  
        /// </summary>
        /// <param name="e"></param>
        /// <returns></returns>
        public static UAv ToDictionary (Type e)
        {
            // For an enum type, the static fields are exactly its named members. The instance
            // field that holds the underlying value is not static, so it is excluded.
            var fields = e.GetFields(BindingFlags.Static | BindingFlags.NonPublic | BindingFlags.Public);
            var values = new object[fields.Length];
            var names = new string[fields.Length];

            for (int i = 0; i < fields.Length; i++)
            {
                names[i] = fields[i].Name;
                values[i] = fields[i].GetRawConstantValue();
            }

            // sort
            var comparer = Comparer.Default;

            // This is an insertion sort by underlying value. It is stable, so members that share a
            // value keep the order reflection returned them in. Items are written back only when
            // they actually moved.
            for (int i = 1; i < values.Length; i++)
            {
                int j = i;
                string tempName = names[i];
                object tempValue = values[i];
                bool moved = false;
                while (comparer.Compare(values[j - 1], tempValue) > 0)
                {
                    names[j] = names[j - 1];

                    values[j] = values[j - 1];

                    j--;
                    moved = true;
                    if (j == 0)
                        break;
                }
                if (moved)
                {
                    names[j] = tempName;
                    values[j] = tempValue;
                }
            }

            var strDict = new UAv();
            for (int i = 0; i < names.Length; i++)
            {
                string strName = names[i];
                object iValue = values.GetValue(i);

                switch (Type.GetTypeCode(iValue.GetType()))
                {
                    // when passing large numbers (0xf0fff..) Convert.ToChar would fail but direct cast works
                    case TypeCode.Char:
                        strDict.Set(strName, new USv((char)iValue));
                        break;

                    case TypeCode.Boolean:
                        strDict.Set(strName, new USv((bool)iValue));
                        break;

                    case TypeCode.Byte:
                        strDict.Set(strName, new USv((long)(byte)iValue));
                        break;

                    case TypeCode.SByte:
                        strDict.Set(strName, new USv((long)(sbyte)iValue));
                        break;

                    case TypeCode.Int16:
                        strDict.Set(strName, new USv((long)(short)iValue));
                        break;

                    case TypeCode.Int32:
                        strDict.Set(strName, new USv((long)(int)iValue));
                        break;

                    case TypeCode.Int64:
                        strDict.Set(strName, new USv((long)iValue));
                        break;

                    case TypeCode.UInt16:
                        strDict.Set(strName, new USv((long)(ushort)iValue));
                        break;

                    case TypeCode.UInt32:
                        strDict.Set(strName, new USv((long)(uint)iValue));
                        break;

                    // UInt64 keeps its own type because casting to long would turn values above
                    // long.MaxValue into negatives.
                    case TypeCode.UInt64:
                        strDict.Set(strName, new USv((ulong)iValue));
                        break;

                    case TypeCode.Single:
                        strDict.Set(strName, new USv((float)iValue));
                        break;

                    case TypeCode.Double:
                        strDict.Set(strName, new USv((double)iValue));
                        break;

                    case TypeCode.Decimal:
                        strDict.Set(strName, new USv(iValue.ToString()));     // no implicit cast from decimal to something
                        break;

                    default:
                        strDict.Set(strName, new USv(iValue.ToString()));     // Not supported yet
                        break;
                }
            }
            return strDict;
        }
    }
}
