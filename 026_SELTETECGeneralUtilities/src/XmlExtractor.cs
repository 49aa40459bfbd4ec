/*
 * Reads typed values from the attributes of one XML node and reports bad input as
 * GenericException, with messages prefixed by EvaluatedObjectName. Callers set EvaluatedNode
 * first. Each attribute read turns the readable label into an attribute name through
 * GenerateAttributeName and returns null for a missing or blank attribute. Otherwise it checks
 * length and pattern through a new Validate carrying the same EvaluatedObjectName, then returns
 * the trimmed text. The typed getters parse that text and give 0 or null when it is absent. Static
 * helpers build SOAP fault detail nodes, load XML text and capture writer output as a string.
 */
using System;
using System.Text;
using System.Xml;
using System.Net;
using System.Web.Services.Protocols;
using System.IO;

namespace SELTETEC.General.Utilities
{
    public class XmlExtractor
    {
        #region Declaraciones

        /// <summary>
        /// The writer is passed by ref, so a generator could swap it; only output written to the
        /// original writer reaches GetXmlString's result.
        /// </summary>
        public delegate void XmlGenerator(ref XmlTextWriter pxmlWriter);

        /// <summary>
        /// {0} is EvaluatedObjectName and {1} is the readable attribute label; the typed variants
        /// append a description of the expected type.
        /// </summary>
        private static readonly string BASE_INVALIDVALUE = "{0}: {1} tiene un valor invalido";
        private static readonly string BASE_INVALIDVALUE_EMAIL = BASE_INVALIDVALUE + " para un correo electrónico";
        private static readonly string BASE_INVALIDVALUE_DATETIME = BASE_INVALIDVALUE + " para una fecha y hora";

        private static readonly string BASE_INVALIDVALUE_BYTE = BASE_INVALIDVALUE + " para un número inferior, mayor e igual que cero y no mayor a 255";
        private static readonly string BASE_INVALIDVALUE_USHORT = BASE_INVALIDVALUE + " para un número entero mediano";
        private static readonly string BASE_INVALIDVALUE_UINT = BASE_INVALIDVALUE + " para un número entero";
        private static readonly string BASE_INVALIDVALUE_ULONG = BASE_INVALIDVALUE + " para un número entero grande";
        private static readonly string BASE_INVALIDVALUE_BOOL = BASE_INVALIDVALUE + " para un booleano";


        /// <summary>
        /// Pattern for one attribute written as text. The leading space lets several be
        /// concatenated after an element name.
        /// </summary>
        public const string XMLBASEATTRIBUTE = " {0}=\"{1}\"";


        public string EvaluatedObjectName;

        /// <summary>
        /// Starts null, and the setter rejects null, so it is null only before the first
        /// assignment. Attribute reads dereference it and need it set first.
        /// </summary>
        private XmlNode _EvaluatedNode;
        private static readonly string BASE_NULLVALUE = "{0}: no esta definido";
        private static readonly string BASE_NULLITEM = "{0}: {1} no esta definido";
        public XmlNode EvaluatedNode
        {
            get { return _EvaluatedNode; }
            set
            {
                if (value == null)
                    throw new GenericException("UNDEFINED", string.Format(BASE_NULLVALUE, this.EvaluatedObjectName));

                this._EvaluatedNode = value;
            }
        }
        #endregion



        #region Constructores

        public XmlExtractor()
        {
            this.EvaluatedObjectName = "Parametro(s)";
        }
        #endregion

        #region Metodos

        /// <summary>
        /// The element takes the name and namespace of SoapException.DetailElementName. Setting
        /// InnerText escapes markup characters in the message instead of parsing them. The node
        /// belongs to a new document and is not appended to it.
        /// </summary>
        public static XmlNode GenerateSoapDetail(string pstrDetail)
        {
            XmlDocument xmldoc = new XmlDocument();
            XmlNode objDetailNode = xmldoc.CreateNode(XmlNodeType.Element, SoapException.DetailElementName.Name, SoapException.DetailElementName.Namespace);

            objDetailNode.InnerText = pstrDetail;

            return objDetailNode;
        }

