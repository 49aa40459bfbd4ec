using System;
using SELTETEC.General.Util.General;
using SELTETEC.Object.SolutionGenerator;
using SELTETEC.Object.DataBaseGenerator;
using SELTETEC.Object.XmlRepresenter;

namespace SELTETEC.Object.Services.Manager
{
    public static class Program
    {
        public static void Main(string[] args)
        {
            try
            {
                // Only this path runs; TestingGeneral is kept but never called from Main, so
                // switching targets means changing this call.
                TestingVelrotec();

                Console.WriteLine("Listo.");
            }
            catch (GenericException exception)
            {
                Console.WriteLine("Error:\n{0}", exception);
            }
            catch (Exception exception)
            {
                Console.WriteLine("Error:\n{0}", exception.Message);
            }

            // Keeps the console window open until Enter is pressed, so the result can be read.
            Console.ReadLine();
        }

        private static void TestingGeneral()
        {
            SolGenerator.ObjectSetManager = new XmlObjectSetManager();
            SolGenerator.ObjectSetManager.Add("..\\..\\Xml\\Objects\\Seguridad.xml");
            SolGenerator.ObjectSetManager.Add("..\\..\\Xml\\Objects\\CMS.xml");
            SolGenerator.ObjectSetManager.Add("..\\..\\Xml\\Objects\\General.xml");
            // Close is called after every Add and before any generator uses the object set.
            SolGenerator.ObjectSetManager.Close();

            DbGenerator dbGenerator;

            // The switch is on a constant, so only the MySql branch ever runs and the default
            // return is unreachable.
            switch (DbProviderTypes.MySql)
            {
                case DbProviderTypes.MySql:
                    dbGenerator = new MySqlDbGenerator("SELTETEC", "SELTETEC.Testing", SolGenerator.ObjectSetManager);
                    break;
                default:
                    return;
            }

            dbGenerator.GenerateDbScripts("C:\\Temp\\Test.sql", true, true, true, DbGenerator.GeneratorTypes.OracleScriptProc);
        }

        private static void TestingVelrotec()
        {
            SolGenerator.ObjectSetManager = new XmlObjectSetManager();
            SolGenerator.ObjectSetManager.Add("..\\..\\Xml\\Objects\\Velrotec.Demos\\WebMobile.xml");
            // Close is called after every Add and before any generator uses the object set.
            SolGenerator.ObjectSetManager.Close();

            DbGenerator dbGenerator;

            switch (DbProviderTypes.MySql)
            {
                case DbProviderTypes.MySql:
                    dbGenerator = new MySqlDbGenerator("Demos", "Velrotec.Demos.WebMobile", SolGenerator.ObjectSetManager);
                    break;
                default:
                    return;
            }

            // Scripts are written before the settings below, which copy separators and the
            // database name from this generator.
            dbGenerator.GenerateDbScripts("C:\\Temp\\Test.sql", true, true, true, DbGenerator.GeneratorTypes.OracleScriptProc);

            SolGenerator.MonoVersion = 2.4;
            SolGenerator.DoCompile = true;
            SolGenerator.ConnectionStringName = "SELTETEC.DBProvider";
            SolGenerator.CompilerType = CompilerTypes.CSharp;
            SolGenerator.DbParamsSeparator = dbGenerator.ParamsSeparator;
            SolGenerator.DbNamesSeparator = dbGenerator.NamesSeparator;
            SolGenerator.DbName = dbGenerator.DataBaseName;
            SolGenerator.LibrariesDestinationFolder = "D:\\Proyectos\\Velrotec Projects\\Libraries";
            SolGenerator.ReferenceAssembliesFolder = "D:\\Proyectos\\SELTETEC Projects\\Libraries";
            SolGenerator.SourcesDestinationFolder = "C:\\Temp\\Solution";
            // Runs only after every SolGenerator setting above is assigned.
            SolGenerator.GenerateLibraries("Velrotec.Demos");
        }
    }
}
