/*
 * Maps the Tema entity to stored procedures for a paged, filtered list with a total count, a
 * lookup by ID, a delete by ID and an insert-or-update. Each method builds a stored-procedure
 * command on the same connection string key through DbReader, adds parameters, and runs it with
 * DbReader or DbWriter. A filter field is sent only when the entity marks it as used and not null;
 * otherwise it is sent as a database null.
 */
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
	public static class BaseAdoTema
	{
		#region Read Only Functions

		/// <summary>
		/// Returns one page of matching Tema rows, then runs a separate count with the same filter.
		/// The count goes into pobjPagInfo.TotalRowCount, which reaches the caller because the
		/// parameter is passed by ref.
		/// </summary>
		public static List<Tema> Select (Tema pobjI, ref PaggingInfo pobjPagInfo, params string [] pstrCustomFields)
		{
			int intI;

			string strCustomFields = "";

			List<Tema> objLIs;

			Tema objLI;

			int intOrdinal;

			DbDataReader dbrReader;

			DbCommand dbcCommand;

			dbcCommand = DbReader.CreateCommand ("SELTETEC.Object.Demos.DB.ConnectionString", CommandType.StoredProcedure);

			dbcCommand.CommandText = "CSP_CMS_TEMA_Select";
				
			// Joins the requested column names with commas, so { "TEMA_ID", "TEMA_Nombre" } gives
			// "TEMA_ID,TEMA_Nombre". A null or empty array leaves "", which is still sent as
			// pCustomFields.
			if (pstrCustomFields != null && pstrCustomFields.Length > 0)
			{
				strCustomFields = pstrCustomFields [0];

				for (intI = 1; intI < pstrCustomFields.Length; intI ++)
				{
					strCustomFields += "," + pstrCustomFields [intI];
				}

			}

			objLIs = new List<Tema> ();

			DbReader.AddParameter (ref dbcCommand, "pPageOffSet", pobjPagInfo.PageOffSet);
			DbReader.AddParameter (ref dbcCommand, "pPageRowCount", pobjPagInfo.PageRowCount);
			DbReader.AddParameter (ref dbcCommand, "pCustomFields", strCustomFields);

			// pNombre is added in both branches, so the procedure always receives it: the value
			// with its comparison type, or a null.
			if (pobjI.Use_Nombre && !pobjI.IsNull_Nombre)
			{
				DbReader.AddParameter (ref dbcCommand, "pNombre", pobjI.Nombre, ParameterDirection.Input, pobjI.ComparisonType_Nombre);
			}
			else
			{
				DbReader.AddNullParameter (ref dbcCommand, "pNombre");
			}



			dbrReader = DbReader.GetReader ("SELTETEC.Object.Demos.DB.ConnectionString", dbcCommand);

			// With no rows the loop is skipped, and an empty list is returned after the count
			// still runs.
			if (dbrReader.HasRows)
			{
				while (dbrReader.Read ())
				{
					objLI = new Tema ();

					intOrdinal = dbrReader.GetOrdinal ("TEMA_ID");

					objLI.ID = (uint) dbrReader.GetInt32 (intOrdinal);

					intOrdinal = dbrReader.GetOrdinal ("TEMA_Nombre");

					// TEMA_Nombre is read with no IsDBNull check, so a database NULL in this
					// column makes GetString throw.
					objLI.Nombre = dbrReader.GetString (intOrdinal);
					objLIs.Add (objLI);
				}


			}
			dbrReader.Close ();


			// A fresh command carries only the filter, not the paging or custom-field parameters.
			// Its pNombre rule must match the one above, or the total will not describe the listed
			// rows.
			dbcCommand = DbReader.CreateCommand ("SELTETEC.Object.Demos.DB.ConnectionString", CommandType.StoredProcedure);

			dbcCommand.CommandText = "CSP_CMS_TEMA_Count";
				
			if (pobjI.Use_Nombre && !pobjI.IsNull_Nombre)
			{
				DbReader.AddParameter (ref dbcCommand, "pNombre", pobjI.Nombre, ParameterDirection.Input, pobjI.ComparisonType_Nombre);
			}
			else
			{
				DbReader.AddNullParameter (ref dbcCommand, "pNombre");
			}


			pobjPagInfo.TotalRowCount = DbReader.GetUInt32 ("SELTETEC.Object.Demos.DB.ConnectionString", dbcCommand, "Count of Tema(s)", true);


			return objLIs;
		}


		/// <summary>
		/// Fills pobjI in place from the first row returned for its ID. If no row comes back, pobjI
		/// keeps the values it was passed with.
		/// </summary>
		public static void SelectByID (ref Tema pobjI)
		{
			int intOrdinal;

			DbDataReader dbrReader;

			DbCommand dbcCommand;

			dbcCommand = DbReader.CreateCommand ("SELTETEC.Object.Demos.DB.ConnectionString", CommandType.StoredProcedure);

			dbcCommand.CommandText = "CSP_CMS_TEMA_SelectByID";
				
			#region Parameters

			DbReader.AddParameter (ref dbcCommand, "pintID", pobjI.ID, ParameterDirection.InputOutput);

			#endregion

			dbrReader = DbReader.GetReader ("SELTETEC.Object.Demos.DB.ConnectionString", dbcCommand);

			if (dbrReader.HasRows && dbrReader.Read ())
			{
				
				intOrdinal = dbrReader.GetOrdinal ("TEMA_ID");

				pobjI.ID = (uint) dbrReader.GetInt32 (intOrdinal);

				intOrdinal = dbrReader.GetOrdinal ("TEMA_Nombre");

				pobjI.Nombre = dbrReader.GetString (intOrdinal);
			}

			dbrReader.Close ();
		}


		#endregion


		#region Edit Functions

		public static void DeleteByID (Tema pobjI)
		{
			DbCommand dbcCommand;

			dbcCommand = DbReader.CreateCommand ("SELTETEC.Object.Demos.DB.ConnectionString", CommandType.StoredProcedure);

			dbcCommand.CommandText = "CSP_CMS_TEMA_DeleteByID";
				
			#region Parameters

			DbReader.AddParameter (ref dbcCommand, "pID", pobjI.ID);

			#endregion

			DbWriter.Execute ("SELTETEC.Object.Demos.DB.ConnectionString", dbcCommand);
		}


		/// <summary>
		/// Saves pobjI and then copies whatever the procedure leaves in the input-output pID
		/// parameter back into pobjI.ID.
		/// </summary>
		public static void InsertUpdate (ref Tema pobjI)
		{
			DbCommand dbcCommand;

			dbcCommand = DbReader.CreateCommand ("SELTETEC.Object.Demos.DB.ConnectionString", CommandType.StoredProcedure);

			dbcCommand.CommandText = "CSP_CMS_TEMA_InsertUpdate";
				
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
				// Convert.ToUInt32 throws if pID comes back as a database null or out of range,
				// for example -1. That exception reaches the general catch and is rethrown wrapped
				// in a DbGenericException that carries the command.
				pobjI.ID = Convert.ToUInt32 (dbcCommand.Parameters ["pID"].Value);
			}

			catch (DbGenericException dbeEx)
			{
				dbeEx.ChangeMessage ("No se genero correctamente el/la 'Tema', reintente mas tarde");
				throw dbeEx;
			}

			catch (Exception excEx)
			{
				throw new DbGenericException (GenericException.SYSTEM_ERROR, dbcCommand, "No pudo ser registrada la informacion de 'Tema'", excEx);
			}

		}


		#endregion


	}

}
