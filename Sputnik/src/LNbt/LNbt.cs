using System;
using System.Collections.Generic;
using System.Linq;

namespace Sputnik.LNbt
{
    /// <summary>
    /// NBT tag compound containing other NBT tags
    /// </summary>
    public class NbtTagCompound : NbtBase
    {
        /// <summary>
        /// Dictionary of child tags
        /// </summary>
        private readonly LGenerics.USafeDictionary<string, NbtBase> _tagMap;
        /// <summary>
        /// Dictionary lock
        /// </summary>
        private readonly object _lock;
        
        /// <summary>
        /// Create a new unnamed tag
        /// </summary>
        public NbtTagCompound() : base(null)
        {
            _tagMap = new LGenerics.USafeDictionary<string, NbtBase>();
            _lock = new object();
        }
        /// <summary>
        /// Create a new tag
        /// </summary>
        /// <param name="name">Tag name</param>
        public NbtTagCompound(string name) : base(name)
        {
            _tagMap = new LGenerics.USafeDictionary<string, NbtBase>();
            _lock = new object();
        }
        
        /// <summary>
        /// Deserialize this tag
        /// </summary>
        /// <param name="stream">Byte stream</param>
        public override void Load(LBinary.UByteBuffer stream)
        {
            // Load runs under the same lock as every getter and setter, so no reader sees the map
            // half cleared or half filled.
            lock(_lock)
            {
                // The map is emptied first, so loading replaces any existing children instead of
                // merging with them.
                _tagMap.Clear();
                NbtBase tb;
                // Named tags are read one after another until a tag with ID 0 comes back. That ID
                // is the terminator Write emits, so Load and Write have to keep the same
                // terminator value.
                while((tb = ReadNamedTag(stream)).GetId() != 0)
                {
                    // Each child is keyed by the name it was read with. A later tag repeating an
                    // earlier name reaches Add with a key already present.
                    _tagMap.Add(tb.GetName(), tb);
                }
            }
        }
        /// <summary>
        /// Serialize this tag
        /// </summary>
        /// <param name="stream">Byte stream</param>
        public override void Write(LBinary.UByteBuffer stream)
        {
            lock(_lock)
            {
                // Children are written in the dictionary's enumeration order. Load only needs the
                // terminator, not any particular order.
                foreach(KeyValuePair<string, NbtBase> entry in _tagMap)
                {
                    WriteNamedTag(entry.Value, stream);
                }
                // This single zero byte ends the compound. Load stops at the tag whose ID is 0, so
                // leaving it out would make the reader run into whatever follows in the buffer.
                stream.AppendPack('C', 0);
            }
        }
        
        /// <summary>
        /// Clear this tag
        /// </summary>
        public void Clear()
        {
            lock(_lock)
            {
                _tagMap.Clear();
            }
        }
        /// <summary>
        /// Get all keys in this map
        /// </summary>
        /// <returns>Array of keys</returns>
        public string[] GetKeys()
        {
            lock(_lock)
            {
                // The keys are copied into a new array inside the lock, so the caller can iterate
                // it while other threads change the map.
                return _tagMap.Keys.ToArray();
            }
        }
        /// <summary>
        /// Get all tags in this map
        /// </summary>
        /// <returns>Array of tags</returns>
        public NbtBase[] GetTags()
        {
            lock(_lock)
            {
                // This is a snapshot array of the child tags. The tags themselves are shared with
                // the map, not copied.
                return _tagMap.Values.ToArray();
            }
        }
        /// <summary>
        /// Get ID of tag
        /// </summary>
        /// <returns>ID</returns>
        public override byte GetId()
        {
            lock(_lock)
            {
                // Compound tags are identified by ID 25 in the binary form. This value must stay
                // distinct from the other tag IDs, such as 0 for end, 4 for int and 9 for double.
                return 25;
            }
        }
        /// <summary>
        /// Convert this tag to E-NBT format
        /// </summary>
        /// <returns>E-NBT representation</returns>
        public override string ToString()
        {
            lock(_lock)
            {
                using(LString.UStringBuilder sb = new LString.UStringBuilder())
                {
                    // The output has the form name:[key:value,...]. For example, children x=1 and
                    // y=2.5 under "a" give "a:[x:1,y:2.5]".
                    sb.Append(GetName() + ":[");
                    foreach (string str in _tagMap.Select(c => c.Key))
                    {
                        // Each child's text is followed by a comma, and the trailing one is
                        // stripped below.
                        sb.Append(str + ":" + _tagMap[str]?.ToString() + ",");
                    }
                    // This drops the final comma only when one was written. An empty compound
                    // keeps the plain "name:[" prefix and becomes "name:[]".
                    if (sb.Size() > 0 && sb[sb.Size()-1] == ',') { sb.Remove(sb.Size()-1, 1); }
                    return sb + "]";
                }
            }
        }
        /// <summary>
        /// Copy this tag
        /// </summary>
        /// <returns>Copy</returns>
        public override NbtBase Copy()
        {
            lock(_lock)
            {
                // The copy keeps this tag's name. Each child is copied through its own Copy, so
                // the result shares no child tags with the original.
                NbtTagCompound copy = new NbtTagCompound(GetName());
                foreach (string key in _tagMap.Select(c => c.Key))
                {
                    // SetTag renames each copied child to its key, so a child keeps the key it had
                    // in the source map.
                    copy.SetTag(key, _tagMap[key].Copy());
                }
                return copy;
            }
        }
        /// <summary>
        /// Remove tag from map
        /// </summary>
        /// <param name="name">Tag name</param>
        public void RemoveTag(string name)
        {
            lock(_lock)
            {
                // The ContainsKey check makes removing a missing name a no-op.
                if (_tagMap.ContainsKey(name)) { _tagMap.Remove(name); }
            }
        }
        
