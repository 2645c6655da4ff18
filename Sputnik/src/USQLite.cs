/*
 * Keeps a set of SQLite database files from one folder open as connections, stored in _dbs under
 * their names, with one selected as the current database that every table, query and transaction
 * method runs on. The constructor resets state and then opens each .db file in the folder;
 * CreateDatabase and LoadDatabase add more, SwitchDatabase selects one, and Dispose closes them
 * all. With no database selected, the methods return -2, null, an empty result, false or 0, and
 * they turn exceptions into -3, null or 0 instead of throwing. The Safe variants bind their values
 * as numbered parameters @1, @2, ... through SanitizeObjectArrayForQuery, and every table name
 * passes through QuoteIdentifier.
 */
using Sputnik.LEngine;
using Sputnik.LFileSystem;
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SQLite;
using System.Globalization;

namespace Sputnik
{
    public class USQLite
    {
        /// <summary>
        /// Folder prefix joined to file names by plain concatenation, so it must end with a
        /// separator: "data" and "users" would give "datausers.db", not "data/users.db".
        /// </summary>
        private readonly string _fldr;

        /// <summary>
        /// Open connections, keyed by the database name exactly as passed to LoadDatabase. It is
        /// set to a new instance by Init, so it is never null after construction.
        /// </summary>
        private UAv _dbs;

        /// <summary>
        /// The connection every query runs on, taken from _dbs by SwitchDatabase; null means no
        /// database is selected and is what the -2 checks test.
        /// </summary>
        private SQLiteConnection _currentDatabase;

        /// <summary>
        /// Key in _dbs of the selected connection, or the empty string when none is selected.
        /// </summary>
        public string CurrentDatabase { get; private set; }

        /// <summary>
        /// Init must run before LoadDatabases, because LoadDatabases stores connections into _dbs,
        /// which Init creates.
        /// </summary>
        public USQLite(string fldr)
        {
            _fldr = fldr;

            Init();

            LoadDatabases();
        }

        /// <summary>
        /// Closes and disposes each stored connection, skipping entries that hold no
        /// SQLiteConnection. It then empties _dbs without disposing again and calls Init, which
        /// clears the selection. The folder is not reloaded, so the instance stays empty until
        /// LoadDatabases or LoadDatabase is called.
        /// </summary>
        public void Dispose()
        {
            foreach (var kv in _dbs.GetHash())
            {
                var connection = kv.Value.GetObject<SQLiteConnection>();
                if(connection != null)
                {
                    connection.Close();
                    connection.Dispose();
                }
            }

            _dbs.ClearNoDispose();

            Init();
        }

        /// <summary>
        /// Replaces _dbs with a new instance without closing the connections it held; Dispose
        /// closes them before calling this.
        /// </summary>
        public void Init()
        {
            _currentDatabase = null;
            CurrentDatabase = "";

            _dbs = new UAv();
        }

        /// <summary>
        /// Adds ".db" unless the name already ends with it in any letter case: "Users" gives _fldr
        /// + "Users.db", while "users.DB" stays as it is. Callers keep the name as given for the
        /// _dbs key, so "users" and "users.db" reach the same file under two separate keys.
        /// </summary>
        public string DatabaseNameToFile(string dbName)
        {
            if (!dbName.ToLower().EndsWith(".db"))
            {
                dbName += ".db";
            }

            var file = _fldr + dbName;
            return file;
        }

