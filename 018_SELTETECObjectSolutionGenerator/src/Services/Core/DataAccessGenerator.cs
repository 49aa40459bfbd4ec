/*
 * Writes the C# source of a static data-access class for one XmlObject into a TextWriter; the
 * generated methods call stored procedures through DbReader and DbWriter. GenerateClass writes the
 * usings, the namespace and the class header. For each custom member that refers to an array
 * object, it then emits two select methods and three edit methods. After those come Select,
 * SelectByID, an optional SelectList, DeleteByID and InsertUpdate. Each emitter builds a method
 * body from small string helpers for the method header, command setup, reader loop and column
 * reads. The helpers share no state, but they depend on the generated locals dbcCommand, dbrReader
 * and intOrdinal being declared before they are used.
 */
using System;
using System.IO;

using SELTETEC.Object.XmlRepresenter;

namespace SELTETEC.Object.SolutionGenerator.Services.Core {
	public static class DataAccessGenerator {
		#region Functions
		
		#region Internal
		
		/// <summary>
		/// Writes the whole generated file and closes ptxtWriter at the end, so the caller cannot
		/// write to it after this returns. The class name is pstrBaseClassName followed by the
		/// object Name: a base name "Ado" with an object "User" gives "AdoUser". Read-only methods
		/// go in the first region and edit methods in the second.
		/// </summary>
		internal static void GenerateClass (TextWriter ptxtWriter, string pstrBaseNamespace, string pstrBaseClassName, XmlObject pobjObject) {
			ptxtWriter.WriteLine ("#region Libraries");
			ptxtWriter.WriteLine ();
			ptxtWriter.WriteLine ("using System;");
			ptxtWriter.WriteLine ("using System.Collections.Generic;");
			ptxtWriter.WriteLine ("using System.Data;");
			ptxtWriter.WriteLine ("using System.Data.Common;");
			ptxtWriter.WriteLine ();
			ptxtWriter.WriteLine ("using SELTETEC.General.Core.DataAccess.Db;");
			ptxtWriter.WriteLine ("using SELTETEC.General.Util.General;");
			ptxtWriter.WriteLine ();
			// The entities namespace is "<base namespace>.<SetName>.Entities". The DataAccesses
			// namespace written below uses the same set name, so both stay under one set.
			ptxtWriter.WriteLine ("using {0}.{1}.Entities;", pstrBaseNamespace, pobjObject.SetName);
			SolGenerator.AddEntitiesUsings (ref ptxtWriter, pstrBaseNamespace, pobjObject.Members);
			SolGenerator.AddControllersUsings (ref ptxtWriter, pstrBaseNamespace, pobjObject.Members);
			ptxtWriter.WriteLine ();
			ptxtWriter.WriteLine ("#endregion");
			ptxtWriter.WriteLine ();
			ptxtWriter.WriteLine ();
			
			// Opening braces and indentation are embedded as literal "\n" and tab characters
			// rather than written with WriteLine. Every emitter below keeps to this hand-made
			// layout.
			ptxtWriter.Write ("namespace {0}.{1}.DataAccesses", pstrBaseNamespace, pobjObject.SetName);
			
			ptxtWriter.Write ("\n{\n\t");
			
			ptxtWriter.Write ("public static class {0}{1}", pstrBaseClassName, pobjObject.Name);
			
			ptxtWriter.Write ("\n\t{\n\t\t");
			
			ptxtWriter.WriteLine ("#region Read Only Functions");
			
			XmlObject objReferencedObject, objRefArrayElement;
			// The element type of an array relationship is found in ObjectSetManager, keyed by the
			// referenced object's SetName and then its Type. The array object therefore names the
			// element object it holds.
			foreach (XmlMember objMember in pobjObject.CustomMembers) {
				// GetObjectBy is called for every custom member and its result is used without a
				// null check, so each custom member must resolve to an object.
				objReferencedObject = SolGenerator.GetObjectBy (objMember);
				if (objReferencedObject.IsArray) {
					objRefArrayElement = SolGenerator.ObjectSetManager [objReferencedObject.SetName] [objReferencedObject.Type];
					GenerateSelectRefArrayByMe (
						ref ptxtWriter,
						pobjObject,
						objMember,
						objRefArrayElement
					);
					GenerateSelectArraySelfByRef (
						ref ptxtWriter,
						pobjObject,
						objMember,
						objRefArrayElement
					);
				}
			}
			GenerateSelect (
				ref ptxtWriter,
				pobjObject
			);
			GenerateSelectByID (
				ref ptxtWriter,
				pobjObject
			);
			// SelectList is emitted only when the object has both a name member and an
			// abbreviation member; otherwise the generated class has no SelectList method.
			if (pobjObject.HasNameMember && pobjObject.HasAbreviatureMember) {
				GenerateSelectList (
					ref ptxtWriter,
					pobjObject
				);
			}
			
			ptxtWriter.Write ("\n\t\t");
			
			ptxtWriter.WriteLine ("#endregion");
			
			ptxtWriter.WriteLine ();
			
			ptxtWriter.Write ("\n\t\t");
			
			ptxtWriter.WriteLine ("#region Edit Functions");
			// The same lookup as in the read-only loop is repeated here so that the array edit
			// methods are written inside the Edit Functions region.
			foreach (XmlMember objMember in pobjObject.CustomMembers) {
				objReferencedObject = SolGenerator.GetObjectBy (objMember);
				if (objReferencedObject.IsArray) {
					objRefArrayElement = SolGenerator.ObjectSetManager [objReferencedObject.SetName] [objReferencedObject.Type];
					GenerateDeleteArrayByRef (
						ref ptxtWriter,
						pobjObject,
						objMember,
						objRefArrayElement
					);
					GenerateDeleteArrayBySelf (
						ref ptxtWriter,
						pobjObject,
						objMember,
						objRefArrayElement
					);
					GenerateInsertArray (
						ref ptxtWriter,
						pobjObject,
						objMember,
						objRefArrayElement
					);
				}
			}
			GenerateDelete (
				ref ptxtWriter,
				pobjObject
			);
			GenerateInsertUpdate (
				ref ptxtWriter,
				pobjObject
			);
			
			ptxtWriter.Write ("\n\t\t");
			
			ptxtWriter.WriteLine ("#endregion");
			
			ptxtWriter.WriteLine ();
			
			ptxtWriter.Write ("\n\t}\n");
			
			ptxtWriter.Write ("\n}\n");
			
			// Closing here ends the caller's use of the writer. The closing braces must be written
			// before this point.
			ptxtWriter.Close ();
		}
		
