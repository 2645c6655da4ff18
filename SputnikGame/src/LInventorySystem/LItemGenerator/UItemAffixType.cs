/*
 * Defines item affix kinds as single-bit masks held in UIntId values, plus named unions of those
 * bits for affixes that fit several item kinds. The static fields are initialised in textual
 * order: Types and Count first, then the fourteen base kinds through NextId, then Invalid, then
 * the aggregates through CombineFlags. Each aggregate reads only fields already set above it. All
 * builds a mask of every bit handed out so far, from Count as it stands when All is read.
 */
using Sputnik.LBinary;
using Sputnik.LGenerics;
using SputnikGame.LMath;
using System.Linq;

namespace SputnikGame.LInventorySystem.LItemGenerator
{
    public class UItemAffixType : UIntId
    {
        /// <summary>
        /// Types and Count must stay above the kind fields, because static initialisers run top to
        /// bottom and a kind declared earlier would call NextId while Types is still null.
        /// </summary>
        public static USafeList<UItemAffixType> Types = new USafeList<UItemAffixType>();
        public static int Count { get; private set; } = 0;


        /// <summary>
        /// -1 has every bit set, so the invalid marker is recognised by comparing the whole value
        /// rather than by testing a bit.
        /// </summary>
        public bool IsInvalid => Value == -1;

        public UItemAffixType()
        {
        }

        public UItemAffixType(int value) : base(value)
        {
        }

        public UItemAffixType(int value, bool flag) : base(value, flag)
        {
        }


        // Generic types
        public static UItemAffixType Staff = NextId;
        public static UItemAffixType Sword = NextId;
        public static UItemAffixType Axe = NextId;
        public static UItemAffixType Mace = NextId;
        public static UItemAffixType Bow = NextId;
        public static UItemAffixType Helm = NextId;
        public static UItemAffixType Chest = NextId;
        public static UItemAffixType Gloves = NextId;
        public static UItemAffixType Belt = NextId;
        public static UItemAffixType Boots = NextId;

        public static UItemAffixType Shield = NextId;
        public static UItemAffixType Ring = NextId;
        public static UItemAffixType Amulet = NextId;
        public static UItemAffixType Diadem = NextId;

        public static UItemAffixType Invalid = new UItemAffixType(-1);

        /// <summary>
        /// Builds the low Count bits: with the fourteen kinds, -1 &lt;&lt; 14 leaves the low 14
        /// bits clear, and its complement is 0x3FFF. The mask is rebuilt on each read, so it widens
        /// if NextId is read again later. Kinds stay distinct single bits only while Count is below
        /// 32.
        /// </summary>
        public static UItemAffixType All { get => new UItemAffixType(~(-1 << Count)); }

        public static UItemAffixType NextId { get
        {
                // Each kind takes the next single bit: Staff 1, Sword 2 ... Diadem 0x2000, which is
                // what the All mask and CheckFlag assume. Each call also increments Count and
                // records the new kind in Types.
                var j = new UItemAffixType(1 << Count++);
                Types.Add(j);
                return j;
            } 
        }


        // Top level Aggregate types
        public static UItemAffixType DiademAmuletRings = CombineFlags(Diadem, Amulet, Ring);
        /// <summary>
        /// Sword 2 | Axe 4 | Mace 8 gives 14; Staff and Bow are not in Weapon and are added
        /// separately wherever they belong.
        /// </summary>
        public static UItemAffixType Weapon = CombineFlags(Sword, Axe, Mace);
        /// <summary>
        /// Helm 32, Chest 64, Gloves 128, Belt 256 and Boots 512 combine to 992.
        /// </summary>
        public static UItemAffixType Armor = CombineFlags(Helm, Gloves, Belt, Boots, Chest);


        // Lvl - Top order aggregates
        public static UItemAffixType BowDiademAmuletRings = CombineFlags(Bow, DiademAmuletRings);
        public static UItemAffixType WeaponDiademAmuletRings = CombineFlags(Weapon, DiademAmuletRings);
        public static UItemAffixType WeaponBow = CombineFlags(Weapon, Bow);
        public static UItemAffixType WeaponStaff = CombineFlags(Weapon, Staff);
        public static UItemAffixType WeaponStaffBow = CombineFlags(Weapon, Staff, Bow);
        public static UItemAffixType WeaponBowDiademAmuletRings = CombineFlags(Weapon, Bow, DiademAmuletRings);
        public static UItemAffixType ArmorDiadem = CombineFlags(Armor, Diadem);
        public static UItemAffixType ArmorDiademAmuletRings = CombineFlags(Armor, DiademAmuletRings);
        public static UItemAffixType ArmorShield = CombineFlags(Armor, Shield);
        public static UItemAffixType ArmorShieldWeapon = CombineFlags(Armor, Shield, Weapon);
        public static UItemAffixType ArmorShieldWeaponBowDiademAmuletRings = CombineFlags(Armor, Shield, Weapon, Bow, DiademAmuletRings);

        /// <summary>
        /// Covers all fourteen bits: 992 + 1024 + 14 + 1 + 16 + 14336 = 16383, the same value All
        /// yields while Count is 14.
        /// </summary>
        public static UItemAffixType ArmorShieldWeaponStaffBowDiademAmuletRings = CombineFlags(Armor, Shield, Weapon, Staff, Bow, DiademAmuletRings);


        public static UItemAffixType ArmorShieldDiadem = CombineFlags(Armor, Shield, Diadem);
        public static UItemAffixType ArmorShieldDiademAmuletRings = CombineFlags(Armor, Shield, DiademAmuletRings);
        public static UItemAffixType ArmorWeaponBowDiademAmuletRings = CombineFlags(Armor, Weapon, Bow, DiademAmuletRings);
        public static UItemAffixType ArmorWeaponDiademAmuletRings = CombineFlags(Armor, Weapon, DiademAmuletRings);
        public static UItemAffixType ArmorWeaponStaffBowDiademAmuletRings = CombineFlags(Armor, Weapon, Staff, Bow, DiademAmuletRings);

        public static UItemAffixType ShieldWeaponStaffBow = CombineFlags(Shield, Weapon, Staff, Bow);

        public static UItemAffixType StaffDiadem = CombineFlags(Staff, Diadem);
        public static UItemAffixType StaffDiademAmulet = CombineFlags(Staff, Diadem, Amulet);
        public static UItemAffixType StaffDiademAmuletRings = CombineFlags(Staff, DiademAmuletRings);



        /// <summary>
        /// ORs the values starting from 0, so an empty call gives 0 and repeated kinds change
        /// nothing; a null element throws when its Value is read.
        /// </summary>
        public static UItemAffixType CombineFlags(params UItemAffixType[] f) => new UItemAffixType(f.Aggregate(0, (current, c) => current | c.Value));

        /// <summary>
        /// Wraps any int as is, without checking it against Types or Count.
        /// </summary>
        public static explicit operator UItemAffixType(int v)
        {
            return new UItemAffixType(v);
        }
    }
}
