/*
 * Tests the procedures end to end against a temporary SQLite file. The constructor points the
 * Default datastore at a fresh database with two active tasks and fills the session user. Dispose
 * closes the connections and deletes the file. Sql reads tables back as pipe-joined lines, so each
 * assertion compares a whole table as one string. Audits are submitted to other threads, so the
 * tests call WaitSubmitted before they read AACTIVIDAD.
 */
using GeneXus.Application;
using GeneXus.Data;
using GeneXus.Procedure;
using GeneXus.Programs;
using Microsoft.Data.Sqlite;
using System;
using System.Collections.Generic;
using System.IO;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/* Each test has its own database, made from src/schema.sql, and a context whose session the login filled. */
public class ProceduresTests : IDisposable
{
	const string Audit = "SELECT AActUsu, AActUsuNom, AActPgmNom, AActPgmDes, AActDes FROM AACTIVIDAD ORDER BY AActId";
	const string Tasks = "SELECT * FROM TMTAREAS10 ORDER BY TABL_ID, TARE_ID";
	/// <summary>
	/// The file name is unique for each test, because xUnit builds a new class instance for every
	/// test.
	/// </summary>
	readonly string file = Path.Combine( Path.GetTempPath( ), Guid.NewGuid( ) + ".db");
	readonly string connectionString;
	readonly GxContext context = new GxContext( );

	public ProceduresTests( )
	{
		connectionString = "Data Source=" + file;
		// GxDataStore reads this variable in its constructor, so it must be set before
		// LoadDataStores runs.
		Environment.SetEnvironmentVariable( "GX_CONNECTION_DEFAULT", connectionString);
		Sql( File.ReadAllText( "schema.sql") + "INSERT INTO TMTAREAS10 VALUES (1, 7, 'A'), (1, 8, 'A');");
		DataStoreUtil.LoadDataStores( context);
		context.GetSession( ).Set( "SES_CODIGO_USUARIO", "U01");
		context.GetSession( ).Set( "SES_NOMBRE_USUARIO", "Ana Pérez");
	}

	public void Dispose( )
	{
		context.CloseConnections( );
		// Pooled SQLite connections can keep the file open, so the pools are cleared before the
		// delete.
		SqliteConnection.ClearAllPools( );
		File.Delete( file);
	}

	/* The rows of every statement, one line a row, its values joined by '|'. */
	string Sql( string sql )
	{
		using var connection = new SqliteConnection( connectionString);
		connection.Open( );
		using var command = new SqliteCommand( sql, connection);
		using var reader = command.ExecuteReader( );
		var rows = new List<string>( );
		// The outer loop steps through every result set, so a script of several statements returns
		// the rows of all of them.
		do
			while ( reader.Read( ) )
			{
				var values = new object[reader.FieldCount];
				reader.GetValues( values);
				rows.Add( string.Join( "|", values));
			}
		while ( reader.NextResult( ) );
		return string.Join( "\n", rows);
	}

	[Fact]
	public void PermissionCheckLooksForTheProgramInTheSessionList( )
	{
		Assert.False( new pract_accion_permitida( context).executeUdp( "prc_act_eliminacion_tarea"));
		// The first entry carries a trailing space and is still expected to match. A program
		// missing from the list is expected to stay false.
		context.GetSession( ).Set( "SES_PROGRAMAS_PERM", "[{\"RECU_ID\":\"prc_act_eliminacion_tarea \"},{\"RECU_ID\":\"prc_otro\"}]");
		Assert.True( new pract_accion_permitida( context).executeUdp( "prc_act_eliminacion_tarea"));
		new pract_accion_permitida( context).execute( "prc_act_eliminacion_tarea", out bool permitida);
		Assert.True( permitida);
		Assert.False( new pract_accion_permitida( context).executeUdp( "prc_ninguno"));
	}

	[Fact]
	public void AuditStoresTheRecordSynchronouslyOrSubmitted( )
	{
		new pract_guardar_auditoria( context).execute( "U01", "Ana Pérez", "prc_prueba", "Prueba", "Se hizo <B>algo</B>");
		Assert.Equal( "U01|Ana Pérez|prc_prueba|Prueba|Se hizo <B>algo</B>", Sql( Audit));
		new pract_guardar_auditoria( context).executeSubmit( "U02", "Luis Gil", "prc_otro", "Otro", "Otra cosa");
		GXProcedure.WaitSubmitted( );
		Assert.Equal( "U01|Ana Pérez|prc_prueba|Prueba|Se hizo <B>algo</B>\nU02|Luis Gil|prc_otro|Otro|Otra cosa", Sql( Audit));
	}

	[Fact]
	public void TaskDeletionMarksTheTaskAndAuditsItWithTheSessionUser( )
	{
		new prc_act_eliminacion_tarea( context).execute( 1, 7, "Informe <mes>");
		// The expected message escapes the description's angle brackets inside the bold tags and
		// ends with a [[success]] marker.
		string message = "Se ha eliminado la tarea <B>Informe &lt;mes&gt;</B> [[success]]";
		Assert.Equal( new[] { message }, context.GX_msglist);
		Assert.Equal( "1|7|E\n1|8|A", Sql( Tasks));
		GXProcedure.WaitSubmitted( );
		Assert.Equal( "U01|Ana Pérez|prc_act_eliminacion_tarea|Eliminar tarea|" + message, Sql( Audit));
		new prc_act_eliminacion_tarea( context).executeSubmit( 1, 8, "Otra");
		GXProcedure.WaitSubmitted( );
		Assert.Equal( "1|7|E\n1|8|E", Sql( Tasks));
	}

	[Fact]
	public void TaskDeletionReportsATaskNotFoundAndADatabaseError( )
	{
		new prc_act_eliminacion_tarea( context).execute( 1, 99, "Nada");
		Assert.Equal( "1|7|A\n1|8|A", Sql( Tasks));
		GXProcedure.WaitSubmitted( );
		// Dropping the table makes the next deletion fail, which exercises the error message. The
		// wait before it keeps the first audit from running against a changed database.
		Sql( "DROP TABLE TMTAREAS10");
		new prc_act_eliminacion_tarea( context).execute( 1, 7, "Informe");
		GXProcedure.WaitSubmitted( );
		Assert.Equal( "No se ha encontrado la tarea <B>Nada</B> [[warning]]", context.GX_msglist[0]);
		Assert.Matches( @"^Error al eliminar la tarea:<B>Informe</B>, .*no such table: TMTAREAS10.* \[\[danger\]\]$", context.GX_msglist[1]);
		// Both outcomes are expected to be audited in call order, each with the exact text added
		// to the message list.
		Assert.Equal( "U01|Ana Pérez|prc_act_eliminacion_tarea|Eliminar tarea|" + context.GX_msglist[0] + "\nU01|Ana Pérez|prc_act_eliminacion_tarea|Eliminar tarea|" + context.GX_msglist[1], Sql( Audit));
	}
}