		/// <summary>
		/// Emits "SelectSelfArrayOf_&lt;Object&gt;_By_&lt;Member&gt;", which takes an element
		/// instance pobjRI. The generated method binds the element's ID and returns the owning
		/// objects that the procedure's rows describe, each read as a full new instance.
		/// </summary>
		private static void GenerateSelectArraySelfByRef (ref TextWriter ptxtWriter, XmlObject pobjObject, XmlMember pobjMember, XmlObject pobjExtRefObject) {
			ptxtWriter.Write (
				GenerateDeclareMethod (
					string.Format (
						"List<{0}>",
						pobjObject.Name
					),
					"SelectSelfArrayOf_" + pobjObject.Name + "_By_" + pobjMember.Name,
					pobjObject,
					pobjExtRefObject.Name + " pobjRI"
				)
			);
			
			ptxtWriter.WriteLine ("List<{0}> objLIs;", pobjObject.Name);
			
			ptxtWriter.Write ("\n\t\t\t");
			
			ptxtWriter.WriteLine ("{0} objLI;", pobjObject.Name);
			
			ptxtWriter.Write ("\n\t\t\t");
			
			ptxtWriter.Write (
				GenerateDeclareDbReader ()
			);
			
			ptxtWriter.Write ("\n\t\t\t");
			
			// The procedure name is built from Alias values while the C# method name uses Name
			// values. Renaming an alias therefore changes the procedure called but not the
			// generated method's name.
			ptxtWriter.Write (
				GenerateDeclareInitDbCommand (
					pobjObject,
					"SelectSelfArrayOf_" + pobjObject.Alias + "_By_" + pobjMember.Alias
				)
			);
			
			ptxtWriter.Write ("\n\t\t\t");
			
			// The parameter name is the separator, then "pID", then the element object's name.
			// With a separator S and an element named Role, the name is S followed by "pIDRole".
			ptxtWriter.WriteLine (
				"DbReader.AddParameter (ref dbcCommand, \"{0}pID{1}\", pobjRI.ID);",
				SolGenerator.DbParamsSeparator,
				pobjExtRefObject.Name
			);
			
			ptxtWriter.Write ("\n\t\t\t");
			
			ptxtWriter.WriteLine (
				"objLIs = new List<{0}> ();",
				pobjObject.Name
			);
			
			// This opens an "if (HasRows)" block and a "while (Read ())" block, so everything
			// written until the "}" below runs once per row. GenerateCloseDbReader later closes
			// the if block.
			ptxtWriter.Write (
				GenerateInitializeAndWhileOpenDbReader ()
			);
			
			ptxtWriter.WriteLine (
				GenerateReadObject (
					"\n\t\t\t\t",
					pobjObject,
					"objLI"
				)
			);
			
			ptxtWriter.Write ("\n\t\t\t\t\t");
			
			ptxtWriter.Write ("objLIs.Add (objLI);");
			
			ptxtWriter.Write ("\n\t\t\t\t}\n");
			
			ptxtWriter.Write (
				GenerateCloseDbReader (
					"\n\t\t\t"
				)
			);
			
			ptxtWriter.Write ("\n\t\t\t");
			
			ptxtWriter.Write ("return objLIs;");
			
			ptxtWriter.WriteLine ("\n\t\t}\n");
		}
		
		/// <summary>
		/// Emits "SelectRefArrayOf_&lt;Member&gt;_By_&lt;Object&gt;", the reverse of the method
		/// above. It takes the owner pobjI, binds its ID as "pID&lt;ObjectName&gt;" and returns the
		/// element objects. GenerateReadMembers writes calls to this exact name pattern, so the two
		/// must change together.
		/// </summary>
		private static void GenerateSelectRefArrayByMe (ref TextWriter ptxtWriter, XmlObject pobjObject, XmlMember pobjMember, XmlObject pobjExtRefObject) {
			ptxtWriter.Write (
				GenerateDeclareMethod (
					string.Format (
						"List<{0}>",
						pobjExtRefObject.Name
					),
					"SelectRefArrayOf_" + pobjMember.Name + "_By_" + pobjObject.Name,
					pobjObject,
					pobjObject.Name + " pobjI"
				)
			);
			
			ptxtWriter.WriteLine ("List<{0}> objLIs;", pobjExtRefObject.Name);
			
			ptxtWriter.Write ("\n\t\t\t");
			
			ptxtWriter.WriteLine ("{0} objLI;", pobjExtRefObject.Name);
			
			ptxtWriter.Write ("\n\t\t\t");
			
			ptxtWriter.Write (
				GenerateDeclareDbReader ()
			);
			
			ptxtWriter.Write ("\n\t\t\t");
			
			ptxtWriter.Write (
				GenerateDeclareInitDbCommand (
					pobjObject,
					"SelectRefArrayOf_" + pobjMember.Alias + "_By_" + pobjObject.Alias
				)
			);
			
			ptxtWriter.Write ("\n\t\t\t");
			
			ptxtWriter.WriteLine (
				"DbReader.AddParameter (ref dbcCommand, \"{0}pID{1}\", pobjI.ID);",
				SolGenerator.DbParamsSeparator,
				pobjObject.Name
			);
			
			ptxtWriter.Write ("\n\t\t\t");
			
			ptxtWriter.WriteLine (
				"objLIs = new List<{0}> ();",
				pobjExtRefObject.Name
			);
			
			ptxtWriter.Write (
				GenerateInitializeAndWhileOpenDbReader ()
			);
			
			// Each row becomes an element object, using the element's own alias for its ID column
			// and the element's own members.
			ptxtWriter.Write (
				GenerateReadObject (
					"\n\t\t\t\t",
					pobjExtRefObject,
					"objLI"
				)
			);
			
			ptxtWriter.Write ("\n\t\t\t\t\t");
			
			ptxtWriter.Write ("objLIs.Add (objLI);");
			
			ptxtWriter.Write ("\n\t\t\t\t}\n");
			
			ptxtWriter.Write (
				GenerateCloseDbReader (
					"\n\t\t\t"
				)
			);
			
			ptxtWriter.Write ("\n\t\t\t");
			
			ptxtWriter.Write ("return objLIs;");
			
			ptxtWriter.WriteLine ("\n\t\t}\n");
		}
		
