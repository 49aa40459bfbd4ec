/*
 * Builds Persona entities from XML and guards every call into the Persona data-access layer.
 * Instanciate reads the scalar attributes through one XmlExtractor. It hands the
 * TipoIdentificacion, Sexo and Ubicaciones child elements to the matching controllers, passing its
 * own ObjectFullName as their owner name. The query, delete and many-to-many methods throw
 * GenericException with INVALID_ID when an entity ID is 0, before delegating to BaseAdoPersona.
 * InsertUpdate applies the same length and pattern rules that Instanciate applies to XML before
 * handing the entity to BaseAdoPersona.
 */
#pragma warning disable 0108
namespace SELTETEC.Object.Demos.General.Controllers {
    #pragma warning restore 0108

	using System;
	using System.Data;
	using System.Xml;
	using System.Collections.Generic;
	using SELTETEC.Object.Demos.General.Entities;
	using SELTETEC.General.Util.General;


	public class BaseCtrlPersona
	{

		#region "Instanciate"
		/// <summary>
		/// Returns null when the node is null and an empty list when it has no children. Otherwise
		/// it returns one Persona per child node, in document order, since Instanciate only returns
		/// null for a null node.
		/// </summary>
		public static List<Persona> InstanciateList(XmlNode pxmlXML, string pstrOwnerName)
		{
			List<Persona> objList;
			if (pxmlXML == null) {
				return null;
			}

			objList	= new List<Persona>();
			foreach (XmlNode objNode in pxmlXML.ChildNodes) {
				objList.Add(Instanciate(objNode, pstrOwnerName));
			}
			return objList;
		}
		public static Persona Instanciate(XmlNode pxmlXML, string pstrOwnerName)
		{
			Persona			objI;
			XmlExtractor	objTool;

			if (pxmlXML == null) {
				return null;
			}

			// The extractor carries the object and owner names along with the node being read; its
			// ObjectFullName becomes the owner name for the nested controllers below.
			objTool					= new XmlExtractor();
			objTool.ObjectName		= "Persona";
			objTool.ObjectOwnerName	= pstrOwnerName;
			objTool.EvaluatedNode	= pxmlXML;

			objI	= new Persona();

			// The XmlNode indexer returns the first child element with that name or null, so a
			// missing element leaves TipoIdentificacion null rather than failing here.
			objI.TipoIdentificacion	= BaseCtrlTipoIdentificacion.Instanciate(pxmlXML["TipoIdentificacion"], objTool.ObjectFullName);
			// The attributes passed true here are the ones InsertUpdate checks with FilledObject,
			// and the bounds and patterns match its checks. For example "12345678" matches the
			// digit pattern, while "1234-5678" does not because of the dash.
			objI.NumeroIdentificacion	= objTool.GetAttributeValue(true, "NumeroIdentificacion", "NumeroIdentificacion", 6, 17, @"^\d{1,15}$");
			// The name pattern allows ASCII letters, accented vowels, ñ, periods, whitespace and
			// ampersands, so "Ana María" matches and a name containing an apostrophe does not.
			objI.PrimerNombre	= objTool.GetAttributeValue(true, "PrimerNombre", "PrimerNombre", 3, 30, @"^[A-Za-záéíóúñÁÉÍÓÚÑ.\s\&]*$");
			objI.SegundoNombre	= objTool.GetAttributeValue(false, "SegundoNombre", "SegundoNombre", 3, 30, @"^[A-Za-záéíóúñÁÉÍÓÚÑ.\s\&]*$");
			objI.PrimerApellido	= objTool.GetAttributeValue(true, "PrimerApellido", "PrimerApellido", 3, 30, @"^[A-Za-záéíóúñÁÉÍÓÚÑ.\s\&]*$");
			objI.SegundoApellido	= objTool.GetAttributeValue(false, "SegundoApellido", "SegundoApellido", 3, 30, @"^[A-Za-záéíóúñÁÉÍÓÚÑ.\s\&]*$");
			objI.CorreoElectronico	= objTool.GetAttributeValue(true, "CorreoElectronico", "CorreoElectronico", 1, 150, @"^[a-z0-9!#$%&'*+/=?^_`{|}~-]+(?:\.[a-z0-9!#$%&'*+/=?^_`{|}~-]+)*@(?:[a-z0-9](?:[a-z0-9-]*[a-z0-9])?\.)+[a-z0-9](?:[a-z0-9-]*[a-z0-9])?$");
			objI.FechaNacimiento	= objTool.GetAttributeValueDateTime(false, "FechaNacimiento", "FechaNacimiento");
			objI.Sexo			= BaseCtrlSexo.Instanciate(pxmlXML["Sexo"], objTool.ObjectFullName);
			// Each child of the Ubicaciones element becomes one Ubicacion; without that element
			// the list is null, not empty.
			objI.Ubicaciones = BaseCtrlUbicacion.InstanciateList(pxmlXML["Ubicaciones"], objTool.ObjectFullName);
			objI.EstaHabilitado	= objTool.GetAttributeValueBool(true, "EstaHabilitado", "EstaHabilitado");

			return objI;
		}
		#endregion


