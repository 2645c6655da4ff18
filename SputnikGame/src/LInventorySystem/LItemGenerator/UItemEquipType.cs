/*
 * Numbers equipment kinds from 0 (OneHand) to 9 (Gloves) through NextId, recording each in Types
 * and leaving Count at 10. Two negative markers sit outside that range and are never added to
 * Types.
 */
using Sputnik.LGenerics;
using SputnikGame.LMath;

namespace SputnikGame.LInventorySystem.LItemGenerator
{
    public class UItemEquipType : UIntId
    {
        public static USafeList<UItemEquipType> Types = new USafeList<UItemEquipType>();
        public static int Count { get; private set; } = 0;

        public static UItemEquipType NextId { get { var j = new UItemEquipType(Count++); Types.Add(j); return j; } }

        public bool IsInvalid => Value == -1;

        public UItemEquipType()
        {
        }

        public UItemEquipType(int value) : base(value)
        {
        }

        public static UItemEquipType OneHand = NextId;
        public static UItemEquipType TwoHand = NextId;
        public static UItemEquipType Armor = NextId;
        public static UItemEquipType Helm = NextId;
        public static UItemEquipType Ring = NextId;
        public static UItemEquipType Amulet = NextId;
        public static UItemEquipType Diadem = NextId;
        public static UItemEquipType Belt = NextId;
        public static UItemEquipType Boots = NextId;
        public static UItemEquipType Gloves = NextId;

        /// <summary>
        /// IsInvalid checks only for -1, so Unequipable (-2) reports as valid and has to be tested
        /// for on its own.
        /// </summary>
        public static UItemEquipType Unequipable = new UItemEquipType(-2);
        public static UItemEquipType Invalid = new UItemEquipType(-1);

        public static explicit operator UItemEquipType(int v)
        {
            return new UItemEquipType(v);
        }
    }
}
