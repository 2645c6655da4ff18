/*
 * Keeps named values as byte blobs in a SQLite table called "Data", which has a Name column and a
 * Data column and is reached through USqLite. Every setter turns its value into bytes, deletes the
 * rows for that name and inserts a new row. Every getter selects by name, decodes the Data column
 * of the first row, and falls back to an empty, zero or false value when there is no reader, no
 * row or too few bytes. Setters and getters work in typed pairs: a value must be read back with
 * the getter that matches the encoding it was written with. Every read and write runs under one
 * shared lock. The constructor must finish before any call, and Dispose releases the USqLite
 * instance.
 */
using System.Data.SQLite;
using Sputnik.LBinary;
using Sputnik.LEngine;
using Sputnik.LExtensions;
using Sputnik.LInterfaces;
using Sputnik.LMarshal;
using Sputnik.LSqLite;
using Sputnik.LUtils;
using Sputnik.UParser.LSpk;

namespace Sputnik.LWrappers
{
    /// <summary>
    /// Persistent preference storage using SQLite.
    /// </summary>
    public class USqlPrefs : IUDisposable
    {
        /// <summary>
        /// Serializes every access to _sql, so the delete-then-insert pair in a setter cannot
        /// interleave with another call on the same instance.
        /// </summary>
        private readonly object _lock;

        /// <summary>
        /// Owned by this instance and disposed in Dispose; every query goes through this one
        /// wrapper.
        /// </summary>
        private readonly USqLite _sql;

        /// <summary>
        /// The order matters: the database is created if needed before SwitchDatabase, and the
        /// table check comes after the switch so that it looks in the selected database.
        /// </summary>
        public USqlPrefs(string folder, string databaseName)
        {
            IsDisposed = false;
            _lock = new object();
            _sql = new USqLite(folder);
            if (!_sql.DatabaseExists(databaseName))
            {
                _sql.CreateDatabase(databaseName, false);
            }

            _sql.SwitchDatabase(databaseName);
            if (!_sql.TableExists("Data"))
            {
                // Name is declared without a unique constraint, so one row per name holds only
                // because each setter deletes before it inserts.
                _sql.CreateTable("Data", "Name TEXT, Data BLOB");
            }
        }

        public bool IsDisposed { get; set; }

        /// <summary>
        /// Can be called more than once; the flag is set before _sql is disposed, so later calls
        /// return without touching _sql again.
        /// </summary>
        public void Dispose()
        {
            if (IsDisposed)
            {
                return;
            }

            IsDisposed = true;
            _sql.Dispose();
        }

        public void Clear()
        {
            // Takes the lock so a clear cannot fall between a setter's delete and its insert.
            lock (_lock)
            {
                _sql.Delete("Data", "");
            }
        }

        public void Save()
        {
        }

        public bool KeyExists(string name)
        {
            lock (_lock)
            {
                using SQLiteDataReader sqlResult = _sql.SelectSafe("Data", "where Name = @1", new object[] { name });
                // SelectSafe can hand back null, and that case is treated as if the key were
                // absent.
                if (sqlResult == null)
                {
                    return false;
                }

                // The body returns on the first row, so this loop works as an if, and any later
                // duplicate rows are ignored.
                while (sqlResult.Read())
                {
                    return true;
                }

                return false;
            }
        }

        /// <summary>
        /// Removes every row with this name and then returns true.
        /// </summary>
        public bool Delete(string name)
        {
            lock (_lock)
            {
                _sql.DeleteSafe("Data", "where Name = @1", new object[] { name });
                return true;
            }
        }

        /// <summary>
        /// Reverses SetSv: the bytes of the first row are handed to USv.UnserializeOctets. A
        /// missing key, a null reader, or a null or empty blob gives a new empty USv instead.
        /// </summary>
        public USv GetSv(string name)
        {
            lock (_lock)
            {
                using SQLiteDataReader sqlResult = _sql.SelectSafe("Data", "where Name = @1", new object[] { name });
                if (sqlResult == null)
                {
                    return new USv();
                }

                while (sqlResult.Read())
                {
                    // The cast expects the column to hold a byte array, which is what every setter
                    // in this class stores.
                    byte[] octets = (byte[])sqlResult["Data"];
                    if ((octets == null) || (octets.Length == 0))
                    {
                        return new USv();
                    }

                    return LEngine.USv.UnserializeOctets(new UOctets(octets), null);
                }

                return new USv();
            }
        }