		/// <summary>
		/// Emits a paged, filtered Select. It takes a filter instance, a PaggingInfo by ref and
		/// custom field names. It binds the page offset, the row count, the joined field list and
		/// one filter parameter per member, then reads the rows. It then reuses dbcCommand for the
		/// Count procedure and stores that total in pobjPagInfo.TotalRowCount.
		/// </summary>
		private static void GenerateSelect (ref TextWriter ptxtWriter, XmlObject pobjObject) {
			ptxtWriter.Write (
				GenerateDeclareMethod (
					string.Format (
						"List<{0}>",
						pobjObject.Name
					),
					"Select",
					pobjObject,
					pobjObject.Name + " pobjI",
					"ref PaggingInfo pobjPagInfo",
					"params string [] pstrCustomFields"
				)
			);
			
			// intI is used only by the generated loop that joins the custom field names.
			ptxtWriter.WriteLine ("int intI;");
			
			ptxtWriter.Write ("\n\t\t\t");
			
			// strCustomFields starts empty, so when no custom fields are passed the empty string
			// is what gets bound.
			ptxtWriter.WriteLine ("string strCustomFields = \"\";");
			
			ptxtWriter.Write ("\n\t\t\t");
			
			ptxtWriter.WriteLine ("List<{0}> objLIs;", pobjObject.Name);
			
			ptxtWriter.Write ("\n\t\t\t");
			
			ptxtWriter.WriteLine ("{0} objLI;", pobjObject.Name);
			
			ptxtWriter.Write ("\n\t\t\t");
			
			ptxtWriter.Write (
				GenerateDeclareDbReader ()
			);
			
			ptxtWriter.Write ("\n\t\t\t");
			
			ptxtWriter.Write (
				GenerateDeclareInitDbCommand (
					pobjObject,
					"Select"
				)
			);
			
			ptxtWriter.Write ("\n\t\t\t");
			
			// The custom fields are joined with commas, so {"A","B"} gives "A,B", and the joined
			// string is what the parameter binds.
			ptxtWriter.Write ("if (pstrCustomFields != null && pstrCustomFields.Length > 0)");
			ptxtWriter.Write ("\n\t\t\t{\n\t\t\t\t");
			// The join is seeded with element 0 and the loop starts at 1, which places commas only
			// between names. A single field gives just that name.
			ptxtWriter.WriteLine ("strCustomFields = pstrCustomFields [0];");
			
			ptxtWriter.Write ("\n\t\t\t\t");
			ptxtWriter.Write ("for (intI = 1; intI < pstrCustomFields.Length; intI ++)");
			ptxtWriter.Write ("\n\t\t\t\t{\n\t\t\t\t\t");
			ptxtWriter.Write ("strCustomFields += \",\" + pstrCustomFields [intI];");
			ptxtWriter.Write ("\n\t\t\t\t}\n");
			ptxtWriter.Write ("\n\t\t\t}\n");
			
			ptxtWriter.Write ("\n\t\t\t");
			
			ptxtWriter.WriteLine (
				"objLIs = new List<{0}> ();",
				pobjObject.Name
			);
			
			ptxtWriter.Write ("\n\t\t\t");
			
			ptxtWriter.Write (
				"DbReader.AddParameter (ref dbcCommand, \"{0}pPageOffSet\", pobjPagInfo.PageOffSet);",
				SolGenerator.DbParamsSeparator
			);
			ptxtWriter.Write ("\n\t\t\t");
			ptxtWriter.Write (
				"DbReader.AddParameter (ref dbcCommand, \"{0}pPageRowCount\", pobjPagInfo.PageRowCount);",
				SolGenerator.DbParamsSeparator
			);
			
			ptxtWriter.Write ("\n\t\t\t");
			
			ptxtWriter.WriteLine (
				"DbReader.AddParameter (ref dbcCommand, \"{0}pCustomFields\", strCustomFields);",
				SolGenerator.DbParamsSeparator
			);
			
			// GenerateAddParameters emits one if/else per member, so every filter parameter is
			// bound, either with its value or as a null parameter.
			ptxtWriter.WriteLine (
				GenerateAddParameters (
					pobjObject,
					"pobjI"
				)
			);
			
			ptxtWriter.Write (
				GenerateInitializeAndWhileOpenDbReader ()
			);
			
			ptxtWriter.Write (
				GenerateReadObject (
					"\n\t\t\t\t",
					pobjObject,
					"objLI"
				)
			);
			
			ptxtWriter.Write ("\n\t\t\t\t\t");
			
			ptxtWriter.Write ("objLIs.Add (objLI);");
			
			ptxtWriter.WriteLine ("\n\t\t\t\t}\n");
			
			ptxtWriter.Write (
				GenerateCloseDbReader (
					"\n\t\t\t"
				)
			);
			
			ptxtWriter.WriteLine ();
			
			// GenerateInitDbCommand is used here instead of the declaring variant because
			// dbcCommand is already declared in this generated method. A second declaration would
			// not compile.
			ptxtWriter.Write (
				GenerateInitDbCommand (
					pobjObject,
					"Count"
				)
			);
			
			// The count takes the same filter parameters as the Select, so the total is that of
			// the matching rows.
			ptxtWriter.Write (
				GenerateAddParameters (
					pobjObject,
					"pobjI"
				)
			);
			
			ptxtWriter.Write ("\n\t\t\t");
			
			ptxtWriter.WriteLine (
				"pobjPagInfo.TotalRowCount = DbReader.GetUInt32 (\"{0}\", dbcCommand, \"Count of {1}(s)\", true);",
				SolGenerator.ConnectionStringName,
				pobjObject.Name
			);
			
			ptxtWriter.WriteLine ();
			
			ptxtWriter.Write ("\n\t\t\t");
			
			ptxtWriter.Write ("return objLIs;");
			
			ptxtWriter.WriteLine ("\n\t\t}\n");
		}
		
		/// <summary>
		/// Emits "SelectByID (ref &lt;Object&gt; pobjI)". It binds pobjI.ID as the InputOutput
		/// parameter "pintID" and fills pobjI itself from the first row. When there are no rows,
		/// pobjI is left as it was.
		/// </summary>
		private static void GenerateSelectByID (ref TextWriter ptxtWriter, XmlObject pobjObject) {
			ptxtWriter.Write (
				GenerateDeclareMethodWPO (
					"void",
					"SelectByID",
					pobjObject
				)
			);
			
			ptxtWriter.Write (
				GenerateDeclareDbReader ()
			);
			
			ptxtWriter.Write ("\n\t\t\t");
			
			ptxtWriter.Write (
				GenerateDeclareInitDbCommand (
					pobjObject,
					"SelectByID"
				)
			);
			
			ptxtWriter.Write ("\n\t\t\t");
			ptxtWriter.WriteLine ("#region Parameters");
			
			ptxtWriter.Write ("\n\t\t\t");
			ptxtWriter.WriteLine (
				"DbReader.AddParameter (ref dbcCommand, \"{0}pintID\", pobjI.ID, ParameterDirection.InputOutput);",
				SolGenerator.DbParamsSeparator
			);
			
			ptxtWriter.Write ("\n\t\t\t");
			ptxtWriter.WriteLine ("#endregion");
			
			// This opens "if (HasRows && Read ())" for a single row. Its brace is closed by hand
			// below rather than by GenerateCloseDbReader.
			ptxtWriter.Write (
				GenerateInitializeAndOpenDbReader ()
			);
			
			// The ID and member reads target pobjI directly, so no new instance is created.
			ptxtWriter.Write (
				GenerateReadID (
					"\n\t\t\t",
					pobjObject,
					"pobjI"
				)
			);
		
			ptxtWriter.Write (
				GenerateReadMembers (
					"\n\t\t\t",
					"pobjI",
					pobjObject.Members.ToArray ()
				)
			);
		
			// Closes the "if" block that GenerateInitializeAndOpenDbReader opened, then the reader.
			ptxtWriter.Write ("\n\t\t\t}\n");
			ptxtWriter.Write ("\n\t\t\tdbrReader.Close ();");
			
			ptxtWriter.WriteLine ("\n\t\t}\n");
		}
		
