/*
 * Runs ConsoleApplication.exe under mono and checks that its error message reaches both its
 * standard output and Log_Application.txt in the test folder.
 */
using System;
using System.Diagnostics;
using System.IO;
using Xunit;

namespace Backend.Tests
{
    public class Part024ConsoleApplicationTests
    {
        [Fact]
        public void MainLogsTheErrorToConsoleAndLogFile()
        {
            string folder = AppDomain.CurrentDomain.BaseDirectory;
            string log = Path.Combine(folder, "Log_Application.txt");
            // Removing an earlier log means the final assertion only sees text written by this
            // run.
            if (File.Exists(log))
                File.Delete(log);
            ProcessStartInfo start = new ProcessStartInfo("mono", "ConsoleApplication.exe")
            {
                WorkingDirectory = folder, UseShellExecute = false, RedirectStandardOutput = true
            };
            using (Process program = Process.Start(start))
            {
                // Reading all output before WaitForExit keeps the child from blocking on a full
                // redirected output pipe.
                string output = program.StandardOutput.ReadToEnd();
                program.WaitForExit();
                Assert.Contains("Mensaje: Caca", output);
            }
            Assert.Contains("Caca", File.ReadAllText(log));
        }
    }
}
