// Imports
#region "Usings"
using System;
using System.Xml;
using System.Collections.Generic;
using SELTETEC.General.Util.General;
using SELTETEC.Object.Demos.CMS.Entities;
using SELTETEC.Object.Demos.Seguridad.Controllers;
using SELTETEC.Object.Demos.CMS.DataAccesses;
#endregion

namespace SELTETEC.Object.Demos.CMS.Controllers
{
    // Controller
    #region "BaseCtrlArchivo"
    public class BaseCtrlArchivo
    {
        #region "XML"
        /// <summary>
        /// Builds one Archivo per child of the given node, in document order. A null node gives
        /// null, not an empty list. A node with three children gives a list of three, because
        /// ChildNodes includes every child node type and Instanciate never returns null for a
        /// non-null node.
        /// </summary>
        public static List<Archivo> InstanciateList(XmlNode pxmlXML, string pstrOwnerName)
        {
            if (pxmlXML == null) { return null; }
            List<Archivo> oRetorno = new List<Archivo>();

            foreach (XmlNode oNodo in pxmlXML.ChildNodes)
            {
                oRetorno.Add(Instanciate(oNodo, pstrOwnerName));
            }
            return oRetorno;
        }
        public static Archivo Instanciate(XmlNode pxmlXML, string pstrOwnerName)
        {
            if (pxmlXML == null) { return null; }

            // The extractor gets this object's name and owner before any attribute is read. Its
            // ObjectFullName is then passed as the owner to each nested builder below, so nested
            // objects are reported under this Archivo.
            XmlExtractor objExp = new XmlExtractor();
            objExp.ObjectName = "Archivo";
            objExp.ObjectOwnerName = pstrOwnerName;
            objExp.EvaluatedNode = pxmlXML;

            Archivo objReturn = new Archivo();
            // The XmlNode indexer returns the first child element named Tema, or null. A missing
            // element leaves Tema null, because BaseCtrlTema.Instanciate returns null for a null
            // node.
            objReturn.Tema = BaseCtrlTema.Instanciate(pxmlXML["Tema"], objExp.ObjectFullName);
            // The bounds 3 and 256 are the same ones InsertUpdate checks, so a change to the
            // allowed length belongs in both places.
            objReturn.UbicacionArchivo = objExp.GetAttributeValue(true, "UbicacionArchivo", "UbicacionArchivo", 3, 256);
            objReturn.TamanoKiloBytes = objExp.GetAttributeValueDouble(true, "TamanoKiloBytes", "TamanoKiloBytes");
            objReturn.Titulo = objExp.GetAttributeValue(true, "Titulo", "Titulo", 0, 200);
            // Descripcion and EstaHabilitado pass false as the first argument, where the other
            // attributes pass true. InsertUpdate likewise checks Descripcion only with Verify and
            // never requires it to be filled.
            objReturn.Descripcion = objExp.GetAttributeValue(false, "Descripcion", "Descripcion", 0, 500);
            // Each child of a Restrictores element becomes one Restrictor. Without that element
            // the list is null rather than empty.
            objReturn.Restrictores = BaseCtrlRestrictor.InstanciateList(pxmlXML["Restrictores"], objExp.ObjectFullName);
            objReturn.EstaHabilitado = objExp.GetAttributeValueBool(false, "EstaHabilitado", "EstaHabilitado");
            // Usuario is built by the security module's controller, with the same owner chaining
            // as Tema.
            objReturn.Usuario = SELTETEC.Object.Demos.Seguridad.Controllers.BaseCtrlUsuario.Instanciate(pxmlXML["Usuario"], objExp.ObjectFullName);

            return objReturn;
        }
        #endregion

        #region "Enlaces"
        // SelectRefArrayOf_Restrictores_By_Archivo
        public static List<Restrictor> SelectRefArrayOf_Restrictores_By_Archivo(Archivo pobjI)
        {
            // Validates ID
            if (pobjI.ID == 0)
            {
                // A zero ID is rejected before BaseAdoArchivo is called, with the INVALID_ID code
                // that every ID check in these controllers uses.
                throw new GenericException(GenericException.INVALID_ID, "El Identificador de Archivo es invalido");
            }

            return BaseAdoArchivo.SelectRefArrayOf_Restrictores_By_Archivo(pobjI);
        }

        // SelectSelfArrayOf_Archivo_By_Restrictores
        public static List<Archivo> SelectSelfArrayOf_Archivo_By_Restrictores(Restrictor pobjRI)
        {
            // Validates ID
            if (pobjRI.ID == 0)
            {
                // The same zero-ID guard as above, applied from the Restrictor side of the link.
                throw new GenericException(GenericException.INVALID_ID, "El Identificador de Restrictor es invalido");
            }

            return BaseAdoArchivo.SelectSelfArrayOf_Archivo_By_Restrictores(pobjRI);
        }
        #endregion

