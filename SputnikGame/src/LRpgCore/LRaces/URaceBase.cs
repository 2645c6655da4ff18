/*
 * Describes a race: base and maximum values for six attributes, a table of sub-races, and virtual
 * hooks that stats code calls to adjust values for the race. Modify* methods raise a base value
 * and its current value together, capped by the race's Max* value. Set* methods overwrite a base
 * value. Assign* methods rebuild a current value as base plus a bonus and clamp it. Resolve*
 * methods return a value adjusted for the race or for active spell flags. Constitution and Chi
 * also feed hit points and mana in fixed point, at two whole points per attribute point.
 */
using System;
using System.Linq;
using Sputnik.LBinary;
using Sputnik.LGenerics;
using Sputnik.LMath;
using Sputnik.LUtils;
using SputnikGame.LInventorySystem.LItemGenerator;
using SputnikGame.LInventorySystem.LItemGenerator.Enums;
using SputnikGame.LRpgCore.LMagic;
using SputnikGame.LRpgCore.LRaces.LStructs;
using SputnikGame.LRpgCore.LSpells;
using SputnikGame.LRpgCore.LSpells.Enums;
using Exception = System.Exception;
using Math = System.Math;
using ValueTuple = System.ValueTuple;

namespace SputnikGame.LRpgCore.LRaces {
    public class URaceBase {
        /// <summary>
        /// Set to the hash of the string id by the full constructor and left at 0 by the default
        /// one; URaceDatabase.AddRace refuses 0.
        /// </summary>
        public uint Id;
        public string Name;
        public string NameGroup;
        public int BaseStrength;
        public int BaseChi;
        public int BaseDexterity;
        public int BaseConstitution;
        public int BaseArcane;
        public int BaseCharisma;
        public int BaseToBlock;
        /// <summary>
        /// The Max* values are upper limits that the Modify* methods enforce on the matching
        /// stats.Base* value, reading them through stats.RaceData.
        /// </summary>
        public int MaxStrength;
        public int MaxChi;
        public int MaxDexterity;
        public int MaxConstitution;
        public int MaxArcane;
        public int MaxCharisma;
        #region Local Fields
        /// <summary>
        /// Sub-races are keyed by their uint id, and the full constructor reserves key 0 for the
        /// race itself.
        /// </summary>
        readonly USafeDictionary<uint, USubRaceData> _subRaces;
        #endregion

        #region Properties
        /// <summary>
        /// Includes the id-0 entry that the full constructor adds, so a race built that way never
        /// lists zero sub-races.
        /// </summary>
        public USubRaceData[] SubRaces => _subRaces.Values;
        #endregion

        #region Constructor
        /// <summary>
        /// Sets every value to zero or empty and adds no sub-race. URaceDatabase.GetRace hands back
        /// this shape for an unknown id.
        /// </summary>
        public URaceBase() {
            Id = 0;
            Name = "";
            NameGroup = "";
            BaseStrength = 0;
            BaseChi = 0;
            BaseDexterity = 0;
            BaseConstitution = 0;
            BaseArcane = 0;
            BaseCharisma = 0;
            BaseToBlock = 0;
            MaxStrength = 0;
            MaxChi = 0;
            MaxDexterity = 0;
            MaxConstitution = 0;
            MaxArcane = 0;
            MaxCharisma = 0;
            _subRaces = new USafeDictionary<uint, USubRaceData>();
        }

        /// <summary>
        /// The string id is turned into the numeric Id with UStringUtils.Hash32Xx. After that, the
        /// arguments are copied field for field, and sub-race 0 is seeded with the race's own name
        /// and group.
        /// </summary>
        public URaceBase(
            string id, string name, string nameGroup, 
            int baseStrength, int baseChi, int baseDexterity, int baseConstitution, int baseArcane, int baseCharisma, int baseToBlock,
            int maxStrength, int maxChi, int maxDexterity, int maxConstitution, int maxArcane, int maxCharisma
        ) : this() {
            Id = UStringUtils.Hash32Xx(id);
            Name = name;
            NameGroup = nameGroup;
            BaseStrength = baseStrength;
            BaseChi = baseChi;
            BaseDexterity = baseDexterity;
            BaseConstitution = baseConstitution;
            BaseArcane = baseArcane;
            BaseCharisma = baseCharisma;
            BaseToBlock = baseToBlock;
            MaxStrength = maxStrength;
            MaxChi = maxChi;
            MaxDexterity = maxDexterity;
            MaxConstitution = maxConstitution;
            MaxArcane = maxArcane;
            MaxCharisma = maxCharisma;
            // Because key 0 is taken here, any later AddSubRace call with id 0 on this race
            // throws.
            AddSubRace(0, Name, NameGroup);
        }
        #endregion

