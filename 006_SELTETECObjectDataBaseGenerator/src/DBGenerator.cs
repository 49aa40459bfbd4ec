using System;
using System.Text;
using System.Data;
using System.Collections.Generic;
using SELTETEC.General.Util.General;
using SELTETEC.Object.XmlRepresenter;
using SELTETEC.Object.XmlRepresenter.Rules;
using System.IO;

namespace SELTETEC.Object.DataBaseGenerator
{

	#region DbGenerator

	//DbGenerator
	//----------------------------------------------------------------------------------------

	/// <summary>
	/// Clase abstracta que define los métodos para generar los scripts de la base de datos
	/// </summary>
	public abstract class DbGenerator
	{
		#region Enumerators

		/// <summary>
		/// Enumara los posibles tipos de generación en el que ser crean los scripts
		/// </summary>
		public enum GeneratorTypes : byte
		{
			/// <summary>
			/// Indica que solo se debe incluir al inicio como escribir los scripts de eliminación
			/// </summary>
			DeleteAll = 0,
			/// <summary>
			/// Indica que solo se debe incluir al inicio como escribir los scripts de creación
			/// </summary>
			CreateAll = 1,
			/// <summary>
			/// Indica que se debe incluir al inicio como escribir tantos los scripts de eliminación como creación.
			/// </summary>
			DeleteAllCreateAll = 2
		};

		#endregion

		#region Internal Variables

		/// <summary>
		/// Variable que almacena el Nombre de la Base de Datos sobre la cual se trabajará
		/// </summary>
		private string _DataBaseName;

		/// <summary>
		/// Variable que almacena el nombre de la cadena de conexión a usar
		/// </summary>
		private string _ConnectionStringName;

		/// <summary>
		/// Variable que almacena los objetos organizados que serán
		/// usados en el proceso de generación de la base de datos.
		/// </summary>
		private List<XmlObject> _Objects;

		/// <summary>
		/// Variable que almacena los nombres de los conjuntos a generar
		/// </summary>
		private List<string> _SetNames;

		/// <summary>
		/// Variable que almacena el escritor que será usado en la generación
		/// del documento de texto. Puede ser un StringWriter o un FileStreamWriter
		/// </summary>
		protected TextWriter _Writer;

		/// <summary>
		/// Variable que almacen el Tipo de Proveedor de Base de Datos que será usado
		/// </summary>
		private DbProviderTypes _DbProvider;

		/// <summary>
		/// Variable que almacena el administrador de los conjuntos de objetos
		/// </summary>
		private XmlObjectSetManager _ObjectSetManager;

		/// <summary>
		/// Variable que almacena el símbolo o cadena que simboliza la separación de los Nombres Raw
		/// </summary>
		private string _NamesSeparator;

		/// <summary>
		/// Variable que almacena el símbolo o cadena que simboliza el inicio de los comentarios
		/// </summary>
		private char _CommentsSeparator;

		/// <summary>
		/// Variable que almacena el símbolo o cadena que simboliza los parámetros del SP
		/// </summary>
		private string _ParamsSeparator;

		#endregion

		#region Properties

		/// <summary>
		/// Obtiene el nombre de la Base de Datos con la cual se realizará el acceso
		/// </summary>
		public string DataBaseName
		{
			get
			{
				return _DataBaseName;
			}
		}

		/// <summary>
		/// Obtiene el nombre de la Cadena de Conexión a ser utilizado en el Acceso
		/// </summary>
		public string ConnectionStringName
		{
			get
			{
				return _ConnectionStringName;
			}
		}

		/// <summary>
		/// Obtiene los conjuntos de objetos a ser incluidos en la generación
		/// Este objeto será el que administre todo el proceso de generación
		/// </summary>
		public XmlObjectSetManager ObjectSetManager
		{
			get
			{
				return _ObjectSetManager;
			}
		}

		/// <summary>
		/// Obtiene el símbolo o cadena que simboliza la separación de los Nombres Raw
		/// </summary>
		public string NamesSeparator
		{
			get
			{
				return _NamesSeparator;
			}
		}

		/// <summary>
		/// Obtiene el símbolo o cadena que simboliza el inicio de los comentarios
		/// </summary>
		public char CommentsSeparator
		{
			get
			{
				return _CommentsSeparator;
			}
		}

		/// <summary>
		/// Obtiene el símbolo o cadena que simboliza los parámetros del SP
		/// </summary>
		public string ParamsSeparator
		{
			get
			{
				return _ParamsSeparator;
			}
		}

		#endregion

		#region Constructors y Initializes

		/// <summary>
		/// Generador predeterminado
		/// </summary>
		protected DbGenerator()
            : base()
        {
        }

        /// <summary>
        /// Inicializa el generador de Base de Datos
        /// </summary>
        /// <param name="pobjDbProvider">Tipo de Proveedor de Base de Datos</param>
        /// <param name="pstrDataBaseName">Nombre de la Base de Datos sobre la cual se realizará el acceso</param>
        /// <param name="pstrConnectionStringName">Nombre de la Cadena de Conexión a ser utilizado en el Acceso</param>
        /// <param name="pobjObjectSetManager">Conjuntos de objetos a ser incluidos en la generación</param>
        /// <param name="pstrNamesSeparator">Símbolo o Cadena que simboliza la separación de los Nombres Raw</param>
        /// <param name="pchrCommentsSeparator">Símbolo o cadena que simboliza el inicio de los comentarios</param>
        /// <param name="pstrParamsSeparator">Símbolo o cadena que simboliza los parámetros del SP</param>
		public DbGenerator(DbProviderTypes pobjDbProvider, string pstrDataBaseName, string pstrConnectionStringName, XmlObjectSetManager pobjObjectSetManager, string pstrNamesSeparator, char pchrCommentsSeparator, string pstrParamsSeparator)
        {
            Validate objValidate = new Validate();

			_DbProvider = pobjDbProvider;
			_DataBaseName = pstrDataBaseName;
			_NamesSeparator = pstrNamesSeparator;
			_CommentsSeparator = pchrCommentsSeparator;
			_ParamsSeparator = pstrParamsSeparator;
			_ObjectSetManager = pobjObjectSetManager;
			_SetNames = new List<string>();
			_Objects = new List<XmlObject>();

			this.SetSetNames(_ObjectSetManager.SetNames);
			this.SetObjects(_ObjectSetManager.SortedObjects);

			objValidate.ObjectName = "Generador de Base de Datos";
			objValidate.Filled("Nombre de la Cadena de Conexión", pstrConnectionStringName, 3, 100);
			_ConnectionStringName = pstrConnectionStringName;
		}

		#endregion

		#region General Functions

		/// <summary>
		/// Obtiene los scripts del proveedor indicado para los parámetros indicados
		/// </summary>
		/// <param name="pblnIncludeDB">Incluir los scripts específicos de la base de datos?</param>
		/// <param name="pblnIncludeTables">Incluir los scripts de las tablas?</param>
		/// <param name="pblnIncludeSPs">Incluir los scripts de los procedimientos almacenados?</param>
		/// <returns>Cadena de Texto que contiene el script de la base de datos</returns>
		public string GenerateDbScripts(bool pblnIncludeDB, bool pblnIncludeTables, bool pblnIncludeSPs, GeneratorTypes pobjGeneratorType)
		{
			// The builder backs the StringWriter, so everything the generation writes through
			// _Writer ends up in this buffer and is returned as one script.
			StringBuilder stbScripts = new StringBuilder();
			_Writer = new StringWriter(stbScripts);

			// Generation writes only through _Writer, which is why it must be assigned before this
			// call; each call to either overload replaces the writer used by the previous one.
			this.CallGenerateDbScripts(pblnIncludeDB, pblnIncludeTables, pblnIncludeSPs, pobjGeneratorType);

			return stbScripts.ToString();
		}

