/*
 * Holds one person's identification, names, email, birth date, sex, locations and enabled state as
 * public fields, together with per-field null checks, comparison settings and use flags. Every use
 * flag starts true, and EnableUses and DisableUses go through SetUses to set all of them at once.
 * The identification type, sex and locations are referenced as TipoIdentificacion, Sexo and
 * Ubicacion objects, each of which carries its own null checks and flags.
 */
using System;
using System.Collections.Generic;
using SELTETEC.General.Util;
using SELTETEC.General.Util.General;

namespace SELTETEC.Object.Demos.General.Entities {
	public class Persona {
		/// <summary>
		/// ID is a value type, so it has no null check, comparison setting or use flag.
		/// </summary>
		public uint ID;
		public TipoIdentificacion TipoIdentificacion;
		public string NumeroIdentificacion;
		public string PrimerNombre;
		public string SegundoNombre;
		public string PrimerApellido;
		public string SegundoApellido;
		public string CorreoElectronico;
		/// <summary>
		/// Being nullable, a missing birth date stays distinct from DateTime.MinValue, and
		/// IsNull_FechaNacimiento tests HasValue rather than comparing to null.
		/// </summary>
		public DateTime? FechaNacimiento;
		public Sexo Sexo;
		public List<Ubicacion> Ubicaciones;
		public bool? EstaHabilitado;

		/// <summary>
		/// Each IsNull_ property is computed from the current field value on every read, so it
		/// reflects an assignment immediately and nothing is cached.
		/// </summary>
		public bool IsNull_TipoIdentificacion { get { return TipoIdentificacion == null; } }

		public bool IsNull_NumeroIdentificacion { get { return NumeroIdentificacion == null; } }

		public bool IsNull_PrimerNombre { get { return PrimerNombre == null; } }

		public bool IsNull_SegundoNombre { get { return SegundoNombre == null; } }

		public bool IsNull_PrimerApellido { get { return PrimerApellido == null; } }

		public bool IsNull_SegundoApellido { get { return SegundoApellido == null; } }

		public bool IsNull_CorreoElectronico { get { return CorreoElectronico == null; } }

		public bool IsNull_FechaNacimiento { get { return !FechaNacimiento.HasValue; } }

		public bool IsNull_Sexo { get { return Sexo == null; } }

		public bool IsNull_Ubicaciones { get { return Ubicaciones == null; } }

		public bool IsNull_EstaHabilitado { get { return !EstaHabilitado.HasValue; } }

		/// <summary>
		/// No comparison setting exists for TipoIdentificacion, Sexo or Ubicaciones, and any field
		/// not assigned keeps the enum's default value.
		/// </summary>
		public SELTETEC.General.Util.General.ComparisonTypes ComparisonType_NumeroIdentificacion;
		public SELTETEC.General.Util.General.ComparisonTypes ComparisonType_PrimerNombre;
		public SELTETEC.General.Util.General.ComparisonTypes ComparisonType_SegundoNombre;
		public SELTETEC.General.Util.General.ComparisonTypes ComparisonType_PrimerApellido;
		public SELTETEC.General.Util.General.ComparisonTypes ComparisonType_SegundoApellido;
		public SELTETEC.General.Util.General.ComparisonTypes ComparisonType_CorreoElectronico;
		public SELTETEC.General.Util.General.ComparisonTypes ComparisonType_FechaNacimiento;
		public SELTETEC.General.Util.General.ComparisonTypes ComparisonType_EstaHabilitado;

		#region		M ETODOS

		#region			P ÚBLICOS

		public void EnableUses() { this.SetUses(true); }

		public void DisableUses() { this.SetUses(false); }

		#endregion

		#region			P RIVADOS

		/// <summary>
		/// Writes the same value to all ten flags; Ubicaciones has no flag, and the Ubicacion
		/// objects in the list keep their own flags, so this call does not reach them.
		/// </summary>
		private void SetUses(bool pblnValue) {
			this.Use_TipoIdentificacion = pblnValue;
			this.Use_NumeroIdentificacion = pblnValue;
			this.Use_PrimerNombre = pblnValue;
			this.Use_SegundoNombre = pblnValue;
			this.Use_PrimerApellido = pblnValue;
			this.Use_SegundoApellido = pblnValue;
			this.Use_CorreoElectronico = pblnValue;
			this.Use_FechaNacimiento = pblnValue;
			this.Use_Sexo = pblnValue;
			this.Use_EstaHabilitado = pblnValue;
		}

		#endregion

		#endregion

		/// <summary>
		/// Starting true means a new Persona has every flagged field in use until DisableUses or a
		/// single assignment turns one off.
		/// </summary>
		public bool Use_TipoIdentificacion = true;
		public bool Use_NumeroIdentificacion = true;
		public bool Use_PrimerNombre = true;
		public bool Use_SegundoNombre = true;
		public bool Use_PrimerApellido = true;
		public bool Use_SegundoApellido = true;
		public bool Use_CorreoElectronico = true;
		public bool Use_FechaNacimiento = true;
		public bool Use_Sexo = true;
		public bool Use_EstaHabilitado = true;
	}
}
