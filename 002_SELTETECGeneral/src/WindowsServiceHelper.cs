using System;
using System.ServiceProcess;
using System.Data.Linq;
using System.Runtime.CompilerServices;
using System.IO;
using System.Data.SqlClient;
using System.Data.OleDb;


namespace SELTETEC.General
{
    public static class WindowsServiceHelper
    {
        /// <summary>
        /// Permite ejecutar un servicio de windows, mediante la configuración ServiceMode del File.Config
        /// </summary>
        /// <typeparam name="T">Clase que hereda de SELTETEC.General.BaseWindowsService</typeparam>
        public static void StartServiceAppSetting<T>()
            where T : BaseWindowsService, new()
        {
            // Uses the default key "ServiceMode"; when it is absent, GetAppSetting falls back to
            // "SERVICE".
            StartServiceAppSetting<T>("ServiceMode");
        }

        /// <summary>
        /// Permite ejecutar un servicio de windows, mediante la configuración indicada en el File.Config
        /// </summary>
        /// <typeparam name="T">Clase que hereda de SELTETEC.General.BaseWindowsService</typeparam>
        /// <param name="pServiceModeAppSettingKey">Llave de la configuración del File.Config</param>
        public static void StartServiceAppSetting<T>(string pServiceModeAppSettingKey) where T : BaseWindowsService, new()
        {
            StartService<T>(ReadConfig.GetAppSetting(pServiceModeAppSettingKey, "SERVICE"));
        }

        /// <summary>
        /// Permite ejecutar un servicio de windows en el modo indicado
        /// </summary>
        /// <typeparam name="T">Clase que hereda de SELTETEC.General.BaseWindowsService</typeparam>
        /// <param name="pServiceMode">Modo de ejecución del servicio: SERVICE, default</param>
        public static void StartService<T>(string pServiceMode) where T : BaseWindowsService, new()
        {
            // Only "SERVICE", in any letter case, runs under the service control manager; any
            // other value runs in the console, and a null mode throws here.
            if (pServiceMode.ToUpper() == "SERVICE")
                StartAsService<T>();
            else
                StartAsConsole<T>();
        }

        /// <summary>
        /// Permite ejecutar un servicio de windows en modo consola
        /// </summary>
        /// <typeparam name="T">Clase que hereda de SELTETEC.General.BaseWindowsService</typeparam>
        public static void StartAsConsole<T>()
            where T : BaseWindowsService, new()
        {
            try
            {
                T service = new T();
                Console.WriteLine("Starting Service... (without default timer)");

                // Console mode calls DoStart and Test directly and starts no default timer, so the
                // work runs once through Test.
                service.DoStart();

                service.Test();

                Console.WriteLine("Press any key to stop service...");
                // ReadLine waits for Enter, not any key; DoStop only runs after that.
                Console.ReadLine();

                Console.WriteLine("Stopping Service...");
                service.DoStop();
            }
            catch (Exception ex)
            {
                // The error is logged and the window is held open so the message can be read
                // before the process ends.
                Log.Error(ex);
                Console.WriteLine("Press any key to stop the test...");
                Console.ReadLine();
            }
        }

        /// <summary>
        /// Permite ejecutar un servicio de windows y despleigue de servicio
        /// </summary>
        /// <typeparam name="T">Clase que hereda de SELTETEC.General.BaseWindowsService</typeparam>
        public static void StartAsService<T>()
            where T : ServiceBase, new()
        {
            try
            {
                ServiceBase.Run(new T());
            }
            catch (Exception ex)
            {
                // Errors from Run are logged and not rethrown, so the process exits normally.
                Log.Error(ex);
            }
        }
    }
}
