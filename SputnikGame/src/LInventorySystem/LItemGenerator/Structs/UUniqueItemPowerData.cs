/*
 * Pairs one effect type with its values, which come from a default UItemPowerValue, from a list of
 * integers, or from a prepared value.
 */
using SputnikGame.LMath;
using SputnikGame.LInventorySystem.LItemGenerator.Enums;

namespace SputnikGame.LInventorySystem.LItemGenerator.Structs
{
    public struct UUniqueItemPowerData
    {
        public UItemEffectType Power;
        public UItemPowerValue Values;
        public UUniqueItemPowerData(UItemEffectType power)
        {
            Power = power;
            Values = new  UItemPowerValue();
        }
        public UUniqueItemPowerData(UItemEffectType power, params int[] values)
        {
            Power = power;
            Values = new UItemPowerValue(values);
        }
        public UUniqueItemPowerData(UItemEffectType power, UItemPowerValue values)
        {
            Power = power;
            Values = values;
        }
    }
}
