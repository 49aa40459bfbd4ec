/*
 * Represents one object definition read from an XML schema element and later validates it and
 * writes it back out as XML. The constructor reads the element's attributes from an XmlTextReader,
 * applies defaults and checks the alias. The caller then fills Members, UniqueRules and
 * OnlyOneRules and calls CheckAfterLoad, which uses lookup delegates to test cross-references
 * against other definitions and sets IsBasic. A numeric Level, shifted by the level methods and
 * compared in CompareTo, gives an ordering between definitions, and ToXml writes the element with
 * its optional attributes, members and rules.
 */
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Xml;

using SELTETEC.Object.XmlRepresenter.Rules;


namespace SELTETEC.Object.XmlRepresenter {
	/// <summary>
	/// Holds an object definition's attributes, members and rules, and checks them in two stages:
	/// attributes in the constructor, references in CheckAfterLoad. Equality and ordering use
	/// different data, since Equals compares Alias and Name while CompareTo compares only Level.
	/// </summary>
	public sealed class XmlObject:IEquatable<XmlObject>, IComparable<XmlObject> {
		#region Constantes

		/// <summary>
		/// Define la longitud máxima de un dato de tipo Byte
		/// </summary>
		public const byte BYTE_MAXLENGTH = 3;

		/// <summary>
		/// Define la longitud máxima de un dato de tipo Ushort
		/// </summary>
		public const byte USHORT_MAXLENGTH = 5;

		/// <summary>
		/// Define la longitud máxima de un dato de tipo Uint
		/// </summary>
		public const byte UINT_MAXLENGTH = 10;

		/// <summary>
		/// Define la longitud máxima de un dato de tipo Ulong
		/// </summary>
		public const byte ULONG_MAXLENGTH = 20;

		/// <summary>
		/// Define el número máximo de caracteres para el alias de un objeto
		/// </summary>
		public const byte ALIAS_MAXLENGTH = 8;

		#endregion

		#region Atributos

		/// <summary>
		/// Element name taken from the reader. It forms the second half of FullName and is the
		/// default for _Type.
		/// </summary>
		private string _Name;
		private string _SetName;
		private string _NameMember;
		private string _AbreviatureMember;
		private string _Type;
		private string _Alias;

		/// <summary>
		/// Sort key read by CompareTo. It is public so callers can set it directly as well as
		/// through the level methods, and CheckAfterLoad sets it back to 0.
		/// </summary>
		public double Level;

		private bool _IsArray;
		private bool _IsBasic;

		/// <summary>
		/// Null means the IDLength attribute was absent. A value that parses as a byte is kept here
		/// until CheckAfterLoad compares it with the limit for _IDType.
		/// </summary>
		private byte? _IDLength;
		private IDTypes? _IDType;

		private List<XmlMember> _Members;

		/// <summary>
		/// Position of the element when the constructor ran. It is kept because CheckAfterLoad runs
		/// after the reader has moved on and still needs a location for its exceptions.
		/// </summary>
		private int _LineNumber;
		private int _LinePosition;

		/// <summary>
		/// Public lists the caller fills after construction. CheckAfterLoad checks their names and
		/// members.
		/// </summary>
		public List<UniqueRule> UniqueRules;
		public List<OnlyOneRule> OnlyOneRules;

		#endregion

		#region Propiedades

		public bool IsBasic { get { return _IsBasic; } }

		/// <summary>
		/// Builds a new list on each call by filtering _Members, so adding to the result does not
		/// change the definition.
		/// </summary>
		public List<XmlMember> CustomMembers { get { return _Members.FindAll(m => m.Type == ValueTypes.Custom); } }

		public List<XmlMember> NoCustomMembers { get { return _Members.FindAll(m => m.Type != ValueTypes.Custom); } }

		/// <summary>
		/// Joins member names with commas. For members A and B the loop builds "A,B," and the
		/// trailing comma is cut off to give "A,B". With no members it returns an empty string.
		/// </summary>
		public string MembersCSV {
			get {
				string strMemberNames = string.Empty;

				foreach (XmlMember m in _Members)
					strMemberNames = strMemberNames + m.Name + ",";

				if (strMemberNames.Length == 0)
					return strMemberNames;

				return strMemberNames.Substring(0, (strMemberNames.Length - 1));
			}
		}

		public string Alias { get { return _Alias; } }

