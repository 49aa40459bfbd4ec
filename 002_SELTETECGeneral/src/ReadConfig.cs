using System;
using System.Configuration;
using System.IO;
using System.Net;

namespace SELTETEC.General
{
    /// <summary>
    /// Gets standard configurations of the SELTETEC dll as utility.
    /// </summary>
    public static class ReadConfig
    {
        /// <summary>
        /// Gets is offline work is desired
        /// </summary>
        public static bool WorkOffline
        {
            // The value must parse with bool.TryParse ("true"/"false", any case); anything else
            // throws instead of falling back to false.
            get { return GetAppSettingBool("WorkOffline", false); }
        }

        /// <summary>
        /// Identifica el directorio temporal de la aplicación al momento de leer la configuración
        /// Si no ha sido designado devuelve el temporal del usuario
        /// </summary>
        public static string TempDirectory
        {
            get { return ReadConfig.GetAppSetting("TempDirectory", Path.GetTempPath()); }
        }

        /// <summary>
        /// Gets if Platform is the windows OS
        /// </summary>
        public static bool IsPlatformWindows
        {
            get
            {
                // This compares the enum name's prefix, so every PlatformID whose name starts with
                // "Win" counts as Windows.
                return Environment.OSVersion.Platform.ToString().StartsWith("Win");
            }
        }

        /// <summary>
        /// The key to retrieve ListYears minimal value.
        /// Value default is Current Year - <see cref="DEFAULT_LISTYEARSCOUNTAGO"/>
        /// </summary>
        private const string LISTYEARSSTART_KEY = "SELTETEC.ListYearsStart";

        private const int DEFAULT_LISTYEARSCOUNTAGO = 10;

        /// <summary>
        /// Gets the start year to ListYears function
        /// </summary>
        public static int ListYearsStart
        {
            // The default moves with the clock: in 2024 it is 2014, which is the current year
            // minus DEFAULT_LISTYEARSCOUNTAGO.
            get { return ReadConfig.GetAppSettingInt32(LISTYEARSSTART_KEY, DateTime.Now.Year - DEFAULT_LISTYEARSCOUNTAGO); }
        }

        /// <summary>
        /// Gets the Nombre del Aplicativo con el que se sabe que el usuario esta trabajando
        /// </summary>
        public static string ApplicationName
        {
            get { return ReadConfig.GetAppSetting("ApplicationName"); }
        }

        /// <summary>
        /// Gets the application code
        /// </summary>
        public static string ApplicationCode
        {
            get { return ReadConfig.GetAppSetting("ApplicationCode"); }
        }

        /// <summary>
        /// Gets the client name
        /// </summary>
        public static string ClientName
        {
            get { return ReadConfig.GetAppSetting("ClientName", "SELTETEC"); }
        }

        /// <summary>
        /// The enterprise name
        /// </summary>
        public static string EnterpriseName
        {
            get { return ReadConfig.GetAppSetting("EnterpriseName"); }
        }

        /// <summary>
        /// The enterprise initials
        /// </summary>
        public static string EnterpriseAbbreviation
        {
            get { return ReadConfig.GetAppSetting("EnterpriseAbbreviation"); }
        }

        /// <summary>
        /// Gets the name of the publisher
        /// </summary>
        public static string PublisherName
        {
            get { return ReadConfig.GetAppSetting("PublisherName"); }
        }

        /// <summary>
        /// Gets if exists MainURL (for client and for backoffice)
        /// </summary>
        public static string MainURL
        {
            get { return ReadConfig.GetAppSetting("MainURL", "/"); }
        }

        /// <summary>
        /// Gets the MainClientURL to supply as external URL, if not valued will supply MainURL
        /// </summary>
        public static string MainClientURL
        {
            // MainURL is read on each access, so an unset MainClientURL follows MainURL, and then
            // "/".
            get { return ReadConfig.GetAppSetting("MainClientURL", MainURL); }
        }

