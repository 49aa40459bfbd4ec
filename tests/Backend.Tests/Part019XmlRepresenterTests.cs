/*
 * Writes object-set XML into fresh temporary folders and checks how XmlObjectSet and
 * XmlObjectSetManager handle it. The tests cover loading, refusing duplicates, member patterns and
 * a save-and-reload round trip. They also cover resolving members that point into other sets,
 * database script generation and the release of file handles. XSLT transforms and the dependency
 * order of sorted objects are tested too. XmlObjectSet reads a single file. XmlObjectSetManager
 * collects several through Add, resolves references between them in Close, and generates scripts
 * for all of them.
 */
using System.Collections.Generic;
using System.IO;
using SELTETEC.Object.XmlRepresenter;
using Xunit;

namespace Backend.Tests
{
    public class Part019XmlRepresenterTests
    {
        /// <summary>
        /// Wraps the body in an Objects root and names the file after the set, since the set's Name
        /// comes from the file name, as the first test asserts. Each call gets its own random
        /// folder, so two sets with the same name never overwrite each other.
        /// </summary>
        internal static string WriteSet(string name, string body)
        {
            string folder = Path.Combine(Path.GetTempPath(), "backend-tests", Path.GetRandomFileName());
            Directory.CreateDirectory(folder);
            string file = Path.Combine(folder, name + ".xml");
            File.WriteAllText(file, "<Objects>" + body + "</Objects>");
            return file;
        }

        [Fact]
        public void LoadsObjectsAndMembersOfAGoodFile()
        {
            string file = WriteSet("Prueba",
                "<Sexo alias=\"SEXO\" IDType=\"Byte\"><Nombre type=\"String\" alias=\"NOM\" maxLength=\"20\" required=\"true\"/></Sexo>" +
                "<Persona alias=\"PERSO\" IDType=\"UInt\"><Sexo type=\"Sexo\" alias=\"SEX\"/><Edad type=\"Byte\" alias=\"EDAD\"/></Persona>");
            XmlObjectSet set = new XmlObjectSet(file);
            Assert.Equal("Prueba", set.Name);
            Assert.Equal(2, set.Objects.Count);
            // Members keep the order they have in the XML, including Sexo, which refers to another
            // object of the same set.
            Assert.Equal(new[] { "Sexo", "Edad" }, set["Persona"].Members.ConvertAll(m => m.Name));
        }

        [Fact]
        public void RefusesADuplicateMember()
        {
            string file = WriteSet("Prueba",
                "<Sexo alias=\"SEXO\" IDType=\"Byte\"><Nombre type=\"String\" alias=\"NOM\"/><Nombre type=\"String\" alias=\"NOM\"/></Sexo>");
            // The second Nombre repeats both name and alias. Loading must refuse it with this
            // code, not keep one copy.
            XmlObjectsException ex = Assert.Throws<XmlObjectsException>(() => new XmlObjectSet(file));
            Assert.Equal("MEMBER_INVALID_NAME_ALIAS", ex.Code);
        }

        [Fact]
        public void NamedPatternTypesAcceptTheirValues()
        {
            XmlObject persona = new XmlObjectSet(Part015ManagerServiceTests.Definition("General"))["Persona"];
            // Each member's RegEx must accept a typical value. The name pattern must also accept
            // accented letters and a space.
            Assert.Matches(persona["NumeroIdentificacion"].RegEx, "1234567");
            Assert.Matches(persona["CorreoElectronico"].RegEx, "ana@example.com");
            Assert.Matches(persona["PrimerNombre"].RegEx, "José Ángel");
        }

        [Fact]
        public void ASavedSetLoadsAgainAsItWas()
        {
            string file = WriteSet("Ventas",
                "<Cliente alias=\"CLI\" IDType=\"UInt\" IDLength=\"8\" nameMember=\"Nombre\" abreviatureMember=\"Codigo\"><Nombre type=\"String\" alias=\"NOM\" maxLength=\"60\" required=\"true\"/>" +
                "<Codigo type=\"String\" alias=\"COD\" length=\"3\"/><Puntos type=\"UInt\" alias=\"PTS\"/></Cliente><Clientes alias=\"CLIS\" isArray=\"true\" type=\"Cliente\"/>" +
                "<Factura alias=\"FAC\" IDType=\"ULong\"><Cliente type=\"Cliente\" alias=\"CLI\" required=\"true\"/><Total type=\"Decimal\" alias=\"TOT\" numericPrecision=\"10\" numericScale=\"2\"/><Avales type=\"Clientes\" alias=\"AVAL\"/></Factura>");
            // The copy goes next to the source in the same random folder.
            string copy = Path.Combine(Path.GetDirectoryName(file), "Copia.xml");
            new XmlObjectSet(file).SaveAs(copy);

            // Builds one line per object from its attributes, with its members and their
            // attributes joined in order. Comparing the two lists checks objects, members and
            // their order all at once.
            System.Func<string, List<string>> describe = name => new XmlObjectSet(name).Objects.ConvertAll(o => string.Join(" ", o.Name, o.Alias, o.IDType, o.IDLength, o.NameMember, o.AbreviatureMember, o.IsArray, o.Type,
                string.Join(",", o.Members.ConvertAll(m => string.Join(" ", m.Name, m.Alias, m.Type, m.CustomType, m.Required, m.ApplicableMaxLength, m.NumericPrecision, m.NumericScale)))));
            Assert.Equal(describe(file), describe(copy));
        }

