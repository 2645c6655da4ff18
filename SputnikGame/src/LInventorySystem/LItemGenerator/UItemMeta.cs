/*
 * Holds the state of one generated item and derives everything shown or used in play from it.
 * Assign copies a database template into the fields, and the Current* properties then compute live
 * stats: each starts from a base value or zero and passes it by ref to UItemPowerHandler, which
 * folds in the item's powers. The Display* properties layer bonus percentages, flat modifiers and
 * socket contributions on top. GetItemName, GetItemDesc and PrintItemDetails turn the state into
 * colour-coded text. WriteToNbt and ReadFromNbt use matching keys, and cloning, hashing and
 * stack-tag serialization all go through that NBT form.
 */
using System;
using System.Linq;
using Sputnik.LBinary;
using Sputnik.LInterfaces;
using Sputnik.LMath;
using Sputnik.LNbt;
using Sputnik.LString;
using Sputnik.LUtils;
using SputnikGame.LInventorySystem.LItemGenerator.Enums;
using SputnikGame.LInventorySystem.LItemGenerator.Structs;
using SputnikGame.LInterfaces;
using SputnikGame.LMath;
using SputnikGame.LRpgCore;
using SputnikGame.LRpgCore.LCustom;
using SputnikGame.LRpgCore.LMagic;
using SputnikGame.LRpgCore.LSpells;

namespace SputnikGame.LInventorySystem.LItemGenerator
{
    /// <summary>
    /// One item instance, as opposed to the shared UItemData template it is built from. The NBT
    /// interface handles persistence, and the stack-tag interface lets an item stack carry, clone
    /// and serialize this object.
    /// </summary>
    public class UItemMeta : IUNbtSerializable, IItemStackTag
    {
        /// <summary>
        /// Free-form compound carried with the item. It is written and read under the "Tag" key,
        /// compared in Equals, and exposed directly through SetStackTagNbt and GetStackTagNbt.
        /// </summary>
        public NbtTagCompound Tag;

        public uint ItemId;
        /// <summary>
        /// UniqueId, Seed and CreateInfo are the first fields Equals compares, so two items that
        /// differ only in these are unequal.
        /// </summary>
        public uint UniqueId;
        public int Seed;
        public int CreateInfo;

        public UItemType Type;

        /// <summary>
        /// Decides whether GetItemName returns FullName or BaseName, and whether PrintItemDetails
        /// lists powers or prints the "Not Identified" lines.
        /// </summary>
        public bool Identified;

        public UItemQuality Quality;
        public UMagicId Material;

        /// <summary>
        /// Assign sets both names to the template name. GetItemName picks one of them based on
        /// Identified.
        /// </summary>
        public string BaseName;
        public string FullName;

        public UItemEquipType EquipType;
        public UItemClass Class;
        public UItemRealType RealType;

        /// <summary>
        /// For gold, BaseValue is the coin count used by GetItemName, GetItemDesc and GetGoldSize.
        /// FullValue is overwritten by CalcItemValue.
        /// </summary>
        public int BaseValue;
        public int FullValue;

        public UItemMiscId MiscId;

        /// <summary>
        /// Only stored, loaded and compared in this class.
        /// </summary>
        public bool StatFlag;

        public USpellId Spell;

        /// <summary>
        /// Raw byte vector of special effects. CurrentFlags derives a separate vector from these
        /// bytes, and Equals compares the bytes directly.
        /// </summary>
        public UCompactGenericVec<UItemSpecialEffect> BaseFlags;

        public int BaseMinDmg;
        public int BaseMaxDmg;
        public int BaseArmorClass;

        /// <summary>
        /// The durability pair is shown as a percentage in PrintItemDetails. It is changed by
        /// RandomizeDurability and RepairItem. A MaxDurability equal to DurabilityIndestructible
        /// prints "Indestructible" instead.
        /// </summary>
        public int Durability;
        public int MaxDurability;

        /// <summary>
        /// Only staffs get charges from Assign. RechargeItem trades MaxCharges for Charges.
        /// </summary>
        public int Charges;
        public int MaxCharges;

        /// <summary>
        /// Powers feed every UItemPowerHandler query and CalcItemValue. Sockets hold inserted
        /// entries whose damage, armour and value are added on top.
        /// </summary>
        public UItemPowers Powers;
        public UItemSockets Sockets;

        public int MinStr;   // Minimum strength required to use
        /// <summary>
        /// The remaining Min fields are checked by CheckRequirements and listed in the "Required:"
        /// line of PrintItemDetails when positive.
        /// </summary>
        public int MinChi;
        public int MinDex;
        public int MinArc;
        public int MinCha;
        public int MinCon;

        /// <summary>
        /// Builds a new instance by serializing this one to NBT and reading it back. Any field
        /// missing from WriteToNbt/ReadFromNbt would therefore be lost in clones.
        /// </summary>
        public UItemMeta Clone => UNbtUtils.FromNbt<UItemMeta>(UNbtUtils.ToNbt(this));
        
        public bool HasArmorType => Type == UItemType.Chest;

        /// <summary>
        /// The armour bands split BaseArmorClass into light [0, ArmorMediumStart), medium
        /// [ArmorMediumStart, ArmorMediumEnd] and heavy (&gt; ArmorMediumEnd). A negative base
        /// falls in none of them.
        /// </summary>
        public bool IsLightArmor => BaseArmorClass >= 0 &&
                                    BaseArmorClass < UGameConstants.ArmorMediumStart;