		#region "Select Array"
		public static List<Ubicacion> SelectRefArrayOf_Ubicaciones_By_Persona(Persona pobjI)
		{
			if (pobjI.ID == 0) { throw new GenericException(GenericException.INVALID_ID, string.Format("El Identificador de Persona es invalido")); }
			return SELTETEC.Object.Demos.General.DataAccesses.BaseAdoPersona.SelectRefArrayOf_Ubicaciones_By_Persona(pobjI);
		}


		public static List<Persona> SelectSelfArrayOf_Persona_By_Ubicaciones(Ubicacion pobjRI)
		{
			if (pobjRI.ID == 0) { throw new GenericException(GenericException.INVALID_ID, string.Format("El Identificador de Ubicacion es invalido")); }
			return SELTETEC.Object.Demos.General.DataAccesses.BaseAdoPersona.SelectSelfArrayOf_Persona_By_Ubicaciones(pobjRI);
		}
		#endregion


		#region "Select"
		/// <summary>
		/// There is no ID check here. The entity and custom field names go straight to
		/// BaseAdoPersona, and pobjPagInfo is passed by ref so paging changes made there reach the
		/// caller.
		/// </summary>
		public static List<Persona> Select(Persona pobjI, ref PaggingInfo pobjPagInfo, params string[] pstrCustomFields)
		{
			return SELTETEC.Object.Demos.General.DataAccesses.BaseAdoPersona.Select(pobjI, ref pobjPagInfo, pstrCustomFields);
		}

		/// <summary>
		/// Passed by ref so whatever the data-access call assigns to pobjI is visible to the
		/// caller.
		/// </summary>
		public static void SelectByID(ref Persona pobjI)
		{
			if (pobjI.ID == 0) { throw new GenericException(GenericException.INVALID_ID, string.Format("El Identificador de Persona es invalido")); }
			SELTETEC.Object.Demos.General.DataAccesses.BaseAdoPersona.SelectByID(ref pobjI);
		}
		#endregion


		#region "Delete Array (of) MxN"
		public static void Delete_ArrayOfUbicacionesByUbicacion(Ubicacion pobjI)
		{
			if (pobjI.ID == 0) { throw new GenericException(GenericException.INVALID_ID, string.Format("El Identificador de Ubicacion es invalido")); }
			SELTETEC.Object.Demos.General.DataAccesses.BaseAdoPersona.Delete_ArrayOfUbicacionesByUbicacion(pobjI);
		}


		public static void Delete_ArrayOfUbicacionesByPersona(Persona pobjI)
		{
			if (pobjI.ID == 0) { throw new GenericException(GenericException.INVALID_ID, string.Format("El Identificador de Persona es invalido")); }
			SELTETEC.Object.Demos.General.DataAccesses.BaseAdoPersona.Delete_ArrayOfUbicacionesByPersona(pobjI);
		}
		#endregion


