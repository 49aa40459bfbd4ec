using System;
using System.Collections.Generic;

namespace SELTETEC.Object.XmlRepresenter.Lists
{
	/// <summary>
	/// Description of XmlObjectTreeItem.
	/// </summary>
	public sealed class XmlObjectTreeItem : IComparable
	{
		#region Atributos
		
		#region Dependientes
		
		string _ObjectName;
		string _ObjectType;
		List<XmlMember> _DependencyMembers;
		
		#endregion Dependientes
		#region Públicos
		
		/// <summary>Nivel del elemento dentro del árbol.</summary>
		public int Nivel;
			
		#endregion Públicos
		
		#endregion Atributos
		#region Propiedades
		
		/// <summary>Nombre del objeto sin namespace. No es el nombre de instancia o id</summary>
		public string ObjectName
		{
			get 
			{
				return _ObjectName;
			}
		}
		
		/// <summary>Lista con los miembros que contienen referencias de instancia o id_externo</summary>
		public List<XmlMember> DependencyMembers
		{
			get 
			{
				return _DependencyMembers;
			}
		}
		
		#endregion Propiedades
		#region Constructores
		
		/// <summary>
		/// Blocks construction without a name, type and member list.
		/// </summary>
		private XmlObjectTreeItem()
		{
		}
		/// <summary>Crea una instancia de XmlObjectTreeItem.</summary>
		/// <param name="pstrObjectName">Nombre de la instancia del objeto.</param>
		/// <param name="pstrObjectType">Nombre del tipo al que pertenece la instancia.</param>
		/// <param name="pobjDependencyMembers">Miembros de la instancia que contienen referencias de id o intancia de otra instancia.</param>
		public XmlObjectTreeItem(string pstrObjectName, string pstrObjectType, List<XmlMember> pobjDependencyMembers)
		{
			_ObjectName = pstrObjectName;
			_ObjectType = pstrObjectType;
			_DependencyMembers = pobjDependencyMembers;
			
			// Throws NullReferenceException if the member list passed in is null; the list is kept
			// by reference, not copied.
			if (_DependencyMembers.Count == 0)
			{
				Nivel = 1;
			}
			if (_ObjectName != _ObjectType)
			{
				// Checked after the empty-list test, so a name differing from the type sets level
				// 2 even when there are no dependency members; with neither condition true the
				// level stays at its default of 0.
				Nivel = 2;
			}
			
		}
		
		#endregion Constructores
		#region Métodos

        #region Interface IComparable (IComparable Members)
		
        /// <summary>Compara por NIVEL. Interface IComparable</summary>
        /// <param name="pobjItem">Objeto a comparar.</param>
        /// <remarks>
        ///     - Si son iguales retorna CERO
        ///     - Si son diferentes:
        ///         - Si this es mayor retorna 1
        ///         - Si this es menor   retorna -1
        /// </remarks>
        public Int32 CompareTo(object pobjItem)
        {
            if (pobjItem is XmlObjectTreeItem)
            {
            	XmlObjectTreeItem xmlItem = pobjItem as XmlObjectTreeItem;
                // Ordering looks only at the level, so items on the same level compare equal and
                // their relative order after a sort is not fixed.
                if (Nivel == xmlItem.Nivel) {return 0;}
                if (Nivel >  xmlItem.Nivel) {return 1;}
                if (Nivel <  xmlItem.Nivel) {return -1;}
            }
            // Reached for null and for any other type, so sorting a mixed list fails here.
            throw new ArgumentException("El objeto a comparar debe ser del mismo tipo, XmlObjectTreeItem");
        }
		
        #endregion Interface IComparable (IComparable Members)
		
		#endregion Métodos
	}
}
