/*
 * Answers two questions about type compatibility for the engine's USv values. IsObjectCompatible
 * is a static check of whether a .NET type belongs to a fixed supported set. IsObject checks
 * whether this particular value can be viewed as a given type. IsObject reads Type for the
 * container kinds (Array, Object, Binary) and RawType for scalar kinds. For typed arrays and
 * lists, it reads RawType on every element of the value's array. IsObject also accepts some types
 * that IsObjectCompatible does not, such as USv[], UOv[] and List<UAv>.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Sputnik.LBinary;
using Sputnik.LEnums;

namespace Sputnik.LEngine
{
    public partial class USv : LInterfaces.IUDisposable
    {
        /// <summary>
        /// Type is the category IsObject tests for containers: Array, Object and Binary.
        /// </summary>
        public USvType Type { get; set; }
        /// <summary>
        /// RawType is the scalar kind IsObject tests for single values and for each array element;
        /// it starts as None, which matches none of the scalar checks below.
        /// </summary>
        public USvType RawType = USvType.None;

        /// <summary>
        /// Matching is by exact type equality, so derived types, nullable primitives such as int?,
        /// and other collection types such as IList&lt;int&gt; or HashSet&lt;int&gt; all return
        /// false.
        /// </summary>
        public static bool IsObjectCompatible(Type t)
        {
            if (t == null) return false;

            if (t == typeof(USv)) return true;
            if (t == typeof(UAv)) return true;
            if (t == typeof(UOv)) return true;

            if (t == typeof(bool)) return true;
            if (t == typeof(char)) return true;
            if (t == typeof(byte)) return true;
            if (t == typeof(sbyte)) return true;
            if (t == typeof(short)) return true;
            if (t == typeof(int)) return true;
            if (t == typeof(long)) return true;
            if (t == typeof(ushort)) return true;
            if (t == typeof(uint)) return true;
            if (t == typeof(ulong)) return true;
            if (t == typeof(float)) return true;
            if (t == typeof(double)) return true;
            if (t == typeof(IntPtr)) return true;
            if (t == typeof(UIntPtr)) return true;
            if (t == typeof(string)) return true;

            if (t == typeof(bool[])) return true;
            if (t == typeof(char[])) return true;
            if (t == typeof(byte[])) return true;
            if (t == typeof(sbyte[])) return true;
            if (t == typeof(short[])) return true;
            if (t == typeof(int[])) return true;
            if (t == typeof(long[])) return true;
            if (t == typeof(ushort[])) return true;
            if (t == typeof(uint[])) return true;
            if (t == typeof(ulong[])) return true;
            if (t == typeof(float[])) return true;
            if (t == typeof(double[])) return true;
            if (t == typeof(IntPtr[])) return true;
            if (t == typeof(UIntPtr[])) return true;
            if (t == typeof(string[])) return true;

            if (t == typeof(List<bool>)) return true;
            if (t == typeof(List<char>)) return true;
            if (t == typeof(List<byte>)) return true;
            if (t == typeof(List<sbyte>)) return true;
            if (t == typeof(List<short>)) return true;
            if (t == typeof(List<int>)) return true;
            if (t == typeof(List<long>)) return true;
            if (t == typeof(List<ushort>)) return true;
            if (t == typeof(List<uint>)) return true;
            if (t == typeof(List<ulong>)) return true;
            if (t == typeof(List<float>)) return true;
            if (t == typeof(List<double>)) return true;
            if (t == typeof(List<IntPtr>)) return true;
            if (t == typeof(List<UIntPtr>)) return true;
            if (t == typeof(List<string>)) return true;

            return false;
        }

        /// <summary>
        /// Checks run in order and the first matching type returns, so the wrapped-object test runs
        /// before the built-in type table.
        /// </summary>
        public bool IsObject(Type t)
        {
            if (t == null) return false;

            // For an Object value, a wrapped instance whose exact runtime type equals t matches at
            // once; if it does not match, the checks fall through to the table below, where t ==
            // typeof(UOv) still succeeds.
            if (Type == USvType.Object)
            {
                UOv obj = GetObject();
                if (obj.Object() != null && obj.Object().GetType() == t)
                    return true;
            }

            // Asking for USv itself always matches, since every value is already a USv, whatever
            // its truth value.
            if (t == typeof(USv)) return true;
            // The wrapper types UAv and UOv are tested against Type, not RawType, because they
            // describe the container category rather than a scalar kind.
            if (t == typeof(UAv)) return Type == USvType.Array;
            if (t == typeof(UOv)) return Type == USvType.Object;

            // Scalar checks compare RawType only; every signed integer width maps to Int64 and
            // every unsigned width to UInt64, and no range check is made here. For example, a
            // value with RawType Int64 holding 300 returns true for typeof(sbyte) even though
            // sbyte stops at 127.
            if (t == typeof(bool)) return RawType == USvType.Bool;
            if (t == typeof(char)) return RawType == USvType.Char;
            // byte is grouped with the unsigned kinds, while sbyte on the next line is grouped
            // with the signed ones.
            if (t == typeof(byte)) return RawType == USvType.UInt64;
            if (t == typeof(sbyte)) return RawType == USvType.Int64;
            if (t == typeof(short)) return RawType == USvType.Int64;
            if (t == typeof(int)) return RawType == USvType.Int64;
            if (t == typeof(long)) return RawType == USvType.Int64;
            if (t == typeof(ushort)) return RawType == USvType.UInt64;
            if (t == typeof(uint)) return RawType == USvType.UInt64;
            if (t == typeof(ulong)) return RawType == USvType.UInt64;
            if (t == typeof(float)) return RawType == USvType.Float;
            if (t == typeof(double)) return RawType == USvType.Double;
            if (t == typeof(IntPtr)) return RawType == USvType.IntPtr;
            if (t == typeof(UIntPtr)) return RawType == USvType.UIntPtr;
            if (t == typeof(string)) return RawType == USvType.String;

            // USv[] accepts any Array value without looking at its elements, since each element is
            // already a USv.
            if (t == typeof(USv[])) return Type == USvType.Array;
            // Element checks use All over the array's hash entries, and All returns true on an
            // empty sequence. An empty array therefore passes every typed-array and typed-list
            // check, for example both int[] and string[].
            if (t == typeof(UAv[])) return Type == USvType.Array && GetArray().GetHash().All(ax => ax.Value.RawType == USvType.Array);
            if (t == typeof(UOv[])) return Type == USvType.Array && GetArray().GetHash().All(ax => ax.Value.RawType == USvType.Object);

            if (t == typeof(bool[])) return Type == USvType.Array && GetArray().GetHash().All(ax => ax.Value.RawType == USvType.Bool);
            if (t == typeof(char[])) return Type == USvType.Array && GetArray().GetHash().All(ax => ax.Value.RawType == USvType.Char);
            // byte[] is also accepted for a Binary value, besides an array whose every element has
            // RawType UInt64.
            if (t == typeof(byte[])) return (Type == USvType.Array && GetArray().GetHash().All(ax => ax.Value.RawType == USvType.UInt64)) || Type == USvType.Binary;
            // Unlike List<sbyte> further down, sbyte[] accepts only an Array value; a Binary value
            // returns false here.
            if (t == typeof(sbyte[])) return Type == USvType.Array && GetArray().GetHash().All(ax => ax.Value.RawType == USvType.Int64);
            if (t == typeof(short[])) return Type == USvType.Array && GetArray().GetHash().All(ax => ax.Value.RawType == USvType.Int64);
            if (t == typeof(int[])) return Type == USvType.Array && GetArray().GetHash().All(ax => ax.Value.RawType == USvType.Int64);
            if (t == typeof(long[])) return Type == USvType.Array && GetArray().GetHash().All(ax => ax.Value.RawType == USvType.Int64);
            if (t == typeof(ushort[])) return Type == USvType.Array && GetArray().GetHash().All(ax => ax.Value.RawType == USvType.UInt64);
            if (t == typeof(uint[])) return Type == USvType.Array && GetArray().GetHash().All(ax => ax.Value.RawType == USvType.UInt64);
            if (t == typeof(ulong[])) return Type == USvType.Array && GetArray().GetHash().All(ax => ax.Value.RawType == USvType.UInt64);
            if (t == typeof(float[])) return Type == USvType.Array && GetArray().GetHash().All(ax => ax.Value.RawType == USvType.Float);
            if (t == typeof(double[])) return Type == USvType.Array && GetArray().GetHash().All(ax => ax.Value.RawType == USvType.Double);
            if (t == typeof(IntPtr[])) return Type == USvType.Array && GetArray().GetHash().All(ax => ax.Value.RawType == USvType.IntPtr);
            if (t == typeof(UIntPtr[])) return Type == USvType.Array && GetArray().GetHash().All(ax => ax.Value.RawType == USvType.UIntPtr);
            if (t == typeof(string[])) return Type == USvType.Array && GetArray().GetHash().All(ax => ax.Value.RawType == USvType.String);

            // List<USv> mirrors USv[]: any Array value matches, whatever its elements.
            if (t == typeof(List<USv>)) return Type == USvType.Array;
            if (t == typeof(List<UAv>)) return Type == USvType.Array && GetArray().GetHash().All(ax => ax.Value.RawType == USvType.Array);
            if (t == typeof(List<UOv>)) return Type == USvType.Array && GetArray().GetHash().All(ax => ax.Value.RawType == USvType.Object);

            if (t == typeof(List<bool>)) return Type == USvType.Array && GetArray().GetHash().All(ax => ax.Value.RawType == USvType.Bool);
            if (t == typeof(List<char>)) return Type == USvType.Array && GetArray().GetHash().All(ax => ax.Value.RawType == USvType.Char);
            // List<byte> accepts the same values as byte[]: an all-UInt64 array or a Binary value.
            if (t == typeof(List<byte>)) return (Type == USvType.Array && GetArray().GetHash().All(ax => ax.Value.RawType == USvType.UInt64)) || Type == USvType.Binary;
            // List<sbyte> accepts a Binary value as well as an array whose every element has
            // RawType Int64.
            if (t == typeof(List<sbyte>)) return (Type == USvType.Array && GetArray().GetHash().All(ax => ax.Value.RawType == USvType.Int64)) || Type == USvType.Binary;
            if (t == typeof(List<short>)) return Type == USvType.Array && GetArray().GetHash().All(ax => ax.Value.RawType == USvType.Int64);
            if (t == typeof(List<int>)) return Type == USvType.Array && GetArray().GetHash().All(ax => ax.Value.RawType == USvType.Int64);
            if (t == typeof(List<long>)) return Type == USvType.Array && GetArray().GetHash().All(ax => ax.Value.RawType == USvType.Int64);
            if (t == typeof(List<ushort>)) return Type == USvType.Array && GetArray().GetHash().All(ax => ax.Value.RawType == USvType.UInt64);
            if (t == typeof(List<uint>)) return Type == USvType.Array && GetArray().GetHash().All(ax => ax.Value.RawType == USvType.UInt64);
            if (t == typeof(List<ulong>)) return Type == USvType.Array && GetArray().GetHash().All(ax => ax.Value.RawType == USvType.UInt64);
            if (t == typeof(List<float>)) return Type == USvType.Array && GetArray().GetHash().All(ax => ax.Value.RawType == USvType.Float);
            if (t == typeof(List<double>)) return Type == USvType.Array && GetArray().GetHash().All(ax => ax.Value.RawType == USvType.Double);
            if (t == typeof(List<IntPtr>)) return Type == USvType.Array && GetArray().GetHash().All(ax => ax.Value.RawType == USvType.IntPtr);
            if (t == typeof(List<UIntPtr>)) return Type == USvType.Array && GetArray().GetHash().All(ax => ax.Value.RawType == USvType.UIntPtr);
            if (t == typeof(List<string>)) return Type == USvType.Array && GetArray().GetHash().All(ax => ax.Value.RawType == USvType.String);

            // Any type not listed above returns false, for example List<object> or
            // Dictionary<string, int>, unless the wrapped-object test earlier already matched it.
            return false;
        }
    }
}
