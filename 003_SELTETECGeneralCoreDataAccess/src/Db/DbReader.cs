using System.Data.SqlClient;
using System.Data;
using System.Data.Common;
using System.Configuration;
using System.Text.RegularExpressions;
using SELTETEC.General.Util.General;
using System;
using System.Collections.Generic;
using System.Xml;
using System.Text;

namespace SELTETEC.General.Core.DataAccess.Db
{
    using PaggingInfo = SELTETEC.General.Util.General.PaggingInfo;

    /// <summary>
    /// Esta clase agrupa un conjunto de métodos utilitarios para la generación de <see cref="DbCommand"/> y para la recuperación de <see cref="DataSet"/> y <see cref="DataRow"/>.
    /// </summary>
    public static class DbReader
    {
        /// <summary>
        /// Crea un <see cref="DbCommand"/> a partir de los datos del web.conf de la aplicación que esta ejecutándose.
        /// </summary>
        /// <param name="pstrConnectionName">Nombre de la cadena de conexión con la que se creará el <see cref="DbCommand"/</param>
        /// <returns>La instancia de <see cref="DbCommand"/>.</returns>
        public static DbCommand CreateCommand(string pstrConnectionName)
        {
            return CreateCommand(pstrConnectionName, CommandType.Text);
        }

        /// <summary>
        /// Crea un <see cref="DbCommand"/> a partir de los datos del web.conf de la aplicación que esta ejecutándose.
        /// </summary>
        /// <param name="pstrConnectionName">Nombre de la cadena de conexión con la que se creará el <see cref="DbCommand"/</param>
        /// <param name="pobjCommandType">Blablabla</param>
        /// <returns></returns>
        public static DbCommand CreateCommand(string pstrConnectionName, CommandType pobjCommandType)
        {
            DbProviderFactory objFactory;
            DbCommand objCommand;
            ConnectionStringSettings objConnection = ConfigReader.GetConnectionSettings(pstrConnectionName);

            // The provider comes from the connection setting's ProviderName, so the same code
            // creates SQL Server or other provider commands. An empty or unknown provider makes
            // GetFactory throw.
            objFactory = DbProviderFactories.GetFactory(objConnection.ProviderName);
            objCommand = objFactory.CreateCommand();
            objCommand.CommandType = pobjCommandType;
            // A new, unopened connection is created for each command. The reading methods open it
            // and close it again.
            objCommand.Connection = objFactory.CreateConnection();
            objCommand.Connection.ConnectionString = objConnection.ConnectionString;
            return objCommand;
        }

        /// <summary>
        /// Añade un parámetro de tipo <see cref="DateTime"/> a un <see cref="DbCommand"/>.
        /// </summary>
        /// <param name="pdbcCommand">Bla bla.</param>
        /// <param name="pstrName">Bla bla.</param>
        /// <param name="dtmValor">Bla bla.</param>
        public static void AddDateParameter(DbCommand pdbcCommand, string pstrName, DateTime? dtmValor)
        {
            // A null date is added as an untyped DBNull parameter, with no DateTime DbType.
            if (dtmValor == null)
                AddParameter(ref pdbcCommand, pstrName, (Type)null);
            else
                AddParameter(ref pdbcCommand, pstrName, dtmValor.Value);
        }

        /// <summary>
        /// Añade un parámetro de tipo <see cref="DateTime"/> a un <see cref="DbCommand"/> del tipo inferior de fechas de un rango.
        /// </summary>
        /// <param name="pdbcCommand">Bla bla.</param>
        /// <param name="pstrName">Bla bla.</param>
        /// <param name="dtmValor">Bla bla.</param>
        public static void AddInitialDateParameter(DbCommand pdbcCommand, string pstrName, DateTime? dtmValor)
        {
            if (dtmValor == null)
                AddParameter(ref pdbcCommand, pstrName, (Type)null);
            else
                AddParameter(ref pdbcCommand, pstrName, new DateTime(dtmValor.Value.Year, dtmValor.Value.Month, dtmValor.Value.Day, 0, 0, 0));
        }

        /// <summary>
        /// Añade un parámetro de tipo <see cref="DateTime"/> a un <see cref="DbCommand"/> del tipo superior de fechas de un rango.
        /// </summary>
        /// <param name="pdbcCommand">Bla bla.</param>
        /// <param name="pstrName">Bla bla.</param>
        /// <param name="dtmValor">Bla bla.</param>
        public static void AddFinalDateParameter(DbCommand pdbcCommand, string pstrName, DateTime? dtmValor)
        {
            if (dtmValor == null)
                AddParameter(ref pdbcCommand, pstrName, (Type)null);
            else
                AddParameter(ref pdbcCommand, pstrName, new DateTime(dtmValor.Value.Year, dtmValor.Value.Month, dtmValor.Value.Day, 23, 59, 59));
        }

        /// <summary>
        /// Añade un parámetro nulo a <see cref="DbCommand"/>.
        /// </summary>
        /// <param name="pdbcCommand">Instancia de <see cref="DbCommand"/> a la que será añadida el parámetro nulo.</param>
        /// <param name="pstrName">Nombre del parámetro nulo a añadir.</param>
        public static void AddNullParameter(ref DbCommand pdbcCommand, string pstrName)
        {
            AddParameter(ref pdbcCommand, pstrName, (Type)null);
        }

        /// <summary>
        /// Añade un parámetro nulo a <see cref="DbCommand"/>.
        /// </summary>
        /// <param name="pdbcCommand">Instancia de <see cref="DbCommand"/> a la que será añadida el parámetro nulo.</param>
        /// <param name="pstrName">Nombre del parámetro nulo a añadir.</param>
        /// <param name="objTipo">Tipo del parámetro a añadir.</param>
        public static void AddParameter(ref DbCommand pdbcCommand, string pstrName, Type objTipo)
        {
            AddParameter(ref pdbcCommand, pstrName, objTipo, ParameterDirection.Input);
        }

