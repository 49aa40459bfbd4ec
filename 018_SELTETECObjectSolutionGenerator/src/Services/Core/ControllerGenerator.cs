/*
 * Writes the C# source of one controller class for an XmlObject into a TextWriter. GenerateClass
 * emits the usings, namespace and class header, then calls the private helpers in a fixed order:
 * instance builders, then read-only functions, then edit functions. Each helper writes one or two
 * generated methods. Apart from the instance builders and Select and SelectList, those methods
 * reject an ID of 0 and then delegate to the BaseAdo{Name} class. The helpers share only the
 * writer, passed by ref, and look up referenced objects through SolGenerator. Indentation comes
 * from hand-written "\n" and "\t" strings, so each helper assumes it starts inside the class body.
 */
#region Libraries

using System;
using System.Xml;
using System.Collections.Generic;
using System.Data;

using SELTETEC.General.Util.General;

using SELTETEC.Object.XmlRepresenter;

#endregion

namespace SELTETEC.Object.SolutionGenerator.Services.Core
{
	/// <summary>
	/// Holds no state; every member works only on its arguments and on lookups through
	/// SolGenerator.
	/// </summary>
	public static class ControllerGenerator
	{
		/// <summary>
		/// Writes one whole file and closes the writer at the end, so the caller cannot append to
		/// it afterwards. The class name joins the prefix and the object name: prefix "BaseCtrl"
		/// with object "Customer" gives "BaseCtrlCustomer".
		/// </summary>
		internal static void GenerateClass (System.IO.TextWriter ptxtWriter, 
			string pstrBaseNamespace, string pstrBaseClassName, 
			XmlObject pobjObject)
		{
			#region Libraries

			ptxtWriter.WriteLine ("#region Libraries");
			ptxtWriter.WriteLine ();

			ptxtWriter.WriteLine ("using System;");
			ptxtWriter.WriteLine ("using System.Xml;");
			ptxtWriter.WriteLine ("using System.Collections.Generic;");
			ptxtWriter.WriteLine ("using System.Data;");
			ptxtWriter.WriteLine ();

			ptxtWriter.WriteLine ("using SELTETEC.General.Util.General;");
			ptxtWriter.WriteLine ();

			// Usings for the entity and controller namespaces of referenced members come before
			// the object's own set namespaces written below.
			SolGenerator.AddEntitiesUsings (ref ptxtWriter, pstrBaseNamespace, pobjObject.Members);
			SolGenerator.AddControllersUsings (ref ptxtWriter, pstrBaseNamespace, pobjObject.Members);

			ptxtWriter.WriteLine ("using {0}.{1}.Entities;", pstrBaseNamespace, pobjObject.SetName);
			ptxtWriter.WriteLine ("using {0}.{1}.DataAccesses;", pstrBaseNamespace, pobjObject.SetName);
			ptxtWriter.WriteLine ();

			ptxtWriter.WriteLine ("#endregion");
			ptxtWriter.WriteLine ();
			ptxtWriter.WriteLine ();

			#endregion

			// The namespace is built from the base namespace and the object's set name: "App" and
			// "Sales" give "App.Sales.Controllers".
			ptxtWriter.Write ("namespace {0}.{1}.Controllers", pstrBaseNamespace, pobjObject.SetName);
			// The braces and the trailing tab are written by hand; the helpers begin with "\n\t\t"
			// and rely on this opening to land inside the class.
			ptxtWriter.Write ("\n{\n\t");

			ptxtWriter.Write ("public class {0}{1}", pstrBaseClassName, pobjObject.Name);
			ptxtWriter.Write ("\n\t{\n\t\t");

			GenerateInstance (ref ptxtWriter, pobjObject);

			ptxtWriter.Write ("\n\t\t");
			ptxtWriter.WriteLine ("#region Read Only Functions");

			XmlObject objRI, objRefArrayElement;
			// Only custom members whose referenced object is an array produce methods here;
			// non-array custom members are skipped. Each array member yields two select methods.
			foreach (XmlMember objM in pobjObject.CustomMembers) {

				objRI = SolGenerator.GetObjectBy (objM);
				if (objRI.IsArray) {

					// The array's element object is found by indexing the set manager first by set
					// name, then by type name.
					objRefArrayElement = SolGenerator.ObjectSetManager [objRI.SetName] [objRI.Type];

					GenerateSelectRefArrayByMe (ref ptxtWriter, pobjObject, objM, objRefArrayElement);
					GenerateSelectArraySelfByRef (ref ptxtWriter, pobjObject, objM, objRefArrayElement);
				}
			}

			GenerateSelect (ref ptxtWriter, pobjObject);
			GenerateSelectByID (ref ptxtWriter, pobjObject);

			// SelectList is emitted only when the object has both a name member and an
			// abbreviation member; otherwise the generated class has no such method.
			if (pobjObject.HasNameMember && pobjObject.HasAbreviatureMember) {

				GenerateSelectList (ref ptxtWriter, pobjObject);
			}

			ptxtWriter.Write ("\n\t\t");
			ptxtWriter.WriteLine ("#endregion");
			ptxtWriter.WriteLine ();

			ptxtWriter.Write ("\n\t\t");
			ptxtWriter.WriteLine ("#region Edit Functions");

			// Walks the same members as the read-only loop, emitting delete-by-reference,
			// delete-by-self and insert methods for each array member, in that order.
			foreach (XmlMember objM in pobjObject.CustomMembers) {

				objRI = SolGenerator.GetObjectBy (objM);
				if (objRI.IsArray) {

					objRefArrayElement = SolGenerator.ObjectSetManager [objRI.SetName] [objRI.Type];

					GenerateDeleteArrayByRef (ref ptxtWriter, pobjObject, objM, objRefArrayElement);
					GenerateDeleteArrayBySelf (ref ptxtWriter, pobjObject, objM, objRefArrayElement);
					GenerateInsertArray (ref ptxtWriter, pobjObject, objM, objRefArrayElement);
				}
			}

			GenerateDelete (ref ptxtWriter, pobjObject);
			GenerateInsertUpdate (ref ptxtWriter, pobjObject);

			ptxtWriter.Write ("\n\t\t");
			ptxtWriter.WriteLine ("#endregion");
			ptxtWriter.WriteLine ();

			ptxtWriter.Write ("\n\t}\n");
			ptxtWriter.Write ("\n}\n");

			// Closing here releases the writer for this object, so a new writer is needed for each
			// generated class.
			ptxtWriter.Close ();
		}

