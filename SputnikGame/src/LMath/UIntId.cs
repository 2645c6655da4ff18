/*
 * Wraps an int used either as a plain identifier or as a bit-flag set, with equality and hashing
 * by value and NBT storage of the single number.
 */
using System.Linq;
using Sputnik.LInterfaces;
using Sputnik.LNbt;

namespace SputnikGame.LMath
{
    public class UIntId : IUNbtSerializable
    {
        public int Value { get; set; }

        public UIntId()
        {
            Value = 0;
        }

        public UIntId(int value)
        {
            Value = value;
        }

        /// <summary>
        /// In flag mode a nonzero index n becomes 2 &lt;&lt; n, i.e. bit n + 1: 1 gives 4 and 3
        /// gives 16, while 0 stays 0. C# masks an int shift count to five bits, so large n wraps.
        /// </summary>
        public UIntId(int value, bool flag)
        {
            if (flag)
                Value = value == 0 ? 0 : 2 << value;
            else
                Value = value;
        }

        /// <summary>
        /// True when every bit of f is also set here; an f of 0 always matches.
        /// </summary>
        public bool CheckFlag(UIntId f)
        {
            return (Value & f.Value) == f.Value;
        }

        /// <summary>
        /// ORs all values together; with no arguments the result is 0.
        /// </summary>
        public static UIntId CombineFlags(params UIntId[] f)
        {
            return new UIntId(f.Aggregate(0, (current, c) => current | c.Value));
        }

        public static bool operator !=(UIntId x, int value)
        {
            return x != new UIntId(value);
        }

        public static bool operator !=(UIntId x, UIntId y)
        {
            return !(x == y);
        }

        public static bool operator ==(UIntId x, int value)
        {
            return x == new UIntId(value);
        }

        public static bool operator ==(UIntId x, UIntId y)
        {
            // The object casts compare references without re-entering this operator.
            if ((object) x == null && (object) y == null)
                return true;
            if ((object) x == null || (object) y == null)
                return false;
            if ((object) x == (object) y)
                return true;

            return x.Equals(y);
        }

        public bool Equals(UIntId other)
        {
            // This goes through operator ==, which settles a null on its reference checks before
            // it would call Equals again.
            if (other == null) return false;
            if (Value != other.Value) return false;
            return true;
        }

        public override bool Equals(object obj)
        {
            if (obj == null) return false;
            var objAsPart = obj as UIntId;
            return objAsPart != null && Equals(objAsPart);
        }

        /// <summary>
        /// Hashes only Value, consistent with equality by Value.
        /// </summary>
        public override int GetHashCode()
        {
            return Value.GetHashCode();
        }

        public void WriteToNbt(NbtTagCompound nbt)
        {
            nbt.SetInt("Value", Value);
        }

        public void ReadFromNbt(NbtTagCompound nbt)
        {
            Value = nbt.GetInt("Value");
        }
    }
}
