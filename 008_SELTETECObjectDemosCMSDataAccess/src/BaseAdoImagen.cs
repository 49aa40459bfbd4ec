#region Libraries

using System;
using System.Collections.Generic;
using System.Data;
using System.Data.Common;

using SELTETEC.General.Core.DataAccess.Db;
using SELTETEC.General.Util.General;

using SELTETEC.Object.Demos.CMS.Entities;

#endregion


namespace SELTETEC.Object.Demos.CMS.DataAccesses
{
	/// <summary>
	/// Data access for Imagen through stored procedures on the
	/// "SELTETEC.Object.Demos.DB.ConnectionString" connection. Every method builds its own command.
	/// </summary>
	public static class BaseAdoImagen
	{
		#region Read Only Functions

		/// <summary>
		/// Returns one page of Imagen rows that match the filter fields of pobjI. It also sets
		/// pobjPagInfo.TotalRowCount from a separate count that uses the same filters. A field that
		/// is not marked Use_ or is marked null is sent as a NULL parameter.
		/// </summary>
		public static List<Imagen> Select (Imagen pobjI, ref PaggingInfo pobjPagInfo, params string [] pstrCustomFields)
		{
			int intI;

			string strCustomFields = "";

			List<Imagen> objLIs;

			Imagen objLI;

			int intOrdinal;

			DbDataReader dbrReader;

			DbCommand dbcCommand;

			dbcCommand = DbReader.CreateCommand ("SELTETEC.Object.Demos.DB.ConnectionString", CommandType.StoredProcedure);

			dbcCommand.CommandText = "CSP_CMS_IMG_Select";
				
			// Custom field names are joined with commas, so {"IMG_ID","IMG_Ancho"} gives
			// "IMG_ID,IMG_Ancho". A null or empty array leaves the value as "".
			if (pstrCustomFields != null && pstrCustomFields.Length > 0)
			{
				strCustomFields = pstrCustomFields [0];

				for (intI = 1; intI < pstrCustomFields.Length; intI ++)
				{
					strCustomFields += "," + pstrCustomFields [intI];
				}

			}

			objLIs = new List<Imagen> ();

			DbReader.AddParameter (ref dbcCommand, "pPageOffSet", pobjPagInfo.PageOffSet);
			DbReader.AddParameter (ref dbcCommand, "pPageRowCount", pobjPagInfo.PageRowCount);
			DbReader.AddParameter (ref dbcCommand, "pCustomFields", strCustomFields);

			// Only the ID of Archivo is sent, and unlike the other filters it carries no
			// comparison type.
			if (pobjI.Use_Archivo && !pobjI.IsNull_Archivo)
			{
				DbReader.AddParameter (ref dbcCommand, "pArchivo", pobjI.Archivo.ID);
			}
			else
			{
				DbReader.AddNullParameter (ref dbcCommand, "pArchivo");
			}


			if (pobjI.Use_Ancho && !pobjI.IsNull_Ancho)
			{
				DbReader.AddParameter (ref dbcCommand, "pAncho", pobjI.Ancho, ParameterDirection.Input, pobjI.ComparisonType_Ancho);
			}
			else
			{
				DbReader.AddNullParameter (ref dbcCommand, "pAncho");
			}


			if (pobjI.Use_Alto && !pobjI.IsNull_Alto)
			{
				DbReader.AddParameter (ref dbcCommand, "pAlto", pobjI.Alto, ParameterDirection.Input, pobjI.ComparisonType_Alto);
			}
			else
			{
				DbReader.AddNullParameter (ref dbcCommand, "pAlto");
			}


			if (pobjI.Use_EstaHabilitado && !pobjI.IsNull_EstaHabilitado)
			{
				DbReader.AddParameter (ref dbcCommand, "pEstaHabilitado", pobjI.EstaHabilitado, ParameterDirection.Input, pobjI.ComparisonType_EstaHabilitado);
			}
			else
			{
				DbReader.AddNullParameter (ref dbcCommand, "pEstaHabilitado");
			}



			dbrReader = DbReader.GetReader ("SELTETEC.Object.Demos.DB.ConnectionString", dbcCommand);

			// When there are no rows, the returned list is empty, not null.
			if (dbrReader.HasRows)
			{
				while (dbrReader.Read ())
				{
					objLI = new Imagen ();

					intOrdinal = dbrReader.GetOrdinal ("IMG_ID");

					// IDs are read as signed 64-bit values and cast to ulong.
					objLI.ID = (ulong) dbrReader.GetInt64 (intOrdinal);

					intOrdinal = dbrReader.GetOrdinal ("IMG_IDArchivo");

					// The new Archivo holds only its ID, and its other members keep their
					// defaults.
					objLI.Archivo = new Archivo ();
					objLI.Archivo.ID = (ulong) dbrReader.GetInt64 (intOrdinal);
					intOrdinal = dbrReader.GetOrdinal ("IMG_Ancho");

					// Ancho and Alto are read as 16-bit values and cast to ushort.
					objLI.Ancho = (ushort) dbrReader.GetInt16 (intOrdinal);
					intOrdinal = dbrReader.GetOrdinal ("IMG_Alto");

					objLI.Alto = (ushort) dbrReader.GetInt16 (intOrdinal);
					intOrdinal = dbrReader.GetOrdinal ("IMG_EstaHabilitado");

					objLI.EstaHabilitado = dbrReader.GetBoolean (intOrdinal);
					objLIs.Add (objLI);
				}


			}
			// The reader is closed before the count command runs on the same connection string.
			dbrReader.Close ();


			// The count repeats the select's filters so that TotalRowCount describes the same set.
			// It takes no paging or custom fields because it covers all pages.
			dbcCommand = DbReader.CreateCommand ("SELTETEC.Object.Demos.DB.ConnectionString", CommandType.StoredProcedure);

			dbcCommand.CommandText = "CSP_CMS_IMG_Count";
				
			if (pobjI.Use_Archivo && !pobjI.IsNull_Archivo)
			{
				DbReader.AddParameter (ref dbcCommand, "pArchivo", pobjI.Archivo.ID);
			}
			else
			{
				DbReader.AddNullParameter (ref dbcCommand, "pArchivo");
			}


			if (pobjI.Use_Ancho && !pobjI.IsNull_Ancho)
			{
				DbReader.AddParameter (ref dbcCommand, "pAncho", pobjI.Ancho, ParameterDirection.Input, pobjI.ComparisonType_Ancho);
			}
			else
			{
				DbReader.AddNullParameter (ref dbcCommand, "pAncho");
			}


			if (pobjI.Use_Alto && !pobjI.IsNull_Alto)
			{
				DbReader.AddParameter (ref dbcCommand, "pAlto", pobjI.Alto, ParameterDirection.Input, pobjI.ComparisonType_Alto);
			}
			else
			{
				DbReader.AddNullParameter (ref dbcCommand, "pAlto");
			}


			if (pobjI.Use_EstaHabilitado && !pobjI.IsNull_EstaHabilitado)
			{
				DbReader.AddParameter (ref dbcCommand, "pEstaHabilitado", pobjI.EstaHabilitado, ParameterDirection.Input, pobjI.ComparisonType_EstaHabilitado);
			}
			else
			{
				DbReader.AddNullParameter (ref dbcCommand, "pEstaHabilitado");
			}


			pobjPagInfo.TotalRowCount = DbReader.GetUInt32 ("SELTETEC.Object.Demos.DB.ConnectionString", dbcCommand, "Count of Imagen(s)", true);


			return objLIs;
		}


