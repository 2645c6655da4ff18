using System;
using System.Globalization;
using Sputnik.LEngine;
using Sputnik.LInterfaces;
using Sputnik.LNbt;
using Sputnik.LUtils;

namespace Sputnik.LMath
{
    /// <summary>
    /// A point or direction in three dimensions with float components. In NBT it is stored as the
    /// floats "X", "Y" and "Z"; as serialized text it is "x,y,z" with invariant digits.
    /// </summary>
    public class UVec3 : IUNbtSerializable, IUObjSerializable, IEquatable<UVec3>
    {
        public float X;
        public float Y;
        public float Z;

        public UVec3()
        {
        }

        public UVec3(float x, float y, float z)
        {
            X = x;
            Y = y;
            Z = z;
        }

        /// <summary>
        /// A new (0, 0, 0) on every access, so changing one never changes another.
        /// </summary>
        public static UVec3 Zero => new UVec3(0, 0, 0);

        #region NBT

        public void WriteToNbt(NbtTagCompound nbt)
        {
            nbt.SetFloat("X", X);
            nbt.SetFloat("Y", Y);
            nbt.SetFloat("Z", Z);
        }

        public void ReadFromNbt(NbtTagCompound nbt)
        {
            X = nbt.GetFloat("X");
            Y = nbt.GetFloat("Y");
            Z = nbt.GetFloat("Z");
        }

        #endregion

        #region IUObjSerializable

        public string SerializableNameObj()
        {
            return "Vec3";
        }

        public string SerializeObj(UStack stack)
        {
            return ToString();
        }

        /// <summary>
        /// Reads "x,y,z"; missing or unreadable components become 0.
        /// </summary>
        public void UnserializeObj(string data, UStack stack)
        {
            string[] parts = (data ?? "").Split(',');
            X = ParsePart(parts, 0);
            Y = ParsePart(parts, 1);
            Z = ParsePart(parts, 2);
        }

        private static float ParsePart(string[] parts, int index)
        {
            if (index >= parts.Length)
                return 0;
            return float.TryParse(parts[index].Trim(), NumberStyles.Float, CultureInfo.InvariantCulture, out float value)
                ? value
                : 0;
        }

        #endregion

        public override string ToString()
        {
            return string.Format(CultureInfo.InvariantCulture, "{0},{1},{2}", X, Y, Z);
        }

        public bool Equals(UVec3 other)
        {
            return other is not null && X == other.X && Y == other.Y && Z == other.Z;
        }

        public override bool Equals(object obj)
        {
            return obj is UVec3 other && Equals(other);
        }

        public override int GetHashCode()
        {
            return UMathUtils.CombineHash32(X.GetHashCode(), Y.GetHashCode(), Z.GetHashCode());
        }
    }
}
