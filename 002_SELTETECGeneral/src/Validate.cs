using System;

namespace SELTETEC.General
{
    /// <summary>
    /// Validación de valores leídos por nombre (ArgsReader): los requeridos vacíos lanzan INFO_NOT_FILLED
    /// y los de formato inválido INFO_INVALID_FORMAT.
    /// </summary>
    public static class Validate
    {
        public static string Filled(bool pRequired, string pName, string pValue)
        {
            if (pRequired && TextHelper.IsEmpty(pValue))
                throw new GenericException(GenericException.INFO_NOT_FILLED, string.Format("{0}: esta vacio", pName));
            return pValue;
        }

        /// <summary>
        /// Acepta true/false (sin distinguir mayúsculas) y 1/0; vacío y no requerido da null.
        /// </summary>
        public static bool? FilledBool(bool pRequired, string pName, string pValue)
        {
            if (TextHelper.IsEmpty(Filled(pRequired, pName, pValue)))
                return null;

            bool value;
            if (bool.TryParse(pValue.Trim(), out value))
                return value;
            if (pValue.Trim() == "1" || pValue.Trim() == "0")
                return pValue.Trim() == "1";
            throw new GenericException(GenericException.INFO_INVALID_FORMAT, string.Format("{0}: no tiene el formato correcto (true/false), se encontro: {1}", pName, pValue));
        }

        public static int? FilledInt32(bool pRequired, string pName, string pValue)
        {
            if (TextHelper.IsEmpty(Filled(pRequired, pName, pValue)))
                return null;

            int value;
            if (int.TryParse(pValue, out value))
                return value;
            throw new GenericException(GenericException.INFO_INVALID_FORMAT, string.Format("{0}: no tiene el formato de un número entero, se encontro: {1}", pName, pValue));
        }

        public static object FilledObject(bool pRequired, string pName, object pValue)
        {
            if (pRequired && pValue == null)
                throw new GenericException(GenericException.INFO_NOT_FILLED, string.Format("{0}: no ha sido proporcionado", pName));
            return pValue;
        }

        /// <summary>
        /// Cero marca un ID no asignado.
        /// </summary>
        public static bool IsFilledID(long pID)
        {
            return pID != 0;
        }
    }
}