		/// <summary>
		/// Loads the row with pobjI.ID into the same object. If no row comes back, pobjI is left
		/// unchanged.
		/// </summary>
		public static void SelectByID (ref Imagen pobjI)
		{
			int intOrdinal;

			DbDataReader dbrReader;

			DbCommand dbcCommand;

			dbcCommand = DbReader.CreateCommand ("SELTETEC.Object.Demos.DB.ConnectionString", CommandType.StoredProcedure);

			dbcCommand.CommandText = "CSP_CMS_IMG_SelectByID";
				
			#region Parameters

			DbReader.AddParameter (ref dbcCommand, "pintID", pobjI.ID, ParameterDirection.InputOutput);

			#endregion

			dbrReader = DbReader.GetReader ("SELTETEC.Object.Demos.DB.ConnectionString", dbcCommand);

			if (dbrReader.HasRows && dbrReader.Read ())
			{
				
				intOrdinal = dbrReader.GetOrdinal ("IMG_ID");

				pobjI.ID = (ulong) dbrReader.GetInt64 (intOrdinal);

				intOrdinal = dbrReader.GetOrdinal ("IMG_IDArchivo");

				pobjI.Archivo = new Archivo ();
				pobjI.Archivo.ID = (ulong) dbrReader.GetInt64 (intOrdinal);
				intOrdinal = dbrReader.GetOrdinal ("IMG_Ancho");

				pobjI.Ancho = (ushort) dbrReader.GetInt16 (intOrdinal);
				intOrdinal = dbrReader.GetOrdinal ("IMG_Alto");

				pobjI.Alto = (ushort) dbrReader.GetInt16 (intOrdinal);
				intOrdinal = dbrReader.GetOrdinal ("IMG_EstaHabilitado");

				pobjI.EstaHabilitado = dbrReader.GetBoolean (intOrdinal);
			}

			dbrReader.Close ();
		}


