using System;
using System.Numerics;

namespace Sputnik.LUtils
{
    /// <summary>
    /// This is a static library of BigInteger operations that System.Numerics lacks.
    /// </summary>
    public static class UBigIntegerUtils
    {
        /// <summary>
        /// The integer square root, rounded down: the largest r with r * r not above value.
        /// Example: 17 gives 4. A negative value throws ArgumentOutOfRangeException.
        /// </summary>
        public static BigInteger Sqrt(BigInteger value)
        {
            if (value.Sign < 0)
                throw new ArgumentOutOfRangeException(nameof(value), "Square root of a negative number");
            if (value < 2)
                return value;

            // Newton's method from a first guess at or above the root; each step moves down
            // until the estimate stops shrinking.
            int bits = (int)Math.Ceiling(BigInteger.Log(value, 2));
            BigInteger x = BigInteger.One << (bits / 2 + 1);
            while (true)
            {
                BigInteger next = (x + value / x) >> 1;
                if (next >= x)
                    return x;
                x = next;
            }
        }
    }
}
