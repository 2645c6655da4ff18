using System;
using System.Globalization;
using Sputnik.LUtils;

namespace Sputnik.LMath
{
    /// <summary>
    /// A grid position or step in two dimensions with int components. Compared by value, so two
    /// instances holding the same X and Y are equal under == as well as Equals.
    /// </summary>
    public class UVec2i : IEquatable<UVec2i>
    {
        public int X;
        public int Y;

        public UVec2i()
        {
        }

        public UVec2i(int x, int y)
        {
            X = x;
            Y = y;
        }

        /// <summary>
        /// Two nulls are equal; one null is not.
        /// </summary>
        public static bool operator ==(UVec2i a, UVec2i b)
        {
            if (a is null)
                return b is null;
            return a.Equals(b);
        }

        public static bool operator !=(UVec2i a, UVec2i b) => !(a == b);

        public override string ToString()
        {
            return string.Format(CultureInfo.InvariantCulture, "{0},{1}", X, Y);
        }

        public bool Equals(UVec2i other)
        {
            return other is not null && X == other.X && Y == other.Y;
        }

        public override bool Equals(object obj)
        {
            return obj is UVec2i other && Equals(other);
        }

        public override int GetHashCode()
        {
            return UMathUtils.CombineHash32(X.GetHashCode(), Y.GetHashCode());
        }
    }
}
