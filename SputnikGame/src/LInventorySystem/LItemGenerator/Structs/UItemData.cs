using Sputnik.LBinary;
using Sputnik.LInterfaces;
using SputnikGame.LInventorySystem.LItemGenerator.Enums;
using Sputnik.LUtils;
using SputnikGame.LMath;
using SputnikGame.LRpgCore.LSpells;

namespace SputnikGame.LInventorySystem.LItemGenerator.Structs
{
    /// <summary>
    /// Definition of a base item type. A weight of zero or less means it never drops.
    /// </summary>
    public struct UItemData : IUWeighted
    {
        /// <summary>
        /// this item id;
        /// </summary>
        public uint Id;
        /// <summary>
        /// class for usage;
        /// </summary>
        public UItemClass Class;
        /// <summary>
        /// use this item, how != how animation we should use
        /// </summary>
        public UItemEquipType EquipType;
        /// <summary>
        /// how do we display this item, example potion, sword, etc.
        /// </summary>
        public UItemRealType RealType;
        /// <summary>
        /// generic type of inventory for this item
        /// </summary>
        public UItemType Type;
        /// <summary>
        /// Name of this item
        /// </summary>
        public string Name;
        /// <summary>
        /// Minimum player lvl to equip
        /// </summary>
        public int MinMLvl;
        /// <summary>
        /// this items durability, 0 for infinite usage
        /// </summary>
        public int Durability;
        /// <summary>
        /// base minimum damage for this item
        /// </summary>
        public int MinDam;
        /// <summary>
        /// base maximum damage for this item
        /// </summary>
        public int MaxDam;
        /// <summary>
        /// base minimum armor for this item
        /// </summary>
        public int MinAc;
        /// <summary>
        /// base maximum armor for this item
        /// </summary>
        public int MaxAc;
        /// <summary>
        /// minimum strength required for this item
        /// </summary>
        public int MinStr;
        /// <summary>
        /// minimum chi required for this item
        /// </summary>
        public int MinChi;
        /// <summary>
        /// minimum dex required for this item
        /// </summary>
        public int MinDex;
        /// <summary>
        /// minimum cha required for this item
        /// </summary>
        public int MinCha;
        /// <summary>
        /// minimum arc required for this item
        /// </summary>
        public int MinArc;
        /// <summary>
        /// minimum con required for this item
        /// </summary>
        public int MinCon;
        /// <summary>
        /// flags for base item;
        /// </summary>
        public UCompactGenericVec<UItemSpecialEffect> Flags;
        /// <summary>
        /// misc id, used for ui depends on <see cref="RealType"/>
        /// </summary>
        public UItemMiscId MiscId;
        /// <summary>
        /// spell id used for ui depends on <see cref="RealType"/>
        /// </summary>
        public USpellId SpellId;
        /// <summary>
        /// is this item usable, only true if <see cref="RealType"/> is one of this;
        /// <para>
        /// - <seealso cref="UItemRealType.ConsumableMisc"/>
        /// - <seealso cref="UItemRealType.ConsumableRecipe"/>
        /// - <seealso cref="UItemRealType.ConsumableSpell"/>
        /// </para>
        /// </summary>
        public bool Usable;
        /// <summary>
        /// min value for this item
        /// </summary>
        public int Value;
        /// <summary>
        /// max value for this item
        /// </summary>
        public int MaxValue;

        #region IUWeighted Members
        /// <summary>
        /// weighted value for random generation
        /// </summary>
        public double WeightedValue { get; set; }
        /// <summary>
        /// Can this item drop
        /// </summary>
        public bool CanDrop => WeightedValue > 0;
        #endregion 
        public UItemData(string id, double weight, UItemClass cls, UItemEquipType equipType, UItemRealType realType, UItemType type, 
                          string name, int minMLvl, int durability, int minDam, int maxDam, int minAc, int maxAc, int minStr, int minArc, int minDex, int minCha, int minChi, int minCon, UItemSpecialEffect[] flags, UItemMiscId miscId, USpellId spellId, bool usable, int value, int maxValue)
        {
            // The string id is hashed to 32 bits, and this is the value stored as Id.
            Id = UStringUtils.Hash32Xx(id);
            WeightedValue = weight;
            Class = cls;
            EquipType = equipType;
            RealType = realType;
            Type = type;
            Name = name;
            MinMLvl = minMLvl;
            Durability = durability;
            MinDam = minDam;
            MaxDam = maxDam;
            MinAc = minAc;
            MaxAc = maxAc;
            // The constructor takes minArc, minDex, minCha and minChi in a different order from
            // the field list. Callers must follow the parameter order.
            MinStr = minStr;
            MinChi = minChi;
            MinDex = minDex;
            MinCha = minCha;
            MinArc = minArc;
            MinCon = minCon;
            MiscId = miscId;
            SpellId = spellId;
            Usable = usable;
            Value = value;
            MaxValue = maxValue;
            // Flags is filled from the array with one bit per special effect, so a flag listed
            // twice is the same as listing it once.
            Flags = new UCompactGenericVec<UItemSpecialEffect>();
            // flags must not be null, or the loop throws.
            foreach (var f in flags)
            {
                Flags.SetBit(f, true);
            }
        }
    }
}
