/*
 * Logs through one lazily created log4net logger named from configuration, and turns exceptions
 * into SOAP faults for web service responses. Configuration reads go through GetConfigValue with a
 * default, which falls back when the value is missing or empty. The single-argument GetConfigValue
 * and GetConfigValueBaseKey throw ArgumentException instead. Error logs an exception and returns
 * it, so callers can write throw Log.Error(...). TreatExceptions logs through Error and builds the
 * fault detail with XmlExtractor.GenerateSoapDetail. The string builders format argument values
 * for log messages.
 */
using System;
using System.IO;
using System.Text;
using System.Xml;
using System.Web.Services.Protocols;
using System.Xml.Serialization;
using System.Web;
using System.Configuration;

using log4net;

namespace SELTETEC.General.Utilities
{
    public static class Log
    {
        public const string EVENT_LOGNAME = "Application";

        public delegate void ObtenerCadena(string pstrCadena);

        /// <summary>
        /// Filled on the first Logger access and then reused, so the logger keeps the AppName that
        /// was read at that moment.
        /// </summary>
        private static ILog _Logger;

        public static string AppUserDomainName
        {
            // Each read goes back to configuration. A missing or empty value gives the default.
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
                if (_Logger == null)
                    _Logger = LogManager.GetLogger(Log.AppName);
                return _Logger;
            }
        }

        public static string SerializeXml(object pobjObject)
        {
            if (pobjObject == null)
                return null;

            XmlSerializer xmlSerializer = new XmlSerializer(pobjObject.GetType());
            StringBuilder strObject = new StringBuilder();
            XmlTextWriter txtWriter = new XmlTextWriter(new StringWriter(strObject));
            try
            {
                xmlSerializer.Serialize(txtWriter, pobjObject);
                // Closing the writer flushes its buffer into strObject; reading the StringBuilder
                // before this could return incomplete XML.
                txtWriter.Close();

                return strObject.ToString();
            }
            catch (Exception ex)
            {
                // The failure is logged with this message, and the serializer's own exception
                // object is thrown rather than a wrapper.
                throw Error("Error Serializando un objeto a Xml", ex);
            }
        }

        /// <summary>
        /// Non-null items are appended with no separator, while null items and an empty array add a
        /// tab-newline marker. Example: {1, null, 2} gives "1\t\nNULL2".
        /// </summary>
        public static string GenerateStringForArrayValues(object[] pobjObjects)
        {
            StringBuilder strBuild = new StringBuilder();

            if (pobjObjects == null)
                strBuild.Append("\t\nNULL");
            else
                if (pobjObjects.Length == 0)
                    strBuild.Append("\t\nEMPTY");
                else
                    foreach (object objObj in pobjObjects)
                        if (objObj == null)
                            strBuild.Append("\t\nNULL");
                        else
                            strBuild.Append(objObj.ToString());

            return strBuild.ToString();
        }


        /// <summary>
        /// Parameters are read as name/value pairs, since index i+1 is read on each step, so the
        /// count must be even. Example: ("Datos", "Id", 5, "Nombre", null) gives "Datos:\t\nId:
        /// 5\t\nNombre: ", because a null value leaves the name with nothing after it.
        /// </summary>
        public static string GenerarStringForNamesValues(string pstrLabel, params object[] pstrParameters)
        {
            StringBuilder strBuild = new StringBuilder(pstrLabel + ":");
            for (int intIndiceParametro = 0; intIndiceParametro < pstrParameters.Length; intIndiceParametro += 2)
            {
                strBuild.AppendFormat("\t\n{0}: ", pstrParameters[intIndiceParametro]);
                if (pstrParameters[intIndiceParametro + 1] == null)
                    continue;
                strBuild.Append(pstrParameters[intIndiceParametro + 1].ToString());
            }
            return strBuild.ToString();
        }