		/// <summary>
		/// Graba los scripts del proveedor indicado para los parámetros indicados en el archivo pasado como argumento
		/// </summary>
		/// <param name="pstrFilePath">Ruta relativa o absoluta donde se generará el SQL.</param>
		/// <param name="pblnIncludeDB">Incluir los scripts específicos de la base de datos?</param>
		/// <param name="pblnIncludeTables">Incluir los scripts de las tablas?</param>
		/// <param name="pblnIncludeSPs">Incluir los scripts de los procedimientos almacenados?</param>
		public void GenerateDbScripts(string pstrFilePath, bool pblnIncludeDB, bool pblnIncludeTables, bool pblnIncludeSPs, GeneratorTypes pobjGeneratorType)
		{
			try
			{
				// File.CreateText creates the file or overwrites an existing one, and writes UTF-8
				// text.
				_Writer = File.CreateText(pstrFilePath);

				// Every step of generation flushes _Writer as it goes, so the file holds whatever
				// was written before any failure.
				this.CallGenerateDbScripts(pblnIncludeDB, pblnIncludeTables, pblnIncludeSPs, pobjGeneratorType);
			}
			catch (Exception err)
			{
				// Any failure while creating or writing the file is rethrown as a GenericException
				// with the code FILE_ERROR, the target path in the message and the original
				// exception as the inner one.
				throw new GenericException("FILE_ERROR", string.Format("No pudo generarse el archivo en {0}", pstrFilePath), err);
			}
			finally
			{
				// The writer is closed after the whole script has been written, or after a
				// failure.
				if (_Writer != null)
				{
					_Writer.Close();
				}
			}
		}

		/// <summary>
		/// Shared by both GenerateDbScripts overloads; it writes a header comment and then,
		/// depending on the generation type, the drop scripts, the create scripts or both in that
		/// order.
		/// </summary>
		private void CallGenerateDbScripts(bool pblnIncludeDB, bool pblnIncludeTables, bool pblnIncludeSPs, GeneratorTypes pobjGeneratorType)
		{
			// Generation needs at least one set name and at least one organized object; if either
			// list is empty an INVALID_PARAMETER exception is thrown before anything is written.
			if (_SetNames.Count == 0 || _Objects.Count == 0)
			{
				throw new GenericException("INVALID_PARAMETER", "No han sido definidos los nombres de los conjuntos");
			}

			if (_Objects.Count == 0)
			{
				throw new GenericException("INVALID_PARAMETER", "No han sido definidos los objetos organizados");
			}

			// The header records the local generation time and the generation type; the embedded
			// "\n" makes AddComment write it as two comment lines.
			AddComment(string.Format("Fecha de Generación: {0}\nTipo de Generación: {1}", DateTime.Now, pobjGeneratorType));

			switch (pobjGeneratorType)
			{
				case GeneratorTypes.DeleteAll:
					this.GenerateDeleteAll(pblnIncludeDB, pblnIncludeTables, pblnIncludeSPs);
					break;
				case GeneratorTypes.CreateAll:
					this.GenerateCreateAll(pblnIncludeDB, pblnIncludeTables, pblnIncludeSPs);
					break;
				// Drops are written before creates so the same script can remove an existing
				// structure and then rebuild it from scratch.
				case GeneratorTypes.DeleteAllCreateAll:
					this.GenerateDeleteAll(pblnIncludeDB, pblnIncludeTables, pblnIncludeSPs);
					this.GenerateCreateAll(pblnIncludeDB, pblnIncludeTables, pblnIncludeSPs);
					break;
			}
		}

		/// <summary>
		/// Obtiene el nombre del procedimiento almacenado de acuerdo al tipo indicado
		/// </summary>
		/// <param name="pstrNamesSeparator">Cadena de salto de los nombres</param>
		/// <param name="pstrDataBaseName">Nombre de la base de datos</param>
		/// <param name="pobjObject">Objeto del que se desea obtener el nombre</param>
		/// <param name="pstrOperationName">Nombre de la Operación a ser generada</param>
		/// <returns>Regresa el nombre del SP de acuerdo a los parámetros indicados</returns>
		public static string GenerateSPName(string pstrNamesSeparator, string pstrDataBaseName, XmlObject pobjObject, string pstrOperationName)
		{
			// Each part is wrapped in the names separator on both sides. For example, separator
			// "\"", database "Shop" and simple name "CSP_Sales_Ord_Count" give
			// "\"Shop\".\"CSP_Sales_Ord_Count\"".
			return string.Format("{0}{1}{0}.{0}{2}{0}", pstrNamesSeparator, pstrDataBaseName, GenerateSimpleSPName(pobjObject, pstrOperationName));
		}

		/// <summary>
		/// Obtiene el nombre del procedimiento almacenado de acuerdo al tipo indicado
		/// </summary>
		/// <param name="pobjObject">Objeto del que se desea obtener el nombre</param>
		/// <param name="pstrOperationName">Nombre de la Operación a ser generada</param>
		/// <returns>Regresa el nombre del SP de acuerdo a los parámetros indicados</returns>
		public static string GenerateSimpleSPName(XmlObject pobjObject, string pstrOperationName)
		{
			// Simple name without database or separators: set "Sales", alias "Ord" and operation
			// "Count" give "CSP_Sales_Ord_Count". The drop and create scripts both derive
			// procedure names from this, so they only match while both use it.
			return string.Format("CSP_{0}_{1}_{2}", pobjObject.SetName, pobjObject.Alias, pstrOperationName);
		}

		/// <summary>
		/// Obtiene el nombre del procedimiento almacenado de acuerdo al tipo indicado
		/// </summary>
		/// <param name="pobjObject">Objeto del que se desea obtener el nombre</param>
		/// <param name="pstrOperationName">Nombre de la Operación a ser generada</param>
		/// <returns>Regresa el nombre del SP de acuerdo a los parámetros indicados</returns>
		public string GenerateSPName(XmlObject pobjObject, string pstrOperationName)
		{
			return GenerateSPName(this.NamesSeparator, this.DataBaseName, pobjObject, pstrOperationName);
		}

		/// <summary>
		/// Establece la lista de conjuntos a ser generados de los objetos
		/// </summary>
		/// <param name="pstrSetNames">Lista de conjuntos</param>
		public void SetSetNames(params string[] pstrSetNames)
		{
			// The previous set names are discarded, not merged; passing no arguments leaves the
			// list empty, which makes the next generation throw.
			_SetNames.Clear();
			_SetNames.AddRange(pstrSetNames);
		}

		/// <summary>
		/// Limpia los conjuntos establecidos y los objetos organizados.
		/// </summary>
		public void ClearSetNamesObjects()
		{
			// After this call a generation throws until both set names and objects are provided
			// again.
			_SetNames.Clear();
			_Objects.Clear();
		}

		/// <summary>
		/// Establece la lista de objetos organizados a ser generados en la base
		/// </summary>
		/// <param name="pobjObjects">Lista de objetos organizados</param>
		public void SetObjects(List<XmlObject> pobjObjects)
		{
			// The generator keeps the list it is given, not a copy, so later changes made to that
			// list by the caller are seen by the next generation.
			_Objects.Clear();
			_Objects = pobjObjects;
		}

		#endregion

		#region Functions AddComent, AppendListColumns

		/// <summary>
		/// Grega un comentario al sentencia SQL a ser generada
		/// </summary>
		/// <param name="pstrComment">Comentario a Graegar</param>
		private void AddComment(string pstrComment)
		{
			StringBuilder stbSql = new StringBuilder();
			AddComment(ref stbSql, pstrComment);

			_Writer.Write(stbSql.ToString());
			_Writer.Flush();
		}

		/// <summary>
		/// Graega un Comentario a la Sentencia SQL a ser generada
		/// </summary>
		/// <param name="pstbSql">Referencia a cadena de texto donde se generan los scripts</param>
		/// <param name="pstrComment">Comentario a Graegar</param>
		protected void AddComment(ref StringBuilder pstbSql, string pstrComment)
		{
			// The block is opened and closed by a line made only of two comment characters. With
			// '-' a comment "A\nB" becomes "--", "-- A", "-- B", "--".
			pstbSql.AppendLine(new string(_CommentsSeparator, 2));

			// Only '\n' splits lines; a "\r" in the text stays at the end of its line.
			string[] ancComments = pstrComment.Split('\n');

			for (int i = 0; i < ancComments.Length; i++)
			{
				pstbSql.AppendFormat("{0}{0} {1}\n", _CommentsSeparator, ancComments[i]);
			}

			pstbSql.AppendLine(new string(_CommentsSeparator, 2));
		}

		//---------------------------------------------------------------------------------------