        /// <summary>
        /// Creates the file if it is missing. If the file exists and deleteIfExists is false, it is
        /// kept as it is. Either way the method ends by opening a new connection through
        /// LoadDatabase, so the result is LoadDatabase's, or false on any exception.
        /// </summary>
        public bool CreateDatabase(string dbName, bool deleteIfExists = false)
        {
            try
            {
                var file = DatabaseNameToFile(dbName);        
                if (!UIo.File.Exists(file))
                {
                    SQLiteConnection.CreateFile(file);
                }
                else if (deleteIfExists)
                {
                    // A stored connection keeps the file open, so it is closed and disposed before
                    // the delete. If it was the selected one, the selection is cleared so that
                    // later queries do not run on a disposed connection.
                    if (_dbs.KeyExists(dbName))
                    {
                        var oldConnection = _dbs.Get(dbName).GetObject<SQLiteConnection>();
                        if (oldConnection != null)
                        {
                            if (_currentDatabase == oldConnection)
                            {
                                _currentDatabase = null;
                                CurrentDatabase = "";
                            }
                            oldConnection.Close();
                            oldConnection.Dispose();
                        }
                    }
                    UIo.File.Delete(file);
                    SQLiteConnection.CreateFile(file);
                }
                // Set inside LoadDatabase replaces any entry already stored under dbName.
                return LoadDatabase(dbName);
            }
            catch
            {
                return false;
            }
        }

        public bool DeleteDatabase(string dbName)
        {
            try
            {
                return true;
            }
            catch
            {
                return false;
            }
        }

        /// <summary>
        /// Builds a version 3 connection string with the path in double quotes, opens it and stores
        /// it under dbName. Returns false if building or opening throws, and in that case nothing
        /// is stored.
        /// </summary>
        public bool LoadDatabase(string dbName)
        {
            try
            {
                var file = DatabaseNameToFile(dbName);
                var connection = new SQLiteConnection("Data Source=\"" + file + "\";Version=3;");
                connection.Open();

                _dbs.Set(dbName, USv.FromRawObject(connection));
                return true;
            }
            catch
            {
                return false;
            }
        }

        /// <summary>
        /// Returns the number of .db files that failed to open, not the number loaded: of three
        /// files, one failing gives 1. Other files in the folder are ignored. Each connection is
        /// keyed by the file name without its extension, so "Users.DB" is stored as "Users".
        /// </summary>
        public int LoadDatabases()
        {
            var retval = 0;
            var files = UIo.Directory.GetFiles(_fldr);
            foreach (var file in files)
            {
                var fileName = UIo.Path.GetFileName(file);
                if (fileName.ToLower().EndsWith(".db"))
                {
                    var dbName = UIo.Path.GetFileNameWithoutExtension(fileName);
                    if (!LoadDatabase(dbName))
                    {
                        retval = retval + 1;
                    }
                }
            }
            return retval;
        }

        /// <summary>
        /// Checks only the loaded entries in _dbs, not whether a file exists on disk.
        /// </summary>
        public bool DatabaseExists(string dbName)
        {
            return _dbs.KeyExists(dbName);
        }

        /// <summary>
        /// Choosing the already selected name returns true at once. An unknown name, or an entry
        /// that holds no SQLiteConnection, returns false and leaves the current selection
        /// unchanged.
        /// </summary>
        public bool SwitchDatabase(string dbName)
        {
            if(CurrentDatabase == dbName)
            {
                return true;
            }

            if(!_dbs.KeyExists(dbName))
            {
                return false;
            }

            var connectionSv = _dbs.Get(dbName);
            var connection = connectionSv.GetObject<SQLiteConnection>();

            if(connection == null)
            {
                return false;
            }

            _currentDatabase = connection;
            CurrentDatabase = dbName;

            return true;
        }

        // keyDefs - "Id Integer, Name text, Blob Blob";
        public int CreateTable(string tableName, string keyDefs)
        {
            if(_currentDatabase == null)
            {
                return -2;
            }

            // keyDefs goes in verbatim between the parentheses. With "if not exists", an existing
            // table is left unchanged, and the result is whatever Query returns, including -3 on
            // bad definitions.
            var query = "Create Table if not exists " + QuoteIdentifier(tableName) + " (" + keyDefs + ")";
            var results = Query(query);

            return results;
        }

        public int DeleteTable(string tableName)
        {
            if (_currentDatabase == null)
            {
                return -2;
            }
            // With "if exists", dropping a missing table is not an error.
            var query = "Drop Table if exists " + QuoteIdentifier(tableName);
            var results = Query(query);

            return results;
        }

