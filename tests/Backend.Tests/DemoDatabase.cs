using System;
using System.Configuration;
using System.Reflection;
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

        /// <summary>The script that was loaded.</summary>
        public static string Script { get { return _Script.Value; } }

        private static string Load()
        {
            XmlObjectSetManager manager = new XmlObjectSetManager();
            foreach (string set in new[] { "Seguridad", "CMS", "General" })
                manager.Add(Part015ManagerServiceTests.Definition(set));
            manager.Close();
            string sql = new MySqlDbGenerator("SELTETEC", ConnectionStringName, manager).GenerateDbScripts(true, true, true, DbGenerator.GeneratorTypes.DeleteAllCreateAll);
            MariaDbServer.RunScript(sql);

            ConnectionStringSettings settings = ConfigurationManager.ConnectionStrings[ConnectionStringName];
            Writable(ConfigurationManager.ConnectionStrings);
            Writable(settings);
            settings.ConnectionString = MariaDbServer.ConnectionString("seltetec");
            return sql;
        }

        /// <summary>Clears the read-only flag of a configuration element (its name differs between .NET and Mono).</summary>
        private static void Writable(object element)
        {
            for (Type type = element.GetType(); type != null; type = type.BaseType)
                foreach (FieldInfo field in type.GetFields(BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    if (field.FieldType == typeof(bool) && field.Name.ToLowerInvariant().Contains("readonly"))
                        field.SetValue(element, false);
        }
    }
}
