/*
 * Reads a required appSettings value, throwing a GenericException with code
 * APPSETTING_KEY_NOT_FOUND when the key is missing or its value is empty.
 */
using System.Configuration;

namespace SELTETEC.General.Utilities
{
    public static class ConfigReader
    {
        public static string GetAppSetting(string pstrKey)
        {
            string strValor = ConfigurationSettings.AppSettings[pstrKey];

            if(string.IsNullOrEmpty(strValor))
                throw new GenericException("APPSETTING_KEY_NOT_FOUND", string.Format("El valor para {0} no esta en el archivo de configuración", pstrKey));

            return strValor;
        }
    }
}