        public bool IsMediumArmor => BaseArmorClass >= UGameConstants.ArmorMediumStart &&
                                     BaseArmorClass <= UGameConstants.ArmorMediumEnd;

        public bool IsHeavyArmor => BaseArmorClass > UGameConstants.ArmorMediumEnd;

        public bool IsRanged => Type == UItemType.Bow;

        /// <summary>
        /// Takes one resolved damage value from CurrentDamage, applies the bonus percent with
        /// integer division, then adds the flat modifier. Example: damage 15, bonus 33, mod 2 gives
        /// 15 + 495/100 + 2 = 15 + 4 + 2 = 21. Socket contributions are not included here.
        /// </summary>
        public int Dam
        {
            get
            {
                var damage = CurrentDamage;

                return damage + damage * CurrentBonusDamage / 100 + CurrentBonusDamageMod;
            }
        }

        /// <summary>
        /// Sums the power-adjusted armour, the bonus armour from powers, and each socketed entry's
        /// own DisplayArmorClass.
        /// </summary>
        public int DisplayArmorClass => CurrentBonusArmorClass + CurrentArmorClass +
                                        Sockets.GetSockets().Sum(c => c.DisplayArmorClass);

        /// <summary>
        /// Any value that is neither heavy nor medium reports "Light", including a negative armour
        /// class.
        /// </summary>
        public string DisplayArmorType
        {
            get
            {
                if (IsHeavyArmor) return "Heavy";
                if (IsMediumArmor) return "Medium";
                return "Light";
            }
        }

        /// <summary>
        /// Applies the same formula as DisplayMaxDamage to the minimum. Power-adjusted min, plus
        /// bonus percent of it (truncated), plus flat mod, plus each socket's DisplayMinDamage.
        /// Example: min 10, bonus 25, mod 1, one socket adding 3 gives 10 + 2 + 1 + 3 = 16.
        /// </summary>
        public int DisplayMinDamage
        {
            get
            {
                var damage = CurrentMinDamage;
                damage += CurrentBonusDamage * damage / 100;
                damage += CurrentBonusDamageMod;

                damage += Sockets.GetSockets().Sum(c => c.DisplayMinDamage);

                return damage;
            }
        }

        public int DisplayMaxDamage
        {
            get
            {
                var damage = CurrentMaxDamage;
                damage += CurrentBonusDamage * damage / 100;
                damage += CurrentBonusDamageMod;

                damage += Sockets.GetSockets().Sum(c => c.DisplayMaxDamage);

                return damage;
            }
        }

        /// <summary>
        /// Starts from a vector built over the base flag bytes and lets the power handler add
        /// power-granted effects by ref. The result is a fresh vector per call, rather than the
        /// BaseFlags field itself.
        /// </summary>
        public UCompactGenericVec<UItemSpecialEffect> CurrentFlags
        {
            get
            {
                var sec = new UCompactGenericVec<UItemSpecialEffect>(BaseFlags.Raw);
                UItemPowerHandler.GetFlags(this, ref sec);
                return sec;
            }
        }

        /// <summary>
        /// Resolves a single damage figure from the power-adjusted min and max via
        /// UMathUtils.ResolveMinMax, then lets the handler adjust that figure. Every access
        /// re-queries the handler, since nothing is cached.
        /// </summary>
        public int CurrentDamage
        {
            get
            {
                var damage = UMathUtils.ResolveMinMax(CurrentMinDamage, CurrentMaxDamage);
                UItemPowerHandler.GetDamage(this, ref damage);
                return damage;
            }
        }

        /// <summary>
        /// Base-seeded accessor: the handler receives the stored base value and may raise or lower
        /// it. The purely additive stats below instead start at zero.
        /// </summary>
        public int CurrentMinDamage
        {
            get
            {
                var minDamage = BaseMinDmg;
                UItemPowerHandler.GetMinDamage(this, ref minDamage);
                return minDamage;
            }
        }

        public int CurrentMaxDamage
        {
            get
            {
                var maxDamage = BaseMaxDmg;
                UItemPowerHandler.GetMaxDamage(this, ref maxDamage);
                return maxDamage;
            }
        }

        public int CurrentArmorClass
        {
            get
            {
                var armorClass = BaseArmorClass;
                UItemPowerHandler.GetArmorClass(this, ref armorClass);
                return armorClass;
            }
        }

        /// <summary>
        /// Zero-seeded accessor: the handler receives 0 and the result is only what the item's
        /// powers contribute. The same pattern holds for every Current* property from here to
        /// CurrentExtraGold.
        /// </summary>
        public int CurrentBonusArmorClass
        {
            get
            {
                var bonusArmorClass = 0;
                UItemPowerHandler.GetBonusArmorClass(this, ref bonusArmorClass);
                return bonusArmorClass;
            }
        }

        public int CurrentEnemyArmorClassReduction
        {
            get
            {
                var enemyArmorClassReduction = 0;
                UItemPowerHandler.GetEnemyArmorClassReduction(this, ref enemyArmorClassReduction);
                return enemyArmorClassReduction;
            }
        }

        public int CurrentBonusDamage
        {
            get
            {
                var bonusDamage = 0;
                UItemPowerHandler.GetBonusDamage(this, ref bonusDamage);
                return bonusDamage;
            }
        }

        public int CurrentBonusChanceToHit
        {
            get
            {
                var bonusChanceToHit = 0;
                UItemPowerHandler.GetBonusChanceToHit(this, ref bonusChanceToHit);
                return bonusChanceToHit;
            }
        }

