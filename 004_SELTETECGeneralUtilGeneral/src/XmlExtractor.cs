/*
 * Reads typed attribute values from one XML node for input validation, and has static helpers that
 * parse, schema-validate, transform and build XML strings. A caller sets ObjectName and
 * EvaluatedNode, then calls the GetAttributeValue* readers. Each typed reader goes through the
 * full string GetAttributeValue overload, which handles the missing and empty cases and calls
 * Validate.Verify. The reader then converts the string with TryParse, and a failed parse becomes a
 * GenericException coded INVALID_FORMAT. The static helpers use no instance state: ValidateXML and
 * GetTransformation close the readers and writers they open or receive in finally blocks.
 */
using System;
using System.Text;
using System.Xml;
using System.Net;
using System.Xml.Schema;
using System.IO;
using System.Xml.XPath;
using System.Xml.Xsl;
using System.Web.Services.Protocols;

namespace SELTETEC.General.Util.General {
    public class XmlExtractor {

        /// <summary>
        /// Lets a caller write XML to a writer that GetXmlString supplies. The writer is passed by
        /// ref, but GetXmlString reads only the StringBuilder behind the original writer, so output
        /// must go to that writer.
        /// </summary>
        public delegate void XmlGenerator(ref XmlTextWriter pxmlWriter);

        /// <summary>
        /// Holds the object naming and the length and pattern checks for this instance. The name
        /// properties below read and write through it, and GetAttributeValue calls Verify on it.
        /// </summary>
        public readonly Validate Validate;
        public const string XMLBASEATTRIBUTE = " {0}=\"{1}\"";
        /// <summary>
        /// Shared template for parse failures, filled by the readers as {0} object full name, {1}
        /// field name, {2} attribute name and {3} raw value. Each message below adds a
        /// type-specific suffix to it.
        /// </summary>
        private static readonly string BASE_INVALIDVALUE = "{0}: {1} ({2}) tiene un valor invalido '{3}' ";

        private static readonly string BASE_INVALIDVALUE_EMAIL = BASE_INVALIDVALUE + "para un correo electrónico";
        private static readonly string BASE_INVALIDVALUE_DATETIME = BASE_INVALIDVALUE + "para una fecha y hora";

        private static readonly string BASE_INVALIDVALUE_BYTE = BASE_INVALIDVALUE + "para un número entero pequeño sin signo";
        private static readonly string BASE_INVALIDVALUE_PERCENTAGE = BASE_INVALIDVALUE + "debe estar entre 0 y 100";
        private static readonly string BASE_INVALIDVALUE_USHORT = BASE_INVALIDVALUE + "para un número entero mediano sin signo";
        private static readonly string BASE_INVALIDVALUE_UINT = BASE_INVALIDVALUE + "para un número entero sin signo";
        private static readonly string BASE_INVALIDVALUE_ULONG = BASE_INVALIDVALUE + "para un número entero grande sin signo";
        private static readonly string BASE_INVALIDVALUE_INT = BASE_INVALIDVALUE + "para un número entero";
        private static readonly string BASE_INVALIDVALUE_BOOL = BASE_INVALIDVALUE + "para un booleano";
        private static readonly string BASE_INVALIDVALUE_DOUBLE = BASE_INVALIDVALUE + "para un número con decimales";
        private static readonly string BASE_INVALIDVALUE_DECIMAL = BASE_INVALIDVALUE + "para un número decimal";
        private static readonly string BASE_INVALIDVALUE_FLOAT = BASE_INVALIDVALUE + "para un número con punto flotante";

        private static readonly string BASE_NULLVALUE = "{0}: no esta definido";
        private static readonly string BASE_NULLITEM = "{0}: {1} no esta definido";

