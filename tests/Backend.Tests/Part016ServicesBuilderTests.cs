/*
 * Runs the ServicesBuilder program as a mono process and checks what it produces: a SQL script, C#
 * sources and compiled libraries for the demo sets, and for a small Tienda set written by the
 * test. Generated libraries are exercised in a separate AppDomain whose configuration points at
 * the database created from the script; inside it, Load, Entity, Call, Save and Field reach the
 * generated types only by reflection, through the static _Access and _Namespace. A theory also
 * calls the builder's private DoIT directly to check the error code that each bad settings file
 * raises.
 */
using System;
using System.Collections;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Reflection;
using SELTETEC.General.Util.General;
using Xunit;

namespace Backend.Tests
{
    public class Part016ServicesBuilderTests
    {
        /// <summary>
        /// The builder's bin/Debug folder, four levels up from the test's output; its log, script,
        /// sources and libraries are read from here.
        /// </summary>
        private static readonly string Folder = Path.GetFullPath(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "..", "..", "..", "..", "016_SELTETECObjectServicesBuilder", "bin", "Debug"));

        [Fact]
        public void BuilderWritesTheScriptSourcesAndLibrariesOfTheDemoSets()
        {
            string log = Path.Combine(Folder, "Log_Application_Console.txt");
            // Outputs of an earlier run are removed so the checks below only pass on what this run
            // writes.
            foreach (string file in new[] { log, Path.Combine(Folder, "SELTETEC.Object.Demos.sql") })
                if (File.Exists(file))
                    File.Delete(file);
            if (Directory.Exists(Path.Combine(Folder, "Libraries")))
                Directory.Delete(Path.Combine(Folder, "Libraries"), true);
            // No project argument is given; the checks below expect the output of the three demo
            // sets.
            RunBuilder("");

            Assert.Contains("Ejecución finalizada exitosamente.", File.ReadAllText(log));
            Assert.Contains("CSP_General_PERSO_InsertUpdate", File.ReadAllText(Path.Combine(Folder, "SELTETEC.Object.Demos.sql")));
            foreach (string set in new[] { "General", "Seguridad", "CMS" })
                foreach (string library in new[] { "Entities", "DataAccesses", "Controllers" })
                    Assert.NotEmpty(Directory.GetFiles(Path.Combine(Folder, "Sources", set, "Core", library), "*.cs"));

            // The demo libraries are loaded and used against a seltetec_demos database created
            // from the script just written.
            RunAgainstItsScript(Path.Combine(Folder, "SELTETEC.Object.Demos.sql"), "seltetec_demos", Path.Combine(Folder, "Libraries"), LibrariesLoadAndTheGeneralDataAccessWorks);
        }