		/// <summary>
		/// Emits InstanciateList and Instanciate, which build entities from XML. The list method
		/// calls Instanciate for every child node, and both return null when given a null node.
		/// </summary>
		private static void GenerateInstance (ref System.IO.TextWriter ptxtWriter, 
			XmlObject pobjObject)
		{
			ptxtWriter.WriteLine ("#region Instances");

			#region Generate Instance List

			ptxtWriter.Write ("\n\t\t");
			// The list's element type comes from pobjObject.Type, while Instanciate below returns
			// pobjObject.Name.
			ptxtWriter.Write ("public static List<{0}> InstanciateList (XmlNode pxmlXML, string pstrOwnerName)", 
				pobjObject.Type);
			ptxtWriter.Write ("\n\t\t{\n\t\t\t");

			ptxtWriter.WriteLine ("List<{0}> objIs;", pobjObject.Type);
			ptxtWriter.WriteLine ();

			ptxtWriter.Write ("\n\t\t\t");
			ptxtWriter.WriteLine ("if (pxmlXML == null) { return null; }");

			ptxtWriter.Write ("\n\t\t\t");
			ptxtWriter.WriteLine ("objIs = new List<{0}> ();", pobjObject.Type);

			ptxtWriter.Write ("\n\t\t\t");
			ptxtWriter.Write ("foreach (XmlNode xmlInstance in pxmlXML.ChildNodes)", pobjObject.Name);
			ptxtWriter.Write ("\n\t\t\t{\n\t\t\t\t");
			ptxtWriter.Write ("objIs.Add (BaseCtrl{0}.Instanciate (xmlInstance, pstrOwnerName));", pobjObject.Type);
			ptxtWriter.Write ("\n\t\t\t}\n");
			ptxtWriter.WriteLine ();

			ptxtWriter.Write ("\n\t\t\t");
			ptxtWriter.Write ("return objIs;");
			ptxtWriter.WriteLine ("\n\t\t}\n");

			#endregion

			#region Generate Instance

			ptxtWriter.Write ("\n\t\t");
			// Each generated member reads its value either from an attribute or from a child node
			// of the same name, through XmlExtractor.
			ptxtWriter.Write ("public static {0} Instanciate (XmlNode pxmlXML, string pstrOwnerName)", pobjObject.Name);
			ptxtWriter.Write ("\n\t\t{\n\t\t\t");

			ptxtWriter.Write ("{0} objI;", pobjObject.Name);
			ptxtWriter.WriteLine ();

			ptxtWriter.Write ("\n\t\t\t");
			ptxtWriter.WriteLine ("XmlExtractor xmlEx;");
			ptxtWriter.WriteLine ();

			ptxtWriter.Write ("\n\t\t\t");
			ptxtWriter.WriteLine ("if (pxmlXML == null) { return null; }");

			ptxtWriter.Write ("\n\t\t\t");
			ptxtWriter.WriteLine ("xmlEx = new XmlExtractor ();");

			ptxtWriter.Write ("\n\t\t\t");
			// The extractor is labelled with the object's Label and its owner's name. Nested
			// custom members are built with xmlEx.ObjectFullName as their owner name.
			ptxtWriter.Write ("xmlEx.ObjectName = \"{0}\";", pobjObject.Label);
			ptxtWriter.Write ("\n\t\t\t");
			ptxtWriter.WriteLine ("xmlEx.ObjectOwnerName = pstrOwnerName;");

			ptxtWriter.Write ("\n\t\t\t");
			ptxtWriter.WriteLine ("xmlEx.EvaluatedNode = pxmlXML;");

			ptxtWriter.Write ("\n\t\t\t");
			ptxtWriter.WriteLine ("objI = new {0} ();", pobjObject.Name);

			XmlObject objRI, objRefArrayElement;
			// Emits one assignment statement per member, in declaration order, each ending with
			// the semicolon written after the branches.
			foreach (XmlMember objM in pobjObject.Members) {

				ptxtWriter.Write ("\n\t\t\t");
				ptxtWriter.Write ("objI.{0} = ", objM.Name);

				if (objM.Type == ValueTypes.Custom) {

					objRI = SolGenerator.GetObjectBy (objM);
					// An array member reads a list from the child node named after the member; a
					// single reference reads one object through the referenced type's controller.
					if (objRI.IsArray) {

						objRefArrayElement = SolGenerator.ObjectSetManager [objRI.SetName] [objRI.Type];
						// For array members the controller of the array's element object (objRefArrayElement) is
						// called, not the member's CustomType.
						ptxtWriter.Write ("BaseCtrl{0}.InstanciateList (pxmlXML [\"{1}\"], xmlEx.ObjectFullName)", 
							objRefArrayElement.Name, objM.Name);

					} else {

						ptxtWriter.Write ("BaseCtrl{0}.Instanciate (pxmlXML [\"{1}\"], xmlEx.ObjectFullName)", 
							objM.CustomType, objM.Name);
					}
				} else {

					// Primitive members call GetAttributeValue plus a type suffix, for example
					// GetAttributeValueUInt32. String matches no branch below, so it gets the
					// unsuffixed GetAttributeValue that takes the length and pattern arguments.
					ptxtWriter.Write ("xmlEx.GetAttributeValue");

					// Date and DateTime both map to the DateTime reader, so the generated code
					// does not distinguish them.
					if (objM.Type == ValueTypes.Date || objM.Type == ValueTypes.DateTime) {

						ptxtWriter.Write ("DateTime");

					} else if (objM.Type == ValueTypes.UnsignedShort) {

						ptxtWriter.Write ("UInt16");

					} else if (objM.Type == ValueTypes.UnsignedInteger) {

						ptxtWriter.Write ("UInt32");

					} else if (objM.Type == ValueTypes.UnsignedLong) {

						ptxtWriter.Write ("UInt64");

					} else if (objM.Type == ValueTypes.Short) {

						ptxtWriter.Write ("Int16");

					} else if (objM.Type == ValueTypes.Integer) {

						ptxtWriter.Write ("Int32");

					} else if (objM.Type == ValueTypes.Long) {

						ptxtWriter.Write ("Int64");

					} else if (objM.Type == ValueTypes.Decimal) {

						ptxtWriter.Write ("Decimal");

					} else if (objM.Type == ValueTypes.Double) {

						ptxtWriter.Write ("Double");

					} else if (objM.Type == ValueTypes.Float) {

						ptxtWriter.Write ("Float");

					} else if (objM.Type == ValueTypes.Bool) {

						ptxtWriter.Write ("Bool");

					} else if (objM.Type == ValueTypes.Byte) {

						ptxtWriter.Write ("Byte");
					}

					// The arguments are the lowercase Required literal followed by the member name
					// twice. Required true and Name "Code" give (true, "Code", "Code".
					ptxtWriter.Write (" ({0}, \"{1}\", \"{1}\"", 
						objM.Required.ToString ().ToLower (), 
						objM.Name);

					// Only strings get extra arguments: a minimum length and a maximum length,
					// with a missing value written as 0, then an optional pattern. MinLength 3
					// with no MaxLength gives ", 3, 0".
					if (objM.Type == ValueTypes.String) {

						if (objM.MinLength == null) { ptxtWriter.Write (", 0"); } 
						else { ptxtWriter.Write (", " + objM.MinLength.Value); }

						if (objM.MaxLength == null) { ptxtWriter.Write (", 0"); } 
						else { ptxtWriter.Write (", " + objM.MaxLength.Value); }

						if (objM.RegExType.HasValue) {

							// A named regex type wins over a raw RegEx; a value named Alpha would
							// emit Texts.REGEX_ALPHA, uppercased from the enum's text.
							ptxtWriter.Write (", Texts.REGEX_{0}", objM.RegExType.ToString().ToUpper ());

						} else if (objM.RegEx != null) {

							// The raw pattern goes into a verbatim @"" literal, so its backslashes
							// reach the generated code unchanged.
							ptxtWriter.Write (", @\"{0}\"", objM.RegEx.ToString ());
						}
					}
					// This closing parenthesis is shared by every primitive branch, string or not.
					ptxtWriter.Write (")");
				}

				ptxtWriter.Write (";");
			}

			ptxtWriter.WriteLine ();

			ptxtWriter.Write ("\n\t\t\t");
			ptxtWriter.Write ("return objI;");
			ptxtWriter.Write ("\n\t\t}\n");

			#endregion

			ptxtWriter.Write ("\n\t\t");
			ptxtWriter.WriteLine ("#endregion");
			ptxtWriter.WriteLine ();
		}

