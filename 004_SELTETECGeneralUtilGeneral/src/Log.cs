using System;
using System.IO;
using System.Collections.Generic;
using System.Xml.Serialization;
using System.Diagnostics;
using System.Web.Services.Protocols;
using System.Web;
using System.Text;

namespace SELTETEC.General.Util.General
{
    /// <summary>
    /// Centraliza las operaciones sobre la bitácora del Sistema.
    /// </summary>
    public static class Log
    {
        #region Constantes Públicas

        /// <summary>
        /// Registro de eventos del sistema al que se registrará
        /// el origen de los eventos de esta aplicación.
        /// </summary>
        public const string EVENT_LOGNAME = "Application";

        #endregion Constantes Públicas

        #region Miembros Privados

        /// <summary>
        /// Bandera para establecer el historial
        /// </summary>
        private static bool AutoHistorySet = false;

        #endregion Miembros Privados

        #region Propiedades

        /// <summary>
        /// Nombre del Dominio con que ejecuta el servidor WEB las operaciones
        /// </summary>
        public static string AppUserDomainName
        {
            get
            {
                return ConfigReader.GetAppSetting("App.UserDomainName", "LOCALHOST");
            }
        }

        /// <summary>
        /// Nombre del Usuario con que ejecuta el servidor WEB las operaciones
        /// </summary>
        public static string AppUserName
        {
            get
            {
                return ConfigReader.GetAppSetting("App.UserName", "Anonimo");
            }
        }

        /// <summary>
        /// Password del Usuario con que se ejecuta las operaciones
        /// </summary>
        public static string AppUserPassword
        {
            get
            {
                return ConfigReader.GetAppSetting("App.UserPassword", string.Empty);
            }
        }

        /// <summary>
        /// Nombre de la Aplicación que es definida en la sección de configuración de la Base de Datos
        /// en el archivo de configuración App.config/Web.config de cada aplicación
        /// </summary>		
        public static string AppName
        {
            get
            {
                // When App.ApplicationName is not configured, the name falls back to
                // EVENT_LOGNAME, "Application".
                return ConfigReader.GetAppSetting("App.ApplicationName", EVENT_LOGNAME);
            }
        }

        /// <summary>
        /// Número máximo de Megas en un archivo de log cuando se utiliza Rolling Files
        /// </summary>		
        public static byte LogMaxRollerFileSizeMegas
        {
            get
            {
                // The reader returns a byte, so the configured size can only range from 0 to 255
                // megabytes. 20 is the fallback passed for a missing key.
                return ConfigReader.GetAppSettingByte("App.LogMaxRollerFileSizeMegas", 20);
            }
        }

        #endregion Propiedades

        #region Serialización XML

        /// <summary>
        /// Serializa los parámetros en un XML para presentarlo como una evidencia del log
        /// </summary>
        /// <param name="pobjObjects">Objetos para serializar</param>
        /// <returns>XML que representa a los parámetros con varios niveles</returns>
        public static string SerializeXML(object[] pobjObjects)
        {
            // A null or empty array yields an empty string. Error treats that as having no
            // evidences and skips its Parámetros section.
            if (pobjObjects == null || pobjObjects.Length == 0)
            {
                return string.Empty;
            }

            var objSB = new StringBuilder();

            objSB.Append("<Objects>");

            // Each object is serialized on its own, and the results are joined under one <Objects>
            // root. Null elements add nothing, because the single-object overload returns null for
            // them.
            foreach (object objObject in pobjObjects)
            {
                objSB.Append(SerializeXML(objObject));
            }

            objSB.Append("</Objects>");

            return objSB.ToString();
        }

