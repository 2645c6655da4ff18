/*
 * Describes a unique item: its own hashed Id, the BaseId of the item it builds on, a level
 * requirement, a value, a random-pick weight and a list of powers.
 */
using Sputnik.LGenerics;
using Sputnik.LInterfaces;
using Sputnik.LUtils;
using SputnikGame.LMath;

namespace SputnikGame.LInventorySystem.LItemGenerator.Structs
{
    public struct UUniqueItemData : IUWeighted
    {
        public uint BaseId;
        
        /// <summary>
        /// Hash of the string id passed to the constructor, whereas BaseId is stored exactly as
        /// given.
        /// </summary>
        public uint Id;
        
        public string Name;
        public int MinLvl;
        public int Value;
        public UUniqueItemPowerData[] Powers;
        #region IUWeighted Members
        public double WeightedValue { get; set; }
        #endregion 
        /// <summary>
        /// Counts every entry in Powers, including repeated effect types.
        /// </summary>
        public int NumPower => Powers.Length;
        /// <summary>
        /// Keeps only the first power listed for each effect type, so two powers with the same type
        /// count once here but twice in NumPower.
        /// </summary>
        public UUniqueItemPowerData[] UniquePowers 
        {
            get
            {
                USafeDictionary<UItemEffectType,UUniqueItemPowerData> map = new USafeDictionary<UItemEffectType, UUniqueItemPowerData>();
                foreach (UUniqueItemPowerData active in Powers)
                {
                    if (!map.ContainsKey(active.Power))
                    {    
                        map.Add(active.Power, active);
                    }  
                }
                return map.Values;
            }
        }
        public UUniqueItemData(string id, uint baseId, string name, double weight, int minLvl, int value, params UUniqueItemPowerData[] powers)
        {
            Id = UStringUtils.Hash32Xx(id);
            Name = name;
            BaseId = baseId;
            WeightedValue = weight;
            MinLvl = minLvl;
            Value = value;
            Powers = powers;
        }
    }
}
