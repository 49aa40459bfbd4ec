/*
 * Emits a MySQL script from XmlObject definitions. The script covers dropping and creating the
 * database, one table per object, link tables for array references, foreign keys and unique
 * indexes, and stored procedures for counting, paged filtering, reading, upserting and linking.
 * The protected overrides fill in hooks of DbGenerator. Table fragments are appended to a
 * StringBuilder passed by ref, while database, drop and procedure text goes straight to the shared
 * _Writer. Table names are built only through GenerateTableName and GenerateTableNameForRefArray,
 * and the type translators are reused for procedure parameters. Each procedure is written between
 * AddStartSP and AddEndSP, which switch the client delimiter.
 */
using System;
using System.Data;
using System.Text;
using SELTETEC.Object.XmlRepresenter;
using SELTETEC.Object.XmlRepresenter.Rules;
using SELTETEC.General.Util.General;

namespace SELTETEC.Object.DataBaseGenerator
{
    /// <summary>
    /// Supplies the MySQL dialect: backtick-quoted names, unsigned AUTO_INCREMENT keys, and filter
    /// procedures built as prepared statements so that optional conditions are added at run time.
    /// </summary>
    public class MySqlDbGenerator : DbGenerator
    {
        #region Deinicion de constantes

        private const byte NUMERIC_MAXLENGTH = 65;

        // la abertura y cerradura de las sentencias - para MySql va con el caracter `
        private const string NAMES_SEPARATOR = "`";
        /// <summary>
        /// Passed to the base constructor along with the name and parameter separators; nothing in
        /// this class reads it directly.
        /// </summary>
        private const char COMMENTS_SEPARATOR = '-';
        // la separacion de parametros para mysql no existe, pero es necesrio para aplicar reglas
        private const string PARAMS_SEPARATOR = "";

        #endregion

        #region Constructor

        /// <summary>
        /// The database name is lower-cased before it reaches the base class, so that form is what
        /// the base receives; a null name throws NullReferenceException at the ToLower call.
        /// </summary>
        public MySqlDbGenerator(string pstrDataBaseName, string pstrConnectionStringName, XmlObjectSetManager pobjObjectSetManager)
            : base(DbProviderTypes.MySql, pstrDataBaseName.ToLower(), pstrConnectionStringName, pobjObjectSetManager, NAMES_SEPARATOR, COMMENTS_SEPARATOR, PARAMS_SEPARATOR)
        { }

        #endregion

        #region Creacion y eliminado de DB

        protected override void AddDeleteDataBase()
        {
            // IF EXISTS lets the script run on a server where the database is not present.
            _Writer.Write("DROP DATABASE IF EXISTS {0}{1}{0};", this.NamesSeparator, this.DataBaseName);
        }

        protected override void AddCreateDataBase()
        {
            _Writer.Write("CREATE DATABASE IF NOT EXISTS {0}{1}{0};", this.NamesSeparator, this.DataBaseName);
        }

        #endregion

        #region Creacion de Tablas

        protected override string GenerateTableName(XmlObject pobjObject)
        {
            // Qualifies the table with the database and joins set name and object name, e.g.
            // database shop, set Sales, object Order give `shop`.`Sales_Order`.
            return String.Format("{0}{1}{0}.{0}{2}_{3}{0}", this.NamesSeparator, this.DataBaseName, pobjObject.SetName, pobjObject.Name);
        }
        protected override string GenerateTableNameForRefArray(XmlObject pobjObject, XmlMember pobjMember, XmlObject pobjExtRefObject)
        {
            // The link-table name uses aliases rather than names, e.g. database shop, set Sales,
            // object alias Ord, member alias Itm, referenced set Inv and alias Prd give
            // `shop`.`Sales_Ord_Itm_Inv_Prd`.
            return String.Format(String.Format("{0}{1}{0}.{0}{2}_{3}_{4}_{5}_{6}{0}", this.NamesSeparator, this.DataBaseName, pobjObject.SetName, pobjObject.Alias, pobjMember.Alias, pobjExtRefObject.SetName, pobjExtRefObject.Alias));
        }

        /// <summary>
        /// Returns the size suffix for numeric types: precision 10 with scale 2 gives " (10, 2)",
        /// precision 5 alone gives " (5)", and a null precision gives an empty string even when a
        /// scale is set, because the scale is read only inside the precision branch.
        /// </summary>
        private string GenerateNumericInfo(byte? pbytNumericPrecision, byte? pbytNumericScale)
        {
            string strSql;

            strSql = String.Empty;

            if (pbytNumericPrecision != null)
            {
                strSql += String.Format(" ({0}", pbytNumericPrecision.Value.ToString());

                if (pbytNumericScale != null)
                {
                    strSql += String.Format(", {0}", pbytNumericScale.Value.ToString());
                }

                strSql += ")";
            }

            return strSql;
        }

        protected override void AddDeleteTable(XmlObject pobjObject)
        {
            // Delegates to the string overload so that dropping by object and by explicit name
            // produce the same statement.
            AddDeleteTable(GenerateTableName(pobjObject));
        }

        protected override void AddDeleteTable(string pstrTableName)
        {
            // The name is used as given, so callers pass an already quoted and database-qualified
            // name such as GenerateTableName returns.
            _Writer.Write("DROP TABLE IF EXISTS {0};", pstrTableName);
        }

        protected override void AddStartTable(ref StringBuilder pstbSql, XmlObject pobjObject)
        {
            string strTableName;

            strTableName = GenerateTableName(pobjObject);

            // The comment is appended before CREATE TABLE so that it sits above the statement in
            // the script.
            this.AddComment(ref pstbSql, String.Format("Creación de la Tabla: {0}", strTableName));
            pstbSql.AppendFormat("CREATE TABLE IF NOT EXISTS {0}", strTableName);
            // Leaves the column list open; the column and constraint hooks append to it, and
            // AddEndTable closes it.
            pstbSql.Append("\n(");
        }

        protected override void AddStartTableForRefArray(ref StringBuilder pstbSql, XmlObject pobjObject, XmlMember pobjMember, XmlObject pobjRefObject)
        {
            string strTableName;

            // Same layout as AddStartTable, but for the link table between an object and the
            // objects its array member references.
            strTableName = GenerateTableNameForRefArray(pobjObject, pobjMember, pobjRefObject);

            this.AddComment(ref pstbSql, String.Format("Creación de la Tabla: {0}", strTableName));
            pstbSql.AppendFormat("CREATE TABLE IF NOT EXISTS {0}", strTableName);
            pstbSql.Append("\n(");
        }