		/// <summary>
		/// Emits "SelectList", which takes no parameters and returns one object per row the
		/// procedure yields. It uses the same reader loop and close as the other list selects.
		/// </summary>
		private static void GenerateSelectList (ref TextWriter ptxtWriter, XmlObject pobjObject) {
			ptxtWriter.Write (
				GenerateDeclareMethod (
					string.Format (
						"List<{0}>",
						pobjObject.Name
					),
					"SelectList",
					pobjObject
				)
			);
			
			ptxtWriter.Write ("\n\t\t\t");
			
			ptxtWriter.WriteLine (
				"List<{0}> objLIs;",
				pobjObject.Name
			);
			
			ptxtWriter.Write ("\n\t\t\t");
			
			ptxtWriter.WriteLine (
				"{0} objLI;",
				pobjObject.Name
			);
			
			ptxtWriter.Write (
				GenerateDeclareDbReader ()
			);
			
			ptxtWriter.Write (
				GenerateDeclareInitDbCommand (
					pobjObject,
					"SelectList"
				)
			);
			
			ptxtWriter.Write ("\n\t\t\t");
			
			ptxtWriter.WriteLine (
				"objLIs = new List<{0}> ();",
				pobjObject.Name
			);
			
			ptxtWriter.Write (
				GenerateInitializeAndWhileOpenDbReader ()
			);
			
			ptxtWriter.Write (
				GenerateReadObject (
					"\n\t\t\t\t",
					pobjObject,
					"objLI"
				)
			);
			
			ptxtWriter.Write ("\n\t\t\t\t\t");
			
			ptxtWriter.Write ("objLIs.Add (objLI);");
			
			ptxtWriter.WriteLine ("\n\t\t\t\t}\n");
			
			ptxtWriter.WriteLine (
				GenerateCloseDbReader (
					"\n\t\t\t"
				)
			);
			
			ptxtWriter.WriteLine ();
			
			ptxtWriter.Write ("\n\t\t\t");
			
			ptxtWriter.Write ("return objLIs;");
			
			ptxtWriter.WriteLine ("\n\t\t}\n");
		}
		
		/// <summary>
		/// Emits "DeleteByID", which binds only the instance's ID as "pID" and runs the procedure
		/// through DbWriter. It declares no reader.
		/// </summary>
		private static void GenerateDelete (ref TextWriter ptxtWriter, XmlObject pobjObject) {
			ptxtWriter.Write (
				GenerateDeclareMethod (
					"void",
					"DeleteByID",
					pobjObject,
					pobjObject.Name + " pobjI"
				)
			);
			
			ptxtWriter.Write (
				GenerateDeclareInitDbCommand (
					pobjObject,
					"DeleteByID"
				)
			);
			
			ptxtWriter.Write ("\n\t\t\t");
			ptxtWriter.WriteLine ("#region Parameters");
			
			ptxtWriter.Write ("\n\t\t\t");
			ptxtWriter.WriteLine (
				"DbReader.AddParameter (ref dbcCommand, \"{0}pID\", pobjI.ID);",
				SolGenerator.DbParamsSeparator
			);
			
			ptxtWriter.Write ("\n\t\t\t");
			ptxtWriter.WriteLine ("#endregion");
			
			// The delete reads no result; it only executes the command.
			ptxtWriter.Write (
				GenerateExecuteDbCommand ()
			);
			
			ptxtWriter.WriteLine ("\n\t\t}\n");
		}
		
		/// <summary>
		/// Emits "InsertUpdate (ref &lt;Object&gt; pobjI)". It binds every member, then the ID as
		/// InputOutput, and executes. It then copies the "pID" output back into pobjI.ID, so the
		/// caller's instance carries the ID the procedure returns. A failed conversion either has
		/// its message changed and is rethrown, or is wrapped in a new DbGenericException.
		/// </summary>
		private static void GenerateInsertUpdate (ref TextWriter ptxtWriter, XmlObject pobjObject) {
			ptxtWriter.Write (
				GenerateDeclareMethodWPO (
					"void",
					"InsertUpdate",
					pobjObject
				)
			);
			
			ptxtWriter.Write (
				GenerateDeclareInitDbCommand (
					pobjObject,
					"InsertUpdate"
				)
			);
			
			ptxtWriter.Write (
				GenerateAddParameters(
					pobjObject,
					"pobjI"
				)
			);
			
			ptxtWriter.Write ("\n\t\t\t");
			
			// The ID is bound InputOutput so that the procedure can write a value back. The try
			// block below reads that value after Execute.
			ptxtWriter.WriteLine (
				"DbReader.AddParameter (ref dbcCommand, \"{0}pID\", pobjI.ID, ParameterDirection.InputOutput);",
				SolGenerator.DbParamsSeparator
			);
			
			ptxtWriter.WriteLine (
				GenerateExecuteDbCommand ()
			);
			
			ptxtWriter.Write ("\n\t\t\t");
			ptxtWriter.Write ("try");
			ptxtWriter.Write ("\n\t\t\t{\n\t\t\t\t");
			
			// Convert.To<IDType> takes the .NET name of the IDType as a Convert method suffix.
			ptxtWriter.Write (
				"pobjI.ID = Convert.To{0} (dbcCommand.Parameters [\"{1}pID\"].Value);",
				SolGenerator.GetDotNETType (pobjObject.IDType),
				SolGenerator.DbParamsSeparator
			);
			
			ptxtWriter.Write ("\n\t\t\t}\n");
			
			ptxtWriter.Write ("\n\t\t\t");
			// DbGenericException is caught before Exception. With the reverse order the C#
			// compiler rejects the second catch as unreachable.
			ptxtWriter.Write ("catch (DbGenericException dbeEx)");
			ptxtWriter.Write ("\n\t\t\t{\n\t\t\t\t");
			
			ptxtWriter.Write ("dbeEx.ChangeMessage (\"No se genero correctamente el/la '{0}', reintente mas tarde\");", pobjObject.Name);
			
			ptxtWriter.Write ("\n\t\t\t\t");
			ptxtWriter.Write ("throw dbeEx;");
			
			ptxtWriter.Write ("\n\t\t\t}\n");
			
			ptxtWriter.Write ("\n\t\t\t");
			ptxtWriter.Write ("catch (Exception excEx)");
			ptxtWriter.Write ("\n\t\t\t{\n\t\t\t\t");
			
			ptxtWriter.Write ("throw new DbGenericException (GenericException.SYSTEM_ERROR, dbcCommand, \"No pudo ser registrada la informacion de '{0}'\", excEx);", pobjObject.Name);
			
			ptxtWriter.Write ("\n\t\t\t}\n");
			
			ptxtWriter.WriteLine ("\n\t\t}\n");
		}
		
