/*
 * Loads three XML object definition files into a MySQL-targeted manager, writes the generated
 * database scripts to test.sql, and prints any XmlObjectsException to the console before waiting
 * for Enter.
 */
using SELTETEC.Object.XmlRepresenter;
using static SELTETEC.Object.XmlRepresenter.Db.DbGenerator;

namespace SELTETEC.Object.ManagerService
{
    public enum XmlObjectTransformations
    {
        DeleteTables
    }
    public static class Program
    {
        public static void Main(string[] args)
        {
            //Generar archivos...
            XmlObjectSetManager mngr = new XmlObjectSetManager("SELTETEC", DbProvider.MySql);
            try
            {
                // These relative paths resolve against the process working directory, two levels
                // up.
                mngr.Add(@"../../Xml/Objects/Seguridad.xml");
                mngr.Add(@"../../Xml/Objects/CMS.xml");
                mngr.Add(@"../../Xml/Objects/General.xml");
                mngr.GenerateDbScripts(@"test.sql", true, true, true, GeneratorTypes.CreateAll);
                System.Console.WriteLine(@"Listo");
            }
            catch (XmlRepresenter.XmlObjectsException ex)
            {
                // Only XmlObjectsException is caught here; any other exception propagates out of
                // Main unhandled.
                System.Console.WriteLine("Errores:\n{0}", ex.ToString());
                System.Console.ReadLine();
            }
        }
    }
}
