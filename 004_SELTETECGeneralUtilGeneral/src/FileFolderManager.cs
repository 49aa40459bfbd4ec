using System;
using System.IO;
using System.Reflection;
using System.Web;

namespace SELTETEC.General.Util.General
{
    /// <summary>
    /// Filesystem helpers that wrap I/O failures in GenericException with code FOLDER_ERROR or
    /// LOG_ERROR.
    /// </summary>
    public static class FileFolderManager
    {
        /// <summary>
        /// Asegura que todo directorio en la ruta dada existe.
        /// Se creara cualquier cosa que no file.
        /// </summary>
        /// <param name="pstrFolderPath">Ruta Física de la carpeta</param>
        public static void EnsureFolder(string pstrFolderPath)
        {
            if (!Directory.Exists(pstrFolderPath))
            {
                try
                {
                    Directory.CreateDirectory(pstrFolderPath);
                }
                catch (Exception error)
                {
                    throw new GenericException("FOLDER_ERROR", string.Format("No fue creado el directorio {0}, {1}", pstrFolderPath, error.Message), error);
                }
            }
        }

        /// <summary>
        /// Ends the path with the directory separator, so a file name can be appended directly; an
        /// empty path is returned as it is.
        /// </summary>
        public static string AddFinalSeparator(string pstrFolderPath)
        {
            if (string.IsNullOrEmpty(pstrFolderPath) || pstrFolderPath.EndsWith(Path.DirectorySeparatorChar.ToString()))
                return pstrFolderPath;
            return pstrFolderPath + Path.DirectorySeparatorChar;
        }

        /// <summary>
        /// A path shorter than 5 characters is refused so that roots such as "C:\" or "\" are never
        /// wiped.
        /// </summary>
        public static void DeleteDirectory(string pstrFolderPath)
        {
            if (pstrFolderPath.Length < 5)
                throw new GenericException("FOLDER_ERROR", string.Format("El directorio {0} tiene un nombre que implica eliminar un nivel muy alto de carpetas, debe tener una longitud superior a 4 caracteres", pstrFolderPath));

            if (Directory.Exists(pstrFolderPath))
            {
                try
                {
                    // Files go first, then each subfolder through this same method, so the length
                    // guard also applies to every child path.
                    foreach (string strFile in Directory.GetFiles(pstrFolderPath))
                        File.Delete(strFile);
                    foreach (string strFolder in Directory.GetDirectories(pstrFolderPath))
                        DeleteDirectory(strFolder);

                    // Another caller may already have removed the folder; the recursive Delete
                    // covers anything created in the meantime.
                    if (Directory.Exists(pstrFolderPath)) // Se hacer para evitar errores de concurrencia de múltiples acciones cuando una de ellas ya fue suficiente
                        Directory.Delete(pstrFolderPath, true);
                }
                catch (DirectoryNotFoundException) { ; }
                catch (UnauthorizedAccessException) { ; }
                catch (Exception error)
                {
                    throw new GenericException("FOLDER_ERROR", string.Format("No fue eliminado el directorio {0}, {1}", pstrFolderPath, error.Message), error);
                }
            }
        }

        /// <summary>
        /// Leaves an empty folder at the path, deleting any previous contents first.
        /// </summary>
        public static void EnsureRecreateFolder(string pstrFolderPath)
        {
            DeleteDirectory(pstrFolderPath);
            EnsureFolder(pstrFolderPath);
        }

