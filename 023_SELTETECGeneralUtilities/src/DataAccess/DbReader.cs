/*
 * Reads data through ADO.NET provider factories: a connection name from the application config
 * picks the provider, and the command, parameter, adapter and connection helpers build their
 * objects from it. The parameter helpers fill commands. GetTable runs a command into a DataTable,
 * optionally paging through three parameters the command must accept. The Get, To and IsEmpty
 * helpers post-process those tables, while ExportXML and ExportCSV stream a DbDataReader row by
 * row into a TextWriter using the command's own connection. Connections are opened per call and
 * closed in finally blocks, and DbException is rethrown as DbGenericException carrying the command
 * that failed.
 */
using System;
using System.Data;
using System.Xml;
using System.Text;
using System.Data.Common;
using System.Configuration;
using System.Collections.Generic;

namespace SELTETEC.General.Utilities.DataAccess
{
    public static class DbReader
    {
        #region Existence

        /// <summary>
        /// Defaults to CommandType.Text, so plain SQL text is expected unless the caller asks for
        /// another command type.
        /// </summary>
        public static DbCommand CreateCommand(string pstrConnectionName)
        {
            return CreateCommand(pstrConnectionName, CommandType.Text);
        }

        /// <summary>
        /// Looks up the named entry in ConnectionStrings, gets the factory for its ProviderName,
        /// and builds a command whose connection is created but not opened. A name missing from the
        /// config throws when its ProviderName is read.
        /// </summary>
        public static DbCommand CreateCommand(
          string pstrConnectionName,
          CommandType pobjCommandType)
        {
            ConnectionStringSettings css = ConfigurationManager.ConnectionStrings[pstrConnectionName];
            DbProviderFactory prfFactory = DbProviderFactories.GetFactory(css.ProviderName);
            DbCommand dbcCommand = prfFactory.CreateCommand();
            dbcCommand.CommandType = pobjCommandType;
            // The connection only receives its string here. ExportXML and ExportCSV open it
            // themselves, and GetTable replaces it if it is still closed.
            dbcCommand.Connection = prfFactory.CreateConnection();
            dbcCommand.Connection.ConnectionString = css.ConnectionString;
            // The timeout is in seconds. Both export methods raise it to unlimited before running.
            dbcCommand.CommandTimeout = 200;
            return dbcCommand;
        }

        /// <summary>
        /// Array.Copy boxes each byte into the object array, and the values are joined unquoted for
        /// an SQL IN list. For example, GenerateIN(1, 2, 3) gives "1,2,3".
        /// </summary>
        public static string GenerateIN(
          params byte[] pbytValores)
        {
            object[] pobjValores = new object[pbytValores.Length];
            Array.Copy(pbytValores, pobjValores, pbytValores.Length);
            return GenerarIN(false, pobjValores);
        }

        /// <summary>
        /// Same as the byte overload, for ushort values.
        /// </summary>
        public static string GenerateIN(
          params ushort[] pshrValores)
        {
            object[] pobjValores = new object[pshrValores.Length];
            Array.Copy(pshrValores, pobjValores, pshrValores.Length);
            return GenerarIN(false, pobjValores);
        }

        /// <summary>
        /// Same as the byte overload, for uint values.
        /// </summary>
        public static string GenerateIN(
          params uint[] pintValores)
        {
            object[] pobjValores = new object[pintValores.Length];
            Array.Copy(pintValores, pobjValores, pintValores.Length);
            return GenerarIN(false, pobjValores);
        }

        /// <summary>
        /// Quotes each string and doubles embedded single quotes, so ("a", "O'Neil") gives
        /// 'a','O''Neil'.
        /// </summary>
        public static string GenerarINCadena(
          params string[] pstrValores)
        {
            return GenerarIN(true, pstrValores);
        }

        /// <summary>
        /// The first value is written without a comma and each later value with a leading one, so n
        /// values give n-1 commas. An empty array gives an empty string rather than an empty list.
        /// </summary>
        private static string GenerarIN(
          bool pblnEsCadena,
          object[] pobjValores)
        {
            if (pobjValores.Length == 0)
            {
                return string.Empty;
            }
            StringBuilder sbTodos = new StringBuilder();
            if (pblnEsCadena)
            {
                sbTodos.AppendFormat("'{0}'", Convert.ToString(pobjValores[0]).Replace("'", "''"));
            }
            else
            {
                sbTodos.Append(pobjValores[0]);
            }
            for (int index = 1; index < pobjValores.Length; ++index)
            {
                if (pblnEsCadena)
                {
                    sbTodos.AppendFormat(",'{0}'", pobjValores[index].ToString().Replace("'", "''"));
                }
                else
                {
                    sbTodos.AppendFormat(",{0}", pobjValores[index].ToString());
                }
            }
            return sbTodos.ToString();
        }

        /// <summary>
        /// A null date gives an input parameter holding DBNull with no DbType set. A value goes
        /// through the object overload, which maps DateTime to DbType.DateTime.
        /// </summary>
        public static DbParameter CreateDateParameter(
          string pstrConnectionName,
          string strNombre,
          DateTime? dtmValor)
        {
            if (!dtmValor.HasValue)
            {
                return CreateParameter(pstrConnectionName, strNombre, (Type)null);
            }
            return CreateParameter(pstrConnectionName, strNombre, dtmValor.Value);
        }