		/// <summary>
		/// Emits a method that takes an element of the referenced array type and returns a list of
		/// this object's type. It rejects an element whose ID is 0, then delegates to the
		/// same-named BaseAdo method.
		/// </summary>
		private static void GenerateSelectArraySelfByRef (ref System.IO.TextWriter ptxtWriter, XmlObject pobjObject, 
			XmlMember pobjMember, XmlObject pobjExtRefObject)
		{
			#region Generate Select self Array Of 1 Member

			ptxtWriter.Write ("\n\t\t");
			ptxtWriter.Write ("public static List<{0}> SelectSelfArrayOf_{0}_By_{1} ({2} pobjRI)", 
				pobjObject.Name, pobjMember.Name, pobjExtRefObject.Name);
			ptxtWriter.Write ("\n\t\t{\n\t\t\t");

			ptxtWriter.Write ("if (pobjRI.ID == 0)");
			ptxtWriter.Write ("\n\t\t\t{\n\t\t\t\t");
			// The object name is baked into the Spanish message when the code is generated; the
			// generated string.Format gets no arguments, so it returns the text unchanged.
			ptxtWriter.Write ("throw new GenericException (GenericException.INVALID_ID, string.Format (\"El Identificador de {0} es invalido\"));", pobjExtRefObject.Name);
			ptxtWriter.Write ("\n\t\t\t}\n");
			ptxtWriter.Write ("\n\t\t\t");

			ptxtWriter.Write ("return BaseAdo{0}.SelectSelfArrayOf_{0}_By_{1} (pobjRI);", pobjObject.Name, pobjMember.Name);
			ptxtWriter.WriteLine ("\n\t\t}\n");

			#endregion
		}

