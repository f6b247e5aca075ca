/*
 * Marks one task row as deleted by setting its status column to "E", then reports the outcome and
 * records an audit entry. executePrivate reads the row with a locking select keyed on both ids and
 * updates it through a second cursor, and sets a flag. The flag, or a caught exception, decides
 * which message is shown. The session user, the fixed program name and description, and that
 * message then go to pract_guardar_auditoria on a background thread, and cleanup commits.
 * initialize must run before executePrivate because it builds pr_default and the row buffers. The
 * nested helper class holds the SQL text, parameter types and the mapping between buffers and
 * statement parameters.
 */
using GeneXus.Application;
using GeneXus.Utils;
using GeneXus.Data;
using GeneXus.Data.ADO;
using GeneXus.Data.NTier;
using GeneXus.Data.NTier.ADO;
using System;
using System.Data;
using System.Threading;
using GeneXus.Xml;
using System.Xml.Serialization;
using GeneXus.Procedure;
namespace GeneXus.Programs {
	public class prc_act_eliminacion_tarea : GXProcedure
	{
		public prc_act_eliminacion_tarea( )
		{
			context = new GxContext( );
			DataStoreUtil.LoadDataStores( context);
			dsAFPrivado = context.GetDataStore("AFPrivado");
			dsDefault = context.GetDataStore("Default");
			IsMain = true;
			context.SetDefaultTheme("TemaAdminLTE");
		}

		/// <summary>
		/// A nested instance shares the caller's context and transaction; IsMain false leaves its
		/// connections open.
		/// </summary>
		public prc_act_eliminacion_tarea( IGxContext context )
		{
			this.context = context;
			IsMain = false;
			dsAFPrivado = context.GetDataStore("AFPrivado");
			dsDefault = context.GetDataStore("Default");
		}

		public void release( )
		{
		}

		public void execute( long aP0_TABL_ID ,
							 long aP1_TARE_ID ,
							 string aP2_TARE_DESCRIPCION )
		{
			this.AV8TABL_ID = aP0_TABL_ID;
			this.AV9TARE_ID = aP1_TARE_ID;
			this.AV11TARE_DESCRIPCION = aP2_TARE_DESCRIPCION;
			initialize();
			executePrivate();
		}

		public void executeSubmit( long aP0_TABL_ID ,
								   long aP1_TARE_ID ,
								   string aP2_TARE_DESCRIPCION )
		{
			prc_act_eliminacion_tarea objprc_act_eliminacion_tarea;
			objprc_act_eliminacion_tarea = new prc_act_eliminacion_tarea();
			objprc_act_eliminacion_tarea.AV8TABL_ID = aP0_TABL_ID;
			objprc_act_eliminacion_tarea.AV9TARE_ID = aP1_TARE_ID;
			objprc_act_eliminacion_tarea.AV11TARE_DESCRIPCION = aP2_TARE_DESCRIPCION;
			objprc_act_eliminacion_tarea.context.SetSubmitInitialConfig(context);
			objprc_act_eliminacion_tarea.initialize();
			// Runs the deletion on a new instance on the thread pool; the caller gets no result.
			System.Threading.ThreadPool.QueueUserWorkItem(PropagateCulture(new WaitCallback(executePrivateCatch)), objprc_act_eliminacion_tarea);
		}

		private void executePrivateCatch( object stateInfo )
		{
			try
			{
				((prc_act_eliminacion_tarea)stateInfo).executePrivate();
			}
			catch ( Exception e )
			{
				GXUtil.SaveToEventLog("Design", e);
				throw e;
			}
		}

