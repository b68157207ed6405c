// Stand-in for the Jet OLE DB provider (not Microsoft code): System.Data.OleDb.OleDbConnection as ExternalData uses
// it ("Provider=Microsoft.JET.OLEDB.4.0;Data Source=<InstallRoot>obrorex.mdb"), kept in a SQLite file through
// Mono.Data.Sqlite. When the Data Source file is absent (or empty) it is made from the schema embedded in SelroLia
// (SelroLia/obrorex.sql, manifest resource "SelroLia.obrorex.sql"). Compiled into SelroLia off Windows only.
using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using Mono.Data.Sqlite;

namespace System.Data.OleDb
{
	public sealed class OleDbConnection : IDisposable
	{
		private SqliteConnection _sqlite;
		private HashSet<string> _dateColumns = new HashSet<string>(StringComparer.OrdinalIgnoreCase);

		public OleDbConnection() { }

		public OleDbConnection(string connectionString)
		{
			ConnectionString = connectionString;
		}

		public string ConnectionString { get; set; }

		/// <summary>The database file named by "Data Source=" in the connection string.</summary>
		public string DataSource
		{
			get
			{
				foreach (string part in (ConnectionString ?? "").Split(';'))
				{
					int eq = part.IndexOf('=');
					if (eq > 0 && part.Substring(0, eq).Trim().Equals("Data Source", StringComparison.OrdinalIgnoreCase))
					{
						return part.Substring(eq + 1).Trim().Trim('"');
					}
				}
				return "";
			}
		}

		public ConnectionState State
		{
			get { return _sqlite == null ? ConnectionState.Closed : _sqlite.State; }
		}

		public void Open()
		{
			if (State == ConnectionState.Open)
			{
				throw new InvalidOperationException("The connection is already open.");
			}
			string file = DataSource;
			if (file.Length == 0)
			{
				throw new ArgumentException("The connection string names no Data Source: " + ConnectionString);
			}
			FileInfo info = new FileInfo(file);
			// Unlike Jet, which fails to open a database file that does not exist, this stub makes
			// a missing or empty file from the embedded schema.
			bool create = !info.Exists || info.Length == 0;
			if (create && !Directory.Exists(info.DirectoryName))
			{
				// Jet cannot make a database in a folder that does not exist either.
				throw new IOException("Could not find file '" + info.FullName + "'.");
			}

			SqliteConnectionStringBuilder csb = new SqliteConnectionStringBuilder();
			csb.DataSource = info.FullName;
			SqliteConnection conn = new SqliteConnection(csb.ToString());
			try
			{
				conn.Open();
				if (create)
				{
					createSchema(conn);
				}
				_dateColumns = readDateColumns(conn);
			}
			catch
			{
				conn.Dispose();
				if (create)
				{
					try { File.Delete(info.FullName); } catch (Exception) { }
				}
				throw;
			}
			_sqlite = conn;
		}

		public void Close()
		{
			if (_sqlite != null)
			{
				_sqlite.Close();
				_sqlite.Dispose();
				_sqlite = null;
			}
		}

		public void Dispose()
		{
			Close();
		}

		internal SqliteConnection Sqlite
		{
			get
			{
				if (State != ConnectionState.Open)
				{
					throw new InvalidOperationException("The connection is not open (state " + State + ").");
				}
				return _sqlite;
			}
		}

		/// <summary>Names of the DATETIME columns (over all tables): text literals compared with or
		/// inserted into them are written as ISO dates.</summary>
		internal HashSet<string> DateColumns
		{
			get { return _dateColumns; }
		}

		private static void createSchema(SqliteConnection conn)
		{
			string sql;
			using (Stream s = Assembly.GetExecutingAssembly().GetManifestResourceStream("SelroLia.obrorex.sql"))
			{
				if (s == null)
				{
					throw new FileNotFoundException("The schema SelroLia.obrorex.sql is not embedded; cannot create the database.");
				}
				using (StreamReader reader = new StreamReader(s))
				{
					sql = reader.ReadToEnd();
				}
			}
			using (SqliteTransaction tx = conn.BeginTransaction())
			using (SqliteCommand cmd = new SqliteCommand(sql, conn, tx))
			{
				cmd.ExecuteNonQuery();
				tx.Commit();
			}
		}

		private static HashSet<string> readDateColumns(SqliteConnection conn)
		{
			HashSet<string> result = new HashSet<string>(StringComparer.OrdinalIgnoreCase);
			List<string> tables = new List<string>();
			using (SqliteCommand cmd = new SqliteCommand("SELECT name FROM sqlite_master WHERE type='table'", conn))
			using (SqliteDataReader r = cmd.ExecuteReader())
			{
				while (r.Read())
				{
					tables.Add(r.GetString(0));
				}
			}
			foreach (string table in tables)
			{
				using (SqliteCommand cmd = new SqliteCommand("PRAGMA table_info(\"" + table.Replace("\"", "\"\"") + "\")", conn))
				using (SqliteDataReader r = cmd.ExecuteReader())
				{
					while (r.Read())
					{
						string type = Convert.ToString(r["type"]);
						if (JetSql.ClrType(type) == typeof(DateTime))
						{
							result.Add(Convert.ToString(r["name"]));
						}
					}
				}
			}
			return result;
		}
	}
}
