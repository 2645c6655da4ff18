using System;
using Sputnik.LUtils;

namespace Sputnik.LMath
{
    /// <summary>
    /// One of the eight compass directions on a 2D grid, or no direction, held as its unit step.
    /// Y grows downwards, so North is (0, -1) and South (0, 1); East is (1, 0) and West (-1, 0).
    /// Two directions are equal when their steps are equal, so a direction rebuilt from a stored
    /// offset compares equal to the named one.
    /// </summary>
    public class UCompassDirection : IEquatable<UCompassDirection>
    {
        private readonly int _x;
        private readonly int _y;

        /// <summary>
        /// The step is reduced to its sign on each axis, so (0, -5) gives North and (3, 3) gives
        /// SouthEast.
        /// </summary>
        public UCompassDirection(UVec2i offset)
        {
            _x = offset == null ? 0 : Math.Sign(offset.X);
            _y = offset == null ? 0 : Math.Sign(offset.Y);
        }

        public static UCompassDirection N => new UCompassDirection(new UVec2i(0, -1));
        public static UCompassDirection E => new UCompassDirection(new UVec2i(1, 0));
        public static UCompassDirection S => new UCompassDirection(new UVec2i(0, 1));
        public static UCompassDirection W => new UCompassDirection(new UVec2i(-1, 0));

        /// <summary>
        /// The unit step; a new vector on each read.
        /// </summary>
        public UVec2i Offset => new UVec2i(_x, _y);

        public static bool operator ==(UCompassDirection a, UCompassDirection b)
        {
            if (a is null)
                return b is null;
            return a.Equals(b);
        }

        public static bool operator !=(UCompassDirection a, UCompassDirection b) => !(a == b);

        public bool Equals(UCompassDirection other)
        {
            return other is not null && _x == other._x && _y == other._y;
        }

        public override bool Equals(object obj)
        {
            return obj is UCompassDirection other && Equals(other);
        }

        public override int GetHashCode()
        {
            return UMathUtils.CombineHash32(_x, _y);
        }

        public override string ToString()
        {
            string ns = _y < 0 ? "N" : _y > 0 ? "S" : "";
            string ew = _x > 0 ? "E" : _x < 0 ? "W" : "";
            string name = ns + ew;
            return name.Length == 0 ? "None" : name;
        }
    }
}