        /// <summary>
        /// Node whose attributes every GetAttributeValue* call reads. It is null until
        /// EvaluatedNode is assigned.
        /// </summary>
        private XmlNode _EvaluatedNode;
        public string ObjectFullName {
            get {
                return this.Validate.ObjectFullName;
            }
        }
        public string ObjectName {
            get {
                return this.Validate.ObjectName;
            }
            // Rejects null before passing the name to Validate, so the object name shown in error
            // messages is never set to null through this property.
            set {
                if (value == null) {
                    throw new GenericException("UNDEFINED", string.Format(BASE_NULLVALUE, "Nombre del Objeto a Validar"));
                }
                this.Validate.ObjectName = value;
            }
        }
        public string ObjectOwnerName {
            get {
                return this.Validate.ObjectOwnerName;
            }
            set {
                this.Validate.ObjectOwnerName = value;
            }
        }

        public XmlNode EvaluatedNode {
            get { return _EvaluatedNode; }
            // A null node is refused here, which leaves the instance on its previous node. The
            // message names ObjectFullName, so ObjectName should be set first.
            set {
                if (value == null) {
                    throw new GenericException("UNDEFINED", string.Format(BASE_NULLVALUE, this.ObjectFullName));
                }

                _EvaluatedNode = value;
            }
        }

        public XmlExtractor() {
            Validate = new Validate();

        }

        /// <summary>
        /// Builds a detail element with SoapException's detail name and namespace that holds the
        /// given text. InnerText escapes markup, so the text is never parsed as XML. The node
        /// belongs to a new document and is not attached to it.
        /// </summary>
        public static XmlNode GenerateSoapDetail(string pstrDetail) {
            XmlDocument doc = new XmlDocument();
            XmlNode detailNode = doc.CreateNode(XmlNodeType.Element, SoapException.DetailElementName.Name, SoapException.DetailElementName.Namespace);
            detailNode.InnerText = pstrDetail;

            return detailNode;
        }

        public static XmlNode CreateXml(string pstrContenidosXml) {
            XmlDocument doc = new XmlDocument();
            // With no resolver, LoadXml does not fetch external DTDs or entities that the content
            // refers to.
            doc.XmlResolver = null;
            try {
                doc.LoadXml(pstrContenidosXml);
            } catch (Exception ex) {
                throw new GenericException("INVALID_FORMAT", "El contenido no corresponde a un documento Xml válido", ex);
            }
            return doc.DocumentElement;
        }

        /// <summary>
        /// Returns everything the delegate wrote to the writer, which sends its output into sbXml
        /// through a StringWriter.
        /// </summary>
        public static string GetXmlString(XmlGenerator pobjXmlGenerator) {
            StringBuilder sbXml = new StringBuilder();
            XmlTextWriter xmlWriter = new XmlTextWriter(new StringWriter(sbXml));
            pobjXmlGenerator(ref xmlWriter);

            return sbXml.ToString();
        }

        /// <summary>
        /// Returns null when the attribute is absent or empty and not required. A required
        /// attribute that is absent or empty throws inside GetAttributeValue. The value must parse
        /// as 0–255, so "256" or "-1" throws INVALID_FORMAT.
        /// </summary>
        public byte? GetAttributeValueByte(bool pblnRequired, string pstrAttributeName, string pstrFieldName) {
            byte lbyt;
            string valor = GetAttributeValue(pblnRequired, pstrAttributeName, pstrFieldName);
            if (Validate.IsEmpty(valor)) {
                return null;
            }
            if (!byte.TryParse(valor, out lbyt)) {
                throw new GenericException("INVALID_FORMAT", string.Format(BASE_INVALIDVALUE_BYTE, this.ObjectFullName, pstrFieldName, pstrAttributeName, valor));
            }
            return lbyt;
        }

