/*
 * Builds Sexo entities from XML and guards the Sexo data-access calls. Instanciate reads
 * Abreviatura and Nombre as required attributes, and InsertUpdate applies the same bounds before
 * delegating to BaseAdoSexo. SelectByID and Delete throw GenericException with INVALID_ID when the
 * ID is 0.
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


	public class BaseCtrlSexo
	{

		#region "Instanciate"
		/// <summary>
		/// A null node gives null, a node without children gives an empty list, and every child
		/// node gives one Sexo.
		/// </summary>
		public static List<Sexo> InstanciateList(XmlNode pxmlXML, string pstrOwnerName)
		{
			List<Sexo> objList;
			if (pxmlXML == null) {
				return null;
			}

			objList	= new List<Sexo>();
			foreach (XmlNode objNode in pxmlXML.ChildNodes) {
				objList.Add(Instanciate(objNode, pstrOwnerName));
			}
			return objList;
		}
		public static Sexo Instanciate(XmlNode pxmlXML, string pstrOwnerName)
		{
			Sexo			objI;
			XmlExtractor	objTool;

			if (pxmlXML == null) {
				return null;
			}

			objTool					= new XmlExtractor();
			objTool.ObjectName		= "Sexo";
			objTool.ObjectOwnerName	= pstrOwnerName;
			objTool.EvaluatedNode	= pxmlXML;

			objI	= new Sexo();

			// Both attributes are passed true, matching the FilledObject plus Filled checks in
			// InsertUpdate, which use the same bounds.
			objI.Abreviatura	= objTool.GetAttributeValue(true, "Abreviatura", "Abreviatura", 0, 0);
			objI.Nombre	= objTool.GetAttributeValue(true, "Nombre", "Nombre", 0, 16);

			return objI;
		}
		#endregion

		#region "Select"
		/// <summary>
		/// There is no ID check here; pobjPagInfo is passed by ref so paging state set by
		/// BaseAdoSexo returns to the caller.
		/// </summary>
		public static List<Sexo> Select(Sexo pobjI, ref PaggingInfo pobjPagInfo, params string[] pstrCustomFields)
		{
			return SELTETEC.Object.Demos.General.DataAccesses.BaseAdoSexo.Select(pobjI, ref pobjPagInfo, pstrCustomFields);
		}

		public static void SelectByID(ref Sexo pobjI)
		{
			if (pobjI.ID == 0) { throw new GenericException(GenericException.INVALID_ID, string.Format("El Identificador de Sexo es invalido")); }
			SELTETEC.Object.Demos.General.DataAccesses.BaseAdoSexo.SelectByID(ref pobjI);
		}
		#endregion

		#region "Delete"
		public static void Delete(Sexo pobjI)
		{
			if (pobjI.ID == 0) { throw new GenericException(GenericException.INVALID_ID, string.Format("El Identificador de Sexo es invalido")); }
			SELTETEC.Object.Demos.General.DataAccesses.BaseAdoSexo.DeleteByID(pobjI);
		}
		#endregion

		#region "InsertUpdate"
		/// <summary>
		/// The checks run before the save, and pobjI is passed by ref so any assignment made during
		/// BaseAdoSexo.InsertUpdate reaches the caller.
		/// </summary>
		public static void InsertUpdate(ref Sexo pobjI)
		{
			Validate objToolVal;

			objToolVal	= new Validate();

			objToolVal.FilledObject("Abreviatura", pobjI.Abreviatura);
			objToolVal.Filled("Abreviatura", pobjI.Abreviatura, 0, 0);
			objToolVal.FilledObject("Nombre", pobjI.Nombre);
			objToolVal.Filled("Nombre", pobjI.Nombre, 0, 16);

			SELTETEC.Object.Demos.General.DataAccesses.BaseAdoSexo.InsertUpdate(ref pobjI);
		}
		#endregion
	}
}
