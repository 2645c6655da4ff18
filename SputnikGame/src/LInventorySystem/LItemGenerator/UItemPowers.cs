/*
 * Holds an item's powers as an ordered list that may contain several entries with the same effect
 * type, plus the separately stored prefix and suffix effect types. The methods look powers up,
 * replace them or remove them by index or by effect type. Comparisons by power look only at the
 * effect type, not at values. NBT save and load round-trips both effect types and the list.
 */
using System;
using Sputnik.LGenerics;
using Sputnik.LInterfaces;
using System.Linq;
using Sputnik.LNbt;
using Sputnik.LUtils;
using SputnikGame.LInventorySystem.LItemGenerator.Enums;

namespace SputnikGame.LInventorySystem.LItemGenerator
{
    public class UItemPowers : IUNbtSerializable
    {
        private readonly USafeList<UItemPower> _powers;
        public UItemEffectType PrefixPower;
        public UItemEffectType SuffixPower;
        public int Count => _powers.Count;
        /// <summary>
        /// Counts by each power's BaseType, independently of the PrefixPower and SuffixPower
        /// fields.
        /// </summary>
        public int PrefixCount => _powers.Content.Count(c => c.BaseType == UItemPowerType.Prefix);
        public int SuffixCount => _powers.Content.Count(c => c.BaseType == UItemPowerType.Suffix);
        public UItemPowers()
        {
            _powers = new USafeList<UItemPower>();
            PrefixPower = UItemEffectType.Invalid;
            SuffixPower = UItemEffectType.Invalid;
        }
        /// <summary>
        /// Leaves PrefixPower and SuffixPower as they are.
        /// </summary>
        public void Clear()
        {
            _powers.Clear();
        }
        public bool HasPower(UItemPower power)
        {
            return _powers.Any(c => c.Power == power.Power);
        }
        public bool HasPower(UItemEffectType power)
        {
            return _powers.Any(c => c.Power == power);
        }
        /// <summary>
        /// Appends without checking for duplicates, unlike SetPower(UItemPower).
        /// </summary>
        public void AddPower(UItemPower power)
        {
            _powers.Add(power);
        }
        public UItemPower GetFirstPower(UItemEffectType power)
        {
            return _powers.Content.FirstOrDefault(c => c.Power == power);
        }
        public UItemPower[] GetPowers(UItemEffectType power)
        {
            return _powers.Content.Where(c => c.Power == power).ToArray();
        }
        public UItemPower[] GetPowers()
        {
            return _powers.Content;
        }
        /// <summary>
        /// Keeps the first power for each effect type in list order and drops any later ones.
        /// </summary>
        public UItemPower[] GetUniquePowers()
        {
            USafeDictionary<UItemEffectType,UItemPower> map = new USafeDictionary<UItemEffectType, UItemPower>();
            foreach (UItemPower active in _powers.Content)
            {
                if (!map.ContainsKey(active.Power))
                {    
                    map.Add(active.Power, active);
                }  
            }
            return map.Values;
        }

        /// <summary>
        /// Reads only the powers of the sockets in x, not this instance's list, and pairs each
        /// power with the socketed item it came from.
        /// </summary>
        public (UItemPower, UItemMeta)[] GetSocketPowers(UItemMeta x)
        {
            USafeList<(UItemPower, UItemMeta)> powers = new USafeList<(UItemPower, UItemMeta)>();
            foreach (UItemMeta itemMeta in x.Sockets.GetSockets())
            {
                foreach (UItemPower power in itemMeta.Powers.GetPowers())
                {
                    powers.Add((power, itemMeta));
                }
            }
            return powers.Content;
        }
        /// <summary>
        /// An out-of-range index gives null. The index-based SetPower and RemovePower likewise do
        /// nothing for such an index.
        /// </summary>
        public UItemPower GetPower(int index)
        {
            if (index < 0 || index >= _powers.Count)
            {
                return null;
            }
            return _powers[index];
        }
        public UItemPower GetPower(UItemEffectType power)
        {
            return _powers.Content.FirstOrDefault(c => c.Power == power);
        }
        public void SetPower(int index, UItemPower power)
        {
            if (index < 0 || index >= _powers.Count)
            {
                return;
            }
            _powers[index] = power;
        }
        /// <summary>
        /// Replaces the first power with the same effect type, or appends the power if there is
        /// none. Any later duplicates stay in place.
        /// </summary>
        public void SetPower(UItemPower power)
        {
            int i = _powers.FindIndex(c => c.Power == power.Power);
            if (i != -1)
            {
                _powers[i] = power;
                return;
            }
            _powers.Add(power);
        }
        public void RemovePower(int index)
        {
            if (index < 0 || index >= _powers.Count)
            {
                return;
            }
            _powers.RemoveAt(index);
        }
        /// <summary>
        /// Removes every power with that effect type by searching again from the start after each
        /// removal. It stops when none are left.
        /// </summary>
        public void RemovePower(UItemPower power)
        {
            while (true)
            {
                int i = _powers.FindIndex(c => c.Power == power.Power);
                if (i == -1)
                {
                    return;
                }
                _powers.RemoveAt(i);
            }
        }
        public void RemovePower(UItemEffectType power)
        {
            while (true)
            {
                int i = _powers.FindIndex(c => c.Power == power);
                if (i == -1)
                {
                    return;
                }
                _powers.RemoveAt(i);
            }
        }
        public void WriteToNbt(NbtTagCompound nbt)
        {
            nbt.SetInt("PrefixPower", PrefixPower.Value);
            nbt.SetInt("SuffixPower", SuffixPower.Value);
            nbt.SetCompoundTag("Powers", UNbtUtils.ToNbtList(_powers.Content));
        }

        /// <summary>
        /// Replaces the current list. The effect types are read back from the integers written by
        /// WriteToNbt.
        /// </summary>
        public void ReadFromNbt(NbtTagCompound nbt)
        {
            PrefixPower = (UItemEffectType) nbt.GetInt("PrefixPower");
            SuffixPower = (UItemEffectType) nbt.GetInt("SuffixPower");
            _powers.Clear();
            foreach (var itm in UNbtUtils.FromNbtList<UItemPower>(nbt.GetCompoundTag("Powers")))
            {
                _powers.Add(itm);
            }
        }
    }
}