        public int CurrentBonusDamageMod
        {
            get
            {
                var bonusDamageMod = 0;
                UItemPowerHandler.GetBonusDamageMod(this, ref bonusDamageMod);
                return bonusDamageMod;
            }
        }

        public int CurrentStealLife
        {
            get
            {
                var stealLife = 0;
                UItemPowerHandler.GetStealLife(this, ref stealLife);
                return stealLife;
            }
        }

        public int CurrentStealMana
        {
            get
            {
                var stealMana = 0;
                UItemPowerHandler.GetStealMana(this, ref stealMana);
                return stealMana;
            }
        }

        public int CurrentStealPower
        {
            get
            {
                var stealPower = 0;
                UItemPowerHandler.GetStealPower(this, ref stealPower);
                return stealPower;
            }
        }

        public int CurrentCrushingBlow
        {
            get
            {
                var crushingBlow = 0;
                UItemPowerHandler.GetCrushingBlow(this, ref crushingBlow);
                return crushingBlow;
            }
        }

        public int CurrentDeadlyStrike
        {
            get
            {
                var deadlyStrike = 0;
                UItemPowerHandler.GetDeadlyStrike(this, ref deadlyStrike);
                return deadlyStrike;
            }
        }

        public int CurrentOpenWounds
        {
            get
            {
                var openWounds = 0;
                UItemPowerHandler.GetOpenWounds(this, ref openWounds);
                return openWounds;
            }
        }

        public int CurrentCriticalDamage
        {
            get
            {
                var criticalDamage = 0;
                UItemPowerHandler.GetCriticalDamage(this, ref criticalDamage);
                return criticalDamage;
            }
        }

        public int CurrentGetHit
        {
            get
            {
                var getHit = 0;
                UItemPowerHandler.GetGetHit(this, ref getHit);
                return getHit;
            }
        }

        public int CurrentSpellLevel
        {
            get
            {
                var spellLevel = 0;
                UItemPowerHandler.GetSpellLevel(this, ref spellLevel);
                return spellLevel;
            }
        }

        public int CurrentLightRadius
        {
            get
            {
                var lightRadius = 0;
                UItemPowerHandler.GetLightRadius(this, ref lightRadius);
                return lightRadius;
            }
        }

        public int CurrentIncreasedHitPoints
        {
            get
            {
                var hitPoints = 0;
                UItemPowerHandler.GetIncreasedHitPoints(this, ref hitPoints);
                return hitPoints;
            }
        }

        public int CurrentIncreasedMana
        {
            get
            {
                var mana = 0;
                UItemPowerHandler.GetIncreasedMana(this, ref mana);
                return mana;
            }
        }

        public int CurrentIncreasedPower
        {
            get
            {
                var power = 0;
                UItemPowerHandler.GetIncreasedPower(this, ref power);
                return power;
            }
        }

        public int CurrentAddedStrength
        {
            get
            {
                var strength = 0;
                UItemPowerHandler.GetAddedStrength(this, ref strength);
                return strength;
            }
        }

        public int CurrentAddedChi
        {
            get
            {
                var chi = 0;
                UItemPowerHandler.GetAddedChi(this, ref chi);
                return chi;
            }
        }

        public int CurrentAddedDexterity
        {
            get
            {
                var dexterity = 0;
                UItemPowerHandler.GetAddedDexterity(this, ref dexterity);
                return dexterity;
            }
        }

        public int CurrentAddedConstitution
        {
            get
            {
                var constitution = 0;
                UItemPowerHandler.GetAddedConstitution(this, ref constitution);
                return constitution;
            }
        }

        public int CurrentAddedCharisma
        {
            get
            {
                var charisma = 0;
                UItemPowerHandler.GetAddedCharisma(this, ref charisma);
                return charisma;
            }
        }

        public int CurrentAddedArcane
        {
            get
            {
                var arcane = 0;
                UItemPowerHandler.GetAddedArcane(this, ref arcane);
                return arcane;
            }
        }

        public int CurrentAddedAttributes
        {
            get
            {
                var attributes = 0;
                UItemPowerHandler.GetAddedAttributes(this, ref attributes);
                return attributes;
            }
        }

        public int CurrentAllElementalResistance
        {
            get
            {
                var elementalResistance = 0;
                UItemPowerHandler.GetAllElementalResistance(this, ref elementalResistance);
                return elementalResistance;
            }
        }

        public int CurrentMaxAllElementalResistance
        {
            get
            {
                var maxElementalResistance = 0;
                UItemPowerHandler.GetMaxAllElementalResistance(this, ref maxElementalResistance);
                return maxElementalResistance;
            }
        }

        public int CurrentExtraGold
        {
            get
            {
                var extraGold = 0;
                UItemPowerHandler.GetExtraGold(this, ref extraGold);
                return extraGold;
            }
        }

        /// <summary>
        /// A new instance is immediately usable for ReadFromNbt, because Init creates the Powers,
        /// Sockets and BaseFlags objects that reading fills in place.
        /// </summary>
        public UItemMeta()
        {
            Init();
        }
        
        /// <summary>
        /// Replaces Tag, Powers, Sockets and BaseFlags with new empty objects, marks Type and
        /// RealType Invalid, clears Identified and sets the default material. It leaves the numeric
        /// fields, names and ids untouched.
        /// </summary>
        public void Init()
        {
            Tag = new NbtTagCompound();

            Type = UItemType.Invalid;
            RealType = UItemRealType.Invalid;

            Identified = false;
            Powers = new UItemPowers();
            Sockets = new UItemSockets();
            BaseFlags = new UCompactGenericVec<UItemSpecialEffect>();

            Material = UGameConstants.DefaultItemMaterial;
        }