        /// <summary>
        /// Crea un XMLNode a partir del contenido del xml
        /// </summary>
        /// <param name="pstrContenidosXml">Contenido xml</param>
        /// <returns>El documento xml cargado</returns>
        public static XmlNode CreateXml(string pstrContenidosXml)
        {
            //Crear un XMLNode a partir del contenido Xml
            XmlDocument xmlDoc = new XmlDocument();
            // With no resolver, external resources such as DTD references are not fetched while
            // the text loads.
            xmlDoc.XmlResolver = null;
            try
            {
                xmlDoc.LoadXml(pstrContenidosXml);
            }
            catch (Exception excEx)
            {
                // Any load failure becomes INVALID_FORMAT, with the parser's exception kept as the
                // inner exception. On success the whole XmlDocument is returned.
                throw new GenericException("INVALID_FORMAT", "El contenido no corresponde a un documento Xml válido", excEx);
            }
            return xmlDoc;
        }

        /// <summary>
        /// Llama a un método de generación xml con el fin de generar un xml correcto en forma de string
        /// </summary>
        /// <param name="pobjXmlGenerator">Método que escribe el xml</param>
        /// <returns>El xml generado</returns>
        public static string GetXmlString(XmlGenerator pobjXmlGenerator)
        {
            XmlTextWriter xmlWriter;
            StringBuilder strXmlString = new StringBuilder();

            xmlWriter = new XmlTextWriter(new StringWriter(strXmlString));

            // The writer is neither flushed nor closed here, so the generator must flush or close
            // it for its output to reach strXmlString.
            pobjXmlGenerator(ref xmlWriter);

            return strXmlString.ToString();
        }

        public ushort GetAttributeValueUInt16(string ppstrAttributeName)
        {
            ushort shrValor;
            string strValor = GetAttributeValue(ppstrAttributeName);

            // A missing or blank attribute gives 0, so callers cannot tell it apart from an
            // explicit "0".
            if (Validate.IsEmpty(strValor)) return 0;

            // ushort.TryParse limits the value to 0 to 65535. An out-of-range value such as "70000"
            // raises INVALID_FORMAT.
            if (!ushort.TryParse(strValor, out shrValor))
                throw new GenericException("INVALID_FORMAT", string.Format(BASE_INVALIDVALUE_USHORT, this.EvaluatedObjectName, ppstrAttributeName));

            return shrValor;
        }

        public ulong GetAttributeValueUInt64(string ppstrAttributeName)
        {
            ulong lngValor;
            string strValor = GetAttributeValue(ppstrAttributeName);

            if (Validate.IsEmpty(strValor)) return 0;

            // ulong.TryParse rejects signs and fractions, so "-1" or "1.5" raises INVALID_FORMAT.
            if (!ulong.TryParse(strValor, out lngValor))
                throw new GenericException("INVALID_FORMAT", string.Format(BASE_INVALIDVALUE_ULONG, this.EvaluatedObjectName, ppstrAttributeName));

            return lngValor;
        }

        public uint GetAttributeValueUInt32(string ppstrAttributeName)
        {
            uint intValor;
            string strValor = GetAttributeValue(ppstrAttributeName);

            if (Validate.IsEmpty(strValor)) return 0;

            if (!uint.TryParse(strValor, out intValor))
                throw new GenericException("INVALID_FORMAT", string.Format(BASE_INVALIDVALUE_UINT, this.EvaluatedObjectName, ppstrAttributeName));

            return intValor;
        }


        public IPAddress GetAttributeValueIP(string ppstrAttributeName)
        {
            IPAddress objIP;
            string strValor = GetAttributeValue(ppstrAttributeName);

            if (Validate.IsEmpty(strValor)) return null;

            // This message carries only the attribute label, without EvaluatedObjectName.
            if (!IPAddress.TryParse(strValor, out objIP))
                throw new GenericException("INVALID_FORMAT", string.Format("{0}: El formato de la IP es invalido", ppstrAttributeName));

            return objIP;
        }


        public string GetAttributeValue(string ppstrAttributeName)
        {
            return GetAttributeValue(ppstrAttributeName, 0);
        }

        public string GetAttributeValue(string ppstrAttributeName, ushort pshrMaxLength)
        {
            return GetAttributeValue(ppstrAttributeName, 0, pshrMaxLength);
        }

        public string GetAttributeValue(string ppstrAttributeName, ushort pshrMinLength, ushort pshrMaxLength)
        {
            return GetAttributeValue(ppstrAttributeName, pshrMinLength, pshrMaxLength, null);
        }