        /// <summary>
        /// Añade un parámetro a <see cref="DbCommand"/>.
        /// </summary>
        /// <param name="pdbcCommand">Instancia de <see cref="DbCommand"/> a la que será añadida el parámetro nulo.</param>
        /// <param name="pstrName">Nombre del parámetro nulo a añadir.</param>
        /// <param name="prdDireccion">Tipo del parámetro a añadir.</param>
        private static void AddParameter(ref DbCommand pdbcCommand, string pstrName, ParameterDirection prdDireccion)
        {
            DbParameter objParameter = pdbcCommand.CreateParameter();

            objParameter.ParameterName = pstrName;
            objParameter.Direction = prdDireccion;
            // Every new parameter starts as DBNull, so an unassigned parameter is sent as SQL NULL
            // rather than left unset.
            objParameter.Value = DBNull.Value;
            pdbcCommand.Parameters.Add(objParameter);
        }

        /// <summary>
        /// Añade un parámetro a <see cref="DbCommand"/>.
        /// </summary>
        /// <param name="pdbcCommand">AA</param>
        /// <param name="pstrName">AA</param>
        /// <param name="objTipo">AA</param>
        /// <param name="prdDireccion">AA</param>
        public static void AddParameter(ref DbCommand pdbcCommand, string pstrName, Type objTipo, ParameterDirection prdDireccion)
        {
            DbParameter objParameter;

            AddParameter(ref pdbcCommand, pstrName, prdDireccion);
            // The parameter is looked up again by name. If a parameter with the same name already
            // existed, the lookup can return that one instead of the one just created.
            objParameter = pdbcCommand.Parameters[pstrName];

            // Unsigned types are widened to the next larger signed DbType so their full range
            // fits: uint to Int64, ushort to Int32. ulong is mapped to Int64, whose range is
            // narrower.
            if (objTipo == null)
                objParameter.Value = DBNull.Value;
            else if (objTipo == typeof(long) || objTipo == typeof(long?))
                objParameter.DbType = DbType.Int64;
            else if (objTipo == typeof(ulong) || objTipo == typeof(ulong?))
                objParameter.DbType = DbType.Int64;
            else if (objTipo == typeof(int) || objTipo == typeof(int?))
                objParameter.DbType = DbType.Int32;
            else if (objTipo == typeof(uint) || objTipo == typeof(uint?))
                objParameter.DbType = DbType.Int64;
            else if (objTipo == typeof(double) || objTipo == typeof(float) || objTipo == typeof(double?) || objTipo == typeof(float?))
                objParameter.DbType = DbType.Double;
            else if (objTipo == typeof(decimal) || objTipo == typeof(decimal?))
                objParameter.DbType = DbType.Decimal;
            else if (objTipo == typeof(byte) || objTipo == typeof(byte?))
                objParameter.DbType = DbType.Byte;
            else if (objTipo == typeof(short) || objTipo == typeof(short?))
                objParameter.DbType = DbType.Int16;
            else if (objTipo == typeof(ushort) || objTipo == typeof(ushort?))
                objParameter.DbType = DbType.Int32;
            else if (objTipo == typeof(DateTime) || objTipo == typeof(DateTime?))
                objParameter.DbType = DbType.DateTime;
            else if (objTipo == typeof(bool) || objTipo == typeof(bool?))
                objParameter.DbType = DbType.Boolean;
            else if (objTipo == typeof(string) || objTipo == typeof(char) || objTipo == typeof(char?) || objTipo == typeof(XmlDocument) || objTipo == typeof(XmlAttribute) || objTipo == typeof(XmlNode))
                objParameter.DbType = DbType.String;
            else if (objTipo == typeof(byte[]))
                objParameter.DbType = DbType.Binary;
            else
                objParameter.DbType = DbType.Object;

            // The value always resets to DBNull. This overload only declares a name, type and
            // direction, and value overloads overwrite the value afterward.
            objParameter.Value = DBNull.Value;
        }

        /// <summary>
        /// Añade un parámetro a <see cref="DbCommand"/>.
        /// </summary>
        /// <param name="pdbcCommand">AA</param>
        /// <param name="pstrName">AA</param>
        /// <param name="objValor">AA</param>
        public static void AddParameter(ref DbCommand pdbcCommand, string pstrName, object objValor)
        {
            AddParameter(ref pdbcCommand, pstrName, objValor, ParameterDirection.Input, ComparisonTypes.Equals);
        }

        /// <summary>
        /// Añade un parámetro a <see cref="DbCommand"/>.
        /// </summary>
        /// <param name="pdbcCommand">AA</param>
        /// <param name="pstrName">AA</param>
        /// <param name="objValor">AA</param>
        /// <param name="penuComparisonType">AA</param>
        public static void AddParameter(ref DbCommand pdbcCommand, string pstrName, object objValor, ComparisonTypes penuComparisonType)
        {
            AddParameter(ref pdbcCommand, pstrName, objValor, ParameterDirection.Input, penuComparisonType);
        }

        /// <summary>
        /// Añade un parámetro a <see cref="DbCommand"/>.
        /// </summary>
        /// <param name="pdbcCommand">AA</param>
        /// <param name="pstrName">AA</param>
        /// <param name="objValor">AA</param>
        /// <param name="prdDireccion">AA</param>
        public static void AddParameter(ref DbCommand pdbcCommand, string pstrName, object objValor, ParameterDirection prdDireccion)
        {
            AddParameter(ref pdbcCommand, pstrName, objValor, prdDireccion, -1, ComparisonTypes.Equals);
        }