        /// <summary>
        /// Serializa un objeto a XML en formato de cadena
        /// </summary>
        /// <param name="pobjObject">Objeto a serializar</param>
        /// <returns>Objeto en XML</returns>
        public static string SerializeXML(object pobjObject)
        {
            if (pobjObject == null)
            {
                return null;
            }

            // XmlSerializer works from the runtime type. Exceptions thrown while constructing it
            // propagate directly, without passing through the logging catch below.
            var objXMLSerializer = new XmlSerializer(pobjObject.GetType());

            var stbResult = new StringBuilder();
            var objXMLTW = new System.Xml.XmlTextWriter(new StringWriter(stbResult));

            try
            {
                objXMLSerializer.Serialize(objXMLTW, pobjObject);

                // Closing flushes the writer's buffer into stbResult. Reading the builder before
                // this point could return partial XML.
                objXMLTW.Close();

                return stbResult.ToString();
            }
            catch (Exception exc)
            {
                // The failure is written as its own error entry, and the same exception is then
                // rethrown.
                throw Log.Error("Error Serializando un objeto a Xml", exc);
            }
        }

        #endregion

        #region Generador de Cadenas

        /// <summary>
        /// Genera una cadena con todos los valores encadenados, separados por el delimitador indicado y si el valor es NULL lo desvincula
        /// Útil a la hora de poner registrar en logs un conjunto de valores
        /// </summary>
        /// <param name="pstrItemSeparator">Separador de Item para mostrar valores encadenados</param>
        /// <param name="pobjObjects">>Conjunto de valores que se desea registrar en la cadena</param>
        /// <returns>Resumen de todos los valores encadenados con el delimitador indicado</returns>
        public static string GenerateStringForArrayValues(string pstrItemSeparator, object[] pobjObjects)
        {
            // The separator comes before every item, including the first. For example, "|" with
            // {1, null, "a"} gives "|1|NULL|a".
            var sbResult = new StringBuilder();

            // Null and empty arrays produce the markers "NULL" and "EMPTY" with no separator.
            if (pobjObjects == null)
            {
                sbResult.Append("NULL");
            }
            else if (pobjObjects.Length == 0)
            {
                sbResult.Append("EMPTY");
            }
            else
            {
                foreach (object objObject in pobjObjects)
                {
                    if (objObject == null)
                    {
                        sbResult.AppendFormat("{0}NULL", pstrItemSeparator);
                    }
                    else
                    {
                        sbResult.AppendFormat("{0}{1}", pstrItemSeparator, objObject.ToString());
                    }
                }
            }

            return sbResult.ToString();
        }

        /// <summary>
        /// Genera una cadena con todos los valores de Pares Key-Value encadenados 
        /// Útil a la hora de poner registrar en logs un conjunto de valores
        /// </summary>
        /// <param name="pstrLabel">Etiqueta principal</param>
        /// <param name="pstrParameters">Conjunto de valores Key-Value consecutivos que se desea registrar en la cadena</param>
        /// <returns>Resumen de todos los valores</returns>
        public static string GenerarStringForNamesValues(string pstrLabel, params object[] pstrParameters)
        {
            StringBuilder objSBMessage = new StringBuilder(pstrLabel + ":");

            // Arguments are read as consecutive name/value pairs. For example, ("Datos", "Id", 5,
            // "Nombre") gives "Datos:\t\nId: 5\t\nNombre: ". A trailing name without a value, or a
            // null value, leaves the value blank.
            for (int x = 0; x < pstrParameters.Length; x += 2)
            {
                objSBMessage.AppendFormat("\t\n{0}: ", pstrParameters[x]);

                if (x + 1 < pstrParameters.Length && pstrParameters[x + 1] != null)
                {
                    objSBMessage.Append(pstrParameters[x + 1].ToString());
                }
            }

            return objSBMessage.ToString();
        }

        /// <summary>
        /// Genera una cadena con todos los valores encadenados separados por un Tab.
        /// Útil a la hora de poner registrar en logs un conjunto de valores
        /// </summary>
        /// <param name="pstrTitulo">Etiqueta principal</param>
        /// <param name="pstrParametrosValor">Conjunto de valores que se desea registrar en la cadena</param>
        /// <returns>Resumen de todos los valores</returns>
        public static string GenetateStringForValues(string pstrTitulo, params object[] pstrParametrosValor)
        {
            StringBuilder objSBMessage = new StringBuilder(pstrTitulo + ":");

            for (int x = 0; x < pstrParametrosValor.Length; x++)
            {
                if (pstrParametrosValor[x] == null)
                {
                    objSBMessage.Append("\t\nNULL");
                }
                objSBMessage.AppendFormat("\t\n{0}", pstrParametrosValor[x]);
            }

            return objSBMessage.ToString();
        }