		/// <summary>
		/// The reverse of the method above: it takes an instance of this object and returns the
		/// list of array elements linked to it.
		/// </summary>
		private static void GenerateSelectRefArrayByMe (ref System.IO.TextWriter ptxtWriter, XmlObject pobjObject, 
			XmlMember pobjMember, XmlObject pobjExtRefObject)
		{
			#region Generate Select an Array Of

			ptxtWriter.Write ("\n\t\t");
			ptxtWriter.Write ("public static List<{0}> SelectRefArrayOf_{1}_By_{2} ({2} pobjI)", 
				pobjExtRefObject.Name, pobjMember.Name, pobjObject.Name);
			ptxtWriter.Write ("\n\t\t{\n\t\t\t");

			ptxtWriter.Write ("if (pobjI.ID == 0)");
			ptxtWriter.Write ("\n\t\t\t{\n\t\t\t\t");
			ptxtWriter.Write ("throw new GenericException (GenericException.INVALID_ID, string.Format (\"El Identificador de {0} es invalido\"));", pobjObject.Name);
			ptxtWriter.Write ("\n\t\t\t}\n");
			ptxtWriter.Write ("\n\t\t\t");

			// The placeholders are swapped on purpose: {1} is the object name, which picks both
			// the BaseAdo class and the suffix, and {0} is the member name.
			ptxtWriter.Write ("return BaseAdo{1}.SelectRefArrayOf_{0}_By_{1} (pobjI);", pobjMember.Name, pobjObject.Name);
			ptxtWriter.WriteLine ("\n\t\t}\n");

			#endregion
		}