        /// <summary>
        /// Truncates the time to 00:00:00 of the same day, so the parameter works as the inclusive
        /// lower bound of a date range whatever time the caller passed.
        /// </summary>
        public static DbParameter CreateInitialDateParameter(
          string pstrConnectionName,
          string strNombre,
          DateTime? dtmValor)
        {
            if (!dtmValor.HasValue)
            {
                return CreateParameter(pstrConnectionName, strNombre, (Type)null);
            }
            return CreateParameter(pstrConnectionName, strNombre, new DateTime(dtmValor.Value.Year, dtmValor.Value.Month, dtmValor.Value.Day, 0, 0, 0));
        }

        /// <summary>
        /// Moves the time to 23:59:59 of the same day, for the inclusive upper bound matching
        /// CreateInitialDateParameter.
        /// </summary>
        public static DbParameter CreateFinalDateParameter(
          string pstrConnectionName,
          string strNombre,
          DateTime? dtmValor)
        {
            if (!dtmValor.HasValue)
            {
                return CreateParameter(pstrConnectionName, strNombre, (Type)null);
            }
            return CreateParameter(pstrConnectionName, strNombre, new DateTime(dtmValor.Value.Year, dtmValor.Value.Month, dtmValor.Value.Day, 23, 59, 59));
        }

        /// <summary>
        /// Strips any % the caller typed and wraps the rest for a contains-match, so "ab%c" becomes
        /// "%abc%". Blank or whitespace-only text is sent as DBNull. strValor must not be null,
        /// because Trim is called on it first. Other wildcard characters such as _ pass through
        /// unchanged.
        /// </summary>
        public static DbParameter CreateParameterLIKE(
          string pstrConnectionName,
          string strNombre,
          string strValor)
        {
            if (strValor.Trim().Length == 0)
            {
                strValor = null;
            }
            else
            {
                strValor = "%" + strValor.Replace("%", string.Empty) + "%";
            }
            return CreateParameter(pstrConnectionName, strNombre, strValor, ParameterDirection.Input);
        }

        /// <summary>
        /// Prefix-match variant: "ab" becomes "ab%". Blank text is handled the same way as in
        /// CreateParameterLIKE.
        /// </summary>
        public static DbParameter CreateParameterLIKERight(
          string pstrConnectionName,
          string strNombre,
          string strValor)
        {
            if (strValor.Trim().Length == 0)
            {
                strValor = null;
            }
            else
            {
                strValor = strValor.Replace("%", string.Empty) + "%";
            }
            return CreateParameter(pstrConnectionName, strNombre, strValor, ParameterDirection.Input);
        }

        /// <summary>
        /// Declares a typed input parameter whose value is DBNull, for when only the type is known.
        /// </summary>
        public static DbParameter CreateParameter(
          string pstrConnectionName,
          string strNombre,
          Type objTipo)
        {
            return CreateParameter(pstrConnectionName, strNombre, objTipo, ParameterDirection.Input);
        }

        /// <summary>
        /// Every parameter starts here. It is built by the provider's factory and set to DBNull, so
        /// a parameter never given a value is sent as SQL NULL.
        /// </summary>
        private static DbParameter CreateParameter(
          string pstrConnectionName,
          string strNombre,
          ParameterDirection prdDireccion)
        {
            DbProviderFactory prfFactory = DbProviderFactories.GetFactory(ConfigurationManager.ConnectionStrings[pstrConnectionName].ProviderName);
            DbParameter prmParametro = prfFactory.CreateParameter();
            prmParametro.ParameterName = strNombre;
            prmParametro.Direction = prdDireccion;
            prmParametro.Value = DBNull.Value;
            return prmParametro;
        }

        /// <summary>
        /// Maps the CLR type to a DbType. Unsigned types share the signed DbType of their width
        /// (uint to Int32, ulong to Int64), and byte widens to Int16. Types not listed, such as
        /// decimal or Guid, fall to DbType.Object. The value is DBNull on return, and the value
        /// overloads assign it afterwards.
        /// </summary>
        public static DbParameter CreateParameter(
          string pstrConnectionName,
          string strNombre,
          Type objTipo,
          ParameterDirection prdDireccion)
        {
            DbParameter prmParametro = CreateParameter(pstrConnectionName, strNombre, prdDireccion);
            // A null type leaves DbType at the provider's default.
            if (objTipo == null)
            {
                prmParametro.Value = DBNull.Value;
            }
            else if (objTipo == typeof(int) || objTipo == typeof(uint))
            {
                prmParametro.DbType = DbType.Int32;
            }
            else if (objTipo == typeof(long) || objTipo == typeof(ulong))
            {
                prmParametro.DbType = DbType.Int64;
            }
            else if (objTipo == typeof(byte) || objTipo == typeof(short) || objTipo == typeof(ushort))
            {
                prmParametro.DbType = DbType.Int16;
            }
            else if (objTipo == typeof(DateTime) || objTipo == typeof(DateTime?))
            {
                prmParametro.DbType = DbType.DateTime;
            }
            else if (objTipo == typeof(bool) || objTipo == typeof(bool?))
            {
                prmParametro.DbType = DbType.Boolean;
            }
            else if (objTipo == typeof(string) || objTipo == typeof(char) || objTipo == typeof(char?))
            {
                prmParametro.DbType = DbType.String;
            }
            else if (objTipo == typeof(byte[]))
            {
                prmParametro.DbType = DbType.Binary;
            }
            else
            {
                prmParametro.DbType = DbType.Object;
            }
            prmParametro.Value = DBNull.Value;
            return prmParametro;
        }

