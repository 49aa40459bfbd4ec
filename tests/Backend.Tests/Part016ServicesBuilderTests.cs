using System;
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
            // The libraries are loaded in a domain of their own: they have the names of the demo
            // libraries that the other tests use from this domain.
            AppDomain domain = AppDomain.CreateDomain("Libraries", null, AppDomain.CurrentDomain.SetupInformation);
            domain.SetData("Libraries", Path.Combine(folder, "Libraries"));
            domain.DoCallBack(LoadLibraries);
        }

        private static void LoadLibraries()
        {
            string folder = (string)AppDomain.CurrentDomain.GetData("Libraries");
            foreach (string set in new[] { "General", "Seguridad", "CMS" })
                foreach (string library in new[] { "Entities", "DataAccesses", "Controllers" })
                    Assert.NotEmpty(Assembly.LoadFrom(Path.Combine(folder, "SELTETEC.Object.Demos." + set + "." + library + ".dll")).GetTypes());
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
