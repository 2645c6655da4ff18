/*
 * Keeps a set of SQLite database files from one folder open at the same time, keyed by name, and
 * runs commands against whichever one has been selected. The constructor opens each file in the
 * folder whose name ends in .db. CreateDatabase, LoadDatabase and DeleteDatabase change that set,
 * and SwitchDatabase picks the connection that the table, insert, query, select, count, delete,
 * update and transaction methods then use. Failures come back as return values instead of
 * exceptions: -2 when no database is selected, -3 when a command throws, and otherwise null
 * readers, empty arrays, false or 0. The ...Safe variants bind their values as numbered parameters
 * @1, @2 and so on, while the plain variants splice caller text straight into the SQL. Every
 * public method holds one shared lock, and because C# locks are reentrant, methods that call each
 * other under it do not block.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SQLite;
using System.Globalization;
using Sputnik.LEngine;
using Sputnik.LEnums;
using Sputnik.LFileSystem;

namespace Sputnik.LSqLite
{
    public class USqLite
    {
        /// <summary>
        /// Folder prefix that database names are appended to. It is joined without adding a
        /// separator, so it must end with its own separator for the files to land inside the
        /// folder.
        /// </summary>
        private readonly string _fldr;
        /// <summary>
        /// Map from database name (file name without .db) to a USv wrapping that database's open
        /// SQLiteConnection. Dispose, DeleteDatabase and SwitchDatabase read the connection back
        /// out with GetObject.
        /// </summary>
        private UAv _dbs;
        /// <summary>
        /// Connection that every table and query method runs on. Null means nothing is selected,
        /// and those methods then return -2, null, false, 0 or an empty array.
        /// </summary>
        private SQLiteConnection _currentDatabase;
        /// <summary>
        /// Single monitor guarding _dbs, _currentDatabase and CurrentDatabase across threads.
        /// </summary>
        private readonly object _lock;

        public USqLite(string fldr)
        {
            // The lock object must exist before Init runs, because Init locks on it.
            _lock = new object();
            _fldr = fldr;
            // Init creates the empty map that LoadDatabases fills, so the two calls must run in
            // this order.
            Init();
            LoadDatabases();
        }

        /// <summary>
        /// Name of the selected database as used as a key in _dbs, kept in step with
        /// _currentDatabase. An empty string means nothing is selected.
        /// </summary>
        public string CurrentDatabase { get; private set; }

        public void Dispose()
        {
            lock(_lock)
            {
                // Closes and disposes every open connection before the map is emptied, so no file
                // stays held open.
                foreach (var db in _dbs.GetHash())
                {
                    SQLiteConnection conn = db.Value.GetObject<SQLiteConnection>();
                    if(conn!=null)
                    {
                        conn.Close();
                        conn.Dispose();
                    }
                }

                // The connections were already closed above, so the map is only cleared here.
                _dbs.ClearNoDispose();

                // Resets the selection and swaps in a fresh map, leaving the object usable again
                // after a later LoadDatabase.
                Init();
            }
        }

        /// <summary>
        /// Clears the selection and replaces the name-to-connection map with a new empty one. It
        /// does not touch any connection already held in the old map.
        /// </summary>
        public void Init()
        {
            lock (_lock)
            {
                _currentDatabase = null;
                CurrentDatabase = "";
                _dbs = new UAv();
            }
        }

        /// <summary>
        /// Maps a database name to its file path. The ".db" test ignores case, so with _fldr
        /// "data/", the name "users" gives "data/users.db" and "Users.DB" gives "data/Users.DB"
        /// unchanged.
        /// </summary>
        public string DatabaseNameToFile(string dbName)
        {
            lock (_lock)
            {
                if(!dbName.ToLower().EndsWith(".db"))
                {
                    dbName = dbName + ".db";
                }
                string fpath = _fldr + dbName;
                return fpath;
            }
        }

        /// <summary>
        /// Makes sure the file exists and then opens it and adds it under dbName. An existing file
        /// is reused as is unless deleteIfExists is true. In that case DeleteDatabase first closes
        /// the loaded connection and removes the file, and an empty file is created again. The
        /// result is LoadDatabase's, and any exception gives false.
        /// </summary>
        public bool CreateDatabase(string dbName,bool deleteIfExists=false)
        {
            lock (_lock)
            {
                try
                {
                    string fpath = DatabaseNameToFile(dbName);

                    if(!UIo.File.Exists(fpath))
                    {
                        SQLiteConnection.CreateFile(fpath);
                    }
                    else if(deleteIfExists)
                    {
                        // Deleting first also clears the selection if this database was selected,
                        // so the caller must call SwitchDatabase again afterwards.
                        DeleteDatabase(dbName);
                        SQLiteConnection.CreateFile(fpath);
                    }

                    return LoadDatabase(dbName);
                } catch 
                {
                    return false;
                }
            }
        }

        public bool DeleteDatabase(string dbName)
        {
            lock (_lock)
            {
                try
                {
                    // A loaded database is closed and forgotten first, so its file is not held
                    // open when it is removed.
                    if (_dbs.KeyExists(dbName))
                    {
                        SQLiteConnection conn = _dbs.Get(dbName).GetObject<SQLiteConnection>();
                        if (conn != null)
                        {
                            conn.Close();
                            conn.Dispose();
                        }
                        _dbs.Delete(dbName);
                    }
                    // Clears the selection even when the name was not in the map, so the selection
                    // never points at a connection that was just closed.
                    if (CurrentDatabase == dbName)
                    {
                        _currentDatabase = null;
                        CurrentDatabase = "";
                    }

                    string fpath = DatabaseNameToFile(dbName);
                    if (UIo.File.Exists(fpath))
                    {
                        UIo.File.Delete(fpath);
                    }
                    // Succeeds only if the file is gone afterwards. A name that was never loaded
                    // and has no file also gives true.
                    return !UIo.File.Exists(fpath);
                }
                catch
                {
                    return false;
                }
            }
        }

        /// <summary>
        /// Opens a SQLite version 3 connection on the file for dbName and stores it in the map
        /// under that name. The path is wrapped in quotes inside the connection string. Any failure
        /// while building or opening the connection gives false, and nothing is stored then.
        /// </summary>
        public bool LoadDatabase(string dbName)
        {
            lock (_lock)
            {
                try
                {
                    string path = DatabaseNameToFile(dbName);

                    SQLiteConnection conn = new SQLiteConnection($"Data Source=\"{path}\";Version=3;");
                    conn.Open();

                    _dbs.Set(dbName, USv.FromRawObject(conn));

                    return true;
                }
                catch
                {
                    return false;
                }
            }
        }

        /// <summary>
        /// Scans the folder once and opens every file whose name ends in .db in any case, keyed by
        /// the name without its extension. For example, "shop.db" becomes the key "shop". The count
        /// of files that failed to open is returned, so 0 means all were loaded.
        /// </summary>
        public int LoadDatabases() //returns the number of failed loads
        {
            lock (_lock)
            {
                int failedLoads = 0;

                string[] files = UIo.Directory.GetFiles(_fldr);
                foreach (string file in files)
                {
                    string fname = UIo.Path.GetFileName(file);
                    if (fname.ToLower().EndsWith(".db"))
                    {
                        string dbName = UIo.Path.GetFileNameWithoutExtension(fname);
                        if(!LoadDatabase(dbName))
                        {
                            failedLoads++;
                        }
                    }
                }

                return failedLoads;
            }
        }

        /// <summary>
        /// Checks only whether a connection is loaded under this name, not whether a file exists on
        /// disk.
        /// </summary>
        public bool DatabaseExists(string dbName)
        {
            lock (_lock)
            {
                return _dbs.KeyExists(dbName);
            }
        }

        /// <summary>
        /// Makes the named loaded database the target of later commands. It returns false when the
        /// name is not loaded or holds no connection, and leaves the previous selection in place
        /// then. Because the initial name is "", SwitchDatabase("") returns true while nothing is
        /// selected.
        /// </summary>
        public bool SwitchDatabase(string dbName)
        {
            lock(_lock)
            {
                //don't need to do anything if the currently selected database is the selected one
                if (CurrentDatabase == dbName)
                {
                    return true;
                }

                //return false to indicate that the database we asked-for isn't loaded
                if (!_dbs.KeyExists(dbName))
                {
                    return false;
                }

                SQLiteConnection conn = _dbs.Get(dbName).GetObject<SQLiteConnection>();
                if(conn==null)
                {
                    return false;
                }

                _currentDatabase = conn;
                CurrentDatabase = dbName;

                return true;
            }
        }

        /// <summary>
        /// Creates the table only if it is absent. keyDefs is spliced in verbatim, so
        /// CreateTable("users", "id INTEGER PRIMARY KEY, name TEXT") runs Create Table if not
        /// exists "users" (id INTEGER PRIMARY KEY, name TEXT). The result is Query's return value,
        /// -3 on a bad definition.
        /// </summary>
        public int CreateTable(string tableName, string keyDefs)
        {
            lock (_lock)
            {
                if (_currentDatabase == null)
                {
                    return -2;
                }

                int value = Query("Create Table if not exists " + QuoteIdentifier(tableName) + " (" + keyDefs +")");
                return value;
            }
        }

        public int DeleteTable(string tableName)
        {
            lock (_lock)
            {
                if (_currentDatabase == null)
                {
                    return -2;
                }

                // "if exists" keeps dropping a missing table from counting as an error.
                int value = Query("Drop Table if exists " + QuoteIdentifier(tableName));
                return value;
            }
        }

        public UAv GetTableInfo(string tableName)
        {
            lock(_lock)
            {
                if(_currentDatabase==null)
                {
                    return new UAv();
                }

                using (var cmd = new SQLiteCommand($"PRAGMA table_info({QuoteIdentifier(tableName)});",_currentDatabase))
                {
                    var dt = new DataTable();
                    try
                    {
                        var adapter = new SQLiteDataAdapter(cmd);
                        adapter.Fill(dt);

                        UAv columns = new UAv();
                        for (int i = 0; i < dt.Rows.Count; i++)
                        {
                            DataRow row = dt.Rows[i];
                            UAv rowInfo = new UAv();
                            foreach (DataColumn column in dt.Columns)
                            {
                                // Every value is flattened to text, so numeric fields such as pk
                                // or notnull come back as strings like "1".
                                string val = row[column.ColumnName].ToString();
                                rowInfo.Set(column.ColumnName, new USv(val));
                            }

                            columns.Push(rowInfo);
                        }

                        return columns;
                    } catch
                    {
                        return new UAv();
                    }
                }
            }
        }

        public UAv GetTableColumns(string tableName)
        {
            lock(_lock)
            {
                if (_currentDatabase == null)
                {
                    return new UAv();
                }

                using (var cmd = new SQLiteCommand($"PRAGMA table_info({QuoteIdentifier(tableName)});", _currentDatabase))
                {
                    var dt = new DataTable();
                    try
                    {
                        var adapter = new SQLiteDataAdapter(cmd);
                        adapter.Fill(dt);

                        UAv columns = new UAv();
                        for (int i = 0; i < dt.Rows.Count; i++)
                        {
                            DataRow row = dt.Rows[i];
                            columns.Push((row["name"].ToString()));
                        }

                        return columns;
                    }
                    catch
                    {
                        return new UAv();
                    }
                }
            }
        }

        public bool TableExists(string tableName)
        {
            lock (_lock)
            {
                if (_currentDatabase == null)
                {
                    return false;
                }

                using (var cmd = new SQLiteCommand($"PRAGMA table_info({QuoteIdentifier(tableName)});", _currentDatabase))
                {
                    try
                    {
                        object o = cmd.ExecuteScalar();
                        return o!=null;
                    }
                    catch
                    {
                        return false;
                    }
                }
            }
        }
      

        /// <summary>
        /// Inserts one row into every column, in table order. query must be the raw value list, for
        /// example "1, 'bob'" for a table (id, name). An unknown table gives an empty column list,
        /// the resulting "() values (...)" statement fails, and -3 comes back.
        /// </summary>
        public int Insert(string tableName, string query)
        {
            lock(_lock)
            {
                try
                {
                    if (_currentDatabase == null)
                    {
                        return -2;
                    }

                    UAv columns = GetTableColumns(tableName);
                    // The names are joined unquoted, for example "id, name".
                    string columnsToStr = columns.JoinArray(", ");

                    using (SQLiteCommand c = new SQLiteCommand("", _currentDatabase))
                    {
                        c.CommandText = "Insert into " + QuoteIdentifier(tableName) + " (" + columnsToStr + ") values (" + query + ")";
                        int value = c.ExecuteNonQuery();
                        return value;
                    }
                } catch
                {
                    return -3;
                }
            }
        }

        public int InsertSafe(string tableName, params object[] values)
        {
            lock(_lock)
            {
                try
                {
                    if (_currentDatabase == null)
                    {
                        return -2;
                    }

                    //get the column names and turn them into a string for the query
                    UAv columns = GetTableColumns(tableName);
                    string columnsToStr = columns.JoinArray(", ");

                    using (SQLiteCommand c = new SQLiteCommand("", _currentDatabase))
                    {
                        string query = SanitizeObjectArrayForQuery(c, values);

                        c.CommandText = "Insert into " + QuoteIdentifier(tableName) + " (" + columnsToStr + ") values (" + query + ")";
                        int value = c.ExecuteNonQuery();
                        return value;
                    }
                }
                catch
                {
                    return -3;
                }
            }
        }

        /// <summary>
        /// Runs one statement on the selected connection and returns what ExecuteNonQuery reports.
        /// It returns -2 with no selection and -3 on any exception, so callers can tell those apart
        /// from a non-negative count.
        /// </summary>
        public int Query(string query)
        {
            lock(_lock)
            {
                try
                {
                    if (_currentDatabase == null)
                    {
                        return -2;
                    }

                    using (SQLiteCommand c = new SQLiteCommand(query, _currentDatabase))
                    {
                        return c.ExecuteNonQuery();
                    }
                }
                catch
                {
                    return -3;
                }
            }
        }

        public int QuerySafe(string query, params object[] values)
        {
            lock(_lock)
            {
                try
                {
                    if (_currentDatabase == null)
                    {
                        return -2;
                    }

                    using (SQLiteCommand c = new SQLiteCommand(query, _currentDatabase))
                    {
                        // The placeholder list returned here is not spliced in, because the query
                        // text is expected to reference the parameters itself.
                        SanitizeObjectArrayForQuery(c, values);
                        return c.ExecuteNonQuery();
                    }
                }
                catch
                {
                    return -3;
                }
            }
        }

        /// <summary>
        /// Returns an open reader on the selected connection for the caller to iterate and dispose.
        /// Null means no selection or a failed query, so callers must check for null before
        /// reading.
        /// </summary>
        public SQLiteDataReader Read(string query)
        {
            lock(_lock)
            {
                try
                {
                    if (_currentDatabase == null)
                    {
                        return null;
                    }

                    using (SQLiteCommand c = new SQLiteCommand(query, _currentDatabase))
                    {
                        var reader = c.ExecuteReader();
                        return reader;
                    }
                }
                catch
                {
                    return null;
                }
            }
        }

        public SQLiteDataReader ReadSafe(string query, params object[] values)
        {
            lock(_lock)
            {
                try
                {
                    if (_currentDatabase == null)
                    {
                        return null;
                    }

                    using (SQLiteCommand c = new SQLiteCommand(query, _currentDatabase))
                    {
                        SanitizeObjectArrayForQuery(c, values);
                        var reader = c.ExecuteReader();
                        return reader;
                    }
                }
                catch
                {
                    return null;
                }
            }
        }

        /// <summary>
        /// Builds "select * from" plus the quoted table, the raw args (for example "where age &gt;
        /// 3") and an optional limit, then delegates to Read. count -1 adds no limit, and count 10
        /// appends "LIMIT 10".
        /// </summary>
        public SQLiteDataReader Select(string tableName, string args, int count = -1)
        {
            lock(_lock)
            {
                try
                {
                    if (_currentDatabase == null)
                    {
                        return null;
                    }

                    string limiter = "";
                    if (count != -1)
                    {
                        limiter = $"LIMIT {count}";
                    }

                    var reader = Read("select * from " + QuoteIdentifier(tableName) + " " + args + " "+ limiter);
                    return reader;
                }
                catch
                {
                    return null;
                }
            }
        }

        public SQLiteDataReader SelectSafe(string tableName, string args, params object[] values)
        {
            lock(_lock)
            {
                try
                {
                    if (_currentDatabase == null)
                    {
                        return null;
                    }

                    using (SQLiteCommand c = new SQLiteCommand("", _currentDatabase))
                    {
                        // Parameters live on the command separately from its text, so binding them
                        // before CommandText is assigned still works.
                        SanitizeObjectArrayForQuery(c, values);
                        c.CommandText = "select * from " + QuoteIdentifier(tableName) + " " + args;
                        var reader = c.ExecuteReader();
                        return reader;
                    }
                }
                catch
                {
                    return null;
                }
            }
        }

        /// <summary>
        /// SelectSafe plus an optional limit. count -1 means unlimited, and any other value, for
        /// example 5, appends "LIMIT 5" after args.
        /// </summary>
        public SQLiteDataReader SelectSafeN(string tableName, int count, string args, params object[] values)
        {
            lock(_lock)
            {
                try
                {
                    if (_currentDatabase == null)
                    {
                        return null;
                    }

                    string limiter = "";
                    if (count != -1)
                    {
                        limiter = $"LIMIT {count}";
                    }

                    using (SQLiteCommand c = new SQLiteCommand("", _currentDatabase))
                    {
                        string query = SanitizeObjectArrayForQuery(c, values);

                        c.CommandText = "select * from " + QuoteIdentifier(tableName) + " " + args + " "+ limiter; 
                        var reader = c.ExecuteReader();
                        return reader;
                    }
                }
                catch
                {
                    return null;
                }
            }
        }

        /// <summary>
        /// Appends order after args, so order must be a full clause such as "order by name desc".
        /// It is spliced in unquoted.
        /// </summary>
        public SQLiteDataReader SelectSafeOrder(string tableName, string args, string order, params object[] values)
        {
            lock(_lock)
            {
                try
                {
                    if (_currentDatabase == null)
                    {
                        return null;
                    }

                    using (SQLiteCommand c = new SQLiteCommand("", _currentDatabase))
                    {
                        SanitizeObjectArrayForQuery(c, values);

                        c.CommandText = "select * from " + QuoteIdentifier(tableName) + " " + args + " " + order;
                        var reader = c.ExecuteReader();
                        return reader;
                    }
                }
                catch
                {
                    return null;
                }
            }
        }

        public SQLiteDataReader SelectSafeOrderN(string tableName, int count, string args, string order, params object[] values)
        {
            lock(_lock)
            {
                try
                {
                    if (_currentDatabase == null)
                    {
                        return null;
                    }

                    string limiter = "";
                    if (count != -1)
                    {
                        limiter = $"LIMIT {count}";
                    }

                    using (SQLiteCommand c = new SQLiteCommand("", _currentDatabase))
                    {
                        string query = SanitizeObjectArrayForQuery(c, values);

                        c.CommandText = "select * from " + QuoteIdentifier(tableName) + " " + args + " " + order + " " + limiter;
                        var reader = c.ExecuteReader();
                        return reader;
                    }
                }
                catch
                {
                    return null;
                }
            }
        }

        /// <summary>
        /// Counts matching rows by stepping through every row of a select, so the cost grows with
        /// the result size. No selection, a failed query and zero rows all return 0.
        /// </summary>
        public int Count(string tableName, string args)
        {
            lock(_lock)
            {
                try
                {
                    if (_currentDatabase == null)
                    {
                        return 0;
                    }

                    // Read takes the same lock again, which the reentrant lock allows. The using
                    // block disposes the reader when counting ends.
                    using (var reader = Read("select * from " + QuoteIdentifier(tableName) + " " + args))
                    {
                        if (reader == null)
                        {
                            return 0;
                        }

                        int count = 0;
                        while (reader.Read())
                        {
                            count++;
                        }

                        return count;
                    }
                }
                catch
                {
                    return 0;
                }
            }
        }

        public int CountSafe(string tableName, string args, params object[] values)
        {
            lock(_lock)
            {
                try
                {
                    if (_currentDatabase == null)
                    {
                        return 0;
                    }

                    using (var reader = ReadSafe("select * from " + QuoteIdentifier(tableName) + " " + args, values))
                    {
                        if (reader == null)
                        {
                            return 0;
                        }

                        int count = 0;
                        while (reader.Read())
                        {
                            count++;
                        }

                        return count;
                    }
                }
                catch
                {
                    return 0;
                }
            }
        }

        /// <summary>
        /// query is the raw tail after the table name, for example "where id = 3". An empty tail
        /// deletes every row in the table.
        /// </summary>
        public int Delete(string tableName, string query)
        {
            lock(_lock)
            {
                try
                {
                    if (_currentDatabase == null)
                    {
                        return -2;
                    }

                    int value = Query("Delete From " + QuoteIdentifier(tableName) + " " + query);
                    return value;
                }
                catch
                {
                    return -3;
                }
            }
        }

        public int DeleteSafe(string tableName, string query, params object[] values)
        {
            lock(_lock)
            {
                try
                {
                    if (_currentDatabase == null)
                    {
                        return -2;
                    }

                    int value = QuerySafe("Delete From " + QuoteIdentifier(tableName) + " " + query, values);
                    return value;
                }
                catch
                {
                    return -3;
                }
            }
        }

        /// <summary>
        /// Runs Update "table" set &lt;set&gt; &lt;query&gt;. set holds raw assignments such as
        /// "name = 'x'", and query holds an optional where clause. An empty query updates every
        /// row.
        /// </summary>
        public int Update(string tableName, string set, string query)
        {
            lock (_lock)
            {
                try
                {
                    if (_currentDatabase == null)
                    {
                        return -2;
                    }

                    int value = Query("Update " + QuoteIdentifier(tableName) + " set " + set + " " + query);
                    return value;
                }
                catch
                {
                    return -3;
                }
            }
        }

        public int UpdateSafe(string tableName, string set, string query, params object[] values)
        {
            lock (_lock)
            {
                try
                {
                    if (_currentDatabase == null)
                    {
                        return -2;
                    }

                    int value = QuerySafe("Update " + QuoteIdentifier(tableName) + " set " + set + " " + query, values);
                    return value;
                }
                catch
                {
                    return -3;
                }
            }
        }

        /// <summary>
        /// Starts a transaction on the selected connection. Commands between Begin and End must run
        /// on the same selection, because End commits on whatever connection is selected when it is
        /// called.
        /// </summary>
        public int Begin()
        {
            lock (_lock)
            {
                try
                {
                    if (_currentDatabase == null)
                    {
                        return -2;
                    }

                    using (SQLiteCommand cmd = new SQLiteCommand("Begin",_currentDatabase))
                    {
                        return cmd.ExecuteNonQuery();
                    }
                }
                catch
                {
                    return -3;
                }
            }
        }

        public int End()
        {
            lock (_lock)
            {
                try
                {
                    if (_currentDatabase == null)
                    {
                        return -2;
                    }

                    // "End" is SQLite's synonym for COMMIT.
                    using (SQLiteCommand cmd = new SQLiteCommand("End",_currentDatabase))
                    {
                        return cmd.ExecuteNonQuery();
                    }
                }
                catch
                {
                    return -3;
                }
            }
        }


        public string SanitizeObjectArrayForQuery(SQLiteCommand cmd, object[] values)
        {
            lock(_lock)
            {
                List<string> parameterValues = new List<string>();

                // i starts at 1 and rises once per value, so the nth value is always bound to @n.
                int i = 1;
                for (int j = 0; j < values.Length; j++)
                {
                    object val = values[j];

                    //if the value is a USv, we need to deal with it appropriately
                    if (val is USv sv)
                    {
                        USvType type = sv.Type;
                        // Binary USv values are bound as blobs with their byte length, and every
                        // other USv type is bound by its ToString text.
                        if (type == USvType.Binary)
                        {
                            string x = "@" + i;
                            parameterValues.Add(x);
                            byte[] data = sv.ToBinary().Data;
                            cmd.Parameters.Add(x, DbType.Binary, data.Length).Value = data;
                            i++;
                        }
                        else
                        {
                            string str = sv.ToString();
                            string x = "@" + i;
                            parameterValues.Add(x);
                            cmd.Parameters.Add(x, DbType.String).Value = str;
                            i++;
                        }
                    }
                    //byte arrays are top-level
                    else if (val is byte[] binary)
                    {
                        string x = "@" + i;
                        parameterValues.Add(x);
                        cmd.Parameters.Add(x, DbType.Binary, binary.Length).Value = binary;
                        i++;
                    }
                    else
                    {
                        // Numbers and other objects are also bound as text, for example 5 becomes
                        // "5", and SQLite's column affinity decides how they are stored. Null
                        // becomes a real SQL NULL through DBNull.
                        string str = val?.ToString();
                        string x = "@" + i;
                        parameterValues.Add(x);
                        cmd.Parameters.Add(x, DbType.String).Value = (object)str ?? DBNull.Value;
                        i++;
                    }
                }

                string values_ready = string.Join(", ", parameterValues);
                parameterValues.Clear();

                return values_ready;
            }
        }

        /// <summary>
        /// Encodes a bool as the quoted text "True" or "False".
        /// </summary>
        private string SanitizeBoolForQuery(bool value)
        {
            return SanitizeStringForQuery(value ? "True" : "False");
        }

        /// <summary>
        /// Wraps the value in double quotes and doubles any inner double quote, so a"b becomes
        /// "a""b". Null is treated as "", giving "".
        /// </summary>
        private string SanitizeStringForQuery(string value)
        {
            return "\"" + (value ?? "").Replace("\"", "\"\"") + "\"";
        }

        /// <summary>
        /// Quotes a table name as an SQLite identifier, doubling inner quotes so that my"tbl
        /// becomes "my""tbl". This keeps names with spaces or keywords usable in the statements
        /// built above.
        /// </summary>
        private static string QuoteIdentifier(string name)
        {
            return "\"" + (name ?? "").Replace("\"", "\"\"") + "\"";
        }

        private string SanitizeIntPtrForQuery(IntPtr value)
        {
            return value.ToString(); //requires pointer-size to be constant between the sanitizer and whatver binary is reading the database
        }
        private string SanitizeUIntPtrForQuery(UIntPtr value)
        {
            return value.ToString(); //requires pointer-size to be constant between the sanitizer and whatver binary is reading the database
        }

        private string SanitizeInt64ForQuery(long value)
        {
            return value.ToString();
        }

        private string SanitizeUInt64ForQuery(ulong value)
        {
            return value.ToString();
        }

        private string SanitizeFloatForQuery(float value)
        {
            // The invariant culture keeps the decimal point a dot, so 1.5 is written "1.5" even
            // where the current culture would write "1,5".
            return value.ToString(CultureInfo.InvariantCulture);
        }

        private string SanitizeDoubleForQuery(double value)
        {
            return value.ToString(CultureInfo.InvariantCulture);
        }

        /// <summary>
        /// Turns a boxed primitive into SQL literal text. Signed integer types widen to long and
        /// unsigned ones to ulong, so (sbyte)-3 gives "-3" and (byte)200 gives "200". Bools and
        /// chars become quoted strings. Null and any type not listed fall through to the quoted
        /// empty string "".
        /// </summary>
        private string SanitizeObjectForQuery(object obj)
        {
            if (obj == null)
            {
                return SanitizeStringForQuery("");
            }

            if (obj is bool b)
            {
                return SanitizeBoolForQuery(b);
            }
            else if (obj is char c)
            {
                return SanitizeStringForQuery(c.ToString(CultureInfo.InvariantCulture));
            }
            else if (obj is byte bb)
            {
                return SanitizeUInt64ForQuery(bb);
            }
            else if (obj is sbyte ssb)
            {
                return SanitizeInt64ForQuery(ssb);
            }
            else if (obj is short ss)
            {
                return SanitizeInt64ForQuery(ss);
            }
            else if (obj is int i)
            {
                return SanitizeInt64ForQuery(i);
            }
            else if (obj is long l)
            {
                return SanitizeInt64ForQuery(l);
            }
            else if (obj is ushort ush)
            {
                return SanitizeUInt64ForQuery(ush);
            }
            else if (obj is uint ui)
            {
                return SanitizeUInt64ForQuery(ui);
            }
            else if (obj is ulong ul)
            {
                return SanitizeUInt64ForQuery(ul);
            }
            else if (obj is float f)
            {
                return SanitizeFloatForQuery(f);
            }
            else if (obj is double d)
            {
                return SanitizeDoubleForQuery(d);
            }
            else if (obj is IntPtr ip)
            {
                return SanitizeIntPtrForQuery(ip);
            }
            else if (obj is UIntPtr ui64)
            {
                return SanitizeUIntPtrForQuery(ui64);
            }
            else if (obj is string str)
            {
                return SanitizeStringForQuery(str);
            }
           
            return SanitizeStringForQuery("");
        }

        /// <summary>
        /// Does the same conversion for a USv by its Type tag, casting to the matching primitive.
        /// The Null type and any type without a case, such as Binary, yield the quoted empty
        /// string.
        /// </summary>
        private string SanitizeSvForQuery(USv sv)
        {
            USvType type = sv.Type;
            switch (type)
            {
                case USvType.Null:
                    return SanitizeStringForQuery("");
                case USvType.Bool:
                    return SanitizeBoolForQuery((bool)sv);
                case USvType.Char:
                    return SanitizeStringForQuery(sv.ToChar().ToString(CultureInfo.InvariantCulture));
                case USvType.Int64:
                    return SanitizeInt64ForQuery((long)sv);
                case USvType.UInt64:
                    return SanitizeUInt64ForQuery((ulong)sv);
                case USvType.IntPtr:
                    return SanitizeIntPtrForQuery((IntPtr)sv);
                case USvType.UIntPtr:
                    return SanitizeUIntPtrForQuery((UIntPtr)sv);
                case USvType.Float:
                    return SanitizeFloatForQuery((float)sv);
                case USvType.Double:
                    return SanitizeDoubleForQuery((double)sv);
                case USvType.String:
                    return SanitizeStringForQuery((string)sv);
            }

            return SanitizeStringForQuery("");
        }
    }
}
