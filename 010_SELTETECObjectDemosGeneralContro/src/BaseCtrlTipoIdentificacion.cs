/*
 * Builds TipoIdentificacion entities from XML and guards the TipoIdentificacion data-access calls.
 * Persona's controller calls Instanciate for its nested TipoIdentificacion element, passing its
 * own full name as the owner. Abreviatura is read and validated with bounds 2 and 3, and Nombre
 * with 0 and 16, both as required. SelectByID and Delete reject an ID of 0 with GenericException
 * before delegating.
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


	public class BaseCtrlTipoIdentificacion
	{

		#region "Instanciate"
		/// <summary>
		/// A null node gives null; otherwise the list has one entry per child node, in document
		/// order.
		/// </summary>
		public static List<TipoIdentificacion> InstanciateList(XmlNode pxmlXML, string pstrOwnerName)
		{
			List<TipoIdentificacion> objList;
			if (pxmlXML == null) {
				return null;
			}

			objList	= new List<TipoIdentificacion>();
			foreach (XmlNode objNode in pxmlXML.ChildNodes) {
				objList.Add(Instanciate(objNode, pstrOwnerName));
			}
			return objList;
		}
		public static TipoIdentificacion Instanciate(XmlNode pxmlXML, string pstrOwnerName)
		{
			TipoIdentificacion			objI;
			XmlExtractor	objTool;

			if (pxmlXML == null) {
				return null;
			}

			objTool					= new XmlExtractor();
			objTool.ObjectName		= "TipoIdentificacion";
			objTool.ObjectOwnerName	= pstrOwnerName;
			objTool.EvaluatedNode	= pxmlXML;

			objI	= new TipoIdentificacion();

			// These are the same bounds as the Filled checks in InsertUpdate, so an abbreviation
			// loaded from XML is held to the rule applied on save.
			objI.Abreviatura	= objTool.GetAttributeValue(true, "Abreviatura", "Abreviatura", 2, 3);
			objI.Nombre	= objTool.GetAttributeValue(true, "Nombre", "Nombre", 0, 16);

			return objI;
		}
		#endregion


		#region "Select"
		public static List<TipoIdentificacion> Select(TipoIdentificacion pobjI, ref PaggingInfo pobjPagInfo, params string[] pstrCustomFields)
		{
			return SELTETEC.Object.Demos.General.DataAccesses.BaseAdoTipoIdentificacion.Select(pobjI, ref pobjPagInfo, pstrCustomFields);
		}

		public static void SelectByID(ref TipoIdentificacion pobjI)
		{
			if (pobjI.ID == 0) { throw new GenericException(GenericException.INVALID_ID, string.Format("El Identificador de TipoIdentificacion es invalido")); }
			SELTETEC.Object.Demos.General.DataAccesses.BaseAdoTipoIdentificacion.SelectByID(ref pobjI);
		}

		/// <summary>
		/// Unlike Select, this takes no filter or paging object and forwards straight to
		/// BaseAdoTipoIdentificacion.SelectList.
		/// </summary>
		public static List<TipoIdentificacion> SelectList()
		{
			return SELTETEC.Object.Demos.General.DataAccesses.BaseAdoTipoIdentificacion.SelectList();
		}
		#endregion


		#region "Delete"
		public static void Delete(TipoIdentificacion pobjI)
		{
			if (pobjI.ID == 0) { throw new GenericException(GenericException.INVALID_ID, string.Format("El Identificador de TipoIdentificacion es invalido")); }
			SELTETEC.Object.Demos.General.DataAccesses.BaseAdoTipoIdentificacion.DeleteByID(pobjI);
		}
		#endregion


		#region "InsertUpdate"
		/// <summary>
		/// Each field gets FilledObject before Filled. BaseAdoTipoIdentificacion.InsertUpdate is
		/// called after all four checks and receives pobjI by ref.
		/// </summary>
		public static void InsertUpdate(ref TipoIdentificacion pobjI)
		{
			Validate objToolVal;

			objToolVal	= new Validate();

			objToolVal.FilledObject("Abreviatura", pobjI.Abreviatura);
			objToolVal.Filled("Abreviatura", pobjI.Abreviatura, 2, 3);
			objToolVal.FilledObject("Nombre", pobjI.Nombre);
			objToolVal.Filled("Nombre", pobjI.Nombre, 0, 16);

			SELTETEC.Object.Demos.General.DataAccesses.BaseAdoTipoIdentificacion.InsertUpdate(ref pobjI);
		}
		#endregion
	}
}