		#region "Insert Array (of) MxN"
		/// <summary>
		/// Persona is checked first, so when both IDs are 0 the exception names Persona; the link
		/// reaches BaseAdoPersona only once both IDs are non-zero.
		/// </summary>
		public static void Insert_ArrayOfUbicaciones(Persona pobjA, Ubicacion pobjB)
		{
			if (pobjA.ID == 0) { throw new GenericException(GenericException.INVALID_ID, string.Format("El Identificador de Persona es invalido")); }
			if (pobjB.ID == 0) { throw new GenericException(GenericException.INVALID_ID, string.Format("El Identificador de Ubicacion es invalido")); }
			SELTETEC.Object.Demos.General.DataAccesses.BaseAdoPersona.Insert_ArrayOfUbicaciones(pobjA, pobjB);
		}
		#endregion


		#region "Delete"
		public static void Delete(Persona pobjI)
		{
			if (pobjI.ID == 0) { throw new GenericException(GenericException.INVALID_ID, string.Format("El Identificador de Persona es invalido")); }
			SELTETEC.Object.Demos.General.DataAccesses.BaseAdoPersona.DeleteByID(pobjI);
		}
		#endregion


		#region "InsertUpdate"
		/// <summary>
		/// Required fields get FilledObject and then Filled; the optional second names get only
		/// Verify, with the same bounds and pattern. FechaNacimiento and Ubicaciones are not
		/// checked here.
		/// </summary>
		public static void InsertUpdate(ref Persona pobjI)
		{
			Validate objToolVal;

			objToolVal	= new Validate();

			objToolVal.FilledObject("NumeroIdentificacion", pobjI.NumeroIdentificacion);
			objToolVal.Filled("NumeroIdentificacion", pobjI.NumeroIdentificacion, 6, 17, @"^\d{1,15}$");
			objToolVal.FilledObject("PrimerNombre", pobjI.PrimerNombre);
			objToolVal.Filled("PrimerNombre", pobjI.PrimerNombre, 3, 30, @"^[A-Za-záéíóúñÁÉÍÓÚÑ.\s\&]*$");
			objToolVal.Verify("SegundoNombre", pobjI.SegundoNombre, 3, 30, @"^[A-Za-záéíóúñÁÉÍÓÚÑ.\s\&]*$");
			objToolVal.FilledObject("PrimerApellido", pobjI.PrimerApellido);
			objToolVal.Filled("PrimerApellido", pobjI.PrimerApellido, 3, 30, @"^[A-Za-záéíóúñÁÉÍÓÚÑ.\s\&]*$");
			objToolVal.Verify("SegundoApellido", pobjI.SegundoApellido, 3, 30, @"^[A-Za-záéíóúñÁÉÍÓÚÑ.\s\&]*$");
			objToolVal.FilledObject("CorreoElectronico", pobjI.CorreoElectronico);
			objToolVal.Filled("CorreoElectronico", pobjI.CorreoElectronico, 1, 150, @"^[a-z0-9!#$%&'*+/=?^_`{|}~-]+(?:\.[a-z0-9!#$%&'*+/=?^_`{|}~-]+)*@(?:[a-z0-9](?:[a-z0-9-]*[a-z0-9])?\.)+[a-z0-9](?:[a-z0-9-]*[a-z0-9])?$");
			objToolVal.FilledObject("EstaHabilitado", pobjI.EstaHabilitado);
			objToolVal.FilledObject("TipoIdentificacion", pobjI.TipoIdentificacion);
			objToolVal.FilledObject("Sexo", pobjI.Sexo);

			SELTETEC.Object.Demos.General.DataAccesses.BaseAdoPersona.InsertUpdate(ref pobjI);
		}
		#endregion
	}
}
