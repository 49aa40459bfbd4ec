/*
 * Brings together logging, configuration lookup and exception conversion for web services. A
 * single log4net logger is created on first use, named after the application setting, and the
 * Error overloads write to it and return the same exception so callers can write throw
 * Log.Error(...). Config helpers either fall back to a default or throw ArgumentException when a
 * key is absent or empty. TreatExceptions sorts an exception by type into a SoapException with a
 * client or server fault code.
 */
using System;
using System.IO;
using System.Configuration;
using System.Text;
using System.Xml.Serialization;
using System.Web.Services.Protocols;
using System.Xml;
using System.Diagnostics;
using log4net;

namespace SELTETEC.General.Utilities
{
    public static class Log
    {
        #region CONSTANTES

        // Constantes para manejo de Logs y reporteo de errores
        public const string EVENT_LOGNAME = "Application";
        public delegate void ObtenerCadena(string pstrCadena);

        private static ILog _Logger = null;

        #endregion

        #region PROPIEDADES GENERALES

        public static string AppUserDomainName
        {
            get { return GetConfigValue("App.UserDomainName", "LOCALHOST"); }
        }

        public static string AppUserName
        {
            get { return GetConfigValue("App.UserName", "Anonimo"); }
        }

        public static string AppUserPassword
        {
            get { return GetConfigValue("App.UserPassword", string.Empty); }
        }

        public static string AppName
        {
            get { return GetConfigValue("App.NombreAplicacion", EVENT_LOGNAME); }
        }

        public static ILog Logger
        {
            get
            {
                // The name comes from App.NombreAplicacion, or "Application" when that setting is
                // empty. It is read only once, so later config changes do not rename the cached
                // logger.
                if (_Logger == null)
                    _Logger = LogManager.GetLogger(AppName);

                return _Logger;
            }
        }
        #endregion

        /// <summary>
        /// Este metodo serializa un objeto a xml
        /// </summary>
        public static string SerializeXml(Object pobjObject)
        {
            // Null input yields null rather than an empty XML string.
            if (pobjObject == null) return null;

            XmlSerializer serializer = new XmlSerializer(pobjObject.GetType());
            StringBuilder sbOut;

            sbOut = new StringBuilder();

            XmlTextWriter textWriter = new XmlTextWriter(new StringWriter(sbOut));
            try
            {
                serializer.Serialize(textWriter, pobjObject);
                // Closing flushes any pending XML into sbOut before the builder is read.
                textWriter.Close();
                return sbOut.ToString();
            }
            catch (Exception e)
            {
                // The failure is logged with this message, and the same exception is rethrown.
                throw Log.Error("Error Serializando un objeto a Xml", e);
            }
        }

        /// <summary>
        ///  Imprime el codigo
        /// </summary>
        public static string GenerateStringForArrayValues(object[] pobjObjects)
        {
            StringBuilder stbBuffer = new StringBuilder();

            if (pobjObjects == null) stbBuffer.Append("\t\nNULL");
            else if (pobjObjects.Length == 0) stbBuffer.Append("\t\nEMPTY");
            else
            {
                // Items are joined with no separator; only null items add a line break and NULL.
                // Example: {1, null, "a"} gives "1\t\nNULLa".
                foreach (object objObject in pobjObjects)
                {
                    if (objObject == null) stbBuffer.Append("\t\nNULL");
                    else stbBuffer.Append(objObject.ToString());
                }
            }

            return stbBuffer.ToString();
        }

        /// <summary>
        ///  Imprime el codigo
        /// </summary>
        public static string GenerarStringForNamesValues(string pstrLabel, params object[] pstrParameters)
        {
            StringBuilder stbBuffer = new StringBuilder(pstrLabel + ":");
            // Arguments are read as name/value pairs, so the count must be even: i steps by 2 and
            // i+1 holds the value. Example: ("Filtro", "id", 5, "name", null) gives
            // "Filtro:\t\nid: 5\t\nname: ".
            for (int i = 0; i < pstrParameters.Length; i = i + 2)
            {
                stbBuffer.AppendFormat("\t\n{0}: ", pstrParameters[i]);
                if (pstrParameters[i + 1] != null)
                    stbBuffer.Append(pstrParameters[i + 1].ToString());
            }

            return stbBuffer.ToString();
        }

