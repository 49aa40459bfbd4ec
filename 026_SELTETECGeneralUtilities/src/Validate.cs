using System;
using System.Text.RegularExpressions;

namespace SELTETEC.General.Utilities
{
    /// <summary>
    /// Field validator that reports every failure as a GenericException whose message starts with
    /// EvaluatedObjectName, so set that field before calling any check. The Verify* methods treat
    /// null, empty or all-blank input as valid and return silently. The Fill* methods treat the
    /// value as required and run the same length and pattern checks.
    /// </summary>
    public class Validate
    {

        /// <summary>
        /// Accepts only letters, digits, underscore and whitespace. The empty string matches
        /// because of the star.
        /// </summary>
        public const string RegEx_WORDS = @"^[\s\w]*$";
        public const string RegEx_EMAIL = @"^\w+([-+.']\w+)*@\w+([-.]\w+)*\.\w+([-.]\w+)*$";
        /// <summary>
        /// Digits only, with no sign. The empty string also matches.
        /// </summary>
        public const string RegEx_INTEGER = @"^[0-9]*$";


        #region Atributos

        /// <summary>
        /// Prefix used in every error message, e.g. "Entidad, Fecha: ...". A null value just leaves
        /// the prefix blank in the text.
        /// </summary>
        public string EvaluatedObjectName;

        #endregion

        #region Metodos

        /// <summary>
        /// Optional date check. A blank value passes, and anything else must be exactly 10
        /// characters and parse under the current culture. "2024-1-5" is rejected for its length
        /// even though it would parse.
        /// </summary>
        public void VerifyDate(string pstrLabel, string strDate)
        {
            DateTime dtmInitialDate;

            if (IsEmpty(strDate)) return;

            // The length test runs first, so TryParse is reached only for 10-character strings.
            // TryParse follows the thread culture, so the same 10 characters can pass or fail
            // depending on server settings.
            if (strDate.Length != 10 || !DateTime.TryParse(strDate, out dtmInitialDate))
                throw new GenericException("INVALID_FORMAT", string.Format("{0}, {1}: Revise el diligenciamiento para Date valida (aaaa-mm-dd)",
                    this.EvaluatedObjectName, pstrLabel));
        }


        /// <summary>
        /// Runs the range check and discards the parsed dates.
        /// </summary>
        public void VerifyDateRange(string strEtiquetaInicio, string strEtiquetaFin, string strInitialDate, string strFinalDate)
        {
            DateTime? dtmInitialDate;
            DateTime? dtmFinalDate;


            VerifyDateRange(strEtiquetaInicio, strEtiquetaFin, strInitialDate, strFinalDate, out dtmInitialDate, out dtmFinalDate);
        }

