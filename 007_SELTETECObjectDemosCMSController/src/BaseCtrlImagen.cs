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
    #region "BaseCtrlImagen"
    public class BaseCtrlImagen
    {
        #region "XML"
        /// <summary>
        /// Returns null for a null node. Otherwise it builds one Imagen per child node, in order,
        /// so a node with two children gives two entries.
        /// </summary>
        public static List<Imagen> InstanciateList(XmlNode pxmlXML, string pstrOwnerName)
        {
            if (pxmlXML == null) { return null; }
            List<Imagen> oRetorno = new List<Imagen>();

            foreach (XmlNode oNodo in pxmlXML.ChildNodes)
            {
                oRetorno.Add(Instanciate(oNodo, pstrOwnerName));
            }
            return oRetorno;
        }
        /// <summary>
        /// A null node gives null. Otherwise the nested Archivo is built first, then the three
        /// attributes.
        /// </summary>
        public static Imagen Instanciate(XmlNode pxmlXML, string pstrOwnerName)
        {
            if (pxmlXML == null) { return null; }

            XmlExtractor objExp = new XmlExtractor();
            objExp.ObjectName = "Imagen";
            objExp.ObjectOwnerName = pstrOwnerName;
            objExp.EvaluatedNode = pxmlXML;

            Imagen objReturn = new Imagen();
            // The Archivo is built through BaseCtrlArchivo, so its own Tema, Restrictores and
            // Usuario child elements are read too, with this Imagen as their owner. A missing
            // Archivo element leaves the property null.
            objReturn.Archivo = BaseCtrlArchivo.Instanciate(pxmlXML["Archivo"], objExp.ObjectFullName);
            // Ancho and Alto go through the UInt16 getter. All three attributes here pass true,
            // while Archivo passes false for its own EstaHabilitado.
            objReturn.Ancho = objExp.GetAttributeValueUInt16(true, "Ancho", "Ancho");
            objReturn.Alto = objExp.GetAttributeValueUInt16(true, "Alto", "Alto");
            objReturn.EstaHabilitado = objExp.GetAttributeValueBool(true, "EstaHabilitado", "EstaHabilitado");

            return objReturn;
        }
        #endregion

        #region "Datos"
        // Select
        public static List<Imagen> Select(Imagen pobjI, ref PaggingInfo pobjPagInfo, params string[] pstrCustomFields)
        {
            // There is no validation here. The arguments, including the ref paging info, go
            // straight to BaseAdoImagen.
            return BaseAdoImagen.Select(pobjI, ref pobjPagInfo, pstrCustomFields);
        }

        // SelectByID
        public static void SelectByID(ref Imagen pobjI)
        {
            // Validates ID
            if (pobjI.ID == 0)
            {
                // A zero ID throws INVALID_ID. Otherwise the ref instance is handed to
                // BaseAdoImagen to be filled in.
                throw new GenericException(GenericException.INVALID_ID, "El Identificador de Imagen es invalido");
            }

            // Selecting Instance
            BaseAdoImagen.SelectByID(ref pobjI);
        }

        // Delete
        public static void Delete(Imagen pobjI)
        {
            // Validates ID
            if (pobjI.ID == 0)
            {
                throw new GenericException(GenericException.INVALID_ID, "El Identificador de Imagen es invalido");
            }

            // Only the zero-ID check above guards this delete.
            BaseAdoImagen.DeleteByID(pobjI);
        }

        // InsertUpdate
        public static void InsertUpdate(ref Imagen pobjI)
        {
            // Validates Required Attributes
            Validate oValidator = new Validate();
            // Only presence is checked for the width, the height, the enabled flag and the
            // Archivo. There is no range check on Ancho or Alto, the nested Archivo is not run
            // through BaseCtrlArchivo.InsertUpdate, and a zero ID is not rejected.
            oValidator.FilledObject("Ancho", pobjI.Ancho);
            oValidator.FilledObject("Alto", pobjI.Alto);
            oValidator.FilledObject("EstaHabilitado", pobjI.EstaHabilitado);
            oValidator.FilledObject("Archivo", pobjI.Archivo);

            BaseAdoImagen.InsertUpdate(ref pobjI);
        }
        #endregion
    }
        #endregion
}
