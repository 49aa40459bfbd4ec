#if (!NETCF)

using System;
using System.IO;
using System.Text;
using System.Diagnostics;
using System.Reflection;
using System.Xml;
using System.Xml.Serialization;
using System.Xml.XPath;
using System.Data;
using System.Web;
using System.Web.Security;
using System.Web.Services.Protocols;
using System.Collections.Generic;
using System.Security.Cryptography;
using System.Security;
using System.Security.Permissions;
using Microsoft.Win32;
using System.Net;
using System.Net.NetworkInformation;
using SELTETEC.ErrorLoggerWS;
using System.Threading.Tasks;
using System.Threading;
using System.ServiceModel;
using System.Linq;
using SELTETEC.General.Entity;
using System.ServiceProcess;
using System.Runtime.CompilerServices;
using SELTETEC.General;
#if (!UNITYENGINE)
using System.Deployment.Application;
#endif

namespace SELTETEC.General
{
    public sealed class Log
    {

        #region SESSION
        public static string Session_Ticket = string.Empty;
        public static string Session_UserName = string.Empty;
        public static string Session_UserEmail = string.Empty;
        public static string Session_UserFullName = string.Empty;
        public static string Session_Info = string.Empty;
        public static string Session_EnterpriseName = string.Empty;
        public static string Session_EnterpriseEmail = string.Empty;
        public static string Session_EnterpriseIdentificationType = string.Empty;
        public static string Session_EnterpriseIdentificationNumber = string.Empty;
        #endregion
        #region FIELDS AND PROPERTIES
        private const int MAXLINESOPTIMESHOW = 30;
        static List<OpItem> OperationTimeStatistics = new List<OpItem>();

        private static string _CurrentStep;
        public static string CurrentStep
        {
            get
            {
                return _CurrentStep;
            }
            set
            {
                if (string.IsNullOrEmpty(_CurrentStep) || _CurrentStep != value)
                {
                    StopOps();
                    RegStartOp(value);
                }
                _CurrentStep = value;
            }
        }
        #endregion

        #region SINGLETON ONLY HERE  - THIS CLASS HAS STATIC VALUES...

        static DateTime _InstanceStartDateTime = DateTime.Now;

        static readonly Log Instance = new Log();

        static Log()
        {
            FileHelper.EnsureFolder(DirectoryLog);
        }

        private Log()
        {
        }
        #endregion

        #region HELPERS
        public static string UserHostAddress
        {
            get
            {
                var host = Dns.GetHostEntry(Dns.GetHostName());
                foreach (IPAddress ip in host.AddressList)
                {
                    if (host.AddressList.Length > 0)
                    {
                        return host.AddressList[0].ToString();
                    }
                }
                return null;
            }
        }

        public static bool IsDebugLogEnabled
        {
            get
            {
                return ReadConfig.GetAppSettingBool("SELTETEC.IsDebugEnabled", false);
            }
        }

        public static byte MaxRollerFileSizeMegas
        {
            get
            {
                return ReadConfig.GetAppSettingByte("SELTETEC.FileHelper.MaxRollerFileSizeMegas", 20);
            }
        }

        public static bool ReportErrorsToWS
        {
            get
            {
                return !string.IsNullOrEmpty(ReadConfig.GetAppSetting("SELTETEC.ErrorLogger.WSURL", string.Empty));
            }
        }

        public static string ApplicationName
        {
            get
            {
                return ReadConfig.GetAppSetting("ApplicationName", Assembly.GetExecutingAssembly().GetName().Name);
            }
        }

        private static bool IsPlatformUnix
        {
            get
            {
                return !IsPlatformWindows;
            }
        }

        private static bool IsPlatformWindows
        {
            get
            {
                return Environment.OSVersion.Platform.ToString().StartsWith("Win");
            }
        }

        private static bool EnableLogForConsole
        {
            get
            {
                return ReadConfig.GetAppSettingBool("SELTETEC.Log.EnableLogForConsole", false);
            }
        }