        public UAv GetTableInfo(string tableName)
        {
            if (_currentDatabase == null)
            {
                return new UAv();
            }

            using (var cmd = new SQLiteCommand("PRAGMA table_info(" + QuoteIdentifier(tableName) + ");", _currentDatabase))
            {
                var dt = new DataTable();
                try
                {
                    var sda = new SQLiteDataAdapter(cmd);
                    sda.Fill(dt);

                    var output = new UAv();

                    for (var i = 0; i < dt.Rows.Count; i++)
                    {
                        var row = dt.Rows[i];
                        var columnIndex = new UAv();

                        foreach (DataColumn column in dt.Columns)
                        {
                            // DBNull values, such as a column with no default, become the empty
                            // string through ToString.
                            var index = row[column.ColumnName].ToString();
                            columnIndex.Set(column.ColumnName, new USv(index));
                        }

                        output.Push(columnIndex);
                    }
                    return output;
                }
                catch
                {
                    return new UAv();
                }
            }
        }

        /// <summary>
        /// Returns only the column names, in declaration order; Insert and InsertSafe rely on this
        /// order for their column lists.
        /// </summary>
        public UAv GetTableColumns(string tableName)
        {
            if (_currentDatabase == null)
            {
                return new UAv();
            }

            using (var cmd = new SQLiteCommand("PRAGMA table_info(" + QuoteIdentifier(tableName) + ");", _currentDatabase))
            {
                var dt = new DataTable();
                try
                {
                    var sda = new SQLiteDataAdapter(cmd);
                    sda.Fill(dt);

                    var output = new UAv();

                    for (var i = 0; i < dt.Rows.Count; i++)
                    {
                        output.Push(dt.Rows[i]["name"].ToString());
                    }

                    return output;
                }
                catch
                {
                    return new UAv();
                }
            }
            
        }

        public bool TableExists(string tableName)
        {
            if (_currentDatabase == null)
            {
                return false;
            }
            using (var cmd = new SQLiteCommand("PRAGMA table_info(" + QuoteIdentifier(tableName) + ");", _currentDatabase))
            {
                try
                {
                    var result = cmd.ExecuteScalar();

                    return result != null;
                }
                catch
                {
                    return false;
                }
            }
        }

        /// <summary>
        /// The column list is every column of the table, in declaration order, so query must give
        /// raw value text for all of them in that order. For columns Id and Name it becomes Insert
        /// into "t" (Id, Name) values (query). A missing table gives an empty column list, the
        /// statement fails, and the result is -3. Otherwise the result is the number of affected
        /// rows.
        /// </summary>
        public int Insert(string tableName, string query)
        {
            try
            {
                if (_currentDatabase == null)
                {
                    return -2;
                }

                var columns = GetTableColumns(tableName);
                var set = columns.JoinArray(", ");

                using (var cmd = new SQLiteCommand("", _currentDatabase))
                {
                    cmd.CommandText = "Insert into " + QuoteIdentifier(tableName) + " (" + set + ") values (" + query + ")";

                    var results = cmd.ExecuteNonQuery();
                    return results;
                }
            }
            catch
            {
                return -3;
            }
        }

        public int InsertSafe(string tableName, params object[] values)
        {
            try
            {
                if (_currentDatabase == null)
                {
                    return -2;
                }

                var columns = GetTableColumns(tableName);
                var set = columns.JoinArray(", ");

                using (var cmd = new SQLiteCommand("", _currentDatabase))
                {
                    // Parameters are bound before CommandText is set; they stay on the command
                    // when its text changes.
                    var args = SanitizeObjectArrayForQuery(cmd, values);

                    cmd.CommandText = "Insert into " + QuoteIdentifier(tableName) + " (" + set + ") values (" + args + ")";

                    var results = cmd.ExecuteNonQuery();
                    return results;
                }
            }
            catch
            {
                return -3;
            }
        }

