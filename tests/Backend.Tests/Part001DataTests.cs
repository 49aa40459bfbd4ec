/*
 * Tests DbWriter against a MariaDB database that the static constructor creates once. The
 * constructor points the connection string named by DB at the shared test server's port, then runs
 * a script that builds a client table with two seeded rows and a counting procedure. Each test
 * makes new writers through Writer, adds parameters with the writer's helpers and reads results
 * back with ExecuteScalar or GetParameterValue. The assertions therefore fix how parameters are
 * rendered, how scopes commit and how database errors are wrapped. The tests share the table, so
 * each insert uses its own ids and names, and counting queries filter on id < 10 to see only the
 * seeded rows.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Threading;
using MySqlConnector;
using SELTETEC.Data;
using Xunit;
using Comparison = SELTETEC.General.Text.ComparisonTypes;

namespace Backend.Tests
{
    public class Part001DataTests
    {
        /// <summary>
        /// Used both as the connection-string name given to SetPort and as the name DbWriter is
        /// built with. The database itself is the lower-case part001.
        /// </summary>
        private const string DB = "Part001";

        static Part001DataTests()
        {
            // Has to run before any writer reads the connection string, because the server's port
            // is known only at run time.
            MariaDbServer.SetPort(DB);
            // The procedure body contains semicolons, so the script switches the delimiter to //
            // around CREATE PROCEDURE. RunScript pipes the text into the mariadb client, which
            // handles the DELIMITER lines. The procedure counts rows with id below 10 whose name
            // matches the LIKE pattern it receives, and the stored-procedure test relies on that
            // count.
            MariaDbServer.RunScript(@"CREATE DATABASE IF NOT EXISTS part001; USE part001;
CREATE TABLE cliente (id INT PRIMARY KEY, nombre VARCHAR(50) NULL);
INSERT INTO cliente (id, nombre) VALUES (1, 'Ana'), (2, 'Juana');
DELIMITER //
CREATE PROCEDURE cliente_contar(IN pNombre VARCHAR(50), OUT pTotal INT)
BEGIN
  SELECT COUNT(*) INTO pTotal FROM cliente WHERE id < 10 AND nombre LIKE pNombre;
END //
DELIMITER ;");
        }

        // The configured connection string takes the database as {0}.
        private static DbWriter Writer()
        {
            return new DbWriter(DB, "part001");
        }

        /// <summary>
        /// Builds the command without running it, so callers can run it alone, in a batch or inside
        /// a scope.
        /// </summary>
        private static IDbCommand Insert(DbWriter pobjWriter, int pintId, string pstrNombre)
        {
            IDbCommand objCommand = pobjWriter.CreateCommand("INSERT INTO cliente (id, nombre) VALUES (@id, @nombre)");
            pobjWriter.AddIDParameter(objCommand, "id", pintId);
            pobjWriter.AddParameter(objCommand, "nombre", pstrNombre);
            return objCommand;
        }

        /// <summary>
        /// Opens its own writer outside any scope, so it counts only committed rows. This is how
        /// the scope tests check whether their inserts were kept.
        /// </summary>
        private static long Count(string pstrNombre)
        {
            DbWriter objWriter = Writer();
            IDbCommand objCommand = objWriter.CreateCommand("SELECT COUNT(*) FROM cliente WHERE nombre = @nombre");
            objWriter.AddParameter(objCommand, "nombre", pstrNombre);
            return objWriter.ExecuteScalar<long>(objCommand);
        }

        [Fact]
        public void ExecuteInsertsAndExecuteScalarReadsBack()
        {
            DbWriter objWriter = Writer();
            // The SELECT reports no row count and adds nothing to the one inserted row.
            Assert.Equal(1, objWriter.Execute(Insert(objWriter, 10, " Pedro "), objWriter.CreateCommand("SELECT nombre FROM cliente")));

            // The test expects the value stored without its surrounding spaces, so AddParameter
            // trimmed the name before the insert.
            IDbCommand objSelect = objWriter.CreateCommand("SELECT nombre FROM cliente WHERE id = @id");
            objWriter.AddIDParameter(objSelect, "id", 10);
            Assert.Equal("Pedro", objWriter.ExecuteScalar<string>(objSelect));
        }

        [Theory]
        [InlineData(true, 2L)]
        [InlineData(false, 0L)]
        public void WritersInOneScopeCommitTogetherOnlyOnComplete(bool pblnComplete, long plngEsperado)
        {
            // Two separate writers, but the scope is created from only the first. Both inserts are
            // expected to commit or roll back together. With Complete the name counts 2 (ids 20
            // and 21); without it the count is 0 (ids 30 and 31 are gone). Each theory row uses
            // its own name and ids so the two rows cannot see each other's data.
            DbWriter objClientes = Writer(), objOtro = Writer();
            string strNombre = pblnComplete ? "Luis" : "Marta";
            int intId = pblnComplete ? 20 : 30;
            using (ContextSingleTransactionScope objScope = objClientes.CreateContextSingleTransactionScope())
            {
                objClientes.Execute(Insert(objClientes, intId, strNombre));
                objOtro.Execute(Insert(objOtro, intId + 1, strNombre));
                if (pblnComplete)
                    objScope.Complete();
            }
            Assert.Equal(plngEsperado, Count(strNombre));
        }

        [Fact]
        public void ScopesOnSeveralThreadsAtOnceKeepTheirOwnTransaction()
        {
            Exception excError = null;
            // 16 threads each open 100 pairs of nested scopes on new writers. The outer scope
            // completes inside the inner one's body. excError keeps the last exception any thread
            // hit. Each Join waits at most 60 seconds, so a deadlock fails the test instead of
            // hanging it.
            Thread[] objHilos = new Thread[16];
            for (int intHilo = 0; intHilo < objHilos.Length; intHilo++)
            {
                objHilos[intHilo] = new Thread(() =>
                {
                    try
                    {
                        for (int intVez = 0; intVez < 100; intVez++)
                            using (ContextSingleTransactionScope objScope = Writer().CreateContextSingleTransactionScope())
                            using (ContextSingleTransactionScope objInterno = Writer().CreateContextSingleTransactionScope())
                                objScope.Complete();
                    }
                    catch (Exception excHilo) { excError = excHilo; }
                });
                objHilos[intHilo].Start();
            }
            foreach (Thread objHilo in objHilos)
                Assert.True(objHilo.Join(60000));
            Assert.Null(excError);
        }

        [Theory]
        [InlineData(Comparison.Equal, "ana", 1L, "a,b")]
        [InlineData(Comparison.Contains, "n", 2L, "%a%,%b%")]
        [InlineData(Comparison.StartsWith, "Ju", 1L, "a%,b%")]
        [InlineData(Comparison.EndsWith, "na", 2L, "%a,%b")]
        public void TextParametersTakeTheWildcardsOfTheirComparison(Comparison penuComparison, string pstrNombre, long plngEsperado, string pstrLista)
        {
            DbWriter objWriter = Writer();
            // The comparison decides where % goes around the value. For example, EndsWith with
            // "na" becomes '%na', which matches both seeded names and gives 2. The filter id < 10
            // keeps rows inserted by other tests out of the count.
            IDbCommand objCommand = objWriter.CreateCommand("SELECT COUNT(*) FROM cliente WHERE id < 10 AND nombre LIKE @nombre");
            objWriter.AddParameter(objCommand, "nombre", pstrNombre, penuComparison);
            Assert.Equal(plngEsperado, objWriter.ExecuteScalar<long>(objCommand));

            objCommand = objWriter.CreateCommand("SELECT @lista");
            // The wildcards are applied to each item and the items are joined by commas into one
            // string, so Contains gives "%a%,%b%". SELECT @lista returns that string exactly as it
            // was sent.
            objWriter.AddListParameter(objCommand, "lista", new[] { "a", "b" }, penuComparison);
            Assert.Equal(pstrLista, objWriter.ExecuteScalar<string>(objCommand));
        }

        [Fact]
        public void ParametersFollowTheirRules()
        {
            DbWriter objWriter = Writer();
            DateTime dtmDia = new DateTime(2011, 11, 18, 10, 30, 0);
            IDbCommand objCommand = objWriter.CreateCommand(
                "SELECT CONCAT_WS('|', IFNULL(@id, 'NULL'), @ids, CAST(@desde AS DATETIME), CAST(@hasta AS DATETIME), @Nombre, IFNULL(@Vacio, 'NULL'), IFNULL(@falta, 'NULL'))");
            // An ID of 0 is sent as NULL, which IFNULL turns into the text NULL.
            objWriter.AddIDParameter(objCommand, "id", 0);
            // Renders the values as the literal text "IN (2,3)", not as a list of bound values.
            objWriter.AddINParameter(objCommand, "ids", true, 2, 3);
            // The initial date keeps only the day at midnight, and the final date below moves to
            // 23:59:59 of the same day, so the 10:30 time is dropped from both.
            objWriter.AddInitialDateParameter(objCommand, "desde", dtmDia);
            objWriter.AddFinalDateParameter(objCommand, "hasta", dtmDia);
            // Adds one parameter per public property, named as the property. The blank Vacio value
            // is sent as NULL.
            objWriter.AddPublicPropertyAsStringParams(objCommand, new { Nombre = "Rosa", Vacio = " " });
            // @falta is not given: ExecuteScalar adds it as NULL.
            Assert.Equal("NULL|IN (2,3)|2011-11-18 00:00:00|2011-11-18 23:59:59|Rosa|NULL|NULL", objWriter.ExecuteScalar<string>(objCommand));
        }

        [Fact]
        public void InListsTakeTheirFlags()
        {
            DbWriter objWriter = Writer();
            IDbCommand objCommand = objWriter.CreateCommand("SELECT CONCAT_WS('|', @ids, @codigos, @sinComillas)");
            // For ints the flag changes nothing visible; for strings, true quotes each item. The
            // overload with false, true leaves the strings bare, as the expected "IN (a,b)" shows.
            objWriter.AddINParameter(objCommand, "ids", true, new List<int> { 2, 3 });
            objWriter.AddINParameter(objCommand, "codigos", true, new List<string> { "a", "b" });
            objWriter.AddINParameter(objCommand, "sinComillas", false, true, "a", "b");
            Assert.Equal("IN (2,3)|IN ('a','b')|IN (a,b)", objWriter.ExecuteScalar<string>(objCommand));
        }

        [Fact]
        public void AllowEmptyStringsKeepsNullParametersNull()
        {
            DbWriter objWriter = Writer();
            // With this on, the blank value becomes an empty string, seen as two pipes next to
            // each other. The zero ID, DBNull and the missing @falta still arrive as NULL.
            objWriter.AllowEmptyStrings = true;
            IDbCommand objCommand = objWriter.CreateCommand("SELECT CONCAT_WS('|', IFNULL(@id, 'NULL'), IFNULL(@Vacio, 'NULL'), IFNULL(@nulo, 'NULL'), IFNULL(@falta, 'NULL'))");
            objWriter.AddIDParameter(objCommand, "id", 0);
            objWriter.AddParameter(objCommand, "Vacio", " ");
            objWriter.AddParameter(objCommand, "nulo", DBNull.Value);
            Assert.Equal("NULL||NULL|NULL", objWriter.ExecuteScalar<string>(objCommand));
        }

        // A provider without the @ separator (as every provider outside DbCommon's list).
        private class WriterSinSeparador : DbWriter
        {
            public WriterSinSeparador() : base(DB, "part001") { _ParameterSeparator = string.Empty; }
        }

        [Fact]
        public void ProvidersWithoutSeparatorTakeNoWordAsMissingParameter()
        {
            DbWriter objWriter = new WriterSinSeparador();
            IDbCommand objCommand = objWriter.CreateCommand("SELECT nombre FROM cliente WHERE id = 1");
            // With the separator empty, the test expects no parameter to be added for any word of
            // the SQL text.
            objWriter.AddNotDefinedParametersAsNull(objCommand);
            Assert.Equal(0, objCommand.Parameters.Count);
        }

        [Fact]
        public void BatchesKeepTheirOwnVariablesOutOfTheMissingParameters()
        {
            DbWriter objWriter = Writer();
            // The variables named in DECLARE belong to the batch itself. Only @dato, which is read
            // but never declared, is expected as a missing parameter, and its name keeps the @
            // prefix.
            IDbCommand objCommand = objWriter.CreateCommand("DECLARE @total INT, @otro INT; SET @total = @dato; SELECT @total");
            objWriter.AddNotDefinedParametersAsNull(objCommand);
            Assert.Equal(1, objCommand.Parameters.Count);
            Assert.Equal("@dato", ((IDataParameter)objCommand.Parameters[0]).ParameterName);
        }

        [Fact]
        public void QuestionMarkProvidersGetOneParameterPerPlaceholder()
        {
            DbWriter objWriter = Writer();
            // Each @name in the text becomes ? with one positional parameter per occurrence. @a
            // appears twice, so there are three placeholders, and its value x appears twice in the
            // result.
            objWriter.TransformParametersQuestionMark = true;
            IDbCommand objCommand = objWriter.CreateCommand("SELECT CONCAT(@a, @b, @a)");
            objWriter.AddParameter(objCommand, "a", "x");
            objWriter.AddParameter(objCommand, "b", "y");
            Assert.Equal("xyx", objWriter.ExecuteScalar<string>(objCommand));
            Assert.Equal("SELECT CONCAT(?, ?, ?)", objCommand.CommandText);
        }

        [Fact]
        public void ConstraintViolationGivesDbGenericException()
        {
            DbWriter objWriter = Writer();
            // Id 1 was seeded, so this insert breaks the primary key. The MySqlConnector exception
            // is expected as the inner exception of a DbGenericException with code
            // DB_SYSTEM_DB_ERROR. The final count shows the row was not written.
            DbGenericException excError = Assert.Throws<DbGenericException>(() => objWriter.Execute(Insert(objWriter, 1, "Otra")));
            Assert.Equal(DbGenericException.DB_SYSTEM_DB_ERROR, excError.Code);
            Assert.IsType<MySqlException>(excError.InnerException);
            Assert.True(excError.ConstraintExists("INSERT INTO cliente"));
            Assert.Equal(0L, Count("Otra"));
        }

        [Fact]
        public void StoredProcedureFillsItsOutputAndPrintsAsScript()
        {
            DbWriter objWriter = Writer();
            IDbCommand objCommand = objWriter.CreateSPCommand("cliente_contar");
            objWriter.AddParameter(objCommand, "pNombre", "na", Comparison.EndsWith);
            objWriter.AddOutParameter(objCommand, "pTotal", DbType.Int32);
            // The script gives one SET per parameter, with the input's wildcard already applied
            // and NULL for the output, followed by the CALL.
            string strScript = objWriter.ToString(objCommand);
            Assert.Contains("SET @pNombre = '%na';" + Environment.NewLine + "SET @pTotal = NULL;", strScript);
            Assert.Contains("CALL cliente_contar", strScript);

            objWriter.Execute(objCommand);
            // Execute fills the output parameter, and GetParameterValue reads it as int. The
            // result is 2 because both seeded names end in "na".
            Assert.Equal(2, objWriter.GetParameterValue<int>(objCommand, "pTotal"));
        }
    }
}
