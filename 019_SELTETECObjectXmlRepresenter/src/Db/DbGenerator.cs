/*
 * Builds a SQL script from a list of XmlObject definitions that drops or creates a database and
 * its tables, and writes it either to a returned string or to a file. Each public
 * GenerateDbScripts overload sets the shared _Writer, then CallGenerateDbScripts writes a header
 * and runs the delete pass, the create pass or both. Each pass assembles text in StringBuilders
 * and flushes it to _Writer. This base class decides which tables exist, their order and where the
 * separators go, while abstract Add* methods that a subclass implements supply the provider's SQL
 * syntax. SetObjects must be called before generating, and the order of the object list sets the
 * creation order.
 */
using System;
using System.IO;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using SELTETEC.General.Util.General;
using SELTETEC.Object.XmlRepresenter.Rules;

namespace SELTETEC.Object.XmlRepresenter.Db
{
	public abstract class DbGenerator
	{
		#region Enums

		/// <summary>
		/// With DeleteAllCreateAll the delete pass runs first, so every drop comes before every
		/// create in the script.
		/// </summary>
		public enum GeneratorTypes : byte
		{
			DeleteAll,

			CreateAll,

			DeleteAllCreateAll
		}

		public enum DbProvider : byte
		{
			MySql
		}

		#endregion

		#region Attributes

		private string _DataBaseName;
		/// <summary>
		/// Order matters: tables are created in list order, and common tables are dropped in
		/// reverse list order.
		/// </summary>
		private List<XmlObject> _Objects;
		public List<string> _SetNames;
		/// <summary>
		/// Output target shared by every writing method; only the GenerateDbScripts overloads
		/// assign it, so the private generation methods work only when reached through them.
		/// </summary>
		private TextWriter _Writer;
		private DbProvider _DbProvider;

		/// <summary>
		/// Protected so subclasses can read it; this base class only stores it.
		/// </summary>
		protected char NamesSeparator;
		/// <summary>
		/// AddComment writes it doubled as the comment prefix, so '-' gives "--" lines.
		/// </summary>
		protected char CommentsSeparator;

		#endregion

		#region Properties

		public string DataBaseName
		{
			get
			{
				return this._DataBaseName;
			}
		}

		#endregion

		#region Constructors

		/// <summary>
		/// Leaves _SetNames and _Objects null, so a subclass using this constructor must call
		/// SetObjects before generating and cannot use AddSetName or ClearSetNamesObjects until
		/// both lists exist.
		/// </summary>
		protected DbGenerator()
		{
		}

		public DbGenerator(DbProvider pobjDbProvider, string pstrDataBaseName, char pchrNamesSeparator, char pchrCommentsSeparator)
		{
			this._DbProvider = pobjDbProvider;
			this._DataBaseName = pstrDataBaseName;
			this.NamesSeparator = pchrNamesSeparator;
			this.CommentsSeparator = pchrCommentsSeparator;

			this._SetNames = new List<string>();
			this._Objects = new List<XmlObject>();
		}

		#endregion

		#region Public Methods

