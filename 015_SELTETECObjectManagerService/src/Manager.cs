using System;
using System.IO;

namespace SELTETEC.Object.ManagerService
{
    public class Manager
    {
        /// <summary>
        /// Vigilante de archivos
        /// </summary>
        private FileSystemWatcher _FileWatcher;
        /// <summary>
        /// Constructor default
        /// </summary>
        public Manager() 
        {
            // The watcher has no path or filter set, and raises no events until
            // EnableRaisingEvents is turned on.
            _FileWatcher = new FileSystemWatcher();
        }

        public void Start()
        {
        }
    }
}
