/*
 * Reports a validation failure in a parsed file, along with where it happened: the file name,
 * optional line and position, the record type, the field name and the offending value. Every
 * public constructor chains to the seven-argument one, so any detail that is not supplied arrives
 * as null.
 */
namespace SELTETEC.General
{
    using System;
    using System.Runtime.Serialization;

    /// <summary>
    /// This exception is designed to indicate a validation error for a Parsed File.
    /// It represents that an expected condition was found invalid
    /// (a user can do something to solve the problem): 
    /// </summary>
    [Serializable]
    public class GenericValidationException : GenericException
    {
        /// <summary>
        /// Used when a serialized instance is rebuilt. It only forwards to the base, so this
        /// constructor itself restores nothing beyond what the base constructor does.
        /// </summary>
        protected GenericValidationException(SerializationInfo info, StreamingContext context) : base(info, context) { }

        /// <summary>
        /// Each shorter overload passes null for the next parameter. For example, giving only a
        /// message and a file name leaves the line, position, record type, field and value all
        /// null.
        /// </summary>
        public GenericValidationException(String pMessage, String pRelatedFileName)
            : this(pMessage, pRelatedFileName, null) { }

        public GenericValidationException(String pMessage, String pRelatedFileName, int? pLineNumber)
            : this(pMessage, pRelatedFileName, pLineNumber, null) { }

        public GenericValidationException(String pMessage, String pRelatedFileName, int? pLineNumber, int? pLinePosition)
            : this(pMessage, pRelatedFileName, pLineNumber, pLinePosition, null) { }

        public GenericValidationException(String pMessage, String pRelatedFileName, int? pLineNumber, int? pLinePosition, String pRelatedRegType)
            : this(pMessage, pRelatedFileName, pLineNumber, pLinePosition, pRelatedRegType, null) { }

        public GenericValidationException(String pMessage, String pRelatedFileName, int? pLineNumber, int? pLinePosition, String pRelatedRegType, String pRelatedFieldName) :
            this(pMessage, pRelatedFileName, pLineNumber, pLinePosition, pRelatedRegType, pRelatedFieldName, null)
        {
        }

        /// <summary>
        /// This is the only constructor that reaches the base. It always passes
        /// INFO_INVALID_FORMAT, so every instance of this type carries that code whatever the
        /// message.
        /// </summary>
        public GenericValidationException(String pMessage, String pRelatedFileName, int? pLineNumber, int? pLinePosition, String pRelatedRegType, String pRelatedFieldName, String pRelatedValue)
            : base(INFO_INVALID_FORMAT, pMessage)
        {
            this.RelatedFilename = pRelatedFileName;
            this.RelatedFieldname = pRelatedFieldName;
            this.RelatedValue = pRelatedValue;
            this.RelatedRegType = pRelatedRegType;
            this.LineNumber = pLineNumber;
            this.LinePosition = pLinePosition;
        }
        public override string ToString()
        {
            // Formatting is delegated to the shared static helper on GenericException, which
            // receives this instance.
            return GenericException.ToString(this);
        }
    }
}
