/*
 * Builds MySQL DDL text by overriding the DbGenerator hooks. Each hook appends one fragment to the
 * StringBuilder it is given and returns nothing. Identifiers are wrapped in backticks. A table is
 * addressed as the database name plus one quoted identifier that joins the set name and object
 * name with a dot. Member value types are translated to MySQL column types, with optional
 * precision, scale and length. Primary keys are unsigned auto-increment ID columns, and foreign
 * keys point at the ID column of another table.
 */
using System;
using System.Linq;
using System.Text;
using SELTETEC.Object.XmlRepresenter.Rules;


namespace SELTETEC.Object.XmlRepresenter.Db
{
    /// <summary>
    /// Define un generador de base de datos para MySQL
    /// </summary>
    public class MySqlDbGenerator : DbGenerator
    {
        private const Byte NUMERIC_MAXLENGTH = 65;

        private const Char NAMES_SEPARATOR = '`';
        private const Char COMMENTS_SEPARATOR = '-';

        /// <summary>
        /// Inicializa una instancia de la clase <see cref="MySqlDbGenerator"/>
        /// </summary>
        /// <param name="pobjDbProvider">Proveedor de la base de datos</param>
        /// <param name="pstrDataBaseName">Nombre de la base de datos</param>
        public MySqlDbGenerator(DbProvider pobjDbProvider, String pstrDataBaseName)
            : base(pobjDbProvider, pstrDataBaseName, NAMES_SEPARATOR, COMMENTS_SEPARATOR) { }

        // Database

        protected override void AddDeleteDataBase(ref StringBuilder pstbSql)
        {
            // IF EXISTS turns this into a no-op when the database is absent. Unlike the table
            // statements, the database name is written here without backticks.
            pstbSql.AppendFormat("DROP DATABASE IF EXISTS {0};", this.DataBaseName);
        }

        protected override void AddCreateDataBase(ref StringBuilder pstbSql)
        {
            // IF NOT EXISTS keeps the statement from failing when the database already exists, so
            // the script can be rerun.
            pstbSql.AppendFormat("CREATE DATABASE IF NOT EXISTS {0};", this.DataBaseName);
        }

        // Table

        private void AddNumericInfo(ref StringBuilder pstbSql, Byte? pbytNumericPrecision, Byte? pbytNumericScale)
        {
            // Scale is only written when precision is present. Precision 10 with scale 2 gives "
            // (10, 2)", precision 10 alone gives " (10)", and a scale with no precision writes
            // nothing.
            if (pbytNumericPrecision.HasValue)
            {
                pstbSql.AppendFormat(" ({0}", pbytNumericPrecision.Value.ToString());
                if (pbytNumericScale.HasValue)
                {
                    pstbSql.AppendFormat(", {0}", pbytNumericScale.Value.ToString());
                }
                pstbSql.Append(")");
            }
        }

        protected override void AddDeleteTable(ref StringBuilder pstbSql, String pstrSetName, String pstrObjectName)
        {
            // The set and object names share one quoted identifier. Database "Shop", set "Sales"
            // and object "Order" give `Shop`.`Sales.Order`, a single table name that contains a
            // dot, not a schema path.
            pstbSql.AppendFormat("DROP TABLE IF EXISTS {0}{1}{0}.{0}{2}.{3}{0};", this.NamesSeparator, this.DataBaseName, pstrSetName, pstrObjectName);
        }

        protected override void AddStartTable(ref StringBuilder pstbSql, String pstrSetName, String pstrObjectName)
        {
            // Leaves the column list open after "(" and a newline. AddEndTable appends the
            // matching ")".
            pstbSql.AppendFormat("CREATE TABLE IF NOT EXISTS {0}{1}{0}.{0}{2}.{3}{0}\n(", this.NamesSeparator, this.DataBaseName, pstrSetName, pstrObjectName);
        }