		public string Name { get { return _Name; } }

		/// <summary>
		/// Returns the same value as Name.
		/// </summary>
		public string Label { get { return _Name; } }

		public string SetName { get { return _SetName; } }

		public string NameMember { get { return _NameMember; } }

		public string AbreviatureMember { get { return _AbreviatureMember; } }

		public bool HasNameMember { get { return !string.IsNullOrEmpty(_NameMember); } }

		public bool HasAbreviatureMember { get { return !string.IsNullOrEmpty(_AbreviatureMember); } }

		public string Type { get { return _Type; } }

		/// <summary>
		/// Joins set and element name with a dot, so set "Core" and element "Client" give
		/// "Core.Client". It is used as the location in constructor exceptions.
		/// </summary>
		public string FullName { get { return string.Format("{0}.{1}", _SetName, _Name); } }

		/// <summary>
		/// Indica un miembro definido en esta clase
		/// </summary>
		/// <param name="pstrMemberName">Nombre del miembro</param>
		/// <returns>Retorna el objeto miembro</returns>
		public XmlMember this[string pstrMemberName] { get { return _Members.Find(delegate(XmlMember m) { return m.Name == pstrMemberName; }); } }

		/// <summary>
		/// Null when the IDLength attribute was not given.
		/// </summary>
		public byte? IDLength { get { return _IDLength; } }

		public bool IsArray { get { return _IsArray; } }

		public List<XmlMember> Members { get { return _Members; } }

		public IDTypes? IDType { get { return _IDType; } }

		#endregion

		#region Constructores

