/*
 * Reads a named appSettings value and turns a missing or empty entry into a coded
 * GenericException, so callers only ever get non-empty strings.
 */
using System;

namespace SELTETEC.Utilidades
{
    public static class Config
    {
        public static string GetAppSetting(string pstrKey)
        {
            string strValue = System.Configuration.ConfigurationSettings.AppSettings[pstrKey];
            // An empty value counts as missing, the same as an absent key.
            if (String.IsNullOrEmpty(strValue))
            {
                throw new GenericException(GenericException.APPSETTING_KEY_NOT_FOUND, string.Format("El valor para {0} no esta en el archivo de configuración", pstrKey));
            }
            return strValue;           
        }

    }
}
