/*
 * Loads a definition of an object set from an XML file, keeps its objects with their members and
 * rules, and writes them back out as XML or through an XSLT stylesheet. The constructor walks the
 * file once with a forward-only reader and uses element depth to decide what each element is: the
 * root's attributes, an object, a member or a rule. Once every object is read, each one is checked
 * against the whole set through three lookup callbacks, so references to objects later in the file
 * still resolve. Serialization builds a string first, and the XmlDocument, file and transformation
 * outputs are all derived from that string.
 */
using System;
using System.Collections.Generic;
using System.Text;

using System.Xml;
using System.Xml.Xsl;
using System.Xml.Schema;
using System.Xml.XPath;

using System.IO;

namespace SELTETEC.Object.XmlRepresenter
{
    public sealed class XmlObjectSet : IEquatable<XmlObjectSet>
    {
        public const string RULES_ELEMENT = "Rules";
        public const string UNIQUE_RULE_ELEMENT = "Unique";
        public const string ONLYONE_RULE_ELEMENT = "OnlyOne";

        /// <summary>
        /// The length limit applies to the trimmed file name without its extension, which becomes
        /// the set's name.
        /// </summary>
        public const byte NAME_MAXLENGTH = 10;

        private string _Name;
        private DateTime? _LastModificationDateTime;
        private string _FileName;
        private string _Version = "1.0.0.0";

        /// <summary>
        /// Replaced with a new list by the constructor, and filled in the order objects appear in
        /// the file.
        /// </summary>
        public List<XmlObject> Objects;

        public DateTime? LastModificationDateTime
        {
            get { return this._LastModificationDateTime; }
        }

        public string FileName
        {
            get { return this._FileName; }
        }

        /// <summary>
        /// Optional root attribute "version", given to the generated libraries; 1.0.0.0 by default.
        /// </summary>
        public string Version
        {
            get { return this._Version; }
        }

        public XmlObject this[string pstrObjectName]
        {
            get
            {
                // Returns the first object with exactly this name (case-sensitive), or null when
                // none matches.
                return Objects.Find(o => o.Name == pstrObjectName);
            }
        }

        public List<string> ExternalObjectSetsNamesDependencies
        {
            get
            {
                // Built again on every access from ExternalDefinedObjectMembers, with duplicates
                // dropped and set names kept in the order first seen.
                List<string> strExternalObjectSetNames = new List<string>();
                ExternalDefinedObjectMembers.ForEach(delegate(XmlMember pobjMember)
                {
                    if (!strExternalObjectSetNames.Contains(pobjMember.FromSet))
                    {
                        strExternalObjectSetNames.Add(pobjMember.FromSet);
                    }
                });
                return strExternalObjectSetNames;
            }
        }

        public List<XmlMember> ExternalDefinedObjectMembers
        {
            get
            {
                // Collects, object by object, every member whose FromSet is not null or empty, so
                // members come out in file order.
                List<XmlMember> objMembers = new List<XmlMember>();
                Objects.ForEach(delegate(XmlObject xmlObject)
                {
                    objMembers.AddRange(
                            xmlObject.Members.FindAll(
                                delegate(XmlMember m)
                                {
                                    return !string.IsNullOrEmpty(m.FromSet);
                                }
                            )
                        );
                });
                return objMembers;
            }
        }

        public string Name
        {
            get { return _Name; }
        }

