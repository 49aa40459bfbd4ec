/*
 * Reads application settings and connection strings from the standard .NET configuration and turns
 * missing or malformed entries into GenericException errors with codes. Every typed getter goes
 * through GetAppSetting(key, default). That method returns the stored text, or the default text
 * when the stored value is null or empty, and throws APPSETTING_KEY_NOT_FOUND when neither exists.
 * The typed getters then parse that text and throw APPSETTING_KEY_INVALIDVALUE when it does not
 * fit the target type. The class holds no state of its own.
 */
using System;
using System.Configuration;

namespace SELTETEC.General.Util.General
{
    /// <summary>
    /// Callers receive either a usable value or a GenericException; no method here returns null.
    /// </summary>
    public static class ConfigReader
    {

        public static byte GetAppSettingByte(string pstrKey, byte pbytDefaultValue)
        {
            // The default is turned into text so it can go through the same lookup; a number's
            // ToString is never empty, so a missing key returns the default instead of throwing.
            string strValor = GetAppSetting(pstrKey, pbytDefaultValue.ToString());
            byte bytValor;
            // The default only covers a missing or empty entry: a stored value such as 256 or abc
            // still fails TryParse for byte and throws, rather than being replaced by the default.
            if (!byte.TryParse(strValor, out bytValor))
                throw new GenericException("APPSETTING_KEY_INVALIDVALUE", string.Format("El valor almacenado en la llave {0} no corresponde a uno del tipo byte: {1}", pstrKey, strValor));
            return bytValor;
        }

        public static byte GetAppSettingByte(string pstrKey)
        {
            // With no default, a missing or empty key throws APPSETTING_KEY_NOT_FOUND before any
            // parsing.
            string strValor = GetAppSetting(pstrKey);
            byte bytValor;
            if (!byte.TryParse(strValor, out bytValor))
                throw new GenericException("APPSETTING_KEY_INVALIDVALUE", string.Format("El valor almacenado en la llave {0} no corresponde a uno del tipo byte: {1}", pstrKey, strValor));
            return bytValor;
        }

        public static bool GetAppSettingBool(string pstrKey, bool pblnDefaultValue)
        {
            string strValor = GetAppSetting(pstrKey, pblnDefaultValue.ToString());
            bool blnValor;
            // bool.TryParse accepts True or False in any letter case, so the default's own text
            // parses back; stored values such as 1 or yes throw.
            if (!bool.TryParse(strValor, out blnValor))
                throw new GenericException("APPSETTING_KEY_INVALIDVALUE", string.Format("El valor almacenado en la llave {0} no corresponde a uno del tipo bool: {1}", pstrKey, strValor));
            return blnValor;
        }

        public static bool GetAppSettingBool(string pstrKey)
        {
            string strValor = GetAppSetting(pstrKey);
            bool blnValor;
            if (!bool.TryParse(strValor, out blnValor))
                throw new GenericException("APPSETTING_KEY_INVALIDVALUE", string.Format("El valor almacenado en la llave {0} no corresponde a uno del tipo bool: {1}", pstrKey, strValor));
            return blnValor;
        }

        public static UInt16 GetAppSettingUInt16(string pstrKey)
        {
            string strValor = GetAppSetting(pstrKey);
            UInt16 shrValor;
            // A negative stored value such as -1 fails TryParse for the unsigned type and throws,
            // the same as non-numeric text.
            if (!UInt16.TryParse(strValor, out shrValor))
                throw new GenericException("APPSETTING_KEY_INVALIDVALUE", string.Format("El valor almacenado en la llave {0} no corresponde a uno del tipo short: {1}", pstrKey, strValor));
            return shrValor;
        }

        public static UInt16 GetAppSettingUInt16(string pstrKey, UInt16 pshrDefaultValue)
        {
            string strValor = GetAppSetting(pstrKey, pshrDefaultValue.ToString());
            UInt16 shrValor;
            if (!UInt16.TryParse(strValor, out shrValor))
                throw new GenericException("APPSETTING_KEY_INVALIDVALUE", string.Format("El valor almacenado en la llave {0} no corresponde a uno del tipo short: {1}", pstrKey, strValor));
            return shrValor;
        }

