/*
 * Holds a record with a key, a reference to a Descriptor and a name; only the name has a
 * comparison type.
 */
using System;
using SELTETEC.General.Util;


namespace SELTETEC.Object.Demos.CMS.Entities
{
	public class Restrictor  
	{
		public System.UInt32 ID;
	public SELTETEC.Object.Demos.CMS.Entities.Descriptor Descriptor;
		public System.String Nombre;
		

		public SELTETEC.General.Util.General.ComparisonTypes ComparisonType_Nombre;
		public bool IsNull_Descriptor { get { return this.Descriptor == null; } }public bool IsNull_Nombre { get { return this.Nombre == null; } }
		
public void EnableUses()
{
SetUses(true);
}
public void DisableUses()
{
SetUses(false);
}
/// <summary>
/// Sets both Use_ flags together; each starts true until DisableUses or a direct assignment clears
/// it.
/// </summary>
private void SetUses(bool pblnValue)
{
Use_Descriptor = pblnValue;
Use_Nombre = pblnValue;
}
public bool Use_Descriptor = true;
public bool Use_Nombre = true;
	}
}