        /// <summary>
        /// Resolves a member's column type. A Custom member refers to another object: if that
        /// object is not an array, the column holds its key, so the object's ID type and length are
        /// used; if it is an array, there is no column type and an empty string comes back. Any
        /// other member type is translated with its own length, precision and scale.
        /// </summary>
        protected override string GenerateTraslateDbType(XmlMember pobjMember)
        {
            XmlObject objObject;

            // varifica si se trata de un tipo referencia
            if (pobjMember.Type == ValueTypes.Custom)
            {
                objObject = this.ObjectSetManager.GetObjectBy(pobjMember);

                if (!objObject.IsArray)
                {
                    // IDType.Value throws InvalidOperationException when the referenced object has
                    // no ID type; the cast reuses the numeric value of the IDTypes member as a
                    // ValueTypes member, and IDLength becomes the max length.
                    return this.GenerateTraslateDbType((ValueTypes)objObject.IDType.Value, objObject.IDLength, null, null);
                }
            }
            else
            {
                // The switch below reads the max length only for strings, and precision and scale
                // only for the numeric types that call GenerateNumericInfo.
                return this.GenerateTraslateDbType(pobjMember.Type.Value, pobjMember.ApplicableMaxLength, pobjMember.NumericPrecision, pobjMember.NumericScale);
            }

            // Reached only for a Custom member whose referenced object is an array.
            return String.Empty;
        }

        /// <summary>
        /// Maps a value type to a MySQL type. Integer-family types take the optional size from
        /// GenerateNumericInfo, and the unsigned ones add UNSIGNED after it, e.g. UnsignedInteger
        /// with precision 10 gives "INT (10) UNSIGNED". Bool, Date, DateTime and Short ignore
        /// precision and scale. Any value not listed, Custom included, throws
        /// NotSupportedException.
        /// </summary>
        protected override string GenerateTraslateDbType(ValueTypes pobjValueType, ushort? pshrApplicableMaxLength, byte? pbytNumericPrecision, byte? pbytNumericScale)
        {
            string strSql;

            switch (pobjValueType)
            {
                case ValueTypes.Bool:
                    strSql = "BOOLEAN";
                    break;
                case ValueTypes.Byte:
                    strSql = "TINYINT";
                    strSql += GenerateNumericInfo(pbytNumericPrecision, pbytNumericScale);
                    strSql += " UNSIGNED";
                    break;
                case ValueTypes.Date:
                    strSql = "DATE";
                    break;
                case ValueTypes.DateTime:
                    strSql = "DATETIME";
                    break;
                case ValueTypes.Decimal:
                    strSql = "DECIMAL";
                    strSql += GenerateNumericInfo(pbytNumericPrecision, pbytNumericScale);
                    break;
                case ValueTypes.Double:
                    strSql = "DOUBLE";
                    strSql += GenerateNumericInfo(pbytNumericPrecision, pbytNumericScale);
                    break;
                case ValueTypes.Float:
                    strSql = "FLOAT";
                    strSql += GenerateNumericInfo(pbytNumericPrecision, pbytNumericScale);
                    break;
                case ValueTypes.Integer:
                    strSql = "INT";
                    strSql += GenerateNumericInfo(pbytNumericPrecision, pbytNumericScale);
                    break;
                case ValueTypes.Long:
                    strSql = "BIGINT";
                    strSql += GenerateNumericInfo(pbytNumericPrecision, pbytNumericScale);
                    break;
                case ValueTypes.Short:
                    strSql = "SMALLINT";
                    break;
                case ValueTypes.UnsignedInteger:
                    strSql = "INT";
                    strSql += GenerateNumericInfo(pbytNumericPrecision, pbytNumericScale);
                    strSql += " UNSIGNED";
                    break;
                case ValueTypes.UnsignedLong:
                    strSql = "BIGINT";
                    strSql += GenerateNumericInfo(pbytNumericPrecision, pbytNumericScale);
                    strSql += " UNSIGNED";
                    break;
                case ValueTypes.UnsignedShort:
                    strSql = "SMALLINT";
                    strSql += GenerateNumericInfo(pbytNumericPrecision, pbytNumericScale);
                    strSql += " UNSIGNED";
                    break;
                case ValueTypes.String:
                    // A null length means unbounded text. Filter parameters for strings are built
                    // without a length, which is how they become TEXT; a length of 50 gives
                    // "VARCHAR (50)".
                    if (pshrApplicableMaxLength == null)
                    {
                        strSql = "TEXT";
                    }
                    else
                    {
                        strSql = String.Format("VARCHAR ({0})", pshrApplicableMaxLength);
                    }
                    break;

                default:
                    throw new NotSupportedException(String.Format("Para el tipo proporcionado no se ha realizado la traducción a Sql: {0}", pobjValueType));
            }

            return strSql;
        }

        /// <summary>
        /// Maps the key type for the primary key column and ID parameters. Byte gives TINYINT, UInt
        /// gives INT and UShort gives SMALLINT; a null or any other key type gives BIGINT. A given
        /// length is written as a size before UNSIGNED, so UInt with length 11 gives "INT (11)
        /// UNSIGNED", and a null type with no length gives "BIGINT UNSIGNED".
        /// </summary>
        protected override string GenerateTraslateDbIDType(IDTypes? pobjIDType, byte? pbytIDLength)
        {
            string strSql;

            if (pobjIDType != null)
            {
                switch (pobjIDType.Value)
                {
                    case IDTypes.Byte:
                        strSql = "TINYINT";
                        break;

                    case IDTypes.UInt:
                        strSql = "INT";
                        break;

                    case IDTypes.UShort:
                        strSql = "SMALLINT";
                        break;

                    default:
                        strSql = "BIGINT";
                        break;
                }
            }
            else
            {
                strSql = "BIGINT";
            }


            // agrega el dato del tamaño si este se especifico
            if (pbytIDLength != null)
            {
                strSql += String.Format(" ({0})", pbytIDLength);
            }

            return strSql + " UNSIGNED";
        }