		/// <summary>
		/// The StringWriter writes into stbBuilder, so the returned text is everything the passes
		/// flushed; _Writer still refers to this writer after the method returns.
		/// </summary>
		public string GenerateDbScripts(bool pblnIncludeDB, bool pblnIncludeTables, bool pblnIncludeSPs, GeneratorTypes pobjGeneratorType)
		{
			StringBuilder stbBuilder = new StringBuilder();

			this._Writer = new StringWriter(stbBuilder);
			this.CallGenerateDbScripts(pblnIncludeDB, pblnIncludeTables, pblnIncludeSPs, pobjGeneratorType);

			return stbBuilder.ToString();
		}
		/// <summary>
		/// File.CreateText creates the file or overwrites an existing one, writing UTF-8 text.
		/// </summary>
		public void GenerateDbScripts(string pstrFilePath, bool pblnIncludeDB, bool pblnIncludeTables, bool pblnIncludeSPs, GeneratorTypes pobjGeneratorType)
		{
			try
			{
				// When generation fails, the catch wraps the error, and the file writer is closed
				// on both paths.
				this._Writer = File.CreateText(pstrFilePath);
				this.CallGenerateDbScripts(pblnIncludeDB, pblnIncludeTables, pblnIncludeSPs, pobjGeneratorType);
			}
			catch (Exception ex)
			{
				// Any failure, including one thrown inside a subclass Add* method, reaches the
				// caller as a GenericException with code "FILE_ERROR" and the original exception
				// as its inner exception.
				throw new SELTETEC.General.Util.General.GenericException("FILE_ERROR", string.Format("No pudo generarse el archivo en {0}", pstrFilePath), ex);
			}
			finally
			{
				if (this._Writer != null)
					this._Writer.Close();
			}
		}
		/// <summary>
		/// The switch has no default, so a value outside the enum produces only the header comment.
		/// </summary>
		private void CallGenerateDbScripts(bool pblnIncludeDB, bool pblnIncludeTables, bool pblnIncludeSPs, GeneratorTypes pobjGeneratorType)
		{
			// The "\n" is split by AddComment, so the date and the type end up on two separate
			// comment lines.
			this.AddComment(string.Format("Fecha de Generación: {0}\nTipo de Generación: {1}", DateTime.Now, pobjGeneratorType));

			switch (pobjGeneratorType)
			{
				case GeneratorTypes.DeleteAll:
					this.GenerateDeleteAll(pblnIncludeDB, pblnIncludeTables, pblnIncludeSPs);
					break;
				case GeneratorTypes.CreateAll:
					this.GenerateCreateAll(pblnIncludeDB, pblnIncludeTables, pblnIncludeSPs);
					break;
				case GeneratorTypes.DeleteAllCreateAll:
					this.GenerateDeleteAll(pblnIncludeDB, pblnIncludeTables, pblnIncludeSPs);
					this.GenerateCreateAll(pblnIncludeDB, pblnIncludeTables, pblnIncludeSPs);
					break;
			}
		}

		#endregion

		#region Public Methods

		public void AddSetName(string pstrSetName)
		{
			this._SetNames.Add(pstrSetName);
		}
		public void ClearSetNamesObjects()
		{
			this._SetNames.Clear();
			this._Objects.Clear();
		}
		/// <summary>
		/// Stores the caller's list reference, so ClearSetNamesObjects will later empty the
		/// caller's own list as well.
		/// </summary>
		public void SetObjects(List<XmlObject> pobjObjects)
		{
			this._Objects = pobjObjects;
		}

		#endregion

		#region Private Methods

		#region Comments

		/// <summary>
		/// Writes and flushes at once, so the header lands in _Writer before the section that
		/// follows.
		/// </summary>
		private void AddComment(string pstrComment)
		{
			StringBuilder stbBuilder = new StringBuilder();

			AddComment(ref stbBuilder, pstrComment);
			this._Writer.Write(stbBuilder.ToString());
			this._Writer.Flush();
		}
		/// <summary>
		/// Example with '-' and "A\nB": the output is "--", "-- A", "-- B", "--", each on its own
		/// line; the inner lines end in "\n" while the framing lines use AppendLine, which writes
		/// Environment.NewLine.
		/// </summary>
		protected void AddComment(ref StringBuilder pstbSql, string pstrComment)
		{
			/// Línea de Vacio de Antes
			pstbSql.Append(new string(this.CommentsSeparator, 2));
			pstbSql.AppendLine();

			/// Comentario en Línea
			foreach (string pstrCommentLine in pstrComment.Split('\n'))
				pstbSql.AppendFormat("{0}{0} {1}\n", this.CommentsSeparator, pstrCommentLine);

			/// Línea de Vacio de Despues
			pstbSql.AppendFormat("{0}", new string(this.CommentsSeparator, 2));
			pstbSql.AppendLine();	
		}

