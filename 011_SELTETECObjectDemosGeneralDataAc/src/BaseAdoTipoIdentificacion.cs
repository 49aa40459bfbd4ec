/*
 * Maps the TipoIdentificacion entity to stored procedures for a paged, filtered list with a total
 * count, a lookup by ID, an unfiltered full list, a delete by ID and an insert-or-update. Each
 * method builds a stored-procedure command on one connection string key through DbReader, adds
 * parameters, and runs it with DbReader or DbWriter. Abreviatura and Nombre are the filterable
 * fields. Each is sent only when the entity marks it as used and not null; otherwise it is sent as
 * a database null. The ID is a byte throughout, both when read from rows and when read back after
 * a save.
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
	public static class BaseAdoTipoIdentificacion
	{
		#region Read Only Functions

		/// <summary>
		/// Returns one page of matching rows, then runs a second procedure for the count with the
		/// same filters. The count is written to pobjPagInfo.TotalRowCount, so the caller gets both
		/// the page and the total of all matches.
		/// </summary>
		public static List<TipoIdentificacion> Select (TipoIdentificacion pobjI, ref PaggingInfo pobjPagInfo, params string [] pstrCustomFields)
		{
			int intI;

			string strCustomFields = "";

			List<TipoIdentificacion> objLIs;

			TipoIdentificacion objLI;

			int intOrdinal;

			DbDataReader dbrReader;

			DbCommand dbcCommand;

			dbcCommand = DbReader.CreateCommand ("SELTETEC.Object.Demos.DB.ConnectionString", CommandType.StoredProcedure);

			dbcCommand.CommandText = "CSP_General_TIPID_Select";
				
			// Joins the requested column names with commas, so { "TIPID_ID", "TIPID_Nombre" }
			// gives "TIPID_ID,TIPID_Nombre". A null or empty array sends "".
			if (pstrCustomFields != null && pstrCustomFields.Length > 0)
			{
				strCustomFields = pstrCustomFields [0];

				for (intI = 1; intI < pstrCustomFields.Length; intI ++)
				{
					strCustomFields += "," + pstrCustomFields [intI];
				}

			}

			objLIs = new List<TipoIdentificacion> ();

			DbReader.AddParameter (ref dbcCommand, "pPageOffSet", pobjPagInfo.PageOffSet);
			DbReader.AddParameter (ref dbcCommand, "pPageRowCount", pobjPagInfo.PageRowCount);
			DbReader.AddParameter (ref dbcCommand, "pCustomFields", strCustomFields);

			// Both filter parameters are added in every case, with the value and comparison type
			// or as null, so the procedure always gets pAbreviatura and pNombre.
			if (pobjI.Use_Abreviatura && !pobjI.IsNull_Abreviatura)
			{
				DbReader.AddParameter (ref dbcCommand, "pAbreviatura", pobjI.Abreviatura, ParameterDirection.Input, pobjI.ComparisonType_Abreviatura);
			}
			else
			{
				DbReader.AddNullParameter (ref dbcCommand, "pAbreviatura");
			}


			if (pobjI.Use_Nombre && !pobjI.IsNull_Nombre)
			{
				DbReader.AddParameter (ref dbcCommand, "pNombre", pobjI.Nombre, ParameterDirection.Input, pobjI.ComparisonType_Nombre);
			}
			else
			{
				DbReader.AddNullParameter (ref dbcCommand, "pNombre");
			}



			dbrReader = DbReader.GetReader ("SELTETEC.Object.Demos.DB.ConnectionString", dbcCommand);

			// An empty result leaves the list empty rather than null.
			if (dbrReader.HasRows)
			{
				while (dbrReader.Read ())
				{
					objLI = new TipoIdentificacion ();

					intOrdinal = dbrReader.GetOrdinal ("TIPID_ID");

					// TIPID_ID is read with GetByte, so the column has to come back as a one-byte
					// value. Neither string column is checked for NULL before GetString.
					objLI.ID = dbrReader.GetByte (intOrdinal);

					intOrdinal = dbrReader.GetOrdinal ("TIPID_Abreviatura");

					objLI.Abreviatura = dbrReader.GetString (intOrdinal);
					intOrdinal = dbrReader.GetOrdinal ("TIPID_Nombre");

					objLI.Nombre = dbrReader.GetString (intOrdinal);
					objLIs.Add (objLI);
				}


			}
			dbrReader.Close ();


			// The count uses a new command with only the two filters and no paging. Any change to
			// the filters above must be repeated here, or TotalRowCount will count a different set
			// of rows.
			dbcCommand = DbReader.CreateCommand ("SELTETEC.Object.Demos.DB.ConnectionString", CommandType.StoredProcedure);

			dbcCommand.CommandText = "CSP_General_TIPID_Count";
				
			if (pobjI.Use_Abreviatura && !pobjI.IsNull_Abreviatura)
			{
				DbReader.AddParameter (ref dbcCommand, "pAbreviatura", pobjI.Abreviatura, ParameterDirection.Input, pobjI.ComparisonType_Abreviatura);
			}
			else
			{
				DbReader.AddNullParameter (ref dbcCommand, "pAbreviatura");
			}


			if (pobjI.Use_Nombre && !pobjI.IsNull_Nombre)
			{
				DbReader.AddParameter (ref dbcCommand, "pNombre", pobjI.Nombre, ParameterDirection.Input, pobjI.ComparisonType_Nombre);
			}
			else
			{
				DbReader.AddNullParameter (ref dbcCommand, "pNombre");
			}


			pobjPagInfo.TotalRowCount = DbReader.GetUInt32 ("SELTETEC.Object.Demos.DB.ConnectionString", dbcCommand, "Count of TipoIdentificacion(s)", true);


			return objLIs;
		}


		/// <summary>
		/// Refreshes pobjI in place from the first row found for its ID. If nothing is found, the
		/// passed values remain.
		/// </summary>
		public static void SelectByID (ref TipoIdentificacion pobjI)
		{
			int intOrdinal;

			DbDataReader dbrReader;

			DbCommand dbcCommand;

			dbcCommand = DbReader.CreateCommand ("SELTETEC.Object.Demos.DB.ConnectionString", CommandType.StoredProcedure);

			dbcCommand.CommandText = "CSP_General_TIPID_SelectByID";
				
			#region Parameters

			DbReader.AddParameter (ref dbcCommand, "pintID", pobjI.ID, ParameterDirection.InputOutput);

			#endregion

			dbrReader = DbReader.GetReader ("SELTETEC.Object.Demos.DB.ConnectionString", dbcCommand);

			if (dbrReader.HasRows && dbrReader.Read ())
			{
				
				intOrdinal = dbrReader.GetOrdinal ("TIPID_ID");

				pobjI.ID = dbrReader.GetByte (intOrdinal);

				intOrdinal = dbrReader.GetOrdinal ("TIPID_Abreviatura");

				pobjI.Abreviatura = dbrReader.GetString (intOrdinal);
				intOrdinal = dbrReader.GetOrdinal ("TIPID_Nombre");

				pobjI.Nombre = dbrReader.GetString (intOrdinal);
			}

			dbrReader.Close ();
		}


		/// <summary>
		/// Reads every row the list procedure returns, with no filter, paging or count. It fills
		/// the same three columns as Select.
		/// </summary>
		public static List<TipoIdentificacion> SelectList ()
		{
			
			List<TipoIdentificacion> objLIs;

			TipoIdentificacion objLI;
int intOrdinal;

			DbDataReader dbrReader;
DbCommand dbcCommand;

			dbcCommand = DbReader.CreateCommand ("SELTETEC.Object.Demos.DB.ConnectionString", CommandType.StoredProcedure);

			dbcCommand.CommandText = "CSP_General_TIPID_SelectList";
				
			objLIs = new List<TipoIdentificacion> ();

			dbrReader = DbReader.GetReader ("SELTETEC.Object.Demos.DB.ConnectionString", dbcCommand);

			if (dbrReader.HasRows)
			{
				while (dbrReader.Read ())
				{
					objLI = new TipoIdentificacion ();

					intOrdinal = dbrReader.GetOrdinal ("TIPID_ID");

					objLI.ID = dbrReader.GetByte (intOrdinal);

					intOrdinal = dbrReader.GetOrdinal ("TIPID_Abreviatura");

					objLI.Abreviatura = dbrReader.GetString (intOrdinal);
					intOrdinal = dbrReader.GetOrdinal ("TIPID_Nombre");

					objLI.Nombre = dbrReader.GetString (intOrdinal);
					objLIs.Add (objLI);
				}


			}
			dbrReader.Close ();



			return objLIs;
		}


		#endregion


		#region Edit Functions

		/// <summary>
		/// Only pobjI.ID is sent; no other field takes part in the delete.
		/// </summary>
		public static void DeleteByID (TipoIdentificacion pobjI)
		{
			DbCommand dbcCommand;

			dbcCommand = DbReader.CreateCommand ("SELTETEC.Object.Demos.DB.ConnectionString", CommandType.StoredProcedure);

			dbcCommand.CommandText = "CSP_General_TIPID_DeleteByID";
				
			#region Parameters

			DbReader.AddParameter (ref dbcCommand, "pID", pobjI.ID);

			#endregion

			DbWriter.Execute ("SELTETEC.Object.Demos.DB.ConnectionString", dbcCommand);
		}


		/// <summary>
		/// Sends both fields under the same used-and-not-null rule as the filters, plus the ID as
		/// input-output, and writes back the ID the procedure returns.
		/// </summary>
		public static void InsertUpdate (ref TipoIdentificacion pobjI)
		{
			DbCommand dbcCommand;

			dbcCommand = DbReader.CreateCommand ("SELTETEC.Object.Demos.DB.ConnectionString", CommandType.StoredProcedure);

			dbcCommand.CommandText = "CSP_General_TIPID_InsertUpdate";
				
			if (pobjI.Use_Abreviatura && !pobjI.IsNull_Abreviatura)
			{
				DbReader.AddParameter (ref dbcCommand, "pAbreviatura", pobjI.Abreviatura, ParameterDirection.Input, pobjI.ComparisonType_Abreviatura);
			}
			else
			{
				DbReader.AddNullParameter (ref dbcCommand, "pAbreviatura");
			}


			if (pobjI.Use_Nombre && !pobjI.IsNull_Nombre)
			{
				DbReader.AddParameter (ref dbcCommand, "pNombre", pobjI.Nombre, ParameterDirection.Input, pobjI.ComparisonType_Nombre);
			}
			else
			{
				DbReader.AddNullParameter (ref dbcCommand, "pNombre");
			}


			DbReader.AddParameter (ref dbcCommand, "pID", pobjI.ID, ParameterDirection.InputOutput);

			DbWriter.Execute ("SELTETEC.Object.Demos.DB.ConnectionString", dbcCommand);

			try
			{
				// Convert.ToByte throws if pID comes back null or outside 0–255, for example 300.
				// That exception is caught by the general handler and rethrown as a
				// DbGenericException with the command attached.
				pobjI.ID = Convert.ToByte (dbcCommand.Parameters ["pID"].Value);
			}

			catch (DbGenericException dbeEx)
			{
				dbeEx.ChangeMessage ("No se genero correctamente el/la 'TipoIdentificacion', reintente mas tarde");
				throw dbeEx;
			}

			catch (Exception excEx)
			{
				throw new DbGenericException (GenericException.SYSTEM_ERROR, dbcCommand, "No pudo ser registrada la informacion de 'TipoIdentificacion'", excEx);
			}

		}


		#endregion


	}

}