		/// <summary>
		/// Constructor de la clase XmlObject
		/// </summary>
		/// <param name="pxmlReader">Lector desde el cual leeremos la información</param>
		public XmlObject(string pstrSetName, ref XmlTextReader pxmlReader) {
			// The reader must be on the object's start element. Name is read before the attribute
			// loop because MoveToNextAttribute changes what pxmlReader.Name returns.
			this._Name = pxmlReader.Name;
			// Name and set name are assigned first so that FullName is already usable in the
			// exceptions thrown while attributes are read.
			this._SetName = pstrSetName;

			// Captured now, before the reader moves to the attributes, so later errors point at
			// the element itself.
			this._LineNumber = pxmlReader.LineNumber;
			this._LinePosition = pxmlReader.LinePosition;

			// The lists are created empty here and filled by the caller before CheckAfterLoad.
			this._Members = new List<XmlMember>();
			this.UniqueRules = new List<UniqueRule>();
			this.OnlyOneRules = new List<OnlyOneRule>();

			#region Cargamos la información del objeto

			#region Cargamos los atributos del objeto

			// Each attribute is handled by name. The match is case-sensitive, and unknown
			// attribute names are ignored.
			if (pxmlReader.HasAttributes) {
				while (pxmlReader.MoveToNextAttribute()) {
					switch (pxmlReader.Name) {
						#region IDType

						case "IDType":
							try {
								// Parsing ignores case. A parse failure is wrapped in an exception
								// that keeps the original as its inner exception.
								this._IDType = (IDTypes)Enum.Parse(typeof(IDTypes), pxmlReader.Value, true);
							}
							catch (Exception e) { throw new XmlObjectsException("OBJECT_INVALID_ATTRIBUTE", FullName + ".IDType", "El valor no corresponde a uno registrado", pxmlReader, e); }
							break;

						#endregion

						#region IDLength

						case "IDLength":
							if (string.IsNullOrEmpty(pxmlReader.Value))
								throw new XmlObjectsException("MEMBER_INVALID_ATTRIBUTE", FullName + ".IDLength", "El valor no esta definido", pxmlReader);
							else {
								byte bytValue;

								// byte.TryParse accepts only 0 to 255. The tighter digit limit for
								// each ID type is checked later in CheckAfterLoad, once the IDType
								// is known.
								if (!byte.TryParse(pxmlReader.Value, out bytValue))
									throw new XmlObjectsException("MEMBER_INVALID_ATTRIBUTE", FullName + ".IDLength", string.Format("El valor no es un numero entre 0 y {0}", XmlMember.NUMERIC_MAXLENGTH), pxmlReader);
								else
									this._IDLength = bytValue;
							}
							break;

						#endregion

						#region Alias

						case "alias":
							// Stored without checks here. Presence and length are checked after
							// the loop, so an absent alias attribute is also caught.
							this._Alias = pxmlReader.Value;
							break;

						#endregion

						#region AbreviatureMember

						case "abreviatureMember":
							// The attribute may be omitted, but if present it must not be empty.
							// CheckAfterLoad later requires it to match a member name.
							this._AbreviatureMember = pxmlReader.Value;

							if (string.IsNullOrEmpty(_AbreviatureMember))
								throw new XmlObjectsException("OBJECT_INVALID_ATTRIBUTE", FullName + ".abreviatureMember", "El valor no es valido", pxmlReader);

							break;

						#endregion

						#region NameMember

						case "nameMember":
							// Same rule as abreviatureMember: optional, but not empty, and later
							// matched against the members.
							this._NameMember = pxmlReader.Value;

							if (string.IsNullOrEmpty(_NameMember))
								throw new XmlObjectsException("OBJECT_INVALID_ATTRIBUTE", FullName + ".nameMember", "El valor no es valido", pxmlReader);

							break;

						#endregion

						#region Tipo

						case "type":
							this._Type = pxmlReader.Value;

							// _IsArray reflects only attributes read so far, so this empty check
							// applies when isArray appears before type on the element.
							if (_IsArray && string.IsNullOrEmpty(_Type))
								throw new XmlObjectsException("OBJECT_INVALID_ATTRIBUTE", FullName + ".type", "El valor es invalido", pxmlReader);

							break;

						#endregion

						#region Es arreglo

						case "isArray":
							bool blnTemp;

							// Accepts "true" or "false" in any case. Any other text, such as "1",
							// throws.
							if (bool.TryParse(pxmlReader.Value, out blnTemp)) {
								this._IsArray = blnTemp;
							}
							else
								throw new XmlObjectsException("OBJECT_INVALID_ATTRIBUTE", FullName + ".isArray", "El valor no corresponde a uno booleano", pxmlReader);

							break;

							#endregion
					}
				}
			}

			#region Verificamos el tipo del miembro

			// With no type attribute, the object's type is its own element name. ToXml relies on
			// this and writes type only when it differs from the name.
			if (string.IsNullOrEmpty(_Type))
				this._Type = this._Name;

			#endregion

			#region Verificamos el alias

			// Alias is required and must be 1 to 8 characters long. For example, "CUSTOMERS" (9
			// characters) throws.
			if (string.IsNullOrEmpty(this._Alias))
				throw new XmlObjectsException("OBJECT_INVALID_ATTRIBUTE", FullName + ".alias", "El valor no es valido", pxmlReader);

			if (this._Alias.Length > ALIAS_MAXLENGTH)
				throw new XmlObjectsException("OBJECT_INVALID_ATTRIBUTE", FullName + ".alias", string.Format("La longitud no puede superar los {0} caracteres", ALIAS_MAXLENGTH), pxmlReader);

			#endregion

			#endregion

			#endregion
		}

		#endregion

		#region Métodos

		#region Manejo del Nivel

		/// <summary>
		/// Raises Level by a whole step so CompareTo sorts this object after objects at the old
		/// level.
		/// </summary>
		public void IncreaseLevel() { this.IncreaseLevel(1); }

		public void IncreaseLevel(double pdblIncrement) { this.Level += pdblIncrement; }

		/// <summary>
		/// Adds 0.0001, so a level of 2 becomes 2.0001. This sorts after objects still at 2 and
		/// before objects at 3.
		/// </summary>
		public void MicroIncreaseLevel() { this.IncreaseLevel(0.0001); }

		public void ResetLevel() { this.Level = 0; }

		#endregion

		#region Verificaciones del Objeto

		/// <summary>
		/// The caller supplies these lookups so the object can check names that are defined
		/// elsewhere in the document.
		/// </summary>
		public delegate bool ElementExistsChecker(params string[] pstrElementNames);
		public delegate bool MemberElementExistsChecker(string pstrElementName,string pstrMemberName, out ValueTypes? pobjElementValueType);
		public delegate bool MembersElementExistsChecker(string pstrElementName, List<string> pstrMemberNames, out List<XmlMember> pobjMembersNotFound);

