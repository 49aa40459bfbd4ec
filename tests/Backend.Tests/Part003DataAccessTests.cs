using System;
using System.Collections.Generic;
using System.Configuration;
using System.Data;
using System.Data.Common;
using System.IO;
using SELTETEC.General.Core.DataAccess.Db;
using SELTETEC.General.Util.General;
using Xunit;

namespace Backend.Tests
{
    public class Part003DataAccessTests
    {
        private const string DB = "Part003";

        public Part003DataAccessTests()
        {
            // Set for every test: Mono may reload the configuration during the run.
            MariaDbServer.SetPort(DB);
        }

        static Part003DataAccessTests()
        {
            // Rows are numbered by id in insertion order (Ana 1, Juana 2, Pedro 3), and the
            // ordered queries below depend on it. The procedure skips (page - 1) * size rows, so
            // page 2 of size 2 skips two rows and returns only Pedro.
            MariaDbServer.RunScript(@"CREATE DATABASE IF NOT EXISTS part003; USE part003;
CREATE TABLE persona (id INT AUTO_INCREMENT PRIMARY KEY, nombre VARCHAR(50) NOT NULL, edad INT NULL);
INSERT INTO persona (nombre, edad) VALUES ('Ana', 30), ('Juana', 25), ('Pedro', NULL);
DELIMITER //
CREATE PROCEDURE persona_paginada(IN pintIndicePagina INT, IN pintNumeroRegistrosPagina INT, OUT pintNumeroTotalRegistros INT)
BEGIN
  DECLARE intDesde INT DEFAULT (pintIndicePagina - 1) * pintNumeroRegistrosPagina;
  SELECT COUNT(*) INTO pintNumeroTotalRegistros FROM persona;
  SELECT id, nombre FROM persona ORDER BY id LIMIT intDesde, pintNumeroRegistrosPagina;
END //
DELIMITER ;");
        }

        /// <summary>
        /// Each call gives a fresh command, so parameters never carry over between queries.
        /// </summary>
        private static DbCommand Command(string pstrSql)
        {
            DbCommand objCommand = DbReader.CreateCommand(DB);
            objCommand.CommandText = pstrSql;
            return objCommand;
        }

        [Fact]
        public void ExecuteRunsSeveralCommandsInOneTransaction()
        {
            // The count check below expects this table to hold no rows when the test begins.
            MariaDbServer.RunScript("CREATE TABLE IF NOT EXISTS movimiento (valor INT NOT NULL)", "part003");
            List<DbCommand> objCommands = new List<DbCommand>();
            foreach (object objValor in new object[] { 1, 2, null })
            {
                DbCommand objCommand = Command("INSERT INTO movimiento (valor) VALUES (@valor)");
                DbReader.AddParameter(ref objCommand, "valor", objValor);
                objCommands.Add(objCommand);
            }
            // The third command inserts NULL into a NOT NULL column: nothing of the batch stays.
            Assert.Throws<DbGenericException>(() => DbWriter.Execute(DB, objCommands));
            Assert.Equal(0u, DbReader.GetUInt32(DB, Command("SELECT COUNT(*) FROM movimiento"), "Movimiento", true));

            // The same two command objects run again after the rolled-back attempt and must insert
            // 1 and 2, which sum to 3.
            objCommands.RemoveAt(2);
            Assert.Equal(2ul, DbWriter.Execute(DB, objCommands));
            Assert.Equal("3", DbReader.GetString(DB, Command("SELECT SUM(valor) FROM movimiento"), "Movimiento", true));
        }

        [Fact]
        public void ExecuteCountsNothingForACommandWithoutRowCount()
        {
            // A SELECT affects no rows, so the total stays 0 rather than counting the three rows
            // it reads.
            Assert.Equal(0ul, DbWriter.Execute(DB, Command("SELECT nombre FROM persona")));
        }

        [Fact]
        public void SqlServerBatchesKeepTheirOwnVariablesOutOfTheMissingParameters()
        {
            // @total and @otro are declared inside the batch, so only @dato should come back as a
            // parameter to add.
            DbCommand objCommand = Command("DECLARE @total INT, @otro INT; SET @total = @dato; SELECT @total");
            // Only SqlClient connections get the missing parameters; SetPort left the setting writable.
            ConnectionStringSettings objSettings = ConfigurationManager.ConnectionStrings[DB];
            objSettings.ProviderName = "System.Data.SqlClient";
            try
            {
                DbReader.AddNotDefinedParameters(DB, ref objCommand);
            }
            finally
            {
                // Restoring the provider in finally keeps the other tests on MySqlConnector even
                // when the call throws.
                objSettings.ProviderName = "MySqlConnector";
            }
            Assert.Equal(1, objCommand.Parameters.Count);
            Assert.Equal("@dato", objCommand.Parameters[0].ParameterName);
        }

        [Theory]
        [InlineData(ComparisonTypes.Equals, "Ana", "Ana")]
        [InlineData(ComparisonTypes.LikeFull, "an", "Ana,Juana")]
        [InlineData(ComparisonTypes.LikeLeft, "na", "Ana,Juana")]
        [InlineData(ComparisonTypes.LikeRight, "Ju", "Juana")]
        public void ReadsWithTypedAndWildcardParameters(ComparisonTypes penuComparison, string pstrNombre, string pstrEsperado)
        {
            // Pedro's NULL edad makes edad >= @edad unknown, so he never matches whatever the name
            // pattern is. "an" matching "Ana" relies on a case-insensitive collation. "na"
            // matching both names that end in it shows that LikeLeft puts the wildcard before the
            // value.
            DbCommand objCommand = Command("SELECT nombre, edad FROM persona WHERE nombre LIKE @nombre AND edad >= @edad ORDER BY id");
            DbReader.AddParameter(ref objCommand, "nombre", pstrNombre, penuComparison);
            DbReader.AddParameter(ref objCommand, "edad", (uint)20);
            Assert.Equal(pstrEsperado, DbReader.GetColumnVectorConcat(DbReader.GetTable(DB, objCommand), "nombre", ","));
        }

        [Fact]
        public void ReadsFirstRowValuesAndReader()
        {
            DbCommand objCommand = Command("SELECT edad, nombre FROM persona WHERE nombre = @nombre");
            DbReader.AddParameter(ref objCommand, "nombre", "Juana");
            Assert.Equal("Juana", DbReader.GetFirstRow(DB, objCommand, "Persona", true)["nombre"]);
            // These read the first column of the first row, which is why edad comes first in the
            // SELECT.
            Assert.Equal(25u, DbReader.GetUInt32(DB, objCommand, "Persona", true));
            Assert.Equal(25, DbReader.GetObject(DB, objCommand, "Persona", true));
            Assert.True(DbReader.Exists(DB, objCommand));

            objCommand.Parameters["nombre"].Value = "Nadie";
            Assert.False(DbReader.Exists(DB, objCommand));
            Assert.Null(DbReader.GetString(DB, objCommand, "Persona", false));
            DbGenericException excError = Assert.Throws<DbGenericException>(() => DbReader.GetFirstRow(DB, objCommand, "Persona", true));
            Assert.Equal("UNDEFINED", excError.Code);
            Assert.Contains("nombre (String): Nadie", excError.Message);

            // Pedro's edad is NULL.
            objCommand.Parameters["nombre"].Value = "Pedro";
            // A true last argument makes an empty result throw, as above, but a row whose first
            // column is NULL still gives null. GetString reads edad here too.
            Assert.Null(DbReader.GetUInt32(DB, objCommand, "Persona", true));
            Assert.Null(DbReader.GetString(DB, objCommand, "Persona", true));

            using (DbDataReader objReader = DbReader.GetReader(DB, Command("SELECT nombre FROM persona ORDER BY id")))
            {
                Assert.True(objReader.Read());
                Assert.Equal("Ana", objReader.GetString(0));
            }
        }

        [Fact]
        public void GetTableOnAnUnreachableDatabaseGivesTheDatabaseError()
        {
            DbCommand objCommand = Command("SELECT 1");
            // Only this command's connection points at a database that does not exist.
            objCommand.Connection.ConnectionString = objCommand.Connection.ConnectionString.Replace("part003", "part003_falta");
            DbGenericException excError = Assert.Throws<DbGenericException>(() => DbReader.GetTable(DB, objCommand));
            Assert.Equal(DbGenericException.DB_SYSTEM_DB_ERROR, excError.Code);
            Assert.Contains("part003_falta", excError.ToString());
        }

        [Fact]
        public void GetPagedTableCallsTheProcedureWithPagingParameters()
        {
            DbCommand objCommand = DbReader.CreateCommand(DB, CommandType.StoredProcedure);
            objCommand.CommandText = "persona_paginada";
            PaggingInfo objPagina = new PaggingInfo { PageIndex = 2, PageRowCount = 2 };
            DataTable dtbPagina = DbReader.GetPagedTable(DB, objCommand, ref objPagina);
            Assert.Equal("Pedro", dtbPagina.Rows[0]["nombre"]);
            Assert.Equal(1, dtbPagina.Rows.Count);
            Assert.Equal(3u, objPagina.TotalRowCount);
            Assert.Equal(2u, objPagina.TotalPageCount);
            Assert.True(objPagina.IsTherePrevious);
            Assert.False(objPagina.IsThereNext);
        }

        /// <summary>
        /// Three rows at two per page give two pages. Page 2 is the last one and stays put, while
        /// page 9 would skip 16 rows and lies past the end.
        /// </summary>
        [Theory]
        [InlineData(2u, false)]
        [InlineData(9u, true)]
        public void GetPagedTableMustBeAtStartPageOnlyPastTheLastRow(uint pintPagina, bool pblnAlInicio)
        {
            DbCommand objCommand = DbReader.CreateCommand(DB, CommandType.StoredProcedure);
            objCommand.CommandText = "persona_paginada";
            PaggingInfo objPagina = new PaggingInfo { PageIndex = pintPagina, PageRowCount = 2 };
            DbReader.GetPagedTable(DB, objCommand, ref objPagina);
            Assert.Equal(pblnAlInicio, objPagina.MustBeAtStartPage);
        }

        [Fact]
        public void ExportsToXmlAndXsvWithColumnAliases()
        {
            // Pedro's edad + 1 is NULL, so XML leaves the attribute out and XSV leaves the field
            // empty. Every XSV line ends with the separator, the header too.
            const string SQL = "SELECT nombre AS Nombre, edad + 1 AS Siguiente FROM persona ORDER BY id";
            ulong lngConteo;
            Assert.Equal("<Personas><Persona Nombre=\"Ana\" Siguiente=\"31\" /><Persona Nombre=\"Juana\" Siguiente=\"26\" /><Persona Nombre=\"Pedro\" /></Personas>",
                DbExport.ToXml(DB, Command(SQL), "Personas", "Persona"));

            string strXsv;
            DbExport.ToXSV(DB, Command(SQL), ';', out strXsv, out lngConteo);
            Assert.Equal(3ul, lngConteo);
            Assert.Equal(string.Join(Environment.NewLine, "Nombre;Siguiente;", "Ana;31;", "Juana;26;", "Pedro;;", ""), strXsv);
            // A value holding the separator is written in double quotes.
            DbExport.ToXSV(DB, Command("SELECT 'Ana; Juana' AS Nombres"), ';', out strXsv, out lngConteo);
            Assert.Equal(string.Join(Environment.NewLine, "Nombres;", "\"Ana; Juana\";", ""), strXsv);

            string strArchivo = Path.Combine(Path.GetTempPath(), "part003-" + Guid.NewGuid().ToString("N") + ".xml");
            DbExport.ToXml(DB, Command(SQL), "Personas", "Persona", strArchivo, 1, out lngConteo);
            Assert.StartsWith("<Personas><Persona Nombre=\"Ana\"", File.ReadAllText(strArchivo));
            File.Delete(strArchivo);
            DbExport.ToXSV(DB, Command(SQL), strArchivo, 1, ',', out lngConteo);
            Assert.StartsWith("Nombre,Siguiente,", File.ReadAllText(strArchivo));
            File.Delete(strArchivo);
        }

        [Fact]
        public void FileExportFailureKeepsTheCause()
        {
            ulong lngConteo;
            // The Guid folder is never created, so the write fails and its cause must stay as the
            // inner exception.
            string strArchivo = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N"), "x.xml");
            GenericException excError = Assert.Throws<GenericException>(() => DbExport.ToXml(DB, Command("SELECT 1"), "T", "F", strArchivo, 0, out lngConteo));
            Assert.Equal("FILE_ERROR", excError.Code);
            Assert.IsType<DirectoryNotFoundException>(excError.InnerException);
        }
    }
}