		void executePrivate( )
		{
			// Database errors are caught below and turned into a message, so the audit and commit
			// still run.
			try
			{
				/* Optimized UPDATE. */
				/* Using cursor P00372 */
				AV10enc = 0;
				// Cursor 0 is the select; its parameters are the table id and the task id, in that
				// order.
				pr_default.execute(0, new Object[] {AV8TABL_ID, AV9TARE_ID});
				// The loop runs while the cursor reports a row, and a status of 101 ends it.
				while ( (pr_default.getStatus(0) != 101) )
				{
					// getResults has filled these one-element buffers at index 0.
					A122TARE_ID = P00372_A122TARE_ID[0];
					A71TABL_ID = P00372_A71TABL_ID[0];
					A127TARE_EST_REG = P00372_A127TARE_EST_REG[0];
					n127TARE_EST_REG = P00372_n127TARE_EST_REG[0];
					// Clearing the null flag makes setParameters write "E" and not NULL.
					A127TARE_EST_REG = "E";
					n127TARE_EST_REG = false;
					AV10enc = 1;
					/* Using cursor P00373 */
					pr_default.execute(1, new Object[] {n127TARE_EST_REG, A127TARE_EST_REG, A71TABL_ID, A122TARE_ID});
					pr_default.close(1);
					// Marks the table as changed so cached reads of it are refreshed.
					dsDefault.SmartCacheProvider.SetUpdated("TMTAREAS10");
					// At most one row is updated, since the select matches on both ids.
					break;
				}
				pr_default.close(0);
				/* End optimized UPDATE. */
				if ( AV10enc == 1 )
				{
					// The description is HTML-encoded inside the bold tags, so "a<b" becomes
					// "a&lt;b"; the bracketed suffix tags the message as success.
					AV13AActDes = "Se ha eliminado la tarea <B>" + System.Net.WebUtility.HtmlEncode( AV11TARE_DESCRIPCION) + "</B> [[success]]";
					GX_msglist.addItem(AV13AActDes);
				}
				else
				{
					// The flag is still 0 here, meaning no row matched.
					AV13AActDes = "No se ha encontrado la tarea <B>" + System.Net.WebUtility.HtmlEncode( AV11TARE_DESCRIPCION) + "</B> [[warning]]";
					GX_msglist.addItem(AV13AActDes);
				}
			}
			catch ( Exception e )
			{
				// The exception text is HTML-encoded too; it is not rethrown, so the audit and
				// commit below still run.
				AV12msgerror = e.Message;
				AV13AActDes = "Error al eliminar la tarea:<B>" + System.Net.WebUtility.HtmlEncode( AV11TARE_DESCRIPCION) + "</B>, " + System.Net.WebUtility.HtmlEncode( AV12msgerror) + " [[danger]]";
				GX_msglist.addItem(AV13AActDes);
			}
			AV14AActUsu = AV15WEBSESSION.Get("SES_CODIGO_USUARIO");
			AV16AActUsuNom = AV15WEBSESSION.Get("SES_NOMBRE_USUARIO");
			// The audit is queued on another instance, and this procedure does not wait for it to
			// finish.
			new pract_guardar_auditoria(context).executeSubmit( AV14AActUsu, AV16AActUsuNom, AV20Pgmname, AV21Pgmdesc, AV13AActDes);
			cleanup();
		}

		public override void cleanup( )
		{
			// Commits the update, which also ends the UPDLOCK held by the select.
			context.CommitDataStores( "prc_act_eliminacion_tarea",pr_default);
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
			scmdbuf = "";
			// One-element arrays are used because getResults writes only index 0.
			P00372_A122TARE_ID = new long[1] ;
			P00372_A71TABL_ID = new long[1] ;
			P00372_A127TARE_EST_REG = new string[] {""} ;
			P00372_n127TARE_EST_REG = new bool[] {false} ;
			A127TARE_EST_REG = "";
			AV13AActDes = "";
			AV12msgerror = "";
			AV14AActUsu = "";
			AV15WEBSESSION = context.GetSession();
			AV16AActUsuNom = "";
			AV20Pgmname = "";
			AV21Pgmdesc = "";
			// Each inner array lists one cursor's output buffers in getResults order; the update
			// cursor returns none.
			pr_default = new GeneXus.Data.NTier.DataStoreProvider(context, new GeneXus.Programs.prc_act_eliminacion_tarea__default(),
				new Object[][] {
					new Object[] {
					P00372_A122TARE_ID, P00372_A71TABL_ID, P00372_A127TARE_EST_REG, P00372_n127TARE_EST_REG
					}
					, new Object[] {
					}
				}
			);
			// Set after the blanking above; these fixed values name this procedure in the audit
			// record.
			AV21Pgmdesc = "Eliminar tarea";
			AV20Pgmname = "prc_act_eliminacion_tarea";
			context.Gx_err = 0;
		}

