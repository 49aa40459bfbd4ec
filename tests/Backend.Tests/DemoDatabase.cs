using System;
using SELTETEC.Object.DataBaseGenerator;
using SELTETEC.Object.XmlRepresenter;

namespace Backend.Tests
{
    /// <summary>
    /// The demo database: 006's script for the demo definitions, loaded once per test run into
    /// the test server, with the configured connection string pointed at it.
    /// </summary>
    public static class DemoDatabase
    {
        public const string ConnectionStringName = "SELTETEC.Object.Demos.DB.ConnectionString";

        private static readonly Lazy<string> _Script = new Lazy<string>(Load);

        /// <summary>The script that was loaded. Each use sets the port again: once System.Web's config has
        /// taken over (a SOAP client has run), the connection strings are read afresh.</summary>
        public static string Script { get { MariaDbServer.SetPort(ConnectionStringName); return _Script.Value; } }

        private static string Load()
        {
            XmlObjectSetManager manager = new XmlObjectSetManager();
            foreach (string set in new[] { "Seguridad", "CMS", "General" })
                manager.Add(Part015ManagerServiceTests.Definition(set));
            manager.Close();
            string sql = new MySqlDbGenerator("SELTETEC", ConnectionStringName, manager).GenerateDbScripts(true, true, true, DbGenerator.GeneratorTypes.DeleteAllCreateAll);
            MariaDbServer.RunScript(sql);
            return sql;
        }

    }
}