        [Fact]
        public void GeneratedDataAccessKeepsDecimalScaleAnEmptyOptionalReferenceAndTwoMembersOfOneTypeSelectsCustomFieldsAndClosesItsReaders()
        {
            // Categoria has a 16-bit ID; Producto refers to Categoria twice, both required, plus a
            // Decimal with precision 10 and scale 2 and an optional third reference, Alterna.
            string sets = Path.GetDirectoryName(Part019XmlRepresenterTests.WriteSet("Tienda",
                "<Categoria alias=\"CAT\" IDType=\"UShort\"><Nombre type=\"String\" alias=\"NOM\" maxLength=\"20\" required=\"true\"/></Categoria>" +
                "<Producto alias=\"PROD\" IDType=\"UInt\"><Categoria type=\"Categoria\" alias=\"CAT\" required=\"true\"/><Origen type=\"Categoria\" alias=\"ORI\" required=\"true\"/>" +
                "<Precio type=\"Decimal\" alias=\"PRE\" numericPrecision=\"10\" numericScale=\"2\"/><Alterna type=\"Categoria\" alias=\"ALT\"/></Producto>"));
            // The project file sits beside the set folder and sends the script, sources and
            // libraries under that folder, compiled in the Prueba namespace.
            File.WriteAllText(sets + ".project", string.Format("<ObjectsProjects monoBinPath=\"../../../stubs\"><ObjectProject enabled=\"true\" objectSetFolder=\"{0}\" doCompile=\"true\" namespace=\"Prueba\" " +
                "librariesDestinationFolder=\"{0}/Libraries\" referenceAssembliesFolder=\".\" sourcesDestinationFolder=\"{0}/Sources\" compilerType=\"Mono\"><DbGenerator dbProviderType=\"MySql\" dataBaseName=\"Tienda\" " +
                "connectionStringName=\"SELTETEC.Object.Demos.DB.ConnectionString\" generateScript=\"true\" scriptFileName=\"{0}/Tienda.sql\" includeCreateDeleteDB=\"true\"/></ObjectProject></ObjectsProjects>", sets));
            RunBuilder(sets + ".project");

            RunAgainstItsScript(Path.Combine(sets, "Tienda.sql"), "tienda", Path.Combine(sets, "Libraries"), () =>
            {
                Load("Prueba.Tienda");
                object uno = Save("Categoria", Entity("Categoria", "Nombre", "Uno")), dos = Save("Categoria", Entity("Categoria", "Nombre", "Dos"));
                // Origen gets a different Categoria than Categoria, so a mix-up between the two
                // members of one type would show in their IDs.
                object producto = Save("Producto", Entity("Producto", "Categoria", uno, "Origen", dos, "Precio", 12.50m));
                object[] read = { Entity("Producto", "ID", Field(producto, "ID")) };
                Call("Producto", "SelectByID", read);
                // 12.50 must come back as 12.50, keeping both decimal places, and Alterna, never
                // set, must read back as null.
                Assert.Equal(new object[] { Field(uno, "ID"), Field(dos, "ID"), "12.50", null }, new[] { Field(Field(read[0], "Categoria"), "ID"), Field(Field(read[0], "Origen"), "ID"), Field(read[0], "Precio").ToString(), Field(read[0], "Alterna") });

                // Custom fields are sent joined; each SelectByID closes its reader, so more calls than the pool's connections go through.
                object[] select = { Entity("Categoria"), new PaggingInfo { PageRowCount = 10 }, new[] { "`CAT`.ID AS CAT_ID", "`CAT`.Nombre AS CAT_Nombre" } };
                Assert.Equal(new object[] { "Uno", "Dos" }, ((IList)Call("Categoria", "Select", select)).Cast<object>().Select(c => Field(c, "Nombre")));
                for (int i = 0; i < 101; i++)
                    Call("Categoria", "SelectByID", new[] { Entity("Categoria", "ID", Field(uno, "ID")) });
            });
        }

        private static void RunBuilder(string project)
        {
            // No output is redirected; the builder's results are read from the files it writes.
            ProcessStartInfo start = new ProcessStartInfo("mono", "SELTETEC.Object.Services.Builder.exe " + project) { WorkingDirectory = Folder, UseShellExecute = false };
            using (Process program = Process.Start(start))
                program.WaitForExit();
        }

        /// <summary>
        /// Loads the script into the test server and runs the test in a domain of its own, whose config names that
        /// database: Mono binds generated libraries to the demo libraries (011, 012) of the same names once those are
        /// loaded or beside the tests.
        /// </summary>
        private static void RunAgainstItsScript(string script, string database, string libraries, CrossAppDomainDelegate test)
        {
            MariaDbServer.RunScript(File.ReadAllText(script));
            AppDomainSetup setup = AppDomain.CurrentDomain.SetupInformation;
            // The seltetec connection string of the current config is swapped for one naming the
            // given database, and the result is written into the libraries folder as the new
            // domain's config.
            string config = File.ReadAllText(setup.ConfigurationFile).Replace("Server=127.0.0.1;Port=3306;User ID=root;Password=;Database=seltetec\"", MariaDbServer.ConnectionString(database) + "\"");
            setup.ConfigurationFile = Path.Combine(libraries, "Part016.config");
            File.WriteAllText(setup.ConfigurationFile, config);
            // The test and the libraries path travel as domain data, so the callback below
            // captures nothing from this method.
            AppDomain domain = AppDomain.CreateDomain("Part016", null, setup);
            domain.SetData("Libraries", libraries);
            domain.SetData("Test", test);
            try
            {
                domain.DoCallBack(() =>
                {
                    try { ((CrossAppDomainDelegate)AppDomain.CurrentDomain.GetData("Test"))(); }
                    catch (Exception error) { throw new InvalidOperationException(error.ToString()); } // xunit's exceptions do not cross domains
                });
            }
            finally
            {
                // Unloading in finally drops the domain and its loaded libraries even when the
                // test fails.
                AppDomain.Unload(domain);
            }
        }