        public XmlObjectSet(string pstrFileName)
        {
            this._FileName = pstrFileName;
            // For example "C:\defs\Billing.xml" gives "Billing", while "Inventories.xml" gives an
            // 11-character name and is rejected below.
            this._Name = System.IO.Path.GetFileNameWithoutExtension(pstrFileName);
            if (string.IsNullOrEmpty(this._Name))
            {
                throw new XmlObjectsException("OBJECTSET_INVALID_NAME", string.Format("Debe estar definido el nombre del conjunto para el archivo: {0}", pstrFileName));
            }
            // The null or empty check runs before trimming, and the length check runs after it, so
            // surrounding spaces do not count toward the limit.
            this._Name = this._Name.Trim();
            if (this._Name.Length > NAME_MAXLENGTH)
            {
                throw new XmlObjectsException("OBJECTSET_INVALID_NAME", this._Name, string.Format("La longitud del nombre del conjunto de objetos no puede superar los {0} caracteres", NAME_MAXLENGTH));
            }
            XmlTextReader xmlObjectReader = null;
            try
            {
                xmlObjectReader = new XmlTextReader(this._FileName);
                // With no resolver, external DTDs and entities referenced by the file are not
                // fetched.
                xmlObjectReader.XmlResolver = null;
                // The reader's constructor does not open the file, so a missing file is reported
                // here by this first Read. XML errors raised by later Read calls in the loop below
                // are not caught and propagate unwrapped.
                xmlObjectReader.Read();
            }
            catch (FileNotFoundException fnfEx)
            {
                throw new XmlObjectsException("FILE_DOESNOTEXIST", string.Format("El archivo {0} no existe", this._FileName), fnfEx);
            }
            catch (Exception ex)
            {
                throw new XmlObjectsException("FILE_ERROR", string.Format("El archivo {0} no pudo ser leido", this._FileName), ex);
            }
            XmlMember xmlMemberTemp;
            XmlObject currentObject = null;
            DateTime dtmLastModification;
            this.Objects = new List<XmlObject>();
            // A do-while is used because the first Read has already placed the reader on the first
            // node, and that node must be handled before reading on.
            do
            {
                switch (xmlObjectReader.NodeType)
                {
                    case XmlNodeType.Element:
                        {
                            // The root element's name is not checked; only its optional
                            // lastModificationDateTime and version attributes are read.
                            if (xmlObjectReader.Depth == 0)
                            {
                                // It starts reading the representer
                                if (xmlObjectReader.MoveToAttribute("lastModificationDateTime"))
                                {
                                    // Parsed with the current culture, the same one ToXmlString
                                    // uses when it writes the value back.
                                    if (!DateTime.TryParse(xmlObjectReader.Value, out dtmLastModification))
                                    {
                                        throw new XmlObjectsException("OBJECTSET_INVALID_ATTRIBUTE", "Representer.lastModificationDateTime", "El valor no corresponde a una fecha valida", xmlObjectReader);
                                    }
                                    this._LastModificationDateTime = dtmLastModification;
                                }
                                if (xmlObjectReader.MoveToAttribute("version"))
                                {
                                    this._Version = xmlObjectReader.Value;
                                }
                            }
                            else if (xmlObjectReader.Depth == 1)
                            {
                                // A new depth-1 element closes the previous object, which is only
                                // now added. List.Contains uses XmlObject's equality, so what
                                // counts as a duplicate depends on how XmlObject defines it.
                                if (currentObject != null)
                                {
                                    if (Objects.Contains(currentObject))
                                    {
                                        throw new XmlObjectsException("OBJECT_INVALID_NAME_ALIAS", string.Format("{0} ({1})", currentObject.Name, currentObject.Alias), "El Nombre y/o el Alias del Objeto ya fueron utilizados en su conjunto, no son unicos", xmlObjectReader);
                                    }
                                    Objects.Add(currentObject);
                                }
                                // The object is built from the reader itself, passed by ref, and
                                // becomes the target for the member and rule elements that follow.
                                currentObject = new XmlObject(this._Name, ref xmlObjectReader);
                                Console.WriteLine("\nObjeto {0}", currentObject.Name);
                            }
                            else if (xmlObjectReader.Depth == 2)
                            {
                                // The Rules element is only a container at this depth; its
                                // children are handled at depth 3. In a well-formed file any
                                // depth-2 element sits inside a depth-1 element, so currentObject
                                // is already set.
                                if (xmlObjectReader.Name != XmlObjectSet.RULES_ELEMENT)
                                {
                                    if (currentObject.IsArray)
                                    {
                                        throw new XmlObjectsException("OBJECTSET_INVALID_RULES", currentObject.Name, string.Format("Un arreglo solo puede contener reglas mas no otros miembros como {0}", xmlObjectReader.Name), xmlObjectReader);
                                    }
                                    // Members are told the set name, object name and alias, and
                                    // duplicates are detected with the same List.Contains equality
                                    // as objects.
                                    xmlMemberTemp = new XmlMember(this._Name, currentObject.Name, currentObject.Alias, ref xmlObjectReader);
                                    if (currentObject.Members.Contains(xmlMemberTemp))
                                    {
                                        throw new XmlObjectsException("MEMBER_INVALID_NAME_ALIAS", string.Format("{0} ({1})", xmlMemberTemp.Name, xmlMemberTemp.Alias), "El Nombre y/o el Alias del Miembro ya fueron utilizados en su objeto, no son unicos", xmlObjectReader);
                                    }
                                    currentObject.Members.Add(xmlMemberTemp);
                                    Console.WriteLine("  Miembro: {0}", xmlMemberTemp.Name);
                                }
                            }
                            else if (xmlObjectReader.Depth == 3)
                            {
                                Console.WriteLine("Leyendo reglas {0}", xmlObjectReader.Name);
                                switch (xmlObjectReader.Name)
                                {
                                    case XmlObjectSet.UNIQUE_RULE_ELEMENT:
                                        {
                                            currentObject.UniqueRules.Add(new Rules.UniqueRule(ref xmlObjectReader));
                                            break;
                                        }
                                    case XmlObjectSet.ONLYONE_RULE_ELEMENT:
                                        {
                                            currentObject.OnlyOneRules.Add(new Rules.OnlyOneRule(ref xmlObjectReader));
                                            break;
                                        }
                                    default:
                                        {
                                            throw new XmlObjectsException("OBJECTSET_INVALID_RULESET", currentObject.Name + ".Rules", string.Format("El elemento {0} no corresponde a una regla soportada", xmlObjectReader.Name), xmlObjectReader);
                                        }
                                }
                            }
                            break;
                        }
                }
            } while (xmlObjectReader.Read());
            xmlObjectReader.Close();
            // No later depth-1 element exists to flush the last object, so it is added here with
            // the same duplicate check.
            if (currentObject != null)
            {
                if (Objects.Contains(currentObject))
                {
                    throw new XmlObjectsException("OBJECT_INVALID_NAME_ALIAS", string.Format("{0} ({1})", currentObject.Name, currentObject.Alias), "El Nombre y/o el Alias del Objeto ya fueron utilizados en su conjunto, no son unicos");
                }
                Objects.Add(currentObject);
            }
            // Runs only after every object is in Objects, so a rule or member may refer to an
            // object defined further down the file.
            CheckAfterLoad();
        }