        // //////////////////////////////// //
        // Safety Checks and Misc Utilities //
        // //////////////////////////////// //
        /// <summary>
        /// Check if a tag exists in this map
        /// </summary>
        /// <param name="name">Tag name</param>
        /// <returns>True if tag exists</returns>
        public bool HasKey(string name)
        {
            lock(_lock)
            {
                return _tagMap.ContainsKey(name);
            }
        }
        /// <summary>
        /// Check if this map is empty
        /// </summary>
        /// <returns>True if map is empty</returns>
        public bool HasNoTags()
        {
            lock(_lock)
            {
                // An empty map has Count 0, and then this returns true.
                return _tagMap.Count <= 0;
            }
        }
        /// <summary>
        /// Get tag count
        /// </summary>
        /// <returns>Tag count</returns>
        public int TagCount()
        {
            lock(_lock)
            {
                return _tagMap.Count;
            }
        }
        /// <summary>
        /// Get key-value pair representation of map
        /// </summary>
        /// <returns>Key-value pair array</returns>
        public KeyValuePair<string, NbtBase>[] GetTagMap()
        {
            lock(_lock)
            {
                // Pairs are gathered into a fresh array, so the caller gets a snapshot and not the
                // live map. The values in the pairs are still the stored tag objects.
                LGenerics.UArrayManager<KeyValuePair<string, NbtBase>> pairs = new LGenerics.UArrayManager<KeyValuePair<string, NbtBase>>(System.Array.Empty<KeyValuePair<string, NbtBase>>());
                foreach (KeyValuePair<string, NbtBase> pair in _tagMap)
                {
                    pairs.Add(new KeyValuePair<string, NbtBase>(pair.Key, pair.Value));
                }
                return pairs.Content;
            }
        }
    