        // The generated data access of the domain's libraries, called by reflection.
        private static Assembly _Access;
        /// <summary>
        /// Static fields belong to each AppDomain, so Load must run inside the test's domain before
        /// Call, Entity or Save use these.
        /// </summary>
        private static string _Namespace;

        private static void Load(string name)
        {
            // The data access assembly is named after its namespace and read from the Libraries
            // folder stored in the domain's data.
            _Namespace = name + ".DataAccesses";
            _Access = Assembly.LoadFrom(Path.Combine((string)AppDomain.CurrentDomain.GetData("Libraries"), _Namespace + ".dll"));
        }

        /// <summary>
        /// Methods are looked up by name on the BaseAdo type of the entity and invoked with a null
        /// target, as static methods.
        /// </summary>
        private static object Call(string type, string method, object[] arguments) => _Access.GetType(_Namespace + ".BaseAdo" + type).GetMethod(method).Invoke(null, arguments);

        private static object Entity(string type, params object[] fields)
        {
            // The entity type is taken from the first parameter of DeleteByID. Fields come as name
            // and value pairs, so Entity("Producto", "Precio", 12.50m) sets Precio to 12.50, and a
            // call with no pairs leaves every field at its default.
            Type entityType = _Access.GetType(_Namespace + ".BaseAdo" + type).GetMethod("DeleteByID").GetParameters()[0].ParameterType;
            object value = Activator.CreateInstance(entityType);
            for (int i = 0; i < fields.Length; i += 2)
                entityType.GetField((string)fields[i]).SetValue(value, fields[i + 1]);
            return value;
        }

        private static object Field(object value, string name) => value.GetType().GetField(name).GetValue(value);

        private static object Save(string type, object value)
        {
            // InsertUpdate takes its argument by ref; reflection writes the new value back into
            // the arguments array, so the saved entity with its ID is read from there.
            object[] arguments = { value };
            Call(type, "InsertUpdate", arguments);
            return arguments[0];
        }

