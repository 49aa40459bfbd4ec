/*
 * Defines the exception the utilities throw, pairing a string code with the message. The constants
 * list code strings, and the throws in Validate, XmlExtractor and ConfigReader pass matching
 * literals such as INVALID_FORMAT and NOT_FILLED. Message and Code live in their own fields, so
 * ChangeMessage and ChangeCode can alter them after construction. base.Message keeps the
 * constructor text.
 */
using System;

namespace SELTETEC.General.Utilities
{
    /// <summary>
    /// Excepción para proyecto Estado de Salud Fiscal
    /// </summary>
    public class GenericException : Exception
    {

        public const string APPSETTING_KEY_NOT_FOUND = "APPSETTING_KEY_NOT_FOUND";
        public const string SYSTEM_ERROR = "SYSTEM_ERROR";
        public const string INVALID_FORMAT = "INVALID_FORMAT";
        public const string FILE_ERROR = "FILE_ERROR";
        public const string FILE_DOESNOTEXIST = "FILE_DOESNOTEXIST";
        public const string GENERAL_ERROR = "GENERAL_ERROR";
        public const string UNDEFINED = "UNDEFINED";
        public const string NOT_FILLED = "NOT_FILLED";
        public const string EXTERNALSERVICE_ERROR = "EXTERNALSERVICE_ERROR";
        public const string LOG_ERROR = "LOG_ERROR";




        #region Atributos

        string _Code;
        /// <summary>
        /// Protected, and nothing in this class assigns it, so DetailMessage stays null unless a
        /// derived type sets it.
        /// </summary>
        protected string _DetailMessage;
        /// <summary>
        /// Kept apart from base.Message so that what the Message override returns can be replaced
        /// later; base.Message still holds the text given to the constructor.
        /// </summary>
        private string _Message;

        #endregion

        #region Propiedades

        /// <summary>
        /// Identificador de la excepción para categorizar el caso presentado
        /// </summary>
        public string Code
        {
            get { return _Code; }
        }

        public string DetailMessage
        {
            get { return _DetailMessage; }
        }

        /// <summary>
        /// Mensaje que describe la excepción
        /// </summary>
        public override string Message
        {
            get { return this._Message; }
        }

        #endregion

        #region Constructores

        /// <summary>
        /// Leaves Code and Message null, and only derived types can call it.
        /// </summary>
        protected GenericException() { }

        /// <param name="pstrCode">Identificador de la excepción</param>
        /// <param name="pstrMessage">Mensaje resultante de evaluar en la prueba</param>
        public GenericException(string pstrCode, string pstrMessage)
            : this(pstrCode, pstrMessage, null) { }

        public GenericException(string pstrCode, string pstrMessage, Exception pexcInnerException)
            : base(pstrMessage, pexcInnerException)
        {
            this._Message = pstrMessage;
            this._Code = pstrCode;
        }

        #endregion

        #region Sobreescritura reutilizable



        /// <summary>
        /// Retorna una cadena que contiene toda la información de la excepción
        /// </summary>
        public override string ToString()
        {
            // Uses base.Message rather than Message, so text set through ChangeMessage never
            // appears here. Only the direct inner exception's message and trace are added, not any
            // deeper inner chain.
            if (InnerException == null)
                return string.Format("Mensaje:\n{0}\n\nCódigo:\n{1}\n\nSeguimiento:\n{2}", base.Message, Code, base.StackTrace);

            return string.Format("Mensaje:\n{0}\n\nCódigo:\n{1}\n\nSeguimiento:\n{2}\n\nInterna:\n{3}\n\nSeguimiento:\n{4}",
                                 base.Message, Code, base.StackTrace, InnerException.Message, InnerException.StackTrace);
        }

        #endregion

        #region Metodos

        /// <summary>
        /// Changes only what Message returns, which is the text TreatExceptions places in the SOAP
        /// fault; ToString keeps the original.
        /// </summary>
        public void ChangeMessage(string pstrMessage)
        {
            this._Message = pstrMessage;
        }

        /// <summary>
        /// The new code is what TreatExceptions turns into the SOAP fault code.
        /// </summary>
        public void ChangeCode(string pstrCode)
        {
            this._Code = pstrCode;
        }
        #endregion

    }
}