        #endregion

        #region Manejo de Archivos Rolling

        /// <summary>
        /// Inicia el direccionamiento de la Consola por Default a utilizar Rolling Files
        /// </summary>
        public static void InitializeAutoLogFromConsole()
        {
            // The flag makes repeated calls no-ops, so the console is redirected only once per
            // AppDomain. It is set only after the redirect succeeds, so a failed attempt can be
            // tried again.
            if (Log.AutoHistorySet)
            {
                return;
            }

            var objSetter = FileFolderManager.GenerateConsoleRollerFileLog(LogMaxRollerFileSizeMegas);
            // This writer is not closed here, so AutoFlush is what pushes each console line into
            // the file as it is written.
            objSetter.AutoFlush = true;

            // Standard output and standard error go to the same file, including the console lines
            // written by Error.
            Console.SetOut(objSetter);
            Console.SetError(objSetter);

            Console.WriteLine("Inicializado el Log de Consola de la Aplicación a las: {0}\n", DateTime.Now);

            AutoHistorySet = true;
        }

        /// <summary>
        /// Callback para obtener una cadena del TextWriter
        /// </summary>
        /// <param name="pstrCadena">Cadena a escribir al TextWriter</param>
        public delegate void ObtenerCadena(string pstrCadena);

        /// <summary>
        /// Registra en la bitácora información de operaciones (Historial del Sistema).
        /// </summary>
        /// <param name="pstrMessage">Mensaje a registrar en la bitácora de eventos</param>        
        public static void History(string pstrMessage)
        {
            TextWriter onStream = null;

            try
            {
                // A writer is obtained and closed on every call, so the history file is not held
                // open between entries.
                onStream = FileFolderManager.GenerateHistoryRollerFileLog(LogMaxRollerFileSizeMegas);

                onStream.WriteLine(string.Format("Mensaje a las {0}", DateTime.Now));
                onStream.WriteLine(pstrMessage);
                onStream.WriteLine();
            }
            catch (Exception exc)
            {
                // When the file cannot be written, the message is embedded in the LOG_ERROR
                // exception so the text is not lost.
                throw new GenericException("LOG_ERROR",
                    string.Format("No fue registrado en el log de historial: {0}\nUsuario de la Aplicación: {1}", pstrMessage, Environment.UserName), exc);
            }
            finally
            {
                if (onStream != null)
                {
                    onStream.Close();
                }
            }
        }

        /// <summary>
        /// Registra en un Archivo de trazas los errores encontradas durante la ejecución del Sistema
        /// </summary>        
        /// <param name="pexcEx">Excepción encontrada por el Sistema durante su ejecución</param>        
        /// <param name="pobjEvidences">Evidencias adicionales a guardar en el log (ParameterName/Value)</param>
        public static Exception Error(Exception pexcEx, params object[] pobjEvidences)
        {
            // A null message means the entry gets no Descripción line.
            return Error(null, pexcEx, pobjEvidences);
        }