		/// <summary>
		/// Verificamos el objeto XmlObject, después de cargarlo
		/// </summary>
		/// <param name="pdelMemberElementExistsChecker">Método que permite comprobar la existencia del tipo de un miembro</param>
		public void CheckAfterLoad(ElementExistsChecker pdelElementExistsChecker, MembersElementExistsChecker pdelMembersElementExistsChecker, MemberElementExistsChecker pdelMemberElementExistsChecker) {
			#region Verificamos los delegados

			if (pdelElementExistsChecker == null)
				throw new ArgumentNullException("pdelElementChecker", "No esta definido el delegado: ElementChecker");

			if (pdelMembersElementExistsChecker == null)
				throw new ArgumentNullException("pdelMemberElementExistsChecker", "No esta definido el delegado: ElementExistsChecker");

			//Verificamos primero los miembros de tipo personalizado
			Members.FindAll(m => string.IsNullOrEmpty(m.FromSet) && !string.IsNullOrEmpty(m.CustomType)).ForEach(delegate(XmlMember pobjMember) {
				// Only members without FromSet that have a CustomType are checked, and each such
				// type must exist as a local element.
				if (!pdelElementExistsChecker(pobjMember.CustomType))
					throw new XmlObjectsException("MEMBER_LOCAL_INEXISTENT_CUSTOMTYPE", this.Name + ".type", string.Format("El tipo {0} de {1} no esta definido localmente", pobjMember.CustomType, pobjMember.Name), this._LineNumber, this._LinePosition);
			});

			#endregion

			#region Verificamos la definición del objeto

			#region Verificamos que IDLength sea correcto con el IDType definido

			// An IDLength requires an IDType, and the length must fit that type. For example,
			// UShort with IDLength 6 fails because 6 > USHORT_MAXLENGTH (5).
			if (this._IDLength != null) {
				if (this._IDType == null)
					throw new XmlObjectsException("OBJECTSET_INVALID_ATTRIBUTE", this.FullName + ".IDLength", "Requiere el atributo 'IDType'");

				switch (_IDType.Value) {
					case IDTypes.Byte:
						if (this._IDLength.Value > BYTE_MAXLENGTH)
							throw new XmlObjectsException("OBJECTSET_INVALID_ATTRIBUTE", this.FullName + ".IDLength", string.Format("Un ID de tipo {0} no puede contener mas de {1} digitos pero tiene {2}", this._IDType.Value, BYTE_MAXLENGTH, this._IDLength.Value));
						break;

					case IDTypes.UInt:
						if (this._IDLength.Value > UINT_MAXLENGTH)
							throw new XmlObjectsException("OBJECTSET_INVALID_ATTRIBUTE", this.FullName + ".IDLength", string.Format("Un ID de tipo {0} no puede contener mas de {1} digitos pero tiene {2}", this._IDType.Value, UINT_MAXLENGTH, this._IDLength.Value));
						break;

					case IDTypes.ULong:
						if (this._IDLength.Value > ULONG_MAXLENGTH)
							throw new XmlObjectsException("OBJECTSET_INVALID_ATTRIBUTE", this.FullName + ".IDLength", string.Format("Un ID de tipo {0} no puede contener mas de {1} digitos pero tiene {2}", this._IDType.Value, ULONG_MAXLENGTH, this._IDLength.Value));
						break;

					case IDTypes.UShort:
						if (this._IDLength.Value > USHORT_MAXLENGTH)
							throw new XmlObjectsException("OBJECTSET_INVALID_ATTRIBUTE", this.FullName + ".IDLength", string.Format("Un ID de tipo {0} no puede contener mas de {1} digitos pero tiene {2}", this._IDType.Value, USHORT_MAXLENGTH, this._IDLength.Value));
						break;
				}
			}

			#endregion

			#region Verificamos si el miembro es de tipo arreglo

			// An array object's type must name an existing element. With no type attribute, this
			// is the object's own name.
			if (this.IsArray) {
				if (!pdelElementExistsChecker(this._Type)) throw new XmlObjectsException("MEMBER_ARRAY_INVALID_DEFINITION", this.Name + ".type", string.Format("El Elemento {0} no esta definido para ser utilizado como arreglo", this._Type), this._LineNumber, this._LinePosition);
			}

			#endregion

			#region Verificamos las reglas Unique

			// Collects the names of missing members for the error message.
			string strMembers = string.Empty;

			//Verificamos que los miembros reglas esten definidos en el objeto
			foreach (UniqueRule urgrule in UniqueRules) {
				List<XmlMember> objMembersNotFound;

				// The delegate reports which of the rule's members are not defined on _Type. The
				// first failing rule throws.
				if (!pdelMembersElementExistsChecker(_Type, urgrule.Members, out objMembersNotFound)) {
					foreach (XmlMember member in objMembersNotFound)
						strMembers = strMembers + member.Name + ",";

					throw new XmlObjectsException("UNIQUERULE_ATRIBUTE_ERROR", this.Name + ".UniqueRule.members", string.Format("El(los) miembro(s): {0} de la regla no esta(n) definido(s) en el objeto {1}", strMembers, this._Type), this._LineNumber, this._LinePosition);
				}
			}

			#endregion

			#region Verificamos los miembros que tienen atributo 'nameMember' o 'abreviatureMember'

			// Flags record whether the named members exist among Members. They are only tested
			// when the matching attribute was given.
			bool blnAbreviatureMember = false;
			bool blnNameMember = false;

			foreach (var item in this.Members) {
				if (!string.IsNullOrEmpty(this.AbreviatureMember)) {
					if (item.Name == this.AbreviatureMember)
						blnAbreviatureMember = true;
				}

				if (!string.IsNullOrEmpty(this.NameMember)) {
					if (item.Name == this.NameMember)
						blnNameMember = true;
				}
			}

			if (!string.IsNullOrEmpty(this.AbreviatureMember) && !blnAbreviatureMember)
				throw new XmlObjectsException("MEMBER_INVALID_ATTRIBUTE", this.Name + ".abreviatureMember", string.Format("The member called '{0}' was not found", this.AbreviatureMember), this._LineNumber, this._LinePosition);

			if (!string.IsNullOrEmpty(this.NameMember) && !blnNameMember)
				throw new XmlObjectsException("MEMBER_INVALID_ATTRIBUTE", this.Name + ".nameMember", string.Format("The member called '{0}' was not found", this.NameMember), this._LineNumber, this._LinePosition);

			#endregion

			#region Verificamos que los nombres de las reglas unique esten bien definidos

			#region Unique rule

			// Unique rule names must not repeat within this object. The first repeat throws.
			StringCollection lststcNames = new StringCollection();

			//Verificamos los nombres
			foreach (UniqueRule urrRule in UniqueRules) {
				if (lststcNames.Contains(urrRule.Name))
					throw new XmlObjectsException("UNIQUERULE_ATRIBUTE_ERROR", this.Name + ".Rules.Unique", string.Format("El nombre de la regla, '{0}', esta repetido y debe ser unico", urrRule.Name), this._LineNumber, this._LinePosition);

				lststcNames.Add(urrRule.Name);
			}

			#endregion
			
			#region Onlyone rule

			// A fresh collection, so OnlyOne rule names are checked only against each other and
			// not against Unique rule names.
			lststcNames = new StringCollection();

			//Verificamos los nombres
			foreach (OnlyOneRule urrRule in OnlyOneRules) {
				if (lststcNames.Contains(urrRule.Name))
					throw new XmlObjectsException("ONLYONERULE_ATRIBUTE_ERROR", this.Name + ".Rules.OnlyOne", string.Format("El nombre de la regla, '{0}', esta repetido y debe ser unico", urrRule.Name), this._LineNumber, this._LinePosition);

				lststcNames.Add(urrRule.Name);

				// Only rules that give a UniqueValue have their member looked up and their value
				// parsed.
				if (!string.IsNullOrEmpty(urrRule.UniqueValue)) {
					ValueTypes? objElementValueType;

					if(!pdelMemberElementExistsChecker(this._Type, urrRule.Member, out objElementValueType))
						throw new XmlObjectsException("ONLYONERULE_ATRIBUTE_ERROR", this.Name + ".Rules.OnlyOne.member", string.Format("El Miembro {0} no esta registrado en el objeto {1}", urrRule.Member, this._Type), this._LineNumber, this._LinePosition);
					else {
						// The value must parse as the member's type. For example, "300" fails for
						// Byte because it exceeds 255. Types not listed here accept any text.
						switch (objElementValueType) {
							case ValueTypes.Bool:
								bool blnValue;
								if (!bool.TryParse(urrRule.UniqueValue, out blnValue))
									throw new XmlObjectsException("ONLYONERULE_ATRIBUTE_ERROR", this.Name + ".Rules.OnlyOne.uniqueValue", "El valor por defecto debe ser un valor del tipo bool", this._LineNumber, this._LinePosition);
								break;

							case ValueTypes.Byte:
								byte bytValue;
								if (!byte.TryParse(urrRule.UniqueValue, out bytValue))
									throw new XmlObjectsException("ONLYONERULE_ATRIBUTE_ERROR", this.Name + ".Rules.OnlyOne.uniqueValue", "El valor por defecto debe ser un valor del tipo byte", this._LineNumber, this._LinePosition);
								break;

							case ValueTypes.DateTime:
								DateTime dtmValue;
								if (!DateTime.TryParse(urrRule.UniqueValue, out dtmValue))
									throw new XmlObjectsException("ONLYONERULE_ATRIBUTE_ERROR", this.Name + ".Rules.OnlyOne.uniqueValue", "El valor por defecto debe ser un valor del tipo DateTime", this._LineNumber, this._LinePosition);
								break;

							case ValueTypes.Decimal:
								decimal decValue;
								if (!decimal.TryParse(urrRule.UniqueValue, out decValue))
									throw new XmlObjectsException("ONLYONERULE_ATRIBUTE_ERROR", this.Name + ".Rules.OnlyOne.uniqueValue", "El valor por defecto debe ser un valor del tipo decimal", this._LineNumber, this._LinePosition);
								break;
								
							case ValueTypes.Float:
								float fltValue;
								if (!float.TryParse(urrRule.UniqueValue, out fltValue))
									throw new XmlObjectsException("ONLYONERULE_ATRIBUTE_ERROR", this.Name + ".Rules.OnlyOne.uniqueValue", "El valor por defecto debe ser un valor del tipo float", this._LineNumber, this._LinePosition);
								break;

							case ValueTypes.Integer:
								int intValue;
								if (!int.TryParse(urrRule.UniqueValue, out intValue))
									throw new XmlObjectsException("ONLYONERULE_ATRIBUTE_ERROR", this.Name + ".Rules.OnlyOne.uniqueValue", "El valor por defecto debe ser un valor del tipo int", this._LineNumber, this._LinePosition);
								break;

							case ValueTypes.Long:
								long lngValue;
								if (!long.TryParse(urrRule.UniqueValue, out lngValue))
									throw new XmlObjectsException("ONLYONERULE_ATRIBUTE_ERROR", this.Name + ".Rules.OnlyOne.uniqueValue", "El valor por defecto debe ser un valor del tipo long");
								break;

							case ValueTypes.Short:
								short shtValue;
								if (!short.TryParse(urrRule.UniqueValue, out shtValue))
									throw new XmlObjectsException("ONLYONERULE_ATRIBUTE_ERROR", this.Name + ".Rules.OnlyOne.uniqueValue", "El valor por defecto debe ser un valor del tipo short", this._LineNumber, this._LinePosition);
								break;

							case ValueTypes.UnsignedInteger:
								uint uintValue;
								if (!uint.TryParse(urrRule.UniqueValue, out uintValue))
									throw new XmlObjectsException("ONLYONERULE_ATRIBUTE_ERROR", this.Name + ".Rules.OnlyOne.uniqueValue", "El valor por defecto debe ser un valor del tipo uint", this._LineNumber, this._LinePosition);
								break;

							case ValueTypes.UnsignedLong:
								ulong ulngValue;
								if (!ulong.TryParse(urrRule.UniqueValue, out ulngValue))
									throw new XmlObjectsException("ONLYONERULE_ATRIBUTE_ERROR", this.Name + ".Rules.OnlyOne.uniqueValue", "El valor por defecto debe ser un valor del tipo ulong", this._LineNumber, this._LinePosition);
								break;

							case ValueTypes.UnsignedShort:
								ushort ushValue;
								if (!ushort.TryParse(urrRule.UniqueValue, out ushValue))
									throw new XmlObjectsException("ONLYONERULE_ATRIBUTE_ERROR", this.Name + ".Rules.OnlyOne.uniqueValue", "El valor por defecto debe ser un valor del tipo ushort", this._LineNumber, this._LinePosition);
								break;
						}
					}
				}
			}

			#endregion

			#endregion

			// After validation Level starts from 0, so ordering is rebuilt with the level methods.
			this.ResetLevel();

			// Basic means neither an array nor holding custom-typed members. It is set only here,
			// so it stays false until CheckAfterLoad succeeds.
			this._IsBasic = !this.IsArray && this.CustomMembers.Count == 0;

			#endregion
		}