        /// <summary>
        /// Both input strings must be non-null because they are trimmed before any empty check.
        /// Each side is optional. A blank start stands for DateTime.MinValue and a blank end for
        /// DateTime.MaxValue, so a one-sided range always passes the order check. Each out value is
        /// null when its side was blank.
        /// </summary>
        public void VerifyDateRange(string strEtiquetaInicio, string strEtiquetaFin, string strInitialDate, string strFinalDate,
            out DateTime? pdtmInitialDate, out DateTime? pdtmFinalDate)
        {

            strInitialDate = strInitialDate.Trim();
            strFinalDate = strFinalDate.Trim();

            DateTime InitialDate = DateTime.MinValue;
            DateTime FinalDate = DateTime.MaxValue;

            // Assigned up front so the out parameters are definitely set even if a later check
            // throws.
            pdtmInitialDate = null;
            pdtmFinalDate = null;

            if (IsEmpty(strInitialDate))
                InitialDate = DateTime.MinValue;
            else
            {
                if (strInitialDate.Length != 10 || !DateTime.TryParse(strInitialDate, out InitialDate))
                    throw new GenericException("INVALID_FORMAT", string.Format("{0}, {1}: Date invalida (aaaa-mm-dd)", this.EvaluatedObjectName, strEtiquetaInicio));
            }

            if (IsEmpty(strFinalDate))
                FinalDate = DateTime.MaxValue;
            else
            {
                if (strFinalDate.Length != 10 || !DateTime.TryParse(strFinalDate, out FinalDate))
                    throw new GenericException("INVALID_FORMAT", string.Format("{0}, {1}: Date invalida (aaaa-mm-dd)", this.EvaluatedObjectName, strEtiquetaFin));
            }

            // Equal dates are allowed, so only start > end fails. Example: 2024-03-01 to
            // 2024-02-01 throws with the start label.
            if (DateTime.Compare(InitialDate, FinalDate) > 0)
                throw new GenericException("INVALID_FORMAT", string.Format("{0}, {1}: Debe ser menor o igual a {2}", this.EvaluatedObjectName, strEtiquetaInicio, strEtiquetaFin));

            // The sentinels are mapped back to null. An input that parses to MinValue itself is
            // therefore also reported as null.
            if (InitialDate == DateTime.MinValue)
                pdtmInitialDate = null;
            else
                pdtmInitialDate = InitialDate;

            if (FinalDate == DateTime.MaxValue)
                pdtmFinalDate = null;
            else
                pdtmFinalDate = FinalDate;
        }


        /// <summary>
        /// Indica si la cadena es vacía, no ha sido definida y/o solo tiene espacios en blanco
        /// </summary>
        /// <param name="pstrCadena">Cadena a evaluar</param>
        public static bool IsEmpty(string pstrCadena)
        {
            if (string.IsNullOrEmpty(pstrCadena))
                return true;

            // Trimming removes Unicode whitespace, so a value of only tabs or newlines also counts
            // as empty.
            pstrCadena = pstrCadena.Trim();

            if (string.IsNullOrEmpty(pstrCadena))
                return true;

            return false;
        }

        /// <summary>
        /// Verifica si el valor proporcionado es válido
        /// </summary>
        /// <param name="pstrFieldName">Identificador del valor proporcionado</param>
        /// <param name="pstrValue">Valor a verificar</param>
        public void Verify(string pstrFieldName, string pstrValue)
        {
            // Passing 0 as the maximum means no length limit, as enforced in Fill.
            Verify(pstrFieldName, pstrValue, 0);
        }

        /// <summary>
        /// Verifica si el valor proporcionado es válido
        /// </summary>
        /// <param name="pstrValue">Valor a verificar</param>
        public void Verify(string pstrFieldName, string pstrValue, ushort pshrMaxLength)
        {
            // With four arguments this resolves to the min/max overload: min 0, max pshrMaxLength,
            // no pattern.
            Verify(pstrFieldName, pstrValue, 0, pshrMaxLength);
        }


        /// <summary>
        /// Verifica si el valor es válido
        /// </summary>
        /// <param name="pstrFieldName">Identificador del valor proporcionado</param>
        /// <param name="pstrValue">Valor a verificar</param>
        /// <param name="pshrMaxLength">Número máximo de caracteres que debe llevar el valor</param>
        public void Verify(string pstrFieldName, string pstrValue, ushort pshrMaxLength, string pstrRegEx)
        {
            Verify(pstrFieldName, pstrValue, 0, pshrMaxLength, pstrRegEx);
        }

        /// <summary>
        /// Verifica si el valor es válido
        /// </summary>
        /// <param name="pstrFieldName">Identificador del valor proporcionado</param>
        /// <param name="pstrValue">Valor a verificar</param>
        public void Verify(string pstrFieldName, string pstrValue, ushort pshrMinLength, ushort pshrMaxLength)
        {
            Verify(pstrFieldName, pstrValue, pshrMinLength, pshrMaxLength, null);
        }