        #region "Datos"
        // Select
        public static List<Archivo> Select(Archivo pobjI, ref PaggingInfo pobjPagInfo, params string[] pstrCustomFields)
        {
            // There is no ID or field check here. The example instance, the paging info and the
            // custom field names go straight to the data layer, and ref lets the caller see
            // whatever PaggingInfo the data layer assigns.
            return BaseAdoArchivo.Select(pobjI, ref pobjPagInfo, pstrCustomFields);
        }

        // SelectByID
        public static void SelectByID(ref Archivo pobjI)
        {
            // Validates ID
            if (pobjI.ID == 0)
            {
                // The instance is passed by ref, so BaseAdoArchivo can fill it in or replace it. A
                // zero ID stops the call here.
                throw new GenericException(GenericException.INVALID_ID, "El Identificador de Archivo es invalido");
            }

            // Selecting Instance
            BaseAdoArchivo.SelectByID(ref pobjI);
        }

        // Delete_ArrayOfRestrictoresByRestrictor
        public static void Delete_ArrayOfRestrictoresByRestrictor(Restrictor pobjI)
        {
            // Validates ID
            if (pobjI.ID == 0)
            {
                // This is the Restrictor-side delete. The Archivo-side counterpart follows it and
                // checks the Archivo's ID instead.
                throw new GenericException(GenericException.INVALID_ID, "El Identificador de Restrictor es invalido");
            }

            BaseAdoArchivo.Delete_ArrayOfRestrictoresByRestrictor(pobjI);
        }

        // Delete_ArrayOfRestrictoresByArchivo
        public static void Delete_ArrayOfRestrictoresByArchivo(Archivo pobjI)
        {
            // Validates ID
            if (pobjI.ID == 0)
            {
                throw new GenericException(GenericException.INVALID_ID, "El Identificador de Archivo es invalido");
            }

            BaseAdoArchivo.Delete_ArrayOfRestrictoresByArchivo(pobjI);
        }

        // Insert_ArrayOfRestrictores
        public static void Insert_ArrayOfRestrictores(Archivo pobjA, Restrictor pobjB)
        {
            // Validates ID
            if (pobjA.ID == 0)
            {
                // Archivo's ID is checked before Restrictor's, so when both are zero the Archivo
                // message is the one thrown.
                throw new GenericException(GenericException.INVALID_ID, "El Identificador de Archivo es invalido");
            }
            // Validates ID
            if (pobjB.ID == 0)
            {
                throw new GenericException(GenericException.INVALID_ID, "El Identificador de Restrictor es invalido");
            }

            BaseAdoArchivo.Insert_ArrayOfRestrictores(pobjA, pobjB);
        }

        // Delete
        public static void Delete(Archivo pobjI)
        {
            // Validates ID
            if (pobjI.ID == 0)
            {
                throw new GenericException(GenericException.INVALID_ID, "El Identificador de Archivo es invalido");
            }

            // Deletion goes through DeleteByID, so this zero-ID check is the only guard applied in
            // this layer.
            BaseAdoArchivo.DeleteByID(pobjI);
        }

        // InsertUpdate
        public static void InsertUpdate(ref Archivo pobjI)
        {
            // Validates Required Attributes
            Validate oValidator = new Validate();
            // Each required field gets FilledObject. Strings also get Filled with the length
            // bounds used when reading from XML: 3..256 for UbicacionArchivo and 0..200 for
            // Titulo.
            oValidator.FilledObject("UbicacionArchivo", pobjI.UbicacionArchivo);
            oValidator.Filled("UbicacionArchivo", pobjI.UbicacionArchivo, 3, 256);
            oValidator.FilledObject("TamanoKiloBytes", pobjI.TamanoKiloBytes);
            oValidator.FilledObject("Titulo", pobjI.Titulo);
            oValidator.Filled("Titulo", pobjI.Titulo, 0, 200);
            // Restrictores and EstaHabilitado are not validated. There is no ID check either, so
            // an instance with ID zero reaches BaseAdoArchivo.InsertUpdate.
            oValidator.Verify("Descripcion", pobjI.Descripcion, 0, 500);
            oValidator.FilledObject("Tema", pobjI.Tema);
            oValidator.FilledObject("Usuario", pobjI.Usuario);

            // The instance is passed by ref, so changes the data layer makes are visible to the
            // caller.
            BaseAdoArchivo.InsertUpdate(ref pobjI);
        }
        #endregion
    }
        #endregion
}
