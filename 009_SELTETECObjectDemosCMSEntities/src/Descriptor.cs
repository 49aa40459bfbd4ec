/*
 * Holds a record with a key and a name; only the name has a comparison type, a null check and a
 * Use_ flag that EnableUses and DisableUses set.
 */
using System;
using SELTETEC.General.Util;


namespace SELTETEC.Object.Demos.CMS.Entities
{
	public class Descriptor  
	{
		public System.UInt32 ID;
		public System.String Nombre;
		

		public SELTETEC.General.Util.General.ComparisonTypes ComparisonType_Nombre;
		public bool IsNull_Nombre { get { return this.Nombre == null; } }
		
public void EnableUses()
{
SetUses(true);
}
public void DisableUses()
{
SetUses(false);
}
private void SetUses(bool pblnValue)
{
Use_Nombre = pblnValue;
}
public bool Use_Nombre = true;
	}
}