        /// <summary>
        /// With no argument the item becomes the gold template.
        /// </summary>
        public void Assign()
        {
            Assign(UGameConstants.GoldItemId);
        }

        public void Assign(uint id)
        {
            // The id is used directly as an index into UItemDatabase.Items.
            Assign(UItemDatabase.Items[id]);
        }

        /// <summary>
        /// Overwrites identity, names, base stats, durability, requirements and value from the
        /// template. It resets quality and material and clears powers and sockets. Identified,
        /// Seed, UniqueId, CreateInfo, StatFlag, BaseFlags and Tag are not touched.
        /// </summary>
        public void Assign(UItemData itemData)
        {
            ItemId = itemData.Id;
            Type = itemData.Type;
            RealType = itemData.RealType;
            
            BaseName = itemData.Name;
            FullName = itemData.Name;
            EquipType = itemData.EquipType;
            Class = itemData.Class;
            
            BaseMinDmg = itemData.MinDam;
            BaseMaxDmg = itemData.MaxDam;
            BaseArmorClass = itemData.MinAc;
            
            MiscId = itemData.MiscId;
            Spell = itemData.SpellId;

            // Only staves get charges here. For anything else Charges keeps whatever it held (0 on
            // a fresh instance), and MaxCharges mirrors it.
            if (itemData.MiscId == UItemMiscId.Staff)
                Charges = 40;

            MaxCharges = Charges;

            Durability = itemData.Durability;
            MaxDurability = itemData.Durability;

            MinStr = itemData.MinStr;
            MinChi = itemData.MinChi;
            MinDex = itemData.MinDex;
            MinCha = itemData.MinCha;
            MinArc = itemData.MinArc;
            MinCon = itemData.MinCon;
            
            BaseValue = itemData.Value;
            FullValue = itemData.Value;

            Quality = UItemQuality.Normal;
            Material = UGameConstants.DefaultItemMaterial;

            Powers.Clear();
            Sockets.Clear();
        }

        /// <summary>
        /// Per-element queries that pass the element id to the handler along with the zero-seeded
        /// accumulator.
        /// </summary>
        public int GetElementalResistance(UMagicId type)
        {
            var resistance = 0;
            UItemPowerHandler.GetElementalResistance(this, type, ref resistance);
            return resistance;
        }

        public int GetMaxElementalResistance(UMagicId type)
        {
            var resistance = 0;
            UItemPowerHandler.GetMaxElementalResistance(this, type, ref resistance);
            return resistance;
        }

        /// <summary>
        /// Both ends of the element's damage range start at 0 and are filled in one handler call.
        /// </summary>
        public (int Min, int Max) GetElementalDamage(UMagicId type)
        {
            var minDamage = 0;
            var maxDamage = 0;
            UItemPowerHandler.GetElementalDamage(this, type, ref minDamage, ref maxDamage);
            return (minDamage, maxDamage);
        }

        public int GetProp(UPropId type)
        {
            var prop = 0;
            UItemPowerHandler.GetProp(this, type, ref prop);
            return prop;
        }

        /// <summary>
        /// Leaves zero and indestructible durability alone. Otherwise it sets durability from
        /// MaxDurability alone: a roll of Int(Max/2) plus Max/4 plus 1, with both divisions done by
        /// right shifts that truncate. Example: MaxDurability 60 gives Int(30) + 15 + 1.
        /// </summary>
        public void RandomizeDurability()
        {
            if (Durability > 0 &&
                Durability != UGameConstants.DurabilityIndestructible)
            {
                Durability = (URng.Rng.Int(MaxDurability >> 1) + (MaxDurability >> 2) + 1);
            }
        }

        /// <summary>
        /// Derives FullValue from the powers' Mult and Add fields plus socket values, and stores
        /// and returns it.
        /// </summary>
        public int CalcItemValue()
        {
            var ip = Powers.GetPowers();

            var val = ip.Sum(c => c.Mult);

            // A positive multiplier total scales BaseValue. Example: Mult sum 2, BaseValue 100
            // gives 200.
            if (val > 0)
                val *= BaseValue;

            // A negative total divides instead. With BaseValue 100 and Mult sum -3 this gives 100
            // / -3 = -33. A total of 0 stays 0.
            if (val < 0)
                val = BaseValue / val;

            // Flat additions come next, and any result of zero or less is floored to 1. Example:
            // -33 plus Add sum 20 is -13, so 1. With 200 and Add sum 50 the result is 250.
            val = ip.Sum(c => c.Add) + val;

            if (val <= 0)
                val = 1;

            FullValue = val;

            // Socket values are added after the floor, so they can raise a floored value above 1.
            var sockets = Sockets.GetSockets();

            foreach (var socket in sockets)
                FullValue += socket.CalcItemValue();

            return FullValue;
        }