        /// <summary>
        /// Obtiene un archivo o crea uno nuevo en el ensamblado actual o en el directorio de consulta web actual si este existe
        /// Si el archivo existe y supera el tamaño dado lo guardara como un archivo adicional 
        /// y volvera a crear el archivo principal 
        /// </summary>
        /// <param name="pstrFileName">Nombre del archivo a procesar</param>
        /// <param name="pbytMaxSizeMegas">Tamaño máximo del archivo en Megas</param>
        public static StreamWriter GenerateTempRollerFile(string pstrFileName, byte pbytMaxSizeMegas)
        {
            try
            {
                // Only the file-name part is limited to 250 characters; the directory part is not
                // checked.
                if (Path.GetFileName(pstrFileName).Length > 250)
                    throw new GenericException("LOG_INVALIDSETTING", string.Format("El nombre del archivo para relleno no puede superar los 250 caracteres, se proporciono: {0}", pstrFileName));

                // A bare file name goes under the web application root when an HTTP request is
                // active, and under the folder of this assembly otherwise. Path.Combine keeps a
                // rooted path unchanged.
                if (string.IsNullOrEmpty(Path.GetDirectoryName(pstrFileName)) && HttpContext.Current != null)
                    pstrFileName = (Path.Combine(HttpContext.Current.Request.PhysicalApplicationPath, pstrFileName));
                else
                    pstrFileName = Path.Combine(Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location), pstrFileName);

                if (!File.Exists(pstrFileName)) /// Archivo nuevo
                {
                    // Created and closed first so the file exists before it is opened in append
                    // mode.
                    File.CreateText(pstrFileName).Close();
                    return File.AppendText(pstrFileName);
                }

                // El archivo existe miremos su tamaño de datos
                System.IO.FileInfo fileLog = new System.IO.FileInfo(pstrFileName);
                /// Archivo supera el tamaño permitido
                if (fileLog.Length / 1024 / 1024 > pbytMaxSizeMegas)
                {
                    // Generamos un nuevo archivo adicional hasta el número 999
                    string strNoRollerFileName = Path.Combine(Path.GetDirectoryName(pstrFileName), Path.GetFileNameWithoutExtension(pstrFileName));
                    // The main file is renamed to the first free "<name>_<n><ext>", for example
                    // Log_App_0.txt, and writing goes on in a new main file.
                    string strRollerFileName;
                    UInt16 shrIndex = 0;
                    // Indexes run from 0 to 998. When all of them exist, the main file is deleted
                    // and recreated empty.
                    while (shrIndex < 999)
                    {
                        strRollerFileName = string.Format("{0}_{1}{2}", strNoRollerFileName, shrIndex, Path.GetExtension(pstrFileName));

                        if (!File.Exists(strRollerFileName))
                        {
                            File.Move(pstrFileName, strRollerFileName);
                            File.CreateText(pstrFileName).Close();
                            return File.AppendText(pstrFileName);
                        }
                        shrIndex++;
                    }
                    // Que paso con los 999 archivos anteriores?
                    File.Delete(pstrFileName);
                    // Creamos uno nuevo
                    File.CreateText(pstrFileName).Close();
                }
                // Apuntamos al archivo actual
                return File.AppendText(pstrFileName);
            }
            catch (Exception error)
            {
                // The message shows the resolved path, since pstrFileName was reassigned above.
                throw new GenericException("LOG_ERROR", string.Format("No fue posible acceder al archivo de log definido en {0} debido a: {1}", pstrFileName, error.Message), error);
            }
        }

        // Estos son muy raro que se modifiquen por lo que poseer unas constantes estáticas es más que suficiente en vez de <configSettings> del web.config

        internal static StreamWriter GenerateTempRollerFileLog(byte pbytMaxSizeMegas)
        { return FileFolderManager.GenerateTempRollerFile("Log_" + Log.AppName + ".txt", pbytMaxSizeMegas); }

        /// <summary>
        /// All three logs share the same rollover rule and the folder rule above, differing only by
        /// suffix.
        /// </summary>
        internal static StreamWriter GenerateHistoryRollerFileLog(byte pbytMaxSizeMegas)
        { return FileFolderManager.GenerateTempRollerFile("Log_" + Log.AppName + "_History.txt", pbytMaxSizeMegas); }

        internal static StreamWriter GenerateConsoleRollerFileLog(byte pbytMaxSizeMegas)
        { return FileFolderManager.GenerateTempRollerFile("Log_" + Log.AppName + "_Console.txt", pbytMaxSizeMegas); }
    }
}