        /// <summary>
        /// Añade un parámetro a <see cref="DbCommand"/>.
        /// </summary>
        /// <param name="pdbcCommand">AA</param>
        /// <param name="pstrName">AA</param>
        /// <param name="objValor">AA</param>
        /// <param name="prdDireccion">AA</param>
        /// <param name="penuComparisonType">AA</param>
        public static void AddParameter(ref DbCommand pdbcCommand, string pstrName, object objValor, ParameterDirection prdDireccion, ComparisonTypes penuComparisonType)
        {
            AddParameter(ref pdbcCommand, pstrName, objValor, prdDireccion, -1, penuComparisonType);
        }

        /// <summary>
        /// Añade un parámetro a <see cref="DbCommand"/>.
        /// </summary>
        /// <param name="pdbcCommand">AA</param>
        /// <param name="pstrName">AA</param>
        /// <param name="pobjValue">AA</param>
        /// <param name="objDefaultValue">AA</param>
        public static void AddParameter(ref DbCommand pdbcCommand, string pstrName, object objValor, object objDefaultValue)
        {
            AddParameter(ref pdbcCommand, pstrName, objValor, objDefaultValue, ComparisonTypes.Equals);
        }

        /// <summary>
        /// Añade un parámetro a <see cref="DbCommand"/>.
        /// </summary>
        /// <param name="pdbcCommand">AA</param>
        /// <param name="pstrName">AA</param>
        /// <param name="pobjValue">AA</param>
        /// <param name="objDefaultValue">AA</param>
        /// <param name="penuComparisonType">AA</param>
        public static void AddParameter(ref DbCommand pdbcCommand, string pstrName, object objValor, object objDefaultValue, ComparisonTypes penuComparisonType)
        {
            // The default replaces only null. DBNull or an empty string is passed through, and an
            // empty string then becomes DBNull in the string branch.
            if (objValor == null)
                objValor = objDefaultValue;

            AddParameter(ref pdbcCommand, pstrName, objValor, penuComparisonType);
        }

        /// <summary>
        /// Añade un parámetro a <see cref="DbCommand"/>.
        /// </summary>
        /// <param name="pdbcCommand">AA</param>
        /// <param name="pstrName">AA</param>
        /// <param name="pobjValue">AA</param>
        /// <param name="prdDireccion">AA</param>
        /// <param name="intTamano">AA</param>
        /// <param name="penuComparisonType">AA</param>
        public static void AddParameter(ref DbCommand pdbcCommand, string pstrName, object pobjValue, ParameterDirection prdDireccion, int intTamano, ComparisonTypes penuComparisonType)
        {
            // The intTamano argument is not used in this body, so passing -1 or any other size
            // changes nothing.
            DbParameter objBdParametro;
            string strValor;

            // A null value yields an untyped parameter carrying DBNull. Neither the type mapping
            // nor the comparison handling runs for it.
            if (pobjValue == null)
                AddParameter(ref pdbcCommand, pstrName, prdDireccion);
            else
            {
                // XmlAttribute must be tested before XmlNode because it derives from XmlNode.
                // Otherwise attributes would be sent as their OuterXml markup instead of their
                // value.
                if (pobjValue is XmlDocument)
                    pobjValue = ((XmlDocument)pobjValue).OuterXml;
                else if (pobjValue is XmlAttribute)
                    pobjValue = ((XmlAttribute)pobjValue).Value;
                else if (pobjValue is XmlNode)
                    pobjValue = ((XmlNode)pobjValue).OuterXml;

                // The DbType is chosen from the runtime type after the XML values have been turned
                // into strings. So XML inputs always map to String and get the wildcard and size
                // handling below.
                AddParameter(ref pdbcCommand, pstrName, pobjValue.GetType(), prdDireccion);
                objBdParametro = pdbcCommand.Parameters[pstrName];

                if (pobjValue != null)
                {
                    // Para el caso de un booleano nulo.
                    if (objBdParametro.DbType == DbType.Boolean && pobjValue is bool?)
                        pobjValue = (bool)pobjValue;
                    else if (objBdParametro.DbType == DbType.String)
                    {
                        strValor = Convert.ToString(pobjValue);

                        // An empty string is sent as DBNull rather than as an empty string, so
                        // searches built from blank filters see NULL.
                        if (Validate.IsEmpty(strValor))
                            pobjValue = null; // Después esta colocado el valor 
                        else
                        {
                            // Existing percent signs are removed before the wildcards are placed,
                            // so "a%b" with both wildcards becomes "%ab%". Equals leaves the text
                            // untouched, including any % inside it.
                            if (penuComparisonType == ComparisonTypes.LikeFull)
                                strValor = "%" + strValor.Replace("%", string.Empty) + "%";
                            else if (penuComparisonType == ComparisonTypes.LikeLeft)
                                strValor = "%" + strValor.Replace("%", string.Empty);
                            else if (penuComparisonType == ComparisonTypes.LikeRight)
                                strValor = strValor.Replace("%", string.Empty) + "%";

                            pobjValue = strValor;
                            // Size is set to the length after wildcards, so "ab" with both
                            // wildcards gives a size of 4.
                            objBdParametro.Size = strValor.Length;
                        }
                    }
                }

                // Pero hay que asignar el valor del parámetro.
                objBdParametro.Value = pobjValue == null ? DBNull.Value : pobjValue;
            }
        }

        /// <summary>
        /// Asigna un valor obtenido de una consulta con un valor como parametro de entrada a un <see cref="DbCommand"/> el cual sirve como parametro de entrada a una segunda consulta
        /// </summary>
        /// <param name="pdbcCommand">AA</param>
        /// <param name="pstrGetOneValueSQL">SQL de la consulta obtenedora</param>
        /// <param name="pstrName">AA</param>
        /// <param name="pobjValue">AA</param>
        /// <param name="pblnRequired">AA</param>
        /// <param name="pstrTitle">AA</param>
        public static void AddTransformedParameterDerivedFromSQL(string pstrConnectionStringName, ref DbCommand pdbcCommand, string pstrGetOneValueSQL, string pstrName, object pobjValue, bool pblnRequired, string pstrTitle)
        {
            AddTransformedParameterDerivedFromSQL(pstrConnectionStringName, ref pdbcCommand, pstrGetOneValueSQL, pstrName, pobjValue, pblnRequired, pstrTitle, null);
        }