        /// <summary>
        /// Obtiene la versión de la aplicación actual de configuración, 
        /// o en su defecto de la versión del ensamblado ejecutor.
        /// </summary>
        public static string ExecutingVersion
        {
            get
            {
                //Consider config/Web.Config
                string strVersion = GetAppSetting("ApplicationVersion", string.Empty);
                // A configured ApplicationVersion takes precedence; the entry assembly version is
                // used only when the setting is blank.
                if (string.IsNullOrWhiteSpace(strVersion))
                {
                    //Desktop/Services are easier: the entry assembly!
                    System.Reflection.Assembly entryAssembly = System.Reflection.Assembly.GetEntryAssembly();
                    // GetEntryAssembly is null when the code is hosted without a managed entry
                    // point, for example under a web host; the result is then the empty string.
                    if (entryAssembly != null && entryAssembly.GetName() != null && entryAssembly.GetName().Version != null)
                    {
                        strVersion = entryAssembly.GetName().Version.ToString();
                    }
                }
                return strVersion;
            }
        }

        /// <summary>
        /// Lee la configuración definida acerca del límite proporcional a usar de la CPU durante las tareas de procesamiento
        /// Por defecto se devuelve 100%
        /// </summary>
        public static int PercentageProcessorCoreLimit100
        {
            // No range check is applied; any Int32, including values above 100 or negative ones,
            // is returned as is.
            get { return ReadConfig.GetAppSettingInt32("PercentageProcessorCoreLimit100", 100); }
        }

        #region Métodos para obtener valores del App.config (archivo del dll)

        /// <summary>
        /// Obtiene y convierte el valor a Uri si es posible.
        /// </summary>
        /// <param name="pstrKey"></param>
        /// <returns></returns>
        public static Uri GetAppSettingUri(string pstrKey)
        {
            string value = GetAppSetting(pstrKey);
            Uri uri;
            try
            {
                // A missing key gives an empty string, which the Uri constructor rejects, so an
                // absent key is reported as an invalid value with the parse failure as inner
                // exception.
                uri = new Uri(value);
            }
            catch (Exception ex)
            {
                throw new GenericException(GenericException.CRI_APPSETTING_KEY_INVALIDVALUE,
                    string.Format("El valor de {0} no es una URL válida: {1}", pstrKey, value), ex);
            }
            return uri;
        }

        /// <summary>
        /// Obtiene y convierte el valor a dirección IP.
        /// </summary>
        public static IPAddress GetAppSettingIP(string pstrKey,
            IPAddress pDefaultValue)
        {
            // The default is converted to text and parsed back, so a null pDefaultValue throws
            // NullReferenceException here even when the key is configured.
            string value = GetAppSetting(pstrKey, pDefaultValue.ToString());
            IPAddress ip;
            if (!IPAddress.TryParse(value, out ip))
            {
                throw new GenericException(GenericException.CRI_APPSETTING_KEY_INVALIDVALUE,
                    string.Format("El valor de {0} no es una IP válida: {1}", pstrKey, value));
            }
            return ip;
        }

        /// <summary>
        /// Obtiene y convierte el valor a un puerto de conexión.
        /// </summary>
        public static int GetAppSettingPort(string pKey, int pDefaultValue)
        {
            // A value that is not an Int32 fails in GetAppSettingInt32 with its own coded error
            // before this range check runs.
            int port = GetAppSettingInt32(pKey, pDefaultValue);
            // Valid ports are 1 through 65536; zero or negative values are rejected, whether they
            // come from configuration or from pDefaultValue.
            if (port <= 0 || port > 65536)
            {
                throw new GenericException(GenericException.CRI_APPSETTING_KEY_INVALIDVALUE,
                    string.Format("Los puertos deben estar entre 0 y 65536 el dado esta fuera del rango: {0}", port));
            }
            return port;
        }