        /// <summary>
        /// Writes the quoted name and type, adding NOT NULL only for required members, so all other
        /// columns accept NULL. A member referencing a non-array object gets that object's key
        /// type.
        /// </summary>
        protected override void AddColumn(ref StringBuilder pstbSql, XmlMember pobjMember)
        {
            pstbSql.AppendFormat("{0}{1}{0} {2}", this.NamesSeparator, pobjMember.Name, this.GenerateTraslateDbType(pobjMember));

            if (pobjMember.Required)
            {
                pstbSql.Append(" NOT NULL");
            }
        }

        /// <summary>
        /// Every table's key column is named ID. AUTO_INCREMENT lets InsertUpdate insert without an
        /// ID and read it back with LAST_INSERT_ID; e.g. UShort with no length gives `ID` SMALLINT
        /// UNSIGNED NOT NULL AUTO_INCREMENT.
        /// </summary>
        protected override void AddPrimaryKeyColumn(ref StringBuilder pstbSql, IDTypes pobjIDType, byte? pbytIDLength)
        {
            pstbSql.AppendFormat("{0}ID{0} {1}", this.NamesSeparator, this.GenerateTraslateDbIDType(pobjIDType, pbytIDLength));
            pstbSql.Append(" NOT NULL AUTO_INCREMENT");
        }

        protected override void AddPrimaryKeyConstraint(ref StringBuilder pstbSql)
        {
            // Refers to the ID column written by AddPrimaryKeyColumn, so the two names have to
            // stay identical.
            pstbSql.AppendFormat("PRIMARY KEY ({0}ID{0})", this.NamesSeparator);
        }

        protected override void AddForeignConstraint(ref StringBuilder pstbSql, XmlObject pobjRefObject, XmlObject pobjObject)
        {
            // The local column is ID followed by pobjObject's name, the same name
            // AddForeignColumn(ref, XmlObject) gives it, and it points at the ID of pobjObject's
            // table. The constraint name joins the aliases, e.g. pobjRefObject alias Ord and
            // pobjObject alias Cus give FK_Ord_Cus.
            pstbSql.AppendFormat("CONSTRAINT {0}FK_{1}_{2}{0} FOREIGN KEY ({0}ID{3}{0}) REFERENCES {4} ({0}ID{0})", this.NamesSeparator, pobjRefObject.Alias, pobjObject.Alias, pobjObject.Name, this.GenerateTableName(pobjObject));
        }

        protected override void AddForeignConstraint(ref StringBuilder pstbSql, XmlObject pobjRefObject, XmlMember pobjMember, XmlObject pobjExtRefObject)
        {
            // When pobjRefObject is an array, the column is ID plus the referenced object's name,
            // as in the link table; otherwise it is ID plus the member name, matching
            // AddForeignColumn(ref, XmlMember, XmlObject). Aliases Ord, Prd and member alias Itm
            // give FK_Ord_Prd_Itm.
            pstbSql.AppendFormat("CONSTRAINT {0}FK_{2}_{3}_{4}{0} FOREIGN KEY ({0}ID{1}{0}) REFERENCES {5} ({0}ID{0})", this.NamesSeparator, pobjRefObject.IsArray ? pobjExtRefObject.Name : pobjMember.Name, pobjRefObject.Alias, pobjExtRefObject.Alias, pobjMember.Alias, this.GenerateTableName(pobjExtRefObject));
        }

        protected override void AddForeignColumn(ref StringBuilder pstbSql, XmlObject pobjObject)
        {
            // The column type comes from the object's IDType, cast numerically to ValueTypes, with
            // IDLength as max length and no precision; IDType.Value throws if the object has no ID
            // type.
            pstbSql.AppendFormat("{0}ID{1}{0} {2}", this.NamesSeparator, pobjObject.Name, this.GenerateTraslateDbType((ValueTypes)pobjObject.IDType.Value, pobjObject.IDLength, null, null));
        }

        protected override void AddForeignColumn(ref StringBuilder pstbSql, XmlMember pobjMember, XmlObject pobjExtRefObject)
        {
            // Names the column after the member rather than the referenced object, so two members
            // referencing the same object get distinct columns.
            pstbSql.AppendFormat("{0}ID{1}{0} {2}", this.NamesSeparator, pobjMember.Name, this.GenerateTraslateDbType((ValueTypes)pobjExtRefObject.IDType.Value, pobjExtRefObject.IDLength, null, null));
        }

        /// <summary>
        /// Emits nothing, so an OnlyOneRule leaves no trace in the MySQL schema.
        /// </summary>
        protected override void AddOnlyOneConstraint(ref StringBuilder pstbSql, OnlyOneRule pobjOnlyOneRule)
        {
            // no es posible hacerla
        }

        protected override void AddEndTable(ref StringBuilder pstbSql)
        {
            // Closes the list opened by the start-table hooks, and leaves a blank line after the
            // semicolon so that consecutive tables stay apart.
            pstbSql.Append("\n)");
            pstbSql.AppendLine(";\n");
        }

        protected override void AddAlterUniqueConstraint(ref StringBuilder pstbSql, XmlObject pobjObject, string pstrUniqueName, string[] pstrColumnNames)
        {
            // The index is named IX_ followed by the given unique name, quoted with backticks.
            pstbSql.AppendFormat("ALTER TABLE {1} ADD UNIQUE INDEX {0}IX_{2}{0} (", this.NamesSeparator, this.GenerateTableName(pobjObject), pstrUniqueName);

            foreach (string strColumnName in pstrColumnNames)
            {
                pstbSql.AppendFormat("{0}{1}{0},", NamesSeparator, strColumnName);
            }

            // Drops the comma left after the last column. This assumes at least one column name;
            // with none, the character removed is the opening parenthesis.
            pstbSql.Length -= 1;

            pstbSql.AppendLine(");");
        }