        // ////////////////////////// //
        // Primitive tag setter & add //
        // ////////////////////////// //
        /// <summary>
        /// Set tag to value
        /// </summary>
        /// <param name="name">Tag name</param>
        /// <param name="value">Value</param>
        public void SetTag(string name, NbtBase value)
        {
            lock(_lock)
            {
                // The stored tag is renamed to the key, so its own name always matches the key it
                // is stored under. The caller's tag object is stored as it is returned from
                // SetName, not copied.
                if (_tagMap.ContainsKey(name)) { _tagMap[name] = value.SetName(name); }
                else { _tagMap.Add(name, value.SetName(name)); }
            }
        }
        /// <summary>
        /// Set tag to boolean value
        /// </summary>
        /// <param name="name">Tag name</param>
        /// <param name="value">Boolean value</param>
        public void SetBoolean(string name, bool value)
        {
            lock(_lock)
            {
                // Booleans are stored as byte tags holding 1 or 0. GetBoolean reads any nonzero
                // byte back as true.
                SetByte(name, (byte) (value ? 1 : 0));
            }
        }
        /// <summary>
        /// Set tag to byte value
        /// </summary>
        /// <param name="name">Tag name</param>
        /// <param name="value">Byte value</param>
        public void SetByte(string name, byte value)
        {
            lock(_lock)
            {
                // Each call stores a new byte tag, replacing whatever tag, of any type, was under
                // this name before.
                if (_tagMap.ContainsKey(name)) { _tagMap[name] = new NbtTagByte(name, value); }
                else { _tagMap.Add(name, new NbtTagByte(name, value)); }
            }
        }
        /// <summary>
        /// Set tag to short value
        /// </summary>
        /// <param name="name">Tag name</param>
        /// <param name="value">Short value</param>
        public void SetShort(string name, short value)
        {
            lock(_lock)
            {
                if (_tagMap.ContainsKey(name)) { _tagMap[name] = new NbtTagShort(name, value); }
                else { _tagMap.Add(name, new NbtTagShort(name, value)); }
            }
        }
        /// <summary>
        /// Set tag to ushort value
        /// </summary>
        /// <param name="name">Tag name</param>
        /// <param name="value">UShort value</param>
        public void SetUShort(string name, ushort value)
        {
            lock(_lock)
            {
                if (_tagMap.ContainsKey(name)) { _tagMap[name] = new NbtTagUShort(name, value); }
                else { _tagMap.Add(name, new NbtTagUShort(name, value)); }
            }
        }
        /// <summary>
        /// Set tag to int value
        /// </summary>
        /// <param name="name">Tag name</param>
        /// <param name="value">Int value</param>
        public void SetInt(string name, int value)
        {
            lock(_lock)
            {
                if (_tagMap.ContainsKey(name)) { _tagMap[name] = new NbtTagInt(name, value); }
                else { _tagMap.Add(name, new NbtTagInt(name, value)); }
            }
        }
        /// <summary>
        /// Set tag to uint value
        /// </summary>
        /// <param name="name">Tag name</param>
        /// <param name="value">UInt value</param>
        public void SetUInt(string name, uint value)
        {
            lock(_lock)
            {
                if (_tagMap.ContainsKey(name)) { _tagMap[name] = new NbtTagUInt(name, value); }
                else { _tagMap.Add(name, new NbtTagUInt(name, value)); }
            }
        }
        /// <summary>
        /// Set tag to long value
        /// </summary>
        /// <param name="name">Tag name</param>
        /// <param name="value">Long value</param>
        public void SetLong(string name, long value)
        {
            lock(_lock)
            {
                if (_tagMap.ContainsKey(name)) { _tagMap[name] = new NbtTagLong(name, value); }
                else { _tagMap.Add(name, new NbtTagLong(name, value)); }
            }
        }
        /// <summary>
        /// Set tag to ulong value
        /// </summary>
        /// <param name="name">Tag name</param>
        /// <param name="value">ULong value</param>
        public void SetULong(string name, ulong value)
        {
            lock(_lock)
            {
                if (_tagMap.ContainsKey(name)) { _tagMap[name] = new NbtTagULong(name, value); }
                else { _tagMap.Add(name, new NbtTagULong(name, value)); }
            }
        }
        /// <summary>
        /// Set tag to float value
        /// </summary>
        /// <param name="name">Tag name</param>
        /// <param name="value">Float value</param>
        public void SetFloat(string name, float value)
        {
            lock(_lock)
            {
                if (_tagMap.ContainsKey(name)) { _tagMap[name] = new NbtTagFloat(name, value); }
                else { _tagMap.Add(name, new NbtTagFloat(name, value)); }
            }
        }
        /// <summary>
        /// Set tag to double value
        /// </summary>
        /// <param name="name">Tag name</param>
        /// <param name="value">Double value</param>
        public void SetDouble(string name, double value)
        {
            lock(_lock)
            {
                if (_tagMap.ContainsKey(name)) { _tagMap[name] = new NbtTagDouble(name, value); }
                else { _tagMap.Add(name, new NbtTagDouble(name, value)); }
            }
        }
        /// <summary>
        /// Set tag to string value
        /// </summary>
        /// <param name="name">Tag name</param>
        /// <param name="value">String value</param>
        public void SetString(string name, string value)
        {
            lock(_lock)
            {
                // The string is stored as given. GetString turns a null Data back into an empty
                // string.
                if (_tagMap.ContainsKey(name)) { _tagMap[name] = new NbtTagString(name, value); }
                else { _tagMap.Add(name, new NbtTagString(name, value)); }
            }
        }
        /// <summary>
        /// Set tag to USv value
        /// </summary>
        /// <param name="name">Tag name</param>
        /// <param name="value">USv value</param>
        public void SetSv(string name, LEngine.USv value)
        {
            lock(_lock)
            {
                if (_tagMap.ContainsKey(name)) { _tagMap[name] = new NbtTagSv(name, value); }
                else { _tagMap.Add(name, new NbtTagSv(name, value)); }
            }
        }
        /// <summary>
        /// Set tag to byte array
        /// </summary>
        /// <param name="name">Tag name</param>
        /// <param name="value">Byte array</param>
        public void SetByteArray(string name, byte[] value)
        {
            lock(_lock)
            {
                // The array is stored by reference, so later changes to the caller's array show
                // through this tag until Copy is used.
                if (_tagMap.ContainsKey(name)) { _tagMap[name] = new NbtTagByteArray(name, value); }
                else { _tagMap.Add(name, new NbtTagByteArray(name, value)); }
            }
        }
        /// <summary>
        /// Set tag to short array
        /// </summary>
        /// <param name="name">Tag name</param>
        /// <param name="value">Short array</param>
        public void SetShortArray(string name, short[] value)
        {
            lock(_lock)
            {
                if (_tagMap.ContainsKey(name)) { _tagMap[name] = new NbtTagShortArray(name, value); }
                else { _tagMap.Add(name, new NbtTagShortArray(name, value)); }
            }
        }
        /// <summary>
        /// Set tag to ushort array
        /// </summary>
        /// <param name="name">Tag name</param>
        /// <param name="value">UShort array</param>
        public void SetUShortArray(string name, ushort[] value)
        {
            lock(_lock)
            {
                if (_tagMap.ContainsKey(name)) { _tagMap[name] = new NbtTagUShortArray(name, value); }
                else { _tagMap.Add(name, new NbtTagUShortArray(name, value)); }
            }
        }
        /// <summary>
        /// Set tag to int array
        /// </summary>
        /// <param name="name">Tag name</param>
        /// <param name="value">Int array</param>
        public void SetIntArray(string name, int[] value)
        {
            lock(_lock)
            {
                if (_tagMap.ContainsKey(name)) { _tagMap[name] = new NbtTagIntArray(name, value); }
                else { _tagMap.Add(name, new NbtTagIntArray(name, value)); }
            }
        }
        /// <summary>
        /// Set tag to uint array
        /// </summary>
        /// <param name="name">Tag name</param>
        /// <param name="value">UInt array</param>
        public void SetUIntArray(string name, uint[] value)
        {
            lock(_lock)
            {
                if (_tagMap.ContainsKey(name)) { _tagMap[name] = new NbtTagUIntArray(name, value); }
                else { _tagMap.Add(name, new NbtTagUIntArray(name, value)); }
            }
        }
        /// <summary>
        /// Set tag to long array
        /// </summary>
        /// <param name="name">Tag name</param>
        /// <param name="value">Long array</param>
        public void SetLongArray(string name, long[] value)
        {
            lock(_lock)
            {
                if (_tagMap.ContainsKey(name)) { _tagMap[name] = new NbtTagLongArray(name, value); }
                else { _tagMap.Add(name, new NbtTagLongArray(name, value)); }
            }
        }
        /// <summary>
        /// Set tag to ulong array
        /// </summary>
        /// <param name="name">Tag name</param>
        /// <param name="value">ULong array</param>
        public void SetULongArray(string name, ulong[] value)
        {
            lock(_lock)
            {
                if (_tagMap.ContainsKey(name)) { _tagMap[name] = new NbtTagULongArray(name, value); }
                else { _tagMap.Add(name, new NbtTagULongArray(name, value)); }
            }
        }
        /// <summary>
        /// Set tag to float array
        /// </summary>
        /// <param name="name">Tag name</param>
        /// <param name="value">Float array</param>
        public void SetFloatArray(string name, float[] value)
        {
            lock(_lock)
            {
                if (_tagMap.ContainsKey(name)) { _tagMap[name] = new NbtTagFloatArray(name, value); }
                else { _tagMap.Add(name, new NbtTagFloatArray(name, value)); }
            }
        }
        /// <summary>
        /// Set tag to double array
        /// </summary>
        /// <param name="name">Tag name</param>
        /// <param name="value">Double array</param>
        public void SetDoubleArray(string name, double[] value)
        {
            lock(_lock)
            {
                if (_tagMap.ContainsKey(name)) { _tagMap[name] = new NbtTagDoubleArray(name, value); }
                else { _tagMap.Add(name, new NbtTagDoubleArray(name, value)); }
            }
        }
        /// <summary>
        /// Set tag to string array
        /// </summary>
        /// <param name="name">Tag name</param>
        /// <param name="value">String array</param>
        public void SetStringArray(string name, string[] value)
        {
            lock(_lock)
            {
                if (_tagMap.ContainsKey(name)) { _tagMap[name] = new NbtTagStringArray(name, value); }
                else { _tagMap.Add(name, new NbtTagStringArray(name, value)); }
            }
        }
        /// <summary>
        /// Set tag to AV array
        /// </summary>
        /// <param name="name">Tag name</param>
        /// <param name="value">AV array</param>
        public void SetAv(string name, LEngine.UAv value)
        {
            lock(_lock)
            {
                if (_tagMap.ContainsKey(name)) { _tagMap[name] = new NbtTagAv(name, value); }
                else { _tagMap.Add(name, new NbtTagAv(name, value)); }
            }
        }
        /// <summary>
        /// Set tag to tag compound
        /// </summary>
        /// <param name="name">Name</param>
        /// <param name="value">Tag compound</param>
        public void SetCompoundTag(string name, NbtTagCompound value)
        {
            lock(_lock)
            {
                // The compound is stored itself, not a copy, and it is renamed to the key. Editing
                // it afterwards changes this map's contents.
                if (_tagMap.ContainsKey(name)) { _tagMap[name] = value.SetName(name); }
                else { _tagMap.Add(name, value.SetName(name)); }
            }
        }
        /// <summary>
        /// Set tag to serializable value
        /// </summary>
        /// <param name="name">Name</param>
        /// <param name="value">Serializable value</param>
        public void SetSerializable(string name, LInterfaces.IUNbtSerializable value)
        {
            // The value is converted into a compound first, then stored like any other
            // sub-compound. Locking happens inside SetCompoundTag.
            SetCompoundTag(name, LUtils.UNbtUtils.ToNbt(value));
        }