        /// <summary>
        /// Uses ParameterDirection.Input.
        /// </summary>
        public static DbParameter CreateParameterID(
          string pstrConnectionName,
          string strNombre,
          object pobjID)
        {
            return CreateParameterID(pstrConnectionName, strNombre, pobjID, ParameterDirection.Input);
        }

        /// <summary>
        /// Accepts any object whose ToString parses as a ulong. Null, negative or non-numeric input
        /// such as -1 or "abc" throws ArgumentException. Zero means no ID: it gives a DBNull
        /// parameter typed from the object, so an int 0 becomes an Int32 NULL. Any other ID is
        /// passed as the value.
        /// </summary>
        public static DbParameter CreateParameterID(
          string pstrConnectionName,
          string strNombre,
          object pobjID,
          ParameterDirection pobjDireccion)
        {
            ulong intID;
            if (pobjID == null || !UInt64.TryParse(pobjID.ToString(), out intID))
            {
                throw new ArgumentException("Valor invalido para un parametro de tipo identificador");
            }
            if (intID == 0)
            {
                return CreateParameter(pstrConnectionName, strNombre, pobjID.GetType(), pobjDireccion);
            }
            return CreateParameter(pstrConnectionName, strNombre, pobjID, pobjDireccion);
        }

        public static DbParameter CreateParameter(
          string pstrConnectionName,
          string strNombre,
          object objValor)
        {
            return CreateParameter(pstrConnectionName, strNombre, objValor, ParameterDirection.Input);
        }

        public static DbParameter CreateParameter(
          string pstrConnectionName,
          string strNombre,
          object objValor,
          ParameterDirection prdDireccion)
        {
            return CreateParameter(pstrConnectionName, strNombre, objValor, prdDireccion, -1);
        }

        /// <summary>
        /// A null value becomes an untyped DBNull parameter. Otherwise the DbType comes from the
        /// value's runtime type, and two cases are adjusted. A boxed bool is unboxed. A string or
        /// char value that is empty or only whitespace is sent as DBNull; otherwise Size is set to
        /// its length, so "abc" gives Size 3 and 'x' gives Size 1.
        /// </summary>
        public static DbParameter CreateParameter(
          string pstrConnectionName,
          string strNombre,
          object objValor,
          ParameterDirection prdDireccion,
          int intTamano)
        {
            if (objValor == null)
            {
                return CreateParameter(pstrConnectionName, strNombre, prdDireccion);
            }
            // An XmlDocument is sent as its serialized text, so it takes the string path below and
            // gets DbType.String.
            if (objValor is XmlDocument)
            {
                objValor = ((XmlDocument)objValor).OuterXml;
            }
            DbParameter prmParametro = CreateParameter(pstrConnectionName, strNombre, objValor.GetType(), prdDireccion);
            if (objValor != null)
            {
                // A boxed bool? is a plain boxed bool, so this test matches every bool value.
                if (prmParametro.DbType == DbType.Boolean && objValor is bool?)
                {
                    objValor = (bool)objValor;
                }
                else if (prmParametro.DbType == DbType.String)
                {
                    if (Convert.ToString(objValor).Trim().Length == 0)
                    {
                        objValor = null;
                    }
                    else
                    {
                        prmParametro.Size = objValor.ToString().Length;
                    }
                }
            }
            prmParametro.Value = ((objValor == null) ? (object)DBNull.Value : objValor);
            return prmParametro;
        }

        /// <summary>
        /// Non-paged read. The PaggingInfo passed down is local and is discarded after the call.
        /// </summary>
        public static DataTable GetTable(string pstrConnectionName, DbCommand dbcCommand)
        {
            PaggingInfo inpInfoPaginacion = new PaggingInfo();
            return GetTable(pstrConnectionName, dbcCommand, false, ref inpInfoPaginacion);
        }

        /// <summary>
        /// The command must accept the input parameters pintIndicePagina (1-based page) and
        /// pintNumeroRegistrosPagina, and set the output pintNumeroTotalRegistros. All three are
        /// added to the command on this call, and the paging results are written back into
        /// inpInfoPaginacion.
        /// </summary>
        public static DataTable GetPagedTable(string pstrConnectionName, DbCommand dbcCommand, ref PaggingInfo inpInfoPaginacion)
        {
            return GetTable(pstrConnectionName, dbcCommand, true, ref inpInfoPaginacion);
        }

