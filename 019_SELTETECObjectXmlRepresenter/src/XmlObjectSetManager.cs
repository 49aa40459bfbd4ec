/*
 * Collects XML-defined object sets, checks that members pointing into other sets resolve, and
 * builds one ordered list of every object. GenerateSortedObjects drives the work: ReviewSet
 * validates cross-set references, a counting pass calls IncreaseLevel on each referenced object,
 * GenerateObjectTreeLevel arranges the referenced complex objects in a tree,
 * AdjustCollectionLevels lifts element types above their collections, and
 * RecollectObjectTreeLevels flattens the tree. The result puts basic objects first, then the
 * flattened tree, then complex objects nothing references. It is kept in _SortedObjects and, when
 * a MySql generator exists, passed to it along with the set names. XmlObjectsException carries the
 * error code, the offending item and an optional XML position for these checks.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Security.Permissions;

using SELTETEC.General.Util.General.Factory;

using SELTETEC.Object.XmlRepresenter.Db;

namespace SELTETEC.Object.XmlRepresenter
{
    public class XmlObjectSetManager
    {
        #region Members Privates

        /// <summary>
        /// Sets in the order they were added. This order decides the counting order, the bucket
        /// order and the order of set names given to the generator.
        /// </summary>
        private List<XmlObjectSet> _ObjectSets;
        /// <summary>
        /// Created only by the provider constructor for MySql and null otherwise.
        /// GenerateSortedObjects checks for null, but both GenerateDbScripts overloads need it set.
        /// </summary>
        private DbGenerator _DbGenerator;
        /// <summary>
        /// Null until GenerateSortedObjects first runs, and null again after Clear.
        /// </summary>
        private List<XmlObject> _SortedObjects;

        #endregion

        #region Public Methods

        public List<XmlObjectSet> ObjectSets
        {
            get { return _ObjectSets; }
        }

        /// <summary>
        /// The objects in dependency order, as the last GenerateSortedObjects (or Close) left them.
        /// </summary>
        public List<XmlObject> SortedObjects
        {
            get { return _SortedObjects; }
        }

        public string[] SetNames
        {
            // Names in the order the sets were added, one per registered set.
            get { return _ObjectSets.ConvertAll(os => os.Name).ToArray(); }
        }

        public XmlObjectSet this[string pstrObjectSetName]
        {
            get
            {
                // Returns the first set whose name matches exactly, or null if none does. A
                // chained lookup such as this[a][b] then throws NullReferenceException when set a
                // is missing.
                return _ObjectSets.Find(os => os.Name == pstrObjectSetName);
            }
        }

        /// <summary>
        /// No generator: callers read SortedObjects after Close.
        /// </summary>
        public XmlObjectSetManager()
        {
            this._ObjectSets = new List<XmlObjectSet>();
        }

        public XmlObjectSetManager(string pstrDataBaseName, DbGenerator.DbProvider pobjDbProvider)
        {
            // Only the MySql case builds a generator. Any other provider leaves _DbGenerator null,
            // so sorting still works but script generation cannot.
            switch (pobjDbProvider)
            {
                case DbGenerator.DbProvider.MySql:
                    this._DbGenerator = new MySqlDbGenerator(pobjDbProvider, pstrDataBaseName);
                    break;
            }
            this._ObjectSets = new List<XmlObjectSet>();
        }

        public void Add(string pstrFileName)
        {
            // Builds a set from the file name and sends it through the same duplicate check.
            Add(new XmlObjectSet(pstrFileName));
        }

        public void Add(XmlObjectSet pobjObjectSet)
        {
            // The check uses List.Contains, which relies on the set type's equality. A rejected
            // set leaves the list unchanged.
            if (_ObjectSets.Contains(pobjObjectSet))
                throw new XmlObjectsException("OBJECT_SET_MANAGER_EXISTENTSET", string.Format("Ya hay registrado un el conjunto de objetos con el mismo nombre: {0}", pobjObjectSet.Name));
            else
                _ObjectSets.Add(pobjObjectSet);
        }

        public void Clear()
        {
            _ObjectSets.Clear();
            // The sets' objects go with the list, so SortedObjects reads null until the next sort.
            // The generator is kept.
            _SortedObjects = null;
        }

        /// <summary>
        /// Called after the last Add: checks the cross-set references and orders the objects.
        /// </summary>
        public void Close()
        {
            GenerateSortedObjects();
        }

        /// <summary>
        /// The object a custom member points at, in its FromSet or else in its own set.
        /// </summary>
        public XmlObject GetObjectBy(XmlMember pobjMember)
        {
            // Example: for FromSet empty, SetName "S" and CustomType "T", this resolves
            // this["S"]["T"]. A non-empty FromSet replaces "S".
            return this[string.IsNullOrEmpty(pobjMember.FromSet) ? pobjMember.SetName : pobjMember.FromSet][pobjMember.CustomType];
        }

        /// <summary>
        /// A plain member gives its type and applicable maximum length; a custom member the ID type
        /// and IDLength of the object it points at.
        /// </summary>
        public void TraslateRefValueType(XmlMember pobjMember, out ValueTypes pobjValueType, out ushort? pshrMaxLength)
        {
            // A custom member is described by the referenced object's ID type and ID length, not
            // by its own Type.
            if (pobjMember.Type == ValueTypes.Custom)
            {
                XmlObject objObject = GetObjectBy(pobjMember);
                // The referenced object's IDType is read through .Value and cast to ValueTypes.
                pobjValueType = (ValueTypes)objObject.IDType.Value;
                pshrMaxLength = objObject.IDLength;
            }
            else
            {
                pobjValueType = pobjMember.Type.Value;
                pshrMaxLength = pobjMember.ApplicableMaxLength;
            }
        }

        public static void ReviewSet(ref List<XmlObjectSet> pobjObjectSets)
        {
            List<XmlObjectSet> objObjectSets = pobjObjectSets;
            // Only sets that declare external members are checked. The first bad member throws, so
            // later members are never checked. The ref list is read but never replaced.
            objObjectSets.FindAll(os => os.ExternalDefinedObjectMembers.Count > 0).ForEach(delegate(XmlObjectSet os)
                {
                    XmlObjectSet objTmpOs;
                    foreach (XmlMember objExtMember in os.ExternalDefinedObjectMembers)
                    {
                        // The set named by FromSet must be among the registered sets.
                        objTmpOs = objObjectSets.Find(tmpOs => tmpOs.Name == objExtMember.FromSet);
                        if (objTmpOs == null)
                            throw new XmlObjectsException("OBJECTSET_EXTERNALMEMBER_SET_ERROR", string.Format("El miembro {0} del tipo {1} referencia un conjunto de objetos {2} inexistente", objExtMember.Name, objExtMember.CustomType, objExtMember.FromSet));
                        else
                            if (objTmpOs[objExtMember.CustomType] == null)
                                throw new XmlObjectsException("OBJECTSET_EXTERNALMEMBER_SET_ERROR", string.Format("El miembro {0} del tipo {1} no tiene soporte en el conjunto de objetos {2}", objExtMember.Name, objExtMember.CustomType, objExtMember.FromSet));
                    }
                });
        }

        public void GenerateSortedObjects()
        {
            List<XmlObject> lstAnalysisObjects, lstBasicObjects, lstElementaryAnalysis;
            XmlObject objDependedObject;
            XmlObjectSet objCurrentSet;

            // Validation runs before any Level changes, so a bad external reference throws and
            // leaves every level untouched.
            XmlObjectSetManager.ReviewSet(ref _ObjectSets);

            // Counting pass. Each array element type and each custom member target of a non-basic
            // object gets one IncreaseLevel per reference. Example: if A and B each have a member
            // of custom type C, C is raised twice. An object nothing references is never raised
            // here.
            foreach (XmlObjectSet os in _ObjectSets)
            {
                objCurrentSet = os;
                objCurrentSet.Objects.FindAll(o => !o.IsBasic).ForEach(delegate(XmlObject o)
                {
                    if (o.IsArray)
                    {
                        // An array's element type is looked up only in the array's own set.
                        objDependedObject = objCurrentSet[o.Type];
                        objDependedObject.IncreaseLevel();
                    }
                    o.CustomMembers.ForEach(delegate(XmlMember om)
                    {
                        // An empty FromSet means the target lives in the same set as the referring
                        // object.
                        if (String.IsNullOrEmpty(om.FromSet))
                            objDependedObject = objCurrentSet[om.CustomType];
                        else
                            objDependedObject = this[om.FromSet][om.CustomType];

                        objDependedObject.IncreaseLevel();
                    });
                });
            }

            // Three buckets: basic objects, referenced complex objects (Level > 0) and
            // unreferenced complex objects (Level 0).
            lstAnalysisObjects = new List<XmlObject>();
            lstBasicObjects = new List<XmlObject>();
            lstElementaryAnalysis = new List<XmlObject>();

            foreach (XmlObjectSet os in _ObjectSets)
            {
                objCurrentSet = os;

                // Set names reach the generator in registration order.
                if (_DbGenerator != null)
                    _DbGenerator.AddSetName(objCurrentSet.Name);
                lstBasicObjects.AddRange(objCurrentSet.Objects.FindAll(o => o.IsBasic));

                lstElementaryAnalysis.AddRange(objCurrentSet.Objects.FindAll(o => !o.IsBasic && o.Level == 0));
                lstAnalysisObjects.AddRange(objCurrentSet.Objects.FindAll(o => !o.IsBasic && o.Level > 0));
            }

            #region Grouping Tree

            // The root node holds no Object. Everywhere below, a null Object marks either this
            // root or an emptied node.
            FComposite<XmlObject> objGeneralRoot = new FComposite<XmlObject>();
            foreach (XmlObject objCurrentObject in lstAnalysisObjects)
            {
                // The whole referenced list is passed along so recursion only follows targets that
                // are themselves referenced complex objects.
                GenerateObjectTreeLevel(objGeneralRoot, objGeneralRoot, objCurrentObject, lstAnalysisObjects);
            }

            // The list is reused as the output of the flattening, which appends, so it must be
            // emptied first.
            lstAnalysisObjects.Clear();

            // This must run before flattening because it changes which object sits at each node.
            AdjustCollectionLevels(objGeneralRoot);
            RecollectObjectTreeLevels(objGeneralRoot, ref lstAnalysisObjects);

            #endregion

            #region Grouping DB Order

            // Final order is basic objects, then tree order, then unreferenced complex objects.
            lstBasicObjects.AddRange(lstAnalysisObjects);
            lstBasicObjects.AddRange(lstElementaryAnalysis);

            // The generator receives the same list instance that SortedObjects exposes.
            _SortedObjects = lstBasicObjects;
            if (_DbGenerator != null)
                _DbGenerator.SetObjects(lstBasicObjects);

            #endregion
        }

        private void AdjustCollectionLevels(FComposite<XmlObject> pobjLevel)
        {
            FComposite<XmlObject> objCollectionComplemento, node;
            // The root and emptied nodes have a null Object and are skipped, though their children
            // are still visited below.
            if ((pobjLevel.Object != null) && pobjLevel.Object.IsArray)
                foreach (FComponent<XmlObject> item in pobjLevel.Children)
                {
                    node = (FComposite<XmlObject>)item;
                    // This matches a child holding the array's element type: same set, and its
                    // name equals the array's Type. The node then takes the element object and its
                    // first child takes the array. Example: node "Items" of type "Item" with child
                    // "Item" becomes node "Item" with child "Items", so flattening lists the
                    // element before the collection.
                    if ((pobjLevel.Object.SetName == node.Object.SetName) && (pobjLevel.Object.Type == node.Object.Name))
                    {
                        objCollectionComplemento = new FComposite<XmlObject>(pobjLevel.Object);
                        pobjLevel.Object = node.Object;
                        pobjLevel.Children[0].Object = objCollectionComplemento.Object;
                    }

                }

            // Recursion runs after this node is adjusted, on every child, including a swapped one.
            foreach (FComponent<XmlObject> item in pobjLevel.Children)
            {
                node = (FComposite<XmlObject>)item;
                AdjustCollectionLevels(node);
            }
        }

        private void RecollectObjectTreeLevels(FComposite<XmlObject> pobjLevel, ref List<XmlObject> pobjObjectList)
        {
            // Pre-order walk that skips null Objects and repeats. When an object sits in several
            // branches, its earliest visit fixes its position.
            if ((pobjLevel.Object != null) && (!pobjObjectList.Contains(pobjLevel.Object)))
            {
                pobjObjectList.Add(pobjLevel.Object);
            }
            foreach (FComposite<XmlObject> node in pobjLevel.Children)
            {
                RecollectObjectTreeLevels(node, ref pobjObjectList);
            }
        }

        /// <summary>
        /// Places objCurrentObject in the tree. pobjRoot is the node new entries attach under, and
        /// objComplexObjects limits which targets are followed recursively.
        /// </summary>
        private void GenerateObjectTreeLevel(FComposite<XmlObject> pobjGeneralRoot, FComposite<XmlObject> pobjRoot, XmlObject objCurrentObject, List<XmlObject> objComplexObjects)
        {
            XmlObject objCurrentAnalysis;
            FComposite<XmlObject> objResult, objReorganized;

            // Basic objects never enter the tree.
            if (!objCurrentObject.IsBasic)
            {
                objResult = null;
                // The object is already placed somewhere in the tree.
                if (pobjGeneralRoot.Search(objCurrentObject, ref objResult))
                {
                    // At top level (root Object null), or when the match is pobjRoot itself,
                    // nothing changes. Otherwise a copy of the found node and its children is
                    // attached under pobjRoot.
                    if ((pobjRoot.Object != null) && (pobjRoot.Object != objResult.Object))
                    {
                        objReorganized = new FComposite<XmlObject>(objResult.Object);
                        objReorganized.Children.AddRange(objResult.Children);
                        // If the found node hung directly from the root, it is emptied so the
                        // object moves instead of appearing twice. Deeper copies stay, and
                        // flattening keeps only the first.
                        if (objResult.Parent.Object == null)
                        {
                            objResult.Object = null;
                            objResult.Children.Clear();
                        }
                        pobjRoot.Add(objReorganized);
                    }
                }
                else
                {
                    // An array whose element type is already placed takes over the element's node,
                    // and the element and its subtree become that node's only child.
                    // AdjustCollectionLevels later swaps them so the element comes first.
                    if (objCurrentObject.IsArray)
                    {
                        objCurrentAnalysis = this[objCurrentObject.SetName][objCurrentObject.Type];
                        if (objComplexObjects.Contains(objCurrentAnalysis))
                        {
                            if (pobjGeneralRoot.Search(objCurrentAnalysis, ref objResult))
                            {
                                objReorganized = new FComposite<XmlObject>(objResult.Object);
                                objReorganized.Children.AddRange(objResult.Children);
                                objResult.Object = objCurrentObject;
                                objResult.Children.Clear();
                                objResult.Add(objReorganized);

                                return;
                            }
                        }
                    }

                    // The predicate is true for a tree object that has a custom member resolving
                    // to the current object. An empty FromSet is resolved in the current object's
                    // set.
                    if (pobjGeneralRoot.CustomSearch(ref objResult, delegate(XmlObject pobjObject)
                        {
                            foreach (XmlMember om in pobjObject.CustomMembers)
                            {
                                if (String.IsNullOrEmpty(om.FromSet))
                                    objCurrentAnalysis = this[objCurrentObject.SetName][om.CustomType];
                                else
                                    objCurrentAnalysis = this[om.FromSet][om.CustomType];

                                if (objCurrentAnalysis == objCurrentObject)
                                    return true;
                            }
                            return false;
                        })
                    )
                    {
                        // The current object takes the referrer's node, and the referrer with its
                        // subtree moves one level down. Pre-order then lists the current object
                        // before its referrer.
                        objReorganized = new FComposite<XmlObject>(objResult.Object);
                        objReorganized.Children.AddRange(objResult.Children);
                        objResult.Object = objCurrentObject;
                        objResult.Children.Clear();
                        objResult.Add(objReorganized);
                    }
                    else
                    {
                        // Not placed and not referenced by anything in the tree, so it gets a new
                        // node under pobjRoot. Its element type or custom member targets from the
                        // complex list are then placed beneath it.
                        objResult = new FComposite<XmlObject>(objCurrentObject);
                        pobjRoot.Add(objResult);
                        if (objCurrentObject.IsArray)
                        {
                            objCurrentAnalysis = this[objCurrentObject.SetName][objCurrentObject.Type];
                            if (objComplexObjects.Contains(objCurrentAnalysis))
                            {
                                GenerateObjectTreeLevel(pobjGeneralRoot, objResult, objCurrentAnalysis, objComplexObjects);
                            }
                        }
                        else
                        {
                            foreach (XmlMember om in objCurrentObject.CustomMembers)
                            {
                                if (String.IsNullOrEmpty(om.FromSet))
                                    objCurrentAnalysis = this[objCurrentObject.SetName][om.CustomType];
                                else
                                    objCurrentAnalysis = this[om.FromSet][om.CustomType];

                                if (objComplexObjects.Contains(objCurrentAnalysis))
                                {
                                    // The new node references this target, so inside the call
                                    // CustomSearch can match a referrer and lift the target above
                                    // it.
                                    GenerateObjectTreeLevel(pobjGeneralRoot, objResult, objCurrentAnalysis, objComplexObjects);
                                }
                            }
                        }
                    }
                }
            }
        }

        public string GenerateDbScripts(bool pblnIncludeDB, bool pblnIncludeTables, bool pblnIncludeSPs, DbGenerator.GeneratorTypes pobjGeneratorType)
        {
            // Re-sorts on every call, then needs _DbGenerator, which only the MySql provider
            // constructor creates.
            GenerateSortedObjects();
            return _DbGenerator.GenerateDbScripts(pblnIncludeDB, pblnIncludeTables, pblnIncludeSPs, pobjGeneratorType);
        }

        public void GenerateDbScripts(string pstrFilePath, bool pblnIncludeDB, bool pblnIncludeTables, bool pblnIncludeSPs, DbGenerator.GeneratorTypes pobjGeneratorType)
        {
            // Same sequence as the string-returning overload, but the generator writes the scripts
            // to the given path.
            GenerateSortedObjects();
            _DbGenerator.GenerateDbScripts(pstrFilePath, pblnIncludeDB, pblnIncludeTables, pblnIncludeSPs, pobjGeneratorType);
        }

        #endregion
    }

    #region XmlObjectsException

    /// <summary>
    /// Excepciones generadas por inconsistencias de los datos.
    /// </summary>
    [Serializable]
    public sealed class XmlObjectsException : SELTETEC.General.Util.General.GenericException
    {
        #region Miembros Privados

        /// <summary>
        /// Offending item. When non-empty, ToString puts it in front of the message.
        /// </summary>
        private string _Item;
        private int _LineNumber;
        private int _LinePosition;

        #endregion
        #region Códigos constantes
        /// <summary>
        /// These codes are the values passed as pstrCode. The set manager's Add passes the literal
        /// that equals OBJECT_SETMANAGER_EXISTENTSET.
        /// </summary>
        public const string OBJECT_SETMANAGER_EXISTENTSET = "OBJECT_SET_MANAGER_EXISTENTSET";
        public const string OBJECTSET_INVALID_NAME = "OBJECTSET_INVALID_NAME";
        public const string OBJECTSET_INVALID_ATTRIBUTE = "OBJECTSET_INVALID_ATTRIBUTE";
        public const string OBJECTSET_INVALID_RULES = "OBJECTSET_INVALID_RULES";
        public const string OBJECTSET_TRANSFORMATION_LOAD_ERROR = "OBJECTSET_TRANSFORMATION_LOAD_ERROR";
        public const string OBJECTSET_TRANSFORMATION_ERROR = "OBJECTSET_TRANSFORMATION_ERROR";
        public const string OBJECTSET_INVALID_RULESET = "OBJECTSET_INVALID_RULESET";
        public const string OBJECTSET_EXTERNALMEMBER_SET_ERROR = "OBJECTSET_EXTERNALMEMBER_SET_ERROR";
        public const string OBJECTSET_INEXISTENT_SET_DEPENDENCY = "OBJECTSET_INEXISTENT_SET_DEPENDENCY";
        public const string OBJECT_INVALID_NAME_ALIAS = "OBJECT_INVALID_NAME_ALIAS";
        public const string OBJECT_INVALID_ATTRIBUTE = "OBJECT_INVALID_ATTRIBUTE";
        public const string MEMBER_INVALID_NAME_ALIAS = "MEMBER_INVALID_NAME_ALIAS";
        public const string MEMBER_INVALID_ATTRIBUTE = "MEMBER_INVALID_ATTRIBUTE";
        public const string MEMBER_ARRAY_INVALID_DEFINITION = "MEMBER_ARRAY_INVALID_DEFINITION";
        public const string MEMBER_LOCAL_INEXISTENT_CUSTOMTYPE = "MEMBER_LOCAL_INEXISTENT_CUSTOMTYPE";
        public const string ONLYONERULE_ATRIBUTE_ERROR = "ONLYONERULE_ATRIBUTE_ERROR";
        public const string UNIQUERULE_ATRIBUTE_ERROR = "UNIQUERULE_ATRIBUTE_ERROR";

        #endregion
        #region Propiedades

        /// <summary>
        /// Item inválido que generó la excepción.
        /// </summary>
        public string Item
        {
            get { return _Item; }
        }
        public int LinePosition
        {
            get { return _LinePosition; }
        }
        public int LineNumber
        {
            get { return _LineNumber; }
        }

        #endregion

        #region Constructores

        private XmlObjectsException() { }

        /// <summary>
        /// Every public constructor chains down to the last one. Missing pieces become an empty
        /// item, position 0,0 or a null inner exception.
        /// </summary>
        public XmlObjectsException(string pstrCode, string pstrMessage)
            : this(pstrCode, string.Empty, pstrMessage)
        { }

        public XmlObjectsException(string pstrCode, string pstrItem, string pstrMessage)
            : this(pstrCode, pstrItem, pstrMessage, null)
        { }

        public XmlObjectsException(string pstrCode, string pstrMessage, Exception pexcException)
            : this(pstrCode, string.Empty, pstrMessage, null, pexcException) { }

        public XmlObjectsException(string pstrCode, string pstrItem, string pstrMessage, System.Xml.XmlTextReader pxmlReader)
            : this(pstrCode, pstrItem, pstrMessage, pxmlReader, null)
        { }

        /// <summary>
        /// Without an XmlTextReader the position is 0,0, which ToString treats as no position.
        /// </summary>
        public XmlObjectsException(string pstrCode, string pstrItem, string pstrMessage, System.Xml.XmlTextReader pxmlReader, Exception pexcException)
            : this(pstrCode, pstrItem, pstrMessage, pxmlReader == null ? 0 : pxmlReader.LineNumber, pxmlReader == null ? 0 : pxmlReader.LinePosition, pexcException)
        { }

        public XmlObjectsException(string pstrCode, string pstrItem, string pstrMessage, int pintLineNumber, int pintLinePosition)
            : this(pstrCode, pstrItem, pstrMessage, pintLineNumber, pintLinePosition, null)
        { }

        public XmlObjectsException(string pstrCode, string pstrItem, string pstrMessage, int pintLineNumber, int pintLinePosition, Exception pexcException)
            : base(pstrCode, pstrMessage, pexcException)
        {
            _Item = pstrItem;
            _LineNumber = pintLineNumber;
            _LinePosition = pintLinePosition;
        }

        #endregion

        #region Metodos Públicos
        public override string ToString()
        {
            string strResult = base.Message;
            if (!string.IsNullOrEmpty(_Item))
                strResult = string.Format("{0}: {1}", _Item, strResult);

            // The position is appended only when both line number and position are non-zero.
            if (LineNumber != 0 && LinePosition != 0)
                return string.Format("{0} at ({1}, {2})", strResult, LineNumber, LinePosition);
            else
                return strResult;
        }
        #endregion
    }

    #endregion
}