		/// <summary>
		/// Emits "Insert_ArrayOf&lt;Member&gt; (owner pobjA, element pobjB)". It links the two by
		/// binding both IDs, named "pID&lt;ObjectName&gt;" and "pID&lt;ElementName&gt;", and
		/// executes the procedure.
		/// </summary>
		private static void GenerateInsertArray (ref TextWriter ptxtWriter, XmlObject pobjObject, XmlMember pobjMember, XmlObject pobjExtRefObject) {
			ptxtWriter.Write (
				GenerateDeclareMethod (
					"void",
					"Insert_ArrayOf" + pobjMember.Name,
					pobjObject,
					pobjObject.Name + " pobjA",
					pobjExtRefObject.Name + " pobjB"
				)
			);
		
			ptxtWriter.Write (
				GenerateDeclareInitDbCommand (
					pobjObject,
					"Insert_ArrayOf" + pobjMember.Alias
				)
			);
			
			ptxtWriter.Write ("\n\t\t\t");
			
			ptxtWriter.WriteLine (
				"DbReader.AddParameter (ref dbcCommand, \"{0}pID{1}\", pobjA.ID);",
				SolGenerator.DbParamsSeparator,
				pobjObject.Name
			);
			
			ptxtWriter.Write ("\n\t\t\t");
			
			ptxtWriter.WriteLine (
				"DbReader.AddParameter (ref dbcCommand, \"{0}pID{1}\", pobjB.ID);",
				SolGenerator.DbParamsSeparator,
				pobjExtRefObject.Name
			);
			
			ptxtWriter.WriteLine (
				GenerateExecuteDbCommand ()
			);
		
			ptxtWriter.WriteLine ("\n\t\t}\n");
		}
		
		/// <summary>
		/// Emits "Delete_ArrayOf&lt;Member&gt;By&lt;Element&gt;", which takes an element instance
		/// and binds only its ID as "pID&lt;ElementName&gt;". It therefore removes the array rows
		/// keyed by that element.
		/// </summary>
		private static void GenerateDeleteArrayByRef (ref TextWriter ptxtWriter, XmlObject pobjObject, XmlMember pobjMember, XmlObject pobjExtRefObject) {
			ptxtWriter.Write (
				GenerateDeclareMethod (
					"void",
					"Delete_ArrayOf" + pobjMember.Name + "By" + pobjExtRefObject.Name,
					pobjObject,
					pobjExtRefObject.Name + " pobjI"
				)
			);
			
			ptxtWriter.Write (
				GenerateDeclareInitDbCommand (
					pobjObject,
					"Delete_ArrayOf" + pobjMember.Alias + "By" + pobjExtRefObject.Alias
				)
			);
			
			ptxtWriter.Write ("\n\t\t\t");
			ptxtWriter.WriteLine ("#region Parameters");
			ptxtWriter.Write ("\n\t\t\t");
			ptxtWriter.WriteLine (
				"DbReader.AddParameter (ref dbcCommand, \"{0}pID{1}\", pobjI.ID);",
				SolGenerator.DbParamsSeparator,
				pobjExtRefObject.Name
			);
			
			ptxtWriter.Write ("\n\t\t\t");
			ptxtWriter.WriteLine ("#endregion");
			
			ptxtWriter.Write (
				GenerateExecuteDbCommand ()
			);
		
			ptxtWriter.WriteLine ("\n\t\t}\n");
		}
		
		/// <summary>
		/// Emits "Delete_ArrayOf&lt;Member&gt;By&lt;Object&gt;", which takes an owner instance and
		/// binds its ID as "pID&lt;ObjectName&gt;". It therefore removes the array rows keyed by
		/// that owner.
		/// </summary>
		private static void GenerateDeleteArrayBySelf (ref TextWriter ptxtWriter, XmlObject pobjObject, XmlMember pobjMember, XmlObject pobjExtRefObject) {
			ptxtWriter.Write (
				GenerateDeclareMethod (
					"void",
					"Delete_ArrayOf" + pobjMember.Name + "By" + pobjObject.Name,
					pobjObject,
					pobjObject.Name + " pobjI"
				)
			);
			
			ptxtWriter.Write (
				GenerateDeclareInitDbCommand (
					pobjObject,
					"Delete_ArrayOf" + pobjMember.Alias + "By" + pobjObject.Alias
				)
			);
			
			ptxtWriter.Write ("\n\t\t\t");
			ptxtWriter.WriteLine ("#region Parameters");
			ptxtWriter.Write ("\n\t\t\t");
			ptxtWriter.WriteLine (
				"DbReader.AddParameter (ref dbcCommand, \"{0}pID{1}\", pobjI.ID);",
				SolGenerator.DbParamsSeparator,
				pobjObject.Name
			);
			
			ptxtWriter.Write ("\n\t\t\t");
			ptxtWriter.WriteLine ("#endregion");
			
			ptxtWriter.Write (
				GenerateExecuteDbCommand ()
			);
		
			ptxtWriter.WriteLine ("\n\t\t}\n");
		}
		
		/// <summary>
		/// Emits the reader fetch and an "if (HasRows &amp;&amp; Read ())" block that it leaves
		/// open. The caller must write the closing brace and dbrReader.Close, as GenerateSelectByID
		/// does.
		/// </summary>
		private static string GenerateInitializeAndOpenDbReader () {
			System.Text.StringBuilder sbBuilder = new System.Text.StringBuilder ();
			
			sbBuilder.Append ("\n\t\t\t");
			sbBuilder.AppendFormat (
				"dbrReader = DbReader.GetReader (\"{0}\", dbcCommand);",
				SolGenerator.ConnectionStringName
			);
			sbBuilder.AppendLine ();
			
			sbBuilder.Append ("\n\t\t\t");
			sbBuilder.Append ("if (dbrReader.HasRows && dbrReader.Read ())");
			sbBuilder.Append ("\n\t\t\t{\n\t\t\t\t");
			
			return sbBuilder.ToString ();
		}
		
