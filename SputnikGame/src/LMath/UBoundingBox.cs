using System;

namespace SputnikGame.LMath
{
    /// <summary>
    /// An axis-aligned box in world space, given by its low and high corners. Each axis is taken as
    /// the half-open range [min, max), so two blocks that only share a face do not intersect. An
    /// axis where min equals max is a single point on that axis; a box that is flat on every axis
    /// (an entity's position) lies inside a block box when it sits in that block's cell.
    /// </summary>
    public class UBoundingBox
    {
        public double MinX;
        public double MinY;
        public double MinZ;
        public double MaxX;
        public double MaxY;
        public double MaxZ;

        /// <summary>
        /// The corners may be given in either order; each axis is sorted so Min is never above
        /// Max.
        /// </summary>
        public UBoundingBox(double x1, double y1, double z1, double x2, double y2, double z2)
        {
            MinX = Math.Min(x1, x2);
            MinY = Math.Min(y1, y2);
            MinZ = Math.Min(z1, z2);
            MaxX = Math.Max(x1, x2);
            MaxY = Math.Max(y1, y2);
            MaxZ = Math.Max(z1, z2);
        }

        /// <summary>
        /// True when the boxes share some space on all three axes. For example the block box (2, 5,
        /// 0)-(3, 6, 1) meets a point at (2.5, 5, 0) but not one at (3, 5, 0), which belongs to the
        /// next block.
        /// </summary>
        public bool IntersectsWith(UBoundingBox other)
        {
            if (other == null)
                return false;

            return AxisOverlaps(MinX, MaxX, other.MinX, other.MaxX) &&
                   AxisOverlaps(MinY, MaxY, other.MinY, other.MaxY) &&
                   AxisOverlaps(MinZ, MaxZ, other.MinZ, other.MaxZ);
        }

        private static bool AxisOverlaps(double aMin, double aMax, double bMin, double bMax)
        {
            bool aPoint = aMin == aMax;
            bool bPoint = bMin == bMax;

            if (aPoint && bPoint)
                return aMin == bMin;
            if (aPoint)
                return aMin >= bMin && aMin < bMax;
            if (bPoint)
                return bMin >= aMin && bMin < aMax;

            return aMin < bMax && bMin < aMax;
        }

        public override string ToString()
        {
            return $"({MinX}, {MinY}, {MinZ})-({MaxX}, {MaxY}, {MaxZ})";
        }
    }
}
