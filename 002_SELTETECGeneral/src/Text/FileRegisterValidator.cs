/*
 * Describes one field of a record in a text file and checks a single value for it. Validate
 * applies the rules in a fixed order: empty-and-required, pattern, allowed values, then maximum
 * length. It throws GenericValidationException at the first rule broken, reporting the file, line,
 * one-based position, record type, field name and value. The DataMember properties hold the
 * configuration, and the cal fields are plain public state.
 */
using System;
using System.Linq;
using System.Runtime.Serialization;
using System.Text.RegularExpressions;

namespace SELTETEC.General.Text
{
    [Serializable, DataContract]
    public class FileRegisterValidator
    {
        [DataMember]
        public int RegisterType { get; set; }
        [DataMember]
        public string Name { get; set; }
        [DataMember]
        public int? Length { get; set; }
        [DataMember]
        public bool IsRequired { get; set; }
        [DataMember]
        public int Position { get; set; }

        [DataMember]
        public string RegularExpression { get; set; }
        [DataMember]
        public bool IsSequence { get; set; }
        [DataMember]
        public int? SumRegisterType { get; set; }
        [DataMember]
        public int? SumRegisterIndex { get; set; }
        [DataMember]
        public string[] AllowedValues { get; set; }
        [DataMember]
        public bool IsRegisterCount { get; set; }
        /// <summary>
        /// These fields carry no DataMember attribute, so DataContract serialization leaves them
        /// out; Validate neither reads nor writes them, and calRegisterCount starts at its default
        /// 0.
        /// </summary>
        public double calCurrentValueSum;
        public double calSumValue;
        public int calSecuence;
        public int calRegisterCount;


        public FileRegisterValidator()
            : base()
        {
            calCurrentValueSum = 0;
            calSumValue = 0;
            calSecuence = 0;            
        }

        internal void Validate(string pFileName, int pRegType, int pPosition, int pLineNumber, string pValue)
        {
            // An empty value skips every other check: it throws only when IsRequired and is
            // otherwise accepted.
            if (TextHelper.IsEmpty(pValue))
            {
                if (IsRequired)
                    throw new GenericValidationException("Esta vacio y es requerido", pFileName, pLineNumber, pPosition + 1, pRegType.ToString(), Name, pValue);
                return;
            }

            // The pattern is grouped and wrapped in ^ and $ so the whole value must match one of
            // its alternatives, not just a substring; a null RegularExpression becomes "^(?:)$",
            // which only an empty value would match.
            if (!Regex.IsMatch(pValue, "^(?:" + RegularExpression + ")$"))
                throw new GenericValidationException("Tiene un formato invalido", pFileName, pLineNumber, pPosition + 1, pRegType.ToString(), Name, pValue);

            // Matching is exact and case-sensitive via Enumerable.Contains; a null or empty
            // AllowedValues list turns the check off.
            if (!DataHelper.IsEmpty(AllowedValues) && !AllowedValues.Contains(pValue))
                throw new GenericValidationException(string.Format("Su valor no corresponde a uno de estos: {0}", TextHelper.Concatenate(", ", AllowedValues)), pFileName, pLineNumber, pPosition + 1, pRegType.ToString(), Name, pValue);

            // Length is only a maximum, and only when positive: with Length 5, "123456" throws
            // while "12" passes.
            if (Length != null && Length > 0)
            {
                if (pValue.Length > Length.Value)
                    throw new GenericValidationException(string.Format("La longitud {0} es superior a la máxima permitida {1}", pValue.Length, Length), pFileName, pLineNumber, pPosition + 1, pRegType.ToString(), Name, pValue);
            }
        }

        public override string ToString()
        {
            // For example, RegisterType 2, Name "Amount" and RegularExpression "\d+" give
            // "2-Amount: \d+".
            return string.Format("{0}-{1}: {2}", RegisterType, Name, RegularExpression);
        }
    }
}