        public delegate void AddExtraParameters(ref DbCommand pdbcCommand);

        /// <summary>
        /// Asigna un valor obtenido de una consulta con un valor como parametro de entrada a un <see cref="DbCommand"/> el cual sirve como parametro de entrada a una segunda consulta
        /// </summary>
        /// <param name="pdbcCommand">AA</param>
        /// <param name="pstrGetOneValueSQL">SQL de la consulta obtenedora</param>
        /// <param name="pstrName">AA</param>
        /// <param name="pobjValue">AA</param>
        /// <param name="pblnRequired">AA</param>
        /// <param name="pstrTitle">AA</param>
        /// <param name="pdelExtraParameters">AA</param>
        public static void AddTransformedParameterDerivedFromSQL(string pstrConnectionStringName, ref DbCommand pdbcCommand, string pstrGetOneValueSQL, string pstrName, object pobjValue, bool pblnRequired, string pstrTitle, AddExtraParameters pdelExtraParameters)
        {
            // The lookup runs on its own command and connection, and its single value is then
            // added to the caller's command under the same parameter name.
            DbCommand objCommand = DbReader.CreateCommand(pstrConnectionStringName);

            objCommand.CommandText = pstrGetOneValueSQL;
            DbReader.AddParameter(ref objCommand, pstrName, pobjValue);

            if (pdelExtraParameters != null)
                pdelExtraParameters(ref objCommand);

            // When the lookup is required and finds no row, GetFirstRow throws and no parameter is
            // added. When it is optional and finds no row, the target parameter becomes DBNull.
            object objRetorno = DbReader.GetObject(pstrConnectionStringName, objCommand, pstrTitle, pblnRequired);

            DbReader.AddParameter(ref pdbcCommand, pstrName, objRetorno);
        }

        /// <summary>
        /// Asigna un valor obtenido de una consulta con un valor como parametro de entrada a un <see cref="DbCommand"/> el cual sirve como parametro de entrada a una segunda consulta
        /// estableciendo en true la propiedad de requerido.
        /// </summary>
        /// <param name="pdbcCommand">AA</param>
        /// <param name="pstrGetOneValueSQL">SQL de la consulta obtenedora</param>
        /// <param name="pstrName">AA</param>
        /// <param name="pobjValue">AA</param>
        /// <param name="pblnRequired">AA</param>
        /// <param name="pstrTitle">AA</param>
        public static void AddNotNullTransformedParameterDerivedFromSQL(string pstrConnectionStringName, ref DbCommand pdbcCommand, string pstrGetOneValueSQL, string pstrName, object pobjValue, string pstrTitle)
        {
            AddNotNullTransformedParameterDerivedFromSQL(pstrConnectionStringName, ref pdbcCommand, pstrGetOneValueSQL, pstrName, pobjValue, pstrTitle, null);
        }

        /// <summary>
        /// Asigna un valor obtenido de una consulta con un valor como parametro de entrada a un <see cref="DbCommand"/> el cual sirve como parametro de entrada a una segunda consulta
        /// estableciendo en true la propiedad de requerido.
        /// </summary>
        /// <param name="pdbcCommand">AA</param>
        /// <param name="pstrGetOneValueSQL">SQL de la consulta obtenedora</param>
        /// <param name="pstrName">AA</param>
        /// <param name="pobjValue">AA</param>
        /// <param name="pblnRequired">AA</param>
        /// <param name="pstrTitle">AA</param>
        /// <param name="pdelExtraParameters">AA</param>
        public static void AddNotNullTransformedParameterDerivedFromSQL(string pstrConnectionStringName, ref DbCommand pdbcCommand, string pstrGetOneValueSQL, string pstrName, object pobjValue, string pstrTitle, AddExtraParameters pdelExtraParameters)
        {
            DbReader.AddTransformedParameterDerivedFromSQL(pstrConnectionStringName, ref pdbcCommand, pstrGetOneValueSQL, pstrName, pobjValue, true, pstrTitle, pdelExtraParameters);
        }

        /// <summary>
        /// Le añade parámetros nulos de lenguaje de programación a <see cref="DbCommand"/> si en el texto que el mismo contiene aparecen variables.
        /// </summary>
        /// <param name="pstrConnectionName">Nombre de la cadena de conexión respectiva para el <see cref="DbCommand"/> previamente creado.</param>
        /// <param name="pdbcCommand">Instancia de <see cref="DbCommand"/> en la cual se agregarán los parámetros nulos.</param>
        public static void AddNotDefinedParameters(string pstrConnectionName, ref DbCommand pdbcCommand)
        {
            char chrNameIdentifier;

            // Only the SqlClient provider gets automatic null parameters. Any other provider
            // returns without touching the command.
            switch (ConfigReader.GetConnectionSettings(pstrConnectionName).ProviderName)
            {
                case ("System.Data.SqlClient"):
                    chrNameIdentifier = '@';
                    break;
                default:
                    return;
            }

            // Every @word token in the text becomes a candidate, including ones inside string
            // literals or comments, and each is bound to DBNull unless already present or declared
            // by the batch itself (DECLARE @a INT, @b INT). A repeated token is added once, because
            // Contains sees the first one.
            foreach (Match objMatch in Regex.Matches(pdbcCommand.CommandText, chrNameIdentifier + @"\w+"))
            {
                if (pdbcCommand.Parameters.Contains(objMatch.Value) == false
                    && Regex.IsMatch(pdbcCommand.CommandText, @"\bDECLARE\s+(@\w+[^@;\r\n]*,\s*)*" + objMatch.Value + @"\b", RegexOptions.IgnoreCase) == false)
                    DbReader.AddParameter(ref pdbcCommand, objMatch.Value, (Type)null);
            }
        }

