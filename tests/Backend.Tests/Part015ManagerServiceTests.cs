/*
 * Runs the ObjectManagerService program as a separate mono process in its bin/Debug folder and
 * checks the SQL script it writes for the database and tables of the General, Seguridad and CMS
 * sets, then loads that script into the test server.
 */
using System;
using System.Diagnostics;
using System.IO;
using Xunit;

namespace Backend.Tests
{
    public class Part015ManagerServiceTests
    {
        /// <summary>015's folder; its program reads the demo definitions from Xml/Objects in it.</summary>
        internal static readonly string Folder = Path.GetFullPath(Path.Combine(AppDomain.CurrentDomain.BaseDirectory,
            "..", "..", "..", "..", "015_SELTETECObjectManagerService"));

        internal static string Definition(string set)
        {
            return Path.Combine(Folder, "Xml", "Objects", set + ".xml");
        }

        [Fact]
        public void MainWritesTheTableScriptOfTheThreeSets()
        {
            string folder = Path.Combine(Folder, "bin", "Debug");
            string script = Path.Combine(folder, "test.sql");
            // Removing an earlier test.sql means the file read below can only come from this run.
            if (File.Exists(script))
                File.Delete(script);
            ProcessStartInfo start = new ProcessStartInfo("mono", "SELTETEC.Object.ManagerService.exe")
            {
                WorkingDirectory = folder, UseShellExecute = false, RedirectStandardOutput = true
            };
            using (Process program = Process.Start(start))
            {
                // Standard output is read to the end before waiting, so the program cannot block
                // on a full pipe.
                string output = program.StandardOutput.ReadToEnd();
                program.WaitForExit();
                Assert.Contains("Listo", output);
            }
            string sql = File.ReadAllText(script);
            Assert.Contains("CREATE DATABASE IF NOT EXISTS SELTETEC;", sql);
            foreach (string table in new[] { "General.Persona", "General.PERSO.UBIS_General.UBIS", "Seguridad.Usuario", "CMS.Imagen" })
                Assert.Contains("CREATE TABLE IF NOT EXISTS `SELTETEC`.`" + table + "`", sql);
            // It loads without a USE, and loads again over what it created.
            MariaDbServer.RunScript(sql);
            MariaDbServer.RunScript(sql);
        }
    }
}
