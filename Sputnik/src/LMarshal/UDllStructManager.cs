using System;
using System.Collections.Generic;
using Sputnik.LInterfaces;

namespace Sputnik.LMarshal
{
    /// <summary>
    /// The struct definitions a script has registered (dllstructcreatedef), keyed by lower-case
    /// name, and the factory for struct and union instances over them (UDllStruct). Nested
    /// "struct:Name" fields are resolved against the definitions registered at the time the
    /// outer definition is made.
    /// </summary>
    public partial class UDllStructManager : IUDisposable
    {
        private readonly Dictionary<string, UDllStructBase> _structs = new Dictionary<string, UDllStructBase>();
        private readonly List<string> _order = new List<string>();
        private readonly object _lock = new object();

        public UDllStructManager()
        {
            IsDisposed = false;
        }

        public bool IsDisposed { get; set; }

        private static string Key(string name)
        {
            return (name ?? "").Trim().ToLowerInvariant();
        }

        /// <summary>
        /// Parses def and registers it as name, replacing an earlier definition of that name.
        /// Returns false with err set when the name is empty or the definition cannot be read.
        /// </summary>
        public bool CreateDef(string name, string def, out string err)
        {
            string key = Key(name);
            if (key.Length == 0)
            {
                err = "a struct needs a name";
                return false;
            }

            lock (_lock)
            {
                var parsed = UDllStructBase.Parse(key, def, GetStruct, out err);
                if (parsed == null)
                    return false;
                if (!_structs.ContainsKey(key))
                    _order.Add(key);
                _structs[key] = parsed;
                err = null;
                return true;
            }
        }

        public bool StructExists(string name)
        {
            lock (_lock)
            {
                return _structs.ContainsKey(Key(name));
            }
        }

        /// <summary>
        /// Removes a definition. Instances made from it keep working.
        /// </summary>
        public bool DeleteStruct(string name)
        {
            string key = Key(name);
            lock (_lock)
            {
                if (!_structs.Remove(key))
                    return false;
                _order.Remove(key);
                return true;
            }
        }

        /// <summary>
        /// The definition registered as name (case ignored), or null.
        /// </summary>
        public UDllStructBase GetStruct(string name)
        {
            lock (_lock)
            {
                UDllStructBase def;
                return _structs.TryGetValue(Key(name), out def) ? def : null;
            }
        }

        /// <summary>
        /// Every registered definition, in the order they were first registered.
        /// </summary>
        public List<UDllStructBase> GetAllStructs()
        {
            lock (_lock)
            {
                var ret = new List<UDllStructBase>(_order.Count);
                foreach (var key in _order)
                    ret.Add(_structs[key]);
                return ret;
            }
        }

        /// <summary>
        /// A new struct of the named definition in freshly allocated, zeroed memory that the
        /// struct frees when disposed.
        /// </summary>
        public UDllStruct Create(string name, out string err)
        {
            return Make(name, false, IntPtr.Zero, out err);
        }

        /// <summary>
        /// A struct of the named definition laid over existing memory at pointer; that memory is
        /// neither cleared nor freed.
        /// </summary>
        public UDllStruct Create(string name, IntPtr pointer, out string err)
        {
            if (pointer == IntPtr.Zero)
            {
                err = "the pointer is null";
                return null;
            }
            return Make(name, false, pointer, out err);
        }

        /// <summary>
        /// Like Create, with every field of the definition at offset 0.
        /// </summary>
        public UDllStruct CreateUnion(string name, out string err)
        {
            return Make(name, true, IntPtr.Zero, out err);
        }

        public UDllStruct CreateUnion(string name, IntPtr pointer, out string err)
        {
            if (pointer == IntPtr.Zero)
            {
                err = "the pointer is null";
                return null;
            }
            return Make(name, true, pointer, out err);
        }

        private UDllStruct Make(string name, bool union, IntPtr pointer, out string err)
        {
            if (IsDisposed)
            {
                err = "the struct manager has been disposed";
                return null;
            }

            UDllStructBase def = GetStruct(name);
            if (def == null)
            {
                err = "there is no struct definition named '" + Key(name) + "'";
                return null;
            }

            if (union)
                def = def.AsUnion();

            err = null;
            return pointer == IntPtr.Zero ? new UDllStruct(def) : new UDllStruct(def, pointer, null);
        }

        public void Dispose()
        {
            if (IsDisposed)
                return;
            IsDisposed = true;
            lock (_lock)
            {
                _structs.Clear();
                _order.Clear();
            }
        }
    }
}