		/// <summary>
		/// Obtiene la lista de columnas de la tabla especificada
		/// </summary>
		/// <param name="pobjObject">Objeto del cual se desea obtener las columnas</param>
		/// <returns>Regresa la cadena que contiene la Lista de Columnas de la Tabla</returns>
		protected string GenerateListColumns(XmlObject pobjObject)
		{
			// The ID goes first, so every member column is written after a comma.
			bool blnNeedsComma = true;
			StringBuilder stbEntitiesColumns = new StringBuilder();

			stbEntitiesColumns.Append("\n\t\t").Append(NamesSeparator).Append(pobjObject.Alias).Append(NamesSeparator);
			stbEntitiesColumns.Append(".ID AS ").Append(pobjObject.Alias).Append("_ID");

			foreach (XmlMember objMember in pobjObject.Members)
			{
				// A reference member maps to its "ID" + member name column, while a member whose
				// referenced object is an array has no column in this table and is left out of the
				// list.
				if (objMember.Type == ValueTypes.Custom)
				{
					XmlObject objObjectBy = _ObjectSetManager.GetObjectBy(objMember);
					if (!objObjectBy.IsArray)
					{
						// The comma is written after the line break and before the column, and
						// only once a column has been written, so the list never starts with a
						// comma however many members are skipped.
						stbEntitiesColumns.Append("\n\t\t");
						if (blnNeedsComma)
						{
							stbEntitiesColumns.Append(",");
						}

						stbEntitiesColumns.Append(NamesSeparator).Append(pobjObject.Alias).Append(NamesSeparator).Append(".ID").Append(objMember.Name);
						stbEntitiesColumns.Append(" AS ").Append(pobjObject.Alias).Append("_ID");
						stbEntitiesColumns.Append(objMember.Name);

						blnNeedsComma = true;
					}
				}
				else
				{
					stbEntitiesColumns.Append("\n\t\t");

					if (blnNeedsComma)
					{
						stbEntitiesColumns.Append(",");
					}

					stbEntitiesColumns.Append(NamesSeparator).Append(pobjObject.Alias).Append(NamesSeparator).Append(".").Append(objMember.Name);
					stbEntitiesColumns.Append(" AS ").Append(pobjObject.Alias).Append("_");
					stbEntitiesColumns.Append(objMember.Name);

					blnNeedsComma = true;
				}
			}

			return stbEntitiesColumns.ToString();
		}

		#endregion

		#region Functions Generate SP Parameter ID

		/// <summary>
		/// Genera el tipo de parámetro del identificador para un objeto que no es un arreglo
		/// </summary>
		/// <param name="pobjObject">Objeto del que se quiere obtener el parámetro</param>
		/// <returns>Regresa el tipo de parámetro generado</returns>
		protected string GenerateSPParameterID(XmlObject pobjObject)
		{
			if (pobjObject.IsArray)
			{
				// The lookup uses the array's own set name, so the element type is expected in the
				// same set.
				XmlObject objObject = this.ObjectSetManager[pobjObject.SetName][pobjObject.Type];
				return GenerateSPParameterID(objObject);
			}
			else
			{
				return GenerateSPParameterID("ID" + pobjObject.Name, pobjObject.IDType, pobjObject.IDLength);
			}
		}

		#endregion

		#region Functions Generate DB Scripts

		/// <summary>
		/// Genera los scripts de la base de datos que eliminarán toda la estructura
		/// </summary>
		/// <param name="pblnIncludeDB">Incluir los scripts específicos de la base de datos?</param>
		/// <param name="pblnIncludeTables">Incluir los scripts de las tablas?</param>
		/// <param name="pblnIncludeSPs">Incluir los scripts de los procedimientos almacenados?</param>
		private void GenerateDeleteAll(bool pblnIncludeDB, bool pblnIncludeTables, bool pblnIncludeSPs)
		{
			if (pblnIncludeDB)
			{
				_Writer.WriteLine();
				AddComment("Eliminación de la Base de Datos");
				AddDeleteDataBase();
				_Writer.WriteLine();
				_Writer.Flush();
			}

			if (pblnIncludeTables)
			{
				this.AddDeleteTables();
			}

			if (pblnIncludeSPs)
			{
				this.AddDeleteSPs();
			}
		}

		/// <summary>
		/// Link tables hold references into the common tables, so they are all dropped first; then
		/// the common tables are dropped.
		/// </summary>
		private void AddDeleteTables()
		{
			_Writer.WriteLine();
			AddComment("Eliminacion de las Tablas de Colecciones");

			// For each array object, every non-array object with a member whose custom type is
			// that array's name gets its link table dropped; the table name comes from
			// GenerateTableNameForRefArray with the same arguments used when the table is created.
			foreach (XmlObject objObject in _Objects.FindAll(o => o.IsArray))
			{

				foreach (XmlObject objAuxObject in _Objects.FindAll(o => !o.IsArray))
				{
					foreach (XmlMember objMember in objAuxObject.Members.FindAll(m => m.CustomType == objObject.Name))
					{
						XmlObject objExtRefObject = ObjectSetManager.GetObjectBy(objMember);
						this.AddDeleteTable(GenerateTableNameForRefArray(objAuxObject, objMember, objExtRefObject));
						_Writer.WriteLine();
					}
				}
			}

			_Writer.WriteLine();
			AddComment("Eliminacion de las Tablas Comunes");
			// Common tables are dropped walking the sorted list backwards, the reverse of the
			// order in which AppendCreateTables creates them, so a table that is referenced is
			// dropped after the tables that reference it.
			for (int i = _Objects.Count - 1; i >= 0; i--)
			{
				if (!_Objects[i].IsArray)
				{
					this.AddDeleteTable(_Objects[i]);
					_Writer.WriteLine();
				}
			}

			_Writer.Flush();
		}

		/// <summary>
		/// Drops every procedure that AddCreateSPs creates, object by object and in the same order;
		/// the operation names passed to GenerateSPName here must stay equal to those used when
		/// creating them.
		/// </summary>
		private void AddDeleteSPs()
		{
			_Writer.WriteLine();
			AddComment("Eliminacion de los Procedimientos Almacenados");
			// Array objects get no procedures of their own; their procedures belong to the object
			// that owns the array member.
			foreach (XmlObject objObject in _Objects.FindAll(o => !o.IsArray))
			{
				_Writer.WriteLine();
				AddComment(string.Format("Procedimientos almacenados para {0}.{1}", objObject.SetName, objObject.Name));
				AddDeleteSPCount(objObject);
				AddDeleteSPInsertUpdate(objObject);
				AddDeleteSPDeleteByID(objObject);
				AddDeleteSPSelect(objObject);
				AddDeleteSPSelectByID(objObject);
				AddDeleteSPSelectList(objObject);

				foreach (XmlMember objMember in objObject.CustomMembers)
				{
					XmlObject objRefObject = ObjectSetManager.GetObjectBy(objMember);
					if (objRefObject.IsArray)
					{
						// The referenced object is an array, so its element type is looked up by
						// its set name and type; the array procedures are named after this element
						// object.
						XmlObject objExtRefObject = ObjectSetManager[objRefObject.SetName][objRefObject.Type];

						AddDeleteSPDeleteArrayByRef(objObject, objMember, objExtRefObject);
						AddDeleteSPDeleteArrayBySelf(objObject, objMember, objExtRefObject);
						AddDeleteSPSelectRefArrayByMe(objObject, objMember, objExtRefObject);
						AddDeleteSPSelectArraySelfByRef(objObject, objMember, objExtRefObject);
						AddDeleteSPInsertUpdateArray(objObject, objMember, objExtRefObject);
					}
				}
			}

			_Writer.Flush();
		}

		/// <summary>
		/// Agrega a la sentencia SQL la instrucción para eliminar al procedimiento almacenado con el nombre indicado
		/// </summary>
		/// <param name="pobjObject">Objeto del que se desea eliminar el procedimiento almacenado</param>
		protected void AddDeleteSPCount(XmlObject pobjObject)
		{
			AddDeleteSP(GenerateSPName(pobjObject, "Count"));
		}

		/// <summary>
		/// Agrega a la sentencia SQL la instrucción para eliminar al procedimiento almacenado con el nombre indicado
		/// </summary>
		/// <param name="pobjObject">Objeto del que se desea eliminar el procedimiento almacenado</param>
		protected void AddDeleteSPSelect(XmlObject pobjObject)
		{
			AddDeleteSP(GenerateSPName(pobjObject, "Select"));
		}

		/// <summary>
		/// Agrega a la sentencia SQL la instrucción para eliminar al procedimiento almacenado con el nombre indicado
		/// </summary>
		/// <param name="pobjObject">Objeto del que se desea eliminar el procedimiento almacenado</param>
		protected void AddDeleteSPSelectList(XmlObject pobjObject)
		{
			// The SelectList procedure is only handled when the object has both a name member and
			// an abbreviature member; otherwise nothing is written.
			if (!pobjObject.HasNameMember || !pobjObject.HasAbreviatureMember)
			{
				return;
			}

			AddDeleteSP(GenerateSPName(pobjObject, "SelectList"));
		}