        public static string ApplicationDirectory
        {
            get
            {
                if (HttpContext.Current != null)
                {
                    return HttpContext.Current.Request.PhysicalApplicationPath; //OJO: Nivel de IIS
                }

                return Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location);
            }
        }

        public static string DirectoryLog
        {
            get
            {
                string baseApplicationDirectory = string.Empty;

                if (HttpContext.Current != null)
                {
                    baseApplicationDirectory = HttpContext.Current.Request.PhysicalApplicationPath; //OJO: Nivel de IIS
                }
                else if (IsNetworkDeployed)
                {
                    if (IsPlatformUnix)
                    {
                        baseApplicationDirectory = ApplicationDirectory;
                    }
                    else
                    {
                        foreach (string driveLetter in Enum.GetNames(typeof(TextHelper.Alphabet)))
                        {
                            baseApplicationDirectory = driveLetter + ":\\";
                            if (Directory.Exists(baseApplicationDirectory)) { break; }
                        }
                    }
                }
                else
                {
                    baseApplicationDirectory = ApplicationDirectory;
                }

                return ReadConfig.GetAppSetting(
                    "SELTETEC.General.Log.DirectoryLog",
                    Path.Combine(baseApplicationDirectory, "Log")
                    ) + Path.DirectorySeparatorChar + ApplicationName;
            }
        }
        #endregion

        #region EVENTS
        /// <summary>
        /// Llamar este metodo para inicializar el manejador de excepciones de esta clase
        /// </summary>
        public static void SetDefaultUnhanledExceptionManagers()
        {
            AppDomain.CurrentDomain.UnhandledException += 
                new UnhandledExceptionEventHandler(CurrentDomain_UnhandledException);
        }

        public static void CurrentDomain_UnhandledException(object sender, UnhandledExceptionEventArgs e)
        {
            Error(e.ExceptionObject as Exception);
        }

        public static void Application_ThreadException(object sender, ThreadExceptionEventArgs e)
        {
            Error(e.Exception);
        }
        #endregion

        #region WEB SERVICES
        /// <summary>
        /// Escribir el log y enviar el SoapException completo:
        /// Ejemplo de uso en un punto de servicio Web:
        /// 
        /// [WebMethod]
        /// public void SaveKeys(KeysValuesPair[] pKeysValuesPair)
        /// {
        ///    try
        ///    {
        ///       //Codigo
        ///    }
        ///    catch (Exception ex)
        ///    {
        ///       throw Log.ErrorWS(ex);
        ///    }
        /// }
        /// </summary>
        public static SoapException ErrorWS(Exception pEx)
        {
            var genEx = Error(pEx);
            var detailMessage = GenericException.GetClientMessage(pEx);
            return new SoapException(detailMessage, new XmlQualifiedName(genEx.Code), string.Empty, GenerateSoapDetail(detailMessage));
        }

        public static XmlNode GenerateSoapDetail(string pstrDetail)
        {
            // Create an XmlNode for the detail element.
            var doc = new XmlDocument();

            var node = doc.CreateNode(XmlNodeType.Element,
                SoapException.DetailElementName.Name,
                SoapException.DetailElementName.Namespace);

            // Add the message as a child node of the detail XmlNode.
            node.InnerText = pstrDetail;

            return node;
        }
        #endregion

        #region OPERATIONS STATISTICS TIME

        public static void ClearOps()
        {
            OperationTimeStatistics.Clear();
        }

        #endregion

        #region STRING METHODS

        public static void WriteStringFileName(string pUserName, string pPartNameWithExtension, string pContents)
        {
            var fileName = GenerateFileName(pUserName, pPartNameWithExtension);
            FileHelper.Delete(fileName);
            File.WriteAllText(fileName, pContents);
        }

        public static string ReadStringFileName(string pUserName, string pPartNameWithExtension)
        {
            var fileName = GenerateFileName(pUserName, pPartNameWithExtension);
            if (File.Exists(fileName))
            {
                return File.ReadAllText(fileName);
            }

            return string.Empty;
        }

        public static bool ExistsFileName(string pUserName, string pPartNameWithExtension)
        {
            return File.Exists(GenerateFileName(pUserName, pPartNameWithExtension));
        }