        private static DataTable GetTable(
              string pstrConnectionName,
              DbCommand dbcCommand,
              bool blnEsPaginado,
              ref PaggingInfo inpInfoPaginacion)
        {
            ConnectionStringSettings css = ConfigurationManager.ConnectionStrings[pstrConnectionName];
            DbProviderFactory prfFactory = DbProviderFactories.GetFactory(css.ProviderName);
            // The adapter comes from the same provider as the command, so Fill runs through
            // matching types.
            DbDataAdapter dbaAdapter = prfFactory.CreateDataAdapter();
            dbaAdapter.SelectCommand = dbcCommand;
            if (blnEsPaginado)
            {
                dbaAdapter.SelectCommand.Parameters.Add(CreateParameter(pstrConnectionName, "pintIndicePagina", inpInfoPaginacion.PageIndex));
                dbaAdapter.SelectCommand.Parameters.Add(CreateParameter(pstrConnectionName, "pintNumeroRegistrosPagina", inpInfoPaginacion.PageRowCount));
                dbaAdapter.SelectCommand.Parameters.Add(CreateParameter(pstrConnectionName, "pintNumeroTotalRegistros", typeof(uint), ParameterDirection.Output));
            }
            DataTable dtbTable = new DataTable();
            try
            {
                // A closed connection is swapped for a fresh one built from the config before
                // opening, so the connection object the caller attached is not used in that case.
                // An already open connection is reused, and the finally block still closes it.
                if (dbaAdapter.SelectCommand.Connection.State == ConnectionState.Closed)
                {
                    dbaAdapter.SelectCommand.Connection = prfFactory.CreateConnection();
                    dbaAdapter.SelectCommand.Connection.ConnectionString = css.ConnectionString;
                    dbaAdapter.SelectCommand.Connection.Open();
                }
                // Output parameters are read only after Fill has consumed the result set, which is
                // why the paging values are computed here and not before.
                dbaAdapter.Fill(dtbTable);
                if (blnEsPaginado)
                {
                    inpInfoPaginacion.TotalRowCount = Convert.ToUInt32(dbaAdapter.SelectCommand.Parameters["pintNumeroTotalRegistros"].Value);
                    long lngResiduo;
                    // Rounds up: 25 rows at 10 per page is 2 remainder 5, so 3 pages, while 20
                    // rows gives exactly 2.
                    inpInfoPaginacion.TotalPageCount = (uint)Math.DivRem((int)inpInfoPaginacion.TotalRowCount, (int)inpInfoPaginacion.PageRowCount, out lngResiduo) + ((lngResiduo > 0) ? 1U : 0U);
                    // PageIndex is 1-based, so only page 1 reports no previous page.
                    inpInfoPaginacion.IsTherePrevious = inpInfoPaginacion.PageIndex != 1;
                    // With 25 rows and 10 per page, page 2 ends at row 20, which is below 25, so
                    // there is a next page. Page 3 ends at 30, so there is not.
                    inpInfoPaginacion.IsThereNext = (inpInfoPaginacion.PageIndex * inpInfoPaginacion.PageRowCount) < inpInfoPaginacion.TotalRowCount;
                    // True only when the page starts past the last row: with 25 rows and 10 per
                    // page, page 4 (from row 31) must go back to the start, page 2 not.
                    inpInfoPaginacion.MustBeAtStartPage = ((long)inpInfoPaginacion.PageIndex - 1) * inpInfoPaginacion.PageRowCount >= inpInfoPaginacion.TotalRowCount;
                }
            }
            catch (DbException dbeExcepcion)
            {
                // The wrapper carries the command, so the failing SQL and parameters travel with
                // the error.
                throw new DbGenericException(dbeExcepcion, dbaAdapter.SelectCommand);
            }
            finally
            {
                // Runs whether Fill succeeded or threw. If the failure came before opening, the
                // state is closed and nothing is done.
                if (dbaAdapter.SelectCommand.Connection.State == ConnectionState.Open)
                {
                    dbaAdapter.SelectCommand.Connection.Close();
                }
            }
            return dtbTable;
        }

        #region After

        /// <summary>
        /// Returns the first column of the first row as a uint, or 0 when the command returns no
        /// rows, as for a COUNT-style query.
        /// </summary>
        public static uint GetNumber(string ppstrConnectionName, DbCommand pdbcCommand)
        {
            DataRow dtrFila = GetRow(ppstrConnectionName, pdbcCommand);
            if (dtrFila == null)
            {
                return 0;
            }
            return Convert.ToUInt32(dtrFila[0]);
        }

        /// <summary>
        /// Returns the first column of the first row as text, or null when there are no rows. A
        /// DBNull cell becomes an empty string through Convert.ToString.
        /// </summary>
        public static string GetString(string ppstrConnectionName, DbCommand pdbcCommand)
        {
            DataRow dtrFila = GetRow(ppstrConnectionName, pdbcCommand);
            if (dtrFila == null)
            {
                return null;
            }
            return Convert.ToString(dtrFila[0]);
        }

        /// <summary>
        /// Obtener la primera fila de <paramref name="pdbcCommand"/>
        /// </summary>
        /// <param name="pdbcCommand">El <see cref="DbCommand"/> no deba ser paginado</param>
        /// <returns>La primera <see cref="DataRow"/></returns>
        public static DataRow GetRow(string ppstrConnectionName, DbCommand pdbcCommand)
        {
            // The whole result is loaded before the first row is taken, and GetFirstRow calls
            // AcceptChanges on that table.
            return GetFirstRow(GetTable(ppstrConnectionName, pdbcCommand));
        }

        #endregion

        #region ExportXML

        /// <summary>
        /// Exportar en XML el resultado de <paramref name="pdbcCommand"/>
        /// </summary>
        /// <param name="pdbcCommand">Comando, no necesita estar abierto</param>
        /// <param name="pstrTablaNombre">Nombre del XMLElement que irá en el Top</param>
        /// <param name="pstrFilaNombre">Nombre del XMLElement que irá en cada registro</param>
        /// <returns>El XML resultado</returns>
        public static string ExportXML(
          string ppstrConnectionName,
          DbCommand pdbcCommand,
          string pstrTablaNombre,
          string pstrFilaNombre)
        {
            string pstrResultado;
            // Delegates and discards the row count.
            ExportXML(ppstrConnectionName, pdbcCommand, pstrTablaNombre, pstrFilaNombre, out pstrResultado);
            return pstrResultado;
        }