        #region Methods
        public void AddSubRace(uint subRlsId, string name, string nameGroup) {
            // A duplicate id throws instead of replacing the entry. The message names both the
            // sub-race and its race.
            if (_subRaces.ContainsKey(subRlsId)) throw new Exception($"SubRace {name} (of race {Name}) id {subRlsId}");
            _subRaces.Add(subRlsId, new USubRaceData(subRlsId, name, nameGroup));
        }

        public USubRaceData GetSubRace(uint subRlsId) {
            // An unknown id gives default(USubRaceData): Id 0 with null Name and NameGroup, not
            // empty strings.
            return _subRaces.TryGetValue(subRlsId, out var result) ? result : new USubRaceData();
        }

        public bool HasSubRace(uint subRlsId) {
            return _subRaces.ContainsKey(subRlsId);
        }
        #endregion
        #region Methods
        public virtual void OnCreateRace(URpgStats stats) {
            // Empties stats.MemSpells. An override that adds spells after calling this base keeps
            // them, but any added before the call are lost.
            stats.MemSpells.Clear();
        }
        #endregion

        #region Display
        public virtual string GetAgeDisplay(URpgStats stats) {
            // Maps level bands to age names; for example, level 15 gives "Old" and level 98 gives
            // "Deity".
            int level = stats.Level;
            if (level is >= 1 and <= 2) return "Young";
            if (level is >= 3 and <= 10) return "Mature";
            if (level is >= 11 and <= 20) return "Old";
            if (level is >= 21 and <= 30) return "Elder";
            if (level is >= 31 and <= 40) return "Ancient";
            if (level is >= 41 and <= 50) return "Eternal";
            if (level is >= 51 and <= 60) return "Antediluvian";
            if (level is >= 61 and <= 70) return "Illimitable";
            if (level is >= 71 and <= 80) return "Venerable";
            if (level is >= 81 and <= 90) return "Celestial";
            if (level is >= 91 and <= 97) return "Demigod";
            if (level is >= 98 and <= 99) return "Deity";
            // Reached only for levels outside 1..99: 0 or below gives "Young", and 100 or above
            // gives "Deity".
            return level <= 99 ? "Young" : "Deity";
        }
        public virtual string GetHealthDisplay(URpgStats stats) {
            // Maps the hit point percentage to a wound label; for example, 45 gives "Impaired" and
            // 85 gives "Healthy".
            int per = stats.HitPointsPer;
            if (per is >= 0 and <= 5) return "Near Death";
            if (per is >= 6 and <= 10) return "Incapacitated";
            if (per is >= 11 and <= 20) return "Mangled";
            if (per is >= 21 and <= 30) return "Disabled";
            if (per is >= 31 and <= 40) return "Lacerated";
            if (per is >= 41 and <= 50) return "Impaired";
            if (per is >= 51 and <= 60) return "Damaged";
            if (per is >= 61 and <= 70) return "Wounded";
            if (per is >= 71 and <= 80) return "Injured";
            if (per is >= 81 and <= 100) return "Healthy";
            // Reached only outside 0..100: a negative percentage gives "Near Death", and above 100
            // gives "Healthy".
            return per <= 100 ? "Near Death" : "Healthy";
        }
        public virtual string GetPowerDisplay(URpgStats stats) => "Power";
        public virtual string GetPowerDisplay(URpgStats stats, int value) {
            return GetPowerDisplay(stats, value, 0);
        }
        /// <summary>
        /// The value is read in tenths of a litre, so 25 is shown as "2.5". Style 1 gives "Power
        /// (2.5 Litre(s))", style 2 gives "2.5 Litre(s)", and any other style gives "2.5 Litre(s)
        /// of Power". The "n1" format follows the current culture, so large values get group
        /// separators, such as "1,234.5" for 12345 in an English culture.
        /// </summary>
        public virtual string GetPowerDisplay(URpgStats stats, int value, int style) {
            // A value of -1 asks for the unit label alone, with no number.
            if (value == -1) {
                return "Litre(s) of Power";
            }

            string vStr = (value / 10.0f).ToString("n1");
            return style == 1 ? "Power (" + vStr + " Litre(s))" : style == 2 ? vStr + " Litre(s)" : vStr + " Litre(s) of Power";
        }
        #endregion