        public byte? GetAttributeValuePercentageByte(bool pblnRequired, string pstrAttributeName, string pstrFieldName) {
            byte? lbyt = GetAttributeValueByte(pblnRequired, pstrAttributeName, pstrFieldName);
            // A null result passes because a lifted comparison with null is false. Negative text
            // has already failed the byte parse, so only values above 100 are caught here, e.g.
            // "150" throws.
            if (lbyt > 100) {
                throw new GenericException("INVALID_FORMAT", string.Format(BASE_INVALIDVALUE_PERCENTAGE, this.ObjectFullName, pstrFieldName, pstrAttributeName, lbyt));
            }
            return lbyt;
        }
        public decimal? GetAttributeValuePercentageDecimal(bool pblnRequired, string pstrAttributeName, string pstrFieldName) {
            decimal? ldcm = GetAttributeValueDecimal(pblnRequired, pstrAttributeName, pstrFieldName);
            // Both bounds are needed because decimal allows negatives: "-0.5" and "100.01" throw,
            // while "0" and "100" pass. Null passes through.
            if (ldcm > 100 || ldcm < 0) {
                throw new GenericException("INVALID_FORMAT", string.Format(BASE_INVALIDVALUE_PERCENTAGE, this.ObjectFullName, pstrFieldName, pstrAttributeName, ldcm));
            }
            return ldcm;
        }
        public ushort? GetAttributeValueUInt16(bool pblnRequired, string pstrAttributeName, string pstrFieldName) {
            ushort lshr;
            string valor = GetAttributeValue(pblnRequired, pstrAttributeName, pstrFieldName);
            if (Validate.IsEmpty(valor)) {
                return null;
            }
            if (!(ushort.TryParse(valor, out lshr))) {
                throw new GenericException("INVALID_FORMAT", string.Format(BASE_INVALIDVALUE_USHORT, this.ObjectFullName, pstrFieldName, pstrAttributeName, valor));
            }
            return lshr;
        }

        public ulong? GetAttributeValueUInt64(bool pblnRequired, string pstrAttributeName, string pstrFieldName) {
            ulong llng;
            string valor = GetAttributeValue(pblnRequired, pstrAttributeName, pstrFieldName);
            if (Validate.IsEmpty(valor)) {
                return null;
            }
            if (!(ulong.TryParse(valor, out llng))) {
                throw new GenericException("INVALID_FORMAT", string.Format(BASE_INVALIDVALUE_ULONG, this.ObjectFullName, pstrFieldName, pstrAttributeName, valor));
            }
            return llng;
        }

        public uint? GetAttributeValueUInt32(bool pblnRequired, string pstrAttributeName, string pstrFieldName) {
            uint lint;
            string valor = GetAttributeValue(pblnRequired, pstrAttributeName, pstrFieldName);
            if (Validate.IsEmpty(valor)) {
                return null;
            }
            if (!(uint.TryParse(valor, out lint))) {
                throw new GenericException("INVALID_FORMAT", string.Format(BASE_INVALIDVALUE_UINT, this.ObjectFullName, pstrFieldName, pstrAttributeName, valor));
            }
            return lint;
        }

        /// <summary>
        /// Int16 and Int64 use the same generic integer message as Int32.
        /// </summary>
        public short? GetAttributeValueInt16(bool pblnRequired, string pstrAttributeName, string pstrFieldName) {
            short lshr;
            string valor = GetAttributeValue(pblnRequired, pstrAttributeName, pstrFieldName);
            if (Validate.IsEmpty(valor)) {
                return null;
            }
            if (!(short.TryParse(valor, out lshr))) {
                throw new GenericException("INVALID_FORMAT", string.Format(BASE_INVALIDVALUE_INT, this.ObjectFullName, pstrFieldName, pstrAttributeName, valor));
            }
            return lshr;
        }

        public int? GetAttributeValueInt32(bool pblnRequired, string pstrAttributeName, string pstrFieldName) {
            int lint;
            string valor = GetAttributeValue(pblnRequired, pstrAttributeName, pstrFieldName);
            if (Validate.IsEmpty(valor)) {
                return null;
            }
            if (!(int.TryParse(valor, out lint))) {
                throw new GenericException("INVALID_FORMAT", string.Format(BASE_INVALIDVALUE_INT, this.ObjectFullName, pstrFieldName, pstrAttributeName, valor));
            }
            return lint;
        }

        public long? GetAttributeValueInt64(bool pblnRequired, string pstrAttributeName, string pstrFieldName) {
            long llng;
            string valor = GetAttributeValue(pblnRequired, pstrAttributeName, pstrFieldName);
            if (Validate.IsEmpty(valor)) {
                return null;
            }
            if (!(long.TryParse(valor, out llng))) {
                throw new GenericException("INVALID_FORMAT", string.Format(BASE_INVALIDVALUE_INT, this.ObjectFullName, pstrFieldName, pstrAttributeName, valor));
            }
            return llng;
        }

