/*
 * Wraps a failed database command in a GenericException that carries a client-facing code, a
 * message and a detail text. Every public constructor ends in the five-argument one. That
 * constructor starts with the code DB_SYSTEM_DB_ERROR and builds the detail from the provider name
 * and the command. When the inner exception is a SqlException and no client message collection is
 * given, it maps the first SQL error number to a specific code and a Spanish user message. Callers
 * can then check the result with ConstraintExists and InvolucratedConstraintAndCode, which search
 * the detail text and compare the code.
 */
using System;
using System.Data;
using System.Runtime.Serialization;
using System.Data.SqlClient;
using System.Collections.Specialized;
using SELTETEC.General;


namespace SELTETEC.Data
{
    [Serializable]
    public class DbGenericException: GenericException    
    {
        /// <summary>
        /// Used by the runtime serializer to rebuild the exception; this class declares no fields
        /// of its own to restore.
        /// </summary>
        protected DbGenericException(SerializationInfo info, StreamingContext context) : base(info, context)
        {}                
                
        /// <summary>
        /// Passes null as the client message collection, so a SqlException inner error still gets
        /// the number-based translation.
        /// </summary>
        public DbGenericException(string pProviderName, IDbCommand pCommand, Exception pInnerEx) : this(pProviderName, pCommand, pInnerEx, null) { }
        /// <summary>
        /// Takes the message from pInnerEx, so this overload needs a non-null inner exception.
        /// </summary>
        public DbGenericException(string pProviderName, IDbCommand pCommand, Exception pInnerEx, NameValueCollection pPartErrorMsg_ClientMsg)
            : this(pProviderName, pInnerEx.Message, pCommand, pInnerEx, pPartErrorMsg_ClientMsg) {}

        public DbGenericException(string pProviderName, string pMessage, IDbCommand pCommand, Exception pInnerEx): this(pProviderName, pMessage, pCommand, pInnerEx, null) {}
        public DbGenericException(string pProviderName, string pMessage, IDbCommand pCommand, Exception pInnerEx, NameValueCollection pPartErrorMsg_ClientMsg) 
            : base(DB_SYSTEM_DB_ERROR, pMessage, pInnerEx, pPartErrorMsg_ClientMsg)
        {
            // The detail starts from the provider and command description, and the server message
            // and line number are appended after it; ConstraintExists searches this combined text.
            _DetailMessage = DbCommon.ToString(pProviderName, pCommand);

            // A supplied client message collection, or any inner exception that is not a
            // SqlException, skips translation and leaves the code DB_SYSTEM_DB_ERROR with the
            // given message.
            if (pPartErrorMsg_ClientMsg == null && pInnerEx is SqlException)
            {
                SqlException ex = (SqlException)pInnerEx;
                
                // Only the first error in the collection chooses the code; any further errors
                // reach the detail only through ex.Message.
                SqlError error = ex.Errors[0];
                _DetailMessage += Environment.NewLine + Environment.NewLine + ex.Message + Environment.NewLine + Environment.NewLine + "Line: " + ex.Errors[0].LineNumber;

                switch (error.Number)
                {
                    case 17:
                        Code = DB_DATABASE_OUT_OF_REACH;
                        _Message = "No hay acceso al servidor de base de datos, pruebe mas tarde";
                        break;
                    case 18452:
                        Code = DB_THEREIS_NO_DBCREDENTIAL;
                        _Message = "No hay credenciales de acceso al servidor de base de datos, intente mas tarde";
                        break;
                    case 18456:
                        Code = DB_INVALID_DB_CREDENTIAL;
                        _Message = "No hay credenciales de acceso validas al servidor de base de datos, intente mas tarde";
                        break;
                    case 4060:
                        Code = DB_INSUFFICIENT_DB_RIGHTS;
                        _Message = "No se cuenta con los permisos para acceder al servidor de base de datos, intente mas tarde";
                        break;
                    case 2627:
                        Code = DB_OTHER_REGISTER_WITH_SAME_IDENTITY_INFO;
                        _Message = "No se puede crear un nuevo registro.\nDebe modificar el registro existente";
                        break;
                    case 245: //Sintaxis
                        Code = DB_SYNTAXIS_ERROR;
                        _Message = "Error de funcionamiento en el procedimiento";
                        break;
                    case 515://No se puede insertar el valor NULL en la columna                        
                        Code = DB_FIELD_DOESNOT_ACCEPT_NULL;
                        _Message = "Se ha intentado insertar un valor nulo en un campo que no lo acepta";
                        break;
                    // Both error numbers share one code and one message.
                    case 547:
                    case 30001:
                        Code = DB_FK_REFERENCE_DEPENDS;
                        _Message = "Existe una referencia activa a este elemento, eliminelas para poder eliminar este elemento";
                        break;                    
                    // For 50000 only the code changes, and the message stays as the base
                    // constructor set it, so text raised by the procedure reaches the client.
                    case 50000://Por RAISE ERROR
                        Code = DB_CUSTOM_ERROR;
                        break;
                    case 2601://Record with Unique index
                        Code = DB_DUPLICITY_BY_INDEX;
                        _Message = "Registro duplicado por regla de indice unico";
                        break;
                    default:
                        // Numbers not listed above are treated as a timeout when their message
                        // text, lower-cased, contains "timeout".
                        if (error.Message.ToLower().Contains("timeout"))
                        {
                            Code = DB_TIMEOUT; 
                            _Message = "El servidor no atendio su solicitud dentro del tiempo limite esperado";

                            // For example, a command whose CommandTimeout is 30 makes the message
                            // end in ": 30s".
                            if (pCommand != null)
                                _Message += string.Format(": {0}s", pCommand.CommandTimeout);
                        }
                        else
                        {
                            // Any other error keeps the current message and appends the error
                            // number in brackets, in the form "message [number]".
                            _Message = string.Format("{0} [{1}]", Message, error.Number);
                        }
                        break;
                }
            }
        }

        /// <summary>
        /// Runs a case-sensitive substring search over the detail text, which holds both the
        /// command and the server message, so a fragment of a constraint name can be found there.
        /// </summary>
        public bool ConstraintExists(string pstrConstraintPart)
        {
            return _DetailMessage.IndexOf(pstrConstraintPart) != -1;
        }

        /// <summary>
        /// Returns true only when every fragment is found and Code equals pstrCode, which is
        /// compared against the constants below, each equal to its own name. With no fragments it
        /// reduces to the code comparison, and the loop checks all fragments without stopping
        /// early.
        /// </summary>
        public bool InvolucratedConstraintAndCode(string pstrCode, params string[] pstrConstraintParts)
        {
            bool blnAllPartsFound = true;
            foreach (var part in pstrConstraintParts)
            {
                blnAllPartsFound &= ConstraintExists(part);
            }

            return blnAllPartsFound && Code == pstrCode;
        }

        //Códigos para mensajes al Cliente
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
        public const string DB_INVALID_COLUMN_MAPPING = "DB_INVALID_COLUMN_MAPPING";
        public const string DB_TIMEOUT = "DB_TIMEOUT";
    }
}