        /// <summary>
        /// Each value goes on its own line. A null adds a NULL line and then an empty line, because
        /// AppendFormat renders null as empty. Example: ("T", 1, null) gives "T:\t\n1\t\nNULL\t\n".
        /// </summary>
        public static string GenetateStringForValues(string pstrTitulo, params object[] pstrParametrosValor)
        {
            StringBuilder strBuild = new StringBuilder(pstrTitulo + ":");
            for (int intIndice = 0; intIndice < pstrParametrosValor.Length; intIndice++)
            {
                if (pstrParametrosValor[intIndice] == null)
                    strBuild.Append("\t\nNULL");
                strBuild.AppendFormat("\t\n{0}", pstrParametrosValor[intIndice]);
            }
            return strBuild.ToString();
        }


        /// <summary>
        /// Returns the same exception it logged, so the caller decides whether to throw it.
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

        #region Metodos

        public static string GetConfigValue(string pstrKey, string pstrDefault)
        {
            string strValor = ConfigurationManager.AppSettings[pstrKey];

            if (string.IsNullOrEmpty(strValor))
                strValor = pstrDefault;

            return strValor;
        }

        /// <summary>
        /// The pattern "{0}" makes the key be used exactly as given.
        /// </summary>
        public static string GetConfigValue(string pstrKey)
        {
            return GetConfigValueBaseKey("{0}", pstrKey);
        }

        /// <summary>
        /// pstrKey is a format pattern and pstrBaseKey fills its {0}. Example: ("{0}.Url",
        /// "Servicio") reads Servicio.Url. A missing or empty value raises ArgumentException, which
        /// TreatExceptions turns into a Client fault.
        /// </summary>
        public static string GetConfigValueBaseKey(string pstrKey, string pstrBaseKey)
        {
            string strValor = ConfigurationManager.AppSettings[string.Format(pstrKey, pstrBaseKey)];

            if (string.IsNullOrEmpty(strValor))
                throw new ArgumentException(string.Format("No ha sido definido el valor para {0})", string.Format(pstrKey, pstrBaseKey)));

            return strValor;
        }

        #endregion


        /// <summary>
        /// The order of the type tests matters. ArgumentException becomes a Client fault and is not
        /// logged. GenericException uses its Code as the fault code and is logged. An existing
        /// SoapException is logged and returned unchanged. Anything else becomes a Server fault
        /// with its message only; the stack trace is logged. Requires HttpContext.Current, so it works only
        /// inside an HTTP request.
        /// </summary>
        public static SoapException TreatExceptions(Exception pexcEx)
        {
            SoapException covErr;
            // Server is the default fault code. Only the ArgumentException and GenericException
            // branches replace it.
            System.Xml.XmlQualifiedName objCodigoError = SoapException.ServerFaultCode;
            string strMensaje;

            if (pexcEx is ArgumentException)
            {
                ArgumentException ArgEx = (ArgumentException)pexcEx;
                strMensaje = ArgEx.Message;
                objCodigoError = SoapException.ClientFaultCode;
            }
            else
                if (pexcEx is GenericException)
                {
                    GenericException CovEx = (GenericException)pexcEx;
                    strMensaje = CovEx.Message;

                    // The code becomes a qualified name with no namespace. Example: INVALID_FORMAT
                    // becomes the faultcode INVALID_FORMAT.
                    objCodigoError = new System.Xml.XmlQualifiedName(CovEx.Code);

                    Log.Error(CovEx);
                }
                else
                    if (pexcEx is SoapException)
                    {
                        covErr = (SoapException)pexcEx;
                        Log.Error(covErr);
                        return covErr;
                    }
                    else
                    {
                        strMensaje = pexcEx.Message;
                        Log.Error(pexcEx);
                    }

            // The actor is the request path and query, and the detail node repeats the message
            // text.
            covErr = new SoapException(strMensaje,
                objCodigoError,
                System.Web.HttpContext.Current.Request.Url.PathAndQuery,
                XmlExtractor.GenerateSoapDetail(strMensaje));

            return covErr;
        }


    }
}