        /// <summary>
        /// Exportar en XML el resultado de <paramref name="pdbcCommand"/>
        /// </summary>
        /// <param name="pdbcCommand">Comando, no necesita estar abierto</param>
        /// <param name="pstrTablaNombre">Nombre del XMLElement que irá en el Top</param>
        /// <param name="pstrFilaNombre">Nombre del XMLElement que irá en cada registro</param>
        /// <param name="pstrResultado">El XML resultado</param>
        public static void ExportXML(
          string ppstrConnectionName,
          DbCommand pdbcCommand,
          string pstrTablaNombre,
          string pstrFilaNombre,
          out string pstrResultado)
        {
            ulong intConteoRegistros;
            ExportXML(ppstrConnectionName, pdbcCommand, pstrTablaNombre, pstrFilaNombre, out pstrResultado, out intConteoRegistros);
        }

        /// <summary>
        /// Exportar en XML el resultado de <paramref name="pdbcCommand"/>
        /// </summary>
        /// <param name="pdbcCommand">Comando, no necesita estar abierto</param>
        /// <param name="pstrTablaNombre">Nombre del XMLElement que irá en el Top</param>
        /// <param name="pstrFilaNombre">Nombre del XMLElement que irá en cada registro</param>
        /// <param name="pstrResultado">El XML resultado</param>
        /// <param name="pintConteoRegistros">El número de registros enviados a exportar</param>
        public static void ExportXML(
          string ppstrConnectionName,
          DbCommand pdbcCommand,
          string pstrTablaNombre,
          string pstrFilaNombre,
          out string pstrResultado,
          out ulong pintConteoRegistros)
        {
            StringBuilder sbXML = new StringBuilder();
            // Writes into an in-memory StringBuilder with no intermediate flushing, and columns
            // become attributes because false is passed for element mode. The inner method closes
            // the StringWriter, but the builder stays readable afterwards. A command with no rows
            // gives an empty string, not an empty root element.
            ExportXML(ppstrConnectionName, pdbcCommand, pstrTablaNombre, pstrFilaNombre, new System.IO.StringWriter(sbXML), 0, false, out pintConteoRegistros);
            pstrResultado = sbXML.ToString();
        }

        /// <summary>
        /// Exportar en XML el resultado de <paramref name="pdbcCommand"/>
        /// </summary>
        /// <param name="pdbcCommand">Comando, no necesita estar abierto</param>
        /// <param name="pstrTablaNombre">Nombre del XMLElement que irá en el Top</param>
        /// <param name="pstrFilaNombre">Nombre del XMLElement que irá en cada registro</param>
        /// <param name="pstrRutaArchivo">Ruta completa del archivo donde será generado el resultado, el cual no debe existir</param>
        /// <param name="pshrFlushCadaXLinea">Número de verificaciones para realizar limpieza de memoria</param>
        /// <param name="pintConteoRegistros">El número de registros enviados a exportar</param>
        public static void ExportXML(
          string ppstrConnectionName,
          DbCommand pdbcCommand,
          string pstrTablaNombre,
          string pstrFilaNombre,
          string pstrRutaArchivo,
          ushort pshrFlushCadaXLinea,
          out ulong pintConteoRegistros)
        {
            try
            {
                // File.CreateText creates or overwrites the file. The writer is closed by the
                // inner method's finally block.
                ExportXML(ppstrConnectionName, pdbcCommand, pstrTablaNombre, pstrFilaNombre, System.IO.File.CreateText(pstrRutaArchivo), pshrFlushCadaXLinea, false, out pintConteoRegistros);
            }
            catch (Exception excExcepcion)
            {
                // Any failure, whether from the database or from file IO, removes the partly
                // written file before surfacing as a GenericException with code FILE_ERROR.
                if (System.IO.File.Exists(pstrRutaArchivo))
                {
                    System.IO.File.Delete(pstrRutaArchivo);
                }
                throw new GenericException("FILE_ERROR", string.Format("No pudo generarse el archivo en {0}", pstrRutaArchivo, excExcepcion));
            }
        }

