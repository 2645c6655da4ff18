/*
 * Describes one randomly weighted item power definition: its type, effect, values, level range,
 * affix type, value bounds and whether it stacks. Id is a hash of the string id, and the weight
 * argument becomes WeightedValue. Goe, OnlyGood and MultVal are stored as given. Unlike the struct
 * records nearby, this is a class, so copies share one instance.
 */
using Sputnik.LInterfaces;
using Sputnik.LUtils;
using SputnikGame.LMath;
using SputnikGame.LInventorySystem.LItemGenerator.Enums;

namespace SputnikGame.LInventorySystem.LItemGenerator
{
    public class UItemPowerData : IUWeighted
    {
        public uint Id;
        public UItemPowerType BaseType;
        public string Name;
        public UItemEffectType Power;
        public UItemPowerValue Values;
        public int MinLvl;
        public int MaxLvl;
        public UItemAffixType Type;
        public int Goe;
        public int OnlyGood;
        public int MinVal;
        public int MaxVal;
        public int MultVal;
        public bool Stackable;
        #region IUWeighted Members
        public double WeightedValue { get; set; }
        #endregion
        public UItemPowerData(string id, string name, UItemPowerType baseType, UItemEffectType power,
                    UItemPowerValue values, int minLvl, int maxLvl, UItemAffixType type, int goe, double weight, int onlyGood,
                    int minVal, int maxVal, int multVal, bool stackable)
        {
            Id = UStringUtils.Hash32Xx(id);
            Name = name;
            BaseType = baseType;
            Power = power;
            Values = values;
            MinLvl = minLvl;
            MaxLvl = maxLvl;
            Type = type;
            Goe = goe;
            WeightedValue = weight;
            OnlyGood = onlyGood;
            MinVal = minVal;
            MaxVal = maxVal;
            MultVal = multVal;
            Stackable = stackable;
        }
    }
}