        public static string GenerateFileName(string pUserName, string pPartNameWithExtension)
        {
            string mainFolder;
            if (IsNetworkDeployed)
            {
                mainFolder = DeploymentDataDirectory();
            }
            else
            {
                mainFolder = Path.GetDirectoryName(new Uri(Assembly.GetExecutingAssembly().CodeBase).LocalPath);
            }

            return Path.Combine(
                mainFolder,
                (pUserName == null ? string.Empty : pUserName) +
                pPartNameWithExtension
                );
        }

        /// <summary>
        /// ClickOnce (System.Deployment) only where the runtime has it: Mono lacks the type, so there
        /// the application is never network deployed.
        /// </summary>
        private static bool IsNetworkDeployed
        {
            get
            {
                try
                {
                    return DeploymentIsNetworkDeployed();
                }
                catch (TypeLoadException)
                {
                    return false;
                }
                catch (FileNotFoundException)
                {
                    return false;
                }
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private static bool DeploymentIsNetworkDeployed()
        {
            return ApplicationDeployment.IsNetworkDeployed;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private static string DeploymentDataDirectory()
        {
            return ApplicationDeployment.CurrentDeployment.DataDirectory;
        }
        #endregion

        #region OPERTIONS STATISTIC TIME

        static void RegStartOp(string pName)
        {
            if (OperationTimeStatistics.Count > MAXLINESOPTIMESHOW)
            {
                OperationTimeStatistics.RemoveAt(0);
            }

            var item = new OpItem { Name = pName };
            item.StopWatch.Start();

            OperationTimeStatistics.Add(item);
        }

        static void RegEndOp(string pName)
        {
            int idx = OperationTimeStatistics.FindLastIndex(i => i.Name == pName);
            if (idx < 0) { return; }

            OperationTimeStatistics[idx].StopWatch.Stop();
        }

        public static void StopOps()
        {
            if (DataHelper.IsEmpty(OperationTimeStatistics)) { return; }

            foreach (var item in OperationTimeStatistics)
            {
                if (item.StopWatch != null && item.StopWatch.IsRunning)
                {
                    item.StopWatch.Stop();
                }
            }
        }

        public static string GetOperationTimeStatistics()
        {
            StopOps();

            if (OperationTimeStatistics.Count() == 0) { return string.Empty; }

            var sb = new StringBuilder();
            sb.AppendFormat("Las ultimas {0} operaciones* que ha realizado ha sido con estos tiempos:", MAXLINESOPTIMESHOW);
            sb.AppendLine();
            foreach (var item in OperationTimeStatistics)
            {
                sb.AppendLine();
                sb.AppendFormat(" - {0}: {1}", item.Name, item.StopWatch.ElapsedMilliseconds.ToStringMS());
            }
            sb.AppendLine();
            sb.AppendLine();
            sb.AppendLine("La operación mas demorada fue:");
            var mayor = OperationTimeStatistics.OrderByDescending(OTS => OTS.StopWatch.ElapsedMilliseconds).First();
            sb.AppendLine();
            sb.AppendFormat(" - {0}: {1}", mayor.Name, mayor.StopWatch.ElapsedMilliseconds.ToStringMS());
            sb.AppendLine();
            sb.AppendLine();
            sb.Append("* Esta información solo es una referencia");

            return sb.ToString();
        }

        #endregion

        #region WRITE EXCEPTION

        public static GenericException Error(Exception pEx)
        {
            return Error(pEx, Session_UserName);
        }

        public static GenericException Error(Exception pEx, string pCustomUserName)
        {
            return Error(pEx, pCustomUserName, false);
        }

        public static GenericException Error(Exception pEx, bool pThrowIfIsCritical)
        {
            return Error(pEx, string.Empty, pThrowIfIsCritical);
        }

        public static GenericException Error(Exception pEx, string pCustomUserName, bool pThrowIfIsCritical)
        {
            return Error(null, pEx, pCustomUserName, pThrowIfIsCritical);
        }

        public static GenericException Error(string pMessage)
        {
            return Error(pMessage, null);
        }

        public static GenericException Error(string pMessage, Exception pEx)
        {
            return Error(pMessage, pEx, false);
        }

        public static GenericException Error(string pMessage, Exception pEx, bool pThrowIfIsCritical)
        {
            return Error(pMessage, pEx, string.Empty, pThrowIfIsCritical);
        }

        public static GenericException Error(string pMessage, Exception pEx, string pCustomUserName, bool pThrowIfIsCritical)
        {
            try
            {
                StopOps();

                if (!string.IsNullOrEmpty(pMessage))
                {
                    pEx = pEx == null ? new GenericException(pMessage) : new GenericException(pMessage, pEx);
                }

                var code = GenericException.GetExceptionCode(pEx);

                var framedMessages = Environment.NewLine + new string('*', 70) + Environment.NewLine +
                    GenericException.GetAllMessages(pEx) +
                    Environment.NewLine + new string('*', 70);

                Console.Error.WriteLine(framedMessages);
                Trace.WriteLine(framedMessages);

                if (!string.IsNullOrEmpty(pCustomUserName))
                {
                    pEx.Data["CustomUserName"] = pCustomUserName;
                }

                #region SERVIDOR DE LOG EXTERNO
                if (GenericException.IsCriticalCode(code))
                {
                    if (ReportErrorsToWS)
                    {
                        var machineAddresses = new StringBuilder();
                        foreach (NetworkInterface nic in NetworkInterface.GetAllNetworkInterfaces())
                        {
                            if (nic.OperationalStatus == OperationalStatus.Up && nic.GetIPProperties().UnicastAddresses.Count > 0)
                            {
                                machineAddresses.AppendFormat("{0} - {1}, ", nic.Name, nic.GetIPProperties().UnicastAddresses[0].Address.ToString());
                            }
                        }
                        if (machineAddresses.Length > 0) { machineAddresses.Length -= 2; }

                        Action actionSend = delegate()
                        {
                            ErrorLogger errorLoggerProxy = null;
                            string proxyAddress = string.Empty;
                            Uri proxyUri;
                            try
                            {
                                errorLoggerProxy = new ErrorLogger();//Proxy WS
                                errorLoggerProxy.Timeout = 5000;
                                errorLoggerProxy.Proxy = WebRequest.DefaultWebProxy;                                 
                                proxyAddress = string.Empty;  
                                proxyUri = WebRequest.DefaultWebProxy.GetProxy(new Uri(errorLoggerProxy.Url));  
                                if (proxyUri != null)  
                                { 
                                  proxyAddress = proxyUri.ToString();
                                    proxyAddress +=  ", ByPassed: "+ errorLoggerProxy.Proxy.IsBypassed(new Uri(errorLoggerProxy.Url)) ; 
                                }
                                errorLoggerProxy.LogError(new ErrorReport
                                {
                                    ApplicationName = ApplicationName,
                                    MachineName = Environment.MachineName,
                                    MachineAddress = machineAddresses.ToString(),
                                    UserName = Environment.UserName,
                                    DomainName = Environment.UserDomainName,
                                    RuntimeVersion = Environment.Version.ToString(),
                                    OSVersion = Environment.OSVersion.ToString(),

                                    #region Error
                                    Message = GenericException.GetAllMessages(pEx),
                                    DetailMessage = GenericException.GetDetailMessage(pEx),
                                    ExceptionType = pEx.GetBaseException().GetType().ToString(),
                                    Code = code,
                                    CustomUserName = pCustomUserName,
                                    ProductVersion = ReadConfig.ExecutingVersion,
                                    StackTrace = GenericException.GetAllStackTraces(pEx),

                                    WebProxyAddressPort = proxyAddress
                                    #endregion
                                });
                            }
                            catch (Exception ex)
                            {
                                WriteLog("SELTETEC ErrorLogger WS", GenericException.ToString(ex),
                                    DirectoryLog, true, true);
                            }
                        };
                        Task.Factory.StartNew(actionSend);
                    }


                    WriteException(GenericException.ToString(pEx));
                }
                #endregion

                if (pThrowIfIsCritical && GenericException.IsCriticalCode(code)) throw pEx;

                return new GenericException(pEx);
            }
            catch (Exception ex)
            {
                if (ex == pEx) throw;
                Console.Error.WriteLine("Is not possible register the Exception in a file:");
                Console.Error.WriteLine(ex.Message);
                throw new Exception("Is not possible register the Exception: " + ex.Message +
                    "\nException: " + GenericException.ToString(ex), pEx);
            }
        }

        private static void WriteException(string pMessage)
        {
            // Write to a text file.
            WriteLog("Exceptions", pMessage + Environment.NewLine, DirectoryLog, true, true);
        }
        #endregion

        #region METHODS FOR WRITTING LOGS

        public static void WriteStartHistory(string pMessage)
        {
            WriteStartHistory(string.Empty, pMessage);
        }

        public static void WriteStartHistory(string pCategory, string pMessage)
        {
            WriteLog(pCategory, pMessage, DirectoryLog, true, true);
        }


        public static void WriteLineHistory(string pMessage)
        {
            WriteLineHistory(string.Empty, pMessage);
        }

        public static void WriteLineHistory(string pCategory, string pMessage)
        {
            WriteHistory(pCategory, pMessage + Environment.NewLine);
        }



        public static void WriteHistory(string pMessage)
        {
            WriteHistory(string.Empty, pMessage);
        }

        public static void WriteHistory(string pCategory, string pMessage)
        {
            WriteLog(pCategory, pMessage, DirectoryLog, false, false);
        }

        public static void WriteLineDataBase(string pMessage)
        {
            WriteLineHistory("DataBase", pMessage);
        }

        public static void WriteLineDebug(string pMessage)
        {
            WriteDebug(pMessage + Environment.NewLine);
        }

        public static void WriteDebug(string pMessage)
        {
            if (IsDebugLogEnabled)
            {
                Log.WriteHistory("Debug", pMessage);
            }
        }

        #region CONSOLE LOGS AUTOMATICOS
        /// <summary>
        /// Llamar este metodo para inicializar el guardado de los mensajes de salida de consola
        /// o de texto hacia la consola con el metodo estatico Console.WriteLine(...)
        /// Asi cualquier mensaje se guardara.
        /// </summary>
        public static void InitializeAutoLogForConsole(TextWriter pOut, TextWriter pError)
        {
            if (!EnableLogForConsole) { return; }

            //Escribir por el mensaje inicializando el autolog de consola en el log de consola
            //Para evitar que se generen logs vacios
            Console.WriteLine("Inicializado el Log de Consola de la Aplicación a las: {0}\n",
                DateTime.Now);
            Console.WriteLine("Consulte la salida de la Consola en el archivo: Log_{0}_Console.txt\n",
                ApplicationName);

            //Cuando se use Console.WriteLine(...) el mensaje ya no procesara por aqui sino
            //por el TextWrite que se pasa por aqui (pOut)
            Console.SetOut(pOut);
            Console.SetError(pError);

            Console.WriteLine("Inicializado el Log de Consola de la Aplicación a las: {0}\n",
                DateTime.Now);
        }
        #endregion

        #region
        public static TextWriter GetLogWriter(string pCategory)
        {
            return GetLogWriter(pCategory, Guid.NewGuid().ToString());
        }

        public static TextWriter GetLogWriter(string pCategory, string pGUID)
        {
            return GetLogWriter(pCategory, pGUID, DirectoryLog, MaxRollerFileSizeMegas);
        }

        public static TextWriter GetLogWriter(string pCategory, string pGUID, string pstrDirectoryPath, byte pbytMaxSizeMegas)
        {
            if (FileHelper.IsDirectoryOverMaxSize(pstrDirectoryPath, pbytMaxSizeMegas * 100))
            {
                FileHelper.DeleteOldFiles(pstrDirectoryPath, DateTime.Now.AddDays(-2));
            }

            if (pCategory != null)
            {
                if (pCategory.Length == 0)
                {
                    pCategory = "Default"; //Si no hay categoria en el log siempre se guardara en un mismo lugar
                }

                pstrDirectoryPath = Path.Combine(pstrDirectoryPath, pCategory);
            }

            pstrDirectoryPath = Path.Combine(pstrDirectoryPath, DateTime.Now.Year.ToString(), DateTime.Now.Month.ToString());

            var strFileName = pstrDirectoryPath + Path.DirectorySeparatorChar +
                DateTime.Now.ToString("yyyy-MM-dd") +
                (string.IsNullOrEmpty(pGUID) ? string.Empty : " " + pGUID + " ") + ".txt";

            FileHelper.EnsureFolder(strFileName);

            if (File.Exists(strFileName))
            {
                var info = new FileInfo(strFileName);

                if (info.Length / 1024D / 1024D > pbytMaxSizeMegas)
                {
                    string baseName = Path.Combine(
                        Path.GetDirectoryName(strFileName),
                        Path.GetFileNameWithoutExtension(strFileName)
                        );

                    string nextName;
                    ushort i = 0;
                    for (; i < 9999; i++)
                    {
                        nextName = string.Format("{0}_{1}{2}",
                            baseName,
                            i,
                            Path.GetExtension(strFileName));
                        if (!File.Exists(nextName) || new FileInfo(nextName).Length / 1024D / 1024D <= pbytMaxSizeMegas)
                        {
                            strFileName = nextName;
                            break;
                        }
                    }

                    if (i > 9999)
                    {
                        throw new Exception("No es posible almacenar mas archivos de log en " + Path.GetDirectoryName(strFileName));
                    }
                }
            }

            return CreateTextWriter(strFileName);
        }

        public static TextWriter CreateTextWriter(string pFileName, bool pDeleteFileIfExists = false)
        {
            FileHelper.EnsureFolder(pFileName);

            if (File.Exists(pFileName))
            {
                if (pDeleteFileIfExists)
                {
                    FileHelper.Delete(pFileName);
                }
            }

            TextWriter textWriter = File.AppendText(pFileName);
            ((StreamWriter)textWriter).AutoFlush = true;

            return System.IO.TextWriter.Synchronized(textWriter);
        }

        private static void WriteLog(string pCategory, string pMessage, string pstrDirectoryPath, bool pIncludeDateTime, bool pSeparateLine)
        {
            WriteLog(pCategory, pMessage, pstrDirectoryPath, pIncludeDateTime, MaxRollerFileSizeMegas, pSeparateLine);
        }

        private static readonly object WriteLogLock = new object();

        private static void WriteLog(string pCategory, string pMessage, string pstrDirectoryPath, bool pIncludeDateTime, byte pbytMaxSizeMegas, bool pSeparateLine)
        {
            // One writer at a time: parallel callers (MassiveEmail) would collide on the same file.
            lock (WriteLogLock)
            using (TextWriter textWriter = GetLogWriter(pCategory, string.Empty, pstrDirectoryPath, pbytMaxSizeMegas))
            {
                if (pIncludeDateTime)
                {
                    textWriter.WriteLine(new string('-', 100));
                    textWriter.WriteLine(DateTime.Now.ToLongDateString() + " " + DateTime.Now.ToLongTimeString());
                    textWriter.WriteLine(new string('-', 100));
                }

                if (pSeparateLine)
                {
                    textWriter.WriteLine(pMessage);
                    textWriter.WriteLine(new string('-', 100));
                }
                else
                {
                    textWriter.Write(pMessage);

                }
            }
        }

        #endregion

        #region SESSION AND USERS

        public static void ClearSession()
        {
            Session_Ticket = string.Empty;
            Session_UserName = string.Empty;
            Session_UserEmail = string.Empty;
            Session_UserFullName = string.Empty;
            Session_Info = string.Empty;
            Session_EnterpriseName = string.Empty;
            Session_EnterpriseEmail = string.Empty;
            Session_EnterpriseIdentificationType = string.Empty;
            Session_EnterpriseIdentificationNumber = string.Empty;
        }

        #endregion
        #endregion
    }
}

#endif
