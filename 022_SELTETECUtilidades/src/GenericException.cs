/*
 * Exception that carries a string code beside its message, so callers can tell failures apart by
 * Code.
 */
using System;

namespace SELTETEC.Utilidades
{
    public class GenericException : Exception
    {
        public const string APPSETTING_KEY_NOT_FOUND = "APPSETTING_KEY_NOT_FOUND";
        /// <summary>
        /// Set only by the constructor; there is no setter.
        /// </summary>
        private string _Code;
        public string Code
        {
            get { return _Code; }
        }
        public GenericException(string pstrCode, string pstrMessage)
            : base(pstrMessage)
        {
            _Code = pstrCode;
        }
    }
}