		/// <summary>
		/// Generated Select passes the filter object, the paging info by ref and any custom field
		/// names straight to BaseAdo, with no ID check.
		/// </summary>
		private static void GenerateSelect (ref System.IO.TextWriter ptxtWriter, 
			XmlObject pobjObject)
		{
			#region Generate Select

			ptxtWriter.Write ("\n\t\t");
			ptxtWriter.Write ("public static List<{0}> Select ({0} pobjI, ref PaggingInfo pobjPagInfo, params string [] pstrCustomFields)", pobjObject.Name);
			ptxtWriter.Write ("\n\t\t{\n\t\t\t");

			ptxtWriter.Write ("return BaseAdo{0}.Select (pobjI, ref pobjPagInfo, pstrCustomFields);", pobjObject.Name);
			ptxtWriter.WriteLine ("\n\t\t}\n");

			#endregion
		}

		/// <summary>
		/// The generated method fills the caller's instance through ref, so it returns nothing; an
		/// ID of 0 is rejected before any data access.
		/// </summary>
		private static void GenerateSelectByID (ref System.IO.TextWriter ptxtWriter, 
			XmlObject pobjObject)
		{
			#region Generate Select By ID

			ptxtWriter.Write ("\n\t\t");
			ptxtWriter.Write ("public static void SelectByID (ref {0} pobjI)", pobjObject.Name);
			ptxtWriter.Write ("\n\t\t{\n\t\t\t");

			ptxtWriter.Write ("if (pobjI.ID == 0)");
			ptxtWriter.Write ("\n\t\t\t{\n\t\t\t\t");
			ptxtWriter.Write ("throw new GenericException (GenericException.INVALID_ID, string.Format (\"El Identificador de {0} es invalido\"));", pobjObject.Name);
			ptxtWriter.Write ("\n\t\t\t}\n");
			ptxtWriter.Write ("\n\t\t\t");

			ptxtWriter.Write ("BaseAdo{0}.SelectByID (ref pobjI);", pobjObject.Name);
			ptxtWriter.WriteLine ("\n\t\t}\n");

			#endregion
		}