		/// <summary>
		/// Leaves two blocks open, the if and the while. The caller closes the while with its own
		/// brace, and GenerateCloseDbReader closes the if and the reader.
		/// </summary>
		private static string GenerateInitializeAndWhileOpenDbReader () {
			System.Text.StringBuilder sbBuilder = new System.Text.StringBuilder ();
			
			sbBuilder.Append ("\n\t\t\t");
			sbBuilder.AppendFormat (
				"dbrReader = DbReader.GetReader (\"{0}\", dbcCommand);",
				SolGenerator.ConnectionStringName
			);
			sbBuilder.AppendLine ();
			
			sbBuilder.Append ("\n\t\t\t");
			sbBuilder.Append ("if (dbrReader.HasRows)");
			sbBuilder.Append ("\n\t\t\t{\n\t\t\t\t");
			
			sbBuilder.Append ("while (dbrReader.Read ())");
			sbBuilder.Append ("\n\t\t\t\t{\n\t\t\t\t\t");
			
			return sbBuilder.ToString ();
		}
		
		/// <summary>
		/// Declares the generated locals intOrdinal and dbrReader. It must be written once per
		/// generated method, before any read code, because GenerateReadID and GenerateReadMembers
		/// assign intOrdinal and read from dbrReader.
		/// </summary>
		private static string GenerateDeclareDbReader () {
			System.Text.StringBuilder sbBuilder = new System.Text.StringBuilder ();
			
			sbBuilder.AppendLine ("int intOrdinal;");
			
			sbBuilder.Append ("\n\t\t\t");
			sbBuilder.AppendLine ("DbDataReader dbrReader;");
			
			return sbBuilder.ToString ();
		}
		
		/// <summary>
		/// Builds a header whose first parameter is "ref &lt;Object&gt; pobjI", with any extras
		/// appended after a comma. Given ("void", "SelectByID", User) it yields "public static void
		/// SelectByID (ref User pobjI)" followed by the opening brace.
		/// </summary>
		private static string GenerateDeclareMethodWPO (string pstrReturnType, string pstrOperationName, XmlObject pobjObject, params string [] pstrExtraParameters) {
			System.Text.StringBuilder sbBuilder = new System.Text.StringBuilder ();
			
			sbBuilder.Append ("\n\t\t");
			sbBuilder.AppendFormat (
				"public static {0} {1} (ref {2} pobjI",
				pstrReturnType,
				pstrOperationName,
				pobjObject.Name
			);
			
			if (pstrExtraParameters != null && pstrExtraParameters.Length > 0) {
				foreach (string strParameter in pstrExtraParameters) {
					sbBuilder.AppendFormat (
						", {0}",
						strParameter
					);
				}
			}
			
			sbBuilder.Append (")");
			sbBuilder.Append ("\n\t\t{\n\t\t\t");
			
			return sbBuilder.ToString ();
		}
		
		/// <summary>
		/// Builds a header with no fixed parameter; the extras are joined with ", ". Given ("void",
		/// "DeleteByID", obj, "User pobjI") it yields "public static void DeleteByID (User pobjI)".
		/// With no extras the parameter list is "()".
		/// </summary>
		private static string GenerateDeclareMethod (string pstrReturnType, string pstrOperationName, XmlObject pobjObject, params string [] pstrExtraParameters) {
			int intI;
			
			System.Text.StringBuilder sbBuilder = new System.Text.StringBuilder ();
			
			sbBuilder.Append ("\n\t\t");
			sbBuilder.AppendFormat (
				"public static {0} {1} (",
				pstrReturnType,
				pstrOperationName
			);
		
			if (pstrExtraParameters != null && pstrExtraParameters.Length > 0) {
				intI = 0;
				sbBuilder.AppendFormat (
					"{0}",
					pstrExtraParameters [intI]
				);
				
				for (intI = 1; intI < pstrExtraParameters.Length; intI ++) {
					sbBuilder.AppendFormat (
						", {0}",
						pstrExtraParameters [intI]
					);
				}
			}
			
			sbBuilder.Append (")");
			sbBuilder.Append ("\n\t\t{\n\t\t\t");
			
			return sbBuilder.ToString ();
		}
		
		/// <summary>
		/// Declares dbcCommand and then initializes it. It is used once per generated method, and
		/// any later command in the same method reuses the variable through GenerateInitDbCommand.
		/// </summary>
		private static string GenerateDeclareInitDbCommand (XmlObject pobjObject, string pstrOperationName) {
			System.Text.StringBuilder sbBuilder = new System.Text.StringBuilder ();
			
			sbBuilder.AppendLine ("DbCommand dbcCommand;");
			
			sbBuilder.Append (
				GenerateInitDbCommand (
					pobjObject,
					pstrOperationName
				)
			);
			
			return sbBuilder.ToString ();
		}
		
		/// <summary>
		/// Sets the generated command to a stored procedure on the configured connection string.
		/// The procedure name comes from DataBaseGenerator.DbGenerator.GenerateSimpleSPName for
		/// this object and operation name.
		/// </summary>
		private static string GenerateInitDbCommand (XmlObject pobjObject, string pstrOperationName) {
			System.Text.StringBuilder sbBuilder = new System.Text.StringBuilder ();
			
			sbBuilder.Append ("\n\t\t\t");
			sbBuilder.AppendFormat (
				"dbcCommand = DbReader.CreateCommand (\"{0}\", CommandType.StoredProcedure);",
				SolGenerator.ConnectionStringName
			);
			sbBuilder.AppendLine ();
			
			sbBuilder.Append ("\n\t\t\t");
			sbBuilder.AppendFormat (
				"dbcCommand.CommandText = \"{0}\";",
				DataBaseGenerator.DbGenerator.GenerateSimpleSPName (pobjObject, pstrOperationName)
			);
			
			sbBuilder.Append ("\n\t\t\t\t");
			
			return sbBuilder.ToString ();
		}
		
		/// <summary>
		/// Produces one statement, preceded by a newline and three tabs, that runs dbcCommand
		/// through DbWriter on the configured connection string.
		/// </summary>
		private static string GenerateExecuteDbCommand () {
			return string.Format (
				"{0}DbWriter.Execute (\"{1}\", dbcCommand);",
				"\n\t\t\t",
				SolGenerator.ConnectionStringName
			);
		}
		
		/// <summary>
		/// Concatenates three parts: a new instance, its ID read and its member reads. For "objLI"
		/// and an object named User, the text starts with "objLI = new User ();", followed by the
		/// ID and member assignments.
		/// </summary>
		private static string GenerateReadObject (string pstrStringTabs, XmlObject pobjObject, string pstrInstanceVarName) {
			return string.Format (
				"{0} = new {1} ();\n",
				pstrInstanceVarName,
				pobjObject.Name
			) + GenerateReadID (
				pstrStringTabs,
				pobjObject,
				pstrInstanceVarName
			) + GenerateReadMembers (
				pstrStringTabs,
				pstrInstanceVarName,
				pobjObject.Members.ToArray ()
			);
		}
		
