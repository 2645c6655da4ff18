using System;
using MySql.Data.MySqlClient;

namespace PitbullPro
{
	/// <summary>
	/// The connection the tracker mirrors its list through (MySQL or MariaDB, over TCP). One
	/// connection is kept open and shared by every thread, one statement at a time; a dropped
	/// connection is opened again on the next statement.
	/// </summary>
	public class MySql : IDisposable
	{
		public bool UseMySql;
		public string MySqlHost;
		public int MySqlPort;
		public string MySqlDatabase;
		public string MySqlUsername;
		public string MySqlPassword;

		private MySqlConnection _connection;
		private readonly object _connectionLock = new object();

		public MySql()
		{
			UseMySql = false;
			MySqlHost = "127.0.0.1";
			MySqlPort = 3306;
			MySqlDatabase = "";
			MySqlUsername = "";
			MySqlPassword = "";
		}

		/// <summary>
		/// The connection string built from the fields.
		/// </summary>
		public string ConnectionString
		{
			get
			{
				var b = new MySqlConnectionStringBuilder
				{
					Server = MySqlHost,
					Port = (uint) (MySqlPort > 0 ? MySqlPort : 3306),
					Database = MySqlDatabase,
					UserID = MySqlUsername,
					Password = MySqlPassword,
					SslMode = MySqlSslMode.Disabled,
					CharacterSet = "utf8",
					ConnectionTimeout = 5
				};
				return b.ConnectionString;
			}
		}

		/// <summary>
		/// Connects with the fields set; false when UseMySql is off or the server refuses.
		/// </summary>
		public bool Init()
		{
			if (!UseMySql) { return false; }
			lock (_connectionLock)
			{
				Close();
				try
				{
					_connection = new MySqlConnection(ConnectionString);
					_connection.Open();
					return true;
				}
				catch (Exception)
				{
					Close();
					return false;
				}
			}
		}

		/// <summary>
		/// Runs one statement that returns no rows and gives the number of rows it touched, or -1
		/// when there is no connection or the statement failed.
		/// </summary>
		public int ExecuteQuery(string query)
		{
			if (!UseMySql) { return -1; }
			lock (_connectionLock)
			{
				try
				{
					if (_connection == null) { return -1; }
					if (_connection.State != System.Data.ConnectionState.Open)
					{
						_connection.Close();
						_connection.Open();
					}
					using (var cmd = new MySqlCommand(query, _connection))
					{
						return cmd.ExecuteNonQuery();
					}
				}
				catch (Exception)
				{
					return -1;
				}
			}
		}

		private void Close()
		{
			if (_connection == null) { return; }
			try { _connection.Close(); } catch (Exception) { }
			_connection.Dispose();
			_connection = null;
		}

		public void Dispose()
		{
			lock (_connectionLock)
			{
				Close();
			}
		}
	}
}
