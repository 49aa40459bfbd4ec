/*
 * Builds one member of an XML object definition from an XmlTextReader element, checks that its
 * attributes fit together, and can write it back as XML. The constructor takes the element name as
 * the member name and stores each known attribute in a field. It then sets the type to String if
 * none was given and calls Check, which rejects conflicting or out-of-range settings and turns a
 * named regExType into a compiled Regex. The read-only properties expose the result, and
 * ApplicableDotNETType, ApplicableMaxLength and ApplicableFromSet derive values for callers. ToXml
 * writes attributes under the same names the constructor reads.
 */
using System;
using System.Xml;
using System.Text.RegularExpressions;

namespace SELTETEC.Object.XmlRepresenter
{
	/// <summary>
	/// Instances are immutable once constructed. Equality compares the owning object, the name and
	/// the type, and compares the alias too when this member has one.
	/// </summary>
	public sealed class XmlMember : IEquatable<XmlMember>
	{
		/// <summary>
		/// Upper bound on numericPrecision plus numericScale, applied at the end of Check; for
		/// example precision 60 with scale 10 gives 70 and is rejected.
		/// </summary>
		public const byte NUMERIC_MAXLENGTH = 65;
		/// <summary>
		/// An alias given in the XML must be 1 to 5 characters long; a custom-typed member must
		/// have one.
		/// </summary>
		public const byte ALIAS_MAXLENGTH = 5;

		private string _Name;
		private string _Alias;
		private string _DefaultValue;
		private string _FromSet;
		private string _ObjectName;
		private string _ObjectAlias;
		private string _CustomType;
		private string _SetName;
		private Regex _RegEx;
		/// <summary>
		/// Null only while the constructor runs; it becomes String when no type attribute is given,
		/// so it is never null afterwards.
		/// </summary>
		private ValueTypes? _Type;
		private RegExTypes? _RegExType;
		/// <summary>
		/// Length cannot be combined with MinLength or MaxLength, and each of the three is rejected
		/// at zero, so any value that is set is at least 1.
		/// </summary>
		private ushort? _Length = null;
		private ushort? _MinLength = null;
		private ushort? _MaxLength = null;
		private bool _Required;
		private bool _Encrypted;
		/// <summary>
		/// Both are 1 to 255 when set; scale needs a precision and is allowed only for Decimal,
		/// Float and Double.
		/// </summary>
		private byte? _NumericPrecision;
		private byte? _NumericScale;

		public string ObjectAlias
		{
			get { return _ObjectAlias; }
		}
		public string Name
		{
			get { return _Name; }
		}
		public string SetName
		{
			get { return _SetName; }
		}
		public string FullName
		{
			// Three-part name that prefixes the location in error messages; for example set Sales,
			// object Order and member Total give Sales.Order.Total.
			get { return string.Format( "{0}.{1}.{2}", _SetName, _ObjectName, _Name); }
		}
		public string Alias
		{
			get { return _Alias; }
		}
		public string DefaultValue
		{
			get { return _DefaultValue; }
		}
		public string FromSet
		{
			get { return _FromSet; }
		}
		public string CustomType
		{
			get { return _CustomType; }
		}
		public string ObjectName
		{
			get { return _ObjectName; }
		}
		public bool IsCustom
		{
			// True when the type attribute held a value outside the known list; _CustomType then
			// holds that raw text.
			get { return _Type == ValueTypes.Custom; }
		}
		/// <summary>
		/// The set the custom type is looked up in: FromSet, else the member's own set.
		/// </summary>
		public string ApplicableFromSet
		{
			get { return string.IsNullOrEmpty(_FromSet) ? _SetName : _FromSet; }
		}
		/// <summary>
		/// The C# type of the member in a generated entity: value types are nullable, a custom
		/// member has its custom type.
		/// </summary>
		public string ApplicableDotNETType
		{
			get
			{
				// A member without a type attribute reaches the default branch, because the
				// constructor set it to String. A custom member returns its custom type name as
				// written, with no nullable marker.
				switch (_Type)
				{
					case ValueTypes.Custom: return _CustomType;
					case ValueTypes.Bool: return "bool?";
					case ValueTypes.Date:
					case ValueTypes.DateTime: return "DateTime?";
					case ValueTypes.Byte: return "byte?";
					case ValueTypes.UnsignedShort: return "ushort?";
					case ValueTypes.Short: return "short?";
					case ValueTypes.UnsignedInteger: return "uint?";
					case ValueTypes.Integer: return "int?";
					case ValueTypes.Double: return "double?";
					case ValueTypes.Float: return "float?";
					case ValueTypes.UnsignedLong: return "ulong?";
					case ValueTypes.Long: return "long?";
					case ValueTypes.Decimal: return "decimal?";
					default: return "string";
				}
			}
		}
		public Regex RegEx
		{
			get { return _RegEx; }
		}
		public ValueTypes? Type
		{
			get { return _Type; }
		}
		public RegExTypes? RegExType
		{
			get { return _RegExType; }
		}
		public ushort? Length
		{
			get { return _Length; }
		}
		public ushort? MinLength
		{
			get { return _MinLength; }
		}
		public ushort? MaxLength
		{
			get { return _MaxLength; }
		}
		public bool Required
		{
			get { return _Required; }
		}
		public bool Encrypted
		{
			get { return _Encrypted; }
		}
		public byte? NumericPrecision
		{
			get { return _NumericPrecision; }
		}
		public byte? NumericScale
		{
			get { return _NumericScale; }
		}
		public ushort? ApplicableMaxLength
		{
			get
			{
				// Check forbids length together with maxLength, so at most one of them is set:
				// length 10 gives 10, maxLength 50 gives 50, and neither gives null. MinLength is
				// not consulted.
				if (_Length != null)
					return _Length;
				else if (_MaxLength != null)
					return _MaxLength;
				else
					return null;
			}
		}


