/*
 * Checks user-supplied field values and reports the first failure by throwing a GenericException
 * whose message starts with ObjectFullName, built from ObjectOwnerName and ObjectName. There are
 * two families of checks. Verify methods treat a null, empty or whitespace-only value as an absent
 * optional field and return, while Filled methods require a value. Most Verify overloads pass a
 * present value on to their Filled counterpart. Overloads fill missing bounds with 0: for lengths
 * and numeric maximums 0 means no limit, while a numeric minimum of 0 rejects negatives. The
 * date-range check returns its parsed bounds through out parameters.
 */
using System;
using System.Text.RegularExpressions;

namespace SELTETEC.General.Util.General
{
    public class Validate 
    {
        /// <summary>
        /// All three patterns use * and so also match an empty string; RegEx_WORDS allows letters,
        /// digits, underscore and whitespace.
        /// </summary>
        public const string RegEx_WORDS = @"^[\s\w]*$";
        /// <summary>
        /// Requires word characters, then @, then at least one dot followed by word characters; a
        /// single -, +, . or ' may join word groups before the @.
        /// </summary>
        public const string RegEx_EMAIL = @"^\w+([-+.']\w+)*@\w+([-.]\w+)*\.\w+([-.]\w+)*$";
        public const string RegEx_INTEGER = "^[0-9]*$";

        public string ObjectName;
        public string ObjectOwnerName;

        /// <summary>
        /// Example: owner Cliente and name Telefono give "Cliente: Telefono"; with no name the text
        /// Parametro(s): is used, so owner Cliente alone gives "Cliente: Parametro(s): ".
        /// </summary>
        public string ObjectFullName
        {
            get
            {
                string strLabel = string.Empty;

                if (!string.IsNullOrEmpty(ObjectOwnerName))
                    strLabel += ObjectOwnerName + ": ";

                if (string.IsNullOrEmpty(ObjectName))
                    strLabel += "Parametro(s): ";

                return strLabel + ObjectName; 
            }
        }

        public void VerifyDate(string pstrLabel, string strDate)
        {
            // An empty or whitespace-only date is accepted as not supplied.
            if (IsEmpty(strDate))
                return;
            DateTime dtmDate;
            // The exact length of 10 enforces the aaaa-mm-dd shape, so a text with a one-digit
            // month is rejected even if it would parse; TryParse reads it with the current
            // culture.
            if (!(strDate.Length == 10 && DateTime.TryParse(strDate, out dtmDate)))
                throw new GenericException("INVALID_FORMAT", string.Format("{0}, {1}: Revise el diligenciamiento para una fecha valida (aaaa-mm-dd)", ObjectFullName, pstrLabel));
        }

        public void VerifyDateRange(string strEtiquetaInicio, string strEtiquetaFin, string strInitialDate, string strFinalDate)
        {
            // Runs the full range check and discards the parsed bounds.
            DateTime? dtmInitialDate, dtmFinalDate;
            VerifyDateRange(strEtiquetaInicio, strEtiquetaFin, strInitialDate, strFinalDate, out dtmInitialDate, out dtmFinalDate);
        }

