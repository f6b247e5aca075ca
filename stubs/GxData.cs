/* A small replacement of the GeneXus .NET runtime (not GeneXus's own code): its data layer, with only
   the members that this project calls, on SQLite (Microsoft.Data.Sqlite) instead of SQL Server. */
using GeneXus.Application;
using GeneXus.Data.ADO;
using GeneXus.Data.NTier.ADO;
using Microsoft.Data.Sqlite;
using System;
using System.Data;
namespace GeneXus.Data {
	public interface IGxDataStore
	{
		string Name { get; }
		SmartCacheProvider SmartCacheProvider { get; }
		SqliteCommand Command( string sql );
		void Commit( );
		void Close( );
	}

	/* No query is cached here, so an update has nothing to invalidate. */
	public class SmartCacheProvider
	{
		public void SetUpdated( string table )
		{
		}
	}

	public class DataStoreUtil
	{
		/* The datastores of the model. */
		public static void LoadDataStores( IGxContext context )
		{
			context.AddDataStore( new GxDataStore( "Default"));
			context.AddDataStore( new GxDataStore( "AFPrivado"));
		}
	}
}

namespace GeneXus.Data.ADO {
	/* An SQLite database, set by the environment variable GX_CONNECTION_<NAME>. It connects at first use
	   and works in a transaction from its first statement to Commit, so that it holds no lock between procedures. */
	public class GxDataStore : IGxDataStore
	{
		string connectionString;
		SqliteConnection connection;
		SqliteTransaction transaction;

		public GxDataStore( string name )
		{
			Name = name;
			connectionString = Environment.GetEnvironmentVariable( "GX_CONNECTION_" + name.ToUpperInvariant( )) ?? "Data Source=backend.db";
		}

		public string Name { get; }
		public SmartCacheProvider SmartCacheProvider { get; } = new SmartCacheProvider( );

		public SqliteCommand Command( string sql )
		{
			if ( connection == null )
			{
				connection = new SqliteConnection( connectionString);
				connection.Open( );
			}
			transaction ??= connection.BeginTransaction( );
			SqliteCommand cmd = connection.CreateCommand( );
			cmd.CommandText = sql;
			cmd.Transaction = transaction;
			return cmd;
		}

		public void Commit( )
		{
			transaction?.Commit( );
			transaction = null;
		}

		public void Close( )
		{
			transaction?.Dispose( );
			transaction = null;
			connection?.Dispose( );
			connection = null;
		}
	}
}

namespace GeneXus.Data.NTier {
	public enum GxErrorMask { GX_NOMASK = 0, GX_MASKLOOPLOCK = 1 }

	public enum GxCacheFrequency { OFF }

	public interface IFieldGetter
	{
		long getLong( int i );
		string getVarchar( int i );
		bool wasNull( int i );
	}

	public interface IFieldSetter
	{
		void SetParameter( int i, Object value );
		void setNull( int i, SqlDbType type );
	}

	public interface IDataStoreHelper
	{
		ICursor[] getCursors( );
		void getResults( int cursor, IFieldGetter rslt, Object[] buf );
		void setParameters( int cursor, IFieldSetter stmt, Object[] parms );
	}

	public class DataStoreHelperBase
	{
	}

	public class CursorDef
	{
		public string stmt;
		public Object[] parms;

		public CursorDef( string name, string stmt, GxErrorMask errorMask, Object[] parms )
		{
			this.stmt = stmt;
			this.parms = parms;
		}

		public CursorDef( string name, string stmt, bool forUpdate, GxErrorMask errorMask, bool hold, IDataStoreHelper parent, Object[] parms, int fetchSize, GxCacheFrequency cacheFrequency, bool prefetch, bool hasNested ) : this( name, stmt, errorMask, parms )
		{
		}
	}

	public interface ICursor
	{
		int status { get; }
		void execute( IGxDataStore ds, IDataStoreHelper helper, int cursor, Object[] parms, Object[] buf );
		void close( );
	}

