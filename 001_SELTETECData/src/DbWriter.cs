/*
 * Runs write commands and scalar queries against the connection named at construction, timing each
 * call and recording the command text through the base class's StartExec, RegCmdExec and EndExec
 * helpers. Every Execute overload ends in the list form. That form joins an open
 * ContextSingleTransactionScope for the same connection when GetCurrentTransaction reports one,
 * and otherwise commits its own transaction after the last command. ExecuteScalar opens its own
 * connection instead and casts the single result to the caller's type. Any failure is rethrown as
 * DbGenericException, carrying the provider name and the running command.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Data;
using System.Collections.Specialized;
using SELTETEC.Data;
using System.Diagnostics;
using SELTETEC.General;

namespace SELTETEC.Data
{
    public class DbWriter : DbCommon
    {
        private DbWriter() { }

        public DbWriter(string pConnectionName, params string[] pParams)
            : base(pConnectionName, pParams)
        {
        }

        /// <summary>
        /// Without an argument the scope uses ReadCommitted isolation.
        /// </summary>
        public ContextSingleTransactionScope CreateContextSingleTransactionScope()
        {
            return CreateContextSingleTransactionScope(IsolationLevel.ReadCommitted);
        }

        public ContextSingleTransactionScope CreateContextSingleTransactionScope(IsolationLevel pIsolationLevel)
        {
            return new ContextSingleTransactionScope(ConnectionName, pIsolationLevel, ConnectionStringParams);
        }

        public int Execute(IDbCommand pCommand, NameValueCollection pPartErrorMsg_ClientMsg = null)
        {
            return Execute(new List<IDbCommand> { pCommand }, pPartErrorMsg_ClientMsg);
        }

        /// <summary>
        /// An empty or null array returns 0 here, while the list overload returns -1 for an empty
        /// list.
        /// </summary>
        public int Execute(params IDbCommand[] pdbcCommands)
        {
            if (DataHelper.IsEmpty(pdbcCommands))
            {
                return 0;
            }

            return Execute(new List<IDbCommand>(pdbcCommands));
        }

        public int Execute(List<IDbCommand> pdbcCommands)
        {
            return Execute(pdbcCommands, null);
        }

        public int Execute(List<IDbCommand> pdbcCommands, NameValueCollection pPartErrorMsg_ClientMsg)
        {
            IDbConnection dbCon = null;
            IDbTransaction dbTransaction = null;
            IDbCommand cmdExecute = null;
            StringBuilder sbCommandsExecuted = new StringBuilder();
            Stopwatch stopwatch = new Stopwatch();
            bool blnContextTransaction = false;
            int intResult = 0;

            if (DataHelper.IsEmpty(pdbcCommands))
            {
                return -1;
            }

            StartExec(sbCommandsExecuted, stopwatch);

            try
            {
                // A true result means an enclosing scope owns the connection and transaction, so
                // this method neither commits nor calls Stop and leaves both to that scope.
                blnContextTransaction = ContextSingleTransactionScope.GetCurrentTransaction(ConnectionName, out dbTransaction, out dbCon, ConnectionStringParams);

                for (int intCont = 0; intCont < pdbcCommands.Count; intCont++)
                {
                    RegCmdExec(sbCommandsExecuted, pdbcCommands[intCont]);

                    // Each command is bound to the shared connection and transaction before it
                    // runs, so all commands commit or fail together.
                    cmdExecute = pdbcCommands[intCont];
                    cmdExecute.Connection = dbCon;
                    cmdExecute.Transaction = dbTransaction;
                    // The result is the sum of rows affected over all commands, all run in the
                    // same transaction. A command that reports no row count (-1) adds nothing.
                    intResult += Math.Max(cmdExecute.ExecuteNonQuery(), 0);
                }

                if (!blnContextTransaction)
                {
                    dbTransaction.Commit();
                }

                stopwatch.Stop();
            }
            catch (Exception ex)
            {
                // cmdExecute holds the command that failed, or null if the failure came before the
                // first command was bound.
                throw new DbGenericException(ProviderName, cmdExecute, ex, pPartErrorMsg_ClientMsg);
            }
            finally
            {
                EndExec(sbCommandsExecuted, stopwatch);

                if (!blnContextTransaction)
                {
                    Stop(cmdExecute, ProviderName, pPartErrorMsg_ClientMsg);
                }
            }

            return intResult;
        }

        public T ExecuteScalarSQLText<T>(string pSQLCommand)
        {
            return ExecuteScalar<T>(CreateCommand(pSQLCommand));
        }

        public T ExecuteScalar<T>(IDbCommand pCommand)
        {
            object objResult;
            StringBuilder sbCommandsExecuted = new StringBuilder();
            Stopwatch stopwatch = new Stopwatch();

            if (pCommand == null)
            {
                return default(T);
            }

            StartExec(sbCommandsExecuted, stopwatch);

            try
            {
                RegCmdExec(sbCommandsExecuted, pCommand);

                // Parameters are prepared on the command before a fresh connection is created and
                // opened for it; this path does not join a context transaction.
                AddNotDefinedParametersAsNull(pCommand);
                AdjustParametersCommandQuestionMark(pCommand);
                pCommand.Connection = CreateConnection();
                pCommand.Connection.Open();
                objResult = pCommand.ExecuteScalar();

                // A direct cast: a DBNull or mismatched result throws InvalidCastException, which
                // the catch wraps like any other error.
                return (T)objResult;
            }
            catch (Exception ex)
            {
                throw new DbGenericException(ProviderName, pCommand, ex);
            }
            finally
            {
                EndExec(sbCommandsExecuted, stopwatch);
                Stop(pCommand, ProviderName, null);
            }
        }
    }
}