		private static void GenerateSelectList (ref System.IO.TextWriter ptxtWriter, 
			XmlObject pobjObject)
		{
			#region Generate Select List

			ptxtWriter.Write ("\n\t\t");
			ptxtWriter.Write ("public static List<{0}> SelectList ()", pobjObject.Name);
			ptxtWriter.Write ("\n\t\t{\n\t\t\t");

			ptxtWriter.Write ("return BaseAdo{0}.SelectList ();", pobjObject.Name);
			ptxtWriter.WriteLine ("\n\t\t}\n");

			#endregion
		}

		/// <summary>
		/// The public name is Delete, but it delegates to BaseAdo's DeleteByID after the same
		/// zero-ID guard.
		/// </summary>
		private static void GenerateDelete (ref System.IO.TextWriter ptxtWriter, 
			XmlObject pobjObject)
		{
			#region Generate Delete

			ptxtWriter.Write ("\n\t\t");
			ptxtWriter.Write ("public static void Delete ({0} pobjI)", pobjObject.Name);
			ptxtWriter.Write ("\n\t\t{\n\t\t\t");

			ptxtWriter.Write ("if (pobjI.ID == 0)");
			ptxtWriter.Write ("\n\t\t\t{\n\t\t\t\t");
			ptxtWriter.Write ("throw new GenericException (GenericException.INVALID_ID, string.Format (\"El Identificador de {0} es invalido\"));", pobjObject.Name);
			ptxtWriter.Write ("\n\t\t\t}\n");
			ptxtWriter.Write ("\n\t\t\t");

			ptxtWriter.Write ("BaseAdo{0}.DeleteByID (pobjI);", pobjObject.Name);
			ptxtWriter.WriteLine ("\n\t\t}\n");

			#endregion
		}

