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
    #region "BaseCtrlTema"
    public class BaseCtrlTema
    {
        #region "XML"
        /// <summary>
        /// Returns null for a null node. Otherwise it builds one Tema per child node, in document
        /// order.
        /// </summary>
        public static List<Tema> InstanciateList(XmlNode pxmlXML, string pstrOwnerName)
        {
            if (pxmlXML == null) { return null; }
            List<Tema> oRetorno = new List<Tema>();

            foreach (XmlNode oNodo in pxmlXML.ChildNodes)
            {
                oRetorno.Add(Instanciate(oNodo, pstrOwnerName));
            }
            return oRetorno;
        }
        /// <summary>
        /// A null node gives null, which is how an Archivo with no Tema element ends up with a null
        /// Tema. Only Nombre is read.
        /// </summary>
        public static Tema Instanciate(XmlNode pxmlXML, string pstrOwnerName)
        {
            if (pxmlXML == null) { return null; }

            XmlExtractor objExp = new XmlExtractor();
            objExp.ObjectName = "Tema";
            objExp.ObjectOwnerName = pstrOwnerName;
            objExp.EvaluatedNode = pxmlXML;

            Tema objReturn = new Tema();
            // The 0..150 bounds match the Filled check in InsertUpdate.
            objReturn.Nombre = objExp.GetAttributeValue(true, "Nombre", "Nombre", 0, 150);

            return objReturn;
        }
        #endregion

        #region "Datos"
        // Select
        public static List<Tema> Select(Tema pobjI, ref PaggingInfo pobjPagInfo, params string[] pstrCustomFields)
        {
            // There is no validation here. The query arguments and the ref paging info go straight
            // to BaseAdoTema.
            return BaseAdoTema.Select(pobjI, ref pobjPagInfo, pstrCustomFields);
        }

        // SelectByID
        public static void SelectByID(ref Tema pobjI)
        {
            // Validates ID
            if (pobjI.ID == 0)
            {
                // A zero ID throws INVALID_ID before the ref instance reaches the data layer.
                throw new GenericException(GenericException.INVALID_ID, "El Identificador de Tema es invalido");
            }

            // Selecting Instance
            BaseAdoTema.SelectByID(ref pobjI);
        }

        // Delete
        public static void Delete(Tema pobjI)
        {
            // Validates ID
            if (pobjI.ID == 0)
            {
                throw new GenericException(GenericException.INVALID_ID, "El Identificador de Tema es invalido");
            }

            // Only the zero-ID check above guards this delete.
            BaseAdoTema.DeleteByID(pobjI);
        }

        // InsertUpdate
        public static void InsertUpdate(ref Tema pobjI)
        {
            // Validates Required Attributes
            Validate oValidator = new Validate();
            // Nombre must be present and within 0..150. There is no ID check, so a zero ID reaches
            // BaseAdoTema.InsertUpdate.
            oValidator.FilledObject("Nombre", pobjI.Nombre);
            oValidator.Filled("Nombre", pobjI.Nombre, 0, 150);

            BaseAdoTema.InsertUpdate(ref pobjI);
        }
        #endregion
    }
    #endregion
}