        #region Calls
        /// <summary>
        /// These defaults are constants for every race and ignore the magic type argument; a
        /// subclass overrides them for per-race values.
        /// </summary>
        public virtual int GetBaseToHit() => 50;
        public virtual int GetDefaultMaxElementalResist(UMagicId type) => 75;
        public virtual int GetAbsoluteMinElementalResist(UMagicId type) => -200;
        public virtual int GetAbsoluteMaxElementalResist(UMagicId type) => 95;
        public virtual int CalcManaCostAdj(URpgStats stats, USpellId sn, int v) => v;
        /// <summary>
        /// Hit points are kept in fixed point: two whole points plus a raw 1 in the fraction part.
        /// </summary>
        public virtual int GetHitPointsPerLevel(URpgStats stats) => 1 + (2 << URpgStats.HitPointShift);
        /// <summary>
        /// Mana uses the same layout as hit points, with ManaShift: two whole points plus one raw
        /// unit of fraction.
        /// </summary>
        public virtual int GetManaPerLevel(URpgStats stats) => 1 + (2 << URpgStats.ManaShift);
        public virtual int GetPowerPerLevel(URpgStats stats) => 0;
        #endregion

        #region Base Addition
        /// <summary>
        /// The cap only limits increases. For example, with MaxConstitution 50 and BaseConstitution
        /// 48, l = 5 is cut to 2. If the base already exceeds the maximum, the clamp makes l
        /// negative and pulls the base down to the maximum. A negative l below the cap passes
        /// through unchanged.
        /// </summary>
        public void ModifyConstitution(URpgStats stats, int l) {
            int baseMax = stats.RaceData.MaxConstitution;
            if (stats.BaseConstitution + l > baseMax) {
                l = baseMax - stats.BaseConstitution;
            }
            stats.Constitution += l;
            stats.BaseConstitution += l;

            // Each Constitution point is worth two whole hit points in fixed point. Adding r to
            // current as well as maximum and base keeps the wounded amount the same; for example,
            // l = 2 adds four whole points to each.
            int r = l << URpgStats.HitPointShift;
            r <<= 1;
            stats.HitPointsBase += r;
            stats.MaxHitPointsBase += r;
            stats.HitPoints += r;
            stats.MaxHitPoints += r;
        }

        /// <summary>
        /// Uses the same cap rule as ModifyConstitution, but no derived pool depends on Arcane, so
        /// only the attribute and its base change.
        /// </summary>
        public void ModifyArcane(URpgStats stats, int l) {
            int baseMax = stats.RaceData.MaxArcane;
            if (stats.BaseArcane + l > baseMax) {
                l = baseMax - stats.BaseArcane;
            }
            stats.Arcane += l;
            stats.BaseArcane += l;
        }

        public void ModifyStrength(URpgStats stats, int l) {
            int baseMax = stats.RaceData.MaxStrength;
            if (stats.BaseStrength + l > baseMax) {
                l = baseMax - stats.BaseStrength;
            }
            stats.Strength += l;
            stats.BaseStrength += l;
        }

        public void ModifyDexterity(URpgStats stats, int l) {
            int baseMax = stats.RaceData.MaxDexterity;
            if (stats.BaseDexterity + l > baseMax) {
                l = baseMax - stats.BaseDexterity;
            }
            stats.Dexterity += l;
            stats.BaseDexterity += l;
        }

        public void ModifyChi(URpgStats stats, int l) {
            int baseMax = stats.RaceData.MaxChi;
            if (stats.BaseChi + l > baseMax) {
                l = baseMax - stats.BaseChi;
            }
            stats.Chi += l;
            stats.BaseChi += l;

            // Each Chi point adds two whole mana points to both maximum values.
            int r = l << URpgStats.ManaShift;
            r <<= 1;
            stats.MaxManaBase += r;
            stats.MaxMana += r;
            // Current mana and its base grow only when the NoMana effect is absent. With that
            // effect set, only the maximum rises.
            if (!stats.Flags.HasBit(UItemSpecialEffect.NoMana)) {
                stats.ManaBase += r;
                stats.Mana += r;
            }
        }