        public decimal? GetAttributeValueDecimal(bool pblnRequired, string pstrAttributeName, string pstrFieldName) {
            decimal ldcm;
            string valor = GetAttributeValue(pblnRequired, pstrAttributeName, pstrFieldName);
            if (Validate.IsEmpty(valor)) {
                return null;
            }
            // Decimal, double, float and DateTime parsing use the current culture, so whether
            // "1,5" or "1.5" is accepted depends on the thread's culture.
            if (!(decimal.TryParse(valor, out ldcm))) {
                throw new GenericException("INVALID_FORMAT", string.Format(BASE_INVALIDVALUE_DECIMAL, this.ObjectFullName, pstrFieldName, pstrAttributeName, valor));
            }
            return ldcm;
        }

        public double? GetAttributeValueDouble(bool pblnRequired, string pstrAttributeName, string pstrFieldName) {
            double ldbl;
            string valor = GetAttributeValue(pblnRequired, pstrAttributeName, pstrFieldName);
            if (Validate.IsEmpty(valor)) {
                return null;
            }
            if (!(double.TryParse(valor, out ldbl))) {
                throw new GenericException("INVALID_FORMAT", string.Format(BASE_INVALIDVALUE_DOUBLE, this.ObjectFullName, pstrFieldName, pstrAttributeName, valor));
            }
            return ldbl;
        }
        public float? GetAttributeValueFloat(bool pblnRequired, string pstrAttributeName, string pstrFieldName) {
            float lflt;
            string valor = GetAttributeValue(pblnRequired, pstrAttributeName, pstrFieldName);
            if (Validate.IsEmpty(valor)) {
                return null;
            }
            if (!(float.TryParse(valor, out lflt))) {
                throw new GenericException("INVALID_FORMAT", string.Format(BASE_INVALIDVALUE_FLOAT, this.ObjectFullName, pstrFieldName, pstrAttributeName, valor));
            }
            return lflt;
        }
        /// <summary>
        /// Parses IPv4 or IPv6 text with IPAddress.TryParse and returns null for an absent or empty
        /// optional attribute.
        /// </summary>
        public IPAddress GetAttributeValueIP(bool pblnRequired, string pstrAttributeName, string pstrFieldName) {
            System.Net.IPAddress lip;
            string valor = GetAttributeValue(pblnRequired, pstrAttributeName, pstrFieldName);
            if (Validate.IsEmpty(valor)) {
                return null;
            }
            if (!(System.Net.IPAddress.TryParse(valor, out lip))) {
                throw new GenericException("INVALID_FORMAT", string.Format("{0}: El formato de la IP es invalido", pstrAttributeName, pstrFieldName));
            }
            return lip;
        }
        /// <summary>
        /// The overloads fill in defaults: minimum and maximum length 0 and no regular expression,
        /// all passed on to Validate.Verify.
        /// </summary>
        public string GetAttributeValue(bool pblnRequired, string pstrAttributeName, string pstrFieldName) {
            return GetAttributeValue(pblnRequired, pstrAttributeName, pstrFieldName, 0);
        }

        public string GetAttributeValue(bool pblnRequired, string pstrAttributeName, string pstrFieldName, ushort pshrMaxLength) {
            return GetAttributeValue(pblnRequired, pstrAttributeName, pstrFieldName, 0, pshrMaxLength);
        }