        /// <summary>
        /// Runs a statement that returns no rows and gives the affected row count, -2 with no
        /// database selected, or -3 on any exception. Delete, Update, CreateTable and DeleteTable
        /// pass these codes through unchanged.
        /// </summary>
        public int Query(string query)
        {
            try
            {
                if (_currentDatabase == null)
                {
                    return -2;
                }

                using (var cmd = new SQLiteCommand(query, _currentDatabase))
                {
                    var results = cmd.ExecuteNonQuery();
                    return results;
                }
            }
            catch
            {
                return -3;
            }
        }

        public int QuerySafe(string query, params object[] values)
        {
            try
            {
                if (_currentDatabase == null)
                {
                    return -2;
                }

                using (var cmd = new SQLiteCommand(query, _currentDatabase))
                {
                    // The query text must already contain the placeholders @1 to @n in the order
                    // of values; the returned placeholder list is not used here.
                    SanitizeObjectArrayForQuery(cmd, values);

                    var results = cmd.ExecuteNonQuery();
                    return results;
                }
            }
            catch
            {
                return -3;
            }
        }

        /// <summary>
        /// Returns an open reader that the caller must read and dispose, or null with no database
        /// selected or on failure.
        /// </summary>
        public SQLiteDataReader Read(string query)
        {
            try
            {
                if (_currentDatabase == null)
                {
                    return null;
                }

                using (var cmd = new SQLiteCommand(query, _currentDatabase))
                {
                    var results = cmd.ExecuteReader();
                    return results;
                }
            }
            catch
            {
                return null;
            }
        }

        public SQLiteDataReader ReadSafe(string query, params object[] values)
        {
            try
            {
                if (_currentDatabase == null)
                {
                    return null;
                }

                using (var cmd = new SQLiteCommand(query, _currentDatabase))
                {
                    // The query must reference @1 to @n, matching the order of values.
                    SanitizeObjectArrayForQuery(cmd, values);

                    var results = cmd.ExecuteReader();
                    return results;
                }
            }
            catch
            {
                return null;
            }
        }

        public SQLiteDataReader Select(string tableName, string args, int count = -1)
        {
            try
            {
                if (_currentDatabase == null)
                {
                    return null;
                }

                // A count of -1 means no limit, and any other value is appended as LIMIT. For args
                // "where Id > 3" and count 10 the query is select * from "t" where Id > 3 LIMIT
                // 10. LIMIT 0 returns no rows, and in SQLite another negative limit means no
                // limit.
                var appendix = "";
                if (count != -1)
                {
                    appendix = "LIMIT " + count.ToString();
                }

                var results = Read("select * from " + QuoteIdentifier(tableName) + " " + args + " " + appendix);
                return results;
            }
            catch
            {
                return null;
            }
        }

        public SQLiteDataReader SelectSafe(string tableName, string args, params object[] values)
        {
            try
            {
                if (_currentDatabase == null)
                {
                    return null;
                }

                using (var cmd = new SQLiteCommand("", _currentDatabase))
                {
                    // args must use the placeholders @1 to @n for the bound values.
                    SanitizeObjectArrayForQuery(cmd, values);

                    cmd.CommandText = "select * from " + QuoteIdentifier(tableName) + " " + args;
                    var results = cmd.ExecuteReader();
                    return results;
                }
            }
            catch
            {
                return null;
            }
        }

        public SQLiteDataReader SelectSafeN(string tableName, int count, string args, params object[] values)
        {
            try
            {
                if (_currentDatabase == null)
                {
                    return null;
                }

                // Same limit rule as Select: -1 adds no LIMIT clause, and any other count is
                // appended after args.
                var appendix = "";
                if (count != -1)
                {
                    appendix = "LIMIT " + count.ToString();
                }

                using (var cmd = new SQLiteCommand("", _currentDatabase))
                {
                    var objs = SanitizeObjectArrayForQuery(cmd, values);

                    cmd.CommandText = "select * from " + QuoteIdentifier(tableName) + " " + args + " " + appendix;
                    var results = cmd.ExecuteReader();
                    return results;
                }
            }
            catch
            {
                return null;
            }
        }