        /// <summary>
        /// Obtiene el valor como byte
        /// </summary>
        /// <param name="pstrKey"></param>
        /// <param name="pbytDefaultValue"></param>
        /// <returns></returns>
        public static byte GetAppSettingByte(string pstrKey,
            byte pbytDefaultValue)
        {
            string value = GetAppSetting(pstrKey, pbytDefaultValue.ToString());
            byte retVal;
            if (!byte.TryParse(value, out retVal))
            {
                throw new GenericException(GenericException.CRI_APPSETTING_KEY_INVALIDVALUE,
                    string.Format("El valor de {0} no es del tipo byte: {1}", pstrKey, value));
            }
            return retVal;
        }

        /// <summary>
        /// Obtiene el valor como byte
        /// </summary>
        /// <param name="pstrKey"></param>
        public static byte GetAppSettingByte(string pstrKey)
        {
            string value = GetAppSetting(pstrKey);
            byte retVal;
            if (!byte.TryParse(value, out retVal))
            {
                throw new GenericException(GenericException.CRI_APPSETTING_KEY_INVALIDVALUE,
                    string.Format("El valor de {0} no es del tipo byte: {1}", pstrKey, value));
            }
            return retVal;
        }

        /// <summary>
        /// Obtiene el valor como bool
        /// </summary>
        /// <param name="pstrKey"></param>
        /// <param name="pblnDefaultValue"></param>
        /// <returns></returns>
        public static bool GetAppSettingBool(string pstrKey,
            bool pblnDefaultValue)
        {
            string value = GetAppSetting(pstrKey, pblnDefaultValue.ToString());
            bool retVal;
            if (!bool.TryParse(value, out retVal))
            {
                throw new GenericException(GenericException.CRI_APPSETTING_KEY_INVALIDVALUE,
                    string.Format("El valor de {0} no es del tipo bool: {1}", pstrKey, value));
            }
            return retVal;
        }

        /// <summary>
        /// Obtiene el valor como bool
        /// </summary>
        /// <param name="pstrKey"></param>
        public static bool GetAppSettingBool(string pstrKey)
        {
            string value = GetAppSetting(pstrKey);
            bool retVal;
            if (!bool.TryParse(value, out retVal))
            {
                throw new GenericException(GenericException.CRI_APPSETTING_KEY_INVALIDVALUE,
                    string.Format("El valor de {0} no es del tipo bool: {1}", pstrKey, value));
            }
            return retVal;
        }

        /// <summary>
        /// Obtiene el valor as UInt16
        /// </summary>
        /// <param name="pstrKey"></param>
        public static ushort GetAppSettingUInt16(string pstrKey)
        {
            string value = GetAppSetting(pstrKey);
            ushort retVal;
            if (!ushort.TryParse(value, out retVal))
            {
                throw new GenericException(GenericException.CRI_APPSETTING_KEY_INVALIDVALUE,
                    string.Format("El valor de {0} no es del tipo short: {1}", pstrKey, value));
            }
            return retVal;
        }

        /// <summary>
        /// Obtiene el valor as UInt16
        /// </summary>
        /// <param name="pstrKey"></param>
        /// <param name="pshrDefaultValue"></param>
        /// <returns></returns>
        public static ushort GetAppSettingUInt16(string pstrKey,
            ushort pshrDefaultValue)
        {
            string value = GetAppSetting(pstrKey, pshrDefaultValue.ToString());
            ushort retVal;
            if (!ushort.TryParse(value, out retVal))
            {
                throw new GenericException(GenericException.CRI_APPSETTING_KEY_INVALIDVALUE,
                    string.Format("El valor de {0} no es del tipo short: {1}", pstrKey, value));
            }
            return retVal;
        }

        /// <summary>
        /// Obtiene el valor as UInt32
        /// </summary>
        /// <param name="pstrKey"></param>
        public static uint GetAppSettingUInt32(string pstrKey)
        {
            string value = GetAppSetting(pstrKey);
            uint retVal;
            if (!uint.TryParse(value, out retVal))
            {
                throw new GenericException(GenericException.CRI_APPSETTING_KEY_INVALIDVALUE,
                    string.Format("El valor de {0} no es del tipo uint: {1}", pstrKey, value));
            }
            return retVal;
        }