        /// <summary>
        /// Signedness is carried by the value type, not by a flag. The unsigned variants reuse the
        /// signed keyword and append " UNSIGNED" after any precision. For example, UnsignedShort
        /// with precision 5 gives "SMALLINT (5) UNSIGNED".
        /// </summary>
        protected override void AddTraslateDbType(ref StringBuilder pstbSql, ValueTypes pobjValueType, UInt16? pshrApplicableMaxLength, Byte? pbytNumericPrecision, Byte? pbytNumericScale)
        {
            switch (pobjValueType)
            {
                case ValueTypes.Bool:
                    pstbSql.Append("BOOLEAN");
                    break;
                case ValueTypes.Byte:
                    // Byte is always unsigned. With precision 3 it becomes "TINYINT (3) UNSIGNED".
                    pstbSql.Append("TINYINT");
                    this.AddNumericInfo(ref pstbSql, pbytNumericPrecision, pbytNumericScale);
                    pstbSql.Append(" UNSIGNED");
                    break;
                case ValueTypes.Date:
                    pstbSql.Append("DATE");
                    break;
                case ValueTypes.DateTime:
                    pstbSql.Append("DATETIME");
                    break;
                case ValueTypes.Decimal:
                    pstbSql.Append("DECIMAL");
                    this.AddNumericInfo(ref pstbSql, pbytNumericPrecision, pbytNumericScale);
                    break;
                case ValueTypes.Double:
                    pstbSql.Append("DOUBLE");
                    this.AddNumericInfo(ref pstbSql, pbytNumericPrecision, pbytNumericScale);
                    break;
                case ValueTypes.Float:
                    pstbSql.Append("FLOAT");
                    this.AddNumericInfo(ref pstbSql, pbytNumericPrecision, pbytNumericScale);
                    break;
                case ValueTypes.Integer:
                    pstbSql.Append("INT");
                    this.AddNumericInfo(ref pstbSql, pbytNumericPrecision, pbytNumericScale);
                    break;
                case ValueTypes.Long:
                    pstbSql.Append("BIGINT");
                    this.AddNumericInfo(ref pstbSql, pbytNumericPrecision, pbytNumericScale);
                    break;
                case ValueTypes.Short:
                    // Short writes a bare SMALLINT, and its precision and scale are not used.
                    pstbSql.Append("SMALLINT");
                    break;
                case ValueTypes.UnsignedInteger:
                    pstbSql.Append("INT");
                    this.AddNumericInfo(ref pstbSql, pbytNumericPrecision, pbytNumericScale);
                    pstbSql.Append(" UNSIGNED");
                    break;
                case ValueTypes.UnsignedLong:
                    pstbSql.Append("BIGINT");
                    this.AddNumericInfo(ref pstbSql, pbytNumericPrecision, pbytNumericScale);
                    pstbSql.Append(" UNSIGNED");
                    break;
                case ValueTypes.UnsignedShort:
                    pstbSql.Append("SMALLINT");
                    this.AddNumericInfo(ref pstbSql, pbytNumericPrecision, pbytNumericScale);
                    pstbSql.Append(" UNSIGNED");
                    break;
                case ValueTypes.String:
                    // A missing max length maps to unbounded TEXT. A length of 50 gives "VARCHAR
                    // (50)".
                    if (!pshrApplicableMaxLength.HasValue)
                    {
                        pstbSql.Append("TEXT");
                    }
                    else
                    {
                        pstbSql.Append("VARCHAR");
                        pstbSql.AppendFormat(" ({0})", pshrApplicableMaxLength);
                    }
                    break;
                // Any other value type appends no type at all, so the column name is left with
                // nothing after it.
                default:
                    break;
            }
        }

        protected override void AddColumn(ref StringBuilder pstbSql, XmlMember pobjMember)
        {
            pstbSql.AppendFormat("{0}{1}{0} ", this.NamesSeparator, pobjMember.Name);
            // Reading Type.Value throws InvalidOperationException when the member has no type.
            this.AddTraslateDbType(ref pstbSql, pobjMember.Type.Value, pobjMember.ApplicableMaxLength, pobjMember.NumericPrecision, pobjMember.NumericScale);
            // Only required members get NOT NULL. Other columns keep MySQL's default nullability.
            // No trailing comma is written here.
            if (pobjMember.Required)
            {
                pstbSql.Append(" NOT NULL");
            }
        }

        protected override void AddPrimaryKeyColumn(ref StringBuilder pstbSql, IDTypes pobjIDType, Byte? pbytIDLength)
        {
            pstbSql.AppendFormat("{0}ID{0} ", this.NamesSeparator);
            // The ID type picks only the integer keyword. Any unlisted IDTypes value leaves the
            // keyword out but still writes the length and the suffix.
            switch (pobjIDType)
            {
                case IDTypes.Byte:
                    pstbSql.Append("TINYINT");
                    break;
                case IDTypes.UInt:
                    pstbSql.Append("INT");
                    break;
                case IDTypes.ULong:
                    pstbSql.Append("BIGINT");
                    break;
                case IDTypes.UShort:
                    pstbSql.Append("SMALLINT");
                    break;
                default:
                    break;
            }
            if (pbytIDLength != null)
            {
                // IDTypes.Byte with length 3 produces "`ID` TINYINT (3) UNSIGNED NOT NULL
                // AUTO_INCREMENT".
                pstbSql.AppendFormat(" ({0})", pbytIDLength);
            }
            // Every primary key is unsigned, non-null and auto-incremented, whatever the ID type.
            pstbSql.Append(" UNSIGNED NOT NULL AUTO_INCREMENT");
        }