        /// <summary>
        /// Devuelve la representación textual de un <see cref="DbParameter"/> donde se especifica su nombre, tipo, y valor.
        /// </summary>
        /// <param name="pdbpParam">AA</param>
        /// <returns>AA</returns>
        public static string ParameterToString(DbParameter pdbpParam)
        {
            // The format is "name (DbType): value", and NULL is printed for DBNull or null values.
            // It is used in the error text of required lookups.
            string strResult = string.Format("{0} ({1}): ", pdbpParam.ParameterName, pdbpParam.DbType);

            if (pdbpParam.Value == DBNull.Value || pdbpParam.Value == null)
                strResult += "NULL";
            else
                strResult += string.Format("{0}", pdbpParam.Value);

            return strResult;
        }

        /// <summary>
        /// Extrae de una consulta embebida en <see cref="DbCommand"/> todas las filas que arroje esta.
        /// </summary>
        /// <param name="pstrConnectionName">Nombre de la cadena de conexión en string con la que se creará el <see cref="DbCommand"/>.</param>
        /// <param name="pdbcCommand">Ubicación del <see cref="DbCommand"/> que tendrá la consulta a ejecutar.</param>
        /// <returns>Un <see cref="DataTable"/> que contiene todas las filas arrojadas por la consulta del <see cref="DbCommand"/> para la conectión respectiva a pstrConnectionName.</returns>
        public static DataTable GetTable(string pstrConnectionName, DbCommand pdbcCommand)
        {
            // This PaggingInfo is a throwaway, because the non-paged path never reads it or writes
            // to it.
            PaggingInfo inpInfoPaginacion = new PaggingInfo(); // Variable de paginación ya que no ocupa una página específica.

            return GetTable(pstrConnectionName, pdbcCommand, false, ref inpInfoPaginacion);
        }

        /// <summary>
        /// Extrae de una consulta embebida en <see cref="DbCommand"/> todas las filas que arroje esta.
        /// </summary>
        /// <param name="pstrConnectionName">Nombre de la cadena de conexión en string con la que se creará el <see cref="DbCommand"/>.</param>
        /// <param name="pdbcCommand">Bla Bla.</param>
        /// <param name="inpInfoPaginacion">Bla Bla.</param>
        /// <returns>Un <see cref="DataTable"/> que contiene todas las filas arrojadas por la consulta del <see cref="DbCommand"/>para la conectión respectiva a pstrConnectionName.</returns>
        public static DataTable GetPagedTable(string pstrConnectionName, DbCommand pdbcCommand, ref PaggingInfo inpInfoPaginacion)
        {
            return GetTable(pstrConnectionName, pdbcCommand, true, ref inpInfoPaginacion);
        }

        /// <summary>
        /// Bla Bla.
        /// </summary>
        /// <param name="pstrConnectionName"></param>
        /// <param name="pdbcCommand"></param>
        /// <param name="blnEsPaginado"></param>
        /// <param name="inpInfoPaginacion"></param>
        /// <returns></returns>
        private static DataTable GetTable(string pstrConnectionName, DbCommand pdbcCommand, bool blnEsPaginado, ref PaggingInfo inpInfoPaginacion)
        {
            DbProviderFactory objFactory;
            // The connection is read here straight from ConfigurationManager, while CreateCommand
            // goes through ConfigReader. Both must resolve the same name for the provider factory
            // to match the command.
            ConnectionStringSettings objConnection = ConfigurationManager.ConnectionStrings[pstrConnectionName];
            long intResiduoTotal;

            objFactory = DbProviderFactories.GetFactory(objConnection.ProviderName);
            DbDataAdapter objAd = objFactory.CreateDataAdapter();

            // This runs before the paging parameters are added, so it only fills in names the
            // caller left unset. Those names are bound to DBNull.
            DbReader.AddNotDefinedParameters(pstrConnectionName, ref pdbcCommand);

            if (blnEsPaginado)
            {
                // These are added after AddNotDefinedParameters has run. If the command text
                // mentions these names, they are already present as nulls, and adding them again
                // would give duplicate names in the collection.
                DbReader.AddParameter(ref pdbcCommand, "pintIndicePagina", inpInfoPaginacion.PageIndex);
                DbReader.AddParameter(ref pdbcCommand, "pintNumeroRegistrosPagina", inpInfoPaginacion.PageRowCount);
                // The paging parameter names are fixed, so the query or procedure must declare
                // exactly these names. The total is declared as uint, which the type mapping sends
                // to Int64.
                DbReader.AddParameter(ref pdbcCommand, "pintNumeroTotalRegistros", typeof(uint), ParameterDirection.Output);
            }

            DataTable dtbResult = new DataTable();
            try
            {
                // A connection the caller already opened is reused, but the finally block closes
                // it anyway, so the caller's connection does not stay open after this call.
                if (pdbcCommand.Connection.State == ConnectionState.Closed)
                    pdbcCommand.Connection.Open();

                objAd.SelectCommand = pdbcCommand;
                objAd.Fill(dtbResult);

                if (blnEsPaginado)
                {
                    // The output parameter can only be read after Fill has consumed the whole
                    // result set, so this read has to follow Fill.
                    inpInfoPaginacion.TotalRowCount = Convert.ToUInt32(objAd.SelectCommand.Parameters["pintNumeroTotalRegistros"].Value);
                    // Ceiling division done in integers: 25 rows at 10 per page gives quotient 2
                    // and remainder 5, so 2 + 1 = 3 pages. A PageRowCount of zero makes DivRem
                    // throw, and the exception is wrapped below.
                    inpInfoPaginacion.TotalPageCount = (uint)Math.DivRem(inpInfoPaginacion.TotalRowCount.Value, inpInfoPaginacion.PageRowCount, out intResiduoTotal) + (uint)(intResiduoTotal > 0 ? 1 : 0);
                    // Pages are counted from 1 here, so page 1 is the only page without a previous
                    // one. An index of 0 would also report a previous page.
                    inpInfoPaginacion.IsTherePrevious = inpInfoPaginacion.PageIndex != 1;
                    // For page 3 of 10 rows with 25 in total, 30 < 25 is false, so there is no
                    // next page. With 30 in total it is also false, because the boundary is
                    // exclusive.
                    inpInfoPaginacion.IsThereNext = inpInfoPaginacion.PageIndex * inpInfoPaginacion.PageRowCount < inpInfoPaginacion.TotalRowCount;
                    inpInfoPaginacion.MustBeAtStartPage = ((long)inpInfoPaginacion.PageIndex - 1) * inpInfoPaginacion.PageRowCount >= inpInfoPaginacion.TotalRowCount;
                }
            }
            catch (Exception objException)
            {
                // Any failure, including the paging arithmetic, is rethrown wrapped together with
                // the command so the caller can see the SQL and its parameters.
                throw new DbGenericException(objException, pdbcCommand);
            }
            finally
            {
                // The command's own connection is read, since the adapter's SelectCommand is still
                // null when opening the connection failed.
                if (pdbcCommand.Connection.State == ConnectionState.Open)
                    pdbcCommand.Connection.Close();
            }

            return dtbResult;
        }

