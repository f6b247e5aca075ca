/*
 * Writes one audit row into AACTIVIDAD from five strings. execute stores the arguments, initialize
 * builds the provider over the helper's single insert cursor, executePrivate runs and closes it,
 * and cleanup commits. initialize must run before executePrivate, because pr_default is created
 * there.
 */
using GeneXus.Application;
using GeneXus.Utils;
using GeneXus.Data;
using GeneXus.Data.NTier;
using System;
using System.Data;
using GeneXus.Procedure;
namespace GeneXus.Programs {
	public class apract_guardar_auditoria : GXProcedure
	{
		public apract_guardar_auditoria( IGxContext context )
		{
			this.context = context;
			IsMain = false;
			// GetDataStore indexes a dictionary, so the context's datastores must already be
			// loaded when this constructor runs.
			dsDefault = context.GetDataStore("Default");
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

		void executePrivate( )
		{
			/* Using cursor P00012 */
			pr_default.execute(0, new Object[] {AV2AActUsu, AV3AActUsuNom, AV4AActPgmNom, AV5AActPgmDes, AV6AActDes});
			// Closing only disposes the command; the row stays uncommitted until cleanup.
			pr_default.close(0);
			dsDefault.SmartCacheProvider.SetUpdated("AACTIVIDAD");
			cleanup();
		}

		public override void cleanup( )
		{
			// The commit goes to every datastore the context holds, not only Default, because
			// CommitDataStores loops over all of them and ignores the provider passed here.
			context.CommitDataStores( "apract_guardar_auditoria",pr_default);
			exitApplication();
		}

		public override void initialize( )
		{
			// The one empty buffer belongs to cursor 0, which reads no rows.
			pr_default = new GeneXus.Data.NTier.DataStoreProvider(context, new GeneXus.Programs.apract_guardar_auditoria__default(),
				new Object[][] {
					new Object[] {
					}
				}
			);
			context.Gx_err = 0;
		}

		private string AV2AActUsu ;
		private string AV3AActUsuNom ;
		private string AV4AActPgmNom ;
		private string AV5AActPgmDes ;
		private string AV6AActDes ;
		private IGxDataStore dsDefault ;
		private IDataStoreProvider pr_default ;
	}

	public class apract_guardar_auditoria__default : DataStoreHelperBase, IDataStoreHelper
	{
		public ICursor[] getCursors( )
		{
			cursorDefinitions();
			return new Cursor[] {
				new UpdateCursor(def[0])
			};
		}

		private static CursorDef[] def;
		private void cursorDefinitions( )
		{
			// def is static, so the definitions are built once and shared by every instance of the
			// helper.
			if ( def == null )
			 {
				Object[] prmP00012;
				 // GxFields binds by the name in element 0 only, so the type and length entries
				 // here are not read when binding.
				 prmP00012 = new Object[] {
				new Object[] {"@AActUsu",SqlDbType.NVarChar,40,0} ,
				new Object[] {"@AActUsuNom",SqlDbType.NVarChar,100,0} ,
				new Object[] {"@AActPgmNom",SqlDbType.NVarChar,100,0} ,
				new Object[] {"@AActPgmDes",SqlDbType.NVarChar,200,0} ,
				new Object[] {"@AActDes",SqlDbType.NVarChar,2000,0}
				} ;
				def= new CursorDef[] {
					new CursorDef("P00012", "INSERT INTO [AACTIVIDAD]([AActUsu], [AActUsuNom], [AActPgmNom], [AActPgmDes], [AActDes]) VALUES(@AActUsu, @AActUsuNom, @AActPgmNom, @AActPgmDes, @AActDes)", GxErrorMask.GX_NOMASK,prmP00012)
				};
			}
		}

		public void getResults( int cursor ,
								IFieldGetter rslt ,
								Object[] buf )
		{
		}

		public void setParameters( int cursor ,
								   IFieldSetter stmt ,
								   Object[] parms )
		{
			switch ( cursor )
			{
					case 0 :
						// Positions are 1-based: position n binds parms[n-1] under the nth name of
						// prmP00012, so this order must match the array built in executePrivate.
						stmt.SetParameter(1, (string)parms[0]);
						stmt.SetParameter(2, (string)parms[1]);
						stmt.SetParameter(3, (string)parms[2]);
						stmt.SetParameter(4, (string)parms[3]);
						stmt.SetParameter(5, (string)parms[4]);
						return;
			}
		}

	}

}
