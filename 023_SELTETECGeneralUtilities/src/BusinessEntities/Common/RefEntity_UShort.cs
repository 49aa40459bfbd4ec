namespace SELTETEC.General.Utilities.BusinessEntities.Common
{
	/// <summary>Entidad de referencia unshort.</summary>
	public class RefEntity_UShort : BasicRefEntity_UShort
	{	
		/// <summary>
		/// Short code that goes with the reference entity.
		/// </summary>
		public string Abreviature;
	}

	/// <summary>Entidad de referencia unshort extendida.</summary>
	public class ExtRefEntity_UShort: RefEntity_UShort
	{
		/// <summary>
		/// Longer text added on top of the abbreviation.
		/// </summary>
		public string Description;
	}
}