        /// <summary>
        /// Devuelve la primera columna de <see cref="DataRow"/> recuperada de la ejecución de un <see cref="DbCommand"/> y convierte el mismo a <see cref="uint"/>.
        /// </summary>
        /// <param name="pstrConnectionName">Bla bla.</param>
        /// <param name="pdbcCommand">Bla bla.</param>
        /// <param name="pstrEvaluatedObjectName">Bla bla.</param>
        /// <param name="pblnRequired">Bla bla.</param>
        /// <returns>Bla bla.</returns>
        public static uint? GetUInt32(string pstrConnectionName, DbCommand pdbcCommand, string pstrEvaluatedObjectName, bool pblnRequired)
        {
            object objResult = GetObject(pstrConnectionName, pdbcCommand, pstrEvaluatedObjectName, pblnRequired);

            // A NULL cell comes back as DBNull and reads as null too.
            if (objResult == null || objResult == DBNull.Value)
                return null;
            else
                return Convert.ToUInt32(objResult);
        }

        /// <summary>
        /// Devuelve la primera columna de <see cref="DataRow"/> recuperada de la ejecución de un <see cref="DbCommand"/> y convierte el mismo a <see cref="string"/>.
        /// </summary>
        /// <param name="pstrConnectionName">Bla bla.</param>
        /// <param name="pdbcCommand">Bla bla.</param>
        /// <param name="pstrEvaluatedObjectName">Bla bla.</param>
        /// <param name="pblnRequired">Bla bla.</param>
        /// <returns>Bla bla.</returns>
        public static string GetString(string pstrConnectionName, DbCommand pdbcCommand, string pstrEvaluatedObjectName, bool pblnRequired)
        {
            object objResult = GetObject(pstrConnectionName, pdbcCommand, pstrEvaluatedObjectName, pblnRequired);

            // A NULL cell comes back as DBNull and reads as null too.
            if (objResult == null || objResult == DBNull.Value)
                return null;
            else
                return Convert.ToString(objResult);
        }

        /// <summary>
        /// Devuelve la primera columna de <see cref="DataRow"/> recuperada de la ejecución de un <see cref="DbCommand"/> y convierte el mismo a <see cref="object"/>.
        /// </summary>
        /// <param name="pstrConnectionName">AA</param>
        /// <param name="pdbcCommand">AA</param>
        /// <param name="pstrEvaluatedObjectName">AA</param>
        /// <param name="pblnRequired">AA</param>
        /// <returns>AA</returns>
        public static object GetObject(string pstrConnectionName, DbCommand pdbcCommand, string pstrEvaluatedObjectName, bool pblnRequired)
        {
            DataRow objrow = GetFirstRow(pstrConnectionName, pdbcCommand, pstrEvaluatedObjectName, pblnRequired);

            if (objrow == null)
                return null;
            else
                return objrow[0];
        }

        /// <summary>
        /// Verificar si una consulta embebida en <see cref="DbCommand"/> arroja una fila (retorna <see cref="bool"/> true) o no (retorna <see cref="bool"/> false).
        /// </summary>
        /// <param name="pstrConnectionName">Nombre de la cadena de conexión en string con la que se creará el <see cref="DbCommand"/>.</param>
        /// <param name="pdbcCommand">Ubicación <see cref="DbCommand"/> que tendrá la consulta a ejecutar.</param>
        /// <returns>true si la consulta del <see cref="DbCommand"/> arroja una fila o false en caso contrario.</returns>
        public static bool Exists(string pstrConnectionName, DbCommand pdbcCommand)
        {
            // Passing false for required means an empty result returns false instead of throwing.
            return GetFirstRow(pstrConnectionName, pdbcCommand, null, false) != null;
        }

        /// <summary>
        /// Extrae de una consulta embebida en <see cref="DbCommand"/> la primera fila que arroje esta.
        /// </summary>
        /// <param name="pstrConnectionName">Nombre de la cadena de conexión en string con la que se creará el <see cref="DbCommand"/>.</param>
        /// <param name="pdbcCommand">Ubicación del <see cref="DbCommand"/> que tendrá la consulta a ejecutar.</param>
        /// <param name="pstrEvaluatedObjectName">String que dice el nombre del objeto de la respectiva propiedad.</param>
        /// <param name="pblnRequired">Bool que especifica cuando la propiedad es requerida.</param>
        /// <returns>Un <see cref="DataRow"/> que contiene la primera fila de las arrojadas por la consulta del <see cref="DbCommand"/> para la conectión respectiva a pstrConnectionName.</returns>
        public static DataRow GetFirstRow(string pstrConnectionName, DbCommand pdbcCommand, string pstrEvaluatedObjectName, bool pblnRequired)
        {
            string strRaiseValueText;
            // The whole result is loaded into a table and only the first row is kept, so the query
            // should limit its own rows.
            DataRow objRow = GetFirstRow(DbReader.GetTable(pstrConnectionName, pdbcCommand));

            if (pblnRequired && objRow == null)
            {
                // The message lists every parameter value, including the ones filled in
                // automatically as NULL, to show which inputs found nothing.
                strRaiseValueText = string.Format("Referencia no valida para {0}.", pstrEvaluatedObjectName);
                if (pdbcCommand.Parameters.Count > 0)
                {
                    strRaiseValueText += "\nValores utilizados: ";
                    foreach (DbParameter objParam in pdbcCommand.Parameters)
                        strRaiseValueText += "\n - " + ParameterToString(objParam);
                }

                throw new DbGenericException("UNDEFINED", pdbcCommand, strRaiseValueText);
            }

            return objRow;
        }

