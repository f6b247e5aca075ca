/*
 * Checks whether a program code appears among the permitted resources stored in the web session,
 * and returns true on a match. execute stores the code, initialize builds an empty typed
 * collection and fetches the session, and executePrivate fills the collection from the JSON held
 * under "SES_PROGRAMAS_PERM". It then scans the items in order and stops at the first id equal to
 * the code. executeSubmit runs the same check on a new instance on a thread-pool thread and
 * returns without waiting for it.
 */
using GeneXus.Application;
using GeneXus.Utils;
using GeneXus.Data;
using GeneXus.Data.ADO;
using GeneXus.Data.NTier;
using GeneXus.Data.NTier.ADO;
using System;
using System.Threading;
using GeneXus.Xml;
using System.Xml.Serialization;
using GeneXus.Procedure;
namespace GeneXus.Programs {
	public class pract_accion_permitida : GXProcedure
	{
		/// <summary>
		/// A standalone instance owns its context, so IsMain is true and cleanup closes that
		/// context's connections.
		/// </summary>
		public pract_accion_permitida( )
		{
			context = new GxContext( );
			DataStoreUtil.LoadDataStores( context);
			IsMain = true;
			context.SetDefaultTheme("TemaAdminLTE");
		}

		/// <summary>
		/// A nested instance shares the caller's context; IsMain false leaves the connections open
		/// for the caller.
		/// </summary>
		public pract_accion_permitida( IGxContext context )
		{
			this.context = context;
			IsMain = false;
		}

		public void release( )
		{
		}

		public void execute( string aP0_PgmCod ,
							 out bool aP1_BOOLEAN )
		{
			this.AV8PgmCod = aP0_PgmCod;
			this.AV12BOOLEAN = false ;
			initialize();
			executePrivate();
			aP1_BOOLEAN=this.AV12BOOLEAN;
		}

		/// <summary>
		/// Passes the field aP1_BOOLEAN as the out target, then returns the AV12BOOLEAN result that
		/// execute copied there.
		/// </summary>
		public bool executeUdp( string aP0_PgmCod )
		{
			execute(aP0_PgmCod, out aP1_BOOLEAN);
			return AV12BOOLEAN ;
		}

		public void executeSubmit( string aP0_PgmCod ,
								   out bool aP1_BOOLEAN )
		{
			pract_accion_permitida objpract_accion_permitida;
			objpract_accion_permitida = new pract_accion_permitida();
			objpract_accion_permitida.AV8PgmCod = aP0_PgmCod;
			objpract_accion_permitida.AV12BOOLEAN = false ;
			// Copies setup from the calling context into the new instance's own context before it
			// is initialized.
			objpract_accion_permitida.context.SetSubmitInitialConfig(context);
			objpract_accion_permitida.initialize();
			System.Threading.ThreadPool.QueueUserWorkItem(PropagateCulture(new WaitCallback(executePrivateCatch)), objpract_accion_permitida);
			aP1_BOOLEAN=this.AV12BOOLEAN;
		}

		private void executePrivateCatch( object stateInfo )
		{
			try
			{
				((pract_accion_permitida)stateInfo).executePrivate();
			}
			catch ( Exception e )
			{
				GXUtil.SaveToEventLog("Design", e);
				throw e;
			}
		}

		void executePrivate( )
		{
			AV12BOOLEAN = false ;
			AV9WS_OBTENER_USUARIOSDT_Programa.FromJSonString(AV10WEBSESSION.Get("SES_PROGRAMAS_PERM"), null);
			// Collection indexes start at 1 and the loop runs to Count inclusive; with Count 3 it
			// reads items 1, 2 and 3, and with an empty collection the body never runs and the
			// result stays false.
			AV16GXV1 = 1;
			while ( AV16GXV1 <= AV9WS_OBTENER_USUARIOSDT_Programa.Count )
			{
				AV11Programas_ITEM = ((SdtSDT_SEG_RECURSOS)AV9WS_OBTENER_USUARIOSDT_Programa.Item(AV16GXV1));
				// Both sides are trimmed before comparing, so an id "VENTAS " matches the code
				// "VENTAS"; StrCmp returns 0 on equality.
				if ( StringUtil.StrCmp(StringUtil.Trim( AV11Programas_ITEM.gxTpr_Recu_id), StringUtil.Trim( AV8PgmCod)) == 0 )
				{
					AV12BOOLEAN = true;
					// Stops at the first match, so duplicate ids give the same result.
					break;
				}
				AV16GXV1 = AV16GXV1+1;
			}
			cleanup();
		}

		public override void cleanup( )
		{
			CloseOpenCursors();
			if(IsMain)
			{
				context.CloseConnections();
			}
			exitApplication();
		}

		protected void CloseOpenCursors()
		{
		}

		public override void initialize( )
		{
			// The type and namespace names bind the collection to the item class used when parsing
			// the JSON.
			AV9WS_OBTENER_USUARIOSDT_Programa = new GXBaseCollection<SdtSDT_SEG_RECURSOS>( context, "SDT_SEG_RECURSOS", "WSModuloSeguridad");
			AV10WEBSESSION = context.GetSession();
			AV11Programas_ITEM = new SdtSDT_SEG_RECURSOS(context);
			context.Gx_err = 0;
		}

		private int AV16GXV1 ;
		private bool AV12BOOLEAN ;
		private string AV8PgmCod ;
		private GeneXus.Http.IGxSession AV10WEBSESSION ;
		private bool aP1_BOOLEAN ;
		private GXBaseCollection<SdtSDT_SEG_RECURSOS> AV9WS_OBTENER_USUARIOSDT_Programa ;
		private SdtSDT_SEG_RECURSOS AV11Programas_ITEM ;
	}

}