        public string GetAttributeValue(string ppstrAttributeName, ushort pshrMinLength, ushort pshrMaxLength, string pstrRegEx)
        {
            string strValor;
            // Only the lookup uses the converted name, while messages keep the readable label.
            // Example: "Número de Cuenta" looks up NumeroCuenta.
            string strAttributeName = GenerateAttributeName(ppstrAttributeName);

            Validate objValidar;

            // A missing attribute returns null without validation, so a required value must be
            // checked by the caller.
            if (EvaluatedNode.Attributes[strAttributeName] == null) return null;

            strValor = EvaluatedNode.Attributes[strAttributeName].Value;

            // A blank value also returns null, so the minimum length applies only to non-blank
            // text.
            if (Validate.IsEmpty(strValor))
                return null;

            objValidar = new Validate();
            objValidar.EvaluatedObjectName = this.EvaluatedObjectName;
            // Length and pattern are checked on the trimmed text, and a limit of 0 means no limit.
            // Example: with max 5, " abc  " passes because its trimmed length is 3.
            objValidar.Verify(ppstrAttributeName, strValor, pshrMinLength, pshrMaxLength, pstrRegEx);

            return strValor.Trim();
        }

        /// <summary>
        /// Obtiene el valor almacenado en el nodo evaluado
        /// </summary>
        /// <param name="pstrNombreElemento">Nombre de la etiqueta, usado en el mensaje de error</param>
        /// <returns>El valor almacenado en el nodo</returns>
        public string GetElementValue(string pstrNombreElemento)

        {
            string strValor;

            // Since the setter rejects null, this fires only before EvaluatedNode is first
            // assigned.
            if (EvaluatedNode == null)
                throw new GenericException("UNDEFINED", string.Format(BASE_NULLITEM, this.EvaluatedObjectName, pstrNombreElemento));

            // This reads the node's own Value, which is null for an element node, so it returns
            // text only for attribute, text or similar nodes.
            strValor = EvaluatedNode.Value;

            if (Validate.IsEmpty(strValor))
                return null;

            return strValor.Trim();
        }



        public DateTime? GetAttributeValueDateTime(string ppstrAttributeName)
        {
            string strValor = GetAttributeValue(ppstrAttributeName);
            DateTime dtmValor;

            if (Validate.IsEmpty(strValor))
                return null;

            // Parsed with the current culture and with no fixed length, unlike
            // Validate.VerifyDate, which requires 10 characters.
            if (!DateTime.TryParse(strValor, out dtmValor))
                throw new GenericException("INVALID_FORMAT", string.Format(BASE_INVALIDVALUE_DATETIME, this.EvaluatedObjectName, ppstrAttributeName));

            return dtmValor;
        }

        public bool? GetAttributeValueBool(string ppstrAttributeName)
        {
            string strValor = GetAttributeValue(ppstrAttributeName);
            bool blnValor;

            if (Validate.IsEmpty(strValor))
                return null;

            // bool.TryParse accepts only true or false in any letter case, so "1" or "si" raises
            // INVALID_FORMAT.
            if (!bool.TryParse(strValor, out blnValor))
                throw new GenericException("INVALID_FORMAT", string.Format(BASE_INVALIDVALUE_BOOL, this.EvaluatedObjectName, ppstrAttributeName));

            return blnValor;
        }

        /// <summary>
        /// Maps a readable Spanish label to an attribute name. Articles between spaces are replaced
        /// by one space first, so a following article keeps its spaces, then every remaining space
        /// is removed, then accents and ñ. Example: "Número de la Cuenta" gives NumeroCuenta. The
        /// order matters because removing spaces first would leave the articles glued in.
        /// </summary>
        public static string GenerateAttributeName(string pstrNombreColoquialCampo)
        {
            // The replacements are case-sensitive and need spaces on both sides. Example: "Fecha
            // De Pago" gives FechaDePago, keeping "De".
            return pstrNombreColoquialCampo.Replace(" de ", " ")
                                           .Replace(" del ", " ")
                                           .Replace(" los ", " ")
                                           .Replace(" la ", " ")
                                           .Replace(" el ", " ")
                                           .Replace(" y ", " ")
                                           .Replace(" ", string.Empty)
                                           .Replace("á", "a").Replace("é", "e").Replace("í", "i").Replace("ó", "o").Replace("ú", "u").Replace("ñ", "n")
                                           .Replace("Á", "A").Replace("É", "E").Replace("Í", "I").Replace("Ó", "O").Replace("Ú", "U").Replace("Ñ", "N");
        }

        #endregion
    }
}
