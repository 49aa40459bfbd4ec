/*
 * Wraps a FileSystemWatcher that each Manager instance creates once, in its constructor.
 */
using System;
using System.IO;

namespace SELTETEC.Object.Services.Manager {
	public class Manager {
		
		#region Attribute
		
		private   FileSystemWatcher _FileWatcher;
		
		#endregion
		
		#region Constructor

		/// <summary>
		/// Manager Constructor
		/// </summary>
		public   Manager()
		{
			// A new watcher has no path and raises no events until it is configured.
			_FileWatcher = new FileSystemWatcher();
		}

		#endregion

		#region Methods
		public void Start()
		{
		}
		#endregion
	}
}
