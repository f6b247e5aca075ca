/* A small replacement of the GeneXus .NET runtime (not GeneXus's own code): context, session,
   procedure base, utilities and class loader, with only the members that this project calls. */
using GeneXus.Data;
using GeneXus.Data.NTier;
using GeneXus.Http;
using GeneXus.Utils;
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text.Json;
using System.Threading;
namespace GeneXus.Xml {
}

namespace GeneXus.Application {
	public interface IGxContext
	{
		msglist GX_msglist { get; }
		short Gx_err { get; set; }
		IGxSession GetSession( );
		void AddDataStore( IGxDataStore ds );
		IGxDataStore GetDataStore( string name );
		void SetDefaultTheme( string theme );
		void SetSubmitInitialConfig( IGxContext caller );
		void CommitDataStores( string program, params IDataStoreProvider[] providers );
		void CloseConnections( );
	}

	public class GxContext : IGxContext
	{
		IGxSession session = new GxSession( );
		Dictionary<string, IGxDataStore> dataStores = new Dictionary<string, IGxDataStore>( );

		public msglist GX_msglist { get; } = new msglist( );
		public short Gx_err { get; set; }
		public string DefaultTheme { get; private set; }

		public IGxSession GetSession( )
		{
			return session;
		}

		public void AddDataStore( IGxDataStore ds )
		{
			dataStores[ds.Name] = ds;
		}

		public IGxDataStore GetDataStore( string name )
		{
			return dataStores[name];
		}

		public void SetDefaultTheme( string theme )
		{
			DefaultTheme = theme;
		}

		/* A submitted procedure runs in its own context, with the caller's session. */
		public void SetSubmitInitialConfig( IGxContext caller )
		{
			session = caller.GetSession( );
		}

		public void CommitDataStores( string program, params IDataStoreProvider[] providers )
		{
			foreach ( IGxDataStore ds in dataStores.Values )
				ds.Commit( );
		}

		/* Rolls back what is not committed. */
		public void CloseConnections( )
		{
			foreach ( IGxDataStore ds in dataStores.Values )
				ds.Close( );
		}
	}
}

namespace GeneXus.Http {
	public interface IGxSession
	{
		string Get( string key );
		void Set( string key, string value );
	}

	public class GxSession : IGxSession
	{
		ConcurrentDictionary<string, string> values = new ConcurrentDictionary<string, string>( );

		public string Get( string key )
		{
			return values.GetValueOrDefault( key, "");
		}

		public void Set( string key, string value )
		{
			values[key] = value;
		}
	}
}

namespace GeneXus.Procedure {
	using GeneXus.Application;

	public abstract class GXProcedure
	{
		static int submitted;
		protected IGxContext context;
		protected bool IsMain;

		protected msglist GX_msglist
		{
			get { return context.GX_msglist; }
		}

		public abstract void initialize( );

		public abstract void cleanup( );

		/* A web host ends the request here; nothing more to do in process. */
		protected void exitApplication( )
		{
		}

		/* Wraps the work of a submitted procedure: it runs with the caller's culture, and is counted till it ends. */
		protected WaitCallback PropagateCulture( WaitCallback callback )
		{
			CultureInfo culture = CultureInfo.CurrentCulture;
			Interlocked.Increment( ref submitted);
			return state => {
				try
				{
					CultureInfo.CurrentCulture = culture;
					callback( state);
				}
				finally
				{
					Interlocked.Decrement( ref submitted);
				}
			};
		}

		/* A program that is not a web server waits here for what it submitted before it exits. */
		public static void WaitSubmitted( )
		{
			SpinWait.SpinUntil( ( ) => Volatile.Read( ref submitted) == 0);
		}
	}
}

namespace GeneXus.Utils {
	using GeneXus.Application;

	public class msglist : List<string>
	{
		public void addItem( string msg )
		{
			Add( msg);
		}
	}

	/* The base class of SDTs. */
	public class GxUserType
	{
		protected IGxContext context;
	}

	public class GXBaseCollection<T> : List<T> where T : GxUserType
	{
		public GXBaseCollection( IGxContext context, string type, string nameSpace )
		{
		}

		public T Item( int i )
		{
			return this[i - 1];
		}

		public void FromJSonString( string s, msglist messages )
		{
			Clear( );
			if ( s != "" )
				AddRange( JsonSerializer.Deserialize<List<T>>( s));
		}
	}

	public class StringUtil
	{
		public static string Trim( string s )
		{
			return s.Trim( );
		}

		public static int StrCmp( string a, string b )
		{
			return string.CompareOrdinal( a, b);
		}
	}

	public class GXUtil
	{
		public static void SaveToEventLog( string source, Exception e )
		{
			Console.Error.WriteLine( source + ": " + e);
		}
	}
}

namespace GeneXus.Metadata {
	public class ClassLoader
	{
		public static void Execute( string assembly, string ns, string clss, Object[] constructorArgs, string method, Object[] args )
		{
			Type type = AppDomain.CurrentDomain.GetAssemblies( ).Select( a => a.GetType( ns + "." + clss)).First( t => t != null);
			type.GetMethod( method).Invoke( Activator.CreateInstance( type, constructorArgs), args);
		}
	}
}