        /// <summary>
        /// Exportar en XML el resultado de <paramref name="pdbcCommand"/>
        /// </summary>
        /// <param name="pdbcCommand">Comando, no necesita estar abierto</param>
        /// <param name="pstrTablaNombre">Nombre del XMLElement que irá en el Top</param>
        /// <param name="pstrFilaNombre">Nombre del XMLElement que irá en cada registro</param>
        /// <param name="pobjTextWriter">System.IO.TextWriter que escribirá la lectura del comando</param>
        /// <param name="pshrFlushCadaXLinea">Número de verificaciones para realizar limpieza de memoria</param>
        /// <param name="pblnUseXmlElementsData">True para escribir los datos en elementos XML separados</param>
        /// <param name="pintConteoRegistros">El número de registros enviados a exportar</param>
        private static void ExportXML(
          string ppstrConnectionName,
          DbCommand pdbcCommand,
          string pstrTablaNombre,
          string pstrFilaNombre,
          System.IO.TextWriter pobjTextWriter,
          ushort pshrFlushCadaXLinea,
          bool pblnUseXmlElementsData,
          out ulong pintConteoRegistros)
        {
            // Streams the reader into XML: a root named pstrTablaNombre, one pstrFilaNombre
            // element per row, and each non-null column written as an attribute, or a child
            // element in element mode, named after the column. For example, ID=1 with Name NULL
            // gives <Fila ID="1" />, because null columns are omitted entirely.
            // pintConteoRegistros counts the rows written.
            DbDataReader dbrResult = null;
            // A timeout of 0 removes the limit, so long report queries are not cut off at the 200
            // seconds that CreateCommand sets.
            pdbcCommand.CommandTimeout = 0; //--> por problemas de reporte
            ushort shrParaFlush = 0;
            XmlTextWriter xtwXML = new XmlTextWriter(pobjTextWriter);
            pintConteoRegistros = 0;
            try
            {
                // Opens the connection already attached to the command, so it must have a
                // connection string, such as the one CreateCommand sets.
                pdbcCommand.Connection.Open();
                // CloseConnection makes closing the reader also close the connection.
                dbrResult = pdbcCommand.ExecuteReader(CommandBehavior.CloseConnection);
                // When there are no rows nothing is written, not even the root element.
                if (dbrResult.HasRows)
                {
                    xtwXML.WriteStartElement(pstrTablaNombre);
                    while (dbrResult.Read())
                    {
                        xtwXML.WriteStartElement(pstrFilaNombre);
                        for (int intIndiceCampo = 0; intIndiceCampo < dbrResult.FieldCount; ++intIndiceCampo)
                        {
                            if (!dbrResult.IsDBNull(intIndiceCampo))
                            {
                                if (pblnUseXmlElementsData)
                                {
                                    xtwXML.WriteElementString(dbrResult.GetName(intIndiceCampo), Convert.ToString(dbrResult[intIndiceCampo]));
                                }
                                else
                                {
                                    xtwXML.WriteAttributeString(dbrResult.GetName(intIndiceCampo), Convert.ToString(dbrResult[intIndiceCampo]));
                                }
                            }
                        }
                        xtwXML.WriteEndElement();
                        shrParaFlush++;
                        // With a limit of 500, the writer flushes after rows 500, 1000 and so on,
                        // resetting the counter each time. A limit of 0 disables intermediate
                        // flushes and leaves buffering to the writer until Close.
                        if (pshrFlushCadaXLinea > 0 && shrParaFlush == pshrFlushCadaXLinea)
                        {
                            shrParaFlush = 0;
                            xtwXML.Flush();
                        }
                        pintConteoRegistros++;
                    }
                    xtwXML.WriteEndElement();
                }
            }
            catch (DbException dbeExcepcion)
            {
                throw new DbGenericException(dbeExcepcion, pdbcCommand);
            }
            finally
            {
                // The reader is closed first, which also closes the connection through
                // CloseConnection. The connection check below covers the case where the reader was
                // never created. Last, the XmlTextWriter is closed, which also closes the
                // TextWriter it wraps and finishes the output.
                if (dbrResult != null)
                {
                    dbrResult.Close();
                }
                if (pdbcCommand.Connection.State == ConnectionState.Open)
                {
                    pdbcCommand.Connection.Close();
                }
                if (xtwXML != null)
                {
                    xtwXML.Close();
                }
            }
        }

        #endregion

        #region ExportCSV

        public static void ExportCSV(
          string ppstrConnectionName,
          DbCommand pdbcCommand,
          char pchrSeparador,
          out string pstrResultado,
          out ulong pintConteoRegistros)
        {
            StringBuilder sbCSV = new StringBuilder();
            // String export without intermediate flushing. The builder is read after the inner
            // method has closed the StringWriter.
            ExportCSV(ppstrConnectionName, pdbcCommand, new System.IO.StringWriter(sbCSV), 0, pchrSeparador, out pintConteoRegistros);
            pstrResultado = sbCSV.ToString();
        }

        /// <summary>
        /// File export that deletes any existing file first and deletes the partial file on
        /// failure. Unlike the XML file export, it rethrows the original exception unchanged.
        /// </summary>
        public static void ExportCSV(
          string ppstrConnectionName,
          DbCommand pdbcCommand,
          string pstrRutaArchivo,
          ushort pshrFlushCadaXLinea,
          char pchrSeparador,
          out ulong pintConteoRegistros)
        {
            if (System.IO.File.Exists(pstrRutaArchivo))
            {
                System.IO.File.Delete(pstrRutaArchivo);
            }
            try
            {
                ExportCSV(ppstrConnectionName, pdbcCommand, System.IO.File.CreateText(pstrRutaArchivo), pshrFlushCadaXLinea, pchrSeparador, out pintConteoRegistros);
            }
            catch (Exception)
            {
                if (System.IO.File.Exists(pstrRutaArchivo))
                {
                    System.IO.File.Delete(pstrRutaArchivo);
                }
                throw;
            }
        }