        /// <summary>
        /// Raises durability by a random amount that grows with lvl, but permanently shrinks
        /// MaxDurability on every pass. An item whose maximum reaches zero becomes Invalid.
        /// </summary>
        public void RepairItem(int lvl)
        {
            // An item already at full durability is left completely unchanged, including its
            // maximum.
            if (Durability == MaxDurability)
                return;

            if (MaxDurability <= 0)
            {
                Type = UItemType.Invalid;
                return;
            }

            var r = 0;

            // Runs at least once, so every repair that gets this far costs at least 1 maximum
            // durability.
            do
            {
                // Each pass adds lvl plus URng.Rng.Int(37, lvl) to the pending repair amount.
                r += lvl + URng.Rng.Int(37, lvl);

                // The loss per pass is MaxDurability / (lvl + 9), at least 1. Example: Max 100,
                // lvl 1 loses 10 (to 90). A second pass loses 9 (to 81), and so on until the
                // pending repair plus current durability reaches the shrunken maximum.
                var x = MaxDurability / (lvl + 9);

                if (x < 1)
                    x = 1;

                MaxDurability -= x;

                if (MaxDurability <= 0)
                {
                    Type = UItemType.Invalid;
                    return;
                }
            } while ((r + Durability) < MaxDurability);

            // The pending amount can overshoot, so it is clamped to the new maximum.
            Durability += r;

            if (Durability > MaxDurability)
                Durability = MaxDurability;
        }

        /// <summary>
        /// Adds r per pass while consuming one point of MaxCharges each pass, until charges reach
        /// the new maximum or the maximum hits zero. Example: Charges 10, Max 40, r 15 goes to Max
        /// 39/Charges 25, then Max 38/Charges 40, clamped to 38.
        /// </summary>
        public void RechargeItem(int r)
        {
            while (Charges != MaxCharges)
            {
                MaxCharges--;

                // When the maximum runs out the loop exits and leaves Charges as it was. A zero or
                // negative r keeps looping until this point.
                if (MaxCharges == 0)
                    break;

                Charges += r;

                if (Charges >= MaxCharges)
                {
                    if (Charges > MaxCharges)
                        Charges = MaxCharges;

                    return;
                }
            }
        }

        /// <summary>
        /// Draws a fresh seed from the shared URng.Rng.
        /// </summary>
        public void SetSeed()
        {
            Seed = URng.Rng.GetRndSeed();
        }

        public void SetSeed(int seed)
        {
            Seed = seed;
        }

        /// <summary>
        /// Buckets the coin count in BaseValue against descending thresholds. The first limit it
        /// meets or exceeds wins, and anything below GoldSmallLimit is Tiny.
        /// </summary>
        public XItemGoldSize GetGoldSize()
        {
            var gold = BaseValue;

            if (gold >= UGameConstants.GoldMaxLimit)
                return XItemGoldSize.Large;

            if (gold >= UGameConstants.GoldMediumLimit)
                return XItemGoldSize.Medium;

            if (gold >= UGameConstants.GoldSmallLimit)
                return XItemGoldSize.Small;

            return XItemGoldSize.Tiny;
        }

        /// <summary>
        /// Invalid items have an empty name. Gold is described by its count, for example "1 gold
        /// coin" or "250 gold coins". Other items show BaseName until identified, then FullName.
        /// </summary>
        public string GetItemName()
        {
            if (Type == UItemType.Invalid)
                return "";

            if (Type == UItemType.Gold)
            {
                var golds = BaseValue;

                return UStringUtils.Sprintf("%i gold %s", golds, GetGoldName(golds));
            }

            if (!Identified)
                return BaseName;

            return FullName;
        }

        /// <summary>
        /// Same gold shortcut as GetItemName, but the count goes through UMathUtils.FormatNumber.
        /// Other items get a name line (optional) followed by the detail lines from
        /// PrintItemDetails.
        /// </summary>
        public string GetItemDesc(bool includeName = true)
        {
            if (Type == UItemType.Invalid)
                return "";

            if (Type == UItemType.Gold)
            {
                var gold = BaseValue;

                return UStringUtils.Sprintf(
                    "%s gold %s",
                    UMathUtils.FormatNumber(gold), GetGoldName(gold)
                );
            }

            // The builder is disposed when the method exits, after ToString has produced the
            // returned text.
            using var ussb = new UStringBuilder();

            if (Identified)
            {
                if (includeName)
                    ussb.AppendLine(FullName);

                PrintItemDetails(ussb, this, true);
            }
            else
            {
                if (includeName)
                    ussb.AppendLine(BaseName);

                PrintItemDetails(ussb, this, false);
            }

            return ussb.ToString();
        }

        /// <summary>
        /// Every one of the six stats must be at least its minimum. The first stat that falls short
        /// returns false, and requirements of zero always pass.
        /// </summary>
        public bool CheckRequirements(URpgStats stats)
        {
            if (stats.Constitution < MinCon)
                return false;

            if (stats.Strength < MinStr)
                return false;

            if (stats.Dexterity < MinDex)
                return false;

            if (stats.Chi < MinChi)
                return false;

            if (stats.Arcane < MinArc)
                return false;

            if (stats.Charisma < MinCha)
                return false;

            return true;
        }

        /// <summary>
        /// Only exactly 1 is singular, so 0 and negative counts read "coins".
        /// </summary>
        public static string GetGoldName(int nGold)
        {
            if (nGold == 1)
                return "coin";

            return "coins";
        }

        /// <summary>
        /// The item passed is the one that owns the power, which for socket powers is the socketed
        /// entry rather than this item.
        /// </summary>
        public void PrintItemPower(UStringBuilder sb, UItemPower power, UItemMeta x)
        {
            UItemPowerHandler.PrintItemPower(sb, power, x);
        }

        /// <summary>
        /// Adds usage hints for readable items. Only the two scroll kinds and books produce output.
        /// </summary>
        public void PrintItemMisc(UStringBuilder sb, UItemMeta x)
        {
            if (x.MiscId == UItemMiscId.Scroll || x.MiscId == UItemMiscId.ScrollTarget)
            {
                if (x.MiscId == UItemMiscId.Scroll)
                {
                    sb.AppendLine("&aControl + Left Click To Read");
                }
                else if (x.MiscId == UItemMiscId.ScrollTarget)
                {
                    sb.AppendLine("&aControl + Left Click To Read, Then");
                    sb.AppendLine("&aLeft-Click To Target");
                }
            }

            if (x.MiscId == UItemMiscId.Book)
                sb.AppendLine("&aControl + Left Click To Read");
        }

