/*
 * Holds a record that references an Archivo and carries nullable Ancho, Alto and EstaHabilitado
 * values, so each IsNull_ property can report an unset value. The scalar fields get a comparison
 * type, while the Archivo reference gets only a null check and a Use_ flag.
 */
using System;
using SELTETEC.General.Util;


namespace SELTETEC.Object.Demos.CMS.Entities
{
	public class Imagen  
	{
		public System.UInt64 ID;
	public SELTETEC.Object.Demos.CMS.Entities.Archivo Archivo;
		public System.Nullable<System.UInt16> Ancho;
		public System.Nullable<System.UInt16> Alto;
		public System.Nullable<System.Boolean> EstaHabilitado;
		

		public SELTETEC.General.Util.General.ComparisonTypes ComparisonType_Ancho;
		public SELTETEC.General.Util.General.ComparisonTypes ComparisonType_Alto;
		public SELTETEC.General.Util.General.ComparisonTypes ComparisonType_EstaHabilitado;
		public bool IsNull_Archivo { get { return this.Archivo == null; } }public bool IsNull_Ancho { get { return this.Ancho == null; } }public bool IsNull_Alto { get { return this.Alto == null; } }public bool IsNull_EstaHabilitado { get { return this.EstaHabilitado == null; } }
		
public void EnableUses()
{
SetUses(true);
}
public void DisableUses()
{
SetUses(false);
}
/// <summary>
/// Sets all four Use_ flags to one value; ID has no flag and is never changed here.
/// </summary>
private void SetUses(bool pblnValue)
{
Use_Archivo = pblnValue;
Use_Ancho = pblnValue;
Use_Alto = pblnValue;
Use_EstaHabilitado = pblnValue;
}
public bool Use_Archivo = true;
public bool Use_Ancho = true;
public bool Use_Alto = true;
public bool Use_EstaHabilitado = true;
	}
}
