/*
 * Wraps a 32-bit block metadata value, held in Meta and the FlagA to FlagE accessors inherited
 * from USplitUInt32, with constructors that start from zero or copy another value, and equality
 * that compares Meta alone. UBlockInfo derives from this class and adds an Id, so a UBlockInfo can
 * also be passed wherever a UBlockMeta is expected.
 */
using Sputnik.LMath;

namespace SputnikGame.LWorld.LBlocks
{
    public class UBlockMeta : USplitUInt32
    {
        /// <summary>
        /// Builds a new zero instance on every read, so callers can modify the result without
        /// affecting anyone else.
        /// </summary>
        public static UBlockMeta Zero => new(0);
        public UBlockMeta Copy => new(this);
        
        public UBlockMeta() { Meta = 0; }
        public UBlockMeta(UBlockMeta bMeta) { Meta = bMeta.Meta;  }
        public UBlockMeta(uint meta) { Meta = meta; }
        /// <summary>
        /// The flag constructors set Meta to 0 before assigning flags, so only the given flags are
        /// written onto a zeroed value.
        /// </summary>
        public UBlockMeta(byte flagA) { Meta = 0; FlagA = flagA; }
        public UBlockMeta(byte flagA, byte flagB) { Meta = 0; FlagA = flagA; FlagB = flagB; }
        public UBlockMeta(byte flagA, byte flagB, byte flagC) { Meta = 0; FlagA = flagA; FlagB = flagB; FlagC = flagC; }
        public UBlockMeta(byte flagA, byte flagB, byte flagC, byte flagD) { Meta = 0; FlagA = flagA; FlagB = flagB; FlagC = flagC; FlagD = flagD; }
        public UBlockMeta(byte flagA, byte flagB, ushort flagE) { Meta = 0; FlagA = flagA; FlagB = flagB; FlagE = flagE; }
        /// <summary>
        /// Takes only Meta from the UBlockInfo; its Id is dropped.
        /// </summary>
        public UBlockMeta(UBlockInfo bInfo) { Meta = bInfo.Meta; }
       
        #region Equals/GetHashCode/ToString

        public bool Equals(UBlockMeta other) => Meta == other.Meta;
        /// <summary>
        /// A UBlockInfo argument also passes this type test and is compared by Meta alone, ignoring
        /// its Id.
        /// </summary>
        public override bool Equals(object obj)
        {
            if (obj is null) return false;
            return obj is UBlockMeta block && Equals(block);
        }
        /// <summary>
        /// Meta itself is the hash; values above int.MaxValue wrap to negatives in the default
        /// unchecked context, e.g. 4294967295 becomes -1.
        /// </summary>
        public override int GetHashCode() => (int)Meta;
        public override string ToString() => Meta.ToString();

        #endregion

        #region == !=

        /// <summary>
        /// UBlockMeta == UBlockMeta
        /// </summary>
        public static bool operator ==(UBlockMeta first, UBlockMeta second)
        {
            // Two nulls are equal; a single null operand yields false, and the matching != then
            // yields true.
            if (first is null || second is null) return first is null && second is null;
            return first is not null && 
                   second is not null && 
                   first.Meta == second.Meta;
        }

        /// <summary>
        /// UBlockMeta == UInt32
        /// </summary>
        public static bool operator ==(UBlockMeta first, uint second)
            => first is not null && first.Meta == second;

        /// <summary>
        /// UInt32 == UBlockMeta
        /// </summary>
        public static bool operator ==(uint first, UBlockMeta second)
            => second is not null && second.Meta == first;
        
        /// <summary>
        /// UBlockMeta != UBlockMeta
        /// </summary>
        public static bool operator !=(UBlockMeta first, UBlockMeta second) => !(first == second);
        
        /// <summary>
        /// UBlockMeta > UInt32
        /// </summary>
        public static bool operator !=(UBlockMeta first, uint second) => !(first == second);
        
        /// <summary>
        /// UInt32 > UBlockMeta
        /// </summary>
        public static bool operator !=(uint first, UBlockMeta second) => !(first == second);
        
        #endregion

        #region Conversion
        
        public static explicit operator UBlockMeta(uint meta) => new(meta);
        
        #endregion
    }
}
