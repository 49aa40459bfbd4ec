/*
 * Runs one or more non-query commands in a single transaction on a new connection built from the
 * named config entry. It returns the total of affected rows or, on SqlClient when asked, the last
 * identity value. The convenience overloads wrap one command in a list and default pblnReturnID to
 * false. Commands run in list order with their Connection and Transaction overwritten, and the
 * commit happens only after all of them, and the identity query, succeed.
 */
using System;
using System.Data;
using System.Data.Common;
using System.Collections.Generic;
using System.Configuration;
using SELTETEC.General.Utilities.DataAccess;

namespace SELTETEC.General.Utilities.DataAccess
{
    public static class DbWriter
    {
        #region Metodos Publicas

        public static ulong Execute(
          string pstrConnectionName,
          DbCommand dbcCommand)
        {
            return Execute(pstrConnectionName, dbcCommand, false);
        }

        public static ulong Execute(
          string pstrConnectionName,
          DbCommand pdbcCommand,
          bool pblnReturnID)
        {
            List<DbCommand> dbcCommands = new List<DbCommand>(1);
            dbcCommands.Add(pdbcCommand);
            return Execute(pstrConnectionName, dbcCommands, pblnReturnID);
        }

        public static ulong Execute(string pstrConnectionName, List<DbCommand> pdbcCommands)
        {
            return Execute(pstrConnectionName, pdbcCommands, false);
        }

        public static ulong Execute(
          string strNombreCadenaConexion,
          List<DbCommand> dbcCommands,
          bool pblnReturnID)
        {
            // An empty list returns 0 without opening a connection.
            if (dbcCommands.Count == 0)
            {
                return 0;
            }
            DbProviderFactory prfFactory = DbProviderFactories.GetFactory(ConfigurationManager.ConnectionStrings[strNombreCadenaConexion].ProviderName);
            DbConnection dbcCxn = prfFactory.CreateConnection();
            dbcCxn.ConnectionString = ConfigurationManager.ConnectionStrings[strNombreCadenaConexion].ConnectionString;
            int intResult = 0;
            DbCommand dbcCurrentCommand = null;
            try
            {
                dbcCxn.Open();
                DbTransaction dbtTran = dbcCxn.BeginTransaction();
                foreach (DbCommand dbcCommand in dbcCommands)
                {
                    dbcCurrentCommand = dbcCommand;
                    dbcCurrentCommand.Connection = dbcCxn;
                    dbcCurrentCommand.Transaction = dbtTran;
                    // The sum of affected rows over all commands (a command reporting -1, no
                    // count, adds nothing); it is replaced by the identity value when
                    // pblnReturnID is set on SqlClient.
                    intResult += Math.Max(dbcCurrentCommand.ExecuteNonQuery(), 0);
                }
                // The identity is read on the same connection and transaction after every command
                // has run, so it is the last identity value generated in that session. Providers
                // other than System.Data.SqlClient ignore the flag and return the row count.
                if (pblnReturnID)
                {
                    if (ConfigurationManager.ConnectionStrings[strNombreCadenaConexion].ProviderName == "System.Data.SqlClient")
                    {
                        // The connection that CreateCommand builds is replaced by the
                        // transaction's own connection.
                        dbcCurrentCommand = DbReader.CreateCommand(strNombreCadenaConexion);
                        dbcCurrentCommand.CommandText = "SELECT @@IDENTITY";
                        dbcCurrentCommand.Connection = dbcCxn;
                        dbcCurrentCommand.Transaction = dbtTran;
                        object objResult = dbcCurrentCommand.ExecuteScalar();

                        // When no identity was generated, the query returns NULL, which is
                        // returned as 0.
                        if (objResult == null || objResult == DBNull.Value)
                            intResult = 0;
                        else
                            intResult = Convert.ToInt32(objResult.ToString());
                    }
                }
                // Reached only when every command succeeded. On an exception Commit is skipped,
                // and the transaction is left uncommitted when the finally block closes the
                // connection.
                dbtTran.Commit();
            }
            catch (DbException dbeExcep)
            {
                // dbcCurrentCommand is the command that failed, or the identity query if that step
                // threw.
                throw new DbGenericException(dbeExcep, dbcCurrentCommand);
            }
            finally
            {
                if (dbcCxn.State == ConnectionState.Open)
                {
                    dbcCxn.Close();
                }
            }
            return (ulong)intResult;
        }


        #endregion
    }
}