		private short AV10enc ;
		private long AV8TABL_ID ;
		private long AV9TARE_ID ;
		private long A122TARE_ID ;
		private long A71TABL_ID ;
		private string scmdbuf ;
		private string AV20Pgmname ;
		private string AV21Pgmdesc ;
		private bool n127TARE_EST_REG ;
		private string AV11TARE_DESCRIPCION ;
		private string A127TARE_EST_REG ;
		private string AV13AActDes ;
		private string AV12msgerror ;
		private string AV14AActUsu ;
		private string AV16AActUsuNom ;
		private GeneXus.Http.IGxSession AV15WEBSESSION ;
		private IGxDataStore dsAFPrivado ;
		private IGxDataStore dsDefault ;
		private IDataStoreProvider pr_default ;
		private long[] P00372_A122TARE_ID ;
		private long[] P00372_A71TABL_ID ;
		private string[] P00372_A127TARE_EST_REG ;
		private bool[] P00372_n127TARE_EST_REG ;
	}

	public class prc_act_eliminacion_tarea__default : DataStoreHelperBase, IDataStoreHelper
	{
		public ICursor[] getCursors( )
		{
			// Cursor positions match the numbers given to pr_default.execute: 0 reads, 1 updates.
			cursorDefinitions();
			return new Cursor[] {
				new ForEachCursor(def[0])
				,new UpdateCursor(def[1])
			};
		}

		/// <summary>
		/// Static, so the definitions are built on first use and shared by every instance.
		/// </summary>
		private static CursorDef[] def;
		private void cursorDefinitions( )
		{
			if ( def == null )
			 {
				Object[] prmP00372;
				 prmP00372 = new Object[] {
				new Object[] {"@AV8TABL_ID",SqlDbType.Decimal,10,0} ,
				new Object[] {"@AV9TARE_ID",SqlDbType.Decimal,10,0}
				} ;
				Object[] prmP00373;
				 // The null flag passed by executePrivate is not a SQL parameter, so only three
				 // are declared.
				 prmP00373 = new Object[] {
				new Object[] {"@TARE_EST_REG",SqlDbType.NVarChar,1,0} ,
				new Object[] {"@TABL_ID",SqlDbType.Decimal,10,0} ,
				new Object[] {"@TARE_ID",SqlDbType.Decimal,10,0}
				} ;
				// UPDLOCK keeps the matched row locked for update until the transaction commits.
				def= new CursorDef[] {
					new CursorDef("P00372", "SELECT [TARE_ID], [TABL_ID], [TARE_EST_REG] FROM [TMTAREAS10] WITH (UPDLOCK) WHERE [TABL_ID] = @AV8TABL_ID and [TARE_ID] = @AV9TARE_ID ORDER BY [TABL_ID], [TARE_ID] ",true, GxErrorMask.GX_NOMASK | GxErrorMask.GX_MASKLOOPLOCK, false, this,prmP00372,1,GxCacheFrequency.OFF,true,true )
					,new CursorDef("P00373", "UPDATE [TMTAREAS10] SET [TARE_EST_REG]=@TARE_EST_REG  WHERE [TABL_ID] = @TABL_ID AND [TARE_ID] = @TARE_ID", GxErrorMask.GX_NOMASK | GxErrorMask.GX_MASKLOOPLOCK,prmP00373)
				};
			}
		}

		public void getResults( int cursor ,
								IFieldGetter rslt ,
								Object[] buf )
		{
			switch ( cursor )
			{
					// Columns are read by position; wasNull(3) records whether the status column
					// was NULL.
					case 0 :
						((long[]) buf[0])[0] = rslt.getLong(1) ;
						((long[]) buf[1])[0] = rslt.getLong(2) ;
						((string[]) buf[2])[0] = rslt.getVarchar(3) ;
						((bool[]) buf[3])[0] = rslt.wasNull(3);
						return;
			}
		}

		public void setParameters( int cursor ,
								   IFieldSetter stmt ,
								   Object[] parms )
		{
			switch ( cursor )
			{
					case 0 :
						stmt.SetParameter(1, (long)parms[0]);
						stmt.SetParameter(2, (long)parms[1]);
						return;
					case 1 :
						// parms[0] is the null flag, so the id values sit at parms[2] and parms[3]
						// and bind to positions 2 and 3.
						if ( (bool)parms[0] )
						{
							stmt.setNull( 1 , SqlDbType.NVarChar );
						}
						else
						{
							stmt.SetParameter(1, (string)parms[1]);
						}
						stmt.SetParameter(2, (long)parms[2]);
						stmt.SetParameter(3, (long)parms[3]);
						return;
			}
		}

	}

}