		/// <summary>
		/// The ID column name is the object's Alias followed by "_ID", so an alias "Usr" reads the
		/// column "Usr_ID". The ordinal is stored in intOrdinal before the typed read uses it.
		/// </summary>
		private static string GenerateReadID (string pstrStringTabs, XmlObject pobjObject, string pstrInstanceVarName) {
			System.Text.StringBuilder sbBuilder = new System.Text.StringBuilder ();
			
			sbBuilder.Append (pstrStringTabs + "\t");
			sbBuilder.AppendFormat (
				"intOrdinal = dbrReader.GetOrdinal (\"{0}_ID\");",
				pobjObject.Alias
			);
			sbBuilder.AppendLine ();
			sbBuilder.Append (pstrStringTabs + "\t");
			sbBuilder.AppendFormat (
				"{0}.ID = ",
				pstrInstanceVarName
			);
			// The ID reader depends on IDType: Byte reads a byte, UShort reads Int16 cast to
			// ushort, UInt reads Int32 cast to uint, and ULong, or no IDType (BIGINT in the
			// script), reads Int64 cast to ulong.
			switch (pobjObject.IDType) {
				case IDTypes.Byte:
					sbBuilder.Append ("dbrReader.GetByte");
					break;
				case IDTypes.UShort:
					sbBuilder.Append ("(ushort) dbrReader.GetInt16");
					break;
				case IDTypes.UInt:
					sbBuilder.Append ("(uint) dbrReader.GetInt32");
					break;
				default:
					sbBuilder.Append ("(ulong) dbrReader.GetInt64");
					break;
			}
			sbBuilder.AppendLine (
				" (intOrdinal);"
			);
			
			return sbBuilder.ToString ();
		}
		
		/// <summary>
		/// For each member, emits a column lookup and an assignment to the instance. Plain columns
		/// are named "&lt;ObjectAlias&gt;_&lt;MemberName&gt;", so alias "Usr" with member "Name"
		/// reads "Usr_Name". Array members have no column lookup; they are filled by calling the
		/// generated ref-array select for the instance.
		/// </summary>
		private static string GenerateReadMembers (string pstrStringTabs, string pstrInstanceVarName, params XmlMember[] pobjMembers) {
			System.Text.StringBuilder sbBuilder = new System.Text.StringBuilder ();
			XmlObject objReferencedObject;
			
			foreach (XmlMember objMember in pobjMembers) {
				sbBuilder.Append (pstrStringTabs + "\t");
				// Only Custom members are resolved. For all other members objReferencedObject
				// stays null, and the checks below treat a null value as a plain column.
				if (objMember.Type == ValueTypes.Custom) {
					objReferencedObject = SolGenerator.GetObjectBy (objMember);
				} else {
					objReferencedObject = null;
				}
				// The lookup string is deliberately left open here. The branch below appends
				// either "ID<Name>\");" for a single reference or "<Name>\");" for a plain member.
				if (objReferencedObject == null || !(objReferencedObject.IsArray)) {
					sbBuilder.Append (
						string.Format (
							"intOrdinal = dbrReader.GetOrdinal (\"{0}_",
							objMember.ObjectAlias
						)
					);
				}
				if (objReferencedObject != null) {
					if (!objReferencedObject.IsArray) {
						// A single referenced object's column is named "<owner alias>_ID<member
						// name>". For an owner alias "Usr" and a member "Role", the column is
						// "Usr_IDRole".
						sbBuilder.AppendLine (
							string.Format (
								"ID{0}\");",
								objMember.Name
							)
						);
					}
				} else {
					sbBuilder.AppendLine (
						string.Format (
							"{0}\");",
							objMember.Name
						)
					);
				}
				sbBuilder.Append (pstrStringTabs + "\t");
				// Optional members with a column are wrapped in an IsDBNull check, leaving the
				// member null; an array member has no column.
				if (!(objMember.Required) && (objReferencedObject == null || !objReferencedObject.IsArray)) {
					sbBuilder.Append ("if (!dbrReader.IsDBNull (intOrdinal))");
					sbBuilder.Append (pstrStringTabs + "\t");
					sbBuilder.Append ("{");
					sbBuilder.Append (pstrStringTabs + "\t\t");
				}
				sbBuilder.Append (
					string.Format (
						"{0}.{1} = ",
						pstrInstanceVarName,
						objMember.Name
					)
				);
				switch (objMember.Type) {
					case ValueTypes.Custom:
						// objReferencedObject is not null here, because the Custom case resolved
						// it above.
						if (objReferencedObject.IsArray) {
							// For a member "Roles" with ObjectName "User" and instance "objLI",
							// this writes "objLI.Roles =
							// BaseAdoUser.SelectRefArrayOf_Roles_By_User (objLI);". This matches
							// the name GenerateSelectRefArrayByMe declares in a class named
							// BaseAdoUser.
							sbBuilder.AppendFormat (
								"BaseAdo{0}.SelectRefArrayOf_{1}_By_{0} ({2});",
								objMember.ObjectName,
								objMember.Name,
								pstrInstanceVarName
							);
							sbBuilder.AppendLine ();
						} else {
							// A single reference becomes a new instance of CustomType that holds
							// only the ID read from the column; none of the referenced object's
							// other members are read here.
							sbBuilder.Append (
								string.Format (
									"new {0} ();",
									objMember.CustomType
								)
							);
							sbBuilder.Append (pstrStringTabs + "\t");
							sbBuilder.Append (
								string.Format (
									"{0}.{1}.ID = ",
									pstrInstanceVarName,
									objMember.Name
								)
							);
							// The referenced object's IDType, not the owner's, chooses the reader,
							// because this column holds the referenced object's ID.
							switch (objReferencedObject.IDType) {
								case IDTypes.Byte:
									sbBuilder.Append ("dbrReader.GetByte");
									break;
								case IDTypes.UShort:
									sbBuilder.Append ("(ushort) dbrReader.GetInt16");
									break;
								case IDTypes.UInt:
									sbBuilder.Append ("(uint) dbrReader.GetInt32");
									break;
								default:
									sbBuilder.Append ("(ulong) dbrReader.GetInt64");
									break;
							}
							sbBuilder.Append (" (intOrdinal);");
						}
						break;
					case ValueTypes.Bool:
						sbBuilder.Append (
							"dbrReader.GetBoolean (intOrdinal);"
						);
						break;
					case ValueTypes.Byte:
						sbBuilder.Append (
							"dbrReader.GetByte (intOrdinal);"
						);
						break;
					// Both date kinds are read with GetDateTime, so a Date member is assigned a
					// full DateTime value.
					case ValueTypes.Date:
					case ValueTypes.DateTime:
						sbBuilder.Append (
							"dbrReader.GetDateTime (intOrdinal);"
						);
						break;
					case ValueTypes.UnsignedInteger:
						sbBuilder.Append (
							"(uint) "
						);
						// The UnsignedInteger case adds a (uint) cast and then falls through to the
						// Integer reader, so both share GetInt32 and differ only in the cast.
						goto case ValueTypes.Integer;
					case ValueTypes.Integer:
						sbBuilder.Append (
							"dbrReader.GetInt32 (intOrdinal);"
						);
						break;
					case ValueTypes.UnsignedLong:
						sbBuilder.Append (
							"(ulong) "
						);
						// The UnsignedLong case prepends (ulong) and then reuses the Long reader,
						// GetInt64.
						goto case ValueTypes.Long;
					case ValueTypes.Long:
						sbBuilder.Append (
							"dbrReader.GetInt64 (intOrdinal);"
						);
						break;
					case ValueTypes.UnsignedShort:
						sbBuilder.Append (
							"(ushort) "
						);
						// The UnsignedShort case prepends (ushort) and then reuses the Short
						// reader, GetInt16.
						goto case ValueTypes.Short;
					case ValueTypes.Short:
						sbBuilder.Append (
							"dbrReader.GetInt16 (intOrdinal);"
						);
						break;
					case ValueTypes.Decimal:
						sbBuilder.Append (
							"dbrReader.GetDecimal (intOrdinal);"
						);
						break;
					case ValueTypes.Double:
						sbBuilder.Append (
							"dbrReader.GetDouble (intOrdinal);"
						);
						break;
					case ValueTypes.Float:
						sbBuilder.Append (
							"dbrReader.GetFloat (intOrdinal);"
						);
						break;
					// Every value type not listed above, including text, is read with GetString.
					default:
						sbBuilder.Append (
							"dbrReader.GetString (intOrdinal);"
						);
						break;
				}
				// The same condition that opened the IsDBNull block closes it here, so the braces
				// in the generated code balance.
				if (!(objMember.Required) && (objReferencedObject == null || !objReferencedObject.IsArray)) {
					sbBuilder.Append (pstrStringTabs + "\t");
					sbBuilder.AppendLine ("}");
				}
			}
			
			return sbBuilder.ToString ();
		}
		