        /// <summary>
        /// Verifica si el valor es válido
        /// </summary>
        /// <param name="pstrFieldName">Identificador del valor proporcionado</param>
        /// <param name="pstrValue">Valor a verificar</param>
        /// <param name="pshrMinLength">Número mínimo de caracteres que debe llevar el valor</param>
        /// <param name="pshrMaxLength">Número máximo de caracteres que debe llevar el valor</param>
        public void Verify(string pstrFieldName, string pstrValue, ushort pshrMinLength, ushort pshrMaxLength, string pstrRegEx)
        {
            // Blank input is accepted here. Only non-blank values go through Fill, where they are
            // trimmed before the length and pattern checks.
            if (IsEmpty(pstrValue))
                return;

            Fill(pstrFieldName, pstrValue, pshrMinLength, pshrMaxLength, pstrRegEx);
        }


        /// <summary>
        /// Verifica si el valor es válido
        /// </summary>
        /// <param name="pstrFieldName">Identificador del valor proporcionado</param>
        /// <param name="pbytValor">Valor a verificar</param>
        /// <param name="pbytValorMaximo">Valor máximo aceptado para la etiqueta</param>
        public void VerifyNumber(string pstrFieldName, byte pbytValor, byte pbytValorMaximo)
        {
            VerifyNumber(pstrFieldName, pbytValor, 0, pbytValorMaximo);
        }

        public void VerifyNumber(string pstrFieldName, ushort pshrValor, ushort pshrValorMaximo)
        {
            VerifyNumber(pstrFieldName, pshrValor, 0, pshrValorMaximo);
        }

        public void VerifyNumber(string pstrFieldName, uint pintValor, uint pintValorMaximo)
        {
            VerifyNumber(pstrFieldName, pintValor, 0, pintValorMaximo);
        }

        public void VerifyNumber(string pstrFieldName, uint pintValor, uint pintValorMinimo, uint pintValorMaximo)
        {
            // Zero is treated as "not provided" and skips the range check, even when a minimum
            // above zero is given.
            if (pintValor == 0) return;

            FillNumber(pstrFieldName, pintValor, pintValorMinimo, pintValorMaximo);
        }


        /// <summary>
        /// Verifica si el campo es un email válido
        /// </summary>
        /// <param name="pstrFieldName">Nombre identificador del valor proporcionado</param>
        /// <param name="pstrValue">Valor a verificar</param>
        public void VerifyEmail(string pstrFieldName, string pstrValue, ushort pshrMaxLength)
        {
            VerifyEmail(pstrFieldName, pstrValue, 0, pshrMaxLength);
        }

        /// <summary>
        /// Verifica si el campo es un email válido
        /// </summary>
        /// <param name="pstrFieldName">Nombre identificador del valor proporcionado</param>
        /// <param name="pstrValue">Valor a verificar</param>
        public void VerifyEmail(string pstrFieldName, string pstrValue, ushort pshrMinLength, ushort pshrMaxLength)
        {
            // A blank email is accepted. A non-blank one must match RegEx_EMAIL after trimming.
            if (IsEmpty(pstrValue))
                return;

            FillEmail(pstrFieldName, pstrValue, pshrMinLength, pshrMaxLength);
        }


        public void VerifyName(string pstrFieldName, string pstrValue, ushort pshrMaxLength)
        {
            VerifyName(pstrFieldName, pstrValue, 0, pshrMaxLength);
        }

        public void VerifyName(string pstrFieldName, string pstrValue, ushort pshrMinLength, ushort pshrMaxLength)
        {
            if (IsEmpty(pstrValue))
                return;

            FillName(pstrFieldName, pstrValue, pshrMinLength, pshrMaxLength);
        }




        /// <summary>
        /// Verifica si el valor proporcionado es válido
        /// </summary>
        /// <param name="pstrEtiqueta">Identificador del valor proporcionado</param>
        /// <param name="pstrDate">Valor a verificar</param>
        public void FillDate(string pstrEtiqueta, string pstrDate)
        {
            if (IsEmpty(pstrDate))
                throw new GenericException("NOT_FILLED", string.Format("{0}, {1}: esta vacio", this.EvaluatedObjectName, pstrEtiqueta));

            VerifyDate(pstrEtiqueta, pstrDate);
        }

