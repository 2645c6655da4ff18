/*
 * Keeps an ordered list of socketed item metas, together with a MaxSockets limit that is stored
 * and serialized. AddSocket appends without comparing Count to MaxSockets. Index-based get, set
 * and remove ignore out-of-range indexes.
 */
using Sputnik.LGenerics;
using Sputnik.LInterfaces;
using Sputnik.LNbt;
using Sputnik.LUtils;

namespace SputnikGame.LInventorySystem.LItemGenerator
{
    public class UItemSockets : IUNbtSerializable
    {
        public int MaxSockets;
        private readonly USafeList<UItemMeta> _sockets;
        public int Count => _sockets.Count;
        
        public UItemSockets()
        {
            _sockets = new USafeList<UItemMeta>();
            MaxSockets = 0;
        }
        public void Clear()
        {
            _sockets.Clear();
        }
        public void AddSocket(UItemMeta socket)
        {
            _sockets.Add(socket);
        }
        public UItemMeta GetSocket(int index)
        {
            if (index < 0 || index >= _sockets.Count) {
                return null;
            }
            return _sockets[index];
        }
        /// <summary>
        /// Returns the first socket, or null when there are none.
        /// </summary>
        public UItemMeta GetFirstPower()
        {
            if (_sockets.Count > 0)
            {
                return _sockets.Content[0];
            }
            return null;
        }
        public UItemMeta GetLastSocket()
        {
            if (_sockets.Count > 0)
            {
                return _sockets.Content[_sockets.Content.Length-1];
            }
            return null;
        }
        public UItemMeta[] GetSockets()
        {
            return _sockets.Content;
        }
        
        public void SetSocket(int index, UItemMeta socket)
        {
            if (index < 0 || index >= _sockets.Count)
            {
                return;
            }
            _sockets[index] = socket;
        }
        public void RemoveSocket(int index)
        {
            if (index < 0 || index >= _sockets.Count)
            {
                return;
            }
            _sockets.RemoveAt(index);
        }
        public void WriteToNbt(NbtTagCompound nbt)
        {
            nbt.SetInt("MaxSockets", MaxSockets);
            // The socket list is stored under the key "Powers", the same key UItemPowers uses, and
            // ReadFromNbt reads it back from there.
            nbt.SetCompoundTag("Powers", UNbtUtils.ToNbtList(_sockets.Content));
        }

        /// <summary>
        /// Replaces all current sockets with the stored ones and restores MaxSockets.
        /// </summary>
        public void ReadFromNbt(NbtTagCompound nbt)
        {
            MaxSockets = nbt.GetInt("MaxSockets");
            _sockets.Clear();
            foreach (var itm in UNbtUtils.FromNbtList<UItemMeta>(nbt.GetCompoundTag("Powers")))
            {
                _sockets.Add(itm);
            }
        }
    }
}