        public void VerifyDateRange(string strEtiquetaInicio, string strEtiquetaFin, string strInitialDate, string strFinalDate, out DateTime? pdtmInitialDate, out DateTime? pdtmFinalDate)
        {
            // Trim is called before any emptiness check, so both strings must be non-null here.
            strInitialDate = strInitialDate.Trim();
            strFinalDate = strFinalDate.Trim();
            DateTime dtmInitial = DateTime.MinValue;
            DateTime dtmFinal = DateTime.MaxValue;
            pdtmInitialDate = null;
            pdtmFinalDate = null;

            // An empty start becomes DateTime.MinValue and an empty end DateTime.MaxValue, so an
            // open end never fails the ordering check below.
            if (IsEmpty(strInitialDate))
                dtmInitial = DateTime.MinValue;
            else
                if (!(strInitialDate.Length == 10 && DateTime.TryParse(strInitialDate, out dtmInitial)))
                    throw new GenericException("INVALID_FORMAT", string.Format("{0}, {1}: Fecha invalida (aaaa-mm-dd)", ObjectFullName, strEtiquetaInicio));

            if (IsEmpty(strFinalDate))
                dtmFinal = DateTime.MaxValue;
            else
                if (!(strFinalDate.Length == 10 && DateTime.TryParse(strFinalDate, out dtmFinal)))
                    throw new GenericException("INVALID_FORMAT", string.Format("{0}, {1}: Fecha invalida (aaaa-mm-dd)", ObjectFullName, strEtiquetaFin));

            // Equal dates pass; only a start later than the end throws.
            if ( DateTime.Compare(dtmInitial, dtmFinal) > 0 )
                throw new GenericException("INVALID_FORMAT", string.Format("{0}, {1}: Debe ser menor o igual a {2}", ObjectFullName, strEtiquetaInicio, strEtiquetaFin));

            // The open-end sentinels are turned back into null, so callers get null for any bound
            // that was left empty.
            if (dtmInitial == DateTime.MinValue)
                pdtmInitialDate = null;
            else
                pdtmInitialDate = dtmInitial;

            if (dtmFinal == DateTime.MaxValue)
                pdtmFinalDate = null;
            else
                pdtmFinalDate = dtmFinal;
        }

        /// <summary>
        /// Whitespace-only text counts as empty: null, an empty string and three spaces all return
        /// true.
        /// </summary>
        public static bool IsEmpty(string pstrCadena)
        {
            if(string.IsNullOrEmpty(pstrCadena))
                return true;
            pstrCadena = pstrCadena.Trim();
            if(string.IsNullOrEmpty(pstrCadena))
                return true;
            
            return false;
        }

        #region Funciones de Validación para Múltiples Valores

        public void Verify(string pstrFieldName, string pstrValue)
        {
            // Passing 0 as the maximum length means no length limit, and no pattern is checked.
            Verify(pstrFieldName, pstrValue, 0);
        }

        public void Verify(string pstrFieldName, string pstrValue, UInt16 pshrMaxLength)
        {
            Verify(pstrFieldName, pstrValue, 0, pshrMaxLength);
        }

        public void Verify(string pstrFieldName, string pstrValue, UInt16 pshrMaxLength, string pstrRegEx)
        {
            Verify(pstrFieldName, pstrValue, 0, pshrMaxLength, pstrRegEx);
        }

        public void Verify(string pstrFieldName, string pstrValue, UInt16 pshrMinLength, UInt16 pshrMaxLength)
        {
            Verify(pstrFieldName, pstrValue, pshrMinLength, pshrMaxLength, null);
        }

        public void Verify(string pstrFieldName, string pstrValue, UInt16 pshrMinLength, UInt16 pshrMaxLength, string pstrRegEx)
        {
            // An absent optional value is accepted; any filled value must meet the same rules as
            // the mandatory Filled check.
            if (IsEmpty(pstrValue))
                return;

            Filled(pstrFieldName, pstrValue, pshrMinLength, pshrMaxLength, pstrRegEx);
        }

        public void VerifyNumber(string pstrFieldName, byte pbytValor, byte pbytValorMaximo)
        {
            // Every numeric overload widens to long and ends in FilledNumber, so unlike the text
            // checks nothing is skipped; with minimum 0, a value of 150 against maximum 100
            // throws.
            VerifyNumber(pstrFieldName, (long)pbytValor, 0L, (long)pbytValorMaximo);
        }

        public void VerifyNumber(string pstrFieldName, Int16 pshrValor, Int16 pshrValorMaximo)
        {
            // An Int16 has no implicit conversion to UInt32, so this call resolves to the long
            // overload; a negative value fails the minimum of 0.
            VerifyNumber(pstrFieldName, pshrValor, 0, pshrValorMaximo);
        }

        public void VerifyNumber(string pstrFieldName, Int32 pintValor, Int32 pintValorMaximo)
        {
            VerifyNumber(pstrFieldName, pintValor, 0, pintValorMaximo);
        }

        public void VerifyNumber(string pstrFieldName, UInt32 pintValor, UInt32 pintValorMinimo, UInt32 pintValorMaximo)
        {
            VerifyNumber(pstrFieldName, (long)pintValor, (long)pintValorMinimo, (long)pintValorMaximo);
        }

