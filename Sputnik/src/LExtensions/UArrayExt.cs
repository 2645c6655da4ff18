using System;

namespace Sputnik.LExtensions
{
    /// <summary>
    /// Extension methods for plain arrays.
    /// </summary>
    public static class UArrayExt
    {
        /// <summary>
        /// A new array of newSize elements holding the first ones of this array; when it is longer
        /// the extra elements are default values. The source is left as it was. A negative size
        /// gives an empty array.
        /// </summary>
        public static T[] Resize<T>(this T[] array, int newSize)
        {
            if (newSize < 0)
                newSize = 0;

            var result = new T[newSize];
            if (array != null)
                Array.Copy(array, result, Math.Min(array.Length, newSize));
            return result;
        }
    }
}