        /// <summary>
        /// Set tag to serializable array
        /// </summary>
        /// <param name="name">Name</param>
        /// <param name="value">Serializable array</param>
        public void SetSerializableList(string name, LInterfaces.IUNbtSerializable[] value)
        {
            // The array is converted into a single compound and stored under one name.
            // GetSerializableList reads it back through the matching conversion.
            SetCompoundTag(name, LUtils.UNbtUtils.ToNbtList(value));
        }


        // ////////////////////////// //
        // Primitive tag getter & has //
        // ////////////////////////// //
        /// <summary>
        /// Get tag at name
        /// </summary>
        /// <param name="name">Name</param>
        public NbtBase GetTag(string name)
        {
            lock(_lock)
            {
                // A missing name yields a fresh end tag with ID 0 instead of null. Callers can
                // test GetId() to detect absence.
                return _tagMap.ContainsKey(name) ? _tagMap[name] : new NbtTagEnd();
            }
        }
        /// <summary>
        /// Get boolean from tag at name
        /// </summary>
        /// <param name="name">Name</param>
        /// <returns>Boolean</returns>
        public bool GetBoolean(string name)
        {
            lock(_lock)
            {
                // The lock is taken again inside GetByte. C# locks are reentrant for the same
                // thread, so the nested lock does not deadlock.
                return GetByte(name) != 0;
            }
        }
        /// <summary>
        /// Get byte from tag at name
        /// </summary>
        /// <param name="name">Name</param>
        /// <returns>Byte</returns>
        public byte GetByte(string name)
        {
            lock(_lock)
            {
                // A missing name and a tag of another type both give 0. For example, after
                // SetInt("x", 5), GetByte("x") returns 0, not 5.
                return !_tagMap.ContainsKey(name) ? (byte)0 : _tagMap[name] as NbtTagByte == null ? (byte)0 : ((NbtTagByte)_tagMap[name]).Data;
            }
        }
        /// <summary>
        /// Get short from tag at name
        /// </summary>
        /// <param name="name">Name</param>
        /// <returns>Short</returns>
        public short GetShort(string name)
        {
            lock(_lock)
            {
                return !_tagMap.ContainsKey(name) ? (short)0 : _tagMap[name] as NbtTagShort == null ? (short)0 : ((NbtTagShort)_tagMap[name]).Data;
            }
        }
        /// <summary>
        /// Get ushort from tag at name
        /// </summary>
        /// <param name="name">Name</param>
        /// <returns>UShort</returns>
        public ushort GetUShort(string name)
        {
            lock(_lock)
            {
                return !_tagMap.ContainsKey(name) ? (ushort)0 : _tagMap[name] as NbtTagUShort == null ? (ushort)0 : ((NbtTagUShort)_tagMap[name]).Data;
            }
        }
        /// <summary>
        /// Get int from tag at name
        /// </summary>
        /// <param name="name">Name</param>
        /// <returns>Int</returns>
        public int GetInt(string name)
        {
            lock(_lock)
            {
                return !_tagMap.ContainsKey(name) ? 0 : _tagMap[name] as NbtTagInt == null ? 0 : ((NbtTagInt)_tagMap[name]).Data;
            }
        }
        /// <summary>
        /// Get uint from tag at name
        /// </summary>
        /// <param name="name">Name</param>
        /// <returns>UInt</returns>
        public uint GetUInt(string name)
        {
            lock(_lock)
            {
                // The same rule as the other number getters applies: 0 when the name is absent or
                // holds a different tag type.
                return !_tagMap.ContainsKey(name) ? (uint)0 : _tagMap[name] as NbtTagUInt == null ? 0 : ((NbtTagUInt)_tagMap[name]).Data;
            }
        }
        /// <summary>
        /// Get long from tag at name
        /// </summary>
        /// <param name="name">Name</param>
        /// <returns>Long</returns>
        public long GetLong(string name)
        {
            lock(_lock)
            {
                return !_tagMap.ContainsKey(name) ? 0L : _tagMap[name] as NbtTagLong == null ? 0L : ((NbtTagLong)_tagMap[name]).Data;
            }
        }
        /// <summary>
        /// Get ulong from tag at name
        /// </summary>
        /// <param name="name">Name</param>
        /// <returns>ULong</returns>
        public ulong GetULong(string name)
        {
            lock(_lock)
            {
                return !_tagMap.ContainsKey(name) ? 0UL : _tagMap[name] as NbtTagULong == null ? 0UL : ((NbtTagULong)_tagMap[name]).Data;
            }
        }
        /// <summary>
        /// Get float from tag at name
        /// </summary>
        /// <param name="name">Name</param>
        /// <returns>Float</returns>
        public float GetFloat(string name)
        {
            lock(_lock)
            {
                return !_tagMap.ContainsKey(name) ? 0f : _tagMap[name] as NbtTagFloat == null ? 0f : ((NbtTagFloat)_tagMap[name]).Data;
            }
        }
        /// <summary>
        /// Get double from tag at name
        /// </summary>
        /// <param name="name">Name</param>
        /// <returns>Double</returns>
        public double GetDouble(string name)
        {
            lock(_lock)
            {
                return !_tagMap.ContainsKey(name) ? 0d : _tagMap[name] as NbtTagDouble == null ? 0d : ((NbtTagDouble)_tagMap[name]).Data;
            }
        }
        /// <summary>
        /// Get string from tag at name
        /// </summary>
        /// <param name="name">Name</param>
        /// <returns>String</returns>
        public string GetString(string name)
        {
            lock(_lock)
            {
                // An empty string comes back for a missing name, a non-string tag, or a string tag
                // whose Data is null. Callers never receive null here.
                return !_tagMap.ContainsKey(name) ? "" : _tagMap[name] as NbtTagString == null ? string.Empty : ((NbtTagString)_tagMap[name]).Data ?? string.Empty;
            }
        }
        /// <summary>
        /// Get USv value from tag at name
        /// </summary>
        /// <param name="name">Name</param>
        /// <returns>USv</returns>
        public LEngine.USv GetSv(string name)
        {
            lock(_lock)
            {
                // A new USv instance is returned for every miss, so nothing done to a default
                // value leaks into the map.
                return !_tagMap.ContainsKey(name) ? new LEngine.USv() : _tagMap[name] as NbtTagSv == null ? new LEngine.USv() : ((NbtTagSv)_tagMap[name]).Data ?? new LEngine.USv();
            }
        }
        /// <summary>
        /// Get byte array from tag at name
        /// </summary>
        /// <param name="name">Name</param>
        /// <returns>Byte array</returns>
        public byte[] GetByteArray(string name)
        {
            lock(_lock)
            {
                // Array getters return an empty array, never null, when the name is missing, holds
                // another type, or the stored Data is null.
                return !_tagMap.ContainsKey(name) ? Array.Empty<byte>() : _tagMap[name] as NbtTagByteArray == null ? Array.Empty<byte>() : ((NbtTagByteArray)_tagMap[name]).Data ?? Array.Empty<byte>();
            }
        }
        /// <summary>
        /// Get short array from tag at name
        /// </summary>
        /// <param name="name">Name</param>
        /// <returns>Short array</returns>
        public short[] GetShortArray(string name)
        {
            lock(_lock)
            {
                return !_tagMap.ContainsKey(name) ? Array.Empty<short>() : _tagMap[name] as NbtTagShortArray == null ? Array.Empty<short>() : ((NbtTagShortArray)_tagMap[name]).Data ?? Array.Empty<short>();
            }
        }
        /// <summary>
        /// Get ushort array from tag at name
        /// </summary>
        /// <param name="name">Name</param>
        /// <returns>UShort array</returns>
        public ushort[] GetUShortArray(string name)
        {
            lock(_lock)
            {
                return !_tagMap.ContainsKey(name) ? Array.Empty<ushort>() : _tagMap[name] as NbtTagUShortArray == null ? Array.Empty<ushort>() : ((NbtTagUShortArray)_tagMap[name]).Data ?? Array.Empty<ushort>();
            }
        }
        /// <summary>
        /// Get int array from tag at name
        /// </summary>
        /// <param name="name">Name</param>
        /// <returns>Int array</returns>
        public int[] GetIntArray(string name)
        {
            lock(_lock)
            {
                return !_tagMap.ContainsKey(name) ? Array.Empty<int>() : _tagMap[name] as NbtTagIntArray == null ? Array.Empty<int>() : ((NbtTagIntArray)_tagMap[name]).Data ?? Array.Empty<int>();
            }
        }
        /// <summary>
        /// Get uint array from tag at name
        /// </summary>
        /// <param name="name">Name</param>
        /// <returns>UInt array</returns>
        public uint[] GetUIntArray(string name)
        {
            lock(_lock)
            {
                return !_tagMap.ContainsKey(name) ? Array.Empty<uint>() : _tagMap[name] as NbtTagUIntArray == null ? Array.Empty<uint>() : ((NbtTagUIntArray)_tagMap[name]).Data ?? Array.Empty<uint>();
            }
        }
        /// <summary>
        /// Get long array from tag at name
        /// </summary>
        /// <param name="name">Name</param>
        /// <returns>Long array</returns>
        public long[] GetLongArray(string name)
        {
            lock(_lock)
            {
                return !_tagMap.ContainsKey(name) ? Array.Empty<long>() : _tagMap[name] as NbtTagLongArray == null ? Array.Empty<long>() : ((NbtTagLongArray)_tagMap[name]).Data ?? Array.Empty<long>();
            }
        }
        /// <summary>
        /// Get ulong array from tag at name
        /// </summary>
        /// <param name="name">Name</param>
        /// <returns>ULong array</returns>
        public ulong[] GetULongArray(string name)
        {
            lock(_lock)
            {
                return !_tagMap.ContainsKey(name) ? Array.Empty<ulong>() : _tagMap[name] as NbtTagULongArray == null ? Array.Empty<ulong>() : ((NbtTagULongArray)_tagMap[name]).Data ?? Array.Empty<ulong>();
            }
        }
        /// <summary>
        /// Get float array from tag at name
        /// </summary>
        /// <param name="name">Name</param>
        /// <returns>Float array</returns>
        public float[] GetFloatArray(string name)
        {
            lock(_lock)
            {
                return !_tagMap.ContainsKey(name) ? Array.Empty<float>() : _tagMap[name] as NbtTagFloatArray == null ? Array.Empty<float>() : ((NbtTagFloatArray)_tagMap[name]).Data ?? Array.Empty<float>();
            }
        }
        /// <summary>
        /// Get double array from tag at name
        /// </summary>
        /// <param name="name">Name</param>
        /// <returns>Double array</returns>
        public double[] GetDoubleArray(string name)
        {
            lock(_lock)
            {
                return !_tagMap.ContainsKey(name) ? Array.Empty<double>() : _tagMap[name] as NbtTagDoubleArray == null ? Array.Empty<double>() : ((NbtTagDoubleArray)_tagMap[name]).Data ?? Array.Empty<double>();
            }
        }
        /// <summary>
        /// Get string array from tag at name
        /// </summary>
        /// <param name="name">Name</param>
        /// <returns>String array</returns>
        public string[] GetStringArray(string name)
        {
            lock(_lock)
            {
                return !_tagMap.ContainsKey(name) ? Array.Empty<string>() : _tagMap[name] as NbtTagStringArray == null ? Array.Empty<string>() : ((NbtTagStringArray)_tagMap[name]).Data ?? Array.Empty<string>();
            }
        }
        /// <summary>
        /// Get AV array from tag at name
        /// </summary>
        /// <param name="name">Name</param>
        /// <returns>AV array</returns>
        public LEngine.UAv GetAv(string name)
        {
            lock(_lock)
            {
                return !_tagMap.ContainsKey(name) ? new LEngine.UAv() : _tagMap[name] as NbtTagAv == null ? new LEngine.UAv() : ((NbtTagAv)_tagMap[name]).Data ?? new LEngine.UAv();
            }
        }
        /// <summary>
        /// Get sub-compound from tag at name
        /// </summary>
        /// <param name="name">Name</param>
        /// <returns>Sub compound</returns>
        public NbtTagCompound GetCompoundTag(string name)
        {
            lock(_lock)
            {
                // A missing or mistyped entry gives a new detached compound carrying the requested
                // name. Adding to it does not put it into this map, so call SetCompoundTag to
                // store it.
                return !_tagMap.ContainsKey(name) ? new NbtTagCompound(name) : _tagMap[name] as NbtTagCompound ?? new NbtTagCompound(name);
            }
        }
        /// <summary>
        /// Get object from tag at name
        /// </summary>
        /// <param name="name">Name</param>
        /// <typeparam name="T">IUNbtSerializable</typeparam>
        /// <returns>Object of type IUNbtSerializable</returns>
        public T GetSerializable<T>(string name) where T : LInterfaces.IUNbtSerializable
        {
            // This reads through GetCompoundTag, so a missing name passes an empty compound to the
            // conversion instead of failing here.
            return LUtils.UNbtUtils.FromNbt<T>(GetCompoundTag(name));
        }
        /// <summary>
        /// Get array from tag at name
        /// </summary>
        /// <param name="name">Name</param>
        /// <typeparam name="T">IUNbtSerializable</typeparam>
        /// <returns>Array of type IUNbtSerializable</returns>
        public T[] GetSerializableList<T>(string name) where T : LInterfaces.IUNbtSerializable
        {
            return LUtils.UNbtUtils.FromNbtList<T>(GetCompoundTag(name));
        }
        /// <summary>
        /// Get tag list from tag at name
        /// </summary>
        /// <param name="name">Name</param>
        /// <returns>Tag list</returns>
        public NbtTagList GetTagList(string name)
        {
            lock(_lock)
            {
                // A missing name or a non-list tag gives a new empty list that is not stored in
                // this map.
                return !_tagMap.ContainsKey(name) ? new NbtTagList(name) : _tagMap[name] as NbtTagList ?? new NbtTagList(name);
            }
        }
        /// <summary>
        /// Get tag list from tag at name
        /// </summary>
        /// <param name="name">Name</param>
        /// <returns>Tag list</returns>
        public NbtTagListEx GetTagListEx(string name)
        {
            lock(_lock)
            {
                // This only matches tags that really are NbtTagListEx. A plain NbtTagList under
                // this name falls back to a new empty list.
                return !_tagMap.ContainsKey(name) ? new NbtTagListEx(name) : _tagMap[name] as NbtTagListEx ?? new NbtTagListEx(name);
            }
        }
        /// <summary>
        /// Get tag at name from any tag
        /// </summary>
        /// <param name="name">Name</param>
        /// <typeparam name="T">Tag type</typeparam>
        /// <returns>Type T tag</returns>
        public T GetTag<T>(string name)
        {
            lock(_lock)
            {
                // For a missing name the result is default(T), which is null for reference types
                // and zero for value types.
                if (!_tagMap.ContainsKey(name)) return default;
                object tag = _tagMap[name];
                // A stored tag of a different type also yields default(T) instead of a failed
                // cast.
                if (!LUtils.UTypeUtils.IsType<T>(tag)) return default;
                return (T) tag;
            }
        }
    }
    