        /// <summary>
        /// Registra en un Archivo de trazas los errores encontradas durante la ejecución del Sistema
        /// </summary>
        /// <param name="pstrMessage">Mensaje a colocar como prefijo</param>
        /// <param name="pexcEx">Excepción encontrada por el Sistema durante su ejecución</param>        
        /// <param name="pobjEvidences">Evidencias adicionales a guardar en el log (Parameter Name/Value)</param>
        public static Exception Error(string pstrMessage, Exception pexcEx, params object[] pobjEvidences)
        {
            // Returns the exception it receives, so callers can write "throw Log.Error(...)". The
            // exception is not thrown here. pexcEx must not be null: its Message is read inside
            // the try, so a null ends as LOG_ERROR.
            TextWriter onStream = null;

            // This console line is written before the file is opened, so it appears even when file
            // logging fails.
            Console.WriteLine("\n\nError en la Aplicación a las {0}!", DateTime.Now);

            try
            {
                onStream = FileFolderManager.GenerateTempRollerFileLog(LogMaxRollerFileSizeMegas);

                onStream.WriteLine(string.Format("Error en la Aplicación a las {0}\n", DateTime.Now));

                if (!string.IsNullOrEmpty(pstrMessage))
                {
                    Console.WriteLine("Descripción: {0}", pstrMessage);
                    onStream.WriteLine(string.Format("Descripción: {0}\n", pstrMessage));
                }

                // A GenericException is written through its ToString and shows only its message on
                // the console. Evidences are not serialized for it.
                if (pexcEx is GenericException)
                {
                    Console.WriteLine(pexcEx.Message);
                    onStream.WriteLine(pexcEx.ToString());
                }
                else
                {
                    Console.WriteLine("Mensaje: {0}", pexcEx.Message);
                    Console.WriteLine("Consulte el log de errores para ver los detalles.");

                    onStream.WriteLine(string.Format("Mensaje: {0}", pexcEx.Message));

                    // If an evidence cannot be serialized, SerializeXML writes its own error entry
                    // and throws. The catch below then turns this call into LOG_ERROR.
                    string strParameters = SerializeXML(pobjEvidences);

                    if (!string.IsNullOrEmpty(strParameters))
                        onStream.WriteLine(string.Format("\n\nParámetros:\n\n{0}", strParameters));

                    onStream.WriteLine(string.Format("\n\nSeguimiento:\n\n{0}", pexcEx.StackTrace));

                    if (pexcEx.InnerException != null)
                    {
                        // Other inner exceptions contribute their message, type and stack trace,
                        // but their own inner exceptions are not written.
                        if (pexcEx.InnerException is GenericException)
                        {
                            onStream.WriteLine(pexcEx.InnerException.ToString());
                        }
                        else
                        {
                            onStream.WriteLine(string.Format("\n\nMensaje Interna: {0}\n\nTipo Interna: {1}\n\nSeguimiento Interna:\n\n{2}",
                                pexcEx.InnerException.Message,
                                pexcEx.InnerException.GetType(),
                                pexcEx.InnerException.StackTrace));
                        }
                    }
                }

                onStream.WriteLine();
                onStream.WriteLine();
            }
            catch (Exception exc)
            {
                throw new GenericException("LOG_ERROR",
                    string.Format("No fue registrado en el log de errores: {0}\nUsuario de la Aplicación: {1}", pstrMessage, Environment.UserName), exc);
            }
            finally
            {
                if (onStream != null)
                {
                    onStream.Close();
                }
            }

            return pexcEx;
        }

        #endregion

        #region Manejo de Excepciones WebService

        /// <summary>
        /// Trata a las excepciones para asegurarse de generar una buena respuesta WebService
        /// </summary>
        /// <param name="pexcEx">Excepción a evaluar</param>
        /// <param name="pobjEvidences">Evidencias adicionales a guardar en el log (ParameterName/Value)</param>
        /// <returns>Excepción WebService</returns>
        public static SoapException TreatWSExceptions(Exception pexcEx, params object[] pobjEvidences)
        {
            SoapException wsRes;

            var strDescripcion = "Error del sistema, el Administrador ha sido notificado. Pruebe mas tarde.";
            var objCode = SoapException.ServerFaultCode;

            // The message of an ArgumentException reaches the client with a Client fault code.
            // Exceptions in the final else branch get the fixed generic text and a Server fault,
            // so their message is not returned.
            if (pexcEx is ArgumentException)
            {
                var ArgEx = (ArgumentException)pexcEx;

                strDescripcion = ArgEx.Message;
                objCode = SoapException.ClientFaultCode;

                Log.Error(ArgEx, pobjEvidences);
            }
            else if (pexcEx is GenericException)
            {
                var GenEx = (GenericException)pexcEx;

                strDescripcion = GenEx.Message;

                if (GenEx.Code == "NOT_FILLED")
                {
                    objCode = SoapException.ClientFaultCode;
                }

                // The fault code carries the GenericException code as an unqualified name.
                objCode = new System.Xml.XmlQualifiedName(GenEx.Code);

                Log.Error(GenEx, pobjEvidences);
            }
            else if (pexcEx is SoapException)
            {
                // An existing SoapException is logged and returned as is, keeping its own code and
                // detail.
                wsRes = (SoapException)pexcEx;

                Log.Error(wsRes, pobjEvidences);
                return wsRes;
            }
            else
            {
                Log.Error(pexcEx, pobjEvidences);
            }

            // HttpContext.Current must be set, so this call works only inside an HTTP request. The
            // fault actor is the request's path and query.
            wsRes = new SoapException(
                strDescripcion,
                objCode,
                HttpContext.Current.Request.Url.PathAndQuery,
                XmlExtractor.GenerateSoapDetail(strDescripcion));

            return wsRes;
        }