		/// <summary>
		/// Emits InsertUpdate, which runs every emitted Validate call before BaseAdo.InsertUpdate.
		/// The instance goes by ref, so changes made by the data layer reach the caller.
		/// </summary>
		private static void GenerateInsertUpdate (ref System.IO.TextWriter ptxtWriter, 
			XmlObject pobjObject)
		{
			#region Generate Insert or Update

			ptxtWriter.Write ("\n\t\t");
			ptxtWriter.Write ("public static void InsertUpdate (ref {0} pobjI)", pobjObject.Name);
			ptxtWriter.Write ("\n\t\t{\n\t\t\t");

			ptxtWriter.WriteLine ("Validate objVal;");
			ptxtWriter.WriteLine ();

			ptxtWriter.Write ("\n\t\t\t");
			ptxtWriter.WriteLine ("objVal = new Validate ();");
			ptxtWriter.WriteLine ();

			XmlObject objRI;
			// For non-custom members, Required adds a FilledObject check. String members also get
			// Filled (required) or Verify (optional) with min/max lengths, where 0 stands for an
			// absent limit.
			foreach (XmlMember objM in pobjObject.NoCustomMembers) {

				if (objM.Required) {

					ptxtWriter.Write ("\n\t\t\t");
					// A required member of any non-custom type gets FilledObject, whatever its
					// type.
					ptxtWriter.WriteLine ("objVal.FilledObject (\"{0}\", pobjI.{0});", objM.Name);
				}

				// A required string therefore gets two checks. A required Name with MaxLength 50
				// emits FilledObject("Name", pobjI.Name) and then Filled("Name", pobjI.Name, 0,
				// 50).
				if (objM.Type == ValueTypes.String) {

					if (objM.Required) {

						ptxtWriter.Write ("\n\t\t\t");
						ptxtWriter.Write ("objVal.Filled (\"{0}\", pobjI.{0}", objM.Name);

					} else {

						ptxtWriter.Write ("\n\t\t\t");
						ptxtWriter.Write ("objVal.Verify (\"{0}\", pobjI.{0}", objM.Name);
					}

					if (objM.MinLength == null) { ptxtWriter.Write (", 0"); } 
					else { ptxtWriter.Write (", {0}", objM.MinLength.Value); }

					if (objM.MaxLength == null) { ptxtWriter.Write (", 0"); } 
					else { ptxtWriter.Write (", {0}", objM.MaxLength.Value); }

					// Only the raw RegEx is passed here; a member's RegExType does not appear in
					// the validation call.
					if (objM.RegEx != null) {

						ptxtWriter.Write (", @\"{0}\"", objM.RegEx.ToString ());
					}

					ptxtWriter.WriteLine (");");
				}
			}

			// Only required non-array custom members are validated here, with FilledObject. Array
			// links are saved separately through Insert_ArrayOf methods.
			foreach (XmlMember objM in pobjObject.CustomMembers) {

				// Each custom member is looked up so that array members can be told apart from
				// single references.
				objRI = SolGenerator.ObjectSetManager.GetObjectBy (objM);

				if (!objRI.IsArray && objM.Required) {
					
					ptxtWriter.Write ("\n\t\t\t");
					ptxtWriter.Write ("objVal.");

					// "Filled" and the next line's "Object" join to form a FilledObject call on
					// the reference.
					ptxtWriter.Write ("Filled");

					ptxtWriter.WriteLine ("Object (\"{0}\", pobjI.{0});", objM.Name);
				}
			}

			ptxtWriter.Write ("\n\t\t\t");
			ptxtWriter.Write ("BaseAdo{0}.InsertUpdate (ref pobjI);", pobjObject.Name);
			ptxtWriter.WriteLine ("\n\t\t}\n");

			#endregion
		}

		/// <summary>
		/// Emits Insert_ArrayOf{Member}, which links one instance of this object (A) with one
		/// element (B). A's ID is checked before B's, so when both are 0 the message names this
		/// object.
		/// </summary>
		private static void GenerateInsertArray (ref System.IO.TextWriter ptxtWriter, XmlObject pobjObject, 
			XmlMember pobjMember, XmlObject pobjExtRefObject)
		{
			#region Generate Insert Array Of 1 Member

			ptxtWriter.Write ("\n\t\t");
			ptxtWriter.Write ("public static void Insert_ArrayOf{0} ({1} pobjA, {2} pobjB)", 
				pobjMember.Name, pobjObject.Name, pobjExtRefObject.Name);
			ptxtWriter.Write ("\n\t\t{\n\t\t\t");

			ptxtWriter.Write ("if (pobjA.ID == 0)");
			ptxtWriter.Write ("\n\t\t\t{\n\t\t\t\t");
			ptxtWriter.Write ("throw new GenericException (GenericException.INVALID_ID, string.Format (\"El Identificador de {0} es invalido\"));", pobjObject.Name);
			ptxtWriter.Write ("\n\t\t\t}\n");

			// The second guard is written with no leading tab, so it starts at column 0 in the
			// generated file; the compiled result is the same.
			ptxtWriter.Write ("if (pobjB.ID == 0)");
			ptxtWriter.Write ("\n\t\t\t{\n\t\t\t\t");
			ptxtWriter.Write ("throw new GenericException (GenericException.INVALID_ID, string.Format (\"El Identificador de {0} es invalido\"));", pobjExtRefObject.Name);
			ptxtWriter.Write ("\n\t\t\t}\n");
			ptxtWriter.Write ("\n\t\t\t");

			ptxtWriter.Write ("BaseAdo{0}.Insert_ArrayOf{1} (pobjA, pobjB);", pobjObject.Name, pobjMember.Name);
			ptxtWriter.WriteLine ("\n\t\t}\n");

			#endregion
		}

