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
	/// Data access for Restrictor through stored procedures on the
	/// "SELTETEC.Object.Demos.DB.ConnectionString" connection.
	/// </summary>
	public static class BaseAdoRestrictor
	{
		#region Read Only Functions

		/// <summary>
		/// Returns one page of Restrictor rows filtered by Descriptor and Nombre, and sets
		/// pobjPagInfo.TotalRowCount from a count with the same filters. An unused or null filter
		/// is sent as NULL.
		/// </summary>
		public static List<Restrictor> Select (Restrictor pobjI, ref PaggingInfo pobjPagInfo, params string [] pstrCustomFields)
		{
			int intI;

			string strCustomFields = "";

			List<Restrictor> objLIs;

			Restrictor objLI;

			int intOrdinal;

			DbDataReader dbrReader;

			DbCommand dbcCommand;

			dbcCommand = DbReader.CreateCommand ("SELTETEC.Object.Demos.DB.ConnectionString", CommandType.StoredProcedure);

			dbcCommand.CommandText = "CSP_CMS_REST_Select";
				
			// Custom fields are joined with commas, for example {"REST_ID","REST_Nombre"} gives
			// "REST_ID,REST_Nombre".
			if (pstrCustomFields != null && pstrCustomFields.Length > 0)
			{
				strCustomFields = pstrCustomFields [0];

				for (intI = 1; intI < pstrCustomFields.Length; intI ++)
				{
					strCustomFields += "," + pstrCustomFields [intI];
				}

			}

			objLIs = new List<Restrictor> ();

			DbReader.AddParameter (ref dbcCommand, "pPageOffSet", pobjPagInfo.PageOffSet);
			DbReader.AddParameter (ref dbcCommand, "pPageRowCount", pobjPagInfo.PageRowCount);
			DbReader.AddParameter (ref dbcCommand, "pCustomFields", strCustomFields);

			if (pobjI.Use_Descriptor && !pobjI.IsNull_Descriptor)
			{
				// Only the Descriptor ID is sent as the filter.
				DbReader.AddParameter (ref dbcCommand, "pDescriptor", pobjI.Descriptor.ID);
			}
			else
			{
				DbReader.AddNullParameter (ref dbcCommand, "pDescriptor");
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

			if (dbrReader.HasRows)
			{
				while (dbrReader.Read ())
				{
					objLI = new Restrictor ();

					intOrdinal = dbrReader.GetOrdinal ("REST_ID");

					// IDs are 32-bit here, read as Int32 and cast to uint.
					objLI.ID = (uint) dbrReader.GetInt32 (intOrdinal);

					intOrdinal = dbrReader.GetOrdinal ("REST_IDDescriptor");

					// The Descriptor is rebuilt holding only its ID.
					objLI.Descriptor = new Descriptor ();
					objLI.Descriptor.ID = (uint) dbrReader.GetInt32 (intOrdinal);
					intOrdinal = dbrReader.GetOrdinal ("REST_Nombre");

					objLI.Nombre = dbrReader.GetString (intOrdinal);
					objLIs.Add (objLI);
				}


			}
			dbrReader.Close ();


			// The count must use the same filters as the select, or TotalRowCount will not match
			// the pages.
			dbcCommand = DbReader.CreateCommand ("SELTETEC.Object.Demos.DB.ConnectionString", CommandType.StoredProcedure);

			dbcCommand.CommandText = "CSP_CMS_REST_Count";
				
			if (pobjI.Use_Descriptor && !pobjI.IsNull_Descriptor)
			{
				DbReader.AddParameter (ref dbcCommand, "pDescriptor", pobjI.Descriptor.ID);
			}
			else
			{
				DbReader.AddNullParameter (ref dbcCommand, "pDescriptor");
			}


			if (pobjI.Use_Nombre && !pobjI.IsNull_Nombre)
			{
				DbReader.AddParameter (ref dbcCommand, "pNombre", pobjI.Nombre, ParameterDirection.Input, pobjI.ComparisonType_Nombre);
			}
			else
			{
				DbReader.AddNullParameter (ref dbcCommand, "pNombre");
			}


			pobjPagInfo.TotalRowCount = DbReader.GetUInt32 ("SELTETEC.Object.Demos.DB.ConnectionString", dbcCommand, "Count of Restrictor(s)", true);


			return objLIs;
		}


		/// <summary>
		/// Fills pobjI from the row with its ID. If there is no match, the object is not touched.
		/// </summary>
		public static void SelectByID (ref Restrictor pobjI)
		{
			int intOrdinal;

			DbDataReader dbrReader;

			DbCommand dbcCommand;

			dbcCommand = DbReader.CreateCommand ("SELTETEC.Object.Demos.DB.ConnectionString", CommandType.StoredProcedure);

			dbcCommand.CommandText = "CSP_CMS_REST_SelectByID";
				
			#region Parameters

			DbReader.AddParameter (ref dbcCommand, "pintID", pobjI.ID, ParameterDirection.InputOutput);

			#endregion

			dbrReader = DbReader.GetReader ("SELTETEC.Object.Demos.DB.ConnectionString", dbcCommand);

			if (dbrReader.HasRows && dbrReader.Read ())
			{
				
				intOrdinal = dbrReader.GetOrdinal ("REST_ID");

				pobjI.ID = (uint) dbrReader.GetInt32 (intOrdinal);

				intOrdinal = dbrReader.GetOrdinal ("REST_IDDescriptor");

				pobjI.Descriptor = new Descriptor ();
				pobjI.Descriptor.ID = (uint) dbrReader.GetInt32 (intOrdinal);
				intOrdinal = dbrReader.GetOrdinal ("REST_Nombre");

				pobjI.Nombre = dbrReader.GetString (intOrdinal);
			}

			dbrReader.Close ();
		}


		#endregion


		#region Edit Functions

		/// <summary>
		/// Deletes by pobjI.ID alone.
		/// </summary>
		public static void DeleteByID (Restrictor pobjI)
		{
			DbCommand dbcCommand;

			dbcCommand = DbReader.CreateCommand ("SELTETEC.Object.Demos.DB.ConnectionString", CommandType.StoredProcedure);

			dbcCommand.CommandText = "CSP_CMS_REST_DeleteByID";
				
			#region Parameters

			DbReader.AddParameter (ref dbcCommand, "pID", pobjI.ID);

			#endregion

			DbWriter.Execute ("SELTETEC.Object.Demos.DB.ConnectionString", dbcCommand);
		}


		/// <summary>
		/// Inserts or updates through one procedure and writes the returned pID back into pobjI.ID.
		/// </summary>
		public static void InsertUpdate (ref Restrictor pobjI)
		{
			DbCommand dbcCommand;

			dbcCommand = DbReader.CreateCommand ("SELTETEC.Object.Demos.DB.ConnectionString", CommandType.StoredProcedure);

			dbcCommand.CommandText = "CSP_CMS_REST_InsertUpdate";
				
			if (pobjI.Use_Descriptor && !pobjI.IsNull_Descriptor)
			{
				DbReader.AddParameter (ref dbcCommand, "pDescriptor", pobjI.Descriptor.ID);
			}
			else
			{
				DbReader.AddNullParameter (ref dbcCommand, "pDescriptor");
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
				// Convert.ToUInt32 throws on DBNull or on values outside the uint range, and those
				// errors are wrapped below.
				pobjI.ID = Convert.ToUInt32 (dbcCommand.Parameters ["pID"].Value);
			}

			catch (DbGenericException dbeEx)
			{
				dbeEx.ChangeMessage ("No se genero correctamente el/la 'Restrictor', reintente mas tarde");
				throw dbeEx;
			}

			catch (Exception excEx)
			{
				throw new DbGenericException (GenericException.SYSTEM_ERROR, dbcCommand, "No pudo ser registrada la informacion de 'Restrictor'", excEx);
			}

		}


		#endregion


	}

}
