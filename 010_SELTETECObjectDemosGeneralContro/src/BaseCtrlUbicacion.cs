/*
 * Builds Ubicacion entities from XML and guards the Ubicacion data-access calls. Persona's
 * controller reaches InstanciateList through its Ubicaciones element, so each child node there
 * becomes one Ubicacion owned by the Persona's full name. Direccion and Telefono are optional text
 * with length bounds. EsLaPrincipal and EstaHabilitado are required flags, both when read from XML
 * and when checked before InsertUpdate.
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


	public class BaseCtrlUbicacion
	{

		#region "Instanciate"
		/// <summary>
		/// A null node gives null, and an Ubicaciones element without children gives an empty list.
		/// </summary>
		public static List<Ubicacion> InstanciateList(XmlNode pxmlXML, string pstrOwnerName)
		{
			List<Ubicacion> objList;
			if (pxmlXML == null) {
				return null;
			}

			objList	= new List<Ubicacion>();
			foreach (XmlNode objNode in pxmlXML.ChildNodes) {
				objList.Add(Instanciate(objNode, pstrOwnerName));
			}
			return objList;
		}
		public static Ubicacion Instanciate(XmlNode pxmlXML, string pstrOwnerName)
		{
			Ubicacion			objI;
			XmlExtractor	objTool;

			if (pxmlXML == null) {
				return null;
			}

			objTool					= new XmlExtractor();
			objTool.ObjectName		= "Ubicacion";
			objTool.ObjectOwnerName	= pstrOwnerName;
			objTool.EvaluatedNode	= pxmlXML;

			objI	= new Ubicacion();

			// False here matches Verify in InsertUpdate, which uses the same bounds: 5 to 40 for
			// Direccion and 5 to 15 for Telefono, without the FilledObject check the flags get.
			objI.Direccion	= objTool.GetAttributeValue(false, "Direccion", "Direccion", 5, 40);
			objI.Telefono	= objTool.GetAttributeValue(false, "Telefono", "Telefono", 5, 15);
			objI.EsLaPrincipal	= objTool.GetAttributeValueBool(true, "EsLaPrincipal", "EsLaPrincipal");
			objI.EstaHabilitado	= objTool.GetAttributeValueBool(true, "EstaHabilitado", "EstaHabilitado");
			return objI;
		}
		#endregion


		#region "Select"
		public static List<Ubicacion> Select(Ubicacion pobjI, ref PaggingInfo pobjPagInfo, params string[] pstrCustomFields)
		{
			return SELTETEC.Object.Demos.General.DataAccesses.BaseAdoUbicacion.Select(pobjI, ref pobjPagInfo, pstrCustomFields);
		}

		/// <summary>
		/// Rejects an ID of 0 with GenericException; pobjI is passed by ref so the caller sees what
		/// BaseAdoUbicacion assigns.
		/// </summary>
		public static void SelectByID(ref Ubicacion pobjI)
		{
			if (pobjI.ID == 0) { throw new GenericException(GenericException.INVALID_ID, string.Format("El Identificador de Ubicacion es invalido")); }
			SELTETEC.Object.Demos.General.DataAccesses.BaseAdoUbicacion.SelectByID(ref pobjI);
		}
		#endregion

		#region "Delete"
		public static void Delete(Ubicacion pobjI)
		{
			if (pobjI.ID == 0) { throw new GenericException(GenericException.INVALID_ID, string.Format("El Identificador de Ubicacion es invalido")); }
			SELTETEC.Object.Demos.General.DataAccesses.BaseAdoUbicacion.DeleteByID(pobjI);
		}
		#endregion

		#region "InsertUpdate"
		public static void InsertUpdate(ref Ubicacion pobjI)
		{
			Validate objToolVal;

			objToolVal	= new Validate();

			objToolVal.Verify("Direccion", pobjI.Direccion, 5, 40);
			objToolVal.Verify("Telefono", pobjI.Telefono, 5, 15);
			objToolVal.FilledObject("EsLaPrincipal", pobjI.EsLaPrincipal);
			objToolVal.FilledObject("EstaHabilitado", pobjI.EstaHabilitado);

			SELTETEC.Object.Demos.General.DataAccesses.BaseAdoUbicacion.InsertUpdate(ref pobjI);
		}
		#endregion
	}
}