    /// <summary>
    /// NBT double tag
    /// </summary>
    public class NbtTagDouble : NbtBase
    {
        /// <summary>
        /// This is a plain public field with no locking. Thread safety comes only from the compound
        /// that holds the tag.
        /// </summary>
        public double Data;

        /// <summary>
        /// Create new unnamed tag
        /// </summary>
        public NbtTagDouble() : base(null)
        {
            Data = 0.0;
        }
        /// <param name="name">Tag name</param>
        public NbtTagDouble(string name) : base(name)
        {
            Data = 0.0;
        }
        /// <summary>
        /// Create new tag
        /// </summary>
        /// <param name="name">Tag name</param>
        /// <param name="data">Tag value</param>
        public NbtTagDouble(string name, double data) : base(name)
        {
            Data = data;
        }
        
        /// <summary>
        /// Deserialize this tag
        /// </summary>
        /// <param name="stream">Byte stream</param>
        public override void Load(LBinary.UByteBuffer stream)
        {
            // One 'd' value is read, the same format Write uses. Load and Write must keep the same
            // format character.
            Data = (double)stream.ReadUnpack('d');
        }
        /// <summary>
        /// Serialize this tag
        /// </summary>
        /// <param name="stream">Byte stream</param>
        public override void Write(LBinary.UByteBuffer stream)
        {
            stream.AppendPack('d', Data);
        }
        
