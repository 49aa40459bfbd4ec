using System;
using System.Data;
using SELTETEC.General.Util.General;
using System.Data.Common;
using System.Text;

namespace SELTETEC.General.Core.DataAccess.Db
{
	/// <summary>
	/// Wraps a database failure with a stable code from the constants below, a user-facing Spanish
	/// message and the raw detail text, plus the command that was running when it failed.
	/// </summary>
	public class DbGenericException : GenericException
	{

		public const string DB_DATABASE_OUT_OF_REACH = "DB_DATABASE_OUT_OF_REACH";

		public const string DB_THEREIS_NO_DBCREDENTIAL = "DB_THEREIS_NO_DBCREDENTIAL";

		public const string DB_INVALID_DB_CREDENTIAL = "DB_INVALID_DB_CREDENTIAL";

		public const string DB_INSUFFICIENT_DB_RIGHTS = "DB_INSUFFICIENT_DB_RIGHTS";

		public const string DB_DUPLICITY_BY_CHECK = "DB_DUPLICITY_BY_CHECK";

		public const string DB_COMMAND_SINTAXIS_ERROR = "DB_COMMAND_SINTAXIS_ERROR";

		public const string DB_FK_REFERENCE_DEPENDS = "DB_FK_REFERENCE_DEPENDS";

		public const string DB_SYSTEM_DB_ERROR = "DB_SYSTEM_DB_ERROR";

		public const string DB_FIELD_DOESNOT_ACCEPT_NULL = "DB_FIELD_DOESNOT_ACCEPT_NULL";

		public const string DB_CUSTOM_ERROR = "DB_CUSTOM_ERROR";

		public const string DB_DUPLICITY_BY_INDEX = "DB_DUPLICITY_BY_INDEX";

		public const string DB_OTHER_REGISTER_WITH_SAME_IDENTITY_INFO = "DB_OTHER_REGISTER_WITH_SAME_IDENTITY_INFO";

		public const string DB_SYNTAXIS_ERROR = "DB_SYNTAXIS_ERROR";

		private DbCommand _Command;

		/// <summary>
		/// Renders the failing command's text, timeout, type and every parameter so the exception
		/// can be logged; returns a fixed placeholder when no command was captured.
		/// </summary>
		public string CommandDetaill {
			get {
				if (this._Command == null) {
					return "Without Command";
				}
				var sbDef = new StringBuilder();

				sbDef.AppendFormat("Text:\n{0}", this._Command.CommandText);
				sbDef.AppendFormat("\nTimeOut: {0}s", this._Command.CommandTimeout);
				sbDef.AppendFormat("\nType: {0}", this._Command.CommandType);
				sbDef.AppendFormat("\nParameters ({0}):\n", this._Command.Parameters.Count);

				foreach (DbParameter item in this._Command.Parameters) {
					sbDef.AppendFormat(" - {0}\n", DbReader.ParameterToString(item));
				}

				return sbDef.ToString();
			}
		}
		/// <summary>
		/// Constructor de la clase
		/// </summary>
		/// <param name="pstrCode">Codigo del error</param>
		/// <param name="pdbcCommand">Comando</param>
		/// <param name="pstrMessage">Mensaje</param>
		public DbGenericException(string pstrCode, DbCommand pdbcCommand, string pstrMessage) : this(pstrCode, pdbcCommand, pstrMessage, null)
		{
		}

		/// <summary>
		/// Constructor de la clase
		/// </summary>
		/// <param name="pstrCode">Codigo del error</param>
		/// <param name="pdbcCommand">Comando</param>
		/// <param name="pstrMessage">Mensaje</param>
		/// <param name="pexcEx">Excepcion</param>
		public DbGenericException(string pstrCode, DbCommand pdbcCommand, string pstrMessage, Exception pexcEx) : base(pstrCode, pstrMessage, pexcEx)
		{
			this._Command = pdbcCommand;
		}
		/// <summary>
		/// Constructor de la clase
		/// </summary>
		/// <param name="pexcEx">Excepción</param>
		/// <param name="pdbcCommand">Comando</param>
		public DbGenericException(Exception pexcEx, DbCommand pdbcCommand) : this(pexcEx, pdbcCommand, null)
		{
		}

