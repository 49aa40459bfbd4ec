/*
 * Builds XmlObjectSetManager instances from set definitions and generates MySQL scripts with
 * MySqlDbGenerator. Some tests check the script text; others run it through MariaDbServer to prove
 * it loads. Every test adds its sets and calls Close on the manager before handing it to a
 * generator. The database name appears lower-cased in the scripts, so SELTETEC becomes `seltetec`
 * and Enlaces becomes the schema 'enlaces'.
 */
using System.IO;
using SELTETEC.General.Util.General;
using SELTETEC.Object.DataBaseGenerator;
using SELTETEC.Object.XmlRepresenter;
using Xunit;

namespace Backend.Tests
{
    public class Part006DataBaseGeneratorTests
    {
        [Fact]
        public void MySqlGeneratorWritesDatabaseTablesAndProceduresOfTheDemoSets()
        {
            XmlObjectSetManager manager = new XmlObjectSetManager();
            foreach (string set in new[] { "Seguridad", "CMS", "General" })
                manager.Add(Part015ManagerServiceTests.Definition(set));
            manager.Close();

            MySqlDbGenerator generator = new MySqlDbGenerator("SELTETEC", "SELTETEC.Object.Demos.DB.ConnectionString", manager);
            // This overload returns the script as a string instead of writing a file.
            string sql = generator.GenerateDbScripts(true, true, true, DbGenerator.GeneratorTypes.DeleteAllCreateAll);

            Assert.Contains("CREATE DATABASE IF NOT EXISTS `seltetec`;", sql);
            Assert.Contains("CREATE TABLE IF NOT EXISTS `seltetec`.`CMS_Archivo`", sql);
            Assert.Contains("CREATE TABLE IF NOT EXISTS `seltetec`.`General_PERSO_UBIS_General_UBIS`", sql);
            foreach (string procedure in new[] { "CSP_Seguridad_USER_InsertUpdate", "CSP_General_PERSO_Select", "CSP_General_PERSO_Insert_ArrayOfUBIS", "CSP_General_TIPID_SelectList" })
                Assert.Contains("CREATE PROCEDURE `seltetec`.`" + procedure + "`", sql);
            // Not every object gets a SelectList procedure: TIPID has one, SEXO does not.
            Assert.DoesNotContain("CSP_General_SEXO_SelectList", sql);
        }

        [Fact]
        public void ScriptOfTheDemoSetsLoadsIntoMariaDb()
        {
            Assert.NotEmpty(DemoDatabase.Script);
            string procedures = MariaDbServer.RunScript("SELECT COUNT(*) FROM information_schema.routines WHERE routine_schema = 'seltetec';");
            // Surrounding newlines make the count match a whole output line, exactly 61 routines.
            Assert.Contains("\n61\n", procedures);
        }

        [Fact]
        public void AFailedScriptFileIsClosed()
        {
            XmlObjectSetManager manager = new XmlObjectSetManager();
            manager.Add(Part015ManagerServiceTests.Definition("General"));
            manager.Close();
            MySqlDbGenerator generator = new MySqlDbGenerator("SELTETEC", DemoDatabase.ConnectionStringName, manager);
            // After ClearSetNamesObjects, writing the script to a file is expected to fail with
            // FILE_ERROR.
            generator.ClearSetNamesObjects();
            string file = Path.Combine(Path.GetDirectoryName(Part019XmlRepresenterTests.WriteSet("Vacio", "")), "Vacio.sql");

            Assert.Equal("FILE_ERROR", Assert.Throws<GenericException>(() => generator.GenerateDbScripts(file, true, true, true, DbGenerator.GeneratorTypes.CreateAll)).Code);
            // Opening with FileShare.None succeeds only if the generator released its handle on
            // the file after failing.
            new FileStream(file, FileMode.Open, FileAccess.ReadWrite, FileShare.None).Close();
        }

        /// <summary>
        /// Wraps the body in a set named Caja, so every table name starts with "Caja_", and returns
        /// the generated script.
        /// </summary>
        private static string TablesScript(string database, string body)
        {
            XmlObjectSetManager manager = new XmlObjectSetManager();
            manager.Add(Part019XmlRepresenterTests.WriteSet("Caja", body));
            manager.Close();
            return new MySqlDbGenerator(database, DemoDatabase.ConnectionStringName, manager).GenerateDbScripts(true, true, false, DbGenerator.GeneratorTypes.DeleteAllCreateAll);
        }

        [Fact]
        public void EveryArrayMemberGetsItsLinkTableAndATableWithoutIDLoads()
        {
            // Two array types of Item and two owners give link tables named from the owner alias
            // and member alias, such as Caja_CAJ_ITS_Caja_ITS and Caja_BOL_BITS_Caja_ITS. Nota has
            // no IDType yet still gets the table Caja_Nota, which must load.
            string sql = TablesScript("Enlaces", "<Item alias=\"IT\" IDType=\"UInt\"><Nombre type=\"String\" alias=\"NOM\" maxLength=\"20\"/></Item>" +
                "<Items alias=\"ITS\" isArray=\"true\" type=\"Item\"/><Otros alias=\"OTS\" isArray=\"true\" type=\"Item\"/><Nota alias=\"NOTA\"><Texto type=\"String\" alias=\"TXT\" maxLength=\"20\"/></Nota>" +
                "<Caja alias=\"CAJ\" IDType=\"UInt\"><Items type=\"Items\" alias=\"ITS\"/><Otros type=\"Otros\" alias=\"OTS\"/></Caja>" +
                "<Bolsa alias=\"BOL\" IDType=\"UInt\"><Items type=\"Items\" alias=\"BITS\"/></Bolsa>");
            MariaDbServer.RunScript(sql);

            string tables = MariaDbServer.RunScript("SELECT table_name FROM information_schema.tables WHERE table_schema = 'enlaces';");
            foreach (string table in new[] { "Caja_CAJ_ITS_Caja_ITS", "Caja_BOL_BITS_Caja_ITS", "Caja_CAJ_OTS_Caja_OTS", "Caja_Nota" })
                Assert.Contains("\n" + table + "\n", tables);
        }

        [Fact]
        public void IntegerColumnsHoldThirtyTwoBitValues()
        {
            MariaDbServer.RunScript(TablesScript("Enteros", "<Cuenta alias=\"CTA\" IDType=\"UInt\"><Saldo type=\"Int\" alias=\"SAL\"/><Puntos type=\"UInt\" alias=\"PTS\"/></Cuenta>"));
            // 4,000,000,000 exceeds the signed 32-bit maximum of 2,147,483,647, so UInt columns
            // must be unsigned, while -2,000,000,000 fits the signed Int column.
            MariaDbServer.RunScript("INSERT INTO enteros.Caja_Cuenta (ID, Saldo, Puntos) VALUES (4000000000, -2000000000, 4000000000);");
        }

        [Fact]
        public void AnArrayWithIDTypeAddsItsConstraintAfterAComma()
        {
            string sql = TablesScript("Enlaces", "<Item alias=\"IT\" IDType=\"UInt\"><Nombre type=\"String\" alias=\"NOM\" maxLength=\"20\"/></Item>" +
                "<Items alias=\"ITS\" isArray=\"true\" type=\"Item\" IDType=\"UInt\"/><Caja alias=\"CAJ\" IDType=\"UInt\"><Items type=\"Items\" alias=\"ITS\"/></Caja>");
            // When the array declares an IDType, its foreign key constraint must follow the
            // primary key after a comma for the script to be valid.
            Assert.Contains("PRIMARY KEY (`ID`),\n\tCONSTRAINT `FK_CAJ_IT_ITS`", sql);
        }
    }
}