        /// <summary>
        /// Writes the colour-coded detail block. The strings use "&amp;" plus one character as
        /// colour codes, which are kept inline in the output.
        /// </summary>
        public void PrintItemDetails(UStringBuilder sb, UItemMeta x, bool identified)
        {
            const string sWhite = "&f";
            const string sGreen = "&a";
            const string sBlue = "&b";
            const string sRed = "&c";
            const string sGold = "&6";
            const string sPurple = "&3";

            // Quality None matches no case, so no "Type:" line is written for it.
            switch (x.Quality)
            {
                case UItemQuality.Normal:
                    sb.AppendLine(sGreen + "Type: " + sWhite + "Normal Item");
                    break;

                case UItemQuality.Magic:
                    sb.AppendLine(sGreen + "Type: " + sBlue + "Magic Item");
                    break;

                case UItemQuality.Unique:
                    sb.AppendLine(sGreen + "Type: " + sPurple + "Unique Item");
                    break;

                case UItemQuality.Rare:
                    sb.AppendLine(sGreen + "Type: " + sGold + "Rare Item");
                    break;

                case UItemQuality.Legendary:
                    sb.AppendLine(sGreen + "Type: " + sGold + "*** " + sBlue + "Legendary Item " + sGold + "***");
                    break;
            }

            sb.AppendLine("&aMaterial: " + sGold + UMagicDatabase.GetMagicName(x.Material));

            if (Sockets.MaxSockets > 0)
                sb.AppendLine(string.Format("{0}Sockets {1}{2}/{3}", sGreen, sGold, Sockets.Count, Sockets.MaxSockets));

            if (x.Class == UItemClass.Weapon)
            {
                if (x.MaxDurability == UGameConstants.DurabilityIndestructible)
                {
                    sb.AppendLine(string.Format(
                        "{0}Damage: {1}{2}-{3}  {4}Indestructible",
                        sGreen, sGold, (x.DisplayMinDamage), (x.DisplayMaxDamage), sGreen
                    ));
                }
                else
                {
                    // Durability is shown as a percentage with two decimals and turns red below 50
                    // percent. The raw current/max pair follows it in parentheses.
                    var durability = UMathUtils.Percent(x.Durability, x.MaxDurability);
                    var color = durability < 50 ? sRed : sGold;

                    sb.AppendLine(string.Format(
                        "{0}Damage: {1}{2}-{3}  {4}Durability:  {5}{6:N2}%{7} ({8}{9}/{10}{11})",
                        sGreen, sGold,
                        (x.DisplayMinDamage), (x.DisplayMaxDamage), sGreen, color,
                        durability, sGreen, sGold, x.Durability, x.MaxDurability,
                        sGreen
                    ));
                }

                if (x.MiscId == UItemMiscId.Staff)
                {
                    if (x.MaxCharges > 0)
                    {
                        sb.AppendLine(string.Format(
                            "{0}Charges: {1}{2}/{3}",
                            sGreen,
                            sGold,
                            x.Charges, x.MaxCharges
                        ));
                    }
                }

                // Unidentified weapons and armour of any quality other than None get the warning.
                // Rings, amulets and diadems get it below regardless of quality.
                if (!identified && x.Quality != UItemQuality.None)
                    sb.AppendLine("&cNot Identified");
            }

            if (x.Class == UItemClass.Armor)
            {
                if (x.MaxDurability == UGameConstants.DurabilityIndestructible)
                {
                    sb.AppendLine(string.Format(
                        "{0}Armor: {1}{2}  {3}Indestructible",
                        sGreen, sGold, x.DisplayArmorClass, sGreen
                    ));
                }
                else
                {
                    var durability = UMathUtils.Percent(x.Durability, x.MaxDurability);
                    var color = durability < 50 ? sRed : sGold;

                    sb.AppendLine(string.Format(
                        "{0}Armor: {1}{2}  {3}Durability: {4}{5:N2}%{6} ({7}{8}/{9}{10})",
                        sGreen, sGold,
                        (x.DisplayArmorClass), sGreen,
                        color, durability, sGreen, sGold, x.Durability,
                        x.MaxDurability, sGreen
                    ));
                }

                if (!identified && x.Quality != UItemQuality.None)
                    sb.AppendLine("&cNot Identified");
            }

            if (!identified && (x.Type == UItemType.Ring || x.Type == UItemType.Amulet || x.Type == UItemType.Diadem))
            {
                sb.AppendLine("&cNot Identified");
            }

            // Powers are only revealed once identified. The item's own powers come first, then
            // each socket power printed against its parent entry.
            if (identified)
            {
                foreach (var power in x.Powers.GetPowers())
                    PrintItemPower(sb, power, x);

                foreach (var (power, parent) in x.Powers.GetSocketPowers(x))
                    PrintItemPower(sb, power, parent);
            }

            PrintItemMisc(sb, x);

            // The "Required:" line appears only when the minimums sum above zero. It lists each
            // positive stat in the order Con, Arc, Str, Dex, Chi, Cha and ends with a line break.
            if (x.MinChi + x.MinDex + x.MinStr + x.MinCha + x.MinArc + x.MinCon > 0)
            {
                sb.Append("&aRequired:");

                if (x.MinCon > 0)
                    sb.Append(string.Format(" {0}{1} {2}Con", sGold, x.MinCon, sGreen));

                if (x.MinArc > 0)
                    sb.Append(string.Format(" {0}{1} {2}Arc", sGold, x.MinArc, sGreen));

                if (x.MinStr > 0)
                    sb.Append(string.Format(" {0}{1} {2}Str", sGold, x.MinStr, sGreen));

                if (x.MinDex > 0)
                    sb.Append(string.Format(" {0}{1} {2}Dex", sGold, x.MinDex, sGreen));

                if (x.MinChi > 0)
                    sb.Append(string.Format(" {0}{1} {2}Chi", sGold, x.MinChi, sGreen));

                if (x.MinCha > 0)
                    sb.Append(string.Format(" {0}{1} {2}Cha", sGold, x.MinCha, sGreen));

                sb.AppendLine();
            }
        }