        protected override void AddAlterUniqueConstraint(ref StringBuilder pstbSql, XmlObject pobjObject, XmlMember pobjMember, XmlObject pobjRefObject, XmlObject pobjExtRefObject)
        {
            // Makes each pair of linked IDs unique in the link table, so the same link cannot be
            // stored twice. The index name joins the two aliases with a dot inside backticks,
            // which MySQL accepts in a quoted identifier.
            pstbSql.AppendFormat("ALTER TABLE {1} ADD UNIQUE INDEX {0}IX_{2}.{3}{0} ", this.NamesSeparator, this.GenerateTableNameForRefArray(pobjObject, pobjMember, pobjRefObject), pobjObject.Alias, pobjRefObject.Alias);
            // The first column is named from the member's ObjectName and the second from the
            // referenced object's Name.
            pstbSql.AppendFormat("({0}ID{1}{0},", NamesSeparator, pobjMember.ObjectName);
            pstbSql.AppendFormat("{0}ID{1}{0});", NamesSeparator, pobjExtRefObject.Name);
        }

        protected override void AddDeleteSP(string pstrSPName)
        {
            // Unlike the table and database drops, this statement ends with a newline.
            _Writer.WriteLine("DROP PROCEDURE IF EXISTS {0};", pstrSPName);
        }

        protected override void AddStartSP(XmlObject pobjObject, string pstrOperationName)
        {
            // Switching the delimiter to $$ keeps the semicolons in the body inside the procedure.
            // AddEndSP restores it, so every AddStartSP needs a matching AddEndSP, or the rest of
            // the script would be read with $$ as terminator.
            _Writer.WriteLine("DELIMITER $$");
            _Writer.Write("CREATE PROCEDURE {0}", this.GenerateSPName(pobjObject, pstrOperationName));
            // Only the parameter list is opened here; each caller writes its parameters, the
            // closing parenthesis and BEGIN.
            _Writer.Write("\n(");
        }

        protected override void AddEndSP()
        {
            _Writer.WriteLine();
            _Writer.WriteLine();
            // END $$ closes the CREATE PROCEDURE under the temporary delimiter, after which the
            // delimiter goes back to ;.
            _Writer.WriteLine("END $$");
            _Writer.WriteLine("DELIMITER ;");
            _Writer.WriteLine();
            _Writer.WriteLine();
        }

        /// <summary>
        /// Builds one optional filter parameter per member, each on its own line led by a comma so
        /// that in Select it follows the paging parameters. String members go through the
        /// name-and-type overload and get TEXT; other members take their column type. Members whose
        /// parameter comes back empty are left out, and an object with none yields an empty string.
        /// </summary>
        private string GenerateObjectParameters(XmlObject pobjObject)
        {
            string strOptional;
            StringBuilder stbSqlParams;

            stbSqlParams = new StringBuilder();

            foreach (XmlMember objMember in pobjObject.Members)
            {
                // un texto del filtro puede llevar comodines %, por lo que no se limita su largo
                strOptional = objMember.Type == ValueTypes.String ? this.GenerateSPParameter(objMember.Name, ValueTypes.String) : this.GenerateSPParameter(objMember);
                if (!string.IsNullOrEmpty(strOptional))
                {
                    stbSqlParams.Append("\n\t");
                    stbSqlParams.Append(",");
                    stbSqlParams.Append(strOptional);
                }
            }

            return stbSqlParams.ToString();
        }

        private string GenerateObjectConditionsConcat(XmlObject pobjObject, out string pstrUsing)
        {
            StringBuilder stbSqlParams;
            string strColumn;

            stbSqlParams = new StringBuilder();
            pstrUsing = string.Empty;

            // un parametro nulo no filtra; un texto se compara con LIKE (admite %), lo demas con =.
            // El valor llega a la sentencia preparada como parametro (USING), dos veces.
            foreach (XmlMember objMember in pobjObject.Members)
            {
                // Members for which GenerateColumnName returns nothing get no condition and no
                // variable.
                strColumn = GenerateColumnName(objMember, false);
                if (string.IsNullOrEmpty(strColumn))
                {
                    continue;
                }

                stbSqlParams.Append("\n\t");
                // EXECUTE ... USING binds session (@) variables, so each parameter is first copied
                // into an @ variable of its own name.
                stbSqlParams.Append(String.Format("SET @{0} = {0};", this.GenerateSPParameterName(objMember)));
                stbSqlParams.Append("\n\t");
                // Each condition has two placeholders; for a numeric column Age the text is AND (?
                // IS NULL OR `Al`.`Age` = ?). A NULL argument makes the condition true and skips
                // the filter, and String members use LIKE so % wildcards work.
                stbSqlParams.Append(String.Format("SET @strQuery = CONCAT (@strQuery, ' AND (? IS NULL OR {0}{1}{0}.{0}{2}{0} {3} ?)');", this.NamesSeparator, pobjObject.Alias, strColumn, objMember.Type == ValueTypes.String ? "LIKE" : "="));
                // The variable is listed twice to fill both placeholders, in the order the
                // conditions are appended. Two members A and B give "@A, @A, @B, @B, ", and
                // callers either trim the trailing ", " or follow it with more variables.
                pstrUsing += String.Format("@{0}, @{0}, ", this.GenerateSPParameterName(objMember));
            }

            return stbSqlParams.ToString();
        }

        #region Generacion de Stored Procedures

        protected override void AddCreateSPCount(XmlObject pobjObject)
        {
            string strUsing;

            this.AddStartSP(pobjObject, "Count");
            // los mismos filtros que Select (sin la coma inicial), para contar solo las filas que cumplen
            _Writer.Write("\n\t");
            // GenerateObjectParameters leads each parameter with a line break, tab and comma for
            // appending after earlier ones. Here the filters come first, so those characters are
            // trimmed from the start. With no filterable members the procedure takes no arguments.
            _Writer.Write(GenerateObjectParameters(pobjObject).TrimStart('\n', '\t', ','));
            _Writer.WriteLine("\n)");
            _Writer.WriteLine("BEGIN");
            _Writer.Write("\n\t");
            // WHERE 1 = 1 gives every appended condition a valid place to begin with AND, and
            // still stands when no condition follows.
            _Writer.WriteLine("SET @strQuery = 'SELECT COUNT(ID) AS {1}{2}_Count{1} FROM {0} AS {1}{2}{1} WHERE 1 = 1';", this.GenerateTableName(pobjObject), this.NamesSeparator, pobjObject.Alias);
            _Writer.Write(GenerateObjectConditionsConcat(pobjObject, out strUsing));
            _Writer.Write("\n\t");
            _Writer.Write("PREPARE QUERY FROM @strQuery;");
            _Writer.Write("\n\t");
            // The trailing ", " of the variable list is trimmed. With no conditions the list is
            // empty and EXECUTE runs without USING, which cannot be followed by an empty list.
            _Writer.Write(strUsing.Length == 0 ? "EXECUTE QUERY;" : "EXECUTE QUERY USING {0};", strUsing.TrimEnd(',', ' '));
            this.AddEndSP();
        }

