namespace SELTETEC.Data {
	using System;
	using System.Text;

	/// <summary>
	/// Exposes methods to formatting data.
	/// </summary>
	public static class DbSql {
		/// <summary>
		/// Generates a string with the format value1,value2... etc.
		/// </summary>
		public static string GenerateIN(params byte[] pbytValores) {
			// Array.Copy boxes each byte into the object array so the shared builder can format
			// any numeric type.
			object[] param = new object[pbytValores.Length];
			Array.Copy(pbytValores, param, pbytValores.Length);
			return GenerarIN(false, param);
		}

		/// <summary>
		/// Generates a string with the format value1,value2... etc.
		/// </summary>
		public static string GenerateIN(params ushort[] pshrValores) {
			object[] param = new object[pshrValores.Length];
			Array.Copy(pshrValores, param, pshrValores.Length);
			return GenerarIN(false, param);
		}

		/// <summary>
		/// Generates a string with the format value1,value2... etc.
		/// </summary>
		public static string GenerateIN(params uint[] pintValores) {
			object[] param = new object[pintValores.Length];
			Array.Copy(pintValores, param, pintValores.Length);
			return GenerarIN(false, param);
		}

		/// <summary>
		/// Generates a string with the format value1,value2... etc.
		/// </summary>
		public static string GenerarINCadena(params string[] pstrValores) {
			return GenerarIN(true, pstrValores);
		}

		/// <summary>
		/// Returns an empty string for no values. Callers must not place it inside IN () unguarded.
		/// Example: (true, {"a","O'B"}) gives 'a','O''B'.
		/// </summary>
		private static string GenerarIN(bool pblnEsCadena, object[] pobjValores) {
			if (pobjValores.Length == 0) {
				return string.Empty;
			}
			StringBuilder stbTmp = new StringBuilder();
			if (pblnEsCadena) {
				// Each quote is doubled before wrapping, so a value stays inside its literal.
				stbTmp.AppendFormat("'{0}'", Convert.ToString(pobjValores[0]).Replace("'", "''"));
			}
			else {
				// Numbers are written unquoted in the current culture's default format.
				stbTmp.Append(pobjValores[0]);
			}
			for (int index = 1; index < pobjValores.Length; index++) {
				if (pblnEsCadena) {
					stbTmp.AppendFormat(",'{0}'", pobjValores[index].ToString().Replace("'", "''"));
				}
				else {
					stbTmp.AppendFormat(",{0}", pobjValores[index].ToString());
				}
			}
			return stbTmp.ToString();
		}
	}
}
