using System;
namespace SELTETEC.General.Utilities
{
    /// <summary>
    /// Clase principal para el manejo de errores en las aplicaciones.
    /// </summary>
    public class GenericException : Exception
	{
        #region Excepciones predefinidas
        /// <summary>
        /// Se produce cuando no se puede encontrar una llave en el archivo de configuraciÃ³n de la
        /// aplicaciÃ³n
        /// </summary>
        public const string APPSETTING_KEY_NOT_FOUND = "APPSETTING_KEY_NOT_FOUND";
        /// <summary>
        /// Se produce cuando ocurre un error en el sistema
        /// </summary>
        public const string SYSTEM_ERROR = "SYSTEM_ERROR";
        /// <summary>
        /// Se produce cuando el formato de la entrada del usuario es incorrecto.
        /// </summary>
        public const string INVALID_FORMAT = "INVALID_FORMAT";
        /// <summary>
        /// Se produce cuando ocurre un error relacionado con manejo de archivos
        /// </summary>
        public const string FILE_ERROR = "FILE_ERROR";
        /// <summary>
        /// Se produce cuando se intenta acceder a un archivo que no existe
        /// </summary>
        public const string FILE_DOESNOTEXIST = "FILE_DOESNOTEXIST";
        /// <summary>
        /// Se produce cuando sucede un error en una operaciÃ³n general, cuyo cÃ³digo no existe
        /// similar
        /// </summary>
        public const string GENERAL_ERROR = "GENERAL_ERROR";
        /// <summary>
        /// Se produce cuando algo no estÃ¡ definido
        /// </summary>
        public const string UNDEFINED = "UNDEFINED";
        /// <summary>
        /// Se produce cuando algo no estÃ¡ lleno
        /// </summary>
        public const string NOT_FILLED = "NOT_FILLED";
        /// <summary>
        /// Se produce cuando un llamado a un servicio externo ha producido un error
        /// </summary>
        public const string EXTERNALSERVICE_ERROR = "EXTERNALSERVICE_ERROR";
        #region Excepciones provenientes de log4net
        /// <summary>
        /// Se produce cuando una operacion de log4net se produce un error
        /// </summary>
        public const string LOG_ERROR = "LOG_ERROR";
        #endregion
        #endregion
        
        #region Propiedades de la clase
        /// <summary>
        /// Holds any string, because nothing checks it against the constants above. It stays null
        /// when the object is built through the protected parameterless constructor.
        /// </summary>
        private string _Code;

        /// <summary>
        /// CÃ³digo de la excepciÃ³n producida. Generalmente es una constante pÃºblica devuelta
        /// por la clase.
        /// </summary>
        public string Codigo
        {
            get { return _Code; }
        }

        /// <summary>
        /// Mensaje entregado por el objeto generico de excepciones.
        /// </summary>
        protected string _DetailMessage;
        /// <summary>
        /// Mensaje entregado por el objeto generico de excepciones.
        /// </summary>
        public string DetailMessage
        {
            get { return _DetailMessage; }
        }

        /// <summary>
        /// Kept apart from the message stored by Exception so that ChangeMessage can replace what
        /// Message returns. The copy inside Exception keeps the constructor value.
        /// </summary>
        private string _Message;
        /// <summary>
        /// Mensaje legible para el usuario explicativo del error o resumen de la excepciÃ³n,
        /// siempre entregado para su uso.
        /// </summary>
        public override string Message
        {
            // After ChangeMessage this returns a different text from base.Message, and ToString
            // still reads base.Message.
            get { return _Message; }
        }

        #endregion

        #region Constructores de la clase
        /// <summary>
        /// Constructor de la clase
        /// </summary>
        protected GenericException()
        {
        }

        /// <summary>
        /// Constructor de la clase.
        /// </summary>
        /// <param name="pstrCode">CÃ³digo de error de la excepciÃ³n</param>
        /// <param name="pstrMessage">Mensaje de error de la excepciÃ³n</param>
        public GenericException(string pstrCode, string pstrMessage)
            : this (pstrCode, pstrMessage, null)
        { 
        }
        /// <summary>
        /// Constructor de la clase.
        /// </summary>
        /// <param name="pstrCode">CÃ³digo de error de la excepciÃ³n</param>
        /// <param name="pstrMessage">Mensaje de error de la excepciÃ³n</param>
        /// <param name="pexcInnerException">ExcepciÃ³n interna que dio origen a la excepciÃ³n</param>
        public GenericException(string pstrCode, string pstrMessage, Exception pexcInnerException)
            // Constructor de la clase base Exception
            : base(pstrMessage, pexcInnerException)
        {
            // Both fields are set only here and by ChangeMessage/ChangeCode. A null message leaves
            // Message null, while base.Message falls back to the default text of Exception.
            _Message = pstrMessage;
            _Code = pstrCode;
        }
        #endregion

        #region Implementaciones de las clases abstractas/generales

        /// <summary>
        /// Presenta los valores de la excepciÃ³n como string, siendo usado para el logging de
        /// excepciones
        /// </summary>
        /// <returns>ReprestnaciÃ³n de la excepciÃ³n como string.</returns>
        public override string ToString()
        {
            // Only one level of inner exception is written, so the inner exception's own
            // InnerException is left out. The exception type name is also absent, since
            // base.ToString is not called.
            if (this.InnerException == null)
            {
                // StackTrace is null until the exception has been thrown. string.Format writes a
                // null argument as empty text, so the section header stays but its body is blank.
                return string.Format("Mensaje:\n{0}\n\nCódigo:\n{1}\n\nSeguimiento:\n{2}",
                                            base.Message,
                                            Codigo,
                                            StackTrace);
            }
            else
            {
                // Same layout as above with the inner exception's message and trace appended. An
                // inner exception that was never thrown gives an empty second trace.
                return string.Format("Mensaje:\n{0}\n\nCódigo:\n{1}\n\nSeguimiento:\n{2}\n\nInterna:\n{3}\n\nSeguimiento:\n{4}",
                                            base.Message,
                                            Codigo,
                                            StackTrace,
                                            InnerException.Message,
                                            InnerException.StackTrace);
            }
        }
        #endregion

        /// <summary>
        /// Cambia el mensaje de la excepciÃ³n
        /// </summary>
        /// <param name="pstrMessage">Mensaje nuevo de la excepciÃ³n</param>
        public void ChangeMessage(string pstrMessage)
        {
            // Only what Message returns changes; the text kept by Exception and written by
            // ToString stays the constructor value.
            _Message = pstrMessage;
        }
        /// <summary>
        /// Cambia el cÃ³digo de la excepciÃ³n
        /// </summary>
        /// <param name="pstrCode">CÃ³digo nuevo de la excepciÃ³n</param>
        public void ChangeCode(string pstrCode)
        {
            // Later reads of Codigo return the new value, which is not checked against the
            // predefined codes.
            _Code = pstrCode;
        }
    }
}