        /// <summary>
        /// Writes a header line of column names taken from the reader's schema table, then one line
        /// per row. A null column leaves its field empty, so with separator ';' a row of 1, NULL
        /// and "a;b" becomes 1;;"a;b"; . Nothing is written when there are no rows, not even the
        /// header. Timeout, flushing and cleanup follow the XML export.
        /// </summary>
        private static void ExportCSV(
          string ppstrConnectionName,
          DbCommand pdbcCommand,
          System.IO.TextWriter pobjTextWriter,
          ushort pshrFlushCadaXLinea,
          char pchrSeparador,
          out ulong pintConteoRegistros)
        {
            DbDataReader dbrResult = null;
            pdbcCommand.CommandTimeout = 0; //--> por problemas de reporte
            ushort shrParaFlush = 0;
            pintConteoRegistros = 0;
            try
            {
                pdbcCommand.Connection.Open();
                dbrResult = pdbcCommand.ExecuteReader(CommandBehavior.CloseConnection);
                if (dbrResult.HasRows)
                {
                    //esquema
                    foreach (DataRow dtrEncabezado in dbrResult.GetSchemaTable().Rows)
                    {
                        // Every column name and every row value is followed by the separator, so
                        // each line ends with a trailing separator. A value holding the separator,
                        // a quote or a line break is quoted, its quotes doubled.
                        string strTexto = string.Format("{0}{1}", dtrEncabezado["ColumnName"].ToString(), pchrSeparador);
                        pobjTextWriter.Write(strTexto);
                    }
                    // The header line is written only after every schema column, so its order
                    // matches the field order of the data lines.
                    pobjTextWriter.Write(pobjTextWriter.NewLine);
                    //datos
                    while (dbrResult.Read())
                    {
                        for (int intIndiceCampo = 0; intIndiceCampo < dbrResult.FieldCount; ++intIndiceCampo)
                        {
                            if (!dbrResult.IsDBNull(intIndiceCampo))
                            {
                                string strValor = Convert.ToString(dbrResult[intIndiceCampo]);
                                if (strValor.IndexOfAny(new char[] { pchrSeparador, '"', '\r', '\n' }) >= 0)
                                    strValor = "\"" + strValor.Replace("\"", "\"\"") + "\"";
                                pobjTextWriter.Write(strValor);
                            }
                            pobjTextWriter.Write(pchrSeparador);
                        }
                        pobjTextWriter.Write(pobjTextWriter.NewLine);
                        shrParaFlush++;
                        // Same flush rule as the XML export: every pshrFlushCadaXLinea rows, and
                        // never when it is 0.
                        if (pshrFlushCadaXLinea > 0 && shrParaFlush == pshrFlushCadaXLinea)
                        {
                            shrParaFlush = 0;
                            pobjTextWriter.Flush();
                        }
                        pintConteoRegistros++;
                    }
                }
            }
            catch (DbException dbeExcepcion)
            {
                throw new DbGenericException(dbeExcepcion, pdbcCommand);
            }
            finally
            {
                if (dbrResult != null)
                {
                    dbrResult.Close();
                }
                if (pdbcCommand.Connection.State == ConnectionState.Open)
                {
                    pdbcCommand.Connection.Close();
                }
                // Closing the writer closes the file created by CreateText, or completes the
                // string in the StringWriter case.
                if (pobjTextWriter != null)
                {
                    pobjTextWriter.Close();
                }
            }
        }

        #endregion

        /// <summary>
        /// Joins one column over all rows with the separator, so rows A, B and C with ", " give "A,
        /// B, C". DBNull cells become empty strings and keep their place. A null or empty table
        /// returns null.
        /// </summary>
        public static string GetColumnVectorConcat(DataTable pdtbTable, string pstrColumnName, string pstrSeparador)
        {
            if (IsEmpty(pdtbTable))
            {
                return null;
            }

            StringBuilder sbCadena = new StringBuilder(pdtbTable.Rows[0][pstrColumnName].ToString());
            for (int i = 1; i < pdtbTable.Rows.Count; i++)
            {
                sbCadena.AppendFormat("{0}{1}", pstrSeparador, pdtbTable.Rows[i][pstrColumnName].ToString());
            }
            return sbCadena.ToString();
        }

        #region Paginacion

        /// <summary>
        /// Cuts one page out of a table that is already loaded. The page index is 1-based and 0 is
        /// treated as 1. A null or empty table returns null with both totals at 0.
        /// </summary>
        public static DataTable GetInterval(
          DataTable pdtbTable,
          uint intIndicePaginaActual,
          uint intTamanoPagina,
          out uint pintTotalPaginas,
          out uint pintTotalRegistros)
        {
            pintTotalPaginas = 0u;
            pintTotalRegistros = 0u;
            if (IsEmpty(pdtbTable))
            {
                return null;
            }
            else if (intIndicePaginaActual == 0)
            {
                intIndicePaginaActual = 1;
            }

            uint intIndiceRegistroIni;
            uint intIndiceRegistroFin;

            // For page 3 with size 10, rows 20 to 29 are selected. With 25 rows the end is clipped
            // to 24, giving 5 rows, and the page total is ceil(25/10) = 3.
            intIndiceRegistroIni = (intIndicePaginaActual - 1) * intTamanoPagina;
            intIndiceRegistroFin = intIndiceRegistroIni + intTamanoPagina - 1;
            pintTotalRegistros = (uint)pdtbTable.Rows.Count;

            // A start well past the end returns null, as for page 5 of size 10 on 25 rows, which
            // starts at 40. pintTotalRegistros is already set here, but pintTotalPaginas stays 0.
            // The > 0 test keeps intIndiceRegistroIni - 1 from wrapping around as a uint on page
            // 1.
            if (intIndiceRegistroIni > 0 && pdtbTable.Rows.Count < intIndiceRegistroIni - 1)
            {
                return null;
            }
            else if (pdtbTable.Rows.Count < intIndiceRegistroFin + 1)
            {
                intIndiceRegistroFin = (uint)(pdtbTable.Rows.Count - 1);
            }

            // Clone copies only the schema. ImportRow then copies each row's values and state into
            // the new table, leaving the source untouched.
            DataTable dtbInterval = pdtbTable.Clone();
            for (; intIndiceRegistroIni <= intIndiceRegistroFin; ++intIndiceRegistroIni)
            {
                dtbInterval.ImportRow(pdtbTable.Rows[(int)intIndiceRegistroIni]);
            }

            pintTotalPaginas = (uint)Math.Ceiling((double)pdtbTable.Rows.Count / intTamanoPagina);

            return dtbInterval;
        }

