/*
 * Holds one location's ID, address, phone, main-location mark and enabled state, with null checks,
 * comparison settings and use flags for the four non-ID fields. All four flags start true, and
 * EnableUses and DisableUses set them together through SetUses.
 */
using System;
using SELTETEC.General.Util;
using SELTETEC.General.Util.General;

namespace SELTETEC.Object.Demos.General.Entities {
	public class Ubicacion {
		public ulong ID;
		public string Direccion;
		public string Telefono;
		/// <summary>
		/// Both booleans are nullable, so null is a third state apart from true and false, and
		/// their IsNull_ checks read HasValue instead of comparing to null.
		/// </summary>
		public bool? EsLaPrincipal;
		public bool? EstaHabilitado;

		public bool IsNull_Direccion { get { return Direccion == null; } }

		public bool IsNull_Telefono { get { return Telefono == null; } }

		public bool IsNull_EsLaPrincipal { get { return !EsLaPrincipal.HasValue; } }

		public bool IsNull_EstaHabilitado { get { return !EstaHabilitado.HasValue; } }

		public SELTETEC.General.Util.General.ComparisonTypes ComparisonType_Direccion;
		public SELTETEC.General.Util.General.ComparisonTypes ComparisonType_Telefono;
		public SELTETEC.General.Util.General.ComparisonTypes ComparisonType_EsLaPrincipal;
		public SELTETEC.General.Util.General.ComparisonTypes ComparisonType_EstaHabilitado;

		#region		M ETODOS

		#region			P ÚBLICOS

		public void EnableUses() { this.SetUses(true); }

		public void DisableUses() { this.SetUses(false); }

		#endregion

		#region			P RIVADOS

		/// <summary>
		/// Sets all four flags to the same value; ID has no flag and stays untouched.
		/// </summary>
		private void SetUses(bool pblnValue) {
			this.Use_Direccion = pblnValue;
			this.Use_Telefono = pblnValue;
			this.Use_EsLaPrincipal = pblnValue;
			this.Use_EstaHabilitado = pblnValue;
		}

		#endregion

		#endregion

		/// <summary>
		/// Default true means a new Ubicacion has every flagged field in use until it is disabled.
		/// </summary>
		public bool Use_Direccion = true;
		public bool Use_Telefono = true;
		public bool Use_EsLaPrincipal = true;
		public bool Use_EstaHabilitado = true;
	}
}