        public void ModifyCharisma(URpgStats stats, int l) {
            int baseMax = stats.RaceData.MaxCharisma;
            if (stats.BaseCharisma + l > baseMax) {
                l = baseMax - stats.BaseCharisma;
            }
            stats.Charisma += l;
            stats.BaseCharisma += l;
        }
        #endregion

        #region Assign Base
        /// <summary>
        /// Overwrites the base with no Max* cap and rebuilds the base hit point pools at two whole
        /// points per point; for example, v = 10 gives 20 whole points. Constitution, HitPoints and
        /// MaxHitPoints are left for AssignConstitution and AssignHitPoints to recompute.
        /// </summary>
        public void SetConstitution(URpgStats stats, int v) {
            stats.BaseConstitution = v;

            v <<= URpgStats.HitPointShift;
            v <<= 1;
            stats.HitPointsBase = v;
            stats.MaxHitPointsBase = v;
        }
        public void SetArcane(URpgStats stats, int v) => stats.BaseArcane = v;
        public void SetStrength(URpgStats stats, int v) => stats.BaseStrength = v;
        public void SetDexterity(URpgStats stats, int v) => stats.BaseDexterity = v;

        /// <summary>
        /// Like SetConstitution, but it also writes MaxMana directly, while ManaBase and Mana stay
        /// untouched.
        /// </summary>
        public void SetChi(URpgStats stats, int v) {
            stats.BaseChi = v;

            v <<= URpgStats.ManaShift;
            v <<= 1;
            stats.MaxManaBase = v;
            stats.MaxMana = v;
        }
        public void SetCharisma(URpgStats stats, int v) => stats.BaseCharisma = v;
        #endregion

        #region Calls
        /// <summary>
        /// v is a bonus on top of the base pools. The current value is clamped to the maximum
        /// first.
        /// </summary>
        public virtual void AssignHitPoints(URpgStats stats, int v) {
            int v2 = v;
            stats.HitPoints = v2 + stats.HitPointsBase;
            stats.MaxHitPoints = v2 + stats.MaxHitPointsBase;
            if (stats.HitPoints > stats.MaxHitPoints)
                stats.HitPoints = stats.MaxHitPoints;
            // The arithmetic shift drops the fraction, so any value below one whole point,
            // including negative values, is treated as zero hit points.
            if (stats.HitPoints >> URpgStats.HitPointShift <= 0)
                stats.SetHitPoints(0);
        }
        /// <summary>
        /// Unlike AssignHitPoints, this has no floor at zero, so a negative bonus can leave mana
        /// below zero.
        /// </summary>
        public virtual void AssignMana(URpgStats stats, int v) {
            int v2 = v;
            stats.Mana = v2 + stats.ManaBase;
            stats.MaxMana = v2 + stats.MaxManaBase;
            if (stats.Mana > stats.MaxMana)
                stats.Mana = stats.MaxMana;
        }
        public virtual void AssignPower(URpgStats stats, int v) {
            int v2 = v;
            stats.Power = v2 + stats.PowerBase;
            stats.MaxPower = v2 + stats.MaxPowerBase;
            if (stats.Power > stats.MaxPower)
                stats.Power = stats.MaxPower;
        }
        
        /// <summary>
        /// Each attribute Assign* method rebuilds the current value as bonus plus base and floors
        /// it at 0. For example, a bonus of -15 on a base of 10 gives 0, not -5.
        /// </summary>
        public virtual void AssignConstitution(URpgStats stats, int v) {
            int v2 = v;
            stats.Constitution = v2 + stats.BaseConstitution;
            if (stats.Constitution <= 0)
                stats.Constitution = 0;
        }
        public virtual void AssignArcane(URpgStats stats, int v) {
            int v2 = v;
            stats.Arcane = v2 + stats.BaseArcane;
            if (stats.Arcane <= 0)
                stats.Arcane = 0;
        }
        public virtual void AssignStrength(URpgStats stats, int v) {
            int v2 = v;
            stats.Strength = v2 + stats.BaseStrength;
            if (stats.Strength <= 0)
                stats.Strength = 0;
        }
        public virtual void AssignDexterity(URpgStats stats, int v) {
            int v2 = v;
            stats.Dexterity = v2 + stats.BaseDexterity;
            if (stats.Dexterity <= 0)
                stats.Dexterity = 0;
        }
        public virtual void AssignChi(URpgStats stats, int v) {
            int v2 = v;
            stats.Chi = v2 + stats.BaseChi;
            if (stats.Chi <= 0)
                stats.Chi = 0;
        }
        public virtual void AssignCharisma(URpgStats stats, int v) {
            int v2 = v;
            stats.Charisma = v2 + stats.BaseCharisma;
            if (stats.Charisma <= 0)
                stats.Charisma = 0;
        }
        #endregion
        #region Calls
        /// <summary>
        /// Adds Constitution's share of hit points at two whole points per point; for example,
        /// Constitution 10 adds 20 &lt;&lt; HitPointShift to v.
        /// </summary>
        public virtual int ResolveHitPoints(URpgStats stats, int v) {
            int con = stats.Constitution;
            int v2 = v;
            con <<= 1;
            return v2 + (con << URpgStats.HitPointShift);
        }
        /// <summary>
        /// Adds Chi's share of mana the same way, using ManaShift.
        /// </summary>
        public virtual int ResolveMana(URpgStats stats, int v) {
            int chi = stats.Chi;
            int v2 = v;
            chi <<= 1;
            return v2 + (chi << URpgStats.ManaShift);
        }
        public virtual int ResolvePower(URpgStats stats, int v) { return v; }
        
