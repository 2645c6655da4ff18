/*
 * Holds a named set of preference values in one script array and persists it either as JSON text
 * or, when built in binary mode, as the "PREF" marker followed by serialized octets. Load and Save
 * pick the format from that mode and go through the From/To conversions. The typed getters return
 * an empty, zero or false default for missing keys, and the setters wrap each value in a script
 * value. Most public members take a private lock, but the conversion methods do not, so they rely
 * on callers such as Save and Load to hold it.
 */
using System;
using Sputnik.LBinary;
using Sputnik.LEngine;
using Sputnik.LEnums;
using Sputnik.LFileSystem;
using Sputnik.LInterfaces;
using Sputnik.LUtils;
using System.Threading;

namespace Sputnik.LWrappers
{
    public class UPrefs : IUDisposable
    {
        public UPrefs()
        {
            // The binary flag is fixed per instance here and in the bool constructor; it decides
            // both the file format and how SetBinary stores byte arrays.
            _lock = new object();
            Raw = new UAv();
            Pretty = true;
            this.IsDisposed = false;
            _binary = false;
        }

        public UPrefs(UAv raw) : this()
        {
            this.Raw = raw;
        }

        public UPrefs(bool binary) : this()
        {
            _binary = binary;
        }

        public bool IsDisposed { get; set; }
        /// <summary>
        /// Disposal only sets the flag; nothing is released, and no other member here checks it.
        /// </summary>
        public void Dispose()
        {
            if (IsDisposed) { return; }
            IsDisposed = true;
        }

        public long Count
        {
            get { return Raw.Count; }
        }

        public bool Pretty { get; set; }

        public UAv Raw { get; private set; }

        #region VARIABLES

        private readonly object _lock;
        private readonly bool _binary;

        #endregion

        #region STATIC

        private const string Magic = "PREF";

        #endregion

        /// <summary>
        /// Replaces the whole store from JSON text, so keys absent from the text are not kept.
        /// </summary>
        public void FromString(string str)
        {
            using (var json = new USerializerJson())
            {
                // Objects are decoded as arrays (the ObjectAsArray option); any top-level
                // result that is not an array empties the store instead of keeping old values.
                json.SetDecodeOptions(USerializerJson.JsonDecodeOptions.ObjectAsArray, false);
                var raw = json.Unserialize(str);
                if (raw.Type == USvType.Array) { Raw = raw.GetArray(); }
                else { Raw.Clear(); }
            }
        }

        public override string ToString()
        {
            using (var json = new USerializerJson())
            {
                var sv = new USv(Raw);
                // Pretty is true by default from the constructor, so output is indented unless the
                // caller turns it off.
                if (Pretty) { json.SetEncodeOptions(USerializerJson.JsonEncodeOptions.PrettyPrint); }
                json.Serialize(sv);
                var str = json.ToString();
                return str;
            }
        }

        public void FromBinary(byte[] data)
        {
            // The store is emptied first, so an empty buffer, a wrong marker or a payload that is
            // not an array all leave it empty instead of keeping earlier values.
            Raw.Clear();
            using (UByteBuffer buffer = new UByteBuffer(data))
            {
                if (!buffer.CanReadBt()) { return; }
                var magic = buffer.ReadBt();
                if (magic != Magic) { return; }
                var ot = buffer.ReadOctets();
                var raw = USv.UnserializeOctets(ot);
                if (raw.Type == USvType.Array)
                {
                    Raw = raw.GetArray();
                }
            }
        }

        public byte[] ToBinary()
        {
            using (UByteBuffer buffer = new UByteBuffer())
            {
                // The marker followed by one octet block is exactly the order FromBinary reads
                // back.
                buffer.AppendTb(Magic);
                buffer.AppendOctets(Raw.SerializeOctets());
                return buffer.ReadAll();
            }
        }

