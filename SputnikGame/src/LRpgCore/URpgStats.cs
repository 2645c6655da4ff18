using System;
using Sputnik.LBinary;
using SputnikGame.LInventorySystem.LItemGenerator;
using SputnikGame.LInventorySystem.LItemGenerator.Enums;
using SputnikGame.LRpgCore.LMagic;
using SputnikGame.LRpgCore.LRaces;
using SputnikGame.LRpgCore.LSpells.Enums;

namespace SputnikGame.LRpgCore {
    /// <summary>
    /// A character's RPG numbers. The six attributes each have a base value (what the character
    /// owns) and a current value (after items and spells); RaceData holds the rules that move
    /// them. Hit points, mana and power are fixed point: the whole amount shifted left by
    /// HitPointShift, ManaShift or PowerShift, so fractions survive regeneration. The Resolved and
    /// Current members are worked out on each read through the race's Resolve hooks.
    /// </summary>
    public class URpgStats {
        #region Global
        /// <summary>
        /// One past the highest level; a character at MaxCharLevel - 1 has no next level.
        /// </summary>
        public const int MaxCharLevel = 100;
        public const int HitPointShift = 6;
        public const int ManaShift = 6;
        public const int PowerShift = 6;
        #endregion

        #region Fields
        public URaceBase RaceData;

        public int Level;
        public long Experience;
        public int AttributePoints;
        public int SpellPoints;

        public int BaseStrength;
        public int BaseDexterity;
        public int BaseChi;
        public int BaseConstitution;
        public int BaseCharisma;
        public int BaseArcane;

        public int Strength;
        public int Dexterity;
        public int Chi;
        public int Constitution;
        public int Charisma;
        public int Arcane;

        public int HitPoints;
        public int MaxHitPoints;
        public int HitPointsBase;
        public int MaxHitPointsBase;

        public int Mana;
        public int MaxMana;
        public int ManaBase;
        public int MaxManaBase;

        public int Power;
        public int MaxPower;
        public int PowerBase;
        public int MaxPowerBase;

        /// <summary>
        /// Base armour class from worn armour, before the race's adjustment and bonuses.
        /// </summary>
        public int ArmorClass;
        public int BonusArmorClass;
        /// <summary>
        /// Added to the chance to hit, in percent.
        /// </summary>
        public int BonusToHit;
        /// <summary>
        /// Added to weapon damage, in percent.
        /// </summary>
        public int BonusDamage;
        /// <summary>
        /// Percent more gold from gold drops.
        /// </summary>
        public int ExtraGold;

        /// <summary>
        /// Seconds of invulnerability left.
        /// </summary>
        public int InvulnerableCounter;

        public UItemMeta WeaponMeta;
        public UItemMeta ShieldMeta;

        public UMagicId DamType;
        public UMagicDamage MagicDamage;
        public UMagicList ElementalResistances;

        public UCompactVec MemSpells;
        public UCompactGenericVec<USpellFlags> SpellFlags;
        public UCompactGenericVec<UItemSpecialEffect> Flags;
        #endregion

        #region Constructor
        /// <summary>
        /// Level 1 with an empty race, no weapon or shield, and no damage type.
        /// </summary>
        public URpgStats() {
            RaceData = new URaceBase();
            Level = 1;
            WeaponMeta = new UItemMeta();
            ShieldMeta = new UItemMeta();
            DamType = UMagicId.Invalid;
            MagicDamage = new UMagicDamage();
            ElementalResistances = new UMagicList();
            MemSpells = new UCompactVec();
            SpellFlags = new UCompactGenericVec<USpellFlags>();
            Flags = new UCompactGenericVec<UItemSpecialEffect>();
        }
        #endregion

        #region Derived
        /// <summary>
        /// The race's name, shown as the character's class.
        /// </summary>
        public string GetClassName => RaceData?.Name ?? "";

