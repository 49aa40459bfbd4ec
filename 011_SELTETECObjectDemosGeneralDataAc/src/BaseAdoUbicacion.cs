/*
 * Maps the Ubicacion entity to stored procedures for a paged, filtered list with a total count, a
 * lookup by ID, a delete by ID and an insert-or-update. Each method builds a stored-procedure
 * command on one connection string key through DbReader, adds parameters, and runs it with
 * DbReader or DbWriter. Direccion, Telefono, EsLaPrincipal and EstaHabilitado are the filterable
 * fields. Each is sent only when the entity marks it as used and not null; otherwise it is sent as
 * a database null. Direccion and Telefono may be NULL in the database and are then left unset on
 * the entity, while the two flags must always hold a value.
 */
#region Libraries

using System;
using System.Collections.Generic;
using System.Data;
using System.Data.Common;

using SELTETEC.General.Core.DataAccess.Db;
using SELTETEC.General.Util.General;

using SELTETEC.Object.Demos.General.Entities;

#endregion


namespace SELTETEC.Object.Demos.General.DataAccesses
{
	public static class BaseAdoUbicacion
	{
		#region Read Only Functions

		/// <summary>
		/// Returns one page of Ubicacion rows that match the filter fields of pobjI, then counts
		/// all matching rows with a second procedure. The count goes into pobjPagInfo.TotalRowCount
		/// through the ref parameter.
		/// </summary>
		public static List<Ubicacion> Select (Ubicacion pobjI, ref PaggingInfo pobjPagInfo, params string [] pstrCustomFields)
		{
			int intI;

			string strCustomFields = "";

			List<Ubicacion> objLIs;

			Ubicacion objLI;

			int intOrdinal;

			DbDataReader dbrReader;

			DbCommand dbcCommand;

			dbcCommand = DbReader.CreateCommand ("SELTETEC.Object.Demos.DB.ConnectionString", CommandType.StoredProcedure);

			dbcCommand.CommandText = "CSP_General_UBI_Select";
				
			// Joins the column names with commas, so { "UBI_ID", "UBI_Telefono" } gives
			// "UBI_ID,UBI_Telefono". With no names, "" is sent.
			if (pstrCustomFields != null && pstrCustomFields.Length > 0)
			{
				strCustomFields = pstrCustomFields [0];

				for (intI = 1; intI < pstrCustomFields.Length; intI ++)
				{
					strCustomFields += "," + pstrCustomFields [intI];
				}

			}

			objLIs = new List<Ubicacion> ();

			DbReader.AddParameter (ref dbcCommand, "pPageOffSet", pobjPagInfo.PageOffSet);
			DbReader.AddParameter (ref dbcCommand, "pPageRowCount", pobjPagInfo.PageRowCount);
			DbReader.AddParameter (ref dbcCommand, "pCustomFields", strCustomFields);

			// All four filter parameters are added whatever the entity holds: the value with its
			// comparison type, or null. Setting Use_Telefono alone, for example, filters on
			// Telefono only.
			if (pobjI.Use_Direccion && !pobjI.IsNull_Direccion)
			{
				DbReader.AddParameter (ref dbcCommand, "pDireccion", pobjI.Direccion, ParameterDirection.Input, pobjI.ComparisonType_Direccion);
			}
			else
			{
				DbReader.AddNullParameter (ref dbcCommand, "pDireccion");
			}


			if (pobjI.Use_Telefono && !pobjI.IsNull_Telefono)
			{
				DbReader.AddParameter (ref dbcCommand, "pTelefono", pobjI.Telefono, ParameterDirection.Input, pobjI.ComparisonType_Telefono);
			}
			else
			{
				DbReader.AddNullParameter (ref dbcCommand, "pTelefono");
			}


			if (pobjI.Use_EsLaPrincipal && !pobjI.IsNull_EsLaPrincipal)
			{
				DbReader.AddParameter (ref dbcCommand, "pEsLaPrincipal", pobjI.EsLaPrincipal, ParameterDirection.Input, pobjI.ComparisonType_EsLaPrincipal);
			}
			else
			{
				DbReader.AddNullParameter (ref dbcCommand, "pEsLaPrincipal");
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

			// No rows means an empty list is returned once the count has run.
			if (dbrReader.HasRows)
			{
				while (dbrReader.Read ())
				{
					objLI = new Ubicacion ();

					intOrdinal = dbrReader.GetOrdinal ("UBI_ID");

					// UBI_ID is read as a signed 64-bit integer and cast to ulong.
					objLI.ID = (ulong) dbrReader.GetInt64 (intOrdinal);

					intOrdinal = dbrReader.GetOrdinal ("UBI_Direccion");

					// A NULL Direccion or Telefono is skipped, so the new entity keeps whatever
					// default its constructor gives that field.
					if (!dbrReader.IsDBNull (intOrdinal))
					{
						objLI.Direccion = dbrReader.GetString (intOrdinal);
					}

					intOrdinal = dbrReader.GetOrdinal ("UBI_Telefono");

					if (!dbrReader.IsDBNull (intOrdinal))
					{
						objLI.Telefono = dbrReader.GetString (intOrdinal);
					}

					intOrdinal = dbrReader.GetOrdinal ("UBI_EsLaPrincipal");

					// The boolean columns are read with no IsDBNull check, so a NULL in either
					// makes GetBoolean throw.
					objLI.EsLaPrincipal = dbrReader.GetBoolean (intOrdinal);
					intOrdinal = dbrReader.GetOrdinal ("UBI_EstaHabilitado");

					objLI.EstaHabilitado = dbrReader.GetBoolean (intOrdinal);
					objLIs.Add (objLI);
				}


			}
			dbrReader.Close ();


			// The count needs its own command holding only the four filters. These blocks must
			// stay identical to the ones above, or the total and the page will describe different
			// rows.
			dbcCommand = DbReader.CreateCommand ("SELTETEC.Object.Demos.DB.ConnectionString", CommandType.StoredProcedure);

			dbcCommand.CommandText = "CSP_General_UBI_Count";
				
			if (pobjI.Use_Direccion && !pobjI.IsNull_Direccion)
			{
				DbReader.AddParameter (ref dbcCommand, "pDireccion", pobjI.Direccion, ParameterDirection.Input, pobjI.ComparisonType_Direccion);
			}
			else
			{
				DbReader.AddNullParameter (ref dbcCommand, "pDireccion");
			}


			if (pobjI.Use_Telefono && !pobjI.IsNull_Telefono)
			{
				DbReader.AddParameter (ref dbcCommand, "pTelefono", pobjI.Telefono, ParameterDirection.Input, pobjI.ComparisonType_Telefono);
			}
			else
			{
				DbReader.AddNullParameter (ref dbcCommand, "pTelefono");
			}


			if (pobjI.Use_EsLaPrincipal && !pobjI.IsNull_EsLaPrincipal)
			{
				DbReader.AddParameter (ref dbcCommand, "pEsLaPrincipal", pobjI.EsLaPrincipal, ParameterDirection.Input, pobjI.ComparisonType_EsLaPrincipal);
			}
			else
			{
				DbReader.AddNullParameter (ref dbcCommand, "pEsLaPrincipal");
			}


			if (pobjI.Use_EstaHabilitado && !pobjI.IsNull_EstaHabilitado)
			{
				DbReader.AddParameter (ref dbcCommand, "pEstaHabilitado", pobjI.EstaHabilitado, ParameterDirection.Input, pobjI.ComparisonType_EstaHabilitado);
			}
			else
			{
				DbReader.AddNullParameter (ref dbcCommand, "pEstaHabilitado");
			}


			pobjPagInfo.TotalRowCount = DbReader.GetUInt32 ("SELTETEC.Object.Demos.DB.ConnectionString", dbcCommand, "Count of Ubicacion(s)", true);


			return objLIs;
		}


		/// <summary>
		/// Overwrites pobjI from the first row for its ID. A NULL Direccion or Telefono leaves that
		/// field as it was passed in. If no row is found, the whole object is left unchanged.
		/// </summary>
		public static void SelectByID (ref Ubicacion pobjI)
		{
			int intOrdinal;

			DbDataReader dbrReader;

			DbCommand dbcCommand;

			dbcCommand = DbReader.CreateCommand ("SELTETEC.Object.Demos.DB.ConnectionString", CommandType.StoredProcedure);

			dbcCommand.CommandText = "CSP_General_UBI_SelectByID";
				
			#region Parameters

			DbReader.AddParameter (ref dbcCommand, "pintID", pobjI.ID, ParameterDirection.InputOutput);

			#endregion

			dbrReader = DbReader.GetReader ("SELTETEC.Object.Demos.DB.ConnectionString", dbcCommand);

			if (dbrReader.HasRows && dbrReader.Read ())
			{
				
				intOrdinal = dbrReader.GetOrdinal ("UBI_ID");

				pobjI.ID = (ulong) dbrReader.GetInt64 (intOrdinal);

				intOrdinal = dbrReader.GetOrdinal ("UBI_Direccion");

				if (!dbrReader.IsDBNull (intOrdinal))
				{
					pobjI.Direccion = dbrReader.GetString (intOrdinal);
				}

				intOrdinal = dbrReader.GetOrdinal ("UBI_Telefono");

				if (!dbrReader.IsDBNull (intOrdinal))
				{
					pobjI.Telefono = dbrReader.GetString (intOrdinal);
				}

				intOrdinal = dbrReader.GetOrdinal ("UBI_EsLaPrincipal");

				pobjI.EsLaPrincipal = dbrReader.GetBoolean (intOrdinal);
				intOrdinal = dbrReader.GetOrdinal ("UBI_EstaHabilitado");

				pobjI.EstaHabilitado = dbrReader.GetBoolean (intOrdinal);
			}

			dbrReader.Close ();
		}


		#endregion


		#region Edit Functions

		/// <summary>
		/// Deletes by pobjI.ID alone; the other fields are not sent.
		/// </summary>
		public static void DeleteByID (Ubicacion pobjI)
		{
			DbCommand dbcCommand;

			dbcCommand = DbReader.CreateCommand ("SELTETEC.Object.Demos.DB.ConnectionString", CommandType.StoredProcedure);

			dbcCommand.CommandText = "CSP_General_UBI_DeleteByID";
				
			#region Parameters

			DbReader.AddParameter (ref dbcCommand, "pID", pobjI.ID);

			#endregion

			DbWriter.Execute ("SELTETEC.Object.Demos.DB.ConnectionString", dbcCommand);
		}


		/// <summary>
		/// Sends the four fields under the used-and-not-null rule and the ID as input-output, then
		/// writes the returned ID into pobjI.
		/// </summary>
		public static void InsertUpdate (ref Ubicacion pobjI)
		{
			DbCommand dbcCommand;

			dbcCommand = DbReader.CreateCommand ("SELTETEC.Object.Demos.DB.ConnectionString", CommandType.StoredProcedure);

			dbcCommand.CommandText = "CSP_General_UBI_InsertUpdate";
				
			if (pobjI.Use_Direccion && !pobjI.IsNull_Direccion)
			{
				DbReader.AddParameter (ref dbcCommand, "pDireccion", pobjI.Direccion, ParameterDirection.Input, pobjI.ComparisonType_Direccion);
			}
			else
			{
				DbReader.AddNullParameter (ref dbcCommand, "pDireccion");
			}


			if (pobjI.Use_Telefono && !pobjI.IsNull_Telefono)
			{
				DbReader.AddParameter (ref dbcCommand, "pTelefono", pobjI.Telefono, ParameterDirection.Input, pobjI.ComparisonType_Telefono);
			}
			else
			{
				DbReader.AddNullParameter (ref dbcCommand, "pTelefono");
			}


			if (pobjI.Use_EsLaPrincipal && !pobjI.IsNull_EsLaPrincipal)
			{
				DbReader.AddParameter (ref dbcCommand, "pEsLaPrincipal", pobjI.EsLaPrincipal, ParameterDirection.Input, pobjI.ComparisonType_EsLaPrincipal);
			}
			else
			{
				DbReader.AddNullParameter (ref dbcCommand, "pEsLaPrincipal");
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
				// Convert.ToUInt64 throws if pID comes back null or negative, for example -1. Such
				// failures go to the general catch and are rethrown as a DbGenericException with
				// the command.
				pobjI.ID = Convert.ToUInt64 (dbcCommand.Parameters ["pID"].Value);
			}

			catch (DbGenericException dbeEx)
			{
				dbeEx.ChangeMessage ("No se genero correctamente el/la 'Ubicacion', reintente mas tarde");
				throw dbeEx;
			}

			catch (Exception excEx)
			{
				throw new DbGenericException (GenericException.SYSTEM_ERROR, dbcCommand, "No pudo ser registrada la informacion de 'Ubicacion'", excEx);
			}

		}


		#endregion


	}

}
