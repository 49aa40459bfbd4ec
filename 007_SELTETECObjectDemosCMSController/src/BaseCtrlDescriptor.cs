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
    #region "BaseCtrlDescriptor"
    public class BaseCtrlDescriptor
    {
        #region "XML"
        /// <summary>
        /// Returns null for a null node. Otherwise it builds one Descriptor per child node, in
        /// document order, through Instanciate.
        /// </summary>
        public static List<Descriptor> InstanciateList(XmlNode pxmlXML, string pstrOwnerName)
        {
            if (pxmlXML == null) { return null; }
            List<Descriptor> oRetorno = new List<Descriptor>();

            foreach (XmlNode oNodo in pxmlXML.ChildNodes)
            {
                oRetorno.Add(Instanciate(oNodo, pstrOwnerName));
            }
            return oRetorno;
        }
        /// <summary>
        /// A null node gives null. BaseCtrlRestrictor passes the result of its Descriptor child
        /// lookup straight in, so a Restrictor with no Descriptor element gets a null Descriptor.
        /// </summary>
        public static Descriptor Instanciate(XmlNode pxmlXML, string pstrOwnerName)
        {
            if (pxmlXML == null) { return null; }

            XmlExtractor objExp = new XmlExtractor();
            objExp.ObjectName = "Descriptor";
            objExp.ObjectOwnerName = pstrOwnerName;
            objExp.EvaluatedNode = pxmlXML;

            Descriptor objReturn = new Descriptor();
            // Nombre is read with the bounds 0 and 150, the same bounds InsertUpdate checks.
            objReturn.Nombre = objExp.GetAttributeValue(true, "Nombre", "Nombre", 0, 150);

            return objReturn;
        }
        #endregion

        #region "Datos"
        // Select
        public static List<Descriptor> Select(Descriptor pobjI, ref PaggingInfo pobjPagInfo, params string[] pstrCustomFields)
        {
            // There is no validation here. The query arguments and the ref paging info pass
            // straight to BaseAdoDescriptor.
            return BaseAdoDescriptor.Select(pobjI, ref pobjPagInfo, pstrCustomFields);
        }

        // SelectByID
        public static void SelectByID(ref Descriptor pobjI)
        {
            // Validates ID
            if (pobjI.ID == 0)
            {
                // A zero ID throws INVALID_ID before the data layer is reached. The instance is
                // passed by ref so the data layer can fill it in.
                throw new GenericException(GenericException.INVALID_ID, "El Identificador de Descriptor es invalido");
            }

            // Selecting Instance
            BaseAdoDescriptor.SelectByID(ref pobjI);
        }

        // Delete
        public static void Delete(Descriptor pobjI)
        {
            // Validates ID
            if (pobjI.ID == 0)
            {
                throw new GenericException(GenericException.INVALID_ID, "El Identificador de Descriptor es invalido");
            }

            // Only the zero-ID check guards this delete.
            BaseAdoDescriptor.DeleteByID(pobjI);
        }

        // InsertUpdate
        public static void InsertUpdate(ref Descriptor pobjI)
        {
            // Validates Required Attributes
            Validate oValidator = new Validate();
            // Nombre must be present and must satisfy Filled with the 0..150 bounds used by
            // Instanciate. There is no ID check, so a zero ID reaches
            // BaseAdoDescriptor.InsertUpdate.
            oValidator.FilledObject("Nombre", pobjI.Nombre);
            oValidator.Filled("Nombre", pobjI.Nombre, 0, 150);

            BaseAdoDescriptor.InsertUpdate(ref pobjI);
        }
        #endregion
    }
        #endregion
}