		/// <summary>
		/// Agrega a la sentencia SQL la instrucción para eliminar al procedimiento almacenado con el nombre indicado
		/// </summary>
		/// <param name="pobjObject">Objeto del que se desea eliminar el procedimiento almacenado</param>
		protected void AddDeleteSPDeleteByID(XmlObject pobjObject)
		{
			AddDeleteSP(GenerateSPName(pobjObject, "DeleteByID"));
		}

		/// <summary>
		/// Agrega a la sentencia SQL la instrucción para eliminar al procedimiento almacenado con el nombre indicado
		/// </summary>
		/// <param name="pobjObject">Objeto del que se desea eliminar el procedimiento almacenado</param>
		protected void AddDeleteSPInsertUpdate(XmlObject pobjObject)
		{
			AddDeleteSP(this.GenerateSPName(pobjObject, "InsertUpdate"));
		}

		/// <summary>
		/// Agrega a la sentencia SQL la instrucción para eliminar al procedimiento almacenado con el nombre indicado
		/// </summary>
		/// <param name="pobjObject">Objeto del que se desea eliminar el procedimiento almacenado</param>
		protected void AddDeleteSPSelectByID(XmlObject pobjObject)
		{
			// Array objects have no SelectByID procedure, so nothing is written for them.
			if (pobjObject.IsArray)
			{
				return;
			}
			AddDeleteSP(GenerateSPName(pobjObject, "SelectByID"));
		}

		//--------------------------------------------

		/// <summary>
		/// Agrega a la sentencia SQL la instrucción para eliminar al procedimiento almacenado con el nombre indicado
		/// </summary>
		/// <param name="pobjObject">Objeto del que son propiedad estos arrays</param>
		/// <param name="pobjMember">Miembro que tiene el arreglo de valores</param>
		/// <param name="pobjExtRefObject">Objeto que referencia el miembro como array</param>
		protected void AddDeleteSPDeleteArrayByRef(XmlObject pobjObject, XmlMember pobjMember, XmlObject pobjExtRefObject)
		{
			// Delete by the referenced element: for member alias "Tag" and element alias "Lbl" the
			// operation is "Delete_ArrayOfTagByLbl".
			AddDeleteSP(GenerateSPName(pobjObject, "Delete_ArrayOf" + pobjMember.Alias + "By" + pobjExtRefObject.Alias));
		}

		/// <summary>
		/// Agrega a la sentencia SQL la instrucción para eliminar al procedimiento almacenado con el nombre indicado
		/// </summary>
		/// <param name="pobjObject">Objeto del que son propiedad estos arrays</param>
		/// <param name="pobjMember">Miembro que tiene el arreglo de valores</param>
		/// <param name="pobjExtRefObject">Objeto que referencia el miembro como array</param>
		protected void AddDeleteSPDeleteArrayBySelf(XmlObject pobjObject, XmlMember pobjMember, XmlObject pobjExtRefObject)
		{
			// Delete by the owner itself: same pattern as above but ending in the owner's alias,
			// for example "Delete_ArrayOfTagByOrd".
			AddDeleteSP(GenerateSPName(pobjObject, "Delete_ArrayOf" + pobjMember.Alias + "By" + pobjObject.Alias));
		}

		/// <summary>
		/// Agrega a la sentencia SQL la instrucción para eliminar al procedimiento almacenado con el nombre indicado
		/// </summary>
		/// <param name="pobjObject">Objeto del que son propiedad estos arrays</param>
		/// <param name="pobjMember">Miembro que tiene el arreglo de valores</param>
		/// <param name="pobjExtRefObject">Objeto que referencia el miembro como array</param>
		protected void AddDeleteSPInsertUpdateArray(XmlObject pobjObject, XmlMember pobjMember, XmlObject pobjExtRefObject)
		{
			AddDeleteSP(GenerateSPName(pobjObject, "Insert_ArrayOf" + pobjMember.Alias));
		}

		/// <summary>
		/// Agrega a la sentencia SQL la instrucción para eliminar al procedimiento almacenado con el nombre indicado
		/// </summary>
		/// <param name="pobjObject">Objeto del que son propiedad estos arrays</param>
		/// <param name="pobjMember">Miembro que tiene el arreglo de valores</param>
		/// <param name="pobjExtRefObject">Objeto que referencia el miembro como array</param>
		protected void AddDeleteSPSelectRefArrayByMe(XmlObject pobjObject, XmlMember pobjMember, XmlObject pobjExtRefObject)
		{
			AddDeleteSP(GenerateSPName(pobjObject, "SelectRefArrayOf_" + pobjMember.Alias + "_By_" + pobjObject.Alias));
		}

		/// <summary>
		/// Agrega a la sentencia SQL la instrucción para eliminar al procedimiento almacenado con el nombre indicado
		/// </summary>
		/// <param name="pobjObject">Objeto del que son propiedad estos arrays</param>
		/// <param name="pobjMember">Miembro que tiene el arreglo de valores</param>
		/// <param name="pobjExtRefObject">Objeto que referencia el miembro como array</param>
		protected void AddDeleteSPSelectArraySelfByRef(XmlObject pobjObject, XmlMember pobjMember, XmlObject pobjExtRefObject)
		{
			AddDeleteSP(GenerateSPName(pobjObject, "SelectSelfArrayOf_" + pobjObject.Alias + "_By_" + pobjMember.Alias));
		}

		#endregion

		#region GenerateCreateScripts

		/// <summary>
		/// Genera el nombre de la Columna de Acuerdo al tipo de valor y nombre de miembro indicado
		/// </summary>
		/// <param name="pobjMember">Miembro que se desea obtener el nombre de columna</param>
		/// <param name="pblnIncludeEqualsChar">Incluir el simbolo igual</param>
		/// <returns>Regresa el nombre de columna en el formato adecuado</returns>
		protected string GenerateColumnName(XmlMember pobjMember, bool pblnIncludeEqualsChar)
		{
			XmlObject objObject;
			if (pobjMember.Type == ValueTypes.Custom)
			{
				objObject = ObjectSetManager.GetObjectBy(pobjMember);
				if (objObject.IsArray)
				{
					return string.Empty;
				}

				return "ID" + pobjMember.Name + (pblnIncludeEqualsChar ? " = " : string.Empty);
			}

			return pobjMember.Name + (pblnIncludeEqualsChar ? " = " : string.Empty);
		}

		/// <summary>
		/// Genera los scripts de la base de datos que crearán toda la estructura
		/// </summary>
		/// <param name="pblnIncludeDB">Incluir los scripts específicos de la base de datos?</param>
		/// <param name="pblnIncludeTables">Incluir los scripts de las tablas?</param>
		/// <param name="pblnIncludeSPs">Incluir los scripts de los procedimientos almacenados?</param>
		private void GenerateCreateAll(bool pblnIncludeDB, bool pblnIncludeTables, bool pblnIncludeSPs)
		{
			if (pblnIncludeDB)
			{
				_Writer.WriteLine();
				AddComment("Creación de la Base de Datos");
				AddCreateDataBase();
				_Writer.WriteLine();
				_Writer.Flush();
			}

			if (pblnIncludeTables)
			{
				this.AppendCreateTables();
			}

			if (pblnIncludeSPs)
			{
				this.AddCreateSPs();
			}
		}

		/// <summary>
		/// Creates, for each non-array object, its standard procedures and then the five procedures
		/// of every array member; AddDeleteSPs mirrors this list so drops and creates stay paired.
		/// </summary>
		private void AddCreateSPs()
		{
			_Writer.WriteLine();
			AddComment("Creación de los Procedimientos Almacenados");
			foreach (XmlObject objObject in _Objects.FindAll(o => !o.IsArray))
			{
				_Writer.WriteLine();
				AddComment(string.Format("Procedimientos almacenados para {0}.{1}", objObject.SetName, objObject.Name));

				this.AddCreateSPCount(objObject);
				this.AddCreateSPInsertUpdate(objObject);
				this.AddCreateSPDeleteByID(objObject);
				this.AddCreateSPSelect(objObject);
				this.AddCreateSPSelectByID(objObject);
				this.AddCreateSPSelectList(objObject);

				foreach (XmlMember objMember in objObject.CustomMembers)
				{
					XmlObject objRefObject = ObjectSetManager.GetObjectBy(objMember);
					if (objRefObject.IsArray)
					{
						XmlObject objExtRefObject = ObjectSetManager[objRefObject.SetName][objRefObject.Type];

						AddCreateSPDeleteArrayByRef(objObject, objMember, objExtRefObject);
						AddCreateSPDeleteArrayBySelf(objObject, objMember, objExtRefObject);
						AddCreateSPSelectRefArrayByMe(objObject, objMember, objExtRefObject);
						AddCreateSPSelectArraySelfByRef(objObject, objMember, objExtRefObject);
						AddCreateSPInsertArray(objObject, objMember, objExtRefObject);
					}
				}
			}
			_Writer.Flush();
		}