		/// <summary>
		/// The reader must be on the member's element. Its attributes are consumed with
		/// MoveToNextAttribute, which leaves the reader on the last attribute when there is one.
		/// </summary>
		public XmlMember( string pstrSetName, string pstrObjectName, string pstrObjectAlias, ref XmlTextReader pxmlReader)
		{
			// Set, object and member names are stored before anything can throw, because FullName
			// in every error message is built from them.
			_SetName = pstrSetName;
			// The member is identified by its tag, so an element named Total gives a member named
			// Total.
			_Name = pxmlReader.Name;
			_ObjectAlias = pstrObjectAlias;
			_ObjectName = pstrObjectName;

			// Validar que el nombre del miembro no sea igual a alguno de los tipos precargados
			if (Array.IndexOf(Enum.GetNames(typeof(ValueTypes)), _Name) != -1)
				throw new XmlObjectsException("MEMBER_INVALID_NAME_ALIAS", 
					FullName + ".regEx", "El nombre del miembro no puede ser uno de los tipos predeterminados de .NET", pxmlReader);

			if (pxmlReader.HasAttributes)
			{
				// Attributes are handled in document order and matched case-sensitively; any
				// attribute name not listed in the switch is ignored without error.
				while (pxmlReader.MoveToNextAttribute())
				{
					switch (pxmlReader.Name)
					{
						case "type":
							// The value is upper-cased before matching, so int, Int and INT all
							// give Integer. Any other text, including spellings such as integer,
							// becomes a custom type whose name keeps its original casing.
							switch (pxmlReader.Value.ToUpper())
							{
								case "STRING":
									_Type = ValueTypes.String;
									break;
								case "BOOL":
									_Type = ValueTypes.Bool;
									break;
								case "DATE":
									_Type = ValueTypes.Date;
									break;
								case "DATETIME":
									_Type = ValueTypes.DateTime;
									break;
								case "BYTE":
									_Type = ValueTypes.Byte;
									break;
								case "DOUBLE":
									_Type = ValueTypes.Double;
									break;
								case "DECIMAL":
									_Type = ValueTypes.Decimal;
									break;
								case "FLOAT":
									_Type = ValueTypes.Float;
									break;
								case "USHORT":
									_Type = ValueTypes.UnsignedShort;
									break;
								case "SHORT":
									_Type = ValueTypes.Short;
									break;
								case "UINT":
									_Type = ValueTypes.UnsignedInteger;
									break;
								case "INT":
									_Type = ValueTypes.Integer;
									break;
								case "ULONG":
									_Type = ValueTypes.UnsignedLong;
									break;
								case "LONG":
									_Type = ValueTypes.Long;
									break;
								default:
									_Type = ValueTypes.Custom;
									_CustomType = pxmlReader.Value;
									break;
							}
							break;
						case "alias":
							_Alias = pxmlReader.Value;
							// An empty alias attribute is rejected here. An absent alias is only
							// rejected later, in Check, and only for custom types.
							if (string.IsNullOrEmpty(_Alias))
								throw new XmlObjectsException("MEMBER_INVALID_ATTRIBUTE",
									FullName + ".alias", "El valor no es valido", pxmlReader);

							if (_Alias.Length > ALIAS_MAXLENGTH)
								throw new XmlObjectsException("MEMBER_INVALID_ATTRIBUTE",
									FullName + ".alias", string.Format("La longitud no puede superar los {0} caracteres", ALIAS_MAXLENGTH), pxmlReader);
							break;
						case "regEx":
							try
							{
								// The regex is compiled case-insensitive. A bad pattern is
								// rethrown as XmlObjectsException, with the parse error as the
								// inner exception.
								_RegEx = new Regex(pxmlReader.Value, RegexOptions.IgnoreCase);
							}
							catch (Exception ex)
							{
								throw new XmlObjectsException("MEMBER_INVALID_ATTRIBUTE",
									FullName + ".regEx", "El valor no corresponde a una expresión regular valida", pxmlReader, ex);
							}
							break;
						case "regExType":
							try
							{
								// Matched by name ignoring case, so email and EMAIL both give
								// RegExTypes.Email; the concrete pattern is chosen later in Check.
								_RegExType = (RegExTypes)Enum.Parse(typeof(RegExTypes), pxmlReader.Value, true);
							}
							catch (Exception)
							{
								throw new XmlObjectsException("MEMBER_INVALID_ATTRIBUTE",
									FullName + ".regExType", "El valor no corresponde a uno registrado", pxmlReader);
							}
							break;
						case "length":
							ushort lushLength;
							// ushort parsing, together with the zero check, limits the value to
							// 1..65535; negative or larger values fail to parse.
							if (!ushort.TryParse(pxmlReader.Value, out lushLength))
								throw new XmlObjectsException("MEMBER_INVALID_ATTRIBUTE",
									FullName + ".length", "El valor no es un número entero sin signo valido", pxmlReader);
							if (lushLength == 0)
								throw new XmlObjectsException("MEMBER_INVALID_ATTRIBUTE",
									FullName + ".length", "El valor debe ser mayor a cero");
							_Length = lushLength;
							break;
						case "minLength":
							ushort lushMinLength;
							if (!ushort.TryParse(pxmlReader.Value, out lushMinLength))
								throw new XmlObjectsException("MEMBER_INVALID_ATTRIBUTE",
									FullName + ".minLength", "El valor no es un número entero sin signo valido", pxmlReader);
							if (lushMinLength == 0)
								throw new XmlObjectsException("MEMBER_INVALID_ATTRIBUTE",
									FullName + ".minLength", "El valor debe ser mayor a cero");
							_MinLength = lushMinLength;
							break;
						case "maxLength":
							ushort lushMaxLength;
							if (!ushort.TryParse(pxmlReader.Value, out lushMaxLength))
								throw new XmlObjectsException("MEMBER_INVALID_ATTRIBUTE",
									FullName + ".maxLength", "El valor no es un número entero sin signo valido", pxmlReader);
							if (lushMaxLength == 0)
								throw new XmlObjectsException("MEMBER_INVALID_ATTRIBUTE",
									FullName + ".maxLength", "El valor debe ser mayor a cero");
							_MaxLength = lushMaxLength;
							break;
						case "required":
							// bool.TryParse accepts true or false in any casing. Any other text
							// throws.
							if (!bool.TryParse(pxmlReader.Value, out _Required))
								throw new XmlObjectsException("MEMBER_INVALID_ATTRIBUTE",
									FullName + ".required", "El valor no es un booleano", pxmlReader);
							break;
						case "defaultValue":
							// Stored as raw text; it is checked against the type and the regular
							// expression only in Check, once all attributes are known.
							_DefaultValue = pxmlReader.Value;
							break;
						case "encrypted":
							if (!bool.TryParse(pxmlReader.Value, out _Encrypted))
								throw new XmlObjectsException("MEMBER_INVALID_ATTRIBUTE",
									FullName + ".encrypted", "El valor no es un booleano", pxmlReader);
							break;
						case "fromSet":
							// An empty fromSet is rejected. When the attribute is absent,
							// ApplicableFromSet falls back to the member's own set.
							if (string.IsNullOrEmpty(pxmlReader.Value))
								throw new XmlObjectsException("MEMBER_INVALID_ATTRIBUTE",
									FullName + ".fromSet", "El valor no esta definido", pxmlReader);

							_FromSet = pxmlReader.Value;
							break;
						case "numericPrecision":
							byte lbytNumericPrecision;

							if (string.IsNullOrEmpty(pxmlReader.Value))
								throw new XmlObjectsException("MEMBER_INVALID_ATTRIBUTE",
									FullName + ".numericPrecision", "El valor no esta definido", pxmlReader);

							// Byte parsing, together with the zero check, limits precision to
							// 1..255; the combined limit with scale is applied in Check.
							if (!byte.TryParse(pxmlReader.Value, out lbytNumericPrecision))
								throw new XmlObjectsException("MEMBER_INVALID_ATTRIBUTE",
									FullName + ".numericPrecision", "El valor no es un numero entre 0 y 255", pxmlReader);
							if (lbytNumericPrecision == 0)
								throw new XmlObjectsException("MEMBER_INVALID_ATTRIBUTE",
									FullName + ".numericPrecision", "El valor debe ser mayor a cero");

							_NumericPrecision = lbytNumericPrecision;
							break;
						case "numericScale":
							byte lbytNumericScale;
							if (string.IsNullOrEmpty(pxmlReader.Value))
								throw new XmlObjectsException("MEMBER_INVALID_ATTRIBUTE",
									FullName + ".numericScale", "El valor no esta definido", pxmlReader);

							if (!byte.TryParse(pxmlReader.Value, out lbytNumericScale))
								throw new XmlObjectsException("MEMBER_INVALID_ATTRIBUTE",
									FullName + ".numericScale", "El valor no es un numero entre 0 y 255", pxmlReader);
							if (lbytNumericScale == 0)
								throw new XmlObjectsException("MEMBER_INVALID_ATTRIBUTE",
									FullName + ".numericScale", "El valor debe ser mayor a cero");
							_NumericScale = lbytNumericScale;
							break;
					}
				}
			}

			// Setting the type here means Check, ToXml and ApplicableDotNETType always see one: a
			// member without a type is a string.
			if (_Type == null)
				_Type = ValueTypes.String;

			// Rejects a member whose custom type is the object that holds it, such as object
			// Person with a member of type Person. The comparison is case-sensitive.
			if (_CustomType == _ObjectName)
				throw new XmlObjectsException("MEMBER_INVALID_NAME_ALIAS",
					FullName, "Un miembro de un objeto no puede contener miembros del mismo tipo del objeto");

			// Validation runs only after every attribute is read, since its rules compare
			// attributes that can appear in any order.
			Check( ref pxmlReader);
		}