        /// <summary>
        /// Keys here must match ReadFromNbt exactly, since Clone, GetHashCode and stack-tag data
        /// all depend on this round trip. Wrapped ids are stored through their Value, and Quality
        /// is stored as a plain int cast.
        /// </summary>
        public void WriteToNbt(NbtTagCompound nbt)
        {
            nbt.SetCompoundTag("Tag", Tag);

            nbt.SetUInt("UniqueId", UniqueId);
            nbt.SetUInt("ItemId", ItemId);
            nbt.SetInt("Seed", Seed);
            nbt.SetInt("CreateInfo", CreateInfo);
            nbt.SetInt("Type", Type.Value);
            nbt.SetInt("Quality", (int)Quality);
            nbt.SetInt("Material", Material.Value);
            nbt.SetInt("EquipType", EquipType.Value);
            nbt.SetInt("Class", Class.Value);
            nbt.SetInt("RealType", RealType.Value);
            nbt.SetByteArray("BaseFlags", BaseFlags.Raw);

            nbt.SetInt("MiscId", MiscId.Value);
            nbt.SetInt("Spell", Spell.Value);

            nbt.SetBoolean("Identified", Identified);

            nbt.SetString("BaseName", BaseName);
            nbt.SetString("FullName", FullName);

            nbt.SetInt("BaseValue", BaseValue);
            nbt.SetInt("FullValue", FullValue);

            nbt.SetInt("BaseMinDmg", BaseMinDmg);
            nbt.SetInt("BaseMaxDmg", BaseMaxDmg);

            nbt.SetInt("BaseArmorClass", BaseArmorClass);

            nbt.SetInt("Charges", Charges);
            nbt.SetInt("MaxCharges", MaxCharges);

            nbt.SetInt("Durability", Durability);
            nbt.SetInt("MaxDurability", MaxDurability);

            nbt.SetInt("MinStr", MinStr);
            nbt.SetInt("MinChi", MinChi);
            nbt.SetInt("MinDex", MinDex);
            nbt.SetInt("MinArc", MinArc);
            nbt.SetInt("MinCha", MinCha);
            nbt.SetInt("MinCon", MinCon);

            nbt.SetBoolean("StatFlag", StatFlag);

            nbt.SetCompoundTag("Powers", UNbtUtils.ToNbt(Powers));
            nbt.SetCompoundTag("Sockets", UNbtUtils.ToNbt(Sockets));
        }

        /// <summary>
        /// Reads the keys written by WriteToNbt. Powers, Sockets, BaseFlags and RealType are filled
        /// in place, so those objects must already exist, as they do after the constructor's Init.
        /// </summary>
        public void ReadFromNbt(NbtTagCompound nbt)
        {
            Tag = nbt.GetCompoundTag("Tag");

            UniqueId = nbt.GetUInt("UniqueId");
            ItemId = nbt.GetUInt("ItemId");
            Seed = nbt.GetInt("Seed");
            CreateInfo = nbt.GetInt("CreateInfo");
            Type = (UItemType)nbt.GetInt("Type");
            Quality = (UItemQuality)nbt.GetInt("Quality");
            Material = (UMagicId)nbt.GetInt("Material");

            EquipType = (UItemEquipType)nbt.GetInt("EquipType");
            Class = (UItemClass)nbt.GetInt("Class");

            RealType.Value = nbt.GetInt("RealType");

            BaseFlags.Set(nbt.GetByteArray("BaseFlags"));

            MiscId = (UItemMiscId)nbt.GetInt("MiscId");
            Spell = (USpellId)nbt.GetInt("Spell");

            Identified = nbt.GetBoolean("Identified");

            BaseName = nbt.GetString("BaseName");
            FullName = nbt.GetString("FullName");

            BaseValue = nbt.GetInt("BaseValue");
            FullValue = nbt.GetInt("FullValue");

            BaseMinDmg = nbt.GetInt("BaseMinDmg");
            BaseMaxDmg = nbt.GetInt("BaseMaxDmg");

            BaseArmorClass = nbt.GetInt("BaseArmorClass");

            Charges = nbt.GetInt("Charges");
            MaxCharges = nbt.GetInt("MaxCharges");

            Durability = nbt.GetInt("Durability");
            MaxDurability = nbt.GetInt("MaxDurability");

            MinStr = nbt.GetInt("MinStr");
            MinChi = nbt.GetInt("MinChi");
            MinDex = nbt.GetInt("MinDex");
            MinArc = nbt.GetInt("MinArc");
            MinCha = nbt.GetInt("MinCha");
            MinCon = nbt.GetInt("MinCon");

            StatFlag = nbt.GetBoolean("StatFlag");

            Powers.ReadFromNbt(nbt.GetCompoundTag("Powers"));
            Sockets.ReadFromNbt(nbt.GetCompoundTag("Sockets"));
        }