		#endregion


		#region Edit Functions

		/// <summary>
		/// Deletes by ID only, and the other fields of pobjI are ignored.
		/// </summary>
		public static void DeleteByID (Imagen pobjI)
		{
			DbCommand dbcCommand;

			dbcCommand = DbReader.CreateCommand ("SELTETEC.Object.Demos.DB.ConnectionString", CommandType.StoredProcedure);

			dbcCommand.CommandText = "CSP_CMS_IMG_DeleteByID";
				
			#region Parameters

			DbReader.AddParameter (ref dbcCommand, "pID", pobjI.ID);

			#endregion

			DbWriter.Execute ("SELTETEC.Object.Demos.DB.ConnectionString", dbcCommand);
		}


		/// <summary>
		/// One procedure inserts or updates. pID is InputOutput, so the ID the procedure returns is
		/// written back to pobjI.
		/// </summary>
		public static void InsertUpdate (ref Imagen pobjI)
		{
			DbCommand dbcCommand;

			dbcCommand = DbReader.CreateCommand ("SELTETEC.Object.Demos.DB.ConnectionString", CommandType.StoredProcedure);

			dbcCommand.CommandText = "CSP_CMS_IMG_InsertUpdate";
				
			if (pobjI.Use_Archivo && !pobjI.IsNull_Archivo)
			{
				DbReader.AddParameter (ref dbcCommand, "pArchivo", pobjI.Archivo.ID);
			}
			else
			{
				DbReader.AddNullParameter (ref dbcCommand, "pArchivo");
			}


			if (pobjI.Use_Ancho && !pobjI.IsNull_Ancho)
			{
				DbReader.AddParameter (ref dbcCommand, "pAncho", pobjI.Ancho, ParameterDirection.Input, pobjI.ComparisonType_Ancho);
			}
			else
			{
				DbReader.AddNullParameter (ref dbcCommand, "pAncho");
			}


			if (pobjI.Use_Alto && !pobjI.IsNull_Alto)
			{
				DbReader.AddParameter (ref dbcCommand, "pAlto", pobjI.Alto, ParameterDirection.Input, pobjI.ComparisonType_Alto);
			}
			else
			{
				DbReader.AddNullParameter (ref dbcCommand, "pAlto");
			}


			if (pobjI.Use_EstaHabilitado && !pobjI.IsNull_EstaHabilitado)
			{
				DbReader.AddParameter (ref dbcCommand, "pEstaHabilitado", pobjI.EstaHabilitado, ParameterDirection.Input, pobjI.ComparisonType_EstaHabilitado);
			}
			else
			{
				DbReader.AddNullParameter (ref dbcCommand, "pEstaHabilitado");
			}


			DbReader.AddParameter (ref dbcCommand, "pID", pobjI.ID, ParameterDirection.InputOutput);

			DbWriter.Execute ("SELTETEC.Object.Demos.DB.ConnectionString", dbcCommand);

			try
			{
				// A DBNull or negative value makes Convert.ToUInt64 throw, and that is wrapped
				// below as a SYSTEM_ERROR DbGenericException.
				pobjI.ID = Convert.ToUInt64 (dbcCommand.Parameters ["pID"].Value);
			}

			catch (DbGenericException dbeEx)
			{
				// A DbGenericException keeps its type but gets a user-facing message before it is
				// rethrown.
				dbeEx.ChangeMessage ("No se genero correctamente el/la 'Imagen', reintente mas tarde");
				throw dbeEx;
			}

			catch (Exception excEx)
			{
				throw new DbGenericException (GenericException.SYSTEM_ERROR, dbcCommand, "No pudo ser registrada la informacion de 'Imagen'", excEx);
			}

		}


		#endregion


	}

}
