/*
 * Sequential id type for item effects, using the same NextId, Types and Count scheme as the other
 * item id classes but with no kinds declared here; Count stays 0 and Types stays empty until
 * NextId is read, and only Invalid (-1) exists up front.
 */
using SputnikGame.LMath;
using Sputnik.LGenerics;

namespace SputnikGame.LInventorySystem.LItemGenerator
{
    public class UItemEffectType : UIntId
    {
        public static USafeList<UItemEffectType> Types = new USafeList<UItemEffectType>();
        public static int Count { get; private set; } = 0;

        public static UItemEffectType NextId { get { var j = new UItemEffectType(Count++); Types.Add(j); return j; } }

        public bool IsInvalid => Value == -1;

        public UItemEffectType()
        {
        }

        public UItemEffectType(int value) : base(value)
        {
        }

        public static UItemEffectType Invalid = new UItemEffectType(-1);

        public static explicit operator UItemEffectType(int v)
        {
            return new UItemEffectType(v);
        }
    }
}
