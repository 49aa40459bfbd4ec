using System;
using System.IO;
using System.Linq;

namespace SELTETEC.General
{
    /// <summary>
    /// Ayudante de archivos y carpetas.
    /// </summary>
    public static class FileHelper
    {
        /// <summary>
        /// Asegura que la carpeta exista; dada la ruta de un archivo (con extensión), asegura su carpeta.
        /// </summary>
        public static void EnsureFolder(string pPath)
        {
            string folder = pPath;
            if (Path.HasExtension(pPath) && !Directory.Exists(pPath))
                folder = Path.GetDirectoryName(pPath);

            if (!string.IsNullOrEmpty(folder) && !Directory.Exists(folder))
            {
                try
                {
                    Directory.CreateDirectory(folder);
                }
                catch (Exception error)
                {
                    throw new GenericException(GenericException.CRI_FOLDER_ERROR, string.Format("No fue creado el directorio {0}, {1}", folder, error.Message), error);
                }
            }
        }

        public static void Delete(string pFileName)
        {
            if (File.Exists(pFileName))
                File.Delete(pFileName);
        }

        /// <summary>
        /// Verdadero si los archivos de la carpeta y sus subcarpetas suman más de pMaxSizeMegas.
        /// </summary>
        public static bool IsDirectoryOverMaxSize(string pFolderPath, int pMaxSizeMegas)
        {
            if (!Directory.Exists(pFolderPath))
                return false;

            long size = new DirectoryInfo(pFolderPath).GetFiles("*", SearchOption.AllDirectories).Sum(f => f.Length);
            return size / 1024D / 1024D > pMaxSizeMegas;
        }

        /// <summary>
        /// Borra los archivos de la carpeta y sus subcarpetas modificados antes de pOlderThan.
        /// </summary>
        public static void DeleteOldFiles(string pFolderPath, DateTime pOlderThan)
        {
            if (!Directory.Exists(pFolderPath))
                return;

            foreach (FileInfo file in new DirectoryInfo(pFolderPath).GetFiles("*", SearchOption.AllDirectories))
            {
                if (file.LastWriteTime < pOlderThan)
                    file.Delete();
            }
        }

        /// <summary>
        /// Nombre hasta el primer punto, ejemplo: "a.b.txt" da "a".
        /// </summary>
        public static string GetFileNameFirstPoint(string pFileName)
        {
            int point = pFileName.IndexOf('.');
            return point < 0 ? pFileName : pFileName.Substring(0, point);
        }

        /// <summary>
        /// Extensión desde el primer punto, con el punto, ejemplo: "a.b.txt" da ".b.txt".
        /// </summary>
        public static string GetFileNameExtensionFromFirstPoint(string pFileName)
        {
            int point = pFileName.IndexOf('.');
            return point < 0 ? string.Empty : pFileName.Substring(point);
        }
    }
}
