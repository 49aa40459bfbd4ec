using System.Xml;
using SELTETEC.General.Util.General;
using SELTETEC.Object.Demos.Seguridad.Entities;
using System.Collections.Generic;
using SELTETEC.Object.Demos.Seguridad.DataAccesses;
using SELTETEC.Object.Demos.General.Controllers;

namespace SELTETEC.Object.Demos.Seguridad.Controllers
{	
	/// <summary>
	/// Business rules for Usuario sit between XML input and BaseAdoUsuario; every member is static,
	/// so the class keeps no state between calls.
	/// </summary>
	public class BaseCtrlUsuario 
	{
		/// <summary>
		/// Every child node becomes one Usuario in document order, so a list with no children comes
		/// back empty rather than null.
		/// </summary>
		public static List<Usuario> InstanciateList(XmlNode pxmlXML, string pstrOwnerName)
		{
			//Si el XML es nulo, no hay mas nada que hacer, devolvemos nulo
			if(pxmlXML == null){ return null; }
			//Creamos la lista a devolver.
			List<Usuario> lobjRetorno = new List<Usuario>();
			//Recorremos todos los hijos, y vamos instanciando obj. de negocio
			foreach(XmlNode lxmlNodo in pxmlXML.ChildNodes){ lobjRetorno.Add(Instanciate(lxmlNodo, pstrOwnerName)); }
			return lobjRetorno;
		}
		
		/// <summary>
		/// A Persona child node that is absent gives whatever BaseCtrlPersona.Instanciate returns
		/// for null, and InsertUpdate rejects an empty Persona before saving.
		/// </summary>
		public static Usuario Instanciate(XmlNode pxmlXML, string pstrOwnerName)
		{
			//Si el XML es nulo, no hay mas nada que hacer, devolvemos nulo
			if(pxmlXML == null){ return null; }
			//Declaramos el obj. a devolver
			Usuario lobjRetorno ;
			//Declaramos otras variables a utilizar
			XmlExtractor lobjEx = new XmlExtractor();
			//Asignamos el nombre del objeto
			lobjEx.ObjectName = "Usuario";
			//Asignamos la propiedad del espacio de nombres auxiliar.
			lobjEx.ObjectOwnerName = pstrOwnerName;
			lobjEx.EvaluatedNode = pxmlXML;
			//Instanciamos el obj. de negocio
			lobjRetorno = new Usuario();
			//Asignamos las propiedades de Persona.
			lobjRetorno.Persona = BaseCtrlPersona.Instanciate(pxmlXML["Persona"], lobjEx.ObjectFullName);
			//Asignamos las propiedades de Usuario.
			lobjRetorno.Contrasena = lobjEx.GetAttributeValue(true, "Contrasena", "Contrasena", 4, 20);
			//Retornamos el Objeto.
			return lobjRetorno;
		}

		/// <summary>
		/// Paging info is passed by ref, so the caller sees what the data layer writes into it.
		/// </summary>
		public static List<Usuario> Select(Usuario pobjI, ref PaggingInfo pobjPagInfo, params string[] pstrCustomFields)
		{
			//Acá no se validan parámetros.
			//Se llama a la Capa de Datos para ejecutar la acción.
			return BaseAdoUsuario.Select(pobjI, ref pobjPagInfo, pstrCustomFields);
		}
		
		/// <summary>
		/// An ID of zero is rejected here before any data access, so the data layer never receives
		/// it.
		/// </summary>
		public static void SelectByID(ref Usuario pobjI)
		{
			//Si el ID insertado no es un Identificador válido, se envía error.
			if(pobjI.ID == 0) { throw new GenericException(GenericException.INVALID_ID, "El Identificador de Usuario es invalido"); }
			//Se llama a la Capa de Datos para ejecutar la acción.
			BaseAdoUsuario.SelectByID(ref pobjI);
		}
		
		/// <summary>
		/// Deletion goes by ID alone, so only a non-zero ID is needed.
		/// </summary>
		public static void Delete(Usuario pobjI)
		{
			//Si el ID insertado no es un Identificador válido, se envía error.
			if(pobjI.ID == 0) { throw new GenericException(GenericException.INVALID_ID, "El Identificador de Usuario es invalido"); }
			BaseAdoUsuario.DeleteByID(pobjI);
		}

		/// <summary>
		/// Both password checks run before Persona, and BaseAdoUsuario.InsertUpdate is only reached
		/// once the Validate calls have run.
		/// </summary>
		public static void InsertUpdate(ref Usuario pobjI)
		{
			//Creamos un nuevo Obj. de validaciones.
			Validate lobjVal = new Validate();
			//Se validan los campos...
				//Contrasena
			lobjVal.FilledObject("Contrasena", pobjI.Contrasena);
				//Contrasena
			lobjVal.Filled("Contrasena", pobjI.Contrasena, 4, 20);
				//Persona
			lobjVal.FilledObject("Persona", pobjI.Persona);
			//Se llama a la Capa de Datos para ejecutar la acción.
			BaseAdoUsuario.InsertUpdate(ref pobjI);
		}
	}
}