        /// <summary>
        /// Ejecuta un <see cref="DbCommand"/> devolviendo su respectiva salida a un <see cref="DbDataReader"/>.
        /// </summary>
        /// <param name="pstrConnectionName">Nombre de la cadena de conexión en string con la que se creará el <see cref="DbCommand"/>.</param>
        /// <param name="pdbcCommand">Ubicación del <see cref="DbCommand"/> que tendrá la consulta a ejecutar.</param>
        /// <returns>AA</returns>
        public static DbDataReader GetReader(string pstrConnectionName, DbCommand pdbcCommand)
        {
            DbDataReader objRetorno = null;
            try
            {
                if (pdbcCommand.Connection.State == ConnectionState.Closed)
                    pdbcCommand.Connection.Open();

                // Unlike GetTable, the connection is opened before the missing parameters are
                // filled in. Either order works, since only the command text is scanned.
                DbReader.AddNotDefinedParameters(pstrConnectionName, ref pdbcCommand);
                // With CloseConnection, disposing or closing the reader also closes the
                // connection. The caller owns the returned reader and must close it.
                objRetorno = pdbcCommand.ExecuteReader(CommandBehavior.CloseConnection);

                return objRetorno;
            }
            catch (Exception objException)
            {
                // objRetorno is only non-null once ExecuteReader has returned, and the return
                // follows immediately, so in practice this close rarely runs.
                if (objRetorno != null)
                    objRetorno.Close();

                if (pdbcCommand.Connection.State == ConnectionState.Open)
                    pdbcCommand.Connection.Close();

                throw new DbGenericException(objException, pdbcCommand);
            }
        }

        /// <summary>
        /// Recupera un string columna del Vector y lo retorna todo concatenado y separado por el caracter de separación seleccionado.
        /// </summary>
        /// <param name="pdtbTable">Tabla de la cual se extraera el string columna.</param>
        /// <param name="pstrColumnName">Nombre de la columna.</param>
        /// <param name="pstrSeparador">Caracter para separar los campos de cada columna.</param>
        /// <returns>Retorna una tipo textual concatenada con campos separados.</returns>
        public static string GetColumnVectorConcat(DataTable pdtbTable, string pstrColumnName, string pstrSeparador)
        {
            int intIndice;
            StringBuilder objEstadoConstructor;

            if (IsEmpty(pdtbTable))
                return null;

            // The first row is written without a separator, so the separator only appears between
            // values. A DBNull cell turns into an empty string.
            objEstadoConstructor = new StringBuilder(pdtbTable.Rows[0][pstrColumnName].ToString());
            for (intIndice = 1; intIndice < pdtbTable.Rows.Count; intIndice++)
                objEstadoConstructor.AppendFormat("{0}{1}", pstrSeparador, pdtbTable.Rows[intIndice][pstrColumnName].ToString());

            return objEstadoConstructor.ToString();
        }

        /// <summary>
        /// Extrae un paquete de una tabla.
        /// </summary>
        /// <param name="pdtbTable">Bla Bla.</param>
        /// <param name="intIndicePaginaActual">Bla Bla.</param>
        /// <param name="intTamanoPagina">Bla Bla.</param>
        /// <param name="pintTotalPaginas">Bla Bla.</param>
        /// <param name="pintTotalRegistros">Bla Bla.</param>
        /// <returns>Bla Bla.</returns>
        public static DataTable GetInterval(DataTable pdtbTable, uint intIndicePaginaActual, uint intTamanoPagina, out uint pintTotalPaginas, out uint pintTotalRegistros)
        {
            pintTotalPaginas = 0;
            pintTotalRegistros = 0;

            if (IsEmpty(pdtbTable))
                return null;

            if (intIndicePaginaActual == 0)
                intIndicePaginaActual = 1;

            // Zero-based row window: page 3 of size 10 gives rows 20 to 29. A page size of zero
            // makes the upper bound wrap around as uint.
            uint intIndiceInferior = (intIndicePaginaActual - 1) * intTamanoPagina;
            uint intIndiceSuperior = intIndiceInferior + intTamanoPagina - 1;

            pintTotalRegistros = (uint)pdtbTable.Rows.Count;

            // A page that starts past the end is treated as beyond the table and yields null. The
            // check compares against the start minus 1, so a start exactly at the row count passes
            // and meets the clamp below.
            if ((intIndiceInferior > 0) && (pdtbTable.Rows.Count < intIndiceInferior - 1))
                return null;

            // The last page is clamped to the final row: with 25 rows, page 3 covers rows 20 to
            // 24.
            if (pdtbTable.Rows.Count < intIndiceSuperior + 1)
                intIndiceSuperior = (uint)(pdtbTable.Rows.Count - 1);

            // Clone copies the schema only, and the rows are then imported so they keep their
            // state and values.
            DataTable dtbResultados = pdtbTable.Clone();

            // (for) Importar desde el registro actual hasta un tamaño de página máximo
            for (/* N.A. */; intIndiceInferior <= intIndiceSuperior; intIndiceInferior++)
                dtbResultados.ImportRow(pdtbTable.Rows[(int)intIndiceInferior]);

            // Calcular las páginas existentes dentro de la tabla recibida
            pintTotalPaginas = (uint)Math.Ceiling((double)pdtbTable.Rows.Count / intTamanoPagina);

            return dtbResultados;
        }