        /// <summary>
        /// Get ID of tag
        /// </summary>
        /// <returns>ID</returns>
        public override byte GetId()
        {
            return 9;
        }
        /// <summary>
        /// Convert this tag to E-NBT format
        /// </summary>
        /// <returns>E-NBT representation</returns>
        public override string ToString()
        {
            // The invariant culture keeps the decimal point as '.', so 2.5 prints as "2.5" on
            // every machine locale.
            return Data.ToString(System.Globalization.CultureInfo.InvariantCulture);
        }
        /// <summary>
        /// Copy this tag
        /// </summary>
        /// <returns>Copy</returns>
        public override NbtBase Copy()
        {
            return new NbtTagDouble(GetName(), Data);
        }
    }
    
    /// <summary>
    /// NBT double array tag
    /// </summary>
    public class NbtTagDoubleArray : NbtBase
    {
        public double[] Data;
        
        /// <summary>
        /// Create new unnamed tag
        /// </summary>
        public NbtTagDoubleArray() : base(null)
        {
            Data = Array.Empty<double>();
        }
        /// <param name="name">Tag name</param>
        public NbtTagDoubleArray(string name) : base(name)
        {
            Data = Array.Empty<double>();
        }
        /// <summary>
        /// Create new tag
        /// </summary>
        /// <param name="name">Tag name</param>
        /// <param name="data">Tag value</param>
        public NbtTagDoubleArray(string name, double[] data) : base(name)
        {
            Data = data;
        }
        