        #endregion

        #region To

        /// <summary>
        /// Transforma un <see cref="DataRow"/> a un <see cref="DataSet"/>. La informacion es tomando de <see cref="DataTable"/>
        /// </summary>
        /// <param name="pdtrFila">El <see cref="DataRow"/></param>
        /// <returns>El <see cref="DataSet"/> resultado</returns>
        public static DataSet ToDataSet(DataRow pdtrFila)
        {
            // A row that belongs to a table converts that whole table, so the result holds all its
            // rows, not just this one.
            if (pdtrFila == null)
            {
                return null;
            }
            else if (pdtrFila.Table != null)
            {
                return ToDataSet(pdtrFila.Table);
            }

            DataTable dtbInterval = new DataTable();
            dtbInterval.Rows.Add(pdtrFila);
            return ToDataSet(dtbInterval);
        }

        /// <summary>
        /// Transforma un <see cref="DataTable"/> a un <see cref="DataSet"/>. El <see cref="DataTable"/> es preservado
        /// </summary>
        /// <param name="pdtbTable">El <see cref="DataTable"/></param>
        /// <returns>El <see cref="DataSet"/> resultado</returns>
        public static DataSet ToDataSet(DataTable pdtbTable)
        {
            if (IsEmpty(pdtbTable))
            {
                return null;
            }
            else if (pdtbTable.DataSet != null)
            {
                return pdtbTable.DataSet;
            }

            DataSet dtsSet = new DataSet();
            pdtbTable.AcceptChanges();
            dtsSet.Tables.Add(pdtbTable);
            return dtsSet;
        }

        #endregion

        #region Get

        /// <summary>
        /// Obtener el primer elemento <see cref="DataSet"/>
        /// </summary>
        /// <param name="pdtsSet">El <see cref="DataSet"/></param>
        /// <returns>El primer <see cref="DataTable"/></returns>
        public static DataTable GetFirstTable(DataSet pdtsSet)
        {
            if (IsEmpty(pdtsSet))
            {
                return null;
            }
            // AcceptChanges commits pending changes on the caller's table, so afterwards every
            // remaining row reports RowState Unchanged.
            pdtsSet.Tables[0].AcceptChanges();
            return pdtsSet.Tables[0];
        }

        /// <summary>
        /// Obtener el primer elemento <see cref="DataSet"/>
        /// </summary>
        /// <param name="pdtsSet">El <see cref="DataSet"/></param>
        /// <returns>El primer <see cref="DataRow"/></returns>
        public static DataRow GetFirstRow(DataSet pdtsSet)
        {
            return GetFirstRow(GetFirstTable(pdtsSet));
        }

        /// <summary>
        /// Obtener el primer elemento <see cref="DataTable"/>
        /// </summary>
        /// <param name="pdtbTable">El <see cref="DataTable"/></param>
        /// <returns>El primer <see cref="DataRow"/></returns>
        public static DataRow GetFirstRow(DataTable pdtbTable)
        {
            if (IsEmpty(pdtbTable))
            {
                return null;
            }
            // Same side effect as GetFirstTable: the caller's table has its changes accepted
            // before the row is returned.
            pdtbTable.AcceptChanges();
            return pdtbTable.Rows[0];
        }

        #endregion

        public static bool IsEmpty(DataSet pdtsSet)
        {
            // Only the first table decides. Rows in later tables are not checked.
            return pdtsSet == null || pdtsSet.Tables.Count == 0 || IsEmpty(pdtsSet.Tables[0]);
        }

        public static bool IsEmpty(DataTable pdtbTable)
        {
            return pdtbTable == null || pdtbTable.Rows.Count == 0;
        }

        /// <summary>
        /// Obtener un vector con todos los elementos de la columna
        /// </summary>
        /// <param name="pdtbTable">Fuente de datos</param>
        /// <param name="pstrColumnName">Columna</param>
        public static List<string> GetColumnVector(DataTable pdtbTable, string pstrColumnName)
        {
            if (IsEmpty(pdtbTable))
            {
                return null;
            }
            // Null cells are skipped, so the list can be shorter than the row count and its
            // positions need not match row indexes.
            List<string> lstLista = new List<string>(pdtbTable.Rows.Count);
            foreach (DataRow dtrFila in pdtbTable.Rows)
            {
                if (!dtrFila.IsNull(pstrColumnName))
                {
                    lstLista.Add(Convert.ToString(dtrFila[pstrColumnName]));
                }
            }
            return lstLista;
        }
        #endregion
    }
}