        /// <summary>
        /// Bla Bla.
        /// </summary>
        /// <param name="pdtrFila">Bla Bla.</param>
        /// <returns></returns>
        public static DataSet ToDataSet(DataRow pdtrFila)
        {
            if (pdtrFila == null)
                return null;

            // A row that belongs to a table is converted through its whole table, so every row of
            // that table is returned, not just this one.
            if (pdtrFila.Table != null)
                return ToDataSet(pdtrFila.Table);

            DataTable dtbTable = new DataTable();
            dtbTable.Rows.Add(pdtrFila);
            return ToDataSet(dtbTable);
        }

        /// <summary>
        /// Bla Bla.
        /// </summary>
        /// <param name="pdtbTable">Bla Bla.</param>
        /// <returns></returns>
        public static DataSet ToDataSet(DataTable pdtbTable)
        {
            if (IsEmpty(pdtbTable))
                return null;

            // A table that is already in a DataSet returns that DataSet, because a table can
            // belong to only one set.
            if (pdtbTable.DataSet != null)
                return pdtbTable.DataSet;

            DataSet dtsSet = new DataSet();
            // The table's pending changes are accepted before it is added, so the returned set
            // reports no changes.
            pdtbTable.AcceptChanges();
            dtsSet.Tables.Add(pdtbTable);

            return dtsSet;
        }

        /// <summary>
        /// Extrae de un <see cref="DataSet"/> la primera tabla.
        /// </summary>
        /// <param name="pdtsSet">Ubicación del <see cref="DataSet"/> que tendrá la consulta a ejecutar.</param>
        /// <returns>Un <see cref="DataTable"/> que contiene todas las filas arrojadas por la consulta del <see cref="DataSet"/> para la conectión respectiva a pstrConnectionName.</returns>
        public static DataTable GetFirstTable(DataSet pdtsSet)
        {
            if (IsEmpty(pdtsSet))
                return null;

            // This accepts changes on the caller's table as a side effect of the read. Row states
            // turn Unchanged, and deleted rows are removed.
            pdtsSet.Tables[0].AcceptChanges();
            return pdtsSet.Tables[0];
        }

        /// <summary>
        /// Extrae de un <see cref="DataSet"/> la primera fila que arroje esta.
        /// </summary>
        /// <param name="pdtsSet">Ubicación del <see cref="DataSet"/> que tendrá la consulta a ejecutar.</param>
        /// <returns>Un <see cref="DataRow"/> que contiene todas las filas arrojadas por la consulta del <see cref="DataSet"/> para la conectión respectiva a pstrConnectionName.</returns>
        public static DataRow GetFirstRow(DataSet pdtsSet)
        {
            return GetFirstRow(GetFirstTable(pdtsSet));
        }

        /// <summary>
        /// Extrae de un <see cref="DataTable"/> la primera fila que arroje esta.
        /// </summary>
        /// <param name="pdtbTable">Ubicación del <see cref="DataTable"/> que tendrá la consulta a ejecutar.</param>
        /// <returns>Un <see cref="DataRow"/> que contiene todas las filas arrojadas por la consulta del <see cref="DataTable"/> para la conectión respectiva a pstrConnectionName.</returns>
        public static DataRow GetFirstRow(DataTable pdtbTable)
        {
            if (IsEmpty(pdtbTable))
                return null;

            // This also accepts pending changes first, so Rows[0] is the first row after deleted
            // rows have been removed.
            pdtbTable.AcceptChanges();
            return pdtbTable.Rows[0];
        }

        /// <summary>
        /// Verifica si un <see cref="DataSet"/> es nulo o está vacío, si lo vacío es cierto devuelve true y en caso contrario false.
        /// </summary>
        /// <param name="pdtsSet">Ubicación de el que tendrá la consulta a ejecutar.</param>
        /// <returns>Retorna un booleano.</returns>
        public static bool IsEmpty(DataSet pdtsSet)
        {
            // Only the first table is checked. A set whose first table is empty counts as empty
            // even if later tables have rows.
            return pdtsSet == null || pdtsSet.Tables.Count == 0 || IsEmpty(pdtsSet.Tables[0]);
        }

        /// <summary>
        /// Verifica si una tabla es nula o está vacía, si lo vacío es cierto devuelve true y en caso contrario false.
        /// </summary>
        /// <param name="pdtbTable">Tabla a verificar.</param>
        /// <returns>Retorna un booleano.</returns>
        public static bool IsEmpty(DataTable pdtbTable)
        {
            return pdtbTable == null || pdtbTable.Rows.Count == 0;
        }

        /// <summary>
        /// Recupera un string columna del Vector y lo retorna en un Array.
        /// </summary>
        /// <param name="pdtbTable">Tabla de la cual se extraera el string columna.</param>
        /// <param name="pstrColumnName">Nombre de la columna.</param>
        /// <returns>Retorna un arreglo de textos.</returns>
        public static List<string> GetColumnVector(DataTable pdtbTable, string pstrColumnName)
        {
            List<string> lstDatos;

            if (IsEmpty(pdtbTable))
                return null;

            lstDatos = new List<string>(pdtbTable.Rows.Count);
            foreach (DataRow drTabla in pdtbTable.Rows)
            {
                // Rows with NULL in the column are skipped, so the list can be shorter than the
                // row count. An empty table returns null, not an empty list.
                if (drTabla.IsNull(pstrColumnName) == false)
                    lstDatos.Add(Convert.ToString(drTabla[pstrColumnName]));
            }

            return lstDatos;
        }
    }
}