        /// <summary>
        /// Deserialize this tag
        /// </summary>
        /// <param name="stream">Byte stream</param>
        public override void Load(LBinary.UByteBuffer stream)
        {
            // The element count is read first, matching the order in which Write puts the count
            // ahead of the values.
            int length = stream.ReadUnpack('i').ToInt32();
            // The initial capacity is capped at 1024, so a large count read from the buffer does
            // not allocate up front. For example, a count of 100000 starts with capacity 1024 and
            // the list grows only as values are actually read. A negative count reaches the List
            // constructor, which throws ArgumentOutOfRangeException.
            List<double> values = new List<double>(Math.Min(length, 1024));
            // A count of 0 reads nothing and leaves Data as an empty array.
            for (int i = 0; i < length; i++)
            {
                values.Add((double) stream.ReadUnpack('d'));
            }
            Data = values.ToArray();
        }
        /// <summary>
        /// Serialize this tag
        /// </summary>
        /// <param name="stream">Byte stream</param>
        public override void Write(LBinary.UByteBuffer stream)
        {
            // The layout is an int count followed by that many 'd' values. Load depends on this
            // exact order.
            stream.AppendPack('i', Data.Length);
            foreach (double val in Data)
            {
                stream.AppendPack('d', val);
            }
        }
        
        /// <summary>
        /// Get ID of tag
        /// </summary>
        /// <returns>ID</returns>
        public override byte GetId()
        {
            return 20;
        }
        /// <summary>
        /// Convert this tag to E-NBT format
        /// </summary>
        /// <returns>E-NBT representation</returns>
        public override string ToString()
        {
            // Only the element count is shown. For example, 3 values print as "[3 doubles]", not
            // the values themselves.
            return "[" + Data.Length + " doubles]";
        }
        /// <summary>
        /// Copy this tag
        /// </summary>
        /// <returns>Copy</returns>
        public override NbtBase Copy()
        {
            // Copying into a new array means the copy and the original do not share storage, so
            // changing one leaves the other intact.
            double[] arr = new double[Data.Length];
            Array.Copy(Data, 0, arr, 0, Data.Length);
            return new NbtTagDoubleArray(GetName(), arr);
        }
    }
    
    /// <summary>
    /// NBT tag end tag
    /// </summary>
    public class NbtTagEnd : NbtBase
    {
        
        /// <summary>
        /// Create a new tag
        /// </summary>
        public NbtTagEnd() : base(null) { }
        
        /// <summary>
        /// Deserialize this tag
        /// </summary>
        /// <param name="stream">Byte stream</param>
        public override void Load(LBinary.UByteBuffer stream) { }
        /// <summary>
        /// Serialize this tag
        /// </summary>
        /// <param name="stream">Byte stream</param>
        public override void Write(LBinary.UByteBuffer stream) { }
        
        /// <summary>
        /// Get ID of tag
        /// </summary>
        /// <returns>ID</returns>
        public override byte GetId()
        {
            // ID 0 marks the end of a compound. Compound Load stops reading children when it meets
            // this ID.
            return 0;
        }
        /// <summary>
        /// Convert this tag to E-NBT format
        /// </summary>
        /// <returns>E-NBT representation</returns>
        public override string ToString()
        {
            // An end tag carries no payload, so both Load and Write do nothing and only its ID
            // matters.
            return "END";
        }
        /// <summary>
        /// Copy this tag
        /// </summary>
        /// <returns>Copy</returns>
        public override NbtBase Copy()
        {
            return new NbtTagEnd();
        }
    }
    
    /// <summary>
    /// NBT tag error tag
    /// </summary>
    public class NbtTagError : NbtBase
    {
        
        /// <summary>
        /// Create a new tag
        /// </summary>
        public NbtTagError() : base(null) { }
        
        /// <summary>
        /// Deserialize this tag
        /// </summary>
        /// <param name="stream">Byte stream</param>
        public override void Load(LBinary.UByteBuffer stream) { }
        /// <summary>
        /// Serialize this tag
        /// </summary>
        /// <param name="stream">Byte stream</param>
        public override void Write(LBinary.UByteBuffer stream) { }
        
        /// <summary>
        /// Get ID of tag
        /// </summary>
        /// <returns>ID</returns>
        public override byte GetId()
        {
            // ID 255 sets this tag apart from every data tag ID shown, and it has no payload
            // either.
            return 255;
        }
        /// <summary>
        /// Convert this tag to E-NBT format
        /// </summary>
        /// <returns>E-NBT representation</returns>
        public override string ToString()
        {
            return "ERROR";
        }
        /// <summary>
        /// Copy this tag
        /// </summary>
        /// <returns>Copy</returns>
        public override NbtBase Copy()
        {
            return new NbtTagEnd();
        }
    }
    
    /// <summary>
    /// NBT float tag
    /// </summary>
    public class NbtTagFloat : NbtBase
    {
        public float Data;
        
        /// <summary>
        /// Create new unnamed tag
        /// </summary>
        public NbtTagFloat() : base(null)
        {
            Data = 0;
        }
        /// <param name="name">Tag name</param>
        public NbtTagFloat(string name) : base(name)
        {
            Data = 0;
        }
        /// <summary>
        /// Create new tag
        /// </summary>
        /// <param name="name">Tag name</param>
        /// <param name="data">Tag value</param>
        public NbtTagFloat(string name, float data) : base(name)
        {
            Data = data;
        }
        
        /// <summary>
        /// Deserialize this tag
        /// </summary>
        /// <param name="stream">Byte stream</param>
        public override void Load(LBinary.UByteBuffer stream)
        {
            // One 'f' value is read, the same format Write uses for this tag.
            Data = (float) stream.ReadUnpack('f');
        }
        /// <summary>
        /// Serialize this tag
        /// </summary>
        /// <param name="stream">Byte stream</param>
        public override void Write(LBinary.UByteBuffer stream)
        {
            stream.AppendPack('f', Data);
        }
        
        /// <summary>
        /// Get ID of tag
        /// </summary>
        /// <returns>ID</returns>
        public override byte GetId()
        {
            return 8;
        }
        /// <summary>
        /// Convert this tag to E-NBT format
        /// </summary>
        /// <returns>E-NBT representation</returns>
        public override string ToString()
        {
            // The invariant culture is used here for the same reason as in the double tag, so the
            // decimal separator does not depend on locale.
            return Data.ToString(System.Globalization.CultureInfo.InvariantCulture);
        }
        
        /// <summary>
        /// Copy this tag
        /// </summary>
        /// <returns>Copy</returns>
        public override NbtBase Copy()
        {
            return new NbtTagFloat(GetName(), Data);
        }
    }
    
    /// <summary>
    /// NBT float array tag
    /// </summary>
    public class NbtTagFloatArray : NbtBase
    {
        public float[] Data;
        
