/*
 * Holds an identification type's ID, abbreviation and name, giving each of the two strings a null
 * check, a comparison setting and a use flag. Both flags start true, and SetUses, reached through
 * EnableUses or DisableUses, switches them together.
 */
using System;
using SELTETEC.General.Util;
using SELTETEC.General.Util.General;

namespace SELTETEC.Object.Demos.General.Entities {
	public class TipoIdentificacion {
		public byte ID;
		public string Abreviatura;
		public string Nombre;

		public bool IsNull_Abreviatura { get { return Abreviatura == null; } }

		public bool IsNull_Nombre { get { return Nombre == null; } }

		public SELTETEC.General.Util.General.ComparisonTypes ComparisonType_Abreviatura;
		public SELTETEC.General.Util.General.ComparisonTypes ComparisonType_Nombre;

		#region		M ETODOS

		#region			P ÚBLICOS

		public void EnableUses() { this.SetUses(true); }

		public void DisableUses() { this.SetUses(false); }

		#endregion

		#region			P RIVADOS

		/// <summary>
		/// ID has no flag, so only the two string flags change.
		/// </summary>
		private void SetUses(bool pblnValue) {
			this.Use_Abreviatura = pblnValue;
			this.Use_Nombre = pblnValue;
		}

		#endregion

		#endregion

		public bool Use_Abreviatura = true;
		public bool Use_Nombre = true;
	}
}