		/// <summary>
		/// Tables are written in the order of the sorted object list. A link table for an array
		/// member is built while its owner is processed but is written only after both the owner
		/// and the array object have been reached, so its foreign keys point to tables already
		/// created.
		/// </summary>
		private void AppendCreateTables()
		{
			_Writer.WriteLine();
			_Writer.WriteLine();
			AddComment("Creación de las Tablas");

			// Link table scripts waiting to be written, keyed by the array object they belong to;
			// each entry is removed once written.
			Dictionary<XmlObject, StringBuilder> stbTables = new Dictionary<XmlObject, StringBuilder>();
			// Holds the array objects already reached, so a link table built by a later owner
			// can be written right after that owner.
			List<XmlObject> lstArrays = new List<XmlObject>();

			StringBuilder stbSql = new StringBuilder();
			// Constraints that must go inside the owner's own table, collected while its array
			// members are processed and emptied once used.
			StringBuilder stbConstraints = new StringBuilder();
			StringBuilder stbArrayConstraints = new StringBuilder();

			foreach (XmlObject objObject in _Objects)
			{
				if (objObject.IsArray)
				{
					// The owner was processed earlier, so the link table was already built and can
					// be written now.
					if (stbTables.ContainsKey(objObject))
					{
						stbSql.Append(stbTables[objObject].ToString());
						stbTables.Remove(objObject);
					}

					lstArrays.Add(objObject);

				}
				else
				{
					foreach (XmlMember objMember in objObject.CustomMembers)
					{
						XmlObject objRefObject = ObjectSetManager.GetObjectBy(objMember);
						if (objRefObject.IsArray)
						{
							// The buffer is reused for every array member, so it is emptied first;
							// its finished text is copied into stbTables below.
							stbArrayConstraints.Length = 0;

							XmlObject objExtRefObject = ObjectSetManager[objRefObject.SetName][objRefObject.Type];

							AddStartTableForRefArray(ref stbArrayConstraints, objObject, objMember, objRefObject);
							stbArrayConstraints.Append("\n\t");

							// Only an array with an ID type gets its own key column; that same
							// case also adds a foreign constraint to the owner's table through
							// stbConstraints.
							if (objRefObject.IDType.HasValue)
							{
								AddPrimaryKeyColumn(ref stbArrayConstraints, objRefObject.IDType.Value, objRefObject.IDLength);
								stbConstraints.Append(",");
								stbConstraints.Append("\n\t");
								AddForeignConstraint(ref stbConstraints, objObject, objMember, objExtRefObject);
								stbArrayConstraints.Append(",");
								stbArrayConstraints.Append("\n\t");
							}

							// The link table holds a column for the owner and one for the element
							// object, each followed by its foreign constraint, with commas placed
							// between entries.
							AddForeignColumn(ref stbArrayConstraints, objObject);
							stbArrayConstraints.Append(",");
							stbArrayConstraints.Append("\n\t");

							AddForeignColumn(ref stbArrayConstraints, objExtRefObject);
							stbArrayConstraints.Append(",");
							stbArrayConstraints.Append("\n\t");

							AddForeignConstraint(ref stbArrayConstraints, objRefObject, objObject);
							stbArrayConstraints.Append(",");
							stbArrayConstraints.Append("\n\t");

							AddForeignConstraint(ref stbArrayConstraints, objRefObject, objMember, objExtRefObject);

							AddEndTable(ref stbArrayConstraints);

							// After the link table, a unique constraint is added over it so the
							// same owner and element pair is not stored twice.
							AddAlterUniqueConstraint(ref stbArrayConstraints, objObject, objMember, objRefObject, objExtRefObject);
							stbArrayConstraints.AppendLine();

							// A copy is stored because the shared buffer is cleared for the next
							// array member; another member of the same array adds its table to it.
							if (stbTables.ContainsKey(objRefObject))
							{
								stbTables[objRefObject].Append(stbArrayConstraints.ToString());
							}
							else
							{
								stbTables.Add(objRefObject, new StringBuilder(stbArrayConstraints.ToString()));
							}
						}
					}

					// The owner's table is written after its link tables were prepared, so the
					// constraints collected in stbConstraints are ready to be placed inside it.
					AddStartTable(ref stbSql, objObject);

					if (objObject.IDType.HasValue)
					{
						stbSql.Append("\n\t");
						AddPrimaryKeyColumn(ref stbSql, objObject.IDType.Value, objObject.IDLength);
					}

					// Each column writer prefixes its own comma, which is why the key column has
					// none after it. The first member is read by index, so an object reaching this
					// point is expected to have at least one member.
					int intFirstColumn = stbSql.Length;
					AddColumn(ref stbSql, objObject, objObject.Members[0]);

					for (int i = 1; i < objObject.Members.Count; i++)
					{
						AddColumn(ref stbSql, objObject, objObject.Members[i]);
					}

					// Without a key column the first column's comma would follow the "(".
					if (!objObject.IDType.HasValue)
					{
						stbSql.Remove(intFirstColumn, 1);
					}

					// The primary key constraint is written after all columns and only when the
					// object has an ID type.
					if (objObject.IDType.HasValue)
					{
						stbSql.Append(",");
						stbSql.Append("\n\t");

						AddPrimaryKeyConstraint(ref stbSql);
					}

					// The constraints gathered from this object's array members go at the end of
					// its table definition, and the buffer is emptied for the next object.
					stbSql.Append(stbConstraints.ToString());
					stbConstraints.Length = 0;

					AddEndTable(ref stbSql);
					// Unique and only-one rules are written after the table is closed, each on its
					// own line.
					objObject.UniqueRules.ForEach(pobjUniqueRule =>
						{
							stbSql.AppendLine();
							AddAlterUniqueConstraint(ref stbSql, objObject, pobjUniqueRule);
						});

					objObject.OnlyOneRules.ForEach(pobjOnlyOneRule =>
						{
							stbSql.AppendLine();
							AddOnlyOneConstraint(ref stbSql, pobjOnlyOneRule);
						});
				}

				// If array objects were reached before their owner, their link tables are written
				// now, right after the table of the owner that built them.
				foreach (XmlObject objArray in lstArrays)
				{
					if (stbTables.ContainsKey(objArray))
					{
						stbSql.Append(stbTables[objArray].ToString());
						stbTables.Remove(objArray);
					}
				}


				// Each object's text is written and flushed separately and the buffer emptied, so
				// the output follows the loop order.
				_Writer.Write(stbSql);
				_Writer.Flush();
				stbSql.Length = 0;
			}
		}

		/// <summary>
		/// Agrega Una nueva columna a la expresión SQL para la creación de la tabla
		/// </summary>
		/// <param name="pstbSql">Formato que almacena la creación de la tabla</param>
		/// <param name="pobjObject">Objeto que contiene al miembro
		/// </param><param name="pobjMember">Miembro que será agregado como columna</param>
		private void AddColumn(ref StringBuilder pstbSql, XmlObject pobjObject, XmlMember pobjMember)
		{
			// Adds the column for one member, each entry preceded by a comma and a new line. A
			// member whose referenced object is an array adds nothing, since it is stored in a
			// link table.
			XmlObject objRefObject;
			if (pobjMember.Type == ValueTypes.Custom)
			{
				objRefObject = this.ObjectSetManager.GetObjectBy(pobjMember);
				if (objRefObject.IsArray)
				{
					return;
				}

				// A reference column is typed after the referenced element, looked up by set name
				// and type, and is followed by its foreign constraint.
				XmlObject objExtRefObject = this.ObjectSetManager[objRefObject.SetName][objRefObject.Type];

				pstbSql.Append(",");
				pstbSql.Append("\n\t");

				AddForeignColumn(ref pstbSql, pobjMember, objExtRefObject);
				pstbSql.Append(",");
				pstbSql.Append("\n\t");

				AddForeignConstraint(ref pstbSql, pobjObject, pobjMember, objExtRefObject);
			}
			else
			{
				pstbSql.Append(",");
				pstbSql.Append("\n\t");

				AddColumn(ref pstbSql, pobjMember);
			}
		}

