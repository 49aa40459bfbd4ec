/*
 * Holds a named uniqueness rule over a list of member names, read from the name and members
 * attributes of an XML node and written back as a Unique element. The constructor parses the
 * comma-separated members attribute and ToXml rebuilds it through MembersCSV, so a rule
 * round-trips with any spaces removed.
 */
using System;
using System.Collections.Generic;
using System.Xml;
namespace SELTETEC.Object.XmlRepresenter.Rules
{
    public sealed class UniqueRule
    {

        public string              Name;
        public List<string>  Members;

        public string MembersCSV
        {
            get
            {
                string result = string.Empty;
                // Every member gets a trailing comma and the last character is then cut off, so
                // ["a","b"] gives "a,b," and then "a,b".
                foreach (string item in Members) result += item + ",";
                return result.Substring(0, result.Length - 1);
            }
        }

        /// <summary>
        /// Constructor que crea la regla a partir de un nodo Xml
        /// </summary>
        /// <param name="pxmlReader">Reader del nodo Unique</param>
        public UniqueRule(ref XmlTextReader pxmlReader)
        {
            //Name
            if (!pxmlReader.MoveToAttribute("name"))
                throw new XmlObjectsException("UNIQUERULE_ATRIBUTE_ERROR", "UniqueRule.name", "No esta definido", pxmlReader);
            // Value is read from the attribute the reader just moved to; the reader is left on the
            // members attribute when the constructor ends.
            Name = pxmlReader.Value;
            if (string.IsNullOrEmpty(Name)) throw new XmlObjectsException("UNIQUERULE_ATRIBUTE_ERROR", "UniqueRule.name", "El valor es invalido", pxmlReader);
            //Members
            if (!pxmlReader.MoveToAttribute("members"))
                throw new XmlObjectsException("UNIQUERULE_ATRIBUTE_ERROR", "UniqueRule.members", "No esta definido", pxmlReader);
            Members = new List<string>();
            // Spaces are stripped before splitting, so " a, b " yields a and b, and an empty
            // attribute yields one empty member.
            foreach (string member in pxmlReader.Value.Replace(" ", string.Empty).Split(','))
                Members.Add(member);
            if (Members.Count == 0) throw new XmlObjectsException("UNIQUERULE_ATRIBUTE_ERROR", "UniqueRule.members", "El valor no define ningún Miembro valido", pxmlReader);
        }

        /// <summary>
        /// Método para generar el XML equivalente al objeto UniqueRule
        /// </summary>
        /// <param name="pxmlWriter">XmlWriter</param>
        public void ToXml(ref XmlTextWriter pxmlWriter)
        {
            pxmlWriter.WriteStartElement("Unique");
            pxmlWriter.WriteAttributeString("name", Name);
            // Members are joined with commas and no spaces, matching what the constructor accepts.
            pxmlWriter.WriteAttributeString("members", MembersCSV);
            pxmlWriter.WriteEndElement();
        }

    }//UniqueRule
}
