/*
 * Builds generated libraries from an XML project file named on the command line, or from
 * ObjectsProject.xml when no argument is given. Main wraps the run so that any exception is handed
 * to Log.Error instead of ending the process. DoIT loads the document, reads the Mono and Visual
 * Studio SDK paths from the root, and calls ProcessObjectProject once for each enabled
 * ObjectProject child. Every step writes into the static SolGenerator, so its ObjectSetManager is
 * cleared between projects and all settings must be in place before GenerateLibraries is called
 * last.
 */
using System;
using System.IO;
using System.Xml;

using SELTETEC.General.Util.General;
using SELTETEC.Object.SolutionGenerator;
using SELTETEC.Object.XmlRepresenter;
using SELTETEC.Object.DataBaseGenerator;

namespace SELTETEC.Object.Services.Builder
{
    /// <summary>
    /// Clase principal de la aplicación
	/// </summary>
	public static class Program
	{
        /// <summary>
        /// Método de entrada de la aplicación
        /// </summary>
        /// <param name="pstrArgs">Argumentos de la línea de comandos. Especifica la ubicación del archivo xml con la configuración del proyecto.</param>
        public static void Main(string[] pstrArgs)
        {
            Console.WriteLine("Inicializando el constructor de aplicaciones RALMETEC...");
            // Called before the try block, so a failure while setting up logging is not caught by
            // the handler below.
            Log.InitializeAutoLogFromConsole();
            try
            {
                // The success message is printed only if DoIT returns without throwing.
                DoIT(pstrArgs);
                Console.WriteLine("Ejecución finalizada exitosamente.");
            }
            catch (Exception exc)
            {
                Log.Error(exc);
            }
        }

        /// <summary>
        /// Método ejecutor de la lógica de la aplicación
        /// </summary>
        /// <param name="pstrArgs">Argumentos de la línea de comandos. Especifica la ubicación del archivo xml con la configuración del proyecto.</param>
        private static void DoIT(string[] pstrArgs)
        {
            string lstrFile;
            // Only the first argument is used and any others are ignored. The default name is
            // resolved against the current working directory.
            if (pstrArgs == null || pstrArgs.Length == 0)
            {
                Console.WriteLine("Tomando parametros por defecto, archivo de proyecto: ObjectsProject.xml");
                lstrFile = "ObjectsProject.xml";
            }
            else
            {
                lstrFile = pstrArgs[0];
            }

            if(!File.Exists(lstrFile))
            {
                throw new GenericException("FILE_DOESNOTEXIST", string.Format("El archivo de proyecto {0} no existe", lstrFile));
            }

            XmlDocument lxmlUpdDocOri;
            // A missing file was already reported as FILE_DOESNOTEXIST, so any failure here is
            // reported as INVALID_FORMAT, with the parser's exception kept as the inner exception.
            try
            {
                lxmlUpdDocOri = new XmlDocument();
                lxmlUpdDocOri.Load(lstrFile);
            }
            catch (Exception exc)
            {
                throw new GenericException("INVALID_FORMAT", "El archivo de proyecto tiene un formato invalido", exc);
            }

            // A single extractor is reused for the whole run. ObjectName and EvaluatedNode are
            // reassigned before each section is read.
            XmlExtractor lxmlExpArchive = new XmlExtractor();
            lxmlExpArchive.EvaluatedNode = lxmlUpdDocOri.DocumentElement;
            lxmlExpArchive.ObjectName = "Configuración general de proyectos de objetos";

            SolGenerator.ObjectSetManager = new XmlObjectSetManager();

            SolGenerator.MonoBinPath = lxmlExpArchive.GetAttributeValue(false, "monoBinPath", "Ruta de los ejecutables de Mono");
            SolGenerator.MSVstudioSDKBinPath = lxmlExpArchive.GetAttributeValue(false, "msVstudioSDKBinPath", "Ruta de los ejecutables del SDK de MS Visual Studio");

            // The XPath matches only direct children of the root whose enabled attribute is
            // exactly the string 'true'. A project marked "True" or with no such attribute is
            // skipped.
            foreach (XmlNode lxmlNdObjectProject in lxmlUpdDocOri.DocumentElement.SelectNodes("ObjectProject[@enabled='true']"))
            {
                lxmlExpArchive.ObjectName = "Parametros del Proyecto";
                lxmlExpArchive.EvaluatedNode = lxmlNdObjectProject;

                // Clearing the manager keeps the object sets loaded for one project from being
                // carried into the next.
                SolGenerator.ObjectSetManager.Clear();
                ProcessObjectProject(lxmlExpArchive);
            }
        }