		#endregion

		#region Convertir a xml
		
		/// <summary>
		/// Action for Set class
		/// </summary>
		/// <param name="pxmlWriter">instance of XmlTextWriter</param>
		/// <param name="pblnIncludeGeneralAttributes">Specify about include relation and rule attributes</param>
		/// <param name="pblnIncludeMembers">Specify about include members</param>
		/// <param name="pblnIncludeMemberAttributes">Specify about include attributes member</param>
		public void ToXml(ref XmlTextWriter pxmlWriter, System.Boolean pblnIncludeGeneralAttributes, System.Boolean pblnIncludeMembers, System.Boolean pblnIncludeMemberAttributes, System.Boolean pblnIncludeRules) {
			//Comenzamos el elemento
			pxmlWriter.WriteStartElement(this.Name);

			//Incluimos los atributos que lee el cargador, cada uno solo si tiene valor
			if (pblnIncludeGeneralAttributes) {
				// Alias is always written. The other attributes are written only when set, in the
				// form the constructor reads back.
				pxmlWriter.WriteAttributeString("alias", this._Alias);
				if (this._IDType != null)
					pxmlWriter.WriteAttributeString("IDType", this._IDType.Value.ToString());
				if (this._IDLength != null)
					pxmlWriter.WriteAttributeString("IDLength", this._IDLength.Value.ToString());
				if (this.HasNameMember)
					pxmlWriter.WriteAttributeString("nameMember", this._NameMember);
				if (this.HasAbreviatureMember)
					pxmlWriter.WriteAttributeString("abreviatureMember", this._AbreviatureMember);
				if (this._IsArray)
					pxmlWriter.WriteAttributeString("isArray", "true");
				// Omitted when type equals the name, because the constructor restores that
				// default.
				if (this._Type != this._Name)
					pxmlWriter.WriteAttributeString("type", this._Type);
			}

			//Incluimos los miembros
			if (pblnIncludeMembers) {
				// Each member writes its own element, nested inside this object's element.
				foreach (XmlMember member in this.Members) {
					member.ToXml(ref pxmlWriter, pblnIncludeMemberAttributes);
				}
			}

			//Incluimos las reglas
			if (pblnIncludeRules) {
				// Written whenever rules are requested, even if both rule lists are empty.
				pxmlWriter.WriteStartElement("Rules");

				//Incluimos las reglas Unique
				foreach (UniqueRule urlrUnique in this.UniqueRules)
					urlrUnique.ToXml(ref pxmlWriter);

				//Incluimos las reglas OnlyOne
				foreach (OnlyOneRule oorOnlyOne in this.OnlyOneRules)
					oorOnlyOne.ToXml(ref pxmlWriter);

				pxmlWriter.WriteEndElement();
			}

			// Closes the element opened at the start. Each start must be matched so the output
			// nests correctly.
			pxmlWriter.WriteEndElement();
		}

		#endregion

		#region Interface IEquatable<XmlObject>

		/// <summary>
		/// Two objects are equal when both Alias and Name match. Set name and Level are not
		/// compared.
		/// </summary>
		public bool Equals(XmlObject pobjObject) { return (this.Alias == pobjObject.Alias && this.Name == pobjObject.Name); }

		#endregion

		#region Interface System.IComparable<XmlObject>

		/// <summary>
		/// Orders by Level alone, so objects at the same level compare as 0 even when Equals
		/// returns false.
		/// </summary>
		public int CompareTo(XmlObject pobjObject) {
			if (this.Level < pobjObject.Level)
				return -1;
			else
				if (this.Level > pobjObject.Level)
					return 1;
				else
					return 0;
		}

		#endregion

		#region ToString

		/// <summary>
		/// Produces output such as "Core.Client (Level = 2, IsArray)". The flags are appended only
		/// when true.
		/// </summary>
		public override string ToString() {
			string strToString = string.Format("{0} (Level = {1}",this.FullName,this.Level);

			if (this._IsArray)
				strToString += ", IsArray";

			if (this._IsBasic)
				strToString += ", IsBasic";

			return strToString + ")";
		}

		#endregion

		#endregion
	}
}