        /// <summary>
        /// Both cases must fail with the same code: first a fromSet naming a set that was never
        /// added, then an existing set with a type it lacks.
        /// </summary>
        [Theory]
        [InlineData("Nada", "Sexo")]
        [InlineData("Base", "Nada")]
        public void CloseRefusesAMemberWhoseSetOrTypeDoesNotExist(string fromSet, string type)
        {
            XmlObjectSetManager manager = new XmlObjectSetManager();
            manager.Add(WriteSet("Base", "<Sexo alias=\"SEXO\" IDType=\"Byte\"><Nombre alias=\"NOM\"/></Sexo>"));
            manager.Add(WriteSet("Uso", "<Persona alias=\"PERSO\" IDType=\"UInt\"><Sexo type=\"" + type + "\" alias=\"SEX\" fromSet=\"" + fromSet + "\"/></Persona>"));
            // Add takes both files without complaint. The bad reference is only caught when Close
            // resolves members across sets.
            XmlObjectsException ex = Assert.Throws<XmlObjectsException>(() => manager.Close());
            Assert.Equal("OBJECTSET_EXTERNALMEMBER_SET_ERROR", ex.Code);
        }

        /// <summary>
        /// sets holds name and body pairs in turn, so it must have an even length or sets[i + 1]
        /// runs past the end. The manager targets MySql for the given database.
        /// </summary>
        private static string TablesScript(string database, params string[] sets)
        {
            XmlObjectSetManager manager = new XmlObjectSetManager(database, SELTETEC.Object.XmlRepresenter.Db.DbGenerator.DbProvider.MySql);
            for (int i = 0; i < sets.Length; i += 2)
                manager.Add(WriteSet(sets[i], sets[i + 1]));
            return manager.GenerateDbScripts(true, true, false, SELTETEC.Object.XmlRepresenter.Db.DbGenerator.GeneratorTypes.DeleteAllCreateAll);
        }

        [Fact]
        public void EveryCollectionGetsItsLinkTableATableWithoutIDLoadsAndTheScriptLoadsAgain()
        {
            // Base has two collections, Items and Cosas, and a Nota with no IDType. Uso uses the
            // collections from Caja and Bolsa, and Bolsa gives Items a different alias.
            string sql = TablesScript("Bodega", "Base", "<Item alias=\"IT\" IDType=\"UInt\"><Nombre type=\"String\" alias=\"NOM\" maxLength=\"20\"/></Item>" +
                "<Cosa alias=\"COS\" IDType=\"UInt\"><Nombre type=\"String\" alias=\"NOM\" maxLength=\"20\"/></Cosa><Items alias=\"ITS\" isArray=\"true\" type=\"Item\"/><Cosas alias=\"COSS\" isArray=\"true\" type=\"Cosa\"/>" +
                "<Nota alias=\"NOTA\"><Texto type=\"String\" alias=\"TXT\" maxLength=\"20\"/></Nota>",
                "Uso", "<Caja alias=\"CAJ\" IDType=\"UInt\"><Items type=\"Items\" alias=\"ITS\" fromSet=\"Base\"/><Cosas type=\"Cosas\" alias=\"COSS\" fromSet=\"Base\"/></Caja>" +
                "<Bolsa alias=\"BOL\" IDType=\"UInt\"><Items type=\"Items\" alias=\"BITS\" fromSet=\"Base\"/></Bolsa>");
            // Running the DeleteAllCreateAll script a second time over its own result checks that
            // it can run again.
            MariaDbServer.RunScript(sql);
            MariaDbServer.RunScript(sql);

            string tables = MariaDbServer.RunScript("SELECT table_name FROM information_schema.tables WHERE table_schema = 'Bodega';");
            // Each collection member gets a link table named from its owner's set, object alias
            // and member alias plus the target set and alias. Nota keeps its set and object name.
            // The newlines around each name make it match a whole output line, not part of a
            // longer name.
            foreach (string table in new[] { "Uso.CAJ.ITS_Base.ITS", "Uso.CAJ.COSS_Base.COSS", "Uso.BOL.BITS_Base.ITS", "Base.Nota" })
                Assert.Contains("\n" + table + "\n", tables);
        }