        /// <summary>
        /// Mirrors GetSv for arrays, decoding the bytes that SetAv produced with
        /// UAv.UnserializeOctets.
        /// </summary>
        public UAv GetAv(string name)
        {
            lock (_lock)
            {
                using SQLiteDataReader sqlResult = _sql.SelectSafe("Data", "where Name = @1", new object[] { name });
                if (sqlResult == null)
                {
                    return new UAv();
                }

                while (sqlResult.Read())
                {
                    byte[] octets = (byte[])sqlResult["Data"];
                    if ((octets == null) || (octets.Length == 0))
                    {
                        return new UAv();
                    }

                    return UAv.UnserializeOctets(new UOctets(octets), null);
                }

                return new UAv();
            }
        }

        /// <summary>
        /// Decodes with USpk.SpkEncoding, the same encoding SetString uses, so a value round-trips
        /// only while both sides keep that encoding.
        /// </summary>
        public string GetString(string name)
        {
            lock (_lock)
            {
                using SQLiteDataReader sqlResult = _sql.SelectSafe("Data", "where Name = @1", new object[] { name });
                if (sqlResult == null)
                {
                    return "";
                }

                while (sqlResult.Read())
                {
                    byte[] octet = (byte[])sqlResult["Data"];
                    if ((octet == null) || (octet.Length == 0))
                    {
                        return "";
                    }

                    return USpk.SpkEncoding.GetString(octet);
                }

                return "";
            }
        }

        /// <summary>
        /// Works in the reverse order of SetStringEnc: bytes become text through SpkEncoding, and
        /// that text is then passed to UStringUtils.Decrypt. It must be given the same password
        /// that was used to store the value.
        /// </summary>
        public string GetStringEnc(string name, string password)
        {
            lock (_lock)
            {
                using SQLiteDataReader sqlResult = _sql.SelectSafe("Data", "where Name = @1", new object[] { name });
                if (sqlResult == null)
                {
                    return "";
                }

                while (sqlResult.Read())
                {
                    byte[] octet = (byte[])sqlResult["Data"];
                    if ((octet == null) || (octet.Length == 0))
                    {
                        return "";
                    }

                    string t = USpk.SpkEncoding.GetString(octet);
                    return UStringUtils.Decrypt(t, password);
                }

                return "";
            }
        }

        /// <summary>
        /// A missing key returns 0, the same as a stored zero; call KeyExists to tell the two
        /// apart.
        /// </summary>
        public int GetInteger(string name)
        {
            lock (_lock)
            {
                using SQLiteDataReader sqlResult = _sql.SelectSafe("Data", "where Name = @1", new object[] { name });
                if (sqlResult == null)
                {
                    return 0;
                }

                while (sqlResult.Read())
                {
                    byte[] octet = (byte[])sqlResult["Data"];
                    // A blob shorter than Int32Size bytes, such as an empty one, returns 0 and is
                    // never passed to UnpackSingle.
                    if ((octet == null) || (octet.Length < UMarshalHelper.Int32Size))
                    {
                        return 0;
                    }

                    // The format code "E" must match the one SetInteger packs with, or the bytes
                    // will be read as a different layout.
                    return (int)UBitConverter.UnpackSingle("E", 0, octet);
                }

                return 0;
            }
        }

        /// <summary>
        /// Same pattern as GetInteger, but it needs at least Int64Size bytes and unpacks with "k",
        /// the code SetIntegerLong writes.
        /// </summary>
        public long GetIntegerLong(string name)
        {
            lock (_lock)
            {
                using SQLiteDataReader sqlResult = _sql.SelectSafe("Data", "where Name = @1", new object[] { name });
                if (sqlResult == null)
                {
                    return 0L;
                }

                while (sqlResult.Read())
                {
                    byte[] octet = (byte[])sqlResult["Data"];
                    if ((octet == null) || (octet.Length < UMarshalHelper.Int64Size))
                    {
                        return 0L;
                    }

                    return (long)UBitConverter.UnpackSingle("k", 0, octet);
                }

                return 0L;
            }
        }