        /// <summary>
        /// Obtiene el valor as UInt32
        /// </summary>
        /// <param name="pstrKey"></param>
        /// <param name="pintDefaultValue"></param>
        public static uint GetAppSettingUInt32(string pstrKey,
            uint pintDefaultValue)
        {
            string value = GetAppSetting(pstrKey, pintDefaultValue.ToString());
            uint retVal;
            if (!uint.TryParse(value, out retVal))
            {
                throw new GenericException(GenericException.CRI_APPSETTING_KEY_INVALIDVALUE,
                    string.Format("El valor de {0} no es del tipo uint: {1}", pstrKey, value));
            }
            return retVal;
        }

        /// <summary>
        /// Obtiene el valor as UInt64
        /// </summary>
        /// <param name="pstrKey"></param>
        public static ulong GetAppSettingUInt64(string pstrKey)
        {
            string value = GetAppSetting(pstrKey);
            ulong retVal;
            if (!ulong.TryParse(value, out retVal))
            {
                throw new GenericException(GenericException.CRI_APPSETTING_KEY_INVALIDVALUE,
                    string.Format("El valor de {0} no es del tipo ulong: {1}", pstrKey, value));
            }
            return retVal;
        }

        /// <summary>
        /// Obtiene el valor as UInt64
        /// </summary>
        /// <param name="pstrKey"></param>
        /// <param name="pintDefaultValue"></param>
        public static ulong GetAppSettingUInt64(string pstrKey,
            ulong pintDefaultValue)
        {
            string value = GetAppSetting(pstrKey, pintDefaultValue.ToString());
            ulong retVal;
            if (!ulong.TryParse(value, out retVal))
            {
                throw new GenericException(GenericException.CRI_APPSETTING_KEY_INVALIDVALUE,
                    string.Format("El valor de {0} no es del tipo ulong: {1}", pstrKey, value));
            }
            return retVal;
        }

        /// <summary>
        /// Obtiene el valor as Int16
        /// </summary>
        /// <param name="pstrKey"></param>
        public static short GetAppSettingInt16(string pstrKey)
        {
            string value = GetAppSetting(pstrKey);
            short retVal;
            if (!short.TryParse(value, out retVal))
            {
                throw new GenericException(GenericException.CRI_APPSETTING_KEY_INVALIDVALUE,
                    string.Format("El valor de {0} no es del tipo short: {1}", pstrKey, value));
            }
            return retVal;
        }

        /// <summary>
        /// Obtiene el valor as Int16
        /// </summary>
        /// <param name="pstrKey"></param>
        /// <param name="pshrDefaultValue"></param>
        /// <returns></returns>
        public static short GetAppSettingInt16(string pstrKey,
            ushort pshrDefaultValue)
        {
            // The ushort default is widened to text, so a default above 32767 makes short.TryParse
            // fail and throws even when the key is absent.
            string value = GetAppSetting(pstrKey, pshrDefaultValue.ToString());
            short retVal;
            if (!short.TryParse(value, out retVal))
            {
                throw new GenericException(GenericException.CRI_APPSETTING_KEY_INVALIDVALUE,
                    string.Format("El valor de {0} no es del tipo short: {1}", pstrKey, value));
            }
            return retVal;
        }

        /// <summary>
        /// Obtiene el valor as Int32
        /// </summary>
        /// <param name="pstrKey"></param>
        public static int GetAppSettingInt32(string pstrKey)
        {
            string value = GetAppSetting(pstrKey);
            int retVal;
            if (!int.TryParse(value, out retVal))
            {
                throw new GenericException(GenericException.CRI_APPSETTING_KEY_INVALIDVALUE,
                    string.Format("El valor de {0} no es del tipo Int: {1}", pstrKey, value));
            }
            return retVal;
        }