        private static void LibrariesLoadAndTheGeneralDataAccessWorks()
        {
            string libraries = (string)AppDomain.CurrentDomain.GetData("Libraries");
            foreach (string set in new[] { "General", "Seguridad", "CMS" })
                foreach (string library in new[] { "Entities", "DataAccesses", "Controllers" })
                    Assert.NotEmpty(Assembly.LoadFrom(Path.Combine(libraries, "SELTETEC.Object.Demos." + set + "." + library + ".dll")).GetTypes());

            Load("SELTETEC.Object.Demos.General");
            // Generated libraries share their names with the demo libraries, so the location shows
            // that the generated one was loaded.
            Assert.Equal(Path.Combine(libraries, "SELTETEC.Object.Demos.General.DataAccesses.dll"), _Access.Location);

            object tipo = Save("TipoIdentificacion", Entity("TipoIdentificacion", new object[] { "Abreviatura", "CC", "Nombre", "Cedula" }));
            Assert.Equal("Cedula", Field(Assert.Single((IEnumerable)Call("TipoIdentificacion", "SelectList", new object[0])), "Nombre"));
            object sexo = Save("Sexo", Entity("Sexo", new object[] { "Abreviatura", "F", "Nombre", "Femenino" }));
            object ubicacion = Save("Ubicacion", Entity("Ubicacion", new object[] { "Direccion", "Calle 1", "EsLaPrincipal", true, "EstaHabilitado", true }));
            object persona = Save("Persona", Entity("Persona", new object[] { "TipoIdentificacion", tipo, "NumeroIdentificacion", "1234567", "PrimerNombre", "Ana",
                "PrimerApellido", "Lopez", "CorreoElectronico", "ana@example.com", "FechaNacimiento", new DateTime(1990, 5, 17), "Sexo", sexo, "EstaHabilitado", true }));
            persona.GetType().GetField("SegundoNombre").SetValue(persona, "Maria");
            // Saving again after setting SegundoNombre must keep the ID, so the second
            // InsertUpdate updates.
            Assert.Equal(Field(persona, "ID"), Field(Save("Persona", persona), "ID"));
            Call("Persona", "Insert_ArrayOfUbicaciones", new[] { persona, ubicacion });

            // One row per page: the single match fills page 0, page 1 must be empty, and the total
            // stays 1.
            PaggingInfo page = new PaggingInfo { PageRowCount = 1 };
            object filter = Entity("Persona", new object[] { "PrimerApellido", "Lop%", "ComparisonType_PrimerApellido", ComparisonTypes.LikeRight, "Sexo", sexo });
            object found = Assert.Single((IEnumerable)Call("Persona", "Select", new[] { filter, page, new string[0] }));
            Assert.Equal(new object[] { Field(persona, "ID"), "Maria", "Calle 1", 1u }, new[] { Field(found, "ID"), Field(found, "SegundoNombre"), Field(Assert.Single((IEnumerable)Field(found, "Ubicaciones")), "Direccion"), page.TotalRowCount });
            page.PageIndex = 1;
            Assert.Empty((IEnumerable)Call("Persona", "Select", new[] { filter, page, new string[0] }));
            object[] read = { Entity("Persona", new object[] { "ID", Field(persona, "ID") }) };
            Call("Persona", "SelectByID", read);
            Assert.Equal(new DateTime(1990, 5, 17), Field(read[0], "FechaNacimiento"));
            Assert.Single((IEnumerable)Call("Persona", "SelectSelfArrayOf_Persona_By_Ubicaciones", new[] { ubicacion }));
            Call("Persona", "Delete_ArrayOfUbicacionesByPersona", new[] { persona });
            Assert.Empty((IEnumerable)Call("Persona", "SelectRefArrayOf_Ubicaciones_By_Persona", new[] { persona }));
            Call("Persona", "DeleteByID", new[] { persona });
            page.PageIndex = 0;
            Assert.Empty((IEnumerable)Call("Persona", "Select", new[] { filter, page, new string[0] }));
        }

        [Theory]
        [InlineData(null, "FILE_DOESNOTEXIST")]
        [InlineData("not xml", "INVALID_FORMAT")]
        [InlineData("<P><ObjectProject enabled='true' objectSetFolder='{0}' doCompile='false' namespace='N' librariesDestinationFolder='{0}' referenceAssembliesFolder='{0}' sourcesDestinationFolder='{0}/s' compilerType='Foo'/></P>", "INVALID_FORMAT")]
        [InlineData("<P><ObjectProject enabled='true' objectSetFolder='{0}' doCompile='false' namespace='N' librariesDestinationFolder='{0}' referenceAssembliesFolder='{0}' sourcesDestinationFolder='{0}/s' compilerType='Mono'><DbGenerator dbProviderType='Oracle' dataBaseName='Demo' connectionStringName='Demo'/></ObjectProject></P>", "UNSUPPORTED_ENVIRONMENT")]
        public void SettingsErrorsStopTheBuilder(string settings, string code)
        {
            // A unique temporary folder per case; the {0} in each settings text becomes this
            // folder.
            string folder = Path.Combine(Path.GetTempPath(), "Part016_" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(folder);
            string file = folder + ".xml";
            // With no settings text no file is written, which gives the missing-file case.
            if (settings != null)
                File.WriteAllText(file, string.Format(settings, folder));
            // DoIT is private and static, so it is reached by reflection with the arguments array
            // as its single parameter.
            MethodInfo doIt = typeof(SELTETEC.Object.Services.Builder.Program).GetMethod("DoIT", BindingFlags.NonPublic | BindingFlags.Static);

            // Invoke wraps what DoIT throws in a TargetInvocationException; the GenericException
            // inside carries the code compared after cleanup.
            TargetInvocationException error = Assert.Throws<TargetInvocationException>(() => doIt.Invoke(null, new object[] { new[] { file } }));
            Directory.Delete(folder, true);
            File.Delete(file);
            Assert.Equal(code, ((GenericException)error.InnerException).Code);
        }
    }
}