        /// <summary>
        /// llenado un rango de Fechas de forma opcional
        /// </summary>
        public void FillDateRange(string strEtiquetaInicio, string strEtiquetaFin, string strInitialDate, string strFinalDate, out DateTime? pdtmInitialDate, out DateTime? pdtmFinalDate)
        {
            // Runs the check on a separate instance that copies only EvaluatedObjectName. The
            // outcome is the same as calling VerifyDateRange directly on this instance.
            Validate objValidar = new Validate();
            objValidar.EvaluatedObjectName = this.EvaluatedObjectName;
            objValidar.VerifyDateRange(strEtiquetaInicio, strEtiquetaFin, strInitialDate, strFinalDate, out pdtmInitialDate, out pdtmFinalDate);

        }



        /// <summary>
        /// Verifica si el campo es un email válido
        /// </summary>
        /// <param name="pstrFieldName">Nombre identificador del valor proporcionado</param>
        /// <param name="pstrValue">Valor a verificar</param>
        public void FillEmail(string pstrFieldName, string pstrValue, ushort pshrMaxLength)
        {
            FillEmail(pstrFieldName, pstrValue, 0, pshrMaxLength);
        }

        /// <summary>
        /// Verifica si el campo es un email válido
        /// </summary>
        /// <param name="pstrFieldName">Nombre identificador del valor proporcionado</param>
        /// <param name="pstrValue">Valor a verificar</param>
        public void FillEmail(string pstrFieldName, string pstrValue, ushort pshrMinLength, ushort pshrMaxLength)
        {
            Fill(pstrFieldName, pstrValue, pshrMinLength, pshrMaxLength, RegEx_EMAIL);
        }


        public void FillName(string pstrFieldName, string pstrValue, ushort pshrMaxLength)
        {
            FillName(pstrFieldName, pstrValue, 0, pshrMaxLength);
        }

        public void FillName(string pstrFieldName, string pstrValue, ushort pshrMinLength, ushort pshrMaxLength)
        {
            Fill(pstrFieldName, pstrValue, pshrMinLength, pshrMaxLength, "^[A-Za-záéíóúñÁÉÍÓÚÑ&\\s]*$");
        }



        /// <summary>
        /// Verifica si la cadena es vacía o realiza la validación de la longitud
        /// </summary>
        /// <param name="pstrValue">Cadena a verificar</param>
        public void Fill(string pstrFieldName, string pstrValue)
        {
            Fill(pstrFieldName, pstrValue, 0);
        }

        /// <summary>
        /// Verifica si la cadena es vacía o realiza la validación de la longitud
        /// </summary>
        /// <param name="pstrValue">Cadena a verificar</param>
        public void Fill(string pstrFieldName, string pstrValue, ushort pshrMaxLength)
        {
            Fill(pstrFieldName, pstrValue, pshrMaxLength, null);
        }

        /// <summary>
        /// Verifica si la cadena es vacía o realiza la validación de la longitud
        /// </summary>
        /// <param name="pstrValue">Cadena a verificar</param>
        /// <param name="pstrRegEx">Patrón para realizar una validación cuando sea necesaria</param>
        public void Fill(string pstrFieldName, string pstrValue, ushort pshrMaxLength, string pstrRegEx)
        {
            Fill(pstrFieldName, pstrValue, 0, pshrMaxLength, pstrRegEx);
        }

        /// <summary>
        /// Verifica si la cadena es vacía o realiza la validación de la longitud
        /// </summary>
        /// <param name="pstrValue">Cadena a verificar</param>
        public void Fill(string pstrFieldName, string pstrValue, ushort pshrMinLength, ushort pshrMaxLength)
        {
            Fill(pstrFieldName, pstrValue, pshrMinLength, pshrMaxLength, null);
        }