        protected override void AddPrimaryKeyConstraint(ref StringBuilder pstbSql)
        {
            // The column name must match the one written by AddPrimaryKeyColumn, because foreign
            // keys elsewhere reference this same `ID`.
            pstbSql.AppendFormat("PRIMARY KEY ({0}ID{0})", this.NamesSeparator);
        }

        /// <summary>
        /// The referenced table is always the external object's own table, `db`.`ExtSet.ExtName`,
        /// and the constraint targets its `ID` column.
        /// </summary>
        protected override void AddForeignConstraint(ref StringBuilder pstbSql, XmlObject pobjRefObject, XmlMember pobjRefMember, XmlObject pobjExtRefObject)
        {
            // The column is "ID" plus the member's Name for a reference member, and "ID" plus the
            // referenced object's Name in a collection's link table (whose member is the array).
            // With set S, aliases A, B and member alias C, the constraint name is FK_S.A_B_C: an
            // alias is unique only inside its set, while the name must be unique in the database.
            pstbSql.AppendFormat("CONSTRAINT {0}FK_{8}.{2}_{3}_{4}{0} FOREIGN KEY ({0}ID{6}{0}) REFERENCES {0}{7}{0}.{0}{5}.{1}{0} ({0}ID{0})",
                this.NamesSeparator, pobjExtRefObject.Name, pobjRefObject.Alias, pobjExtRefObject.Alias, pobjRefMember.Alias, pobjExtRefObject.SetName,
                pobjRefMember.CustomType == pobjExtRefObject.Name ? pobjRefMember.Name : pobjExtRefObject.Name, this.DataBaseName, pobjRefObject.SetName);
        }
        /// <summary>
        /// This overload references pobjRefObject's table. The column is "ID" plus that object's
        /// Name, and the constraint name uses the object's own set. Set "Sales", Name "Order",
        /// Alias "O" and external alias "L" give CONSTRAINT `FK_Sales.O_L` FOREIGN KEY (`IDOrder`)
        /// REFERENCES `db`.`Sales.Order` (`ID`).
        /// </summary>
        protected override void AddForeignConstraint(ref StringBuilder pstbSql, XmlObject pobjRefObject, String pstrExtRefObjectAlias)
        {
            pstbSql.AppendFormat("CONSTRAINT {0}FK_{4}.{2}_{3}{0} FOREIGN KEY ({0}ID{1}{0}) REFERENCES {0}{5}{0}.{0}{4}.{1}{0} ({0}ID{0})",
                this.NamesSeparator, pobjRefObject.Name, pobjRefObject.Alias, pstrExtRefObjectAlias, pobjRefObject.SetName, this.DataBaseName);
        }

        protected override void AddOnlyOneConstraint(ref StringBuilder pstbSql, OnlyOneRule pobjOnlyOneRule)
        {
            // Nothing to do (so no comma either). MySQL doesn't support Groups
        }

        /// <summary>
        /// The rule's members are left unconstrained in the generated table, so duplicates are
        /// accepted by the database.
        /// </summary>
        protected override void AddUniqueConstraint(ref StringBuilder pstbSql, UniqueRule pobjUniqueRule)
        {
            // Nothing to do (so no comma either). MySQL doesn't support Groups
        }

        /// <summary>
        /// Unlike AddColumn, no NOT NULL is appended, so a foreign column is nullable under MySQL
        /// defaults. Its type goes through the same translation as a regular member.
        /// </summary>
        protected override void AddForeignColumn(ref StringBuilder pstbSql, String pstrColumnName, ValueTypes pobjValueType, UInt16? pshrApplicableLength, Byte? pbytNumericPrecision, Byte? pbytNumericScale)
        {
            pstbSql.AppendFormat("{0}{1}{0} ", this.NamesSeparator, pstrColumnName);
            this.AddTraslateDbType(ref pstbSql, pobjValueType, pshrApplicableLength, pbytNumericPrecision, pbytNumericScale);
        }

        protected override void AddEndTable(ref StringBuilder pstbSql)
        {
            // Closes the column list opened in AddStartTable and ends the statement. The blank
            // line separates it from the next statement in the script.
            pstbSql.Append("\n);\n\n");
        }
    }
}