        /// <summary>
        /// Rage adds and Lethargy subtracts two points per level, so both together cancel out. For
        /// example, Rage at level 10 adds 20.
        /// </summary>
        public virtual int ResolveConstitution(URpgStats stats, int v) {
            int v2 = v;
            if (stats.SpellFlags.HasBit(USpellFlags.Rage)) v2 += 2 * stats.Level;
            if (stats.SpellFlags.HasBit(USpellFlags.Lethargy)) v2 -= 2 * stats.Level;
            return v2;
        }
        public virtual int ResolveArcane(URpgStats stats, int v) { 
            return v;
        }
        public virtual int ResolveStrength(URpgStats stats, int v) { 
            int v2 = v;
            if (stats.SpellFlags.HasBit(USpellFlags.Rage)) v2 += 2 * stats.Level;
            if (stats.SpellFlags.HasBit(USpellFlags.Lethargy)) v2 -= 2 * stats.Level;
            return v2;
        }
        /// <summary>
        /// Dexterity moves by one and a half times the level, with integer division rounding the
        /// half down. For example, level 7 gives 7 + 3 = 10.
        /// </summary>
        public virtual int ResolveDexterity(URpgStats stats, int v) { 
            int v2 = v;
            if (stats.SpellFlags.HasBit(USpellFlags.Rage)) v2 += stats.Level + stats.Level / 2;
            if (stats.SpellFlags.HasBit(USpellFlags.Lethargy)) v2 -= stats.Level + stats.Level / 2;
            return v2;
        }
        public virtual int ResolveChi(URpgStats stats, int v) { 
            return v; 
        }
        public virtual int ResolveCharisma(URpgStats stats, int v) { 
            return v;
        }
        #endregion
        
        #region Calls
        public virtual UMagicId ResolveDamType(URpgStats stats, UMagicId v) => v;

        /// <summary>
        /// Only a range of 0..0 is replaced; any other range is returned unchanged. The default is
        /// 1..1, and a shield with StatFlag raises the maximum to 3. With no weapon, the range
        /// grows with level: level 9 gives max(1, 4) = 4 to max(1, 9) = 9, while level 1 keeps
        /// 1..1.
        /// </summary>
        public virtual ValueTuple<int, int> ResolveDam(URpgStats stats, int vMin, int vMax) {
            UItemMeta wMeta = stats.WeaponMeta;
            UItemMeta sMeta = stats.ShieldMeta;
            if (vMin == 0 && vMax == 0) {
                vMin = 1;
                vMax = 1;
                if (sMeta.Type == UItemType.Shield && sMeta.StatFlag) {
                    vMax = 3;
                }
                if (wMeta.Type == UItemType.Invalid) {
                    vMin = Math.Max(vMin, stats.Level >> 1);
                    vMax = Math.Max(vMax, stats.Level);
                }
            }
            return new ValueTuple<int, int>(vMin, vMax);
        }

