/*
 * Keeps a level for each spell, keyed by the spell id's integer value, and saves it to NBT as two
 * matching int arrays of keys and values. A spell with no entry reads as level 0.
 */
using System.Collections.Generic;
using System.Linq;
using Sputnik.LNbt;
using Sputnik.LInterfaces;
using Sputnik.LGenerics;

namespace SputnikGame.LRpgCore.LSpells
{
    public class USpellLevels : IUNbtSerializable
    {
        private USafeDictionary<int, int> _spellLevel;

        public USpellLevels()
        {
            Clear();
        }
        public void Clear()
        {
            _spellLevel = new USafeDictionary<int, int>();
        }
        public int GetSpellLevel(USpellId spell)
        {
            int lv;
            // A spell that was never set and one set to 0 both return 0.
            if (_spellLevel.TryGetValue(spell.Value, out lv))
            {
                return lv;
            }
            return 0;
        }
        public void SetSpellLevel(USpellId spell,int level)
        {
            // An existing entry is overwritten, so each id holds only its latest level.
            if (_spellLevel.ContainsKey(spell.Value))
            {
                _spellLevel[spell.Value] = level;
            } else
            {
                _spellLevel.Add(spell.Value, level);
            }
        }

        public void WriteToNbt(NbtTagCompound nbt)
        {
            KeyValuePair<int, int>[] _l = _spellLevel.Content;
            // Both arrays come from the same snapshot, so index i in each describes the same
            // entry.
            int[] keys = _l.Select(c => c.Key).ToArray();
            int[] values = _l.Select(c => c.Value).ToArray();
            nbt.SetIntArray("Keys", keys);
            nbt.SetIntArray("Values", values);
        }

        public void ReadFromNbt(NbtTagCompound nbt)
        {
            // Clearing first drops levels that are absent from the saved data.
            Clear();
            int[] keys = nbt.GetIntArray("Keys");
            int[] values = nbt.GetIntArray("Values");
            // Stops at the shorter array. With 3 keys and 2 values, only the first two pairs are
            // restored.
            for (int i = 0; i < keys.Length && i < values.Length; i++)
            {
                SetSpellLevel((USpellId)keys[i], values[i]);
            }
        }
    }
}