		/// <summary>
		/// Emits the brace that closes the HasRows block followed by the reader close, so it must
		/// be paired with one of the open helpers and the reader is closed with or without rows.
		/// </summary>
		private static string GenerateCloseDbReader (string pstrStringTabs) {
			// With tabs "\n\t\t\t", the result is "\n\t\t\t}\n\t\t\tdbrReader.Close ();\n".
			return pstrStringTabs + "}" + pstrStringTabs + "dbrReader.Close ();\n";
		}
		
		/// <summary>
		/// Emits one parameter block per member in Members order, each followed by a line break. An
		/// array member yields an empty block and so adds only a blank line.
		/// </summary>
		private static string GenerateAddParameters (XmlObject pobjObject, string pstrVarName) {
			System.Text.StringBuilder sbBuilder = new System.Text.StringBuilder ();
			
			foreach (XmlMember objMember in pobjObject.Members) {
				sbBuilder.AppendLine (
					GenerateAddParameter (
						objMember,
						pstrVarName
					)
				);
			}
			
			return sbBuilder.ToString ();
		}
		
		/// <summary>
		/// The parameter name is the separator, then "p", then the member name. If the member's
		/// Use_ flag is set and its IsNull_ flag is not, the value is bound; otherwise a null
		/// parameter of the same name is bound.
		/// </summary>
		private static string GenerateAddParameter (XmlMember pobjMember, string pstrVarName) {
			XmlObject objReferencedObject;
			System.Text.StringBuilder sbBuilder = new System.Text.StringBuilder ();
			
			// Custom members that refer to array objects add no parameter at all. Their rows are
			// handled by the Insert_ArrayOf and Delete_ArrayOf methods.
			if (pobjMember.IsCustom) {
				objReferencedObject = SolGenerator.GetObjectBy (pobjMember);
				if (!(objReferencedObject.IsArray)) {
					sbBuilder.Append ("\n\t\t\t");
					sbBuilder.AppendFormat (
						"if ({0}.Use_{1} && !{0}.IsNull_{1})",
						pstrVarName,
						pobjMember.Name
					);
					sbBuilder.Append ("\n\t\t\t{\n\t\t\t\t");
					// A single reference is bound by the referenced instance's ID, not by the
					// instance itself.
					sbBuilder.AppendFormat (
						"DbReader.AddParameter (ref dbcCommand, \"{0}p{1}\", {2}.{1}.ID);",
						SolGenerator.DbParamsSeparator,
						pobjMember.Name,
						pstrVarName
					);
					sbBuilder.Append ("\n\t\t\t}\n");
					sbBuilder.Append ("\t\t\t");
					sbBuilder.Append ("else");
					sbBuilder.Append ("\n\t\t\t{\n\t\t\t\t");
					sbBuilder.AppendFormat (
						"DbReader.AddNullParameter (ref dbcCommand, \"{0}p{1}\");",
						SolGenerator.DbParamsSeparator,
						pobjMember.Name
					);
					sbBuilder.Append ("\n\t\t\t}\n");
				}
			} else {
				sbBuilder.Append ("\n\t\t\t");
				sbBuilder.AppendFormat (
					"if ({0}.Use_{1} && !{0}.IsNull_{1})",
					pstrVarName,
					pobjMember.Name
				);
				sbBuilder.Append ("\n\t\t\t{\n\t\t\t\t");
				// A plain member is bound with Input direction and with the member's
				// ComparisonType_ value, which the filter instance carries alongside the value.
				sbBuilder.AppendFormat (
					"DbReader.AddParameter (ref dbcCommand, \"{0}p{1}\", {2}.{1}, ParameterDirection.Input, pobjI.ComparisonType_{1});",
					SolGenerator.DbParamsSeparator,
					pobjMember.Name,
					pstrVarName
				);
				sbBuilder.Append ("\n\t\t\t}\n");
				sbBuilder.Append ("\t\t\t");
				sbBuilder.Append ("else");
				sbBuilder.Append ("\n\t\t\t{\n\t\t\t\t");
				sbBuilder.AppendFormat (
					"DbReader.AddNullParameter (ref dbcCommand, \"{0}p{1}\");",
					SolGenerator.DbParamsSeparator,
					pobjMember.Name
				);
				sbBuilder.Append ("\n\t\t\t}\n");
			}
			
			return sbBuilder.ToString ();
		}
		
		#endregion
		
		#endregion
	}
}
