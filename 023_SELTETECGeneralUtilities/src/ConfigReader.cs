/*
 * Reads required application settings from the configuration file; unlike the defaulting lookups
 * in Log, a missing key raises a GenericException coded APPSETTING_KEY_NOT_FOUND.
 */
using System;
using System.Diagnostics;
using System.Configuration;
using System.IO;
using System.Xml.Schema;

namespace SELTETEC.General.Utilities
{
    public enum LogType { Console, File, EventLog, WebOutput, Trace };

    /// <summary>Lector del archivo de Configuracion (.dll.config)</summary>
    /// <remarks>Usar el objeto ConfigurationManager.AppSettings</remarks>
    public static class ConfigReader
    {
        public static string GetAppSetting(string pstrKey)
        {
            string strValue = ConfigurationSettings.AppSettings[pstrKey];

            // An empty value counts as missing, so a key present with an empty value also throws.
            if (string.IsNullOrEmpty(strValue))
                throw new GenericException("APPSETTING_KEY_NOT_FOUND",
                    string.Format("El valor para {0} no esta en el archivo de configuración", pstrKey));

            return strValue;
        }
    }
}
