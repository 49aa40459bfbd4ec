using System;
using System.Configuration;
using System.Data.Common;
using System.Collections.Generic;
using System.Data;
using SELTETEC.General.Util.General;

namespace SELTETEC.General.Core.DataAccess.Db
{
    /// <summary>
    /// Clase encargada de efectuar escrituras en la base de datos
    /// </summary>
    public static class DbWriter
    {

        /// <summary>
        /// Efectúa una operación sobre la base de datos
        /// </summary>
        /// <param name="pstrConnectionName">Nombre de la conexión a utilizar</param>
        /// <param name="dbcCommand">Comando a ejecutar</param>
        public static ulong Execute(string pstrConnectionName, DbCommand dbcCommand)
        {
            // Runs the command without reading back a generated identity.
            return Execute(pstrConnectionName, dbcCommand, false);
        }

        /// <summary>
        /// Ejecuta un comando
        /// </summary>
        /// <param name="pstrConnectionName">Nombre de la conexión a utilizar</param>
        /// <param name="pdbcCommand">Comando a ejecutar</param>
        /// <param name="pblnReturnID">True si desea que se devuelva el ID generado, false en cualquier otro caso</param>
        public static ulong Execute(string pstrConnectionName, DbCommand pdbcCommand, bool pblnReturnID)
        {
            // A single command goes through the list overload so it gets the same transaction and
            // error handling.
            List<DbCommand> _dbcCommands = new List<DbCommand>(1);
            _dbcCommands.Add(pdbcCommand);
            return Execute(pstrConnectionName, _dbcCommands, pblnReturnID);
        }

        /// <summary>
        /// Ejecuta un comando
        /// </summary>
        /// <param name="pstrConnectionName">Nombre de la conexión a utilizar</param>
        /// <param name="pdbcCommands">Comandos a ejecutar</param>       
        public static ulong Execute(string pstrConnectionName, List<DbCommand> pdbcCommands)
        {
            return Execute(pstrConnectionName, pdbcCommands, false);
        }

        /// <summary>
        /// Ejecuta un comando
        /// </summary>
        /// <param name="pstrConnectionName">Nombre de la conexión a utilizar</param>
        /// <param name="dbcCommands">Comandos a ejecutar</param>
        /// <param name="pblnReturnID">True si desea que se devuelva el ID generado, false en cualquier otro caso</param>
        public static ulong Execute(string pstrConnectionName, List<DbCommand> dbcCommands, bool pblnReturnID)
        {
            // An empty list returns 0 without reading configuration or opening a connection.
            if (dbcCommands.Count == 0) return 0;

            // Provider and connection string both come from the named configuration entry, so one
            // call can target any configured provider.
            var _dbpProviderFactory = DbProviderFactories.GetFactory(ConfigurationManager.ConnectionStrings[pstrConnectionName].ProviderName);
            var _dbcConnection = _dbpProviderFactory.CreateConnection();
            _dbcConnection.ConnectionString = ConfigurationManager.ConnectionStrings[pstrConnectionName].ConnectionString;
            object _objResult = null;
            int _intRetorno = 0;
            DbCommand _dbcCurrentCommand = null;

            try
            {

                _dbcConnection.Open();
                var _dbtTransaction = _dbcConnection.BeginTransaction();

                //se ejecuta cada comando
                foreach (var _dbcCommand in dbcCommands)
                {
                    // Tracks the command in progress so a failure reports that exact command
                    // rather than the whole batch.
                    _dbcCurrentCommand = _dbcCommand;
                    _dbcCurrentCommand.Connection = _dbcConnection;
                    _dbcCurrentCommand.Transaction = _dbtTransaction;
                    DbReader.AddNotDefinedParameters(pstrConnectionName, ref _dbcCurrentCommand);
                    // The result is the total rows affected across all commands, unless it is
                    // replaced by an identity below. A command that reports no row count (-1)
                    // adds nothing.
                    _intRetorno += Math.Max(_dbcCurrentCommand.ExecuteNonQuery(), 0);
                }

                // Identity lookup only happens for the SqlClient provider; with any other provider
                // the affected-row total is returned even when an ID is requested.
                if (pblnReturnID)
                {
                    if (ConfigurationManager.ConnectionStrings[pstrConnectionName].ProviderName == "System.Data.SqlClient") //sqlserver
                    {
                        _dbcCurrentCommand = DbReader.CreateCommand(pstrConnectionName);
                        // Runs inside the same transaction before the commit, so it sees the last
                        // identity generated on this connection, including one produced by a
                        // trigger.
                        _dbcCurrentCommand.CommandText = "SELECT @@IDENTITY";
                        _dbcCurrentCommand.Connection = _dbcConnection;
                        _dbcCurrentCommand.Transaction = _dbtTransaction;
                        DbReader.AddNotDefinedParameters(pstrConnectionName, ref _dbcCurrentCommand);
                        _objResult = _dbcCurrentCommand.ExecuteScalar();

                        if (_objResult != null && _objResult != DBNull.Value)
                        {
                            // The identity replaces the row count; values beyond Int32 range make
                            // the conversion throw, and the error is reported against this lookup
                            // command.
                            _intRetorno = Convert.ToInt32(_objResult.ToString());
                        }
                        else
                        {
                            _intRetorno = 0;
                        }
                    }
                }

                // Commits only after every command and the identity lookup succeed; on any failure
                // the transaction is never committed.
                _dbtTransaction.Commit();


            }
            catch (Exception ex)
            {
                // Every failure, including configuration or connection errors, is rethrown as
                // DbGenericException; the command is null if the failure happened before the first
                // one started.
                throw new DbGenericException(ex, _dbcCurrentCommand);
            }
            finally
            {
                // Closing here also discards any uncommitted transaction on the connection.
                if (_dbcConnection.State == ConnectionState.Open)
                {
                    _dbcConnection.Close();
                }
            }

            return (ulong)_intRetorno;
        }
    }
}