	public abstract class Cursor : ICursor
	{
		protected CursorDef def;
		protected SqliteCommand command;

		protected Cursor( CursorDef def )
		{
			this.def = def;
		}

		public int status { get; protected set; }

		/* SQLite locks the whole database for writing, so SQL Server's row lock hint is dropped. */
		public virtual void execute( IGxDataStore ds, IDataStoreHelper helper, int cursor, Object[] parms, Object[] buf )
		{
			command = ds.Command( def.stmt.Replace( " WITH (UPDLOCK)", ""));
			helper.setParameters( cursor, new GxFields( command, def.parms, null), parms);
		}

		public virtual void close( )
		{
			command?.Dispose( );
		}
	}

	public class ForEachCursor : Cursor
	{
		SqliteDataReader reader;

		public ForEachCursor( CursorDef def ) : base( def )
		{
		}

		public override void execute( IGxDataStore ds, IDataStoreHelper helper, int cursor, Object[] parms, Object[] buf )
		{
			base.execute( ds, helper, cursor, parms, buf);
			reader = command.ExecuteReader( );
			status = reader.Read( ) ? 0 : 101;
			if ( status == 0 )
				helper.getResults( cursor, new GxFields( command, def.parms, reader), buf);
		}

		public override void close( )
		{
			reader?.Dispose( );
			base.close( );
		}
	}

	public class UpdateCursor : Cursor
	{
		public UpdateCursor( CursorDef def ) : base( def )
		{
		}

		public override void execute( IGxDataStore ds, IDataStoreHelper helper, int cursor, Object[] parms, Object[] buf )
		{
			base.execute( ds, helper, cursor, parms, buf);
			command.ExecuteNonQuery( );
		}
	}

	public interface IDataStoreProvider
	{
		void execute( int cursor, Object[] parms );
		int getStatus( int cursor );
		void close( int cursor );
	}

	/* Runs the cursors of a helper on the Default datastore, fetching into the buffers given for each. */
	public class DataStoreProvider : IDataStoreProvider
	{
		IGxDataStore ds;
		IDataStoreHelper helper;
		ICursor[] cursors;
		Object[][] buffers;

		public DataStoreProvider( IGxContext context, IDataStoreHelper helper, Object[][] buffers )
		{
			ds = context.GetDataStore( "Default");
			this.helper = helper;
			this.buffers = buffers;
			cursors = helper.getCursors( );
		}

		public void execute( int cursor, Object[] parms )
		{
			cursors[cursor].execute( ds, helper, cursor, parms, buffers[cursor]);
		}

		public int getStatus( int cursor )
		{
			return cursors[cursor].status;
		}

		public void close( int cursor )
		{
			cursors[cursor].close( );
		}
	}
}

namespace GeneXus.Data.NTier.ADO {
	using GeneXus.Data.NTier;

	/* Parameters bind by the names of the cursor's parameter list, and fields read, at 1-based positions. */
	public class GxFields : IFieldGetter, IFieldSetter
	{
		SqliteCommand command;
		Object[] parms;
		SqliteDataReader reader;

		public GxFields( SqliteCommand command, Object[] parms, SqliteDataReader reader )
		{
			this.command = command;
			this.parms = parms;
			this.reader = reader;
		}

		public void SetParameter( int i, Object value )
		{
			command.Parameters.AddWithValue( (string)((Object[])parms[i - 1])[0], value);
		}

		public void setNull( int i, SqlDbType type )
		{
			SetParameter( i, DBNull.Value);
		}

		public long getLong( int i )
		{
			return reader.GetInt64( i - 1);
		}

		public string getVarchar( int i )
		{
			return reader.IsDBNull( i - 1) ? "" : reader.GetString( i - 1);
		}

		public bool wasNull( int i )
		{
			return reader.IsDBNull( i - 1);
		}
	}
}
