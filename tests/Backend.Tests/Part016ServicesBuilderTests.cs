using System;
using System.Collections;
using System.Diagnostics;
using System.IO;
using System.Reflection;
using SELTETEC.General.Util.General;
using Xunit;

namespace Backend.Tests
{
    public class Part016ServicesBuilderTests
    {
        [Fact]
        public void BuilderWritesTheScriptSourcesAndLibrariesOfTheDemoSets()
        {
            string folder = Path.GetFullPath(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "..", "..", "..", "..", "016_SELTETECObjectServicesBuilder", "bin", "Debug"));
            string log = Path.Combine(folder, "Log_Application_Console.txt");
            foreach (string file in new[] { log, Path.Combine(folder, "SELTETEC.Object.Demos.sql") })
                if (File.Exists(file))
                    File.Delete(file);
            if (Directory.Exists(Path.Combine(folder, "Libraries")))
                Directory.Delete(Path.Combine(folder, "Libraries"), true);
            ProcessStartInfo start = new ProcessStartInfo("mono", "SELTETEC.Object.Services.Builder.exe") { WorkingDirectory = folder, UseShellExecute = false };
            using (Process program = Process.Start(start))
                program.WaitForExit();

            Assert.Contains("Ejecución finalizada exitosamente.", File.ReadAllText(log));
            Assert.Contains("CSP_General_PERSO_InsertUpdate", File.ReadAllText(Path.Combine(folder, "SELTETEC.Object.Demos.sql")));
            foreach (string set in new[] { "General", "Seguridad", "CMS" })
                foreach (string library in new[] { "Entities", "DataAccesses", "Controllers" })
                    Assert.NotEmpty(Directory.GetFiles(Path.Combine(folder, "Sources", set, "Core", library), "*.cs"));

            // The libraries and their data access, against the database of the script it wrote, in a
            // domain of their own: Mono binds them to the demo libraries (011, 012) of the same names
            // once those are loaded or beside the tests. Its config names that database on this server.
            MariaDbServer.RunScript(File.ReadAllText(Path.Combine(folder, "SELTETEC.Object.Demos.sql")));
            AppDomainSetup setup = AppDomain.CurrentDomain.SetupInformation;
            string config = File.ReadAllText(setup.ConfigurationFile).Replace("Server=127.0.0.1;Port=3306;User ID=root;Password=;Database=seltetec\"", MariaDbServer.ConnectionString("seltetec_demos") + "\"");
            setup.ConfigurationFile = Path.Combine(folder, "Libraries", "Part016.config");
            File.WriteAllText(setup.ConfigurationFile, config);
            AppDomain domain = AppDomain.CreateDomain("Part016", null, setup);
            domain.SetData("Libraries", Path.Combine(folder, "Libraries"));
            try
            {
                domain.DoCallBack(() =>
                {
                    try { LibrariesLoadAndTheGeneralDataAccessWorks(); }
                    catch (Exception error) { throw new InvalidOperationException(error.ToString()); } // xunit's exceptions do not cross domains
                });
            }
            finally
            {
                AppDomain.Unload(domain);
            }
        }

