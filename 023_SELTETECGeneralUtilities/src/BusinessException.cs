using System;
using log4net;

namespace SELTETEC.General.Utilities
{
    /// <summary>
    /// ExcepciÃ³n de tipo negocio.
    /// Principalmente son causadas o generadas por restricciones esperadas del negocio
    /// y no necesariamente implican problemÃ¡ticas de desarrollo.
    /// Las excepciones de negocios deben ser mostradas al usuario.
    /// </summary>
    public class BusinessException : GenericException
    {
        #region Constructores
        /// <summary>
        /// Constructor de la clase.
        /// </summary>
        /// <param name="pstrCode">CÃ³digo de la excepciÃ³n tipo.</param>
        /// <param name="pstrMessage">Mensaje para la excepciÃ³n.</param>
        /// <param name="pexcInnerException">ExcepciÃ³n interna.</param>
        public BusinessException(string pstrCode, string pstrMessage, Exception pexcInnerException)
            :base(pstrCode,pstrMessage,pexcInnerException)
        { }

        /// <summary>
        /// Constructor de la clase
        /// </summary>
        /// <param name="pstrCode">CÃ³digo de la excepciÃ³n tipo.</param>
        /// <param name="pstrMessage">Mensaje para la excepciÃ³n.</param>
        public BusinessException(string pstrCode, string pstrMessage)
            :base (pstrCode,pstrMessage)
        { }
        #endregion

        /// <summary>
        /// Cambia el mensaje de la excepciÃ³n
        /// </summary>
        /// <param name="pstrMessage">Mensaje nuevo de la excepciÃ³n</param>
        public new void ChangeMessage(string pstrMessage)
        {
            // Hides the base method and does the same thing. A call through a GenericException
            // reference reaches the base version directly, so ToString keeps the original message
            // in both cases.
            base.ChangeMessage(pstrMessage);
        }
        /// <summary>
        /// Cambia el cÃ³digo de la excepciÃ³n
        /// </summary>
        /// <param name="pstrCode">CÃ³digo nuevo de la excepciÃ³n</param>
        public new void ChangeCode(string pstrCode)
        {
            // Only Codigo changes. A call through a GenericException reference runs the base
            // method with the same effect.
            base.ChangeCode(pstrCode);
        }
    }
}