        /// <summary>
        /// Obtiene el valor as Int32
        /// </summary>
        /// <param name="pstrKey"></param>
        /// <param name="pintDefaultValue"></param>
        public static int GetAppSettingInt32(string pstrKey,
            int pintDefaultValue)
        {
            string value = GetAppSetting(pstrKey, pintDefaultValue.ToString());
            int retVal;
            if (!int.TryParse(value, out retVal))
            {
                throw new GenericException(GenericException.CRI_APPSETTING_KEY_INVALIDVALUE,
                    string.Format("El valor de {0} no es del tipo Int: {1}", pstrKey, value));
            }
            return retVal;
        }

        /// <summary>
        /// Obtiene el valor as Int64
        /// </summary>
        /// <param name="pstrKey"></param>
        public static long GetAppSettingInt64(string pstrKey)
        {
            string value = GetAppSetting(pstrKey);
            long retVal;
            if (!long.TryParse(value, out retVal))
            {
                throw new GenericException(GenericException.CRI_APPSETTING_KEY_INVALIDVALUE,
                    string.Format("El valor de {0} no es del tipo ulong: {1}", pstrKey, value));
            }
            return retVal;
        }

        /// <summary>
        /// Obtiene el valor as Int64
        /// </summary>
        /// <param name="pstrKey"></param>
        /// <param name="pintDefaultValue"></param>
        public static long GetAppSettingInt64(string pstrKey,
            ulong pintDefaultValue)
        {
            // A ulong default above long.MaxValue can never parse as long and throws whenever the
            // key is absent.
            string value = GetAppSetting(pstrKey, pintDefaultValue.ToString());
            long retVal;
            if (!long.TryParse(value, out retVal))
            {
                throw new GenericException(GenericException.CRI_APPSETTING_KEY_INVALIDVALUE,
                    string.Format("El valor de {0} no es del tipo long: {1}", pstrKey, value));
            }
            return retVal;
        }

        /// <summary>
        /// Obtiene el valor as double
        /// </summary>
        /// <param name="pstrKey"></param>
        public static double GetAppSettingDouble(string pstrKey)
        {
            string value = GetAppSetting(pstrKey);
            double retVal;
            // Parsing uses the current culture, so "1.5" and "1,5" can be read differently, or
            // rejected, on machines with different regional settings.
            if (!double.TryParse(value, out retVal))
            {
                throw new GenericException(GenericException.CRI_APPSETTING_KEY_INVALIDVALUE,
                    string.Format("El valor de {0} no es del tipo double: {1}", pstrKey, value));
            }
            return retVal;
        }

        /// <summary>
        /// Obtiene el valor as double
        /// </summary>
        /// <param name="pstrKey"></param>
        /// <param name="pintDefaultValue"></param>
        public static double GetAppSettingDouble(string pstrKey,
            double pintDefaultValue)
        {
            // The default goes through ToString and back through TryParse, both under the current
            // culture, so it round-trips only as far as the culture format preserves it.
            string value = GetAppSetting(pstrKey, pintDefaultValue.ToString());
            double retVal;
            if (!double.TryParse(value, out retVal))
            {
                throw new GenericException(GenericException.CRI_APPSETTING_KEY_INVALIDVALUE,
                    string.Format("El valor de {0} no es del tipo double: {1}", pstrKey, value));
            }
            return retVal;
        }

        /// <summary>
        /// Obtiene el valor as folder info, exception if not exists
        /// </summary>
        /// <param name="pstrKey"></param>
        public static DirectoryInfo GetAppSettingFolder(string pstrKey)
        {
            return GetAppSettingFolder(pstrKey, false);
        }