        public SQLiteDataReader SelectSafeOrder(string tableName, string args, string order, params object[] values)
        {
            try
            {
                if (_currentDatabase == null)
                {
                    return null;
                }

                using (var cmd = new SQLiteCommand("", _currentDatabase))
                {
                    SanitizeObjectArrayForQuery(cmd, values);

                    // order goes in verbatim after args, for example "order by Name desc".
                    cmd.CommandText = "select * from " + QuoteIdentifier(tableName) + " " + args + " " + order;

                    var results = cmd.ExecuteReader();
                    return results;
                }
            }
            catch
            {
                return null;
            }
        }

        public SQLiteDataReader SelectSafeOrderN(string tableName, int count, string args, string order, params object[] values)
        {
            try
            {
                if (_currentDatabase == null)
                {
                    return null;
                }

                var appendix = "";
                if (count != -1)
                {
                    appendix = "LIMIT " + count.ToString();
                }

                using (var cmd = new SQLiteCommand("", _currentDatabase))
                {
                    var objs = SanitizeObjectArrayForQuery(cmd, values);

                    // The order text comes before LIMIT, because SQL requires ORDER BY ahead of
                    // LIMIT.
                    cmd.CommandText = "select * from " + QuoteIdentifier(tableName) + " " + args + " " + order + " " + appendix;

                    var results = cmd.ExecuteReader();
                    return results;
                }
            }
            catch
            {
                return null;
            }
        }

        public int Count(string tableName, string args)
        {
            try
            {
                if (_currentDatabase == null)
                {
                    return 0;
                }

                // Counts matching rows by reading every row through Read rather than using
                // COUNT(*). A result of 0 covers no matches, no database selected, and failure
                // alike.
                using (var results = Read("select * from " + QuoteIdentifier(tableName) + " " + args))
                {
                    if (results == null)
                    {
                        return 0;
                    }

                    var index = 0;
                    while(results.Read())
                    {
                        index++;
                    }

                    return index;
                }
            }
            catch
            {
                return 0;
            }
        }

        public int CountSafe(string tableName, string args, params object[] values)
        {
            try
            {
                if (_currentDatabase == null)
                {
                    return 0;
                }

                // Same as Count, with values bound through ReadSafe, so args must use @1 to @n.
                using (var results = ReadSafe("select * from " + QuoteIdentifier(tableName) + " " + args, values))
                {
                    if (results == null)
                    {
                        return 0;
                    }

                    var index = 0;
                    while (results.Read())
                    {
                        index++;
                    }

                    return index;
                }
            }
            catch
            {
                return 0;
            }
        }

        public int Delete(string tableName, string query)
        {
            try
            {
                if (_currentDatabase == null)
                {
                    return -2;
                }
                // query is the raw tail after the table name, usually a where clause; an empty
                // query deletes every row.
                var results = Query("Delete From " + QuoteIdentifier(tableName) + " " + query);
                return results;
            }
            catch
            {
                return -3;
            }
        }

        public int DeleteSafe(string tableName, string query, params object[] values)
        {
            try
            {
                if (_currentDatabase == null)
                {
                    return -2;
                }
                // The values fill the placeholders @1 to @n in query through QuerySafe.
                var results = QuerySafe("Delete From " + QuoteIdentifier(tableName) + " " + query, values);
                return results;
            }
            catch
            {
                return -3;
            }
        }

        public int Update(string tableName, string set, string query)
        {
            try
            {
                if (_currentDatabase == null)
                {
                    return -2;
                }
                // set and query are raw text: set "Name = 'x'" and query "where Id = 1" give
                // Update "t" set Name = 'x' where Id = 1.
                var results = Query("Update " + QuoteIdentifier(tableName) + " set " + set + " " + query);
                return results;
            }
            catch
            {
                return -3;
            }
        }

        public int UpdateSafe(string tableName, string set, string query, params object[] values)
        {
            try
            {
                if (_currentDatabase == null)
                {
                    return -2;
                }
                // One placeholder sequence covers both texts in the order of values, for example
                // set "Name = @1" with query "where Id = @2".
                var results = QuerySafe("Update " + QuoteIdentifier(tableName) + " set " + set + " " + query, values);
                return results;
            }
            catch
            {
                return -3;
            }
        }

