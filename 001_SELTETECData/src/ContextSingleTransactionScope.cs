namespace SELTETEC.Data {
	using System;
	using System.Collections.Concurrent;
	using System.Collections.Generic;
	using System.Configuration;
	using System.Data;
	using System.Data.Common;
	using System.Diagnostics;
	using System.Linq;
	using SELTETEC.General;
	using System.Threading;

	/// <summary>
	/// Exposes a transaction sharing object, it creates one connection to a database and one transaction for shared it with all operation in the same connecction and same database
	/// </summary>
	public sealed class ContextSingleTransactionScope : IDisposable {
		/// <summary>
		/// All four maps are keyed by connection name plus managed thread id, so each thread gets
		/// its own shared connection per name. The maps are concurrent, since scopes of several threads
		/// add and remove their keys at the same time.
		/// </summary>
		private static ConcurrentDictionary<string, List<string>> _Callers = new ConcurrentDictionary<string, List<string>>();
		private static ConcurrentDictionary<string, DbProviderFactory> _DbFactories = new ConcurrentDictionary<string, DbProviderFactory>();
		private static ConcurrentDictionary<string, IDbConnection> _Connections = new ConcurrentDictionary<string, IDbConnection>();
		private static ConcurrentDictionary<string, IDbTransaction> _Transactions = new ConcurrentDictionary<string, IDbTransaction>();
		private string _CallerID;
		private string _ConnectionName;
		private Stopwatch _Stopwatch;
		private string[] _ConnectionParams;

		/// <summary>
		/// Initializes a new instance of the <see cref="ContextSingleTransactionScope"/> class.
		/// </summary>
		/// <param name="pConnectionName">Name of the connection.</param>
		/// <param name="pParams">The params.</param>
		public ContextSingleTransactionScope(String pConnectionName, params string[] pParams) : this(pConnectionName, IsolationLevel.ReadCommitted, pParams) { }

		/// <summary>
		/// Initializes a new instance of the <see cref="ContextSingleTransactionScope"/> class.
		/// </summary>
		/// <param name="pConnectionName">Name of the connection.</param>
		/// <param name="pIsolationLevel">The transaction isolation level.</param>
		/// <param name="pParams">The params.</param>
		public ContextSingleTransactionScope(String pConnectionName, IsolationLevel pIsolationLevel, params string[] pParams) {
			IDbConnection dbCnn = null;
			IDbTransaction dbTransaction = null;
			DbProviderFactory dbFactory;
			ConnectionStringSettings cnn;
			// The "|" keeps "A1" on thread 2 and "A" on thread 12 apart ("A1|2" and "A|12").
			string specificKey =
			   pConnectionName + "|" + Thread.CurrentThread.ManagedThreadId;

			_ConnectionParams = pParams;
			cnn = ReadConfig.GetConnectionSetting(pConnectionName);
			_CallerID = Guid.NewGuid().ToString();
			_ConnectionName = pConnectionName;
			_Stopwatch = new Stopwatch();
			_Stopwatch.Start();

			if (!_DbFactories.ContainsKey(specificKey)) {
				dbFactory = DbProviderFactories.GetFactory(cnn.ProviderName);
				_DbFactories.TryAdd(specificKey, dbFactory);
			}
			else {
				dbFactory = _DbFactories[specificKey];
			}

			if (!_Connections.ContainsKey(specificKey)) {
				try {
					dbCnn = dbFactory.CreateConnection();
					// The configured connection string is a format pattern. pParams fill its {0},
					// {1}... placeholders.
					dbCnn.ConnectionString = string.Format(cnn.ConnectionString, pParams);
					dbCnn.Open();
					// The isolation level is taken only by the scope that opens the connection.
					// Nested scopes join with whatever level is already running.
					dbTransaction = dbCnn.BeginTransaction(pIsolationLevel);
				}
				catch (Exception) {
					// If opening or beginning fails, the partial connection is stopped and nothing
					// is registered, so the next scope retries from scratch.
					DbCommon.Stop(pConnectionName, dbTransaction, dbCnn, null);
					throw;
				}
				_Connections.TryAdd(specificKey, dbCnn);
				_Transactions.TryAdd(specificKey, dbTransaction);
			}

			if (!_Callers.ContainsKey(specificKey)) {
				_Callers.TryAdd(specificKey, new List<string>());
			}
			// The first caller in the list is the outermost scope. Later scopes append after it
			// and never own the transaction.
			_Callers[specificKey].Add(_CallerID);
		}
		
		/// <summary>
		/// Gets the shared transaction and conecction for current conenection name
		/// </summary>
		/// <param name="pConnectionName">Name of the connection.</param>
		/// <param name="pTransaction">The transaction.</param>
		/// <param name="pConnection">The connection.</param>
		/// <param name="pParams">The params.</param>
		public static bool GetCurrentTransaction(String pConnectionName, out IDbTransaction pTransaction, out IDbConnection pConnection, params string[] pParams) {
			string specificKey =
			   pConnectionName + "|" + Thread.CurrentThread.ManagedThreadId;


			if (_Connections.ContainsKey(specificKey)) {
				pConnection = _Connections[specificKey];
				pTransaction = _Transactions[specificKey];
				return true;
			}
			else {
				// Without an active scope, a fresh connection and transaction are returned with
				// false, and the caller owns committing and closing them.
				ConnectionStringSettings cnn = ReadConfig.GetConnectionSetting(pConnectionName);
				pConnection = DbProviderFactories.GetFactory(cnn.ProviderName).CreateConnection();
				pConnection.ConnectionString = string.Format(cnn.ConnectionString, pParams);
				pConnection.Open();
				pTransaction = pConnection.BeginTransaction();
				return false;
			}
		}

		/// <summary>
		/// Ends the operations with a commit on the database, <para>
		/// in case of have more than one transaction in the same conneection, closes the last connecction or container connection</para>
		/// </summary>
		public void Complete() {
			string specificKey =
				_ConnectionName + "|" + Thread.CurrentThread.ManagedThreadId;
			// Only the outermost scope commits. Inner Complete calls do nothing, so the work stays
			// pending until the outer scope completes.
			bool isFirstCaller = _Callers[specificKey].First() == _CallerID;

			if (isFirstCaller) {
				DbCommon.Confirm(
					_ConnectionName,
					_Transactions[specificKey],
					_Connections[specificKey], null);

				// Clearing every map after commit lets the outer Dispose skip its rollback,
				// because the key is gone.
				_DbFactories.TryRemove(specificKey, out _);
				_Callers.TryRemove(specificKey, out _);
				_Transactions.TryRemove(specificKey, out _);
				_Connections.TryRemove(specificKey, out _);
			}
		}
		
		/// <summary>
		/// Ends the operations with a rollback on the database, <para>
		/// in case of have more than one transaction in the same conneection, closes the last connecction or container connection</para>
		/// </summary>
		public void Dispose() {
			string specificKey =
				_ConnectionName + "|" + Thread.CurrentThread.ManagedThreadId;

			// The ContainsKey check makes Dispose a no-op after the outer Complete has already
			// committed and cleaned up.
			if (_Callers.ContainsKey(specificKey) &&
				_Callers[specificKey].First() == _CallerID) {

				// Disposing the outer scope without Complete ends the shared transaction through
				// Stop, dropping any work from inner scopes.
				DbCommon.Stop(
					_ConnectionName,
					_Transactions[specificKey],
					_Connections[specificKey], null);

				_DbFactories.TryRemove(specificKey, out _);
				_Callers.TryRemove(specificKey, out _);
				_Transactions.TryRemove(specificKey, out _);
				_Connections.TryRemove(specificKey, out _);
			}
		}
	}
}