        public void VerifyNumber(string pstrFieldName, long pintValor, long pintValorMinimo, long pintValorMaximo)
        {
            FilledNumber(pstrFieldName, pintValor, pintValorMinimo, pintValorMaximo);
        }

        public void VerifyEmail(string pstrFieldName, string pstrValue, UInt16 pshrMaxLength)
        {
            VerifyEmail(pstrFieldName, pstrValue, 0, pshrMaxLength);
        }

        public void VerifyEmail(string pstrFieldName, string pstrValue, UInt16 pshrMinLength, UInt16 pshrMaxLength)
        {
            if (IsEmpty(pstrValue))
                return;

            FilledEmail(pstrFieldName, pstrValue, pshrMinLength, pshrMaxLength);
        }

        public void VerifyName(string pstrFieldName, string pstrValue, UInt16 pshrMaxLength)
        {
            VerifyName(pstrFieldName, pstrValue, 0, pshrMaxLength);
        }

        public void VerifyName(string pstrFieldName, string pstrValue, UInt16 pshrMinLength, UInt16 pshrMaxLength)
        {
            if (IsEmpty(pstrValue))
                return;

            FilledName(pstrFieldName, pstrValue, pshrMinLength, pshrMaxLength);
        }

        #endregion Funciones de Validación para Múltiples Valores

        #region Funciones de Validación para Valores Obligatorios

        /// <summary>
        /// An empty date throws NOT_FILLED; a filled one is checked by VerifyDate.
        /// </summary>
        public void FilledDate(string pstrEtiqueta, string pstrDate)
        {
            if (IsEmpty(pstrDate))
                throw new GenericException("NOT_FILLED", string.Format("{0}, {1}: esta vacio", ObjectFullName, pstrEtiqueta));
            VerifyDate(pstrEtiqueta, pstrDate);
        }

        /// <summary>
        /// An empty bound throws NOT_FILLED; filled ones are checked by VerifyDateRange.
        /// </summary>
        public void FilledDateRange(string strEtiquetaInicio, string strEtiquetaFin, string strInitialDate, string strFinalDate, out DateTime? pdtmInitialDate, out DateTime? pdtmFinalDate)
        {
            // Both bounds are mandatory here, so VerifyDateRange never takes its open-end branches
            // from this call.
            if (IsEmpty(strInitialDate))
                throw new GenericException("NOT_FILLED", string.Format("{0}, {1}: esta vacio", ObjectFullName, strEtiquetaInicio));
            if (IsEmpty(strFinalDate))
                throw new GenericException("NOT_FILLED", string.Format("{0}, {1}: esta vacio", ObjectFullName, strEtiquetaFin));
            VerifyDateRange(strEtiquetaInicio, strEtiquetaFin, strInitialDate, strFinalDate, out pdtmInitialDate, out pdtmFinalDate);
        }

        public void FilledEmail(string pstrFieldName, string pstrValue, UInt16 pshrMaxLength)
        {
            FilledEmail(pstrFieldName, pstrValue, 0, pshrMaxLength);
        }

        public void FilledEmail(string pstrFieldName, string pstrValue, UInt16 pshrMinLength, UInt16 pshrMaxLength)
        {
            Filled(pstrFieldName, pstrValue, pshrMinLength, pshrMaxLength, RegEx_EMAIL);
        }

        public void FilledName(string pstrFieldName, string pstrValue, UInt16 pshrMaxLength)
        {
            FilledName(pstrFieldName, pstrValue, 0, pshrMaxLength);
        }

        public void FilledName(string pstrFieldName, string pstrValue, UInt16 pshrMinLength, UInt16 pshrMaxLength)
        {
            // Allows only letters A-Z in either case, Spanish accented vowels, ñ, the ampersand
            // and whitespace; Perez & Hijos passes, while a name containing a digit fails.
            Filled(pstrFieldName, pstrValue, pshrMinLength, pshrMaxLength, @"^[A-Za-záéíóúñÁÉÍÓÚÑ&\s]*$");
        }

