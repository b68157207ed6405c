/*
 * Gives one shared access point to the obrorex.mdb database through the Jet OLE DB provider. A
 * single static instance holds one connection, which getConnection reopens whenever it is missing,
 * closed or broken, so execute, query and updateQuery need no explicit open. setDataPath must be
 * called before the first database call, because the file path is built from the stored directory.
 */
using System;
using System.Data;
using System.Data.OleDb;
using System.Windows.Forms;
using SelroLia.Exceptions;

namespace SelroLia
{
	/// <summary>
	/// This is a singleton class who handles accessing the local obrorex.mdb file.
	/// </summary>
	public class ExternalData
	{
		/// <summary>
		/// Represents the query for the update.
		/// </summary>
		public struct UpdateQuery
		{
			public DataSet ds;
			public OleDbDataAdapter adapter;
			/// <summary>
			/// The command builder is kept with the adapter because it generates the insert, update
			/// and delete commands when adapter.Update later saves ds.
			/// </summary>
			public OleDbCommandBuilder ocb;
		}

		private OleDbConnection _mdbConnection;
		/// <summary>
		/// Created by the static initializer; the private constructor keeps this the only instance
		/// returned by getInstance.
		/// </summary>
		private static ExternalData _me = new ExternalData();
		private string _dataDir;

		public static ExternalData getInstance() 
		{
			return _me;
		}

		public void close()
		{
			// Once closed, the connection's state is Closed, so the next getConnection call opens
			// a fresh one.
			if (_mdbConnection != null)
			{
				_mdbConnection.Close();
			}
		}	

		public void execute(string sql) 
		{
			OleDbConnection conn = getConnection();
			try 
			{
				OleDbCommand cmd = new OleDbCommand(sql, conn);
				cmd.ExecuteNonQuery();
			} 
			catch (Exception e) 
			{
				throw new BaseException("Error running sql: " + sql + ".\nThe original exception was: " + e);
			}
		}		

		public DataSet query(string sql) 
		{
			OleDbConnection conn = getConnection();
			DataSet ds = new DataSet();
			try 
			{
				OleDbDataAdapter adapter = new OleDbDataAdapter(sql, conn);
				adapter.Fill(ds);
			} 
			catch (Exception e) 
			{
				new BaseException("Error running sql: " + sql + ".\nThe original exception was: " + e);
			}

			return ds;
		}		

		/// <summary>
		/// Return the data not as a readonly dataset, but as a one that can be saved.
		/// </summary>
		public UpdateQuery updateQuery(string sql) 
		{
			OleDbConnection conn = getConnection();
			DataSet ds = new DataSet();
			OleDbDataAdapter adapter = null;
			OleDbCommandBuilder ocb = null;
			try 
			{
				adapter = new OleDbDataAdapter(sql, conn);
				ocb = new OleDbCommandBuilder(adapter);								
				adapter.Fill(ds);				
			} 
			catch (Exception e) 
			{
				new BaseException("Error running sql: " + sql + ".\nThe original exception was: " + e);
			}

			// The caller edits ds and then calls adapter.Update(ds) to write the changes back
			// through the builder's commands.
			return new UpdateQuery { ds = ds, adapter = adapter, ocb = ocb };
		}		

		public void setDataPath(string dir) 
		{
				_dataDir = dir;
		}		

		/// <summary>
		/// Doubles single quotes so the text can sit inside a '...' SQL literal, e.g. O'Neil
		/// becomes O''Neil; null yields an empty string.
		/// </summary>
		public string getSafeSqlString(object orig) 
		{
			if (orig != null)
			{
				return orig.ToString().Replace("'", "''");
			} 

			return "";
		}		

		#region helper-methods
				
		private OleDbConnection getConnection() 
		{
			// A connection is only replaced when it has never been made or has closed or broken;
			// an open one is reused by every caller.
			if ((_mdbConnection == null) || (_mdbConnection.State == ConnectionState.Closed) || (_mdbConnection.State == ConnectionState.Broken)) 
			{
				// No separator is added, so the directory must end with a backslash, e.g. c:\data\
				// gives c:\data\obrorex.mdb.
				string file = _dataDir + "obrorex.mdb";			
				string connStr =
					"Provider=Microsoft.JET.OLEDB.4.0;Data Source=" + file;

				_mdbConnection = new OleDbConnection(connStr);
				try 
				{
					_mdbConnection.Open();
				} 
				catch (Exception e) 
				{
					new BaseException("Error opening database: " + _dataDir + "obrorex.mdb\nThe original exception was: " + e);
				}
			}			 

			return _mdbConnection;
		}		

		/// <summary>
		/// Prevent explicitly instanciating this class.
		/// </summary>
		private ExternalData() { }		
		#endregion
	}
}