        /// <summary>
        /// Create new unnamed tag
        /// </summary>
        public NbtTagFloatArray() : base(null)
        {
            Data = Array.Empty<float>();
        }
        /// <param name="name">Tag name</param>
        public NbtTagFloatArray(string name) : base(name)
        {
            Data = Array.Empty<float>();
        }
        /// <summary>
        /// Create new tag
        /// </summary>
        /// <param name="name">Tag name</param>
        /// <param name="data">Tag value</param>
        public NbtTagFloatArray(string name, float[] data) : base(name)
        {
            Data = data;
        }
        
        /// <summary>
        /// Deserialize this tag
        /// </summary>
        /// <param name="stream">Byte stream</param>
        public override void Load(LBinary.UByteBuffer stream)
        {
            // The array layout is the same as for doubles: an int count, then the elements. The
            // capacity is capped at 1024 for the same reason.
            int length = stream.ReadUnpack('i').ToInt32();
            List<float> values = new List<float>(Math.Min(length, 1024));
            for (int i = 0; i < length; i++)
            {
                values.Add((float) stream.ReadUnpack('f'));
            }
            Data = values.ToArray();
        }
        /// <summary>
        /// Serialize this tag
        /// </summary>
        /// <param name="stream">Byte stream</param>
        public override void Write(LBinary.UByteBuffer stream)
        {
            // The count is written before the elements so Load knows how many 'f' values to read.
            stream.AppendPack('i', Data.Length);
            foreach (float val in Data)
            {
                stream.AppendPack('f', val);
            }
        }
        
        /// <summary>
        /// Get ID of tag
        /// </summary>
        /// <returns>ID</returns>
        public override byte GetId()
        {
            return 19;
        }
        /// <summary>
        /// Convert this tag to E-NBT format
        /// </summary>
        /// <returns>E-NBT representation</returns>
        public override string ToString()
        {
            return "[" + Data.Length + " floats]";
        }
        /// <summary>
        /// Copy this tag
        /// </summary>
        /// <returns>Copy</returns>
        public override NbtBase Copy()
        {
            // A fresh array keeps the copy independent of the original's buffer.
            float[] arr = new float[Data.Length];
            Array.Copy(Data, 0, arr, 0, Data.Length);
            return new NbtTagFloatArray(GetName(), arr);
        }
    }
    
    /// <summary>
    /// NBT int tag
    /// </summary>
    public class NbtTagInt : NbtBase
    {
        public int Data;
        
        /// <summary>
        /// Create new unnamed tag
        /// </summary>
        public NbtTagInt() : base(null)
        {
            Data = 0;
        }
        /// <param name="name">Tag name</param>
        public NbtTagInt(string name) : base(name)
        {
            Data = 0;
        }
        /// <summary>
        /// Create new tag
        /// </summary>
        /// <param name="name">Tag name</param>
        /// <param name="data">Tag value</param>
        public NbtTagInt(string name, int data) : base(name)
        {
            Data = data;
        }
        
        /// <summary>
        /// Deserialize this tag
        /// </summary>
        /// <param name="stream">Byte stream</param>
        public override void Load(LBinary.UByteBuffer stream)
        {
            // A single 'i' value is read. The same format character is used for the length prefix
            // of array tags.
            Data = (int) stream.ReadUnpack('i');
        }
        /// <summary>
        /// Serialize this tag
        /// </summary>
        /// <param name="stream">Byte stream</param>
        public override void Write(LBinary.UByteBuffer stream)
        {
            stream.AppendPack('i', Data);
        }
        
        /// <summary>
        /// Get ID of tag
        /// </summary>
        /// <returns>ID</returns>
        public override byte GetId()
        {
            return 4;
        }
        /// <summary>
        /// Convert this tag to E-NBT format
        /// </summary>
        /// <returns>E-NBT representation</returns>
        public override string ToString()
        {
            // ints have no decimal separator, so the current culture has no effect on this text.
            return Data.ToString();
        }
        
        /// <summary>
        /// Copy this tag
        /// </summary>
        /// <returns>Copy</returns>
        public override NbtBase Copy()
        {
            return new NbtTagInt(GetName(), Data);
        }
    }
    
    /// <summary>
    /// NBT int array tag
    /// </summary>
    public class NbtTagIntArray : NbtBase
    {
        public int[] Data;
        
        /// <summary>
        /// Create new unnamed tag
        /// </summary>
        public NbtTagIntArray() : base(null)
        {
            Data = Array.Empty<int>();
        }
        /// <param name="name">Tag name</param>
        public NbtTagIntArray(string name) : base(name)
        {
            Data = Array.Empty<int>();
        }
        /// <summary>
        /// Create new tag
        /// </summary>
        /// <param name="name">Tag name</param>
        /// <param name="data">Tag value</param>
        public NbtTagIntArray(string name, int[] data) : base(name)
        {
            Data = data;
        }
        
        /// <summary>
        /// Deserialize this tag
        /// </summary>
        /// <param name="stream">Byte stream</param>
        public override void Load(LBinary.UByteBuffer stream)
        {
            // The count and the elements are both read as 'i' values. The initial capacity is
            // capped at 1024 so a large stated count only grows the list as data is actually read.
            int length = stream.ReadUnpack('i').ToInt32();
            List<int> values = new List<int>(Math.Min(length, 1024));
            for (int i = 0; i < length; i++)
            {
                values.Add((int) stream.ReadUnpack('i'));
            }
            Data = values.ToArray();
        }
        /// <summary>
        /// Serialize this tag
        /// </summary>
        /// <param name="stream">Byte stream</param>
        public override void Write(LBinary.UByteBuffer stream)
        {
            // The count goes first, then each element, all in the 'i' format.
            stream.AppendPack('i', Data.Length);
            foreach (int val in Data)
            {
                stream.AppendPack('i', val);
            }
        }
        
        /// <summary>
        /// Get ID of tag
        /// </summary>
        /// <returns>ID</returns>
        public override byte GetId()
        {
            return 15;
        }
        /// <summary>
        /// Convert this tag to E-NBT format
        /// </summary>
        /// <returns>E-NBT representation</returns>
        public override string ToString()
        {
            return "[" + Data.Length + " ints]";
        }
        /// <summary>
        /// Copy this tag
        /// </summary>
        /// <returns>Copy</returns>
        public override NbtBase Copy()
        {
            // Copying into a new array means later changes to one tag's array never show in the
            // other.
            int[] arr = new int[Data.Length];
            Array.Copy(Data, 0, arr, 0, Data.Length);
            return new NbtTagIntArray(GetName(), arr);
        }
    }
}