        private void CheckAfterLoad()
        {
            foreach (XmlObject xmlObject in this.Objects)
            {
                // The three checkers are passed as delegates, so each object queries the whole set
                // without holding a reference to it.
                xmlObject.CheckAfterLoad(CheckElementExists, CheckMembersElementExistsChecker, CheckMemberElementExists);
            }
        }

        private bool CheckMembersElementExistsChecker(
            string pstrElementName,
            List<string> pstrMemberNames,
            out List<XmlMember> pobjMembersNotFound
        )
        {
            // If the named object is missing, this returns false and a null list.
            XmlObject elementFound = this[pstrElementName];
            if (elementFound == null)
            {
                pobjMembersNotFound = null;
                return false;
            }
            // The out list gathers every member of the found object whose name matches one of the
            // requested names. For example, with names ["Id","Code"] and one member of each, 2
            // equals 2 and the result is true.
            pobjMembersNotFound = new List<XmlMember>();
            foreach (string eachMemberName in pstrMemberNames)
            {
                pobjMembersNotFound.AddRange(
                    elementFound.Members.FindAll(m => m.Name == eachMemberName)
                    );
            }
            return (pobjMembersNotFound.Count == pstrMemberNames.Count);
        }

        private bool CheckElementExists(
            params string[] pstrElementNames
            )
        {
            // Starts at the number of requested names and subtracts one for each object-name pair
            // that matches. With ["A","B"] and objects A and B it reaches 0 and returns true; with
            // only A it stops at 1. An empty argument list returns true.
            int totalElementsNotMatch = pstrElementNames.Length;
            foreach (XmlObject eachObject in this.Objects)
            {
                foreach (string eachElementName in pstrElementNames)
                {
                    if (eachObject.Name == eachElementName)
                    {
                        totalElementsNotMatch--;
                    }
                }
            }
            return (totalElementsNotMatch == 0);
        }

        private bool CheckMemberElementExists(
            string pstrElementName,
            string pstrMemberName,
            out ValueTypes? pobjElementValueType
        )
        {
            XmlObject elementFound = this[pstrElementName];
            if (elementFound == null)
            {
                pobjElementValueType = null;
                return false;
            }
            // A null from the object's member lookup means no such member, and the out type is
            // then null.
            if (elementFound[pstrMemberName] == null)
            {
                pobjElementValueType = null;
                return false;
            }
            pobjElementValueType = elementFound[pstrMemberName].Type;
            return true;
        }

        public void Save()
        {
            // Overwrites the file the set was loaded from.
            SaveAs(this._FileName);
        }

        public void SaveAs(string pstrFileName)
        {
            // File.WriteAllText writes UTF-8 without a byte order mark and replaces any existing
            // file.
            File.WriteAllText(pstrFileName, ToXmlString());
        }

        public XmlDocument ToXml()
        {
            return ToXml(true, true, true, true);
        }

        public XmlDocument ToXml(
            bool pblnIncludeGeneralAttributes,
            bool pblnIncludeMembers,
            bool pblnIncludeMemberAttributes,
            bool pblnIncludeRules
        )
        {
            
            XmlDocument xmlDocument = new XmlDocument();
            // The document is parsed from the serialized string, so it always matches what
            // ToXmlString would produce for the same flags.
            xmlDocument.LoadXml(ToXmlString(pblnIncludeGeneralAttributes, pblnIncludeMembers, pblnIncludeMemberAttributes, pblnIncludeRules));
            return xmlDocument;
        }