		/// <summary>
		/// Throws on the first rule that is broken. It also fills _RegEx from RegExType, so calling
		/// it again after that would find both set and throw at the regEx/regExType rule.
		/// </summary>
		private void Check( ref XmlTextReader pxmlReader)
		{
			if (Type == ValueTypes.Custom && string.IsNullOrEmpty(_Alias))
				throw new XmlObjectsException("MEMBER_INVALID_NAME_ALIAS",
					FullName + ".type", string.Format("El atributo 'alias' es requerido debido al tipo de dato no básico: {0}", _CustomType));

			// length fixes an exact size, so it cannot be combined with either bound. Below,
			// minLength 5 with maxLength 3 fails, while equal bounds pass.
			if (Length != null)
			{
				if (MinLength != null)
					throw new XmlObjectsException("MEMBER_INVALID_ATTRIBUTE",
						FullName + ".length", "'length' y 'minLength' no pueden estar definidos al mismo tiempo", pxmlReader);
				if (MaxLength != null)
					throw new XmlObjectsException("MEMBER_INVALID_ATTRIBUTE",
						FullName + ".length", "'length' y 'maxLength' no pueden estar definidos al mismo tiempo", pxmlReader);
			}
			if (MinLength != null && MaxLength != null && MinLength > MaxLength)
				throw new XmlObjectsException("MEMBER_INVALID_ATTRIBUTE",
					FullName + ".minLength", "El valor debe ser menor que el valor de 'maxLength'", pxmlReader);

			// The default value must parse as the member's own type; String and Custom members
			// accept any text. These TryParse calls use the current culture, so a value such as
			// 1,5 for a decimal can pass on one machine and fail on another.
			if (!string.IsNullOrEmpty(DefaultValue))
			{
				switch (Type)
				{
					case ValueTypes.Bool:
						if (!bool.TryParse(DefaultValue, out bool lblnDefaultValue))
							throw new XmlObjectsException("MEMBER_INVALID_ATTRIBUTE",
								FullName + ".defaultValue", "El valor por defecto debe ser un valor del tipo bool", pxmlReader);
						break;
					case ValueTypes.Date:
						// Date and DateTime are both checked with DateTime.TryParse, so a Date
						// default that includes a time part is also accepted.
						if (!DateTime.TryParse(DefaultValue, out DateTime ldteDefaultValue))
							throw new XmlObjectsException("MEMBER_INVALID_ATTRIBUTE",
								FullName + ".defaultValue", "El valor por defecto debe ser un valor del tipo DateTime", pxmlReader);
						break;
					case ValueTypes.DateTime:
						if (!DateTime.TryParse(DefaultValue, out DateTime ldtDefaultValue))
							throw new XmlObjectsException("MEMBER_INVALID_ATTRIBUTE",
								FullName + ".defaultValue", "El valor por defecto debe ser un valor del tipo DateTime", pxmlReader);
						break;
					case ValueTypes.Byte:
						if (!byte.TryParse(DefaultValue, out var lbytDefaultValue))
							throw new XmlObjectsException("MEMBER_INVALID_ATTRIBUTE",
								FullName + ".defaultValue", "El valor por defecto debe ser un valor del tipo byte", pxmlReader);
						break;
					case ValueTypes.Decimal:
						if (!decimal.TryParse(DefaultValue, out var ldceDefaultValue))
							throw new XmlObjectsException("MEMBER_INVALID_ATTRIBUTE",
								FullName + ".defaultValue", "El valor por defecto debe ser un valor del tipo decimal", pxmlReader);
						break;
					case ValueTypes.Double:
						if (!double.TryParse(DefaultValue, out var ldbDefaultValue))
							throw new XmlObjectsException("MEMBER_INVALID_ATTRIBUTE",
								FullName + ".defaultValue", "El valor por defecto debe ser un valor del tipo double", pxmlReader);
						break;
					case ValueTypes.Float:
						if (!float.TryParse(DefaultValue, out var lfltDefaultValue))
							throw new XmlObjectsException("MEMBER_INVALID_ATTRIBUTE",
								FullName + ".defaultValue", "El valor por defecto debe ser un valor del tipo float", pxmlReader);
						break;
					case ValueTypes.Integer:
						if (!int.TryParse(DefaultValue, out var lintDefaultValue))
							throw new XmlObjectsException("MEMBER_INVALID_ATTRIBUTE",
								FullName + ".defaultValue", "El valor por defecto debe ser un valor del tipo int", pxmlReader);
						break;
					case ValueTypes.Long:
						if (!long.TryParse(DefaultValue, out var llngDefaultValue))
							throw new XmlObjectsException("MEMBER_INVALID_ATTRIBUTE", 
								FullName + ".defaultValue", "El valor por defecto debe ser un valor del tipo long");
						break;
					case ValueTypes.Short:
						if (!short.TryParse(DefaultValue, out var lshtDefaultValue))
							throw new XmlObjectsException("MEMBER_INVALID_ATTRIBUTE",
								FullName + ".defaultValue", "El valor por defecto debe ser un valor del tipo short", pxmlReader);
						break;
					case ValueTypes.UnsignedInteger:
						if (!uint.TryParse(DefaultValue, out var luintDefaultValue))
							throw new XmlObjectsException("MEMBER_INVALID_ATTRIBUTE",
								FullName + ".defaultValue", "El valor por defecto debe ser un valor del tipo uint", pxmlReader);
						break;
					case ValueTypes.UnsignedLong:
						if (!ulong.TryParse(DefaultValue, out var lulngDefaultValue))
							throw new XmlObjectsException("MEMBER_INVALID_ATTRIBUTE",
								FullName + ".defaultValue", "El valor por defecto debe ser un valor del tipo ulong", pxmlReader);
						break;
					case ValueTypes.UnsignedShort:
						if (!ushort.TryParse(DefaultValue, out var lushDefaultValue))
							throw new XmlObjectsException("MEMBER_INVALID_ATTRIBUTE",
								FullName + ".defaultValue", "El valor por defecto debe ser un valor del tipo ushort", pxmlReader);
						break;
				}
			}

			// A member may give either its own pattern or a predefined kind, but not both.
			if (RegEx != null && RegExType != null)
				throw new XmlObjectsException("MEMBER_INVALID_ATTRIBUTE",
					FullName + ".regExType", "Los atributos regExType y RegEx no pueden estar definidos al mismo tiempo", pxmlReader);

			// Turns the kind into a pattern. Decimal, Date, DateTime and URL have no pattern here,
			// so for them _RegEx stays null and the default value gets no pattern check.
			if (RegEx == null && RegExType != null)
			{
				string lstrRegEx = null;
				switch (RegExType)
				{
					case RegExTypes.Alfa:
						lstrRegEx = SELTETEC.General.Util.General.Texts.REGEX_ALFA;
						break;
					case RegExTypes.AlfaNumeric:
						lstrRegEx = SELTETEC.General.Util.General.Texts.REGEX_ALFANUMERIC;
						break;
					case RegExTypes.Integer:
						lstrRegEx = SELTETEC.General.Util.General.Texts.REGEX_INTEGER;
						break;
					case RegExTypes.Decimal:
						lstrRegEx = null;
						break;
					case RegExTypes.Email:
						lstrRegEx = SELTETEC.General.Util.General.Texts.REGEX_EMAIL;
						break;
					case RegExTypes.Date:
						lstrRegEx = null;
						break;
					case RegExTypes.DateTime:
						lstrRegEx = null;
						break;
					case RegExTypes.Boolean:
						lstrRegEx = "(true|false)";
						break;
					case RegExTypes.URL:
						lstrRegEx = null;
						break;
				}
				if (lstrRegEx != null)
					_RegEx = new Regex(lstrRegEx, RegexOptions.IgnoreCase);
			}
			// Runs after the pattern is derived from regExType, so the default value must pass
			// either kind of pattern. IsMatch looks for a match anywhere in the value unless the
			// pattern is anchored.
			if (RegEx != null && !string.IsNullOrEmpty(DefaultValue) && !RegEx.IsMatch(DefaultValue))
				throw new XmlObjectsException("MEMBER_INVALID_ATTRIBUTE",
					FullName + ".regEx", "El valor por defecto no supera la validación definida en 'regEx'", pxmlReader);

			// numericPrecision is accepted for the ten numeric types; for String, Bool, Date,
			// DateTime or Custom it throws.
			if (_NumericPrecision != null &&
				_Type != ValueTypes.Decimal && _Type != ValueTypes.Byte &&
				_Type != ValueTypes.Float && _Type != ValueTypes.Double &&
				_Type != ValueTypes.Integer && _Type != ValueTypes.UnsignedInteger &&
				_Type != ValueTypes.Long && _Type != ValueTypes.UnsignedLong &&
				_Type != ValueTypes.Short && _Type != ValueTypes.UnsignedShort)
				throw new XmlObjectsException("MEMBER_INVALID_ATTRIBUTE",
					string.Format("El atributo 'numericPrecision' no es valido para {0} de tipo {1}", _Name, _Type.ToString()));

			// numericScale is narrower: only the three fractional types accept it.
			if (_NumericScale != null &&
				_Type != ValueTypes.Decimal &&
				_Type != ValueTypes.Float && _Type != ValueTypes.Double)
				throw new XmlObjectsException("MEMBER_INVALID_ATTRIBUTE",
					string.Format("El atributo 'numericPrecision' no es valido para {0} de tipo {1}", _Name, _Type.ToString()));

			if (_NumericScale != null && _NumericPrecision == null)
				throw new XmlObjectsException("MEMBER_INVALID_ATTRIBUTE",
					"El atributo 'numericScale' requiere el atributo 'numericPrecision'");

			if (_NumericPrecision != null)
			{
				// The sum is held in a ushort, which fits the largest case, 255 + 255 = 510. For
				// example, precision 18 with scale 4 gives 22 and passes.
				ushort lushTotalDigits = _NumericPrecision.Value;
				if (_NumericScale != null)
					lushTotalDigits += _NumericScale.Value;
				if (lushTotalDigits > NUMERIC_MAXLENGTH)
					throw new XmlObjectsException("MEMBER_INVALID_ATTRIBUTE",
						string.Format("Los atributos 'numericScale' y 'numericPrecision' juntos no pueden superar los {0} digitos pero tienen {1}",
						NUMERIC_MAXLENGTH, lushTotalDigits));
			}
		}