		/// <summary>
		/// Agrega una nueva expresión SQL para la creación de un constraint que indica
		/// que un arreglo no debe repetir sus valores
		/// </summary>
		/// <param name="pstbSql">Variable que contiene la cadena SQL a reconstruir</param>
		/// <param name="pobjObject">Objeto al que pertenece el nombre de la tabla</param>
		/// <param name="pobjUniqueRule">Regla de unicidad a insertar</param>
		protected void AddAlterUniqueConstraint(ref StringBuilder pstbSql, XmlObject pobjObject, UniqueRule pobjUniqueRule)
		{
			// Builds the column list of a unique rule and passes it, with the rule's name, to the
			// provider's unique constraint writer.
			List<string> clmColumnNames = new List<string>(pobjUniqueRule.Members.Count);

			/*
			 * Para el caso de los arrays asignadores(XmlObjectAssignment) nos interesa realmente el obtener el ID y no
			 * el miembro de tipo UDT que apunta al objeto
			 */
			foreach (string strMemberName in pobjUniqueRule.Members)
			{
				XmlMember objMember = pobjObject[strMemberName];
				// A member with a custom type is stored as an "ID" + member name column, so that
				// column name is used; a member "Cust" gives "IDCust", any other member its own
				// name.
				if (!string.IsNullOrEmpty(objMember.CustomType))
				{
					clmColumnNames.Add("ID" + objMember.Name);
				}
				else
				{
					clmColumnNames.Add(objMember.Name);
				}
			}

			AddAlterUniqueConstraint(ref pstbSql, pobjObject, pobjUniqueRule.Name, clmColumnNames.ToArray());
		}

		#endregion

		#region ParameterFunctions

		/// <summary>
		/// Obtiene el nombre del parámetro usado dentro de un proceso almacenado
		/// </summary>
		/// <param name="pstrBasicParameterName">Nombre del Miembro</param>
		/// <returns>Cadena que contiene el nombre del parámetro del procedimiento</returns>
		protected string GenerateSPParameterName(string pstrBasicParameterName)
		{
			// Full parameter name with the provider's parameter symbol: with "@" and "Name" the
			// result is "@pName".
			return ParamsSeparator + "p" + pstrBasicParameterName;
		}

		/// <summary>
		/// Obtiene el nombre del parámetro usado dentro de un proceso almacenado
		/// </summary>
		/// <param name="pobjMember">Miembro del que se desea obtener el nombre del parámetro del procedimiento</param>
		/// <returns>Cadena que contiene el nombre del parámetro del procedimiento</returns>
		protected string GenerateSPParameterName(XmlMember pobjMember)
		{
			return GenerateSPParameterName(pobjMember, true);
		}

		/// <summary>
		/// Obtiene el nombre del parámetro usado dentro de un proceso almacenado
		/// </summary>
		/// <param name="pobjMember">Miembro del que se desea obtener el nombre del parámetro del procedimiento</param>
		/// <param name="pblnIncludesP">Incluye o no la P al inicio del parámetro</param>
		/// <returns>Cadena que contiene el nombre del parámetro del procedimiento</returns>
		protected string GenerateSPParameterName(XmlMember pobjMember, bool pblnIncludesP)
		{
			string strBasicParameterName;

			if (pobjMember.Type == ValueTypes.Custom)
			{
				XmlObject objObject = this._ObjectSetManager.GetObjectBy(pobjMember);
				if (objObject.IsArray)
				{
					return string.Empty;
				}

				strBasicParameterName = pobjMember.Name;
			}
			else
			{
				strBasicParameterName = pobjMember.Name;
			}

			return (pblnIncludesP ? "p" : string.Empty) + strBasicParameterName;
		}

		#endregion

		#endregion

		#region Internal Functions

		#region TranslateScripts

		#region DataBaseOptions

		/// <summary>
		/// Agrega al script la instrucción para eliminar la base de datos
		/// </summary>
		protected abstract void AddDeleteDataBase();

		/// <summary>
		/// Agrega al script la instrucción para crear la base de datos
		/// </summary>
		protected abstract void AddCreateDataBase();

		#endregion

		#region TableOptions

		/// <summary>
		/// Obtiene el nombre de la tabla especificado.
		/// </summary>
		/// <param name="pobjObject">Objeto del que se desea obtener el nombre</param>
		/// <returns>Regresa el nombre de tabla de acuerdo a los parámetros indicados</returns>
		protected abstract string GenerateTableName(XmlObject pobjObject);

		/// <summary>
		/// Obtiene el nombre de la tabla especificado que representa al arreglo.
		/// </summary>
		/// <param name="pobjObject">Objeto del que se desea obtener el nombre</param>
		/// <param name="pobjMember">Nombre del objeto en el que aparece el miembro</param>
		/// <param name="pobjRefObject">Objeto al que referencía el miembro</param>
		/// <returns>Regresa el nombre de tabla de acuerdo a los parámetros indicados</returns>
		protected abstract string GenerateTableNameForRefArray(XmlObject pobjObject, XmlMember pobjMember, XmlObject pobjRefObject);

		/// <summary>
		/// Agrega a la sentencia SQL la instrucción para eliminar la tabla indicada
		/// </summary>
		/// <param name="pobjObject">Objeto del que se desea generar la operación SQL</param>
		protected abstract void AddDeleteTable(XmlObject pobjObject);

		/// <summary>
		/// Agrega a la sentencia SQL la instrucción para eliminar la tabla indicada
		/// </summary>
		/// <param name="pstrTableName">Nombre exacto de la tabla que será eliminada</param>
		protected abstract void AddDeleteTable(string pstrTableName);

		//---------------------------------------------------------------------
		/// <summary>
		/// Agrega a la sentencia SQL la instrucción para la creación de la tabla de valores de datos de acuerdo
		/// al objeto proporcionado y el nombre de la tabla.
		/// </summary>
		/// <param name="pstbSql">Referencia a cadena de texto donde se agregarán las instrucciones SQL</param>
		/// <param name="pobjObject">Objeto que contiene a los miembros que serán graegados como columnas</param>
		protected abstract void AddStartTable(ref StringBuilder pstbSql, XmlObject pobjObject);

		/// <summary>
		/// Agrega a la cadena SQL la instrucción de creación de la tabla que representa al arreglo
		/// </summary>
		/// <param name="pstbSql">Referencia a la cadena a la que se le agregarán las instrucciones SQL</param>
		/// <param name="pobjObject">Objeto que contiene al miembro que es el arreglo</param>
		/// <param name="pobjMember">Miembro que es el arreglo</param>
		/// <param name="pobjRefObject">Objeto al que refiere el miembro</param>
		protected abstract void AddStartTableForRefArray(ref StringBuilder pstbSql, XmlObject pobjObject, XmlMember pobjMember, XmlObject pobjRefObject);

		/// <summary>
		/// Agrega al script la instrucción de finalización de la tabla de valores de datos
		/// </summary>
		/// <param name="pstbSql">Cadena de texto a la que se le agregará el script</param>
        protected abstract void AddEndTable(ref StringBuilder pstbSql);

        #endregion

        #region ColumnOptions

        /// <summary>
        /// Agrega a la cadena SQL la columna que representa al miembro indicado
        /// </summary>
        /// <param name="pstbSql">Referencia a cadena de texto donde se agregarán las instrucciones SQL</param>
        /// <param name="pobjMember">Miembro que será agregado como columna</param>
        protected abstract void AddColumn(ref StringBuilder pstbSql, XmlMember pobjMember);

        //---------------------------------------------------------------------
        /// <summary>
        /// Agrega al cadena SQL la columna de identificación para un objeto que no es un arreglo
        /// </summary>
        /// <param name="pstbSql">Referencia a cadena de texto donde se agregarán las instrucciones SQL</param>
        /// <param name="pobjIDType">Tipo de Identificador a ser generado</param>
        /// <param name="pbytIDLength">Longitud del identificador a ser generado</param>
        protected abstract void AddPrimaryKeyColumn(ref StringBuilder pstbSql, IDTypes pobjIDType, byte? pbytIDLength);

        /// <summary>
        /// Agrega la columna a la que hace referencia el miembro dentro del objeto indicado.
        /// </summary>
        /// <param name="pstbSql">Referencia a la cadena SQL a la que se le agregará las instrucciones indicadas</param>
        /// <param name="pobjMember">Miembro que se desea agregar a la tabla</param>
        /// <param name="pobjExtRefObject">Objeto al que hace referencia el miembro</param>
        protected abstract void AddForeignColumn(ref StringBuilder pstbSql, XmlMember pobjMember, XmlObject pobjExtRefObject);

