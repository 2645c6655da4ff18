/*
 * Keeps an integer per UPropId, reads a missing entry as 0, and saves the entries to NBT as two
 * parallel int arrays.
 */
using System.Linq;
using Sputnik.LGenerics;
using Sputnik.LInterfaces;
using Sputnik.LNbt;

namespace SputnikGame.LRpgCore.LCustom
{
    public class UPropList : IUNbtSerializable
    {
        private USafeDictionary<UPropId, int> _lst;

        public int this[UPropId i]
        {
            get => Get(i);
            set => Set(i, value);
        }

        public UPropList()
        {
            Clear();
        }

        public void Clear()
        {
            _lst = new USafeDictionary<UPropId, int>();
        }

        /// <summary>
        /// A missing key reads as 0 and is not stored.
        /// </summary>
        public int Get(UPropId type)
        {
            if (_lst.TryGetValue(type, out var c))
                return c;
            return 0;
        }

        public void Set(UPropId type, int res)
        {
            if (!_lst.ContainsKey(type))
                _lst.Add(type, res);
            else
                _lst[type] = res;
        }

        /// <summary>
        /// A missing key is stored as res, the same as adding to 0.
        /// </summary>
        public void Add(UPropId type, int res)
        {
            if (!_lst.ContainsKey(type))
                _lst.Add(type, res);
            else
                _lst[type] += res;
        }

        /// <summary>
        /// A missing key is stored as −res, so Sub(k, 5) on an empty list makes the entry −5.
        /// </summary>
        public void Sub(UPropId type, int res)
        {
            if (!_lst.ContainsKey(type))
                _lst.Add(type, -res);
            else _lst[type] -= res;
        }

        /// <summary>
        /// Keys and values come from the same Content, so index i of Types pairs with index i of
        /// Values.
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
        /// Clears first, then pairs entries by index up to the shorter array; if a type repeats,
        /// its last value wins.
        /// </summary>
        public void ReadFromNbt(NbtTagCompound nbt)
        {
            Clear();

            var t = nbt.GetIntArray("Types");
            var v = nbt.GetIntArray("Values");

            for (var i = 0; i < t.Length && i < v.Length; i++)
                Set((UPropId) t[i], v[i]);
        }
    }
}