        private static void LibrariesLoadAndTheGeneralDataAccessWorks()
        {
            string libraries = (string)AppDomain.CurrentDomain.GetData("Libraries");
            foreach (string set in new[] { "General", "Seguridad", "CMS" })
                foreach (string library in new[] { "Entities", "DataAccesses", "Controllers" })
                    Assert.NotEmpty(Assembly.LoadFrom(Path.Combine(libraries, "SELTETEC.Object.Demos." + set + "." + library + ".dll")).GetTypes());

            Assembly access = Assembly.LoadFrom(Path.Combine(libraries, "SELTETEC.Object.Demos.General.DataAccesses.dll"));
            Assert.Equal(Path.Combine(libraries, "SELTETEC.Object.Demos.General.DataAccesses.dll"), access.Location);
            Func<string, string, object[], object> call = (type, method, arguments) =>
                access.GetType("SELTETEC.Object.Demos.General.DataAccesses.BaseAdo" + type).GetMethod(method).Invoke(null, arguments);
            Func<string, object[], object> entity = (type, fields) =>
            {
                Type entityType = access.GetType("SELTETEC.Object.Demos.General.DataAccesses.BaseAdo" + type).GetMethod("DeleteByID").GetParameters()[0].ParameterType;
                object value = Activator.CreateInstance(entityType);
                for (int i = 0; i < fields.Length; i += 2)
                    entityType.GetField((string)fields[i]).SetValue(value, fields[i + 1]);
                return value;
            };
            Func<object, string, object> field = (value, name) => value.GetType().GetField(name).GetValue(value);
            Func<string, object, object> save = (type, value) => { object[] arguments = { value }; call(type, "InsertUpdate", arguments); return arguments[0]; };

            object tipo = save("TipoIdentificacion", entity("TipoIdentificacion", new object[] { "Abreviatura", "CC", "Nombre", "Cedula" }));
            Assert.Equal("Cedula", field(Assert.Single((IEnumerable)call("TipoIdentificacion", "SelectList", new object[0])), "Nombre"));
            object sexo = save("Sexo", entity("Sexo", new object[] { "Abreviatura", "F", "Nombre", "Femenino" }));
            object ubicacion = save("Ubicacion", entity("Ubicacion", new object[] { "Direccion", "Calle 1", "EsLaPrincipal", true, "EstaHabilitado", true }));
            object persona = save("Persona", entity("Persona", new object[] { "TipoIdentificacion", tipo, "NumeroIdentificacion", "1234567", "PrimerNombre", "Ana",
                "PrimerApellido", "Lopez", "CorreoElectronico", "ana@example.com", "FechaNacimiento", new DateTime(1990, 5, 17), "Sexo", sexo, "EstaHabilitado", true }));
            persona.GetType().GetField("SegundoNombre").SetValue(persona, "Maria");
            Assert.Equal(field(persona, "ID"), field(save("Persona", persona), "ID"));
            call("Persona", "Insert_ArrayOfUbicaciones", new[] { persona, ubicacion });

            PaggingInfo page = new PaggingInfo { PageRowCount = 1 };
            object filter = entity("Persona", new object[] { "PrimerApellido", "Lop%", "ComparisonType_PrimerApellido", ComparisonTypes.LikeRight, "Sexo", sexo });
            object found = Assert.Single((IEnumerable)call("Persona", "Select", new[] { filter, page, new string[0] }));
            Assert.Equal(new object[] { field(persona, "ID"), "Maria", "Calle 1", 1u }, new[] { field(found, "ID"), field(found, "SegundoNombre"), field(Assert.Single((IEnumerable)field(found, "Ubicaciones")), "Direccion"), page.TotalRowCount });
            page.PageIndex = 1;
            Assert.Empty((IEnumerable)call("Persona", "Select", new[] { filter, page, new string[0] }));
            object[] read = { entity("Persona", new object[] { "ID", field(persona, "ID") }) };
            call("Persona", "SelectByID", read);
            Assert.Equal(new DateTime(1990, 5, 17), field(read[0], "FechaNacimiento"));
            Assert.Single((IEnumerable)call("Persona", "SelectSelfArrayOf_Persona_By_Ubicaciones", new[] { ubicacion }));
            call("Persona", "Delete_ArrayOfUbicacionesByPersona", new[] { persona });
            Assert.Empty((IEnumerable)call("Persona", "SelectRefArrayOf_Ubicaciones_By_Persona", new[] { persona }));
            call("Persona", "DeleteByID", new[] { persona });
            page.PageIndex = 0;
            Assert.Empty((IEnumerable)call("Persona", "Select", new[] { filter, page, new string[0] }));
        }

        [Theory]
        [InlineData(null, "FILE_DOESNOTEXIST")]
        [InlineData("not xml", "INVALID_FORMAT")]
        [InlineData("<P><ObjectProject enabled='true' objectSetFolder='{0}' doCompile='false' namespace='N' librariesDestinationFolder='{0}' referenceAssembliesFolder='{0}' sourcesDestinationFolder='{0}/s' compilerType='Foo'/></P>", "INVALID_FORMAT")]
        [InlineData("<P><ObjectProject enabled='true' objectSetFolder='{0}' doCompile='false' namespace='N' librariesDestinationFolder='{0}' referenceAssembliesFolder='{0}' sourcesDestinationFolder='{0}/s' compilerType='Mono'><DbGenerator dbProviderType='Oracle' dataBaseName='Demo' connectionStringName='Demo'/></ObjectProject></P>", "UNSUPPORTED_ENVIRONMENT")]
        public void SettingsErrorsStopTheBuilder(string settings, string code)
        {
            string folder = Path.Combine(Path.GetTempPath(), "Part016_" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(folder);
            string file = folder + ".xml";
            if (settings != null)
                File.WriteAllText(file, string.Format(settings, folder));
            MethodInfo doIt = typeof(SELTETEC.Object.Services.Builder.Program).GetMethod("DoIT", BindingFlags.NonPublic | BindingFlags.Static);

            TargetInvocationException error = Assert.Throws<TargetInvocationException>(() => doIt.Invoke(null, new object[] { new[] { file } }));
            Directory.Delete(folder, true);
            File.Delete(file);
            Assert.Equal(code, ((GenericException)error.InnerException).Code);
        }
    }
}
