using System;
using System.Xml;
using SELTETEC.Object.XmlRepresenter;

namespace SELTETEC.Object.XmlRepresenter.Rules
{
    /// <summary>
    /// Clase que implementa los atributos de la regla uniqueValue
    /// </summary>
    public sealed class OnlyOneRule
    {
        public string Name;
        public string Member;
        public string UniqueValue;

        /// <summary>
        /// Constructor de la clase
        /// Lee y valida los atributos name, member y uniqueValue del nodo actual
        /// </summary>
        /// <param name="pxmlReader">Reader que contiene la representación del objeto en un documento XML</param>
        public OnlyOneRule(ref XmlTextReader pxmlReader)
        {

            // Each attribute is looked up by name, so their order in the XML does not matter; the
            // reader is left on the last attribute read, not on the element.
            if (!pxmlReader.MoveToAttribute("name"))
                    throw new XmlObjectsException("ONLYONERULE_ATRIBUTE_ERROR", "OnlyOneRule.name", "No esta definido", pxmlReader);

            // A present but empty attribute passes MoveToAttribute, so the separate empty check
            // below is what rejects name="".
            Name = pxmlReader.Value;

            if (String.IsNullOrEmpty(Name)) throw new XmlObjectsException("ONLYONERULE_ATRIBUTE_ERROR", "OnlyOneRule.name", "El valor es invalido", pxmlReader);

            if (!pxmlReader.MoveToAttribute("member"))
                throw new XmlObjectsException("ONLYONERULE_ATRIBUTE_ERROR", "OnlyOneRule.member", "No esta definido", pxmlReader);

            Member = pxmlReader.Value;

            if (String.IsNullOrEmpty(Member)) throw new XmlObjectsException("ONLYONERULE_ATRIBUTE_ERROR", "OnlyOneRule.member", "El valor es invalido", pxmlReader);

            // All three attributes are required; the first missing or empty one throws and the
            // rest are never read.
            if (!pxmlReader.MoveToAttribute("uniqueValue"))
                throw new XmlObjectsException("ONLYONERULE_ATRIBUTE_ERROR", "OnlyOneRule.uniqueValue", "No esta definido", pxmlReader);

            UniqueValue = pxmlReader.Value;

            if (String.IsNullOrEmpty(UniqueValue)) throw new XmlObjectsException("ONLYONERULE_ATRIBUTE_ERROR", "OnlyOneRule.uniqueValue", "El valor es invalido", pxmlReader);


        }

        /// <summary>
        /// Genera el XML que represente esta instancia del objeto OnlyOneRule
        /// </summary>
        /// <param name="pxmlWriter">Writer en el que se escribe la representación del objeto</param>
        public void ToXml(ref XmlTextWriter pxmlWriter)
        {
            // The element is written as "OnlyOne" with the same three attribute names the
            // constructor reads, so output can be read back.
            pxmlWriter.WriteStartElement("OnlyOne");
            pxmlWriter.WriteAttributeString("name", Name);
            pxmlWriter.WriteAttributeString("member", Member);
            pxmlWriter.WriteAttributeString("uniqueValue", UniqueValue);
            pxmlWriter.WriteEndElement();
        }

    }
}
