/* The caller's part, as the web app does it around these procedures: usage: TABL_ID TARE_ID description */
using GeneXus.Application;
using GeneXus.Data;
using GeneXus.Procedure;
using GeneXus.Programs;
using System;

GxContext context = new GxContext( );
DataStoreUtil.LoadDataStores( context);
/* The login of the security module fills the session. */
context.GetSession( ).Set( "SES_CODIGO_USUARIO", "U01");
context.GetSession( ).Set( "SES_NOMBRE_USUARIO", "Ana Pérez");
// The permitted programs are a JSON array of objects keyed by RECU_ID. Without this entry the
// check returns false and the deletion below does not run.
context.GetSession( ).Set( "SES_PROGRAMAS_PERM", "[{\"RECU_ID\":\"prc_act_eliminacion_tarea\"}]");
bool permitida = new pract_accion_permitida( context).executeUdp( "prc_act_eliminacion_tarea");
Console.WriteLine( "prc_act_eliminacion_tarea permitida: " + permitida);
if ( permitida )
	new prc_act_eliminacion_tarea( context).execute( long.Parse( args[0]), long.Parse( args[1]), args[2]);
foreach ( string message in context.GX_msglist )
	Console.WriteLine( message);
context.CloseConnections( );
/* A web server lives on; this program waits for the submitted audit. */
GXProcedure.WaitSubmitted( );