		/// <summary>
		/// Writes a single element named after the member. When pblnIncludeMemberAttributes is
		/// false the element has no attributes; otherwise each attribute that is set is written
		/// under the name the constructor reads.
		/// </summary>
		public void ToXml( ref XmlTextWriter pxmlWriter, bool pblnIncludeMemberAttributes)
		{
			pxmlWriter.WriteStartElement(Name);
			if (pblnIncludeMemberAttributes)
			{
				if (!string.IsNullOrEmpty(_Alias))
					pxmlWriter.WriteAttributeString("alias", _Alias);
				if (!string.IsNullOrEmpty(_DefaultValue))
					pxmlWriter.WriteAttributeString("defaultValue", _DefaultValue);
				// The length values are never zero after construction, so these greater-than-zero
				// tests never drop a value that was set.
				if (_Length != null && _Length > 0)
					pxmlWriter.WriteAttributeString("length", _Length.ToString());
				if (_MaxLength != null && _MaxLength > 0)
					pxmlWriter.WriteAttributeString("maxLength", _MaxLength.ToString());
				if (_MinLength != null && _MinLength > 0)
					pxmlWriter.WriteAttributeString("minLength", _MinLength.ToString());
				// Check fills _RegEx from a regExType, so both fields can be set at once. Writing
				// only regExType in that case stops a reload from failing Check's rule against
				// having both.
				if (_RegExType != null)
					pxmlWriter.WriteAttributeString("regExType", _RegExType.Value.ToString());
				else if (_RegEx != null)
					pxmlWriter.WriteAttributeString("regEx", _RegEx.ToString());
				if (_Required)
					pxmlWriter.WriteAttributeString("required", "true");
				// Always true after construction, because the constructor defaults Type to String.
				// Written as the loader reads it: the custom type's name, and UInt, Int, UShort
				// and ULong for the unsigned and integer types.
				if (_Type != null )
					pxmlWriter.WriteAttributeString("type", IsCustom ? _CustomType : _Type.Value.ToString().Replace("Unsigned", "U").Replace("Integer", "Int"));
				// Like required, encrypted is written only when true, and an absent attribute
				// reads back as false.
				if (_Encrypted)
					pxmlWriter.WriteAttributeString("encrypted", "true");
				if (!string.IsNullOrEmpty(_FromSet))
					pxmlWriter.WriteAttributeString("fromSet", _FromSet);
				if (_NumericPrecision != null)
					pxmlWriter.WriteAttributeString("numericPrecision", _NumericPrecision.Value.ToString());
				if (_NumericScale != null)
					pxmlWriter.WriteAttributeString("numericScale", _NumericScale.Value.ToString());
			}
			pxmlWriter.WriteEndElement();
		}

		public override string ToString()
		{
			// For example Sales.Order.Customer (Custom/Client) for a custom member, and
			// Sales.Order.Total (Decimal) otherwise.
			if (Type == ValueTypes.Custom)
				return string.Format("{0} ({1}/{2})", FullName, Type, CustomType);
			else
				return string.Format("{0} ({1})", FullName, Type);
		}

		/// <summary>
		/// Set name, FromSet, and the length and numeric settings are not compared. When this
		/// member has no alias the alias check is skipped, so the result depends on which member is
		/// the receiver: one without an alias equals one with alias A, but not the other way round.
		/// </summary>
		public bool Equals(XmlMember pobjMember)
		{
			if (ObjectAlias == pobjMember.ObjectAlias && ObjectName == pobjMember.ObjectName &&
				Name == pobjMember.Name && Type == pobjMember.Type)
			{
				if (string.IsNullOrEmpty(Alias))
					return true;
				else
					return Alias == pobjMember.Alias;
			}
			else
				return false;
		}
	}
}