        public int Begin()
        {
            try
            {
                if (_currentDatabase == null)
                {
                    return -2;
                }
                // Starts a transaction on the connection selected right now. Selecting another
                // database before End leaves the transaction open on this one. In SQLite a second
                // Begin without End throws, giving -3.
                using (var cmd = new SQLiteCommand("Begin", _currentDatabase))
                {
                    var results = cmd.ExecuteNonQuery();
                    return results;
                }
            }
            catch
            {
                return -3;
            }
        }

        public int End()
        {
            try
            {
                if (_currentDatabase == null)
                {
                    return -2;
                }
                // In SQLite, END is the same as COMMIT; it fails with -3 when no transaction is
                // open.
                using (var cmd = new SQLiteCommand("End", _currentDatabase))
                {
                    var results = cmd.ExecuteNonQuery();
                    return results;
                }
            }
            catch
            {
                return -3;
            }
        }

        private static string QuoteIdentifier(string name)
        {
            // Wraps the name in double quotes and doubles any quote inside it, so my"t becomes
            // "my""t". A null name becomes "".
            return "\"" + (name ?? "").Replace("\"", "\"\"") + "\"";
        }

        // Binds the values as numbered parameters and returns their placeholders
        public string SanitizeObjectArrayForQuery(SQLiteCommand cmd, object[] values)
        {
            // Each value gets the next number, starting from @1. A binary USv and a raw byte[] are
            // bound as a blob with their length. Null is bound as SQL NULL. Any other value is
            // bound as text through ToString, so 42 is bound as "42". For example, (5, null, a
            // 3-byte array) returns "@1, @2, @3". An empty values array returns "" and binds
            // nothing.
            var lobjs = new List<string>();
            var current = 1;
            for (var i = 0; i < values.Length; i++)
            {
                var val = values[i];
                if(val is USv)
                {
                    var sv = (USv)val;
                    var type = sv.Type;
                    if(type == LEnums.USvType.Binary)
                    {
                        var key = "@" + current.ToString();
                        lobjs.Add(key);

                        var buf = sv.ToBinary().Data;
                        cmd.Parameters.Add(key, DbType.Binary, buf.Length).Value = buf;

                        current = current + 1;
                    }
                    else
                    {
                        var iv = sv.ToString();
                        var key = "@" + current.ToString();
                        lobjs.Add(key);

                        cmd.Parameters.Add(key, DbType.String).Value = iv;
                        current = current + 1;
                    }
                }
                else if(val is byte[])
                {
                    var key = "@" + current.ToString();
                    lobjs.Add(key);

                    var buf = val as byte[];
                    cmd.Parameters.Add(key, DbType.Binary, buf.Length).Value = buf;

                    current = current + 1;
                }
                else
                {
                    // A null value becomes DBNull.Value, because the provider needs DBNull to
                    // write an SQL NULL.
                    var iv = val == null ? null : val.ToString();
                    var key = "@" + current.ToString();
                    lobjs.Add(key);

                    cmd.Parameters.Add(key, DbType.String).Value = (object)iv ?? DBNull.Value;
                    current = current + 1;
                }
            }
            var output = string.Join(", ", lobjs);
            lobjs.Clear();

            return output;
        }

        /// <summary>
        /// Returns "True" or "False" wrapped in double quotes.
        /// </summary>
        private string SanitizeBoolForQuery(bool value)
        {
            return SanitizeStringForQuery(value ? "True" : "False");
        }

        /// <summary>
        /// Wraps the value in double quotes as it stands: abc becomes "abc".
        /// </summary>
        private string SanitizeStringForQuery(string value)
        {
            return "\"" + value + "\"";
        }

        private string SanitizeIntPtrForQuery(IntPtr value)
        {
            return value.ToString();
        }

        private string SanitizeUIntPtrForQuery(UIntPtr value)
        {
            return value.ToString();
        }

        private string SanitizeInt64ForQuery(long value)
        {
            return value.ToString();
        }