        public string GetAttributeValue(bool pblnRequired, string pstrAttributeName, string pstrFieldName, ushort pshrMinLength, ushort pshrMaxLength) {
            return GetAttributeValue(pblnRequired, pstrAttributeName, pstrFieldName, pshrMinLength, pshrMaxLength, null);
        }
        public string GetAttributeValue(bool pblnRequired, string pstrAttributeName, string pstrFieldName, ushort pshrMinLength, ushort pshrMaxLength, string pstrRegEx) {
            string valor;
            // XmlNode.Attributes is null for nodes that are not elements, so such a node behaves
            // as if the attribute were missing. EvaluatedNode must be assigned before this runs,
            // or the first access fails.
            if (EvaluatedNode.Attributes == null || EvaluatedNode.Attributes[pstrAttributeName] == null) {
                if (pblnRequired) {
                    // A missing attribute is coded UNDEFINED, while a present but empty one is
                    // coded NOT_FILLED below, so callers can tell the two cases apart.
                    throw new GenericException("UNDEFINED", string.Format("{0}, {1}: no esta definido", this.ObjectFullName, pstrFieldName));
                } else {
                    return null;
                }
            }
            valor = EvaluatedNode.Attributes[pstrAttributeName].Value;
            // Optional readers return null for empty values, and the typed readers depend on that
            // to return null or their default.
            if (Validate.IsEmpty(valor)) {
                if (pblnRequired) {
                    throw new GenericException("NOT_FILLED", string.Format("{0}, {1}: esta vacio", this.ObjectFullName, pstrFieldName));
                } else {
                    return null;
                }
            }
            // Verify gets the untrimmed value, so length and pattern checks count surrounding
            // whitespace, but the caller gets the trimmed string.
            Validate.Verify(pstrFieldName, valor, pshrMinLength, pshrMaxLength, pstrRegEx);
            return valor.Trim();
        }

        /// <summary>
        /// Reads the node's own Value, not a child element named by the parameter. The name appears
        /// only in the error message. Element nodes have a null Value, so for them this returns
        /// null.
        /// </summary>
        public string GetElementValue(string pstrNombreElemento) {
            string valor;
            if (EvaluatedNode == null) {
                throw new GenericException("UNDEFINED", string.Format(BASE_NULLITEM, this.ObjectFullName, pstrNombreElemento));
            }
            valor = EvaluatedNode.Value;
            if (Validate.IsEmpty(valor)) {
                return null;
            }
            return valor.Trim();
        }

        public DateTime? GetAttributeValueDateTime(bool pblnRequired, string pstrAttributeName, string pstrFieldName) {
            return GetAttributeValueDateTime(pblnRequired, pstrAttributeName, pstrFieldName, null);
        }

        /// <summary>
        /// The default is returned only when an optional attribute is absent or empty. A required
        /// one throws in GetAttributeValue before this point.
        /// </summary>
        public DateTime? GetAttributeValueDateTime(bool pblnRequired, string pstrAttributeName, string pstrFieldName, DateTime? pdtmDefaultValue) {
            DateTime fecha;
            string valor = GetAttributeValue(pblnRequired, pstrAttributeName, pstrFieldName);
            if (Validate.IsEmpty(valor)) {
                return pdtmDefaultValue;
            }
            if (!(DateTime.TryParse(valor, out fecha))) {
                throw new GenericException("INVALID_FORMAT", string.Format(BASE_INVALIDVALUE_DATETIME, this.ObjectFullName, pstrFieldName, pstrAttributeName, valor));
            }
            return fecha;
        }

        public bool? GetAttributeValueBool(bool pblnRequired, string pstrAttributeName, string pstrFieldName) {
            return GetAttributeValueBool(pblnRequired, pstrAttributeName, pstrFieldName, null);
        }

        /// <summary>
        /// bool.TryParse accepts "true" or "false" in any letter case, so "TRUE" gives true, while
        /// "1" or "yes" throws INVALID_FORMAT.
        /// </summary>
        public bool? GetAttributeValueBool(bool pblnRequired, string pstrAttributeName, string pstrFieldName, bool? pblnDefaultValue) {
            bool lblnValor;
            string valor = GetAttributeValue(pblnRequired, pstrAttributeName, pstrFieldName);
            if (Validate.IsEmpty(valor)) {
                return pblnDefaultValue;
            }
            if (!(bool.TryParse(valor, out lblnValor))) {
                throw new GenericException("INVALID_FORMAT", string.Format(BASE_INVALIDVALUE_BOOL, this.ObjectFullName, pstrFieldName, pstrAttributeName, valor));
            }
            return lblnValor;
        }