        public static UInt32 GetAppSettingUInt32(string pstrKey)
        {
            string strValor = GetAppSetting(pstrKey);
            UInt32 intValor;
            if (!UInt32.TryParse(strValor, out intValor))
                throw new GenericException("APPSETTING_KEY_INVALIDVALUE", string.Format("El valor almacenado en la llave {0} no corresponde a uno del tipo uint: {1}", pstrKey, strValor));
            return intValor;
        }

        public static UInt32 GetAppSettingUInt32(string pstrKey, UInt32 pintDefaultValue)
        {
            string strValor = GetAppSetting(pstrKey, pintDefaultValue.ToString());
            UInt32 intValor;
            if (!UInt32.TryParse(strValor, out intValor))
                throw new GenericException("APPSETTING_KEY_INVALIDVALUE", string.Format("El valor almacenado en la llave {0} no corresponde a uno del tipo uint: {1}", pstrKey, strValor));
            return intValor;
        }

        public static UInt64 GetAppSettingUInt64(string pstrKey)
        {
            string strValor = GetAppSetting(pstrKey);
            UInt64 intValor;
            if (!UInt64.TryParse(strValor, out intValor))
                throw new GenericException("APPSETTING_KEY_INVALIDVALUE", string.Format("El valor almacenado en la llave {0} no corresponde a uno del tipo ulong: {1}", pstrKey, strValor));
            return intValor;
        }

        public static UInt64 GetAppSettingUInt64(string pstrKey, UInt64 pintDefaultValue)
        {
            string strValor = GetAppSetting(pstrKey, pintDefaultValue.ToString());
            UInt64 intValor;
            if (!UInt64.TryParse(strValor, out intValor))
                throw new GenericException("APPSETTING_KEY_INVALIDVALUE", string.Format("El valor almacenado en la llave {0} no corresponde a uno del tipo ulong: {1}", pstrKey, strValor));
            return intValor;
        }

        /// <summary>
  /// Buscar un valor dado en submit config de las variables de ambiente.
  /// Si no lo encuentra lanza un error.
  /// </summary>
  /// <param name="pstrKey">El nombre de la variable a hallar en el archivo de configuración</param>
  /// <returns>El valor de la variable buscada</returns>
        public static string GetAppSetting(string pstrKey)
        {
            // A null default makes both a missing and an empty-valued key throw, so this overload
            // never returns null or an empty string.
            return GetAppSetting(pstrKey, null);
        }

        public static string GetAppSetting(string pstrKey, string pstrDefaultValue)
        {
            // AppSettings.Get returns null for a key that is not present, so missing and
            // empty-valued keys are treated alike below.
            string strValor = ConfigurationManager.AppSettings.Get(pstrKey);

            if (string.IsNullOrEmpty(strValor))
            {
                // Example: a missing key with default 5 returns 5; with a null or empty default it
                // throws APPSETTING_KEY_NOT_FOUND.
                if (string.IsNullOrEmpty(pstrDefaultValue))
                    throw new GenericException("APPSETTING_KEY_NOT_FOUND", string.Format("El valor para {0} no esta en el archivo de configuración", pstrKey));
                return pstrDefaultValue;
            }
            return strValor;
        }

        public static ConnectionStringSettings GetConnectionSettings(string pstrConnectionName)
        {
            ConnectionStringSettings objConnectinSettings;
            // Any exception raised while the configuration is read, such as a malformed
            // connectionStrings section, is wrapped as CONNSETTING_KEY_INVALIDVALUE with the
            // original kept as inner exception.
            try
            { objConnectinSettings = ConfigurationManager.ConnectionStrings[pstrConnectionName]; }
            catch (Exception dbException)
            {
                throw new GenericException("CONNSETTING_KEY_INVALIDVALUE", string.Format("El origen de datos {0} tiene valores de configurado erroneos", pstrConnectionName), dbException);
            }
            // The indexer yields null for an unknown name rather than throwing, so a missing entry
            // is reported here.
            if (objConnectinSettings == null)
                throw new GenericException("CONNSETTING_KEY_NOT_FOUND", string.Format("No esta definido el origen de datos denominado: {0}", pstrConnectionName));

            return objConnectinSettings;
        }
    }
}