        /// <summary>
        /// Builds a paged, filtered SELECT as a prepared statement, taking offset, row count, an
        /// optional column list and then the member filters. The literal names pPageOffSet,
        /// pPageRowCount and pCustomFields in the body have to match the names
        /// GenerateSPParameterName gives PageOffSet, PageRowCount and CustomFields.
        /// </summary>
        protected override void AddCreateSPSelect(XmlObject pobjObject)
        {
            string strUsing;

            AddStartSP(pobjObject, "Select");
            _Writer.Write("\n\t");
            // No precision is passed for the paging parameters, so both come out as INT UNSIGNED.
            _Writer.Write(GenerateSPParameter("PageOffSet", ValueTypes.UnsignedInteger));
            _Writer.Write("\n\t");
            _Writer.Write(",");
            _Writer.Write(GenerateSPParameter("PageRowCount", ValueTypes.UnsignedInteger));
            _Writer.Write("\n\t");
            _Writer.Write(",");
            _Writer.Write(GenerateSPParameter("CustomFields", ValueTypes.String));
            _Writer.Write(GenerateObjectParameters(pobjObject));
            _Writer.WriteLine("\n)");
            _Writer.WriteLine("BEGIN");

            _Writer.Write("\n\t");
            // The query is built in a session variable because PREPARE takes its text from a
            // literal or a user variable.
            _Writer.WriteLine("SET @strQuery = 'SELECT';");
            _Writer.Write("\n\t");
            // When pCustomFields is given, its text replaces the generated column list as is, so
            // the caller chooses the columns; otherwise GenerateListColumns supplies them.
            _Writer.Write("IF {0}pCustomFields IS NOT NULL THEN", ParamsSeparator);
            _Writer.Write("\n\t\t");
            _Writer.Write("SET @strQuery = CONCAT (@strQuery, ' ', {0}pCustomFields);", ParamsSeparator);
            _Writer.Write("\n\t");
            _Writer.WriteLine("ELSE");
            _Writer.Write("\n\t\t");
            // The generated column list is written inside a single-quoted SQL literal, so it must
            // not contain a single quote.
            _Writer.Write("SET @strQuery = CONCAT (@strQuery, '");
            _Writer.Write(this.GenerateListColumns(pobjObject));
            _Writer.WriteLine("');");
            _Writer.Write("\n\t");
            _Writer.WriteLine("END IF;");

            _Writer.Write("\n\t");
            _Writer.Write("SET @strQuery = CONCAT (@strQuery, '"); // inicia el concatenado de la porcion de código
            _Writer.Write(" FROM {0} AS {1}{2}{1}", this.GenerateTableName(pobjObject), NamesSeparator, pobjObject.Alias);
            // WHERE 1 = 1 lets the filters from GenerateObjectConditionsConcat each start with
            // AND, whether or not any follow.
            _Writer.WriteLine(" WHERE 1 = 1');"); // termina el código acumulado de la funcion CONCAT

            _Writer.Write(GenerateObjectConditionsConcat(pobjObject, out strUsing));

            _Writer.Write("\n\t");
            _Writer.WriteLine("SET @strQuery = CONCAT (@strQuery, ' LIMIT ?, ?');"); // agrega el limite segun sea el caso
            _Writer.Write("\n\t");
            // LIMIT takes the offset first and the row count second, so those variables are bound
            // last in that order; offset 20 with row count 10 returns rows 21 to 30.
            _Writer.Write("SET @intPageOffSet = pPageOffSet;");
            _Writer.Write("\n\t");
            _Writer.Write("SET @intPageRowCount = pPageRowCount;");
            _Writer.Write("\n\t");
            _Writer.Write("PREPARE QUERY FROM @strQuery;");
            _Writer.Write("\n\t");
            // strUsing already ends with ", " when filters exist, so the paging variables follow
            // it directly; with no filters it is empty and only the two paging variables are
            // bound.
            _Writer.Write("EXECUTE QUERY USING {0}@intPageOffSet, @intPageRowCount;", strUsing);
            AddEndSP();
        }

        protected override void AddCreateSPDeleteByID(XmlObject pobjObject)
        {
            // The ID parameter's basic name defaults to ID, and the WHERE clause reads it as pID,
            // ParamsSeparator being empty.
            AddStartSP(pobjObject, "DeleteByID");
            _Writer.Write("\n\t");
            _Writer.Write(GenerateSPParameterID(pobjObject.IDType, pobjObject.IDLength));
            _Writer.WriteLine("\n)");
            _Writer.WriteLine("BEGIN");
            _Writer.Write("\n\t");
            _Writer.Write("DELETE FROM {0} WHERE ID = {1}pID;", GenerateTableName(pobjObject), ParamsSeparator);
            AddEndSP();
        }

        protected override void AddCreateSPSelectByID(XmlObject pobjObject)
        {
            AddStartSP(pobjObject, "SelectByID");
            _Writer.Write("\n\t");
            // The parameter is declared INOUT under the basic name intID, and the WHERE clause
            // reads it as pintID.
            _Writer.Write(GenerateSPParameterID("intID", pobjObject.IDType, pobjObject.IDLength, ParameterDirection.InputOutput));
            _Writer.WriteLine("\n)");
            _Writer.WriteLine("BEGIN");
            _Writer.Write("\n\t");
            _Writer.Write("SELECT");
            _Writer.Write(GenerateListColumns(pobjObject));
            _Writer.Write("\n\t");
            _Writer.Write("FROM {0} AS {1}{2}{1}", GenerateTableName(pobjObject), NamesSeparator, pobjObject.Alias);
            _Writer.Write("\n\t");
            _Writer.Write("WHERE ID = {0}pintID;", ParamsSeparator);

            AddEndSP();
        }