        /// <summary>
        /// Returns 0 without a weapon or for a weapon that is neither one-handed nor two-handed.
        /// Ranged weapons scale from Dexterity, and the rest scale from Strength.
        /// </summary>
        public virtual int ResolveDamageMod(URpgStats stats) {
            UItemMeta wMeta = stats.WeaponMeta;
            if (wMeta.Type == UItemType.Invalid) {
                return 0;
            }
            if (wMeta.EquipType != UItemEquipType.OneHand && wMeta.EquipType != UItemEquipType.TwoHand) {
                return 0;
            }
            double baseValue = wMeta.IsRanged ? stats.Dexterity : stats.Strength;
            double levelCap = stats.Level >> 1;
            // This equals baseValue + 1; for example a strength of 30 gives 31. At level 0 or 1
            // levelCap is 0 and the division would give NaN (and an int cast of NaN garbage), so
            // those levels take baseValue + 1 directly.
            double x = levelCap > 0 ? (baseValue * levelCap + levelCap) / levelCap : baseValue + 1;
            double wClass;
            if (wMeta.Type != UItemType.Invalid) {
                wClass = wMeta.CurrentDamage / 10.0;
            }
            else {
                wClass = 0.05;
            }
            // The result is truncated toward zero. For example, Strength 30 with CurrentDamage 25
            // gives 31 * 2.5 = 77.5, which becomes 77.
            return (int) (x * wClass);
        }
        
        /// <summary>
        /// These hooks return their input unchanged; a subclass overrides the ones its race
        /// modifies.
        /// </summary>
        public virtual int ResolveBonusDamage(URpgStats stats, int v) => v;
        public virtual int ResolveBonusDamageMod(URpgStats stats, int v) => v;
        public virtual int ResolveGetHit(URpgStats stats, int v) => v;
        public virtual int ResolveBonusToHit(URpgStats stats, int v) => v;
        public virtual int ResolveArmorClass(URpgStats stats, int v) => v;
        public virtual int ResolveBonusArmorClass(URpgStats stats, int v) => v;
        public virtual int ResolvePenetratesTargetArmor(URpgStats stats, int v) => v;
        #endregion
        
        public virtual ValueTuple<int, int> ResolveMagicDam(URpgStats stats, UMagicId type, int vMin, int vMax) => new ValueTuple<int, int>(vMin, vMax);
        
        public virtual int ResolveSpellLevelAdd(URpgStats stats, int v) => v;
        /// <summary>
        /// Lethargy lowers every element's resistance by the level; for example, level 12 takes off
        /// 12. The type argument is ignored here.
        /// </summary>
        public virtual int ResolveElementalResistance(URpgStats stats, UMagicId type, int v) {
            int v2 = v;
            if (stats.SpellFlags.HasBit(USpellFlags.Lethargy)) v2 -= stats.Level;
            return v2;
        }
        public virtual int ResolveMaxElementalResistance(URpgStats stats, UMagicId type, int v) => v;
        /// <summary>
        /// These default hooks leave the spell vector and the flag vector unchanged.
        /// </summary>
        public virtual void ResolveSpells(URpgStats stats, UCompactVec v) { }
        public virtual int ResolveExtraGold(URpgStats stats, int v) => v;
        public virtual int ResolveLifeSteal(URpgStats stats, int v) => v;
        public virtual int ResolveManaSteal(URpgStats stats, int v) => v;
        public virtual int ResolvePowerSteal(URpgStats stats, int v) => v;
        public virtual int ResolveCrushingBlow(URpgStats stats, int v) => v;
        public virtual int ResolveDeadlyStrike(URpgStats stats, int v) => v;
        public virtual int ResolveOpenWounds(URpgStats stats, int v) => v;
        public virtual int ResolveCriticalDamage(URpgStats stats, int v) => v;
        public virtual bool ResolveInfraVision(URpgStats stats, bool v) => v;
        
        public virtual void ResolveFlags(URpgStats stats, UCompactGenericVec<UItemSpecialEffect> v) { }
        /// <summary>
        /// Blocking is on if it was already on, or if a shield with StatFlag is equipped, since
        /// &amp;&amp; binds tighter than ||.
        /// </summary>
        public virtual bool ResolveBlockFlag(URpgStats stats, bool v) {
            UItemMeta sMeta = stats.ShieldMeta;
            return v || sMeta.Type == UItemType.Shield && sMeta.StatFlag;
        }
        /// <summary>
        /// Keeps the light radius within 2..15; for example, 0 becomes 2 and 20 becomes 15.
        /// </summary>
        public virtual int ResolveLightRad(URpgStats stats, int v) {
            int v2 = v;
            if (v2 < 2) v2 = 2;
            if (v2 > 15) v2 = 15;
            return v2;
        }
    }
}