        [Fact]
        public void IntegerColumnsHoldThirtyTwoBitValues()
        {
            MariaDbServer.RunScript(TablesScript("Enteros19", "Base", "<Cuenta alias=\"CTA\" IDType=\"UInt\"><Saldo type=\"Int\" alias=\"SAL\"/><Puntos type=\"UInt\" alias=\"PTS\"/></Cuenta>"));
            // 4000000000 is past the signed 32-bit maximum of 2147483647 but fits an unsigned
            // column, while -2000000000 needs a signed one. The insert therefore needs ID and
            // Puntos unsigned and Saldo signed, each 32 bits wide.
            MariaDbServer.RunScript("INSERT INTO Enteros19.`Base.Cuenta` (ID, Saldo, Puntos) VALUES (4000000000, -2000000000, 4000000000);");
        }

        [Fact]
        public void ACollectionWithIDTypeAddsItsConstraintAfterAComma()
        {
            string sql = TablesScript("Bodega", "Base", "<Item alias=\"IT\" IDType=\"UInt\"><Nombre type=\"String\" alias=\"NOM\" maxLength=\"20\"/></Item>" +
                "<Items alias=\"ITS\" isArray=\"true\" type=\"Item\" IDType=\"UInt\"/><Caja alias=\"CAJ\" IDType=\"UInt\"><Items type=\"Items\" alias=\"ITS\"/></Caja>");
            // A collection with its own IDType gets a primary key, and its constraint must follow
            // that key after a comma.
            Assert.Contains("PRIMARY KEY (`ID`),\n\tCONSTRAINT", sql);
        }

        [Fact]
        public void AFailedScriptFileIsClosed()
        {
            // Item has no IDType, yet a collection of it is used as a member of Caja, and script
            // generation has to reject that.
            string set = WriteSet("Base", "<Item alias=\"IT\"><Nombre type=\"String\" alias=\"NOM\" maxLength=\"20\"/></Item><Items alias=\"ITS\" isArray=\"true\" type=\"Item\"/>" +
                "<Caja alias=\"CAJ\" IDType=\"UInt\"><Items type=\"Items\" alias=\"ITS\"/></Caja>");
            XmlObjectSetManager manager = new XmlObjectSetManager("Bodega", SELTETEC.Object.XmlRepresenter.Db.DbGenerator.DbProvider.MySql);
            manager.Add(set);
            string file = Path.ChangeExtension(set, ".sql");

            Assert.Equal("FILE_ERROR", Assert.Throws<SELTETEC.General.Util.General.GenericException>(() => manager.GenerateDbScripts(file, true, true, false, SELTETEC.Object.XmlRepresenter.Db.DbGenerator.GeneratorTypes.CreateAll)).Code);
            // Opening the script file with FileShare.None shows that the failed generation left no
            // handle open on it.
            new FileStream(file, FileMode.Open, FileAccess.ReadWrite, FileShare.None).Close();
        }

        [Fact]
        public void TransformClosesTheStylesheet()
        {
            string set = WriteSet("Ventas", "<Cliente alias=\"CLI\" IDType=\"UInt\"><Nombre type=\"String\" alias=\"NOM\" maxLength=\"60\"/></Cliente>");
            string xslt = Path.ChangeExtension(set, ".xslt"), output = Path.ChangeExtension(set, ".txt");
            File.WriteAllText(xslt, "<xsl:stylesheet version=\"1.0\" xmlns:xsl=\"http://www.w3.org/1999/XSL/Transform\"><xsl:output method=\"text\"/>" +
                "<xsl:template match=\"/\"><xsl:value-of select=\"//Cliente/@alias\"/></xsl:template></xsl:stylesheet>");

            new XmlObjectSet(set).Transform(xslt, output);
            // The exclusive open shows that Transform released the stylesheet, and the text output
            // holds the single alias selected.
            new FileStream(xslt, FileMode.Open, FileAccess.ReadWrite, FileShare.None).Close();
            Assert.Equal("CLI", File.ReadAllText(output));
        }

        [Fact]
        public void SortedObjectsPutEachObjectAfterTheObjectsItReferences()
        {
            XmlObjectSetManager manager = new XmlObjectSetManager();
            foreach (string set in new[] { "CMS", "Seguridad", "General" })
                manager.Add(Part015ManagerServiceTests.Definition(set));
            // SortedObjects is read only after Close has resolved the cross-set members.
            manager.Close();

            List<XmlObject> sorted = manager.SortedObjects;
            Assert.Equal(12, sorted.Count);
            foreach (XmlObject o in sorted)
            {
                // An array must come after the object it collects, looked up in its own set.
                if (o.IsArray)
                    Assert.True(sorted.IndexOf(manager[o.SetName][o.Type]) < sorted.IndexOf(o), o.FullName);
                // An array has no table of its own, so its owner may come before it.
                foreach (XmlMember m in o.CustomMembers.FindAll(m => !manager.GetObjectBy(m).IsArray))
                    Assert.True(sorted.IndexOf(manager.GetObjectBy(m)) < sorted.IndexOf(o), m.FullName);
            }
        }
    }
}