        /// <summary>
        /// Experience needed for the next level: 100 times the level squared, so level 1 needs 100
        /// and level 10 needs 10000. At the top level it is the current experience.
        /// </summary>
        public long NextExper => Level >= MaxCharLevel - 1 ? Experience : 100L * Level * Level;

        public bool Invulnerable => InvulnerableCounter > 0;

        public int HitPointsPer => Percent(HitPoints, MaxHitPoints);
        public int ManaPer => Percent(Mana, MaxMana);
        public int PowerPer => Percent(Power, MaxPower);

        public bool HasMaxBaseStrength => BaseStrength >= RaceData.MaxStrength;
        public bool HasMaxBaseDexterity => BaseDexterity >= RaceData.MaxDexterity;
        public bool HasMaxBaseChi => BaseChi >= RaceData.MaxChi;
        public bool HasMaxBaseConstitution => BaseConstitution >= RaceData.MaxConstitution;
        public bool HasMaxBaseCharisma => BaseCharisma >= RaceData.MaxCharisma;
        public bool HasMaxBaseArcane => BaseArcane >= RaceData.MaxArcane;

        /// <summary>
        /// Chance to hit in percent: the race's base, half the dexterity and the bonus, kept within
        /// 5 and 95.
        /// </summary>
        public int ResolvedAccuracy {
            get {
                int toHit = RaceData.GetBaseToHit() + (Dexterity >> 1) + RaceData.ResolveBonusToHit(this, BonusToHit);
                return Math.Max(5, Math.Min(95, toHit));
            }
        }

        public int ResolvedMinDamage => ResolveWeaponDamage(true);
        public int ResolvedMaxDamage => ResolveWeaponDamage(false);

        /// <summary>
        /// Armour class after the race's adjustment, with the shield's armour and the bonus added.
        /// </summary>
        public int CurrentArmorClass {
            get {
                int shield = ShieldMeta != null && ShieldMeta.Type == UItemType.Shield ? ShieldMeta.CurrentArmorClass : 0;
                int ac = RaceData.ResolveArmorClass(this, ArmorClass + shield) + RaceData.ResolveBonusArmorClass(this, BonusArmorClass);
                return Math.Max(0, ac);
            }
        }

        /// <summary>
        /// The most resistance to the type that counts, from the race's default and adjustment,
        /// kept within the race's absolute bounds.
        /// </summary>
        public int CurrentMaxElementalResistance(UMagicId type) {
            int max = RaceData.ResolveMaxElementalResistance(this, type, RaceData.GetDefaultMaxElementalResist(type));
            return Math.Max(RaceData.GetAbsoluteMinElementalResist(type), Math.Min(RaceData.GetAbsoluteMaxElementalResist(type), max));
        }
        #endregion

        #region Methods
        /// <summary>
        /// Sets the current hit points, never below zero or above the maximum.
        /// </summary>
        public void SetHitPoints(int value) {
            HitPoints = Math.Max(0, Math.Min(MaxHitPoints, value));
        }

        /// <summary>
        /// Weapon damage range through the race's rules (with their unarmed default), raised by
        /// BonusDamage percent.
        /// </summary>
        private int ResolveWeaponDamage(bool min) {
            UItemMeta weapon = WeaponMeta ?? new UItemMeta();
            int wMin = weapon.Type != UItemType.Invalid ? weapon.CurrentMinDamage : 0;
            int wMax = weapon.Type != UItemType.Invalid ? weapon.CurrentMaxDamage : 0;
            var (resolvedMin, resolvedMax) = RaceData.ResolveDam(this, wMin, wMax);
            int damage = min ? resolvedMin : resolvedMax;
            int bonus = RaceData.ResolveBonusDamage(this, BonusDamage);
            damage += damage * bonus / 100;
            return Math.Max(0, damage);
        }

        private static int Percent(int value, int max) {
            if (max <= 0) return 0;
            return (int)((long)value * 100 / max);
        }
        #endregion
    }
}