        /// <summary>
        /// Verifica si la cadena es vacía o realiza la validación de la longitud
        /// </summary>
        /// <param name="pstrValue">Cadena a verificar</param>
        /// <param name="pstrRegEx">Patrón para realizar una validación cuando sea necesaria</param>
        public void Fill(string pstrFieldName, string pstrValue, ushort pshrMinLength, ushort pshrMaxLength, string pstrRegEx)
        {
            //Verificar si ha sido definido
            if (IsEmpty(pstrValue))
                throw new GenericException("NOT_FILLED", string.Format("{0}, {1}: esta vacio", this.EvaluatedObjectName, pstrFieldName));

            //Quitarle espacios en blanco a orillas
            pstrValue = pstrValue.Trim();

            //Verificar tamaño mínimo
            if (pshrMinLength > 0 && pstrValue.Length < pshrMinLength)
                throw new GenericException("INVALID_FORMAT",
                                           string.Format("{0}, {1}: debe tener al menos {2} caracteres y tiene {3}", this.EvaluatedObjectName, pstrFieldName, pshrMinLength, pstrValue.Length));

            //Verificar tamaño máximo
            if (pshrMaxLength > 0 && pstrValue.Length > pshrMaxLength)
                throw new GenericException("INVALID_FORMAT",
                                           string.Format("{0}, {1}: debe tener hasta {2} caracteres y tiene {3}", this.EvaluatedObjectName, pstrFieldName, pshrMaxLength, pstrValue.Length));

            //Verificar expresión regular
            if (!IsEmpty(pstrRegEx) && !Regex.IsMatch(pstrValue, pstrRegEx))
                throw new GenericException("INVALID_FORMAT",
                       string.Format("{0}, {1}: no tiene el formato correcto", this.EvaluatedObjectName, pstrFieldName));
        }


        /// <summary>
        /// Verifica si el ID es válido (distinto de cero)
        /// </summary>
        /// <param name="pstrFieldName">Nombre del campo a evaluar</param>
        /// <param name="pintID">ID a verificar</param>
        public void FillID(string pstrFieldName, ulong pintID)
        {
            // Zero is the only rejected ID. Every other ulong passes.
            if (pintID == 0)
                throw new GenericException("INVALID_FORMAT", string.Format("{0}, {1}: no es un ID válido", this.EvaluatedObjectName, pstrFieldName));
        }

        /// <summary>
        /// Verifica si la fecha es válida
        /// </summary>
        /// <param name="pstrFieldName">Nombre del campo a evaluar</param>
        /// <param name="pdtmDate">Fecha a verificar</param>
        public void FillDate(string pstrFieldName, DateTime? pdtmDate)
        {
            // A missing nullable date raises UNDEFINED rather than NOT_FILLED.
            if (!pdtmDate.HasValue)
                throw new GenericException("UNDEFINED", string.Format("{0}, {1}: no ha sido proporcionado", this.EvaluatedObjectName, pstrFieldName));

            this.FillDate(pstrFieldName, pdtmDate.Value);
        }

        /// <summary>
        /// Verifica si la fecha es válida
        /// </summary>
        /// <param name="pstrFieldName">Nombre del campo a evaluar</param>
        /// <param name="pdtmDate">Fecha a verificar</param>
        public void FillDate(string pstrFieldName, DateTime pdtmDate)
        {
            // DateTime.MinValue, the default of an unset DateTime, counts as not provided. Every
            // other date passes.
            if (pdtmDate.CompareTo(DateTime.MinValue) == 0)
                throw new GenericException("UNDEFINED", string.Format("{0}, {1}: no es una Date válida: {2}", this.EvaluatedObjectName, pstrFieldName, pdtmDate));
        }