        protected override void AddCreateSPSelectList(XmlObject pobjObject)
        {
            if (!pobjObject.HasNameMember || !pobjObject.HasAbreviatureMember)
            {
                // si el objeto no tiene el campo nombre y abreviatura no genera la lista
                return;
            }

            AddStartSP(pobjObject, "SelectList");
            // The procedure takes no parameters, so the list is closed straight after AddStartSP
            // opened it.
            _Writer.Write("\n)");
            _Writer.WriteLine("BEGIN");
            _Writer.Write("\n\t");
            _Writer.Write("SELECT");
            _Writer.Write(GenerateListColumns(pobjObject));

            _Writer.Write("\n\t");
            _Writer.Write("FROM");
            _Writer.Write("\n\t\t");
            _Writer.Write("{0} AS {1}{2}{1}", this.GenerateTableName(pobjObject), NamesSeparator, pobjObject.Alias);

            _Writer.Write("\n\t");
            // Rows are ordered by the abbreviation member's column, qualified with the table alias
            // and read through the object's indexer.
            _Writer.Write("ORDER BY {0}{1}{0}.{0}{2}{0};", NamesSeparator, pobjObject.Alias, pobjObject[pobjObject.AbreviatureMember].Name);
            AddEndSP();
        }

        /// <summary>
        /// Generates an upsert. The ID is INOUT, followed by one parameter per member. If a row
        /// with that ID exists it is updated; otherwise a row is inserted and the new
        /// auto-increment value is written back into the ID. A caller passing NULL as ID always
        /// takes the insert branch, since ID = NULL matches no row, and gets the new key back.
        /// </summary>
        protected override void AddCreateSPInsertUpdate(XmlObject pobjObject)
        {
            bool blnNeedsComma;
            string strMember;

            AddStartSP(pobjObject, "InsertUpdate");
            _Writer.Write("\n\t");
            _Writer.Write(GenerateSPParameterID(pobjObject.IDType, pobjObject.IDLength, ParameterDirection.InputOutput));

            foreach (XmlMember objMember in pobjObject.Members)
            {
                strMember = GenerateSPParameter(objMember);
                if (!string.IsNullOrEmpty(strMember))
                {
                    _Writer.Write("\n\t");
                    _Writer.Write(",{0}", strMember);
                }
            }

            _Writer.WriteLine("\n)");
            _Writer.WriteLine("BEGIN");
            _Writer.Write("\n\t");
            _Writer.WriteLine("IF EXISTS (SELECT 1 FROM {1} WHERE ID = {0}pID) THEN", ParamsSeparator, GenerateTableName(pobjObject));
            _Writer.Write("\n\t\t");
            _Writer.Write("UPDATE {0} SET", GenerateTableName(pobjObject));

            // blnNeedsComma writes a comma before every item but the first, so no trailing comma
            // is left when members are skipped; it is reset before each of the three lists.
            blnNeedsComma = false;
            foreach (XmlMember objMember in pobjObject.Members)
            {
                // Nothing is written between the text GenerateColumnName returns for true and the
                // parameter name, so any separator between them comes from that call.
                strMember = GenerateColumnName(objMember, true);
                if (!string.IsNullOrEmpty(strMember))
                {
                    _Writer.Write("\n\t\t\t");
                    if (blnNeedsComma)
                    {
                        _Writer.Write(",");
                    }

                    _Writer.Write(strMember);
                    _Writer.Write(this.GenerateSPParameterName(objMember));

                    blnNeedsComma = true;
                }
            }

            _Writer.Write("\n\t\t");
            _Writer.WriteLine("WHERE ID = {0}pID;", ParamsSeparator);

            _Writer.Write("\n\t");
            _Writer.WriteLine("ELSE");
            _Writer.Write("\n\t\t");
            _Writer.Write("INSERT INTO {0}", GenerateTableName(pobjObject));
            _Writer.Write("\n\t\t(");

            blnNeedsComma = false;
            foreach (XmlMember objMember in pobjObject.Members)
            {
                // The column list and the VALUES list skip members by different tests, empty
                // column name here and empty parameter name below; they must skip the same members
                // or the counts will not match.
                strMember = GenerateColumnName(objMember, false);
                if (!string.IsNullOrEmpty(strMember))
                {
                    _Writer.Write("\n\t\t\t");
                    if (blnNeedsComma)
                    {
                        _Writer.Write(",");
                    }
                    _Writer.Write(strMember);
                    blnNeedsComma = true;
                }
            }

            _Writer.Write("\n\t\t)");
            _Writer.Write("\n\t\t");
            _Writer.Write("VALUES");
            _Writer.Write("\n\t\t(");
            blnNeedsComma = false;
            foreach (XmlMember objMember in pobjObject.Members)
            {
                strMember = GenerateSPParameterName(objMember);
                if (!string.IsNullOrEmpty(strMember))
                {
                    _Writer.Write("\n\t\t\t");
                    if (blnNeedsComma)
                    {
                        _Writer.Write(",");
                    }
                    _Writer.Write(strMember);
                    blnNeedsComma = true;
                }
            }
            _Writer.Write("\n\t\t)");
            _Writer.WriteLine(";");
            _Writer.Write("\n\t");
            // LAST_INSERT_ID returns the AUTO_INCREMENT value generated by this connection's last
            // insert, which goes back to the caller through the INOUT ID.
            _Writer.WriteLine("SET {0}pID = (SELECT LAST_INSERT_ID ());", ParamsSeparator);
            _Writer.Write("\n\t");
            _Writer.Write("END IF;");
            AddEndSP();
        }

