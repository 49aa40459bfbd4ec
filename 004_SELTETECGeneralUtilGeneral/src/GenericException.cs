/*
 * Carries a string error code alongside the exception message, and both can be replaced after
 * construction. Message returns the current text. ToString builds a report from the base
 * exception's original message, the code and the stack trace, then appends the inner exception's
 * details.
 */
using System;
using System.Web;

namespace SELTETEC.General.Util.General
{
    public class GenericException : Exception
    {

        /// <summary>
        /// Predefined values for the code argument; each constant's value equals its own name.
        /// </summary>
        public const string APPSETTING_KEY_NOT_FOUND = "APPSETTING_KEY_NOT_FOUND";
        public const string APPSETTING_KEY_INVALIDVALUE = "APPSETTING_KEY_INVALIDVALUE";
        public const string CONNSETTING_KEY_NOT_FOUND = "CONNSETTING_KEY_NOT_FOUND";
        public const string CONNSETTING_KEY_INVALIDVALUE = "CONNSETTING_KEY_INVALIDVALUE";
        public const string SYSTEM_ERROR = "SYSTEM_ERROR";
        public const string INVALID_FORMAT = "INVALID_FORMAT";
        public const string FILE_ERROR = "FILE_ERROR";
        public const string FILE_DOESNOTEXIST = "FILE_DOESNOTEXIST";
        public const string FOLDER_ERROR = "FOLDER_ERROR";
        public const string FOLDER_DOESNOTEXIST = "FOLDER_DOESNOTEXIST";
        public const string GENERAL_ERROR = "GENERAL_ERROR";
        public const string UNDEFINED = "UNDEFINED";
        public const string NOT_FILLED = "NOT_FILLED";
        public const string EXTERNALSERVICE_ERROR = "EXTERNALSERVICE_ERROR";
        public const string LOG_ERROR = "LOG_ERROR";
        public const string INVALID_PARAMETER = "INVALID_PARAMETER";
        public const string UNSUPPORTED_ENVIRONMENT = "UNSUPPORTED_ENVIRONMENT";
        public const string INVALID_ENVIRONMENT = "INVALID_ENVIRONMENT";
        public const string XSD_XMLINVALID = "XSD_XMLINVALID";
        public const string LOG_INVALIDSETTING = "LOG_INVALIDSETTING";
        public const string INVALID_ID = "INVALID_ID";
        public const string COMPILE_ERROR = "COMPILE_ERROR";

        private string _Code;
        protected string _DetailMessage;
        private string _Message;

        public string Code
        {

            get
            {
                return _Code;
            }

        }

        public string DetailMessage
        {
            get
            {
                return _DetailMessage;
            }
        }

        public override string Message
        {

            get
            {

                return _Message;

            }

        }

        /// <summary>
        /// Leaves code and message null and can only be called by derived classes.
        /// </summary>
        protected GenericException()
        {

            ;

        }

        /// <summary>
        /// Chains to the three-argument constructor with no inner exception.
        /// </summary>
        public GenericException(string pstrCode, string pstrMessage) : this(pstrCode, pstrMessage, null)
        {

            ;

        }

        public GenericException(string pstrCode, string pstrMessage, Exception pexcInnerException) : base(pstrMessage, pexcInnerException)
        {

            // Kept apart from base.Message so ChangeMessage can later replace what Message
            // returns, while the base copy stays as constructed.
            _Message = pstrMessage;
            _Code = pstrCode;

        }

        public override string ToString()
        {

            // Uses base.Message rather than Message, so text set by ChangeMessage does not appear
            // in this report.
            string strMessage = string.Format("Mensaje: {0}\n\nCódigo: {1}\n\nSeguimiento:\n\n{2}", base.Message, Code, StackTrace);

            if (InnerException != null)
            {

                // A nested GenericException formats itself the same way, so a chain of them
                // unfolds recursively; any other inner exception adds only its own message and
                // stack trace.
                if (InnerException is GenericException)
                {

                    strMessage += InnerException.ToString();

                }
                else
                {

                    strMessage += string.Format("\n\nMensaje Interna: {0}\n\nSeguimiento Interna:\n\n{1}", InnerException.Message, InnerException.StackTrace);

                }
             
            }

            return strMessage;

        }

        public void ChangeMessage(string pstrMessage)
        {
            // Changes Message only; ToString still shows the constructor's message.
            _Message = pstrMessage;
        }

        public void ChangeCode(string pstrCode)
        {
            // ToString reads Code, so the new value appears in its report.
            _Code = pstrCode;
        }

    }

}
