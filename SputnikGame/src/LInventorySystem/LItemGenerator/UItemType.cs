/*
 * Numbers item base types in declaration order through NextId, from Misc 0 to Diadem 15, each
 * added to Types, with Invalid at -1 outside them. The order differs from UItemAffixType's bit
 * order: Bow is 3 and Mace 4 here, while the affix masks give Mace bit 3 and Bow bit 4. A
 * UItemType value therefore cannot serve as a shift into an affix mask.
 */
using Sputnik.LGenerics;
using SputnikGame.LMath;

namespace SputnikGame.LInventorySystem.LItemGenerator
{
    public class UItemType : UIntId
    {
        public static USafeList<UItemType> Types = new USafeList<UItemType>();
        public static int Count { get; private set; } = 0;

        public static UItemType NextId { get { var j = new UItemType(Count++); Types.Add(j); return j; } }

        public bool IsInvalid => Value == -1;

        public UItemType()
        {
        }

        public UItemType(int value) : base(value)
        {
        }

        public static UItemType Misc = NextId;
        public static UItemType Sword = NextId;
        public static UItemType Axe = NextId;
        public static UItemType Bow = NextId;
        public static UItemType Mace = NextId;
        public static UItemType Shield = NextId;
        public static UItemType Helm = NextId;
        public static UItemType Gloves = NextId;
        public static UItemType Belt = NextId;
        public static UItemType Boots = NextId;
        public static UItemType Chest = NextId;
        public static UItemType Staff = NextId;
        public static UItemType Gold = NextId;
        public static UItemType Ring = NextId;
        public static UItemType Amulet = NextId;
        public static UItemType Diadem = NextId;
        public static UItemType Invalid = new UItemType(-1);

        public static explicit operator UItemType(int v)
        {
            return new UItemType(v);
        }
    }
}