        public void Filled(string pstrFieldName, string pstrValue)
        {
            Filled(pstrFieldName, pstrValue, 0);
        }

        public void Filled(string pstrFieldName, string pstrValue, UInt16 pshrMaxLength)
        {
            Filled(pstrFieldName, pstrValue, pshrMaxLength, null);
        }

        public void Filled(string pstrFieldName, string pstrValue, UInt16 pshrMaxLength, string pstrRegEx)
        {
            Filled(pstrFieldName, pstrValue, 0, pshrMaxLength, pstrRegEx);
        }

        public void Filled(string pstrFieldName, string pstrValue, UInt16 pshrMinLength, UInt16 pshrMaxLength)
        {
            Filled(pstrFieldName, pstrValue, pshrMinLength, pshrMaxLength, null);
        }

        public void Filled(string pstrFieldName, string pstrValue, UInt16 pshrMinLength, UInt16 pshrMaxLength, string pstrRegEx)
        {
            // Null or empty text throws NOT_FILLED before any trimming.
            if (string.IsNullOrEmpty(pstrValue))
                throw new GenericException("NOT_FILLED", string.Format("{0}, {1}: esta vacio", ObjectFullName, pstrFieldName));

            // Length and pattern are checked on the trimmed text: with maximum 3, "  abc  " has
            // length 3 and passes.
            pstrValue = pstrValue.Trim();

            // A bound of 0 disables its check; with minimum 2 and maximum 5, a 6-character value
            // fails the second test.
            if (pshrMinLength > 0 && pstrValue.Length < pshrMinLength)
                throw new GenericException("INVALID_FORMAT", string.Format("{0}, {1}: debe tener al menos {2} caracteres y tiene {3}", ObjectFullName, pstrFieldName, pshrMinLength, pstrValue.Length));

            if (pshrMaxLength > 0 && pstrValue.Length > pshrMaxLength)
                throw new GenericException("INVALID_FORMAT", string.Format("{0}, {1}: debe tener hasta {2} caracteres y tiene {3}", ObjectFullName, pstrFieldName, pshrMaxLength, pstrValue.Length));

            // A null, empty or whitespace-only pattern skips the format test.
            if (!IsEmpty(pstrRegEx) && !Regex.IsMatch(pstrValue, pstrRegEx))
                throw new GenericException("INVALID_FORMAT", string.Format("{0}, {1}: no tiene el formato correcto", ObjectFullName, pstrFieldName));
        }

        public void FilledID(string pstrFieldName, ulong pintID)
        {
            // Zero is taken as an unassigned identifier; any other value passes.
            if (pintID == 0)
                throw new GenericException("INVALID_FORMAT", string.Format("{0}, {1}: no es un ID válido", ObjectFullName, pstrFieldName));
        }

        public void FilledDate(string pstrFieldName, DateTime? pdtmDate)
        {
            if (pdtmDate == null)
                throw new GenericException("UNDEFINED", string.Format("{0}, {1}: no ha sido proporcionado", ObjectFullName, pstrFieldName));
            // A present value is passed on to the DateTime overload for the MinValue test.
            FilledDate(pstrFieldName, pdtmDate.Value);
        }

        public void FilledDate(string pstrFieldName, DateTime pdtmDate)
        {
            // DateTime.MinValue is the default of DateTime, so a date field that was never set is
            // rejected here.
            if (pdtmDate.CompareTo(DateTime.MinValue) == 0)
                throw new GenericException("UNDEFINED", string.Format("{0}, {1}: no es una Date válida: {2}", ObjectFullName, pstrFieldName, pdtmDate));
        }

        public void FilledNumber(string pstrFieldName, UInt32 pintValor, UInt32 pintValorMaximo)
        {
            // With four arguments this resolves to the long overload with minimum 0; a maximum of
            // 0 lifts the upper limit.
            FilledNumber(pstrFieldName, pintValor, 0, pintValorMaximo);
        }