        /// <summary>
        /// Obtiene el valor as folder info, if not exists if not pCreateIfNotExists can throw exception
        /// </summary>
        /// <param name="pstrKey"></param>
        /// <param name="pCreateIfNotExists">Default: false</param>
        public static DirectoryInfo GetAppSettingFolder(string pstrKey, bool pCreateIfNotExists)
        {
            // A missing key yields an empty path, which Directory.Exists reports as not existing,
            // so the method throws or tries to create it.
            string strFolderPath = GetAppSetting(pstrKey);
            if (Directory.Exists(strFolderPath))
            {
                return new DirectoryInfo(strFolderPath);
            }
            else
            {
                if (pCreateIfNotExists)
                {
                    // Creation goes through FileHelper.EnsureFolder; the DirectoryInfo is built
                    // from the same configured path afterwards.
                    FileHelper.EnsureFolder(strFolderPath);
                    return new DirectoryInfo(strFolderPath);
                }
                else
                {
                    throw new DirectoryNotFoundException(
                        string.Format("The folder in path {0} does not exist", strFolderPath));
                }
            }
        }

        /// <summary>
        /// Obtiene el valor as string
        /// </summary>
        /// <param name="pstrKey"></param>
        /// <param name="pstrValidValues">Valores esperados, para validar</param>
        public static string GetAppSetting(string pstrKey, string[] pstrValidValues)
        {
            string value = GetAppSetting(pstrKey);
            // A null or empty list turns validation off, and any value, including an empty one
            // from a missing key, is returned.
            if (pstrValidValues == null || pstrValidValues.Length == 0)
            {
                return value;
            }
            else if (!TextHelper.IsIn(value, pstrValidValues))
            {
                throw new GenericException(GenericException.CRI_APPSETTING_KEY_INVALIDVALUE,
                    string.Format("El valor {0} no es valido, debe ser alguno de los siguientes: {1}", value,
                        TextHelper.Concatenate(",", pstrValidValues)));
            }
            return value;
        }

        /// <summary>
        /// Obtiene el valor as string
        /// </summary>
        /// <param name="pstrKey"></param>
        public static string GetAppSetting(string pstrKey)
        {
            // The default here is the empty string, so the typed getters without a default receive
            // it for a missing key, which their TryParse rejects with
            // CRITICAL_APPSETTING_KEY_INVALIDVALUE.
            return GetAppSetting(pstrKey, string.Empty);
        }

        /// <summary>
        /// Obtiene el valor as string
        /// </summary>
        /// <param name="pstrKey"></param>
        /// <param name="pstrDefaultValue"></param>
        public static string GetAppSetting(string pstrKey,
            string pstrDefaultValue)
        {
            // A null or empty key never reaches the configuration and yields the default, so every
            // typed getter parses the default instead of failing on a missing key.
            if (string.IsNullOrEmpty(pstrKey))
            {
                return pstrDefaultValue;
            }
            string retVal = ConfigurationManager.AppSettings.Get(pstrKey);
            // An empty value counts as missing, so a key present as value="" falls back to the
            // default just like an absent key.
            if (string.IsNullOrEmpty(retVal))
            {
                return pstrDefaultValue;
            }
            else
            {
                return retVal;
            }
        }

        /// <summary>
        /// Verifies if the key exists
        /// </summary>
        /// <param name="pstrKey"></param>
        public static bool ExistsAppSetting(string pstrKey)
        {
            // This uses the same emptiness rule as GetAppSetting: a key defined with an empty
            // value reports false.
            return !string.IsNullOrEmpty(ConfigurationManager.AppSettings.Get(pstrKey));
        }

        /// <summary>
        /// Gets the Connection Setting from the ConnectionStrings instance indexed by the given connection name
        /// </summary>
        /// <param name="pstrConnectionName"></param>
        public static ConnectionStringSettings GetConnectionSetting(string pstrConnectionName)
        {
            // Unlike the app settings getters there is no default: an undefined connection name
            // always throws.
            ConnectionStringSettings retVal = ConfigurationManager.ConnectionStrings[pstrConnectionName];
            if (retVal == null)
            {
                throw new GenericException(GenericException.CRI_CONNSETTING_KEY_NOT_FOUND,
                    string.Format("No esta definido el origen de datos denominado: {0}", pstrConnectionName));
            }
            return retVal;
        }

        #endregion
    }
}