        /// <summary>Escribe en el buffer (entrada de error del visor de eventos) información de los parámetros de entrada</summary>
        /// <param name="pstrTitulo">Información adicional (que será cabecera) en el buffer,
        /// que esta deberá incluir el código del filtro donde ocurrio el error.</param>
        /// <param name="pstrParametrosValor">Parámetros de entrada del filtro</param>
        public static string GenetateStringForValues(string pstrTitulo, params object[] pstrParametrosValor)
        {
            StringBuilder stbBuffer = new StringBuilder(pstrTitulo + ":");
            // Each value goes on its own line. A null item first gets a NULL line, and
            // String.Format then renders it as an empty line.
            for (int i = 0; i < pstrParametrosValor.Length; i++)
            {
                if (pstrParametrosValor[i] == null)
                    stbBuffer.Append("\t\nNULL");

                stbBuffer.AppendFormat("\t\n{0}", pstrParametrosValor[i]);
            }

            return stbBuffer.ToString();
        }

        #region LOG Y MANEJO DE ERRORES
        /// <summary>
        /// This overload and the next log the exception and return it unchanged, so the call can
        /// sit inside a throw statement.
        /// </summary>
        public static Exception Error(Exception pexcEx)
        {
            Log.Logger.Error(pexcEx);

            return pexcEx;
        }

        public static Exception Error(string pstrMensaje, Exception pexcEx)
        {
            Log.Logger.Error(pstrMensaje, pexcEx);

            return pexcEx;
        }
        #endregion

        #region MANEJO DE VALORES CONFIG
        /// <summary>
        /// This overload never throws. An absent or empty setting returns pstrDefault, which may
        /// itself be null or empty.
        /// </summary>
        public static string GetConfigValue(string pstrKey, string pstrDefault)
        {
            string strValue;

            strValue = ConfigurationManager.AppSettings[pstrKey];

            if (string.IsNullOrEmpty(strValue))
                strValue = pstrDefault;

            return strValue;
        }

        public static string GetConfigValue(string pstrKey)
        {
            // With "{0}" as the format, the key looked up is pstrKey itself.
            return GetConfigValueBaseKey("{0}", pstrKey);
        }

        /// <summary>
        /// pstrKey is a composite format string whose {0} is filled by pstrBaseKey. Example:
        /// ("{0}.Url", "Pagos") reads the setting "Pagos.Url".
        /// </summary>
        public static string GetConfigValueBaseKey(string pstrKey, string pstrBaseKey)
        {
            string strValue = ConfigurationManager.AppSettings[string.Format(pstrKey, pstrBaseKey)];

            // TreatExceptions later turns this ArgumentException into a client fault.
            if (string.IsNullOrEmpty(strValue))
                throw new ArgumentException(string.Format("No ha sido definido el valor para {0})", string.Format(pstrKey, pstrBaseKey)));

            return strValue;
        }
        #endregion

        public static System.Web.Services.Protocols.SoapException TreatExceptions(System.Exception pexcEx)
        {
            System.Web.Services.Protocols.SoapException excSoap;
            System.ArgumentException excArgumento;
            GenericException excGenerica;
            DataAccess.DbGenericException excBD;

            System.Xml.XmlQualifiedName xmlQualifiedName = System.Web.Services.Protocols.SoapException.ServerFaultCode;
            string strMsg;

            // Branch order decides the case: ArgumentException and its derived types become Client
            // faults and are not logged, while other exceptions default to the Server fault code.
            if (pexcEx is System.ArgumentException)
            {
                excArgumento = (System.ArgumentException)pexcEx;
                strMsg = excArgumento.Message;
                xmlQualifiedName = System.Web.Services.Protocols.SoapException.ClientFaultCode;
            }
            else if (pexcEx is GenericException)
            {
                excGenerica = (GenericException)pexcEx;
                strMsg = excGenerica.Message;
                // The exception's Codigo becomes the fault code's local name, with no namespace.
                xmlQualifiedName = new System.Xml.XmlQualifiedName(excGenerica.Codigo);
                Log.Error(excGenerica);
            }
            else if (pexcEx is DataAccess.DbGenericException)
            {
                excBD = (DataAccess.DbGenericException)pexcEx;
                strMsg = excBD.Message;
                xmlQualifiedName = new System.Xml.XmlQualifiedName(excBD.Codigo);
                Log.Error(excBD);
            }
            else if (pexcEx is System.Web.Services.Protocols.SoapException)
            {
                // An existing SoapException is logged and passed on unchanged, keeping its own
                // code and detail.
                excSoap = (System.Web.Services.Protocols.SoapException)pexcEx;
                Log.Error(excSoap);
                return excSoap;
            }
            else
            {
                // For any other exception only the message goes to the client; the stack trace
                // stays in the log.
                strMsg = pexcEx.Message;
                Log.Error(pexcEx);
            }

            // The actor is the current request's path and query. HttpContext.Current is set only
            // while a web request is being served.
            excSoap = new SoapException(strMsg, xmlQualifiedName, System.Web.HttpContext.Current.Request.Url.PathAndQuery,
                XmlExtractor.GenerateSoapDetail(strMsg));

            return excSoap;
        }
    }
}