        private string SanitizeUInt64ForQuery(ulong value)
        {
            return value.ToString();
        }

        /// <summary>
        /// InvariantCulture keeps the decimal point a period in every locale, so 1.5 gives "1.5"
        /// and not "1,5".
        /// </summary>
        private string SanitizeFloatForQuery(float value)
        {
            return value.ToString(CultureInfo.InvariantCulture);
        }

        private string SanitizeDoubleForQuery(double value)
        {
            return value.ToString(CultureInfo.InvariantCulture);
        }

        /// <summary>
        /// Turns a value into literal SQL text. Signed integers widen to long, and byte and the
        /// unsigned types widen to ulong, before becoming digits. Bool and char are quoted,
        /// floating point uses the invariant format, and null or any type not listed gives the
        /// quoted empty string.
        /// </summary>
        private string SanitizeObjectForQuery(object obj)
        {
            if(obj == null)
            {
                return SanitizeStringForQuery("");
            }

            if(obj is bool)
            {
                return SanitizeBoolForQuery((bool)obj);
            }
            if(obj is char)
            {
                return SanitizeStringForQuery(((char)obj).ToString(CultureInfo.InvariantCulture));
            }
            if(obj is byte)
            {
                return SanitizeUInt64ForQuery((byte)obj);
            }
            if(obj is sbyte)
            {
                return SanitizeInt64ForQuery((sbyte)obj);
            }
            if(obj is short)
            {
                return SanitizeInt64ForQuery((short)obj);
            }
            if(obj is int)
            {
                return SanitizeInt64ForQuery((int)obj);
            }
            if(obj is long)
            {
                return SanitizeInt64ForQuery((long)obj);
            }
            if(obj is ushort)
            {
                return SanitizeUInt64ForQuery((ushort)obj);
            }
            if(obj is uint)
            {
                return SanitizeUInt64ForQuery((uint)obj);
            }
            if(obj is ulong)
            {
                return SanitizeUInt64ForQuery((ulong)obj);
            }
            if(obj is float)
            {
                return SanitizeFloatForQuery((float)obj);
            }
            if(obj is double)
            {
                return SanitizeDoubleForQuery((double)obj);
            }
            if(obj is IntPtr)
            {
                return SanitizeIntPtrForQuery((IntPtr)obj);
            }
            if(obj is UIntPtr)
            {
                return SanitizeUIntPtrForQuery((UIntPtr)obj);
            }
            if(obj is string)
            {
                return SanitizeStringForQuery((string)obj);
            }

            return SanitizeStringForQuery("");
        }

        /// <summary>
        /// Formats a USv by its Type, with the same results as SanitizeObjectForQuery; the Null
        /// type and any type not listed in the switch give the quoted empty string.
        /// </summary>
        private string SanitizeSvForQuery(USv sv)
        {
            switch (sv.Type)
            {
                case LEnums.USvType.Null:
                {
                    return SanitizeStringForQuery("");
                }
                case LEnums.USvType.Bool:
                {
                    return SanitizeBoolForQuery((bool)sv);
                }
                case LEnums.USvType.Char:
                {
                    return SanitizeStringForQuery(sv.ToChar().ToString());
                }
                case LEnums.USvType.Int64:
                {
                    return SanitizeInt64ForQuery((long)sv);
                }
                case LEnums.USvType.UInt64:
                {
                    return SanitizeUInt64ForQuery((ulong)sv);
                }
                case LEnums.USvType.IntPtr:
                {
                    return SanitizeIntPtrForQuery((IntPtr)sv);
                }
                case LEnums.USvType.UIntPtr:
                {
                    return SanitizeUIntPtrForQuery((UIntPtr)sv);
                }
                case LEnums.USvType.Float:
                {
                    return SanitizeFloatForQuery((float)sv);
                }
                case LEnums.USvType.Double:
                {
                    return SanitizeDoubleForQuery((double)sv);
                }
                case LEnums.USvType.String:
                {
                    return SanitizeStringForQuery((string)sv);
                }
            }
            return SanitizeStringForQuery("");
        }

    }
}