        /// <summary>
        /// Adds one link between an object and a referenced object in the array member's link
        /// table. The parameters are built from ID plus each object's name, and the VALUES clause
        /// reads them as pID plus that name. The table name takes the object GetObjectBy returns
        /// for the member.
        /// </summary>
        protected override void AddCreateSPInsertArray(XmlObject pobjObject, XmlMember pobjMember, XmlObject pobjExtRefObject)
        {
            AddStartSP(pobjObject, "Insert_ArrayOf" + pobjMember.Alias);
            _Writer.Write("\n\t");
            _Writer.Write(GenerateSPParameterID("ID" + pobjObject.Name, pobjObject.IDType, pobjObject.IDLength));
            _Writer.Write("\n\t");
            _Writer.Write(",");
            _Writer.Write(GenerateSPParameterID("ID" + pobjExtRefObject.Name, pobjExtRefObject.IDType, pobjExtRefObject.IDLength));
            _Writer.WriteLine("\n)");
            _Writer.WriteLine("BEGIN");
            _Writer.Write("\n\t");
            _Writer.Write("INSERT INTO {0}", GenerateTableNameForRefArray(pobjObject, pobjMember, this.ObjectSetManager.GetObjectBy(pobjMember)));
            _Writer.Write("\n\t(");
            _Writer.Write("\n\t\t");
            _Writer.Write("ID{0}, ID{1}", pobjObject.Name, pobjExtRefObject.Name);
            _Writer.Write("\n\t)");
            _Writer.Write("\n\t");
            _Writer.Write("VALUES");
            _Writer.Write("\n\t(");
            _Writer.Write("\n\t\t");
            _Writer.Write("{0}pID{1}, {0}pID{2}", ParamsSeparator, pobjObject.Name, pobjExtRefObject.Name);
            _Writer.Write("\n\t)");
            _Writer.WriteLine(";");
            AddEndSP();
        }

        protected override void AddCreateSPDeleteArrayByRef(XmlObject pobjObject, XmlMember pobjMember, XmlObject pobjExtRefObject)
        {
            // Removes every link pointing at one referenced object, matching on the column ID plus
            // that object's name; the procedure name ends with By and the referenced alias.
            this.AddStartSP(pobjObject, "Delete_ArrayOf" + pobjMember.Alias + "By" + pobjExtRefObject.Alias);
            _Writer.Write("\n\t");
            _Writer.Write(this.GenerateSPParameterID("ID" + pobjExtRefObject.Name, pobjExtRefObject.IDType, pobjExtRefObject.IDLength));
            _Writer.WriteLine("\n)");
            _Writer.WriteLine("BEGIN");
            _Writer.Write("\n\t");
            _Writer.Write("DELETE FROM {0} WHERE ID{1} = pID{1};", GenerateTableNameForRefArray(pobjObject, pobjMember, this.ObjectSetManager.GetObjectBy(pobjMember)), pobjExtRefObject.Name);

            this.AddEndSP();
        }

        protected override void AddCreateSPDeleteArrayBySelf(XmlObject pobjObject, XmlMember pobjMember, XmlObject pobjExtRefObject)
        {
            // Removes every link owned by one object, matching on the column ID plus that object's
            // name.
            this.AddStartSP(pobjObject, "Delete_ArrayOf" + pobjMember.Alias + "By" + pobjObject.Alias);
            _Writer.Write("\n\t");
            _Writer.Write(this.GenerateSPParameterID("ID" + pobjObject.Name, pobjObject.IDType, pobjObject.IDLength));
            _Writer.WriteLine("\n)");
            _Writer.WriteLine("BEGIN");
            _Writer.Write("\n\t");
            _Writer.Write("DELETE FROM {0} WHERE ID{1} = pID{1};", GenerateTableNameForRefArray(pobjObject, pobjMember, this.ObjectSetManager.GetObjectBy(pobjMember)), pobjObject.Name);

            this.AddEndSP();
        }

        /// <summary>
        /// Returns the referenced objects linked to one owner: the referenced table is joined to
        /// the link table, aliased AxB, on its ID and filtered by the owner's ID. The WHERE clause
        /// reads pID plus the owner's name, so GenerateSPParameterID(XmlObject) has to name its
        /// parameter from ID plus that name.
        /// </summary>
        protected override void AddCreateSPSelectRefArrayByMe(XmlObject pobjObject, XmlMember pobjMember, XmlObject pobjExtRefObject)
        {
            this.AddStartSP(pobjObject, "SelectRefArrayOf_" + pobjMember.Alias + "_By_" + pobjObject.Alias);
            _Writer.Write("\n\t");
            _Writer.Write(this.GenerateSPParameterID(pobjObject));
            _Writer.WriteLine("\n)");
            _Writer.WriteLine("BEGIN");
            _Writer.Write("\n\t");
            _Writer.Write("SELECT");
            _Writer.Write(this.GenerateListColumns(pobjExtRefObject));
            _Writer.Write("\n\t");
            _Writer.Write("FROM {0} AS {1}{2}{1}", GenerateTableName(pobjExtRefObject), NamesSeparator, pobjExtRefObject.Alias);
            _Writer.Write("\n\t");
            _Writer.Write("INNER JOIN {0} AS {1}AxB{1}", GenerateTableNameForRefArray(pobjObject, pobjMember, this.ObjectSetManager.GetObjectBy(pobjMember)), NamesSeparator);
            _Writer.Write("\n\t\t");
            _Writer.Write("ON {1}.{0}ID{0} = {0}AxB{0}.{0}ID{2}{0}", NamesSeparator, pobjExtRefObject.Alias, pobjExtRefObject.Name);
            _Writer.Write("\n\t");
            _Writer.Write("WHERE {0}AxB{0}.{0}ID{1}{0} = {2}pID{1};", NamesSeparator, pobjObject.Name, ParamsSeparator);

            this.AddEndSP();
        }

        protected override void AddCreateSPSelectArraySelfByRef(XmlObject pobjObject, XmlMember pobjMember, XmlObject pobjExtRefObject)
        {
            // The reverse lookup: the owners linked to one referenced object, joining on the
            // owner's ID and filtering on the referenced object's column in the link table.
            this.AddStartSP(pobjObject, "SelectSelfArrayOf_" + pobjObject.Alias + "_By_" + pobjMember.Alias);
            _Writer.Write("\n\t");
            _Writer.Write(this.GenerateSPParameterID(pobjExtRefObject));
            _Writer.WriteLine("\n)");
            _Writer.WriteLine("BEGIN");
            _Writer.Write("\n\t");
            _Writer.Write("SELECT");
            _Writer.Write(this.GenerateListColumns(pobjObject));
            _Writer.Write("\n\t");
            _Writer.Write("FROM {0} AS {1}{2}{1}", GenerateTableName(pobjObject), NamesSeparator, pobjObject.Alias);
            _Writer.Write("\n\t");
            _Writer.Write("INNER JOIN {0} AS {1}AxB{1}", GenerateTableNameForRefArray(pobjObject, pobjMember, this.ObjectSetManager.GetObjectBy(pobjMember)), NamesSeparator);
            _Writer.Write("\n\t\t");
            _Writer.Write("ON {1}.{0}ID{0} = {0}AxB{0}.{0}ID{2}{0}", NamesSeparator, pobjObject.Alias, pobjObject.Name);
            _Writer.Write("\n\t");
            _Writer.Write("WHERE {0}AxB{0}.{0}ID{1}{0} = {2}pID{1};", NamesSeparator, pobjExtRefObject.Name, ParamsSeparator);

            this.AddEndSP();
        }

