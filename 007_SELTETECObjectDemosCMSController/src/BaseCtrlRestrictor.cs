// Imports
#region "Usings"
using System;
using System.Xml;
using System.Collections.Generic;
using SELTETEC.General.Util.General;
using SELTETEC.Object.Demos.CMS.Entities;
using SELTETEC.Object.Demos.CMS.DataAccesses;
#endregion

namespace SELTETEC.Object.Demos.CMS.Controllers
{
    // Controller
    #region "BaseCtrlRestrictor"
    public class BaseCtrlRestrictor
    {
        #region "XML"
        /// <summary>
        /// Returns null for a null node. Otherwise it builds one Restrictor per child node, in
        /// order. BaseCtrlArchivo uses this method for its Restrictores element.
        /// </summary>
        public static List<Restrictor> InstanciateList(XmlNode pxmlXML, string pstrOwnerName)
        {
            if (pxmlXML == null) { return null; }
            List<Restrictor> oRetorno = new List<Restrictor>();

            foreach (XmlNode oNodo in pxmlXML.ChildNodes)
            {
                oRetorno.Add(Instanciate(oNodo, pstrOwnerName));
            }
            return oRetorno;
        }
        /// <summary>
        /// A null node gives null. Otherwise the Descriptor child is built first, then Nombre is
        /// read.
        /// </summary>
        public static Restrictor Instanciate(XmlNode pxmlXML, string pstrOwnerName)
        {
            if (pxmlXML == null) { return null; }

            XmlExtractor objExp = new XmlExtractor();
            objExp.ObjectName = "Restrictor";
            objExp.ObjectOwnerName = pstrOwnerName;
            objExp.EvaluatedNode = pxmlXML;

            Restrictor objReturn = new Restrictor();
            // The indexer returns the first Descriptor child element or null.
            // BaseCtrlDescriptor.Instanciate turns a null node into a null Descriptor, and
            // InsertUpdate later rejects that through FilledObject.
            objReturn.Descriptor = BaseCtrlDescriptor.Instanciate(pxmlXML["Descriptor"], objExp.ObjectFullName);
            // The 0..150 bounds match the Filled check in InsertUpdate.
            objReturn.Nombre = objExp.GetAttributeValue(true, "Nombre", "Nombre", 0, 150);

            return objReturn;
        }
        #endregion

        #region "Datos"
        // Select
        public static List<Restrictor> Select(Restrictor pobjI, ref PaggingInfo pobjPagInfo, params string[] pstrCustomFields)
        {
            // There is no validation here. The arguments and the ref paging info pass straight to
            // BaseAdoRestrictor.
            return BaseAdoRestrictor.Select(pobjI, ref pobjPagInfo, pstrCustomFields);
        }

        // SelectByID
        public static void SelectByID(ref Restrictor pobjI)
        {
            // Validates ID
            if (pobjI.ID == 0)
            {
                // A zero ID throws before the ref instance reaches the data layer.
                throw new GenericException(GenericException.INVALID_ID, "El Identificador de Restrictor es invalido");
            }

            // Selecting Instance
            BaseAdoRestrictor.SelectByID(ref pobjI);
        }

        // Delete
        public static void Delete(Restrictor pobjI)
        {
            // Validates ID
            if (pobjI.ID == 0)
            {
                throw new GenericException(GenericException.INVALID_ID, "El Identificador de Restrictor es invalido");
            }

            // Only the zero-ID check guards this delete. Links from Archivo records are handled
            // separately, by BaseCtrlArchivo.Delete_ArrayOfRestrictoresByRestrictor.
            BaseAdoRestrictor.DeleteByID(pobjI);
        }

        // InsertUpdate
        public static void InsertUpdate(ref Restrictor pobjI)
        {
            // Validates Required Attributes
            Validate oValidator = new Validate();
            // Nombre must be present and within 0..150, and a Descriptor must be attached. There
            // is no ID check, so a zero ID reaches BaseAdoRestrictor.InsertUpdate.
            oValidator.FilledObject("Nombre", pobjI.Nombre);
            oValidator.Filled("Nombre", pobjI.Nombre, 0, 150);
            oValidator.FilledObject("Descriptor", pobjI.Descriptor);

            BaseAdoRestrictor.InsertUpdate(ref pobjI);
        }
        #endregion
    }
        #endregion
}