        /// <summary>
        /// Unpacks with "N" to match SetUInteger, and needs at least Int32Size bytes.
        /// </summary>
        public uint GetUInteger(string name)
        {
            lock (_lock)
            {
                using SQLiteDataReader sqlResult = _sql.SelectSafe("Data", "where Name = @1", new object[] { name });
                if (sqlResult == null)
                {
                    return 0;
                }

                while (sqlResult.Read())
                {
                    byte[] octet = (byte[])sqlResult["Data"];
                    if ((octet == null) || (octet.Length < UMarshalHelper.Int32Size))
                    {
                        return 0;
                    }

                    return (uint)UBitConverter.UnpackSingle("N", 0, octet);
                }

                return 0;
            }
        }

        /// <summary>
        /// Unpacks with "K" to match SetUIntegerLong, and needs at least Int64Size bytes.
        /// </summary>
        public ulong GetUIntegerLong(string name)
        {
            lock (_lock)
            {
                using SQLiteDataReader sqlResult = _sql.SelectSafe("Data", "where Name = @1", new object[] { name });
                if (sqlResult == null)
                {
                    return 0L;
                }

                while (sqlResult.Read())
                {
                    byte[] octet = (byte[])sqlResult["Data"];
                    if ((octet == null) || (octet.Length < UMarshalHelper.Int64Size))
                    {
                        return 0L;
                    }

                    return (ulong)UBitConverter.UnpackSingle("K", 0, octet);
                }

                return 0L;
            }
        }

        /// <summary>
        /// Unpacks with "Y" to match SetFloat, and needs at least FloatSize bytes.
        /// </summary>
        public float GetFloat(string name)
        {
            lock (_lock)
            {
                using SQLiteDataReader sqlResult = _sql.SelectSafe("Data", "where Name = @1", new object[] { name });
                if (sqlResult == null)
                {
                    return 0f;
                }

                while (sqlResult.Read())
                {
                    byte[] octet = (byte[])sqlResult["Data"];
                    if ((octet == null) || (octet.Length < UMarshalHelper.FloatSize))
                    {
                        return 0f;
                    }

                    return (float)UBitConverter.UnpackSingle("Y", 0, octet);
                }

                return 0f;
            }
        }

        /// <summary>
        /// Unpacks with "R" to match SetDouble, and needs at least DoubleSize bytes. The 0f
        /// fallbacks widen to 0.0.
        /// </summary>
        public double GetDouble(string name)
        {
            lock (_lock)
            {
                using SQLiteDataReader sqlResult = _sql.SelectSafe("Data", "where Name = @1", new object[] { name });
                if (sqlResult == null)
                {
                    return 0f;
                }

                while (sqlResult.Read())
                {
                    byte[] octet = (byte[])sqlResult["Data"];
                    if ((octet == null) || (octet.Length < UMarshalHelper.DoubleSize))
                    {
                        return 0f;
                    }

                    return (double)UBitConverter.UnpackSingle("R", 0, octet);
                }

                return 0f;
            }
        }

        /// <summary>
        /// Unpacks the blob with "C" and treats any byte above zero as true: a stored 1 reads as
        /// true and a stored 0 reads as false. An empty blob gives false.
        /// </summary>
        public bool GetBoolean(string name)
        {
            lock (_lock)
            {
                using SQLiteDataReader sqlResult = _sql.SelectSafe("Data", "where Name = @1", new object[] { name });
                if (sqlResult == null)
                {
                    return false;
                }

                while (sqlResult.Read())
                {
                    byte[] octet = (byte[])sqlResult["Data"];
                    if ((octet == null) || (octet.Length == 0))
                    {
                        return false;
                    }

                    return UBitConverter.UnpackSingle("C", 0, octet).ToByte() > 0;
                }

                return false;
            }
        }

        /// <summary>
        /// The delete and the insert share one lock, so callers on this instance see either the old
        /// row or the new one, never both.
        /// </summary>
        public void SetBinary(string name, byte[] value)
        {
            lock (_lock)
            {
                _sql.DeleteSafe("Data", "where Name = @1", new object[] { name });
                // The values go in the column order from the constructor, Name first and then
                // Data.
                _sql.InsertSafe("Data", new object[] { name, value });
            }
        }