		#endregion

		#region GenerateDeleteAll

		/// <summary>
		/// Tables are dropped before the database, and stbSql is used only for the database
		/// statement.
		/// </summary>
		private void GenerateDeleteAll(bool pblnIncludeDB, bool pblnIncludeTables, bool pblnIncludeSPs)
		{
			StringBuilder stbSql = new StringBuilder();
			if (pblnIncludeTables)
			{
				this._Writer.WriteLine();
				this.AddDeleteTables(); 
			}
            if (pblnIncludeDB)
            {
                this._Writer.WriteLine();
                this.AddComment("Eliminación de la Base de Datos");
                this.AddDeleteDataBase(ref stbSql);
                this._Writer.Write(stbSql.ToString());
                this._Writer.Flush();
            }
		}

		/// <summary>
		/// Link tables are dropped first, then every object's table in reverse list order, so a
		/// table created later is dropped before the ones created earlier.
		/// </summary>
		private void AddDeleteTables()
		{
			XmlObject objHelper;
			StringBuilder stbSql = new StringBuilder();

			this.AddComment(ref stbSql, "Eliminacion de la tablas de colecciones");
			// For each collection object, the loop looks at every non-collection owner and each
			// owner member whose CustomType equals the collection's Name; each such pair yields
			// one link table drop.
			foreach (XmlObject pobjObject in this._Objects.FindAll(o => o.IsArray))
				foreach (XmlObject pobjOwner in this._Objects.FindAll(o => !o.IsArray))
					foreach (XmlMember pobjMember in pobjOwner.Members.FindAll(m => m.CustomType == pobjObject.Name))
					{
						// A member without FromSet is resolved in the collection's own set; if
						// nothing matches, objHelper is null and building the name below throws.
						if (string.IsNullOrEmpty(pobjMember.FromSet))
							objHelper = this.GetObjectBy(pobjObject.SetName, pobjMember.CustomType);
						else
							objHelper = this.GetObjectBy(pobjMember.FromSet, pobjMember.CustomType);

						// Example: ObjectAlias "Ped", Alias "Items", set "Ventas" and collection
						// alias "Lin" give "Ped.Items_Ventas.Lin", which is dropped in the owner's
						// set.
						this.AddDeleteTable(ref stbSql, pobjOwner.SetName, string.Format("{0}.{1}_{2}.{3}", pobjMember.ObjectAlias, pobjMember.Alias, objHelper.SetName, objHelper.Alias));
						stbSql.AppendLine();
					}
			stbSql.AppendLine();

			this.AddComment(ref stbSql, "Eliminacion de las tablas comunes");
			// Collection objects are also dropped here under their own Name.
			for (int intI = this._Objects.Count - 1; intI >= 0; intI--)
			{
				this.AddDeleteTable(ref stbSql, this._Objects[intI].SetName, this._Objects[intI].Name);
				stbSql.AppendLine();
			}

			this._Writer.Write(stbSql.ToString());
			this._Writer.Flush();
		}

		/// <summary>
		/// Returns the first object that matches both set and name, or null when none does.
		/// </summary>
		private XmlObject GetObjectBy(string pstrSetName, string pstrObjectName)
		{
			return this._Objects.Find(o => o.SetName == pstrSetName && o.Name == pstrObjectName);
		}

		#endregion

		#region GenerateCreateAll