        /// <summary>
        /// Field-by-field comparison, with the cheap scalar checks first. Counts come before
        /// element comparison, so the element loops below walk lists of equal declared length.
        /// </summary>
        public bool Equals(UItemMeta other)
        {
            if (other == null)
                return false;

            if (ReferenceEquals(this, other))
                return true;

            if (Seed != other.Seed ||
                CreateInfo != other.CreateInfo ||
                UniqueId != other.UniqueId)
            {
                return false;
            }

            if (ItemId != other.ItemId ||
                Type != other.Type ||
                Class != other.Class ||
                MiscId != other.MiscId)
            {
                return false;
            }

            if (Quality != other.Quality ||
                Material != other.Material)
            {
                return false;
            }

            if (EquipType != other.EquipType ||
                RealType != other.RealType)
            {
                return false;
            }

            if (StatFlag != other.StatFlag ||
                Spell != other.Spell)
            {
                return false;
            }

            if (BaseValue != other.BaseValue || FullValue != other.FullValue)
                return false;

            if (Identified != other.Identified ||
                BaseMinDmg != other.BaseMinDmg ||
                BaseMaxDmg != other.BaseMaxDmg)
            {
                return false;
            }

            if (BaseArmorClass != other.BaseArmorClass ||
                Durability != other.Durability ||
                MaxDurability != other.MaxDurability)
            {
                return false;
            }

            if (Charges != other.Charges)
                return false;

            if (MaxCharges != other.MaxCharges)
                return false;

            if (MinStr != other.MinStr ||
                MinChi != other.MinChi ||
                MinDex != other.MinDex)
            {
                return false;
            }

            if (MinArc != other.MinArc ||
                MinCha != other.MinCha ||
                MinCon != other.MinCon)
            {
                return false;
            }

            if (Sockets.MaxSockets != other.Sockets.MaxSockets ||
                Sockets.Count != other.Sockets.Count)
            {
                return false;
            }

            if (Powers.Count != other.Powers.Count)
                return false;

            if (BaseName != other.BaseName || FullName != other.FullName)
                return false;

            // The flag sets must match byte for byte.
            if (UBinaryUtils.Compare(BaseFlags.Raw, other.BaseFlags.Raw) != 0)
                return false;

            if (Powers.Count > 0)
            {
                var lPowers1 = Powers.GetPowers();
                var lPowers2 = other.Powers.GetPowers();

                for (var i = 0; i < lPowers1.Length && i < lPowers2.Length; i++)
                {
                    var item1 = lPowers1[i];
                    var item2 = lPowers2[i];
                    if (!item1.Equals(item2))
                    {
                        return false;
                    }
                }
            }

            if (Sockets.Count > 0)
            {
                var lSockets1 = Sockets.GetSockets();
                var lSockets2 = other.Sockets.GetSockets();

                for (var i = 0; i < lSockets1.Length && i < lSockets2.Length; i++)
                {
                    var item1 = lSockets1[i];
                    var item2 = lSockets2[i];
                    if (!item1.Equals(item2))
                    {
                        return false;
                    }
                }
            }

            // The attached Tag compound must also compare equal, so two otherwise identical items
            // with different stack tags are unequal.
            if (!Tag.Equals(other.Tag))
                return false;

            return true;
        }

        /// <summary>
        /// Null and type checks come first, then the strongly typed comparison.
        /// </summary>
        public override bool Equals(object obj)
        {
            if (obj == null)
                return false;

            if (ReferenceEquals(this, obj))
                return true;

            var instance = obj as UItemMeta;
            if (instance == null)
                return false;

            return Equals(instance);
        }

        /// <summary>
        /// The hash is a CRC32 of the compressed NBT form, so each call performs a full
        /// serialization and compression.
        /// </summary>
        public override int GetHashCode()
        {
            return UBinaryUtils.Crc32(UNbtUtils.Compress(UNbtUtils.ToNbt(this)));
        }

        public static bool operator ==(UItemMeta left, UItemMeta right)
        {
            // The static object.Equals returns true for the same reference or two nulls and false
            // when only one side is null. Otherwise it calls the overridden Equals(object).
            return Equals(left, right);
        }

        public static bool operator !=(UItemMeta left, UItemMeta right)
        {
            return !Equals(left, right);
        }

        public IItemStackTag CloneStackTag()
        {
            // Returns a new instance built through the NBT round trip in Clone.
            return Clone;
        }

        /// <summary>
        /// Replaces the Tag reference with the given compound.
        /// </summary>
        public void SetStackTagNbt(NbtTagCompound tag)
        {
            Tag = tag;
        }

        public NbtTagCompound GetStackTagNbt()
        {
            return Tag;
        }

        /// <summary>
        /// Fixed name reported for this tag type alongside the data from GetTagSerializeData.
        /// </summary>
        public string GetTagSerializeName()
        {
            return "XItemMeta";
        }

        public byte[] GetTagSerializeData()
        {
            // Serializes the whole item to NBT and compresses it. UnserializeTagData reverses both
            // steps.
            return UNbtUtils.Compress(UNbtUtils.ToNbt(this));
        }

        public void UnserializeTagData(byte[] data)
        {
            // Decompresses and loads into this existing instance, overwriting every field that
            // ReadFromNbt reads.
            ReadFromNbt(UNbtUtils.Decompress(data));
        }
    }
}