        #endregion

        #region Generador de Procesos

        /// <summary>
        /// Llama a los procesos indicados
        /// </summary>
        /// <param name="pobjProcInfos">Conjunto de procesos a llamar</param>
        /// <param name="pblnWait">Indica si debe esperar la conclusión de estos procesos o no</param>
        public static void CallProcesses(List<ProcessStartInfo> pobjProcInfos, bool pblnWait)
        {
            // Processes run one after another in list order. The first failure throws, and the
            // remaining ones are not started.
            foreach (ProcessStartInfo Info in pobjProcInfos)
            {
                Log.CallProcess(Info, pblnWait);
            }
        }

        /// <summary>
        /// Llama a un proceso
        /// </summary>
        /// <param name="pobjProcInfo">Información del proceso a ejecutar</param>
        /// <param name="pblnWait">Indica si debe esperar a que se complete la ejecución</param>
        public static void CallProcess(ProcessStartInfo pobjProcInfo, bool pblnWait)
        {
            Process objProc = null;
            string strOutput = null, strError = null;
            // These settings are written into the caller's ProcessStartInfo, so they persist on
            // that object after the call.
            pobjProcInfo.WindowStyle = ProcessWindowStyle.Hidden;
            pobjProcInfo.ErrorDialog = true;
            // Redirecting standard output and error requires UseShellExecute to be false. Only a
            // process that is waited for is read, so only its output is redirected.
            pobjProcInfo.UseShellExecute = false;
            pobjProcInfo.RedirectStandardError = pblnWait;
            pobjProcInfo.RedirectStandardOutput = pblnWait;

            try
            {
                objProc = Process.Start(pobjProcInfo);
                if (!pblnWait)
                    return;

                // Both streams are read before waiting (the error one asynchronously), so a process
                // that writes more than the pipe holds does not block.
                var tskError = objProc.StandardError.ReadToEndAsync();
                strOutput = objProc.StandardOutput.ReadToEnd();
                strError = tskError.Result;
                objProc.WaitForExit();
            }
            catch (Exception exc)
            {
                throw new GenericException("EXTERNALSERVICE_ERROR",
                    string.Format("No fue ejecutada la compilación de las librerias debido a {0}", exc.Message), exc);
            }
            finally
            {
                // A non-zero exit code becomes COMPILE_ERROR, with the output, the command line
                // and the error text. If Process.Start threw, objProc is null, and only
                // EXTERNALSERVICE_ERROR propagates. A process that is not waited for is not checked.
                if (objProc != null && pblnWait && objProc.ExitCode != 0)
                {
                    throw new GenericException("COMPILE_ERROR",
                        string.Format("La ejecución no fue exitosa [{0}]: {1}\n\nLlamado:\n\n{2} {3}\n\nErrores: {4}",
                        objProc.ExitCode,
                        strOutput,
                        pobjProcInfo.FileName,
                        pobjProcInfo.Arguments,
                        strError));
                }
            }
        }

        #endregion
    }
}