		/// <summary>
		/// The database section comes before the tables, and each section is preceded by two blank
		/// lines.
		/// </summary>
		private void GenerateCreateAll(bool pblnIncludeDB, bool pblnIncludeTables, bool pblnIncludeSPs)
		{
            StringBuilder stbSql = new StringBuilder();

            if (pblnIncludeDB)
            {
                this._Writer.WriteLine();
                this._Writer.WriteLine();
                this.AddComment("Creación de la Base de Datos");
                this.AddCreateDataBase(ref stbSql);
                this._Writer.Write(stbSql.ToString());
                this._Writer.Flush();
            }
			if (pblnIncludeTables)
			{
				this._Writer.WriteLine();
				this._Writer.WriteLine();
				this.AddComment("Creación de las Tablas");
				this.AppendCreateTables();
            }
		}
		private void AppendCreateTables()
		{
			// dicExtraFKTables holds link-table text still waiting to be written, keyed by
			// collection; lstArraysNotUsed holds every collection already reached in the list.
			Dictionary<XmlObject, StringBuilder> dicExtraFKTables = new Dictionary<XmlObject, StringBuilder>();
			List<XmlObject> lstArraysNotUsed = new List<XmlObject>();

			// Tables go out in list order, but a collection's link table is built only while its
			// owner is processed. Every collection reached is kept in lstArraysNotUsed, and a link
			// table built by a later owner is written right after that owner.
			this._Objects.ForEach(pobjObject =>
				{
					StringBuilder stbSql = new StringBuilder();

					if (pobjObject.IsArray)
					{
						// The collection comes after an owner that already built its link table,
						// so that text is written at the collection's position.
						if (dicExtraFKTables.ContainsKey(pobjObject))
						{
							stbSql.Append(dicExtraFKTables[pobjObject].ToString());
							dicExtraFKTables.Remove(pobjObject);
						}
						// The collection is added even after its text was written, so link tables
						// built by later owners can be flushed at the foreach below.
						lstArraysNotUsed.Add(pobjObject);
					}
					else
					{
						StringBuilder stbExtraFKs = new StringBuilder();

						// Each custom member that resolves to a collection gets a link table; an
						// unresolved member makes objReferedObject null and throws.
						pobjObject.Members.FindAll(m => m.Type == ValueTypes.Custom).ForEach(pobjMember =>
							{
								XmlObject objReferedObject;
								if (string.IsNullOrEmpty(pobjMember.FromSet))
									objReferedObject = this.GetObjectBy(pobjObject.SetName, pobjMember.CustomType);
								else
									objReferedObject = this.GetObjectBy(pobjMember.FromSet, pobjMember.CustomType);

								if (objReferedObject.IsArray)
								{
									StringBuilder stbExtraCollectionTable = new StringBuilder();
									// Example: owner alias "Ped", member alias "Items", set
									// "Ventas", collection alias "Lin" give
									// "Ped.Items_Ventas.Lin".
									string strTableName = string.Format("{0}.{1}_{2}.{3}", pobjObject.Alias, pobjMember.Alias, objReferedObject.SetName, objReferedObject.Alias);

									this.AddComment(ref stbExtraCollectionTable, string.Format("Creación de la Tabla: {0}", strTableName));
									this.AddStartTable(ref stbExtraCollectionTable, pobjObject.SetName, strTableName);

									stbExtraCollectionTable.Append("\n\t");

									/// Id Tabla
									if (objReferedObject.IDType.HasValue)
									{
										// A collection with an ID gets its own key column, and the
										// owner table gets a foreign key constraint to it through
										// stbExtraFKs; without an ID the link table starts with
										// the foreign columns.
										this.AddPrimaryKeyColumn(ref stbExtraCollectionTable, objReferedObject.IDType.Value, objReferedObject.IDLength);

										/// Constraint de Relación con Objeto Anterior
										stbExtraFKs.Append(",\n\t");
										this.AddForeignConstraint(ref stbExtraFKs, pobjObject, pobjMember, objReferedObject);
										stbExtraCollectionTable.Append(",\n\t");
									}
	
									// The element type is looked up by the collection's Type in
									// the collection's set; it must exist and have an IDType, or
									// the .Value calls below throw.
									XmlObject objElementType = this.GetObjectBy(objReferedObject.SetName, objReferedObject.Type);

									/// ID Objeto Anterior
									this.AddForeignColumn(
											ref stbExtraCollectionTable,
											string.Concat("ID", pobjMember.ObjectName),
											(ValueTypes)pobjObject.IDType.Value,
											pobjObject.IDLength
										);
									stbExtraCollectionTable.Append(",\n\t");

									/// ID Tipo Objeto Anterior
									this.AddForeignColumn(
											ref stbExtraCollectionTable,
											string.Concat("ID", objElementType.Name),
											(ValueTypes)objElementType.IDType.Value,
											objElementType.IDLength
										);
									stbExtraCollectionTable.Append(",\n\t");

									/// Constraints
									this.AddForeignConstraint(ref stbExtraCollectionTable, pobjObject, objElementType.Alias);
									stbExtraCollectionTable.Append(",\n\t");
									this.AddForeignConstraint(ref stbExtraCollectionTable, pobjObject, pobjMember, objElementType);

									this.AddEndTable(ref stbExtraCollectionTable);

									// A second member of the same collection adds its table to the
									// one waiting under that collection.
									if (dicExtraFKTables.ContainsKey(objReferedObject))
										dicExtraFKTables[objReferedObject].Append(stbExtraCollectionTable.ToString());
									else
										dicExtraFKTables.Add(objReferedObject, stbExtraCollectionTable);
								}
							});

						this.AddComment(ref stbSql, string.Format("Creación de la Tabla: {0}", pobjObject.Name));
						this.AddStartTable(ref stbSql, pobjObject.SetName, pobjObject.Name);

						/// Id Tabla
						if (pobjObject.IDType.HasValue)
						{
							stbSql.Append("\n\t");
							this.AddPrimaryKeyColumn(ref stbSql, pobjObject.IDType.Value, pobjObject.IDLength);
						}

						/// Tipos o Columnas
						int intFirstColumn = stbSql.Length;
						this.BasicAddColumn(ref stbSql, pobjObject, pobjObject.Members[0]);
						for (int intI = 1; intI < pobjObject.Members.Count; intI++)
						{
							this.BasicAddColumn(ref stbSql, pobjObject, pobjObject.Members[intI]);	
						}
						// Sin columna ID, la coma de la primera columna quedaria tras el "("
						if (!pobjObject.IDType.HasValue)
							stbSql.Remove(intFirstColumn, 1);

						/// Primary Key
						if (pobjObject.IDType.HasValue)
						{
							stbSql.Append(",\n\t");
							this.AddPrimaryKeyConstraint(ref stbSql);
						}
						// Each collected foreign key already starts with ",\n\t", so they follow
						// the primary key constraint directly.
						stbSql.Append(stbExtraFKs.ToString());

						/// Reglas (el proveedor escribe la coma de la restriccion que agregue)
						pobjObject.UniqueRules.ForEach(pobjUniqueRule =>
							{
								this.AddUniqueConstraint(ref stbSql, pobjUniqueRule);
							});
						pobjObject.OnlyOneRules.ForEach(pobjOnlyOneRule =>
							{
								this.AddOnlyOneConstraint(ref stbSql, pobjOnlyOneRule);
							});

						this.AddEndTable(ref stbSql);
					}
					
					/// Si hay objetos pendientes, se agregan junto al actual
					foreach (XmlObject objArrayNotUsed in lstArraysNotUsed.FindAll(o => dicExtraFKTables.ContainsKey(o)))
					{
						stbSql.Append(dicExtraFKTables[objArrayNotUsed].ToString());
						dicExtraFKTables.Remove(objArrayNotUsed);
					}

					// Each object's text is written as one block; a collection with nothing
					// pending writes an empty block.
					this._Writer.Write(stbSql);
					this._Writer.Flush();
				});
		}
		/// <summary>
		/// Passes null precision and scale to the full overload.
		/// </summary>
		protected void AddForeignColumn(ref StringBuilder pstbSql, string pstrColumnName, ValueTypes pobjValueType, ushort? pshrApplicableLength)
		{
			this.AddForeignColumn(ref pstbSql, pstrColumnName, pobjValueType, pshrApplicableLength, null, null);
		}
		/// <summary>
		/// Every branch writes its own leading ",\n\t"; a custom member whose target has no IDType
		/// adds no column, and one whose target has an ID gets "ID" plus its Name, e.g.
		/// "IDCliente", plus an inline foreign key.
		/// </summary>
		private void BasicAddColumn(ref StringBuilder pstbSql, XmlObject pobjObject, XmlMember pobjMember)
		{
			if (pobjMember.Type == ValueTypes.Custom)
			{
				XmlObject objReferedObject;
				if (string.IsNullOrEmpty(pobjMember.FromSet))
					objReferedObject = this.GetObjectBy(pobjObject.SetName, pobjMember.CustomType);
				else
					objReferedObject = this.GetObjectBy(pobjMember.FromSet, pobjMember.CustomType);

				if (objReferedObject.IDType.HasValue)
				{
					pstbSql.Append(",\n\t");
					this.AddForeignColumn(ref pstbSql, "ID" + pobjMember.Name, (ValueTypes)objReferedObject.IDType.Value, objReferedObject.IDLength);

					pstbSql.Append(",\n\t");
					this.AddForeignConstraint(ref pstbSql, pobjObject, pobjMember, objReferedObject);

				}
			}
			else
			{
				pstbSql.Append(",\n\t");
				this.AddColumn(ref pstbSql, pobjMember);
			}
        }