        public void FilledNumber(string pstrFieldName, long pintValor, long pintValorMinimo, long pintValorMaximo)
        {
            if (pintValor < pintValorMinimo)
                throw new GenericException("INVALID_FORMAT", string.Format("{0}, {1}: no debe ser menor que {2} pero vale {3}", ObjectFullName, pstrFieldName, pintValorMinimo, pintValor));

            // A maximum of 0 or less means no upper limit, so value 5000 with maximum 0 passes,
            // while the minimum is always enforced.
            if (pintValorMaximo > 0 && pintValor > pintValorMaximo)
                throw new GenericException("INVALID_FORMAT", string.Format("{0}, {1}: no debe ser mayor que {2} pero vale {3}", ObjectFullName, pstrFieldName, pintValorMaximo, pintValor));
        }

        public void RequiredIf(string pstrCampoRequeridoName, string pstrCampoRequeridoValor, string pstrCampoDependenciaName, string pstrCampoDependenciaValor)
        {
            // The required field is demanded only once the dependent field has content: filling
            // the dependency and leaving the other blank throws, while both blank passes.
            if (!IsEmpty(pstrCampoDependenciaValor))
                if (IsEmpty(pstrCampoRequeridoValor))
                    throw new GenericException("NOT_FILLED", string.Format("{0}: Al diligenciar {1} tambien debe ser diligenciado {2}", ObjectFullName, pstrCampoDependenciaName, pstrCampoRequeridoName));
        }

        public void FilledObject(string pstrFieldName, object pobjObj)
        {
            if (pobjObj == null)
                throw new GenericException("NOT_FILLED", string.Format("{0}, {1}: No ha sido proporcionado", ObjectFullName, pstrFieldName));
        }

        public void FileExists(string pstrFieldName, string pstrFileName)
        {
            // File.Exists also returns false for a null or empty path, so such input throws
            // FILE_DOESNOTEXIST too.
            if (!System.IO.File.Exists(pstrFileName))
                throw new GenericException("FILE_DOESNOTEXIST", string.Format("{0}, {1}: el archivo {2} no existe", ObjectFullName, pstrFieldName, pstrFileName));
        }

        /// <summary>
        /// An empty path is an absent optional setting and passes, like the Verify* checks.
        /// </summary>
        public void DirectoryExists(string pstrFieldName, string pstrFolderPath)
        {
            if (IsEmpty(pstrFolderPath))
                return;
            if (!System.IO.Directory.Exists(pstrFolderPath))
                throw new GenericException("FOLDER_DOESNOTEXIST", string.Format("{0}, {1}: el directorio {2} no existe", ObjectFullName, pstrFieldName, pstrFolderPath));
        }

        /// <summary>
        /// Throws only when every value is empty or whitespace-only, or when no values are passed.
        /// </summary>
        public void VerityFilledAtLeastOne(string pstrFieldNames, params string[] pstrValues)
        {
            if (!IsThereFilledAtLeastOne(pstrValues))
                throw new GenericException("NOT_FILLED", string.Format("{0}, {1}: No ha sido diligenciado alguno", ObjectFullName, pstrFieldNames));
        }

        /// <summary>
        /// Passes as soon as one argument is non-null; the contents of that object are not
        /// inspected.
        /// </summary>
        public void VerityFilledAtLeastOneObject(string pstrFieldNames, params object[] pobjValues)
        {
            if (!IsThereFilledAtLeastOneObject(pobjValues))
                throw new GenericException("NOT_FILLED", string.Format("{0}, {1}: No ha sido diligenciado alguno", ObjectFullName, pstrFieldNames));
        }

        public static bool IsThereFilledAtLeastOneObject(params object[] pobjValues)
        {
            // With no arguments nothing is filled, so the answer is false.
            if (pobjValues.Length == 0)
                return false;
            foreach (object objValue in pobjValues)
            {
                if (objValue != null)
                    return true;
            }
            return false;
        }

        public static bool IsThereFilledAtLeastOne(params string[] pstrValues)
        {
            if (pstrValues.Length == 0)
                return false;
            foreach (string strValue in pstrValues)
            {
                // Example: an empty string, three spaces and abc return true on reaching abc;
                // whitespace alone never counts.
                if (!IsEmpty(strValue))
                    return true;
            }
            return false;
        }

        #endregion Funciones de Validación para Valores Obligatorios

    }
}