        public void Save(string fileName)
        {
            lock (_lock)
            {
                if (_binary)
                {
                    var bin = ToBinary();
                    // A failed write is retried after a 1 ms sleep; after the 101st failure the
                    // method returns without saving and without reporting an error.
                    var tries = 0;
                    while (!UIo.File.WriteAllBytesSafe(fileName, bin))
                    {
                        tries++;
                        Thread.Sleep(1);
                        if (tries > 100) { return; }
                    }
                }
                else
                {
                    var str = ToString();
                    var tries = 0;
                    while (!UIo.File.WriteAllTextSafe(fileName, str))
                    {
                        tries++;
                        Thread.Sleep(1);
                        if (tries > 100) { return; }
                    }
                }
            }
        }

        public void Load(string fileName)
        {
            lock (_lock)
            {
                // A missing file is treated as an empty store rather than an error.
                if (UIo.File.Exists(fileName))
                {
                    if (_binary)
                    {
                        FromBinary(UIo.File.ReadAllBytes(fileName));
                    }
                    else
                    {
                        FromString(UIo.File.ReadAllText(fileName));
                    }
                }
                else
                {
                    Raw.Clear();
                }
            }
        }

        public void Clear()
        {
            lock (_lock)
            {
                Raw.Clear();
            }
        }

        public bool KeyExists(string name)
        {
            lock (_lock)
            {
                return Raw.KeyExists(name);
            }
        }

        public System.Linq.IOrderedEnumerable<System.Collections.Generic.KeyValuePair<string, USv>> GetHash()
        {
            lock (_lock)
            {
                return Raw.GetHash();
            }
        }

        public void Delete(string name)
        {
            lock (_lock)
            {
                if (!Raw.KeyExists(name)) { return; }
                Raw.Delete(name);
            }
        }

        #region GET

        public USv GetSv(string name)
        {
            lock (_lock)
            {
                var p = Raw.Get(name);
                return p == null ? new USv() : p;
            }
        }

        public UAv GetAv(string name)
        {
            lock (_lock)
            {
                var p = Raw.Get(name);
                if (p == null) { return new UAv(); }
                // A missing key and a value of any non-array type both produce a fresh empty
                // array.
                if (p.Type != USvType.Array) { return new UAv(); }
                var a = p.GetArray();
                return a == null ? new UAv() : a;
            }
        }

        public UPrefs GetPrefs(string name)
        {
            lock (_lock)
            {
                // The nested array is wrapped in a new text-mode instance, because the UAv
                // constructor chains to the default one; the lock is reentrant, so the nested lock
                // in GetAv does not block.
                var a = GetAv(name);
                UPrefs p = new UPrefs(a);
                return p;
            }
        }

        public string GetString(string name)
        {
            lock (_lock)
            {
                var p = Raw.Get(name);
                // The explicit USv conversion does the typing; only a missing key gets the
                // empty-string default.
                return p is null ? "" : (string) p;
            }
        }

        public string GetStringEnc(string name, string password)
        {
            lock (_lock)
            {
                var p = Raw.Get(name);
                // Pairs with SetStringEnc: the stored string is passed to UStringUtils.Decrypt
                // with the given password.
                return p == null ? "" : UStringUtils.Decrypt((string) p, password);
            }
        }

        public int GetInteger(string name)
        {
            lock (_lock)
            {
                var p = Raw.Get(name);
                // This follows the GetString pattern: an absent key returns 0, and any other value
                // goes through USv's int conversion. The numeric and boolean getters below work
                // the same way.
                return p is null ? 0 : (int) p;
            }
        }

        public long GetIntegerLong(string name)
        {
            lock (_lock)
            {
                var p = Raw.Get(name);
                return p is null ? 0L : (long) p;
            }
        }

        public uint GetUInteger(string name)
        {
            lock (_lock)
            {
                var p = Raw.Get(name);
                return p is null ? 0u : (uint) p;
            }
        }

        public ulong GetUIntegerLong(string name)
        {
            lock (_lock)
            {
                var p = Raw.Get(name);
                return p is null ? 0ul : (ulong) p;
            }
        }

