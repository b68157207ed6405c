// Stand-in for the Jet OLE DB provider (not Microsoft code): System.Data.OleDb.OleDbCommand as ExternalData.execute
// uses it (INSERT/UPDATE/DELETE in Jet SQL), translated to SQLite by JetSql and run through Mono.Data.Sqlite.
using System;
using Mono.Data.Sqlite;

namespace System.Data.OleDb
{
	public sealed class OleDbCommand : IDisposable
	{
		public OleDbCommand() { }

		public OleDbCommand(string cmdText)
		{
			CommandText = cmdText;
		}

		public OleDbCommand(string cmdText, OleDbConnection connection)
		{
			CommandText = cmdText;
			Connection = connection;
		}

		public string CommandText { get; set; }

		public OleDbConnection Connection { get; set; }

		public int ExecuteNonQuery()
		{
			if (Connection == null)
			{
				throw new InvalidOperationException("ExecuteNonQuery: Connection property has not been initialized.");
			}
			using (SqliteCommand cmd = CreateSqliteCommand(CommandText, Connection))
			{
				return cmd.ExecuteNonQuery();
			}
		}

		public void Dispose() { }

		internal static SqliteCommand CreateSqliteCommand(string jetSql, OleDbConnection connection)
		{
			SqliteConnection conn = connection.Sqlite;
			return new SqliteCommand(JetSql.Translate(jetSql, connection.DateColumns), conn);
		}
	}
}