        /// <summary>
        /// Returns the stored bytes unchanged and applies no length check; a null column or a
        /// missing key gives UBinaryUtils.EmptyArray.
        /// </summary>
        public byte[] GetBinary(string name)
        {
            lock (_lock)
            {
                using SQLiteDataReader sqlResult = _sql.SelectSafe("Data", "where Name = @1", new object[] { name });
                if (sqlResult == null)
                {
                    return UBinaryUtils.EmptyArray;
                }

                while (sqlResult.Read())
                {
                    byte[] octet = (byte[])sqlResult["Data"];
                    return octet ?? UBinaryUtils.EmptyArray;
                }

                return UBinaryUtils.EmptyArray;
            }
        }

        /// <summary>
        /// Stores the Data bytes from SerializeOctets, which GetSv turns back into a USv.
        /// </summary>
        public void SetSv(string name, USv value)
        {
            lock (_lock)
            {
                _sql.DeleteSafe("Data", "where Name = @1", new object[] { name });
                _sql.InsertSafe("Data", new object[] { name, value.SerializeOctets().Data });
            }
        }

        public void SetAv(string name, UAv value)
        {
            lock (_lock)
            {
                _sql.DeleteSafe("Data", "where Name = @1", new object[] { name });
                _sql.InsertSafe("Data", new object[] { name, value.SerializeOctets().Data });
            }
        }

        public void SetString(string name, string value)
        {
            lock (_lock)
            {
                _sql.DeleteSafe("Data", "where Name = @1", new object[] { name });
                _sql.InsertSafe("Data", new object[] { name, USpk.SpkEncoding.GetBytes(value) });
            }
        }

        /// <summary>
        /// Encryption runs before the delete, so if Encrypt throws, the old row for the name is
        /// still there.
        /// </summary>
        public void SetStringEnc(string name, string value, string pass)
        {
            lock (_lock)
            {
                string txt = UStringUtils.Encrypt(value, pass);
                _sql.DeleteSafe("Data", "where Name = @1", new object[] { name });
                _sql.InsertSafe("Data", new object[] { name, USpk.SpkEncoding.GetBytes(txt) });
            }
        }

        /// <summary>
        /// Packs with "E"; GetInteger unpacks with the same code.
        /// </summary>
        public void SetInteger(string name, int value)
        {
            lock (_lock)
            {
                _sql.DeleteSafe("Data", "where Name = @1", new object[] { name });
                _sql.InsertSafe("Data", new object[] { name, UBitConverter.PackSingle("E", value) });
            }
        }

        public void SetIntegerLong(string name, long value)
        {
            lock (_lock)
            {
                _sql.DeleteSafe("Data", "where Name = @1", new object[] { name });
                _sql.InsertSafe("Data", new object[] { name, UBitConverter.PackSingle("k", value) });
            }
        }

        public void SetUInteger(string name, uint value)
        {
            lock (_lock)
            {
                _sql.DeleteSafe("Data", "where Name = @1", new object[] { name });
                _sql.InsertSafe("Data", new object[] { name, UBitConverter.PackSingle("N", value) });
            }
        }

        public void SetUIntegerLong(string name, ulong value)
        {
            lock (_lock)
            {
                _sql.DeleteSafe("Data", "where Name = @1", new object[] { name });
                _sql.InsertSafe("Data", new object[] { name, UBitConverter.PackSingle("K", value) });
            }
        }

        public void SetFloat(string name, float value)
        {
            lock (_lock)
            {
                _sql.DeleteSafe("Data", "where Name = @1", new object[] { name });
                _sql.InsertSafe("Data", new object[] { name, UBitConverter.PackSingle("Y", value) });
            }
        }

        public void SetDouble(string name, double value)
        {
            lock (_lock)
            {
                _sql.DeleteSafe("Data", "where Name = @1", new object[] { name });
                _sql.InsertSafe("Data", new object[] { name, UBitConverter.PackSingle("R", value) });
            }
        }

        /// <summary>
        /// true becomes 1 and false becomes 0 through ToInt, and the result is packed as a single
        /// byte value with "C" for GetBoolean.
        /// </summary>
        public void SetBoolean(string name, bool value)
        {
            lock (_lock)
            {
                _sql.DeleteSafe("Data", "where Name = @1", new object[] { name });
                _sql.InsertSafe("Data", new object[] { name, UBitConverter.PackSingle("C", ((byte)value.ToInt())) });
            }
        }
    }
}
