/*
 * Runs the services manager program under mono in its build folder and checks its output and the
 * files it writes. Any earlier Test.sql and Libraries folder are deleted first, so the assertions
 * can only pass on files from this run. The program must print "Listo.", and Test.sql must contain
 * CSP_WebMobile_PROD_InsertUpdate. The Libraries folder must then hold the Entities, DataAccesses
 * and Controllers assemblies of Velrotec.Demos.WebMobile.
 */
using System;
using System.Diagnostics;
using System.IO;
using Xunit;

namespace Backend.Tests
{
    public class Part017ServicesManagerTests
    {
        [Fact]
        public void ManagerWritesTheScriptAndLibrariesOfWebMobile()
        {
            // Four levels up from the test binaries is the folder that holds both the numbered
            // program folders and stubs.
            string root = Path.GetFullPath(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "..", "..", "..", ".."));
            string folder = Path.Combine(root, "017_SELTETECObjectServicesManager", "bin", "Debug");
            if (File.Exists(Path.Combine(folder, "Test.sql")))
                File.Delete(Path.Combine(folder, "Test.sql"));
            if (Directory.Exists(Path.Combine(folder, "Libraries")))
                Directory.Delete(Path.Combine(folder, "Libraries"), true);
            ProcessStartInfo start = new ProcessStartInfo("mono", "SELTETEC.Object.Services.Manager.exe")
            {
                WorkingDirectory = folder, UseShellExecute = false, RedirectStandardOutput = true, RedirectStandardInput = true
            };
            // The stubs folder goes first on PATH, so its executables are found before any of the
            // same name elsewhere.
            start.EnvironmentVariables["PATH"] = Path.Combine(root, "stubs") + Path.PathSeparator + start.EnvironmentVariables["PATH"];
            using (Process program = Process.Start(start))
            {
                // Closing standard input at once means any read from the console gets end of
                // stream instead of waiting forever.
                program.StandardInput.Close();
                string output = program.StandardOutput.ReadToEnd();
                program.WaitForExit();
                Assert.Contains("Listo.", output);
            }
            Assert.Contains("CSP_WebMobile_PROD_InsertUpdate", File.ReadAllText(Path.Combine(folder, "Test.sql")));
            foreach (string library in new[] { "Entities", "DataAccesses", "Controllers" })
                Assert.True(File.Exists(Path.Combine(folder, "Libraries", "Velrotec.Demos.WebMobile." + library + ".dll")), library);
        }
    }
}
