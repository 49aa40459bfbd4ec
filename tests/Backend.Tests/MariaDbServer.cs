using System;
using System.Configuration;
using System.Data.Common;
using System.Diagnostics;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Reflection;
using System.Threading;

// Test classes run one at a time: Mono loads App.config on first use without a lock, so a parallel
// first use can load a second copy and drop the port SetPort wrote into the first.
[assembly: Xunit.CollectionBehavior(DisableTestParallelization = true)]

namespace Backend.Tests
{
    /// <summary>
    /// One MariaDB server for the whole test run: a private data folder, 127.0.0.1 and a free port.
    /// It is stopped when the test process ends.
    /// </summary>
    public static class MariaDbServer
    {
        private static readonly Lazy<int> _Port = new Lazy<int>(Start);
        private static string _Folder;

        public static int Port { get { return _Port.Value; } }

        public static string ConnectionString(string database)
        {
            return string.Format("Server=127.0.0.1;Port={0};User ID=root;Password=;Database={1};AllowUserVariables=true", Port, database);
        }

        /// <summary>
        /// Sets this server's port in the App.config connection string of that name, since the port
        /// is known only at run time. The loaded settings are read-only, hence the reflection.
        /// </summary>
        public static void SetPort(string connectionName)
        {
            ConnectionStringSettings settings = ConfigurationManager.ConnectionStrings[connectionName];
            FieldInfo readOnly = typeof(ConfigurationElement).GetField("readOnly", BindingFlags.NonPublic | BindingFlags.Instance)
                ?? typeof(ConfigurationElement).GetField("_bReadOnly", BindingFlags.NonPublic | BindingFlags.Instance);
            readOnly.SetValue(settings, false);
            DbConnectionStringBuilder builder = new DbConnectionStringBuilder { ConnectionString = settings.ConnectionString };
            builder["Port"] = Port;
            settings.ConnectionString = builder.ConnectionString;
        }

        /// <summary>Runs SQL (a script with DELIMITER included) through the mariadb client.</summary>
        public static string RunScript(string script, string database = null)
        {
            ProcessStartInfo start = new ProcessStartInfo("mariadb", string.Format("--protocol=TCP -h 127.0.0.1 -P {0} -u root {1}", Port, database ?? ""))
            {
                UseShellExecute = false, RedirectStandardInput = true, RedirectStandardOutput = true, RedirectStandardError = true
            };
            using (Process client = Process.Start(start))
            {
                client.StandardInput.Write(script);
                client.StandardInput.Close();
                string error = client.StandardError.ReadToEndAsync().Result;
                string output = client.StandardOutput.ReadToEnd();
                client.WaitForExit();
                if (client.ExitCode != 0)
                    throw new InvalidOperationException("mariadb: " + error);
                return output;
            }
        }

        private static int Start()
        {
            _Folder = Path.Combine(Path.GetTempPath(), "backend-mariadb-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(_Folder);
            Run("mariadb-install-db", string.Format("--no-defaults --datadir={0}/data --user=root --auth-root-authentication-method=normal --skip-test-db", _Folder));
            TcpListener probe = new TcpListener(IPAddress.Loopback, 0);
            probe.Start();
            int port = ((IPEndPoint)probe.LocalEndpoint).Port;
            probe.Stop();
            // The server is watched by a shell that stops it once this test process is gone,
            // since the test host may end without running exit handlers.
            string server = string.Format(
                "mariadbd --no-defaults --datadir={0}/data --socket={0}/mysql.sock --pid-file={0}/mysql.pid --bind-address=127.0.0.1 --port={1} --user=root --skip-name-resolve --log-error={0}/error.log",
                _Folder, port);
            Process.Start(new ProcessStartInfo("bash", string.Format(
                "-c \"{0} & s=$!; while kill -0 {1} 2>/dev/null && kill -0 $s 2>/dev/null; do sleep 1; done; kill $s; wait $s; rm -rf {2}\"",
                server, Process.GetCurrentProcess().Id, _Folder)) { UseShellExecute = false });
            for (int i = 0; i < 300; i++)
            {
                try
                {
                    using (TcpClient client = new TcpClient("127.0.0.1", port))
                        return port;
                }
                catch (SocketException)
                {
                    Thread.Sleep(100);
                }
            }
            throw new InvalidOperationException("MariaDB did not start: " + File.ReadAllText(Path.Combine(_Folder, "error.log")));
        }

        private static void Run(string program, string arguments)
        {
            using (Process process = Process.Start(new ProcessStartInfo(program, arguments) { UseShellExecute = false, RedirectStandardOutput = true }))
            {
                process.StandardOutput.ReadToEnd();
                process.WaitForExit();
                if (process.ExitCode != 0)
                    throw new InvalidOperationException(program + " failed");
            }
        }
    }
}