        /// <summary>
        /// Validates the XML against every given XSD, all added under pstrNsURL, while loading it
        /// into a document. All the given TextReaders are closed whether validation succeeds or
        /// fails.
        /// </summary>
        public static XmlDocument ValidateXML(string pstrMainNs, string pstrNsURL, System.IO.TextReader ptxtXMLToValReader, params System.IO.TextReader[] ptxtXSDReaders) {
            XmlDocument lxmlDocument;
            XmlNamespaceManager xmlnsManager;
            XmlReaderSettings xmlSettings = new XmlReaderSettings();

            xmlSettings.ValidationType = ValidationType.Schema;
            foreach (System.IO.TextReader lobjXsdReader in ptxtXSDReaders) {
                xmlSettings.Schemas.Add(pstrNsURL, XmlReader.Create(lobjXsdReader));
            }

            // Validation happens during Load, as the reader reads, so a schema error stops the
            // load and no partial document is returned.
            XmlReader lxmlReader = XmlReader.Create(ptxtXMLToValReader, xmlSettings);
            lxmlDocument = new XmlDocument();
            try {
                lxmlDocument.Load(lxmlReader);
            } catch (XmlSchemaValidationException ex) {
                throw new GenericException("XSD_XMLINVALID", string.Format("El documento XML no es valido respecto del esquema de {0}. Detalles ({2}, {3}): {1}", pstrNsURL, ex.Message, ex.LineNumber, ex.LinePosition), ex);
            } catch (XmlException ex) {
                throw new GenericException("INVALID_FORMAT", string.Format("Error de la estructura del XML proporcionado: {0}", ex.Message), ex);
            } finally {
                lxmlReader.Close();
                // Schema readers are closed here even on success, so the caller cannot reuse them
                // after the call.
                foreach (System.IO.TextReader lobjSchemaTxt in ptxtXSDReaders) {
                    lobjSchemaTxt.Close();
                }
            }

            xmlnsManager = new XmlNamespaceManager(lxmlDocument.NameTable);
            xmlnsManager.AddNamespace(pstrMainNs, pstrNsURL);

            return lxmlDocument;
        }

        /// <summary>
        /// Applies the XSLT file at the given path to the document and returns the result as a
        /// string. Returns an empty string for a null document or for a root element with no child
        /// nodes.
        /// </summary>
        public static string GetTransformation(XmlDocument pxmlDoc, string pstrXsltFilePath) {
            if (pxmlDoc == null) {
                return string.Empty;
            }
            // A root that has only attributes counts as having no content and gives an empty
            // string. The stylesheet is not loaded in that case.
            if (!pxmlDoc.DocumentElement.HasChildNodes) {
                return string.Empty;
            }
            XslCompiledTransform xslTransform;
            XmlTextReader xmlXslReader = null;
            XmlTextWriter xmlT = null;
            StringBuilder sbXml = null;
            try {
                xslTransform = new XslCompiledTransform();
                // The stylesheet is loaded again on every call. A missing or unreadable file
                // throws here and is rethrown unchanged.
                xmlXslReader = new XmlTextReader(File.OpenText(pstrXsltFilePath));
                xslTransform.Load(xmlXslReader);
                sbXml = new StringBuilder();
                // The output from the transformation will be sent to the StringBuilder 
                // via the XMLTextWriter.
                xmlT = new XmlTextWriter(new StringWriter(sbXml));
                // Transform the XML
                xslTransform.Transform(pxmlDoc.CreateNavigator(), xmlT);
            } catch (Exception) {
                // Rethrows with the original stack trace. The block exists only so the finally can
                // close both the reader and the writer.
                throw;
            } finally {
                if (xmlXslReader != null) {
                    xmlXslReader.Close();
                }
                if (xmlT != null) {
                    // Closing the writer flushes any buffered output into sbXml, so the string
                    // returned below holds the whole transformation result.
                    xmlT.Close();
                }
            }

            return sbXml.ToString();
        }
    }
}