        /// <summary>
        /// Agrega la columna que identifica al objeto como foránea.
        /// </summary>
        /// <param name="pstbSql">Referencia a la cadena SQL a la que se le agregará las instrucciones indicadas</param>
        /// <param name="pobjObject">Objeto del que se desea generar la instrucción</param>
        protected abstract void AddForeignColumn(ref StringBuilder pstbSql, XmlObject pobjObject);

        #region GenerateTranslateTypesForSQL

        /// <summary>
		/// Traduce el tipo especificado al tipo de base de datos definido en el proveedor del generador
		/// </summary>
		/// <param name="pobjValueType">Valor de tipo a traducir</param>
		/// <param name="pshrApplicableMaxLength">Longitud máxima que soporta el campo a generar</param>
		/// <param name="pbytNumericPrecision">Precisión del número a generar</param>
		/// <param name="pbytNumericScale">escala del número a generar</param>
		/// <returns>Regresa la cadena de acuerdo a las especificaciones del objeto que implementa la función</returns>
		protected abstract string GenerateTraslateDbType(ValueTypes pobjValueType, ushort? pshrApplicableMaxLength, byte? pbytNumericPrecision, byte? pbytNumericScale);

		/// <summary>
		/// Traduce el miembro especificado al tipo de base de datos definido en el proveedor del generador
		/// </summary>
		/// <param name="pobjMember">Miembro del objeto que se desea generar</param>
		/// <returns>Regresa la cadena de acuerdo a las especificaciones del objeto que implementa la función</returns>
		protected abstract string GenerateTraslateDbType(XmlMember pobjMember);

		/// <summary>
		/// Traduce el tipo de identificador especificado.
		/// </summary>
		/// <param name="pobjIDType">Tipo de Identificador</param>
		/// <param name="pbytIDLength">Longitud del Identificador</param>
		/// <returns>Regresa la cadena de acuerdo a las especificaciones del objeto que implementa la función</returns>
		protected abstract string GenerateTraslateDbIDType(IDTypes? pobjIDType, byte? pbytIDLength);

		#endregion

		#endregion

		#region SPTableOptions

		/// <summary>
		/// Agrega a la sentencia SQL la instrucción para eliminar al procedimiento almacenado con el nombre indicado
		/// </summary>
		/// <param name="pstrSPName">Nombre del parámetro del Procedimiento Almacenado</param>
		protected abstract void AddDeleteSP(string pstrSPName);

		/// <summary>
		/// Agrega al script la instrucción para la creación del tipo especificado.
		/// </summary>
		/// <param name="pobjObject">Objeto del que se desea obtener el script de creación</param>
		protected abstract void AddCreateSPCount(XmlObject pobjObject);

		/// <summary>
		/// Agrega al script la instrucción para la creación del tipo especificado.
		/// </summary>
		/// <param name="pobjObject">Objeto del que se desea obtener el script de creación</param>
		protected abstract void AddCreateSPInsertUpdate(XmlObject pobjObject);

		/// <summary>
		/// Agrega al script la instrucción para la creación del tipo especificado.
		/// </summary>
		/// <param name="pobjObject">Objeto del que se desea obtener el script de creación</param>
		protected abstract void AddCreateSPDeleteByID(XmlObject pobjObject);

		/// <summary>
		/// Agrega a la sentencia SQL la instrucción para crear el procedimiento almacenado indicado
		/// </summary>
		/// <param name="pobjObject">Objeto del que se desea crear la query</param>
		protected abstract void AddCreateSPSelectByID(XmlObject pobjObject);

		/// <summary>
		/// Agrega a la sentencia SQL la instrucción para crear el procedimiento almacenado indicado
		/// </summary>
		/// <param name="pobjObject">Objeto del que se desea crear la query</param>
		protected abstract void AddCreateSPSelectList(XmlObject pobjObject);

		/// <summary>
		/// Agrega a la sentencia SQL la instrucción para crear el procedimiento almacenado indicado
		/// </summary>
		/// <param name="pobjObject">Objeto del que se desea crear la query</param>
		protected abstract void AddCreateSPSelect(XmlObject pobjObject);

        #region Array

        /// <summary>
        /// Agrega al script la instrucción que generará el procedimiento almacenado para insertar  los arrays
        /// </summary>
        /// <param name="pobjObject">Objeto del que son propiedad estos arrays</param>
        /// <param name="pobjMember">Miembro que tiene el arreglo de valores</param>
        /// <param name="pobjExtRefObject">Objeto que referencia el miembro como array</param>
        protected abstract void AddCreateSPInsertArray(XmlObject pobjObject, XmlMember pobjMember, XmlObject pobjExtRefObject);

        /// <summary>
        /// Agrega al script la instrucción que generará el procedimiento almacenado para eliminar los arrays que referencian a los objetos
        /// </summary>
        /// <param name="pobjObject">Objeto del que son propiedad estos arrays</param>
        /// <param name="pobjMember">Miembro que tiene el arreglo de valores</param>
        /// <param name="pobjRefObject">Objeto que referencia el miembro como array</param>
        protected abstract void AddCreateSPDeleteArrayByRef(XmlObject pobjObject, XmlMember pobjMember, XmlObject pobjRefObject);

        /// <summary>
        /// Agrega al script la instrucción que generará el procedimiento almacenado para eliminar los arrays propios del objeto
        /// </summary>
        /// <param name="pobjObject">Objeto del que son propiedad estos arrays</param>
        /// <param name="pobjMember">Miembro que tiene el arreglo de valores</param>
        /// <param name="pobjRefObject">Objeto que referencia el miembro como array</param>
        protected abstract void AddCreateSPDeleteArrayBySelf(XmlObject pobjObject, XmlMember pobjMember, XmlObject pobjRefObject);

        /// <summary>
        /// Agrega al script la instrucción que generará el procedimiento almacenado para seleccionar los arrays propios del objeto
        /// </summary>
        /// <param name="pobjObject">Objeto del que son propiedad estos arrays</param>
        /// <param name="pobjMember">Miembro que tiene el arreglo de valores</param>
        /// <param name="pobjExtRefObject">Objeto que referencia el miembro como array</param>
        protected abstract void AddCreateSPSelectRefArrayByMe(XmlObject pobjObject, XmlMember pobjMember, XmlObject pobjExtRefObject);

        /// <summary>
        /// Agrega al script la instrucción que generará el procedimiento almacenado para seleccionar los arrays propios del objeto
        /// </summary>
        /// <param name="pobjObject">Objeto del que son propiedad estos arrays</param>
        /// <param name="pobjMember">Miembro que tiene el arreglo de valores</param>
        /// <param name="pobjExtRefObject">Objeto que referencia el miembro como array</param>
        protected abstract void AddCreateSPSelectArraySelfByRef(XmlObject pobjObject, XmlMember pobjMember, XmlObject pobjExtRefObject);

        #endregion

        #region SPSql

        /// <summary>
        /// Agrega el encabezado de la sentencia SP para Acceso
        /// </summary>
        /// <param name="pobjObject">Objeto empresarial para el que se genera</param>
        /// <param name="pstrOperationName">Nombre de la operación a realizar</param>
        protected abstract void AddStartSP(XmlObject pobjObject, string pstrOperationName);

        /// <summary>
        /// Agrega la Cola de la sentencia SP para Acceso
        /// </summary>
        protected abstract void AddEndSP();
        #endregion

        #region GenerateConstraints

        #region Unique Constraints

        /// <summary>
        /// Agrega al cadena SQL la columna de identificación para un objeto que no es un arreglo
        /// </summary>
        /// <param name="pstbSql">Referencia a cadena de texto donde se agregarán las instrucciones SQL</param>
        protected abstract void AddPrimaryKeyConstraint(ref StringBuilder pstbSql);

        protected abstract void AddOnlyOneConstraint(ref StringBuilder pstbSql, OnlyOneRule pobjOnlyOneRule);
        #endregion

        #region ForeignReferences

        /// <summary>
        /// Agrega una nueva expresión SQL para la creación de un constraint que indica una foránea a la
        /// sentencia SQL que se está generando.
        /// </summary>
        /// <param name="pstbSql">Formato que almacena la creación de la tabla</param>
        /// <param name="pobjRefObject">Objeto al que hace referencia la foránea</param>
        /// <param name="pobjObject">Objeto propietario de la foránea</param>
        protected abstract void AddForeignConstraint(ref StringBuilder pstbSql, XmlObject pobjRefObject, XmlObject pobjObject);