        public float GetFloat(string name)
        {
            lock (_lock)
            {
                var p = Raw.Get(name);
                return p is null ? 0f : (float) p;
            }
        }

        public double GetDouble(string name)
        {
            lock (_lock)
            {
                var p = Raw.Get(name);
                return p is null ? 0d : (double) p;
            }
        }

        public bool GetBoolean(string name)
        {
            lock (_lock)
            {
                var p = Raw.Get(name);
                return p is null ? false : (bool) p;
            }
        }

        public void SetBinary(string name, byte[] value)
        {
            lock (_lock)
            {
                // In binary mode the bytes are kept as a binary value; in text mode they become a
                // hex string that JSON can carry, and GetBinary decodes whichever form matches the
                // mode.
                Raw.Set(name, _binary ? new USv(value) : new USv(new UByteString(value).ToHexString()));
            }
        }

        public byte[] GetBinary(string name)
        {
            lock (_lock)
            {
                var p = Raw.Get(name);
                // Each mode accepts only its own stored form; a value of the other type, such as a
                // hex string read in binary mode, returns the empty array.
                if (_binary)
                {
                    if (p == null) { return UBinaryUtils.EmptyArray; }
                    if (p.Type != USvType.Binary) { return UBinaryUtils.EmptyArray; }
                    return p.ToByteArray();
                }
                else
                {
                    if (p == null) { return UBinaryUtils.EmptyArray; }
                    if (p.Type != USvType.String) { return UBinaryUtils.EmptyArray; }
                    var str = p.ToString();
                    return UByteString.FromHexString(str).Data;
                }
            }
        }
        
        #endregion

        #region SET

        public void SetSv(string name, USv value)
        {
            lock (_lock)
            {
                // Stores a clone rather than the caller's instance.
                Raw.Set(name, value.Clone());
            }
        }

        public void SetAv(string name, UAv value)
        {
            lock (_lock)
            {
                // The cast to object selects the object-taking Set overload for the cloned array.
                Raw.Set(name, (object) value.Clone());
            }
        }

        public void SetPrefs(string name, UPrefs prefs)
        {
            lock (_lock)
            {
                // The other instance's array goes through SetAv, so it is cloned; the nested lock
                // is reentrant.
                SetAv(name, prefs.Raw);
            }
        }

        public void SetString(string name, string value)
        {
            lock (_lock)
            {
                Raw.Set(name, new USv(value));
            }
        }

        public void SetStringEnc(string name, string value, string pass)
        {
            lock (_lock)
            {
                // Only the encrypted form is stored, so reading it back needs GetStringEnc with
                // the same password.
                var enc = UStringUtils.Encrypt(value, pass);
                Raw.Set(name, new USv(enc));
            }
        }

        public void SetInteger(string name, int value)
        {
            lock (_lock)
            {
                // Ints are widened to long for storage, as SetUInteger also does; GetInteger
                // converts back through USv's int cast.
                Raw.Set(name, new USv((long) value));
            }
        }

        public void SetIntegerLong(string name, long value)
        {
            lock (_lock)
            {
                Raw.Set(name, new USv(value));
            }
        }

        public void SetUInteger(string name, uint value)
        {
            lock (_lock)
            {
                Raw.Set(name, new USv((long) value));
            }
        }

        public void SetUIntegerLong(string name, ulong value)
        {
            lock (_lock)
            {
                Raw.Set(name, new USv(value));
            }
        }

        public void SetFloat(string name, float value)
        {
            lock (_lock)
            {
                Raw.Set(name, new USv(value));
            }
        }

        public void SetDouble(string name, double value)
        {
            lock (_lock)
            {
                Raw.Set(name, new USv(value));
            }
        }

        public void SetBoolean(string name, bool value)
        {
            lock (_lock)
            {
                Raw.Set(name, new USv(value));
            }
        }

        #endregion
    }
}
