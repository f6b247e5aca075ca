/*
 * Records an audit entry by passing five strings, in a fixed order, to a class named
 * apract_guardar_auditoria that is loaded by name at run time. execute stores the strings in
 * fields and runs at once on the caller's thread. executeSubmit copies them into a new instance
 * and queues it on the thread pool, so the caller does not wait. Both constructors look up the
 * "AFPrivado" and "Default" data stores, but the shown code does not use them again.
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
	public class pract_guardar_auditoria : GXProcedure
	{
		public pract_guardar_auditoria( )
		{
			context = new GxContext( );
			DataStoreUtil.LoadDataStores( context);
			dsAFPrivado = context.GetDataStore("AFPrivado");
			dsDefault = context.GetDataStore("Default");
			IsMain = true;
		}

		/// <summary>
		/// A nested instance reuses the caller's context; IsMain false keeps cleanup from closing
		/// its connections.
		/// </summary>
		public pract_guardar_auditoria( IGxContext context )
		{
			this.context = context;
			IsMain = false;
			dsAFPrivado = context.GetDataStore("AFPrivado");
			dsDefault = context.GetDataStore("Default");
		}

		public void release( )
		{
		}

		public void execute( string aP0_AActUsu ,
							 string aP1_AActUsuNom ,
							 string aP2_AActPgmNom ,
							 string aP3_AActPgmDes ,
							 string aP4_AActDes )
		{
			this.AV2AActUsu = aP0_AActUsu;
			this.AV3AActUsuNom = aP1_AActUsuNom;
			this.AV4AActPgmNom = aP2_AActPgmNom;
			this.AV5AActPgmDes = aP3_AActPgmDes;
			this.AV6AActDes = aP4_AActDes;
			initialize();
			executePrivate();
		}

		public void executeSubmit( string aP0_AActUsu ,
								   string aP1_AActUsuNom ,
								   string aP2_AActPgmNom ,
								   string aP3_AActPgmDes ,
								   string aP4_AActDes )
		{
			pract_guardar_auditoria objpract_guardar_auditoria;
			objpract_guardar_auditoria = new pract_guardar_auditoria();
			objpract_guardar_auditoria.AV2AActUsu = aP0_AActUsu;
			objpract_guardar_auditoria.AV3AActUsuNom = aP1_AActUsuNom;
			objpract_guardar_auditoria.AV4AActPgmNom = aP2_AActPgmNom;
			objpract_guardar_auditoria.AV5AActPgmDes = aP3_AActPgmDes;
			objpract_guardar_auditoria.AV6AActDes = aP4_AActDes;
			// Gives the queued instance the calling context's setup before it initializes.
			objpract_guardar_auditoria.context.SetSubmitInitialConfig(context);
			objpract_guardar_auditoria.initialize();
			// executePrivateCatch runs on the worker thread; any exception it raises is logged
			// there and not seen by the caller.
			System.Threading.ThreadPool.QueueUserWorkItem(PropagateCulture(new WaitCallback(executePrivateCatch)), objpract_guardar_auditoria);
		}

		private void executePrivateCatch( object stateInfo )
		{
			try
			{
				((pract_guardar_auditoria)stateInfo).executePrivate();
			}
			catch ( Exception e )
			{
				GXUtil.SaveToEventLog("Design", e);
				throw e;
			}
		}

		void executePrivate( )
		{
			// The order of args must match the parameter order of the target's execute method.
			args = new Object[] {AV2AActUsu, AV3AActUsuNom, AV4AActPgmNom, AV5AActPgmDes, AV6AActDes};
			// Loads the class by assembly, namespace and class name, builds it with this context
			// and calls execute by reflection, so a name or signature mismatch shows only at run
			// time.
			GeneXus.Metadata.ClassLoader.Execute("apract_guardar_auditoria","GeneXus.Programs","apract_guardar_auditoria", new Object[] {context}, "execute", args);
			cleanup();
		}

		public override void cleanup( )
		{
			CloseOpenCursors();
			// Only a standalone instance closes connections, since a nested one shares them with
			// its caller.
			if(IsMain)
			{
				context.CloseConnections();
			}
		}

		protected void CloseOpenCursors()
		{
		}

		public override void initialize( )
		{
			context.Gx_err = 0;
		}

		private string AV2AActUsu ;
		private string AV3AActUsuNom ;
		private string AV4AActPgmNom ;
		private string AV5AActPgmDes ;
		private string AV6AActDes ;
		private IGxDataStore dsAFPrivado ;
		private IGxDataStore dsDefault ;
		private Object[] args ;
	}

}