		#endregion

		#endregion

		#region Abstract Methods

		protected abstract void AddColumn(ref StringBuilder pstbSql, XmlMember pobjMember);

		protected abstract void AddDeleteDataBase(ref StringBuilder pstbSql);

		protected abstract void AddCreateDataBase(ref StringBuilder pstbSql); 

		/// <summary>
		/// Gets the set name and the table name; it is called both for link tables and for common
		/// tables.
		/// </summary>
		protected abstract void AddDeleteTable(ref StringBuilder pstbSql, string pstrSetName, string pstrObjectName);

		/// <summary>
		/// Column text follows with "\n\t" separators written by the base class.
		/// </summary>
		protected abstract void AddStartTable(ref StringBuilder pstbSql, string pstrSetName, string pstrObjectName);

		protected abstract void AddEndTable(ref StringBuilder pstbSql);

		protected abstract void AddPrimaryKeyColumn(ref StringBuilder pstbSql, IDTypes pobjIDType, byte? pbytIDLength);

		protected abstract void AddPrimaryKeyConstraint(ref StringBuilder pstbSql);

		/// <summary>
		/// Per the rules comment in AppendCreateTables, the implementation must write its own
		/// leading comma.
		/// </summary>
		protected abstract void AddUniqueConstraint(ref StringBuilder pstbSql, UniqueRule pobjUniqueRule);

		protected abstract void AddOnlyOneConstraint(ref StringBuilder pstbSql, OnlyOneRule pobjOnlyOneRule);

		/// <summary>
		/// The base class writes ",\n\t" before every call to this method.
		/// </summary>
		protected abstract void AddForeignConstraint(ref StringBuilder pstbSql, XmlObject pobjRefObject, XmlMember pobjRefMember, XmlObject pobjExtRefObject);

		protected abstract void AddForeignConstraint(ref StringBuilder pstbSql, XmlObject pobjRefObject, string pstrExtRefObjectAlias);

		protected abstract void AddForeignColumn(ref StringBuilder pstbSql, string pstrColumnName, ValueTypes pobjValueType, ushort? pshrApplicableLength, byte? pbytNumericPrecision, byte? pbytNumericScale);
		protected abstract void AddTraslateDbType(ref StringBuilder pstbSql, ValueTypes pobjValueType, ushort? pshrApplicableMaxLength, byte? pbytNumericPrecision, byte? pbytNumericScale);

		#endregion
	}
}