        public string ToXmlString()
        {
            return ToXmlString(true, true, true, true);
        }

        public string ToXmlString(
            bool pblnIncludeGeneralAttributes,
            bool pblnIncludeMembers,
            bool pblnIncludeMemberAttributes,
            bool pblnIncludeRules
        )
        {
            StringBuilder xmlOutput = new StringBuilder();
            // The writer appends straight into xmlOutput. No WriteStartDocument call is made, so
            // the result has no XML declaration.
            XmlTextWriter xmlWriter = new XmlTextWriter(new StringWriter(xmlOutput));
            // The root is always named "Objects". The loader only looks at depth, not at this
            // name.
            xmlWriter.WriteStartElement("Objects");
            if (pblnIncludeGeneralAttributes)
            {
                // Only lastModificationDateTime is written as a root attribute, and only when the
                // general-attributes flag is set and a date was loaded.
                if (this._LastModificationDateTime != null)
                {
                    xmlWriter.WriteAttributeString("lastModificationDateTime", this._LastModificationDateTime.Value.ToString());
                }
            }

            foreach (XmlObject xmlObject in this.Objects)
            {
                // Each object writes its own element through the shared writer, with the same four
                // flags passed on to it.
                xmlObject.ToXml(ref xmlWriter, pblnIncludeGeneralAttributes, pblnIncludeMembers, pblnIncludeMemberAttributes, pblnIncludeRules);
            }


            xmlWriter.WriteEndElement();


            // Closing flushes any buffered output into the StringBuilder, so it must happen before
            // ToString.
            xmlWriter.Close();

            return xmlOutput.ToString();
        }

        public bool ExistsObject(string pstrObjectName)
        {
            return Objects.Exists(o => o.Name == pstrObjectName);
        }

        public void Transform(string pstrXsltFileName, string pstrDestinationFileName)
        {
            Transform(pstrXsltFileName, pstrDestinationFileName, true, true, true, true);
            
        }
        public void Transform(string pstrXsltFileName, string pstrDestinationFileName,
            bool pblnIncludeGeneralAttributes, bool pblnIncludeMembers, bool pblnIncludeMemberAttributes, bool pblnIncludeRules
        )
        {
            // The file is created or overwritten as UTF-8, and the writer is disposed even when
            // the transformation throws.
            using (XmlTextWriter xmlWriter = new XmlTextWriter(pstrDestinationFileName, System.Text.Encoding.UTF8))
            {
                Transform(pstrXsltFileName, xmlWriter, pblnIncludeGeneralAttributes, pblnIncludeMembers, pblnIncludeMemberAttributes, pblnIncludeRules);
            }
        }

        public void Transform(string pstrXsltFileName, XmlTextWriter pxmlWriter)
        {
            Transform(pstrXsltFileName, pxmlWriter, true, true, true, true);
        }

        public void Transform(string pstrXsltFileName, XmlTextWriter pxmlWriter,
            bool pblnIncludeGeneralAttributes, bool pblnIncludeMembers, bool pblnIncludeMemberAttributes, bool pblnIncludeRules
        )
        {
            XslCompiledTransform xslTransform = new XslCompiledTransform();
            try
            {
                // The stylesheet is also read without a resolver, and its file is closed once
                // loaded. Load failures are wrapped separately from transformation failures so
                // callers can tell them apart.
                using (XmlTextReader xsltReader = new XmlTextReader(pstrXsltFileName))
                {
                    xsltReader.XmlResolver = null;
                    xslTransform.Load(xsltReader);
                }
            }
            catch (Exception ex)
            {
                throw new XmlObjectsException("OBJECTSET_TRANSFORMATION_LOAD_ERROR", string.Format("No fue cargado el documento xslt para la transformación: {0}", pstrXsltFileName), ex);
            }
            try
            {
                // The stylesheet runs over a navigator of the in-memory document built with the
                // given flags, not over the file on disk.
                xslTransform.Transform(ToXml(pblnIncludeGeneralAttributes, pblnIncludeMembers, pblnIncludeMemberAttributes, pblnIncludeRules).CreateNavigator(), pxmlWriter);
            }
            catch (Exception ex)
            {
                throw new XmlObjectsException("OBJECTSET_TRANSFORMATION_ERROR", "No fue transformada la salida del documento", ex);
            }
        }

        public bool Equals(XmlObjectSet pobjObjectSet)
        {
            // Sets are equal when their names match, so two files with the same name in different
            // folders compare as equal.
            return (this.Name == pobjObjectSet.Name);
        }
    }
}
