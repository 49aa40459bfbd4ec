/*
 * Holds one record's values as public fields, pairing each non-key field with a boolean Use_ flag
 * and, for string and nullable scalar fields, a comparison-type setting. IsNull_ properties report
 * whether a field has no value, which the Nullable wrappers make possible for the size and enabled
 * fields. EnableUses and DisableUses set every Use_ flag together through SetUses, and the flags
 * start true, so a new instance has all of them on.
 */
using System;
using System.Collections.Generic;
using SELTETEC.General.Util;


namespace SELTETEC.Object.Demos.CMS.Entities
{
	public class Archivo  
	{
		/// <summary>
		/// ID is a non-nullable key with no Use_ flag, IsNull_ check or comparison type, so SetUses
		/// leaves it unchanged.
		/// </summary>
		public System.UInt64 ID;
	/// <summary>
	/// Restrictores has an IsNull_ check but no Use_ flag, so EnableUses and DisableUses do not
	/// affect it.
	/// </summary>
	public System.Collections.Generic.List<SELTETEC.Object.Demos.CMS.Entities.Restrictor> Restrictores;
	public SELTETEC.Object.Demos.CMS.Entities.Tema Tema;
		public System.String UbicacionArchivo;
		public System.Nullable<System.Double> TamanoKiloBytes;
		public System.String Titulo;
		public System.String Descripcion;
		public System.Nullable<System.Boolean> EstaHabilitado;
		public SELTETEC.Object.Demos.Seguridad.Entities.Usuario Usuario;
		

		public SELTETEC.General.Util.General.ComparisonTypes ComparisonType_UbicacionArchivo;
		public SELTETEC.General.Util.General.ComparisonTypes ComparisonType_TamanoKiloBytes;
		public SELTETEC.General.Util.General.ComparisonTypes ComparisonType_Titulo;
		public SELTETEC.General.Util.General.ComparisonTypes ComparisonType_Descripcion;
		public SELTETEC.General.Util.General.ComparisonTypes ComparisonType_EstaHabilitado;
		public bool IsNull_Tema { get { return this.Tema == null; } }public bool IsNull_UbicacionArchivo { get { return this.UbicacionArchivo == null; } }public bool IsNull_TamanoKiloBytes { get { return this.TamanoKiloBytes == null; } }public bool IsNull_Titulo { get { return this.Titulo == null; } }public bool IsNull_Descripcion { get { return this.Descripcion == null; } }public bool IsNull_Restrictores { get { return this.Restrictores == null; } }public bool IsNull_EstaHabilitado { get { return this.EstaHabilitado == null; } }public bool IsNull_Usuario { get { return this.Usuario == null; } }
		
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
Use_Tema = pblnValue;
Use_UbicacionArchivo = pblnValue;
Use_TamanoKiloBytes = pblnValue;
Use_Titulo = pblnValue;
Use_Descripcion = pblnValue;
Use_EstaHabilitado = pblnValue;
Use_Usuario = pblnValue;
}
public bool Use_Tema = true;
public bool Use_UbicacionArchivo = true;
public bool Use_TamanoKiloBytes = true;
public bool Use_Titulo = true;
public bool Use_Descripcion = true;
public bool Use_EstaHabilitado = true;
public bool Use_Usuario = true;
	}
}
