using System;
using System.Linq;
using Sputnik.LEngine;
using Sputnik.LFileSystem;

namespace Sputnik.LExtensions
{
    /// <summary>
    /// Extension methods for script values and arrays of them.
    /// </summary>
    public static class USvExt
    {
        /// <summary>
        /// The element at index, or a new Null value when the index is outside the array, the
        /// element is null or the array itself is null. Optional arguments can so be read without
        /// checking how many were passed.
        /// </summary>
        public static USv Index(this USv[] values, int index)
        {
            if (values == null || index < 0 || index >= values.Length)
            {
                return new USv();
            }
            return values[index] ?? new USv();
        }

        /// <summary>
        /// The file reference a value holds, or null when it holds none.
        /// </summary>
        public static UFileRef GetFile(this USv value)
        {
            return value?.GetObject<UFileRef>();
        }

        // Each element converted on its own with the matching To* conversion; a null element
        // converts like Null.

        public static bool[] ToBoolArray(this USv[] values)
        {
            return Convert(values, v => v.ToBool());
        }

        public static char[] ToCharArray(this USv[] values)
        {
            return Convert(values, v => v.ToChar());
        }

        public static int[] ToInt32Array(this USv[] values)
        {
            return Convert(values, v => v.ToInt32());
        }

        public static long[] ToInt64Array(this USv[] values)
        {
            return Convert(values, v => v.ToInt64());
        }

        public static ulong[] ToUInt64Array(this USv[] values)
        {
            return Convert(values, v => v.ToUInt64());
        }

        public static float[] ToFloatArray(this USv[] values)
        {
            return Convert(values, v => v.ToFloat());
        }

        public static double[] ToDoubleArray(this USv[] values)
        {
            return Convert(values, v => v.ToDouble());
        }

        public static IntPtr[] ToIntPtrArray(this USv[] values)
        {
            return Convert(values, v => v.ToIntPtr());
        }

        public static UIntPtr[] ToUIntPtrArray(this USv[] values)
        {
            return Convert(values, v => v.ToUIntPtr());
        }

        private static T[] Convert<T>(USv[] values, Func<USv, T> convert)
        {
            if (values == null)
            {
                return new T[0];
            }
            return values.Select(v => convert(v ?? new USv())).ToArray();
        }
    }
}
