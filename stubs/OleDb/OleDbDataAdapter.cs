// Stand-in for the Jet OLE DB provider (not Microsoft code): System.Data.OleDb.OleDbDataAdapter and
// OleDbCommandBuilder as ExternalData.query/updateQuery use them. Fill builds the DataTable the way Jet hands it
// back (JetSql.Read: Jet's column types, "Table.Column" names for duplicate join columns); Update(DataSet/DataTable)
// is done by Mono.Data.Sqlite's SqliteDataAdapter with a SqliteCommandBuilder over the table's primary key.
using System;
using System.Data.Common;
using Mono.Data.Sqlite;

namespace System.Data.OleDb
{
	public sealed class OleDbDataAdapter : DbDataAdapter
	{
		private readonly string _jetSql;
		private readonly OleDbConnection _connection;
		private readonly SqliteCommand _select = new SqliteCommand();
		private readonly SqliteDataAdapter _inner;

		public OleDbDataAdapter(string selectCommandText, OleDbConnection selectConnection)
		{
			_jetSql = selectCommandText;
			_connection = selectConnection;
			_inner = new SqliteDataAdapter(_select);
		}

		internal SqliteDataAdapter Inner
		{
			get { return _inner; }
		}

		/// <summary>Fills (or adds to) the table "Table" of the DataSet, as DbDataAdapter.Fill(DataSet) does.</summary>
		public override int Fill(DataSet dataSet)
		{
			prepare();
			DataTable table;
			using (SqliteDataReader reader = _select.ExecuteReader())
			{
				table = JetSql.Read(reader, "Table");
			}
			if (dataSet.Tables.Contains("Table"))
			{
				dataSet.Tables["Table"].Merge(table, false, MissingSchemaAction.Add);
			}
			else
			{
				dataSet.Tables.Add(table);
			}
			return table.Rows.Count;
		}

		public override int Update(DataSet dataSet)
		{
			prepare();
			return _inner.Update(dataSet);
		}

		public new int Update(DataTable dataTable)
		{
			prepare();
			return _inner.Update(dataTable);
		}

		private void prepare()
		{
			if (_connection == null)
			{
				throw new InvalidOperationException("Fill: SelectCommand.Connection property has not been initialized.");
			}
			_select.Connection = _connection.Sqlite;
			_select.CommandText = JetSql.Translate(_jetSql, _connection.DateColumns);
		}

		protected override void Dispose(bool disposing)
		{
			if (disposing)
			{
				_inner.Dispose();
				_select.Dispose();
			}
			base.Dispose(disposing);
		}
	}

	public sealed class OleDbCommandBuilder : IDisposable
	{
		private readonly SqliteCommandBuilder _inner;

		public OleDbCommandBuilder(OleDbDataAdapter adapter)
		{
			_inner = new SqliteCommandBuilder(adapter.Inner);
			// The stand-in is the only user of the file: the key alone finds the row (no comparison of every
			// original value, which float and date round trips could make miss).
			_inner.ConflictOption = ConflictOption.OverwriteChanges;
		}

		public void Dispose()
		{
			_inner.Dispose();
		}
	}
}