        #endregion

        #region Generacion de parametros para SP

        /// <summary>
        /// The shorter overloads fill in Input as direction and, where no name is given, null,
        /// which the four-argument form turns into ID.
        /// </summary>
        protected override string GenerateSPParameterID(string pstrBasicParameterName, IDTypes? pobjIDType, byte? pbytIDLength)
        {
            return this.GenerateSPParameterID(pstrBasicParameterName, pobjIDType, pbytIDLength, ParameterDirection.Input);
        }
        protected override string GenerateSPParameterID(IDTypes? pobjIDType, byte? pbytIDLength)
        {
            return this.GenerateSPParameterID(null, pobjIDType, pbytIDLength, ParameterDirection.Input);
        }
        protected override string GenerateSPParameterID(IDTypes? pobjIDType, byte? pbytIDLength, ParameterDirection penuParameterDirection)
        {
            return this.GenerateSPParameterID(null, pobjIDType, pbytIDLength, penuParameterDirection);
        }
        protected override string GenerateSPParameterID(string pstrBasicParameterName, IDTypes? pobjIDType, byte? pbytIDLength, ParameterDirection penuParameterDirection)
        {
            if (string.IsNullOrEmpty(pstrBasicParameterName))
            {
                // si no se proporciona se da por entendido que el valor e id es el mismo del parametro del objeto
                pstrBasicParameterName = "ID";
            }

            // e.g. a null name, InputOutput, UInt and no length give INOUT, the converted name of
            // ID, then INT UNSIGNED.
            return String.Format("{0} {1}", this.GenerateStartSPParameter(pstrBasicParameterName, penuParameterDirection), this.GenerateTraslateDbIDType(pobjIDType, pbytIDLength));
        }

        /// <summary>
        /// These overloads add a null length, Input as direction and a null default, and all end in
        /// the five-argument form.
        /// </summary>
        protected override string GenerateSPParameter(string pstrBasicParameterName, ValueTypes pobjValueType)
        {
            return GenerateSPParameter(pstrBasicParameterName, pobjValueType, null);
        }
        protected override string GenerateSPParameter(string pstrBasicParameterName, ValueTypes pobjValueType, ushort? pshrMaxLength)
        {
            return GenerateSPParameter(pstrBasicParameterName, pobjValueType, pshrMaxLength, ParameterDirection.Input);
        }
        protected override string GenerateSPParameter(string pstrBasicParameterName, ValueTypes pobjValueType, ushort? pshrMaxLength, ParameterDirection penuParameterDirection)
        {
            return GenerateSPParameter(pstrBasicParameterName, pobjValueType, pshrMaxLength, penuParameterDirection, null);
        }
        /// <summary>
        /// Declares a parameter from a name and value type with no precision or scale, so numeric
        /// types carry no size. An empty name returns an empty string, which callers take as no
        /// parameter.
        /// </summary>
        protected override string GenerateSPParameter(string pstrBasicParameterName, ValueTypes pobjValueType, ushort? pshrMaxLength, ParameterDirection penuParameterDirection, string pstrDefaultValue)
        {
            string strSql;

            strSql = this.GenerateStartSPParameter(pstrBasicParameterName, penuParameterDirection);

            if (string.IsNullOrEmpty(strSql))
            {
                return string.Empty;
            }
            return String.Format("{0} {1}", strSql, this.GenerateTraslateDbType(pobjValueType, pshrMaxLength, null, null));
        }

        /// <summary>
        /// These overloads add Input as direction and a null default for the member form.
        /// </summary>
        protected override string GenerateSPParameter(XmlMember pobjMember)
        {
            return GenerateSPParameter(pobjMember, ParameterDirection.Input);
        }
        protected override string GenerateSPParameter(XmlMember pobjMember, ParameterDirection penuParameterDirection)
        {
            return GenerateSPParameter(pobjMember, penuParameterDirection, null);
        }
        protected override string GenerateSPParameter(XmlMember pobjMember, ParameterDirection penuParameterDirection, string pstrDefaultValue)
        {
            // The name from GenerateSPParameterName(member, false) is then passed through
            // GenerateStartSPParameter, which applies the string overload of
            // GenerateSPParameterName to it as well.
            string strName = this.GenerateSPParameterName(pobjMember, false);

            // un miembro arreglo no tiene parametro (ni tipo que traducir)
            if (string.IsNullOrEmpty(strName))
            {
                return string.Empty;
            }

            // el tipo es el de la columna del miembro, con su precision y escala
            return String.Format("{0} {1}", this.GenerateStartSPParameter(strName, penuParameterDirection), this.GenerateTraslateDbType(pobjMember));
        }

        /// <summary>
        /// Builds the direction keyword and converted name. Input adds no keyword because MySQL
        /// parameters are IN by default, and ReturnValue throws NotSupportedException since MySQL
        /// procedures have no such parameter. An empty basic name returns an empty string before
        /// any conversion.
        /// </summary>
        protected override string GenerateStartSPParameter(string pstrBasicParameterName, ParameterDirection penuParameterDirection)
        {
            string strSql;

            if (string.IsNullOrEmpty(pstrBasicParameterName))
            {
                return string.Empty;
            }
            pstrBasicParameterName = this.GenerateSPParameterName(pstrBasicParameterName);

            switch (penuParameterDirection)
            {
                case ParameterDirection.InputOutput:
                    strSql = "INOUT ";
                    break;
                case ParameterDirection.Output:
                    strSql = "OUT ";
                    break;
                case ParameterDirection.ReturnValue:
                    throw new NotSupportedException(String.Format("Solo son soportados los parametros del tipo IN, OUT e INOUT: {0}", pstrBasicParameterName));
                case ParameterDirection.Input:
                default:
                    strSql = string.Empty;
                    break;
            }

            return String.Format("{0}{1}", strSql, pstrBasicParameterName);
        }

        #endregion
        #endregion
    }
}