        /// <summary>
        /// Agrega una nueva expresión SQL para la creación de un constraint que indica una foránea a la
        /// sentencia SQL que se está generando.
        /// </summary>
        /// <param name="pstbSql">Formato que almacena la creación de la tabla</param>
        /// <param name="pobjRefObject">Objeto al que hace referencia la foránea</param>
        /// <param name="pobjMember">Miembro que hace referencia al objeto del cual se genera la foránea</param>
        /// <param name="pobjExtRefObject">Objeto asociado al miembro</param>
        protected abstract void AddForeignConstraint(ref StringBuilder pstbSql, XmlObject pobjRefObject, XmlMember pobjMember, XmlObject pobjExtRefObject);
        #endregion

        #region Alter Unique Constraints

        /// <summary>
        /// Agrega una nueva expresión SQL para la creación de un constraint que indica
        /// que un arreglo no debe repetir sus valores
        /// </summary>
        /// <param name="pstbSql">Variable que contiene la cadena SQL a reconstruir</param>
        /// <param name="pobjObject">Objeto del que es propiedad el arreglo de valores</param>
        /// <param name="pstrUniqueName">Nombre del constraint</param>
        /// <param name="pstrColumnNames">Arreglo de nombres de columnas</param>
        protected abstract void AddAlterUniqueConstraint(ref StringBuilder pstbSql, XmlObject pobjObject, string pstrUniqueName, string[] pstrColumnNames);

        /// <summary>
        /// Agrega una nueva expresión SQL para la creación de un constraint que indica
        /// que un arreglo no debe repetir sus valores
        /// </summary>
        /// <param name="pstbSql">Variable que contiene la cadena SQL a reconstruir</param>
        /// <param name="pobjObject">Objeto del que es propiedad el arreglo de valores</param>
        /// <param name="pobjMember">Miembro que tiene el arreglo de valores</param>
        /// <param name="pobjRefObject">Objeto que hoalda a los datos</param>
        /// <param name="pobjExtRefObject">Objeto que se expande dentro de la tabla</param>
        protected abstract void AddAlterUniqueConstraint(ref StringBuilder pstbSql, XmlObject pobjObject, XmlMember pobjMember, XmlObject pobjRefObject, XmlObject pobjExtRefObject);
        #endregion

        #endregion

        #region SPGenerateParameters

        #region FirstFunctions

        /// <summary>
        /// Agrega el parámetro indicado, este es usado para creación
        /// </summary>
        /// <param name="pstrBasicParameterName">Nombre del Parámetro que será generado</param>
        /// <param name="pobjValueType">Valor de tipo a ser generado</param>
        /// <param name="pshrMaxLength">Valor de longitud máxima</param>
        /// <param name="penuParameterDirection">Tipo de parámetro a ser generado</param>
        /// <param name="pstrDefaultValue">Valor que se le generará por omisión</param>
        /// <returns>Regresa la cadena que contiene la instrucción del parámetro</returns>
        protected abstract string GenerateSPParameter(string pstrBasicParameterName, ValueTypes pobjValueType, ushort? pshrMaxLength, ParameterDirection penuParameterDirection, string pstrDefaultValue);

        /// <summary>
        /// Agrega el parámetro indicado
        /// </summary>
        /// <param name="pstrBasicParameterName">Nombre del Parámetro que será generado</param>
        /// <param name="pobjValueType">Valor de tipo a ser generado</param>
        /// <param name="pshrMaxLength">Valor de longitud máxima</param>
        /// <param name="penuParameterDirection">Tipo de parámetro a ser generado</param>
        /// <returns>Regresa la cadena que contiene la instrucción del parámetro</returns>
        protected abstract string GenerateSPParameter(string pstrBasicParameterName, ValueTypes pobjValueType, ushort? pshrMaxLength, ParameterDirection penuParameterDirection);

        /// <summary>
        /// Agrega el parámetro indicado
        /// </summary>
        /// <param name="pstrBasicParameterName">Nombre del Parámetro que será generado</param>
        /// <param name="pobjValueType">Valor de tipo a ser generado</param>
        /// <param name="pshrMaxLength">Valor de longitud máxima</param>
        /// <returns>Regresa la cadena que contiene la instrucción del parámetro</returns>
        protected abstract string GenerateSPParameter(string pstrBasicParameterName, ValueTypes pobjValueType, ushort? pshrMaxLength);

        /// <summary>
        /// Agrega el parámetro indicado
        /// </summary>
        /// <param name="pstrBasicParameterName">Nombre del Parámetro que será generado</param>
        /// <param name="pobjValueType">Valor de tipo a ser generado</param>
        /// <returns>Regresa la cadena que contiene la instrucción del parámetro</returns>
        protected abstract string GenerateSPParameter(string pstrBasicParameterName, ValueTypes pobjValueType);

        /// <summary>
        /// Agrega el parámetro indicado, este es usado para creación
        /// </summary>
        /// <param name="pobjMember">Miembro que será generado el parámetro.</param>
        /// <param name="penuParameterDirection">Tipo de parámetro a ser generado</param>
        /// <param name="pstrDefaultValue">Valor que se le generará por omisión</param>
        /// <returns>Regresa la cadena que contiene la instrucción del parámetro</returns>
        protected abstract string GenerateSPParameter(XmlMember pobjMember, ParameterDirection penuParameterDirection, string pstrDefaultValue);

        /// <summary>
        /// Agrega el parámetro indicado
        /// </summary>
        /// <param name="pobjMember">Columna que será generado el parámetro.</param>
        /// <param name="penuParameterDirection">Tipo de parámetro a ser generado</param>
        /// <returns>Regresa la cadena que contiene la instrucción del parámetro</returns>
        protected abstract string GenerateSPParameter(XmlMember pobjMember, ParameterDirection penuParameterDirection);

        /// <summary>
        /// Agrega el parámetro indicado
        /// </summary>
        /// <param name="pobjMember">Miembro que será generado el parámetro.</param>
        /// <returns>Regresa la cadena que contiene la instrucción del parámetro</returns>
        protected abstract string GenerateSPParameter(XmlMember pobjMember);

        /// <summary>
        /// Agrega la parámetro de identificación de acuerdo al tipo especificado
        /// </summary>
        /// <param name="pobjIDType">Tipo de identificador</param>
        /// <param name="pbytIDLength">Longitud del identificador</param>
        /// <returns>Regresa la cadena que contiene la instrucción del parámetro</returns>
        protected abstract string GenerateSPParameterID(IDTypes? pobjIDType, byte? pbytIDLength);

        /// <summary>
        /// Agrega la parámetro de identificación de acuerdo al tipo especificado
        /// </summary>
        /// <param name="pobjIDType">Tipo de identificador</param>
        /// <param name="pbytIDLength">Longitud del identificador</param>
        /// <param name="penuParameterDirection">Dirección del parámetro</param>
        /// <returns>Regresa la cadena que contiene la instrucción del parámetro</returns>
        protected abstract string GenerateSPParameterID(IDTypes? pobjIDType, byte? pbytIDLength, ParameterDirection penuParameterDirection);

        /// <summary>
        /// Agrega la parámetro de identificación de acuerdo al tipo especificado
        /// </summary>
        /// <param name="pstrBasicParameterName">Nombre del Parámetro que será generado</param>
        /// <param name="pobjIDType">Tipo de identificador</param>
        /// <param name="pbytIDLength">Longitud del identificador</param>
        /// <returns>Regresa la cadena que contiene la instrucción del parámetro</returns>
        protected abstract string GenerateSPParameterID(string pstrBasicParameterName, IDTypes? pobjIDType, byte? pbytIDLength);

        /// <summary>
        /// Agrega la parámetro de identificación de acuerdo al tipo especificado
        /// </summary>
        /// <param name="pstrBasicParameterName">Nombre del Parámetro que será generado</param>
        /// <param name="pobjIDType">Tipo de identificador</param>
        /// <param name="pbytIDLength">Longitud del identificador</param>
        /// <param name="penuParameterDirection">Dirección del parámetro</param>
        /// <returns>Regresa la cadena que contiene la instrucción del parámetro</returns>
        protected abstract string GenerateSPParameterID(string pstrBasicParameterName, IDTypes? pobjIDType, byte? pbytIDLength, ParameterDirection penuParameterDirection);

        /// <summary>
        /// Agrega la parámetro de identificación de acuerdo al tipo especificado
        /// </summary>
        /// <param name="pstrBasicParameterName">Nombre del Parámetro que será generado</param>
        /// <param name="penuParameterDirection">Dirección del parámetro</param>
        /// <returns>Regresa la cadena que contiene la instrucción del parámetro</returns>
        protected abstract string GenerateStartSPParameter(string pstrBasicParameterName, ParameterDirection penuParameterDirection);

        #endregion

        #endregion

        #endregion

		#endregion

	}

	#endregion

}