		/// <summary>
		/// Constructor de la clase
		/// </summary>
		/// <param name="pdbeEx">Excepción</param>
		/// <param name="pdbcCommand">Comando</param>
		/// <param name="pexcInnerEx">Excepción interna</param>
		public DbGenericException(Exception pdbeEx, DbCommand pdbcCommand, Exception pexcInnerEx) : base(string.Empty, pdbeEx.Message, pexcInnerEx)
		{
			// Starts from the generic system error code and message; only a SqlException with a
			// recognized number replaces them below.
			this._Command = pdbcCommand;
			ChangeCode(DB_SYSTEM_DB_ERROR);
			// The raw provider message is kept apart from the user-facing message so constraint
			// names can still be searched after the message is replaced.
			_DetailMessage = pdbeEx.Message;
			ChangeMessage("Se ha presentado un error de base de datos, intente mas tarde");

			if (pdbeEx is System.Data.SqlClient.SqlException) {

				var _sqlException = (System.Data.SqlClient.SqlException)pdbeEx;
				// Only the first error in the collection picks the code; any further errors in the
				// same exception are ignored here.
				var _sqlError = _sqlException.Errors[0];
				_DetailMessage = _sqlException.Message;

				switch (_sqlError.Number) {
					case 17: // No existe la base de datos especificada
						ChangeCode(DB_DATABASE_OUT_OF_REACH);
						ChangeMessage("No hay acceso al servidor de base de datos, pruebe mas tarde");
						break;
					case 18452: // No hay credenciales en esta base de datos
						ChangeCode(DB_THEREIS_NO_DBCREDENTIAL);
						ChangeMessage("No hay credenciales de acceso al servidor de base de datos, intente mas tarde");
						break;
					case 18456: // Credenciales incorrectas
						ChangeCode(DB_INVALID_DB_CREDENTIAL);
						ChangeMessage("No hay credenciales de acceso validas al servidor de base de datos, intente mas tarde");
						break;
					case 4060: // No hay permisos sobre la base de datos especificada
						ChangeCode(DB_INSUFFICIENT_DB_RIGHTS);
						ChangeMessage("No se cuenta con los permisos para acceder al servidor de base de datos, intente mas tarde");
						break;
					case 2627:
						ChangeCode(DB_OTHER_REGISTER_WITH_SAME_IDENTITY_INFO);
						ChangeMessage("No se puede crear un nuevo registro. Debe modificar el registro existente");
						break;
					case 245:
						ChangeCode(DB_SYNTAXIS_ERROR);
						ChangeMessage("Error de funcionamiento en el procedimiento");
						break;
					case 515:
						ChangeCode(DB_FIELD_DOESNOT_ACCEPT_NULL);
						ChangeMessage("Se ha intentado insertar un valor nulo en un campo que no lo acepta");
						break;
					case 30001:
						ChangeCode(DB_FK_REFERENCE_DEPENDS);
						ChangeMessage("Existe una referencia activa a este elemento, eliminelas para poder eliminar este elemento");
						break;
					// User-raised errors surface the server's own text as the message, so whatever
					// the procedure raised is shown to the user unchanged.
					case 50000:
						ChangeCode(DB_CUSTOM_ERROR);
						ChangeMessage(_DetailMessage);
						break;
					case 2601:
						ChangeCode(DB_DUPLICITY_BY_INDEX);
						ChangeMessage("Registro duplicado por regla de indice unico");
						break;
					default:
						// Unmapped numbers keep the generic message with the number appended, for
						// example "... intente mas tarde [1205]".
						ChangeMessage(string.Format(string.Format("{0} [{1}]", Message, _sqlError.Number), new object[0]));
						break;
				}

			}

        }

        /// <summary>
        /// Determina si una restricción existe dada su parte 
        /// </summary>
        /// <param name="pstrConstraintPart">Parte de la restricción</param>
        public bool ConstraintExists(string pstrConstraintPart)
        {
            // Case-sensitive substring match on the raw provider message, typically against a
            // constraint or index name.
            return _DetailMessage.IndexOf(pstrConstraintPart) != -1;
        }

        /// <summary>
        /// Determina si un error está involucrado con una restricción dada su parte y codigo de error
        /// </summary>
        /// <param name="pstrCode">codigo del error</param>
        /// <param name="pstrConstraintParts">Partes de la restricción</param>
        public bool InvolucratedConstraintAndCode(string pstrCode, params string[] pstrConstraintParts)
        {
            // Starts true so that with no parts given the result depends only on the code
            // comparison.
            var _blnRetorno = true;

            foreach (var _strConstraintPart in pstrConstraintParts)
            {
                _blnRetorno &= ConstraintExists(_strConstraintPart);
            }

            // Every part must appear in the detail message and the code must match exactly.
            return _blnRetorno && Code == pstrCode;
        }

        /// <summary>
        /// Obtiene la representación textual de un error de base de datos
        /// </summary>
        public override string ToString()
        {
            return string.Format("Mensaje: {0}\n\nCódigo: {1}\n\nDetalle: {2}\n\nComando:\n\n{3}\n\nSeguimiento:\n\n{4}", Message, Code, _DetailMessage, CommandDetaill, StackTrace);
        }
    }
}
