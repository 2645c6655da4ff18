/*
 * Maps each UMagicId to an integer, reading missing entries as 0, and stores the entries in NBT as
 * a Types array of id values beside a Values array; UMagicDamage keeps one such list for minimums
 * and one for maximums.
 */
using System.Linq;
using Sputnik.LGenerics;
using Sputnik.LInterfaces;
using Sputnik.LNbt;

namespace SputnikGame.LRpgCore.LMagic
{
    public class UMagicList : IUNbtSerializable
    {
        private USafeDictionary<UMagicId, int> _lst;

        public int this[UMagicId i]
        {
            get => Get(i);
            set => Set(i, value);
        }

        public UMagicList()
        {
            Clear();
        }

        public void Clear()
        {
            _lst = new USafeDictionary<UMagicId, int>();
        }

        /// <summary>
        /// An absent type gives 0 without adding an entry.
        /// </summary>
        public int Get(UMagicId type)
        {
            if (_lst.TryGetValue(type, out var c))
                return c;
            return 0;
        }

        public void Set(UMagicId type, int res)
        {
            if (!_lst.ContainsKey(type))
                _lst.Add(type, res);
            else
                _lst[type] = res;
        }

        /// <summary>
        /// An absent type is stored as res, as if added to 0.
        /// </summary>
        public void Add(UMagicId type, int res)
        {
            if (!_lst.ContainsKey(type))
                _lst.Add(type, res);
            else
                _lst[type] += res;
        }

        /// <summary>
        /// An absent type is stored as the negated amount; e.g. Sub(t, 3) on an empty list stores
        /// −3.
        /// </summary>
        public void Sub(UMagicId type, int res)
        {
            if (!_lst.ContainsKey(type))
                _lst.Add(type, -res);
            else _lst[type] -= res;
        }

        /// <summary>
        /// Both arrays are built from the same Content, so their indexes line up pair by pair.
        /// </summary>
        public void WriteToNbt(NbtTagCompound nbt)
        {
            var content = _lst.Content;
            var t = content.Select(c => c.Key.Value).ToArray();
            var v = content.Select(c => c.Value).ToArray();
            nbt.SetIntArray("Types", t);
            nbt.SetIntArray("Values", v);
        }

        /// <summary>
        /// Clears first, then rebuilds pairs by index up to the shorter array, so extra entries in
        /// the longer array are dropped.
        /// </summary>
        public void ReadFromNbt(NbtTagCompound nbt)
        {
            Clear();

            var t = nbt.GetIntArray("Types");
            var v = nbt.GetIntArray("Values");

            for (var i = 0; i < t.Length && i < v.Length; i++)
                Set((UMagicId) t[i], v[i]);
        }
    }
}