		/// <summary>
		/// The generated method takes an element instance and deletes its array links through
		/// BaseAdo, so the guard message names the element type.
		/// </summary>
		private static void GenerateDeleteArrayByRef (ref System.IO.TextWriter ptxtWriter, XmlObject pobjObject, 
			XmlMember pobjMember, XmlObject pobjExtRefObject)
		{
			#region Generate Delete Array Of By Ref

			ptxtWriter.Write ("\n\t\t");
			ptxtWriter.Write ("public static void Delete_ArrayOf{0}By{1} ({1} pobjI)", pobjMember.Name, pobjExtRefObject.Name);
			ptxtWriter.Write ("\n\t\t{\n\t\t\t");

			ptxtWriter.Write ("if (pobjI.ID == 0)");
			ptxtWriter.Write ("\n\t\t\t{\n\t\t\t\t");
			ptxtWriter.Write ("throw new GenericException (GenericException.INVALID_ID, string.Format (\"El Identificador de {0} es invalido\"));", pobjExtRefObject.Name);
			ptxtWriter.Write ("\n\t\t\t}\n");
			ptxtWriter.Write ("\n\t\t\t");

			ptxtWriter.Write ("BaseAdo{0}.Delete_ArrayOf{1}By{2} (pobjI);", pobjObject.Name, pobjMember.Name, pobjExtRefObject.Name);
			ptxtWriter.WriteLine ("\n\t\t}\n");

			#endregion
		}

		/// <summary>
		/// The counterpart keyed by this object: the parameter type and the name suffix both use
		/// pobjObject.Name, and the BaseAdo call reuses {0} for both.
		/// </summary>
		private static void GenerateDeleteArrayBySelf (ref System.IO.TextWriter ptxtWriter, XmlObject pobjObject, 
			XmlMember pobjMember, XmlObject pobjExtRefObject)
		{
			#region Generate Delete Array Of By Self

			ptxtWriter.Write ("\n\t\t");
			ptxtWriter.Write ("public static void Delete_ArrayOf{0}By{1} ({1} pobjI)", pobjMember.Name, pobjObject.Name);
			ptxtWriter.Write ("\n\t\t{\n\t\t\t");

			ptxtWriter.Write ("if (pobjI.ID == 0)");
			ptxtWriter.Write ("\n\t\t\t{\n\t\t\t\t");
			ptxtWriter.Write ("throw new GenericException (GenericException.INVALID_ID, string.Format (\"El Identificador de {0} es invalido\"));", pobjObject.Name);
			ptxtWriter.Write ("\n\t\t\t}\n");
			ptxtWriter.Write ("\n\t\t\t");

			ptxtWriter.Write ("BaseAdo{0}.Delete_ArrayOf{1}By{0} (pobjI);", pobjObject.Name, pobjMember.Name);
			ptxtWriter.WriteLine ("\n\t\t}\n");

			#endregion
		}
	}
}
