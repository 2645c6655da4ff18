/*
 * Stores named byte blobs in one SQLite table named "Data", with columns Name and Data, inside a
 * database in the given folder, and adds NBT serialization on top. The constructor creates the
 * folder, database and table when they are absent, so the other methods can assume all three
 * exist. Raw reads and writes on the table run under one lock. The generic overloads build an
 * instance by reflection and fill it from the compressed NBT that GetData returns, while SaveData
 * takes the reverse path through SetData.
 */
using System;
using Sputnik.LUtils;
using Sputnik.LNbt;
using Sputnik.LInterfaces;

namespace Sputnik.LSqLite
{
    public class USqLiteData
    {
        public USqLiteData(string fldr)
        {
            _lock = new object();
            if (!Sputnik.LFileSystem.UIo.Directory.Exists(fldr))
            {
                Sputnik.LFileSystem.UIo.Directory.CreateDirectory(fldr);
            }
            _sql = new USqLite(fldr);
            if (!_sql.DatabaseExists("Data"))
            {
                _sql.CreateDatabase("Data", false);
            }
            _sql.SwitchDatabase("Data");
            if (!_sql.TableExists("Data"))
            {
                _sql.CreateTable("Data", "Name TEXT, Data BLOB");
            }
        }

        public bool HasData(string name)
        {
            lock (_lock)
            {
                // The name is bound to parameter @1 rather than spliced into the clause. A null
                // reader is treated the same as no matching row, and only the first matching row
                // is read.
                using var read = _sql.SelectSafe("Data", "where Name = @1", name);
                if (read == null)
                    return false;
                if (read.Read())
                    return (byte[])read["Data"] != null;
                return false;
            }
        }

        public byte[] GetData(string name)
        {
            lock (_lock)
            {
                using var read = _sql.SelectSafe("Data", "where Name = @1", name);
                if (read == null)
                    return UBinaryUtils.EmptyArray;
                if (read.Read())
                {
                    byte[] res = (byte[])read["Data"];
                    return res ?? UBinaryUtils.EmptyArray;
                }
                return UBinaryUtils.EmptyArray;
            }
        }

        public T GetData<T>(string name)
        {
            // T must have a parameterless constructor. If the instance is not IUNbtSerializable,
            // default(T) is returned before the store is read.
            var result = Activator.CreateInstance<T>() as IUNbtSerializable;
            if (result == null)
            {
                return default(T);
            }
            // A missing name or a null blob gives the empty array here, and that array is still
            // passed to ReadCompressed.
            byte[] arr = GetData(name);
            var nbt = UNbtUtils.ReadCompressed(arr);
            result.ReadFromNbt(nbt);
            return (T)(object)result;
        }

        public T GetData<T>(string name, params object[] args)
        {
            // The args select which constructor of T is invoked.
            var result = Activator.CreateInstance(typeof(T), args) as IUNbtSerializable;
            if (result == null)
            {
                return default(T);
            }
            byte[] arr = GetData(name);
            var nbt = UNbtUtils.ReadCompressed(arr);
            result.ReadFromNbt(nbt);
            return (T)(object)result;
        }

        public bool TryGetData(string name, out byte[] data)
        {
            lock (_lock)
            {
                using var read = _sql.SelectSafe("Data", "where Name = @1", name);
                if (read == null)
                {
                    data = UBinaryUtils.EmptyArray; return false;
                }
                if (read.Read())
                {
                    byte[] res = (byte[])read["Data"];
                    if (res == null)
                    {
                        data = UBinaryUtils.EmptyArray; return false;
                    }
                    data = res; return true;
                }
                data = UBinaryUtils.EmptyArray; return false;
            }
        }

        public bool TryGetData<T>(string name, out T data)
        {
            var result = Activator.CreateInstance<T>() as IUNbtSerializable;
            if (result == null)
            {
                data = default(T); return false;
            }
            // True here only means T is IUNbtSerializable. It does not show that a row for name
            // exists, unlike the byte[] TryGetData, which returns false when no blob is found.
            byte[] arr = GetData(name);
            var nbt = UNbtUtils.ReadCompressed(arr);
            result.ReadFromNbt(nbt);
            data = (T)(object)result;
            return true;
        }

        public bool TryGetData<T>(string name, out T data, params object[] args)
        {
            var result = Activator.CreateInstance(typeof(T), args) as IUNbtSerializable;
            if (result == null)
            {
                data = default(T); return false;
            }
            byte[] arr = GetData(name);
            var nbt = UNbtUtils.ReadCompressed(arr);
            result.ReadFromNbt(nbt);
            data = (T)(object)result;
            return true;
        }

        public void SetData(string name, byte[] data)
        {
            lock (_lock)
            {
                // Deleting before inserting replaces any earlier entry, so writes through this
                // method leave one row per name. Holding the lock keeps the two steps from
                // interleaving with other locked calls on this instance.
                _sql.DeleteSafe("Data", "where Name = @1", name);
                _sql.InsertSafe("Data", new object[] { name, data });
            }
        }

        public void SaveData(string name, IUNbtSerializable data)
        {
            // The object writes into a fresh compound, which is compressed and stored under name.
            // GetData<T> undoes these steps in reverse order.
            var nbt = new NbtTagCompound();
            data.WriteToNbt(nbt);
            var arr = UNbtUtils.WriteCompressed(nbt);
            SetData(name, arr);
        }

        private readonly USqLite _sql;

        /// <summary>
        /// Serializes every access to _sql made by this instance.
        /// </summary>
        private readonly object _lock;
    }
}