        /// <summary>
        /// Procesa un nodo de Proyecto de Objetos de un archivo de configuración
        /// </summary>
        /// <param name="pxmlExObjectProject">Expresor del nodo del proyecto que se va procesar</param>
        private static void ProcessObjectProject(XmlExtractor pxmlExObjectProject)
        {
            string lstrLoadFolder = pxmlExObjectProject.GetAttributeValue(true, "objectSetFolder", "Carpeta de Conjuntos de Objetos en XML");
            string lstrConnectionStringName;
            DbGenerator lDbGEnerator;
            DbProviderTypes lenDbProviderType;
            try
            {
                DirectoryInfo ldiLoad = new DirectoryInfo(lstrLoadFolder);
                // Only *.xml files directly in the folder are added, not those in subfolders.
                // Close is called once, after every file has been added.
                foreach (FileInfo lfiObSetFile in ldiLoad.GetFiles("*.xml"))
                {
                    SolGenerator.ObjectSetManager.Add(lfiObSetFile.FullName);
                }
                SolGenerator.ObjectSetManager.Close();
            }
            catch (XmlObjectsException lExc)
            {
                throw lExc;
            }
            catch (Exception exc)
            {
                throw new GenericException("SYSTEM_ERROR", "No pudieron ser cargados los archivos de definición de objetos", exc);
            }

            //Se requiere la compilación de los assemblies?
            SolGenerator.DoCompile = pxmlExObjectProject.GetAttributeValueBool(true, "doCompile", "Indicador de si el Proyecto debe Compilarse").Value;


            // These attributes are read from the ObjectProject element itself, so they must be
            // read before EvaluatedNode is moved to the DbGenerator child below.
            SolGenerator.Namespace = pxmlExObjectProject.GetAttributeValue(true, "namespace", "Espacio de Nombres del Proyecto");
            SolGenerator.LibrariesDestinationFolder = pxmlExObjectProject.GetAttributeValue(true, "librariesDestinationFolder", "Ubicación de la librerias generadas");
            SolGenerator.ReferenceAssembliesFolder = pxmlExObjectProject.GetAttributeValue(true, "referenceAssembliesFolder", "Ubicación de las librerias de referencia (SELTETEC, .NET, Mono, Otros)");
            SolGenerator.SourcesDestinationFolder = pxmlExObjectProject.GetAttributeValue(true, "sourcesDestinationFolder", "Ubicación de los fuentes de las librerias generados");

            // The lstrLoadFolder variable is reused here and below to hold the compiler type, the
            // provider type and the database name in turn.
            lstrLoadFolder = pxmlExObjectProject.GetAttributeValue(true, "compilerType", "Tipo de Compilador utilizado, se recomienda Mono");
            try
            {
                // Parsing ignores case, so "mono" and "MONO" resolve to the same value.
                SolGenerator.CompilerType = (CompilerTypes)Enum.Parse(typeof(CompilerTypes), lstrLoadFolder, true);
            }
            catch (Exception exc)
            {
                throw new GenericException("INVALID_FORMAT", string.Format("{0} no corresponde a un compilador soportado", lstrLoadFolder), exc);
            }


            pxmlExObjectProject.Validate.FilledObject("Parametros de Generación de la Base de Datos", pxmlExObjectProject.EvaluatedNode["DbGenerator"]);
            // The indexer returns the first child element named DbGenerator. From here on, every
            // attribute is read from that element.
            pxmlExObjectProject.EvaluatedNode = pxmlExObjectProject.EvaluatedNode["DbGenerator"];


            lstrLoadFolder = pxmlExObjectProject.GetAttributeValue(true, "dbProviderType", "Tipo de Proveedor de Base de Datos");
            try
            {
                lenDbProviderType = (DbProviderTypes)Enum.Parse(typeof(DbProviderTypes), lstrLoadFolder, true);
            }
            catch (Exception exc)
            {
                throw new GenericException("INVALID_FORMAT", string.Format("El valor {0} no corresponde a un tipo de base de datos registrado", lstrLoadFolder), exc);
            }

            lstrLoadFolder = pxmlExObjectProject.GetAttributeValue(true, "dataBaseName", "Nombre de la Base de Datos a Generar");
            lstrConnectionStringName = pxmlExObjectProject.GetAttributeValue(true, "connectionStringName", "Nombre de la Cadena de Conexión a la Base de Datos");

            // Only MySql produces a generator. Any other provider value that parsed correctly
            // still fails here, before any script is written.
            switch (lenDbProviderType)
            {
                case DbProviderTypes.MySql:
                    lDbGEnerator = new MySqlDbGenerator(lstrLoadFolder, lstrConnectionStringName, SolGenerator.ObjectSetManager);
                    break;
                default:
                    throw new GenericException("UNSUPPORTED_ENVIRONMENT", string.Format("No es soportada para generación de script para la base de datos {0}", lenDbProviderType));
            }

            //Se requiere la generación del Script para la Base de Datos
            if (pxmlExObjectProject.GetAttributeValueBool(true, "generateScript", "Indicador para Generar Script de Base de Datos").Value)
            {
                // includeCreateDeleteDB is optional and defaults to false. The remaining arguments
                // are fixed for every project.
                lDbGEnerator.GenerateDbScripts(
                    pxmlExObjectProject.GetAttributeValue(true, "scriptFileName", "Ruta del Script de Base de Datos generado"),
                    pxmlExObjectProject.GetAttributeValueBool(false, "includeCreateDeleteDB", "Indicador de si la base de datos se recrea", false).Value,
                    true,
                    true,
                    DbGenerator.GeneratorTypes.DeleteAllCreateAll);
            }

            // These values are copied whether or not a script was generated, so the libraries
            // always get the generator's connection name, separators and database name.
            SolGenerator.ConnectionStringName = lDbGEnerator.ConnectionStringName;
            SolGenerator.DbParamsSeparator = lDbGEnerator.ParamsSeparator;
            SolGenerator.DbNamesSeparator = lDbGEnerator.NamesSeparator;
            SolGenerator.DbName = lDbGEnerator.DataBaseName;

            // Runs last, after every SolGenerator setting for this project has been assigned.
            SolGenerator.GenerateLibraries();
        }
    }
}