        /// <summary>
        /// Verifica si el valor es válido
        /// </summary>
        /// <param name="pstrFieldName">Nombre del campo a evaluar</param>
        /// <param name="pintValor">Valor a verificar</param>
        /// <param name="pintValorMaximo">Valor máximo aceptado para el campo</param>
        public void FillNumber(string pstrFieldName, uint pintValor, uint pintValorMaximo)
        {
            FillNumber(pstrFieldName, pintValor, 0, pintValorMaximo);
        }


        /// <summary>
        /// Verifica si el valor es válido
        /// </summary>
        /// <param name="pstrFieldName">Nombre del campo a evaluar</param>
        /// <param name="pintValor">Valor a verificar</param>
        /// <param name="pintValorMinimo">Valor mínimo aceptado para el campo</param>
        /// <param name="pintValorMaximo">Valor máximo aceptado para el campo</param>
        public void FillNumber(string pstrFieldName, uint pintValor, uint pintValorMinimo, uint pintValorMaximo)
        {
            // Both bounds are inclusive, e.g. min 1 and max 10 accept 1 and 10. A maximum of 0
            // means no upper bound.
            if (pintValor < pintValorMinimo)
                throw new GenericException("INVALID_FORMAT", string.Format("{0}, {1}: no debe ser menor que {2} pero vale {3}", this.EvaluatedObjectName, pstrFieldName, pintValorMinimo, pintValor));

            if (pintValorMaximo > 0 && pintValor > pintValorMaximo)
                throw new GenericException("INVALID_FORMAT", string.Format("{0}, {1}: no debe ser mayor que {2} pero vale {3}", this.EvaluatedObjectName, pstrFieldName, pintValorMaximo, pintValor));
        }





        /// <summary>
        /// Verifica si el campo se carga correctamente
        /// </summary>
        /// <param name="pstrCampoRequeridoName">Nombre del campo que debe cargarse si el otro ha sido llenado</param>
        /// <param name="pstrCampoRequeridoValor">Valor del campo que debe cargarse si el otro ha sido llenado</param>
        /// <param name="pstrCampoDependenciaName">Nombre del campo evaluado para identificar si el campo dependiente debe leerse</param>
        /// <param name="pstrCampoDependenciaValor">Valor del campo evaluado para identificar si el campo dependiente debe leerse</param>
        public void RequiredIf(string pstrCampoRequeridoName, string pstrCampoRequeridoValor, string pstrCampoDependenciaName, string pstrCampoDependenciaValor)
        {
            // Only the dependency field matters. When it is non-blank, the required field must be
            // non-blank too. When it is blank, nothing is checked.
            if (!IsEmpty(pstrCampoDependenciaValor))
                if (IsEmpty(pstrCampoRequeridoValor))
                    throw new GenericException("NOT_FILLED", string.Format("{0}: Al diligenciar {1} tambien debe ser diligenciado {2}",
                           EvaluatedObjectName, pstrCampoDependenciaName, pstrCampoRequeridoName));

        }

        /// <summary>
        /// Verifica si el objeto ha sido proporcionado
        /// </summary>
        /// <param name="pstrFieldName">Nombre del campo a evaluar</param>
        /// <param name="pobjObj">Objeto a verificar</param>
        public void FillObject(string pstrFieldName, object pobjObj)
        {
            if (pobjObj == null)
                throw new GenericException("NOT_FILLED", string.Format("{0}, {1}: No ha sido proporcionado", this.EvaluatedObjectName, pstrFieldName));
        }

        /// <summary>
        /// Indica si almenos uno de los campos que son dados han sido llenado
        /// </summary>
        /// <param name="pstrValues">Cadenas a evaluar</param>
        /// <returns>Retorna true si uno de las cadenas ha sido llenado, retorna false si todas están vacías</returns>
        public static bool VerifyLlenoAlMenosUno(params string[] pstrValues)
        {
            if (pstrValues.Length == 0) return false;

            foreach (string strCadena in pstrValues)
            {
                if (!IsEmpty(strCadena))
                {
                    return true;
                }
            }
            return false;
        }

        #endregion
    }
}
