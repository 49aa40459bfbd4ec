/*
 * Maps the Usuario entity to stored procedures for paged search, loading by key, deletion and
 * insert-or-update. Each method builds a stored-procedure command with DbReader.CreateCommand and
 * the shared ConnectionString constant, then adds parameters. Reads run through DbReader.GetReader
 * and writes through DbWriter.Execute. Each filter field (Persona, Contrasena) goes in as a value
 * only when its Use_ flag is set and it is not null, and as a null parameter otherwise. Select
 * runs two commands in order: the page of rows first, then a count with the same filters that
 * fills the caller's paging info.
 */
namespace SELTETEC.Object.Demos.Seguridad.DataAccesses
{
	using System;
	using System.Data;
	using System.Data.Common;
	using System.Collections.Generic;

	using SELTETEC.General.Core.DataAccess.Db;
	using SELTETEC.General.Util.General;

	using SELTETEC.Object.Demos.General.Entities;
	using SELTETEC.Object.Demos.Seguridad.Entities;

	public static class BaseAdoUsuario
	{
		/// <summary>
		/// Passed as the connection argument to every DbReader and DbWriter call in this class.
		/// </summary>
		private const string ConnectionString = "SELTETEC.Object.Demos.DB.ConnectionString";
		private const string SP_COUNT = "CSP_Seguridad_USER_Count";

		/// <summary>
		/// Obtiene desde la base de datos la lista de Usuario(s), que corresponden a una
		/// determinada condicion.
		/// </summary>
		public static List<Usuario> Select(Usuario pobjI, ref PaggingInfo pobjPagInfo, params string[] pstrCustomFields)
		{
			List<Usuario> list;
			Usuario objI;
			Int32 ordinal;
			DbCommand cmd;
			DbDataReader reader;

			string custFields= null;
			
			
			// Joins the custom field names with commas, so {"A","B","C"} becomes "A,B,C". With
			// null or no names, custFields stays null and is passed as such.
			if(pstrCustomFields != null && pstrCustomFields.Length > 0)
			{
				custFields = pstrCustomFields[0];
				for(int i= 1;i<pstrCustomFields.Length;i++)
					custFields += "," + pstrCustomFields[i];
			}
			

			list= new List<Usuario>();
			cmd= DbReader.CreateCommand(ConnectionString, CommandType.StoredProcedure);

			cmd.CommandText= "CSP_Seguridad_USER_Select";



			// Only the select command gets paging parameters, because the count command must see
			// every matching row.
			DbReader.AddParameter(ref cmd, "pPageOffSet", pobjPagInfo.PageOffSet);
			DbReader.AddParameter(ref cmd, "pPageRowCount", pobjPagInfo.PageRowCount);
			

			DbReader.AddParameter(ref cmd, "pCustomFields", custFields);

			// Filters by the Persona's ID rather than the whole object.
			if(pobjI.Use_Persona && pobjI.IsNull_Persona == false)
				DbReader.AddParameter(ref cmd, "pPersona", pobjI.Persona.ID);
			else
				DbReader.AddNullParameter(ref cmd, "pPersona");


			// The comparison type travels with the password value, so the match mode is set per
			// call.
			if(pobjI.Use_Contrasena && pobjI.IsNull_Contrasena == false)
				DbReader.AddParameter(ref cmd, "pContrasena", pobjI.Contrasena, 
					ParameterDirection.Input, pobjI.ComparisonType_Contrasena);
			else
				DbReader.AddNullParameter(ref cmd, "pContrasena");
			reader= DbReader.GetReader(ConnectionString, cmd);
			
			if(reader.HasRows)
			{
				while(reader.Read())
				{
					// Each row gets a fresh Usuario. Its Persona holds only the ID, not the rest
					// of the Persona.
					objI = new Usuario();
					
					
					///Mapping atribute columns
					ordinal= reader.GetOrdinal("USER_ID");
					// The column is read as a signed integer and cast to the entity's unsigned
					// type.
					objI.ID= (UInt64)reader.GetInt64(ordinal);
					
					ordinal= reader.GetOrdinal("USER_IDPersona");
					objI.Persona = new Persona();
					objI.Persona.ID= (UInt32)reader.GetInt32(ordinal);
					
					ordinal= reader.GetOrdinal("USER_Contrasena");
					objI.Contrasena= reader.GetString(ordinal);
					

					list.Add(objI);
				}
			}
			// Closes the reader before the count command is built and run.
			reader.Close();

			///Get MaxRowCount for paggination info.
			cmd= DbReader.CreateCommand(ConnectionString, CommandType.StoredProcedure);
			cmd.CommandText= SP_COUNT;
			// These filters repeat the ones on the select command. Both blocks must change
			// together, or TotalRowCount will not match the rows returned.
			if(pobjI.Use_Persona && pobjI.IsNull_Persona == false)
				DbReader.AddParameter(ref cmd, "pPersona", pobjI.Persona.ID);
			else
				DbReader.AddNullParameter(ref cmd, "pPersona");


			if(pobjI.Use_Contrasena && pobjI.IsNull_Contrasena == false)
				DbReader.AddParameter(ref cmd, "pContrasena", pobjI.Contrasena, 
					ParameterDirection.Input, pobjI.ComparisonType_Contrasena);
			else
				DbReader.AddNullParameter(ref cmd, "pContrasena");
			// Written through the ref paging argument, so the caller sees the total after the
			// call.
			pobjPagInfo.TotalRowCount= DbReader.GetUInt32(ConnectionString, cmd, 
				"Count of Usuario(s)", true);

			return(list);
		}

		/// <summary>
		/// Obtiene desde la base de datos un/a Usuario, identificado por su clave primaria.
		/// </summary>
		public static void SelectByID(ref Usuario pobjI)
		{
			Int32 ordinal;
			DbCommand cmd;
			DbDataReader reader;


			cmd= DbReader.CreateCommand(ConnectionString, CommandType.StoredProcedure);

			cmd.CommandText= "CSP_Seguridad_USER_SelectByID";
			// Sent as InputOutput, but the values used afterwards come from the result row.
			DbReader.AddParameter(ref cmd, "pintID", pobjI.ID, ParameterDirection.InputOutput);

			reader= DbReader.GetReader(ConnectionString, cmd);
			
			// If no row comes back, pobjI keeps whatever values it had on entry.
			if(reader.HasRows && reader.Read())
			{
				///Mapping atribute columns
				ordinal= reader.GetOrdinal("USER_ID");
				pobjI.ID= (UInt64)reader.GetInt64(ordinal);
				
				ordinal= reader.GetOrdinal("USER_IDPersona");
				pobjI.Persona = new Persona();
				pobjI.Persona.ID= (UInt32)reader.GetInt32(ordinal);
				
				ordinal= reader.GetOrdinal("USER_Contrasena");
				pobjI.Contrasena= reader.GetString(ordinal);
			}
			reader.Close();
		}

		/// <summary>
		/// Elimina un/a Usuario especifico/a, identificado/a por su clave primaria.
		/// </summary>
		public static void DeleteByID(Usuario pobjI)
		{
			DbCommand cmd;
			cmd= DbReader.CreateCommand(ConnectionString, CommandType.StoredProcedure);
			cmd.CommandText= "CSP_Seguridad_USER_DeleteByID";
			
			DbReader.AddParameter(ref cmd, "pID", pobjI.ID);
			DbWriter.Execute(ConnectionString, cmd);
		}

		/// <summary>
		/// Actualiza/Inserta desde la base de datos un/a Usuario.
		/// </summary>
		public static void InsertUpdate(ref Usuario pobjI)
		{
			DbCommand cmd;
			
			
			cmd= DbReader.CreateCommand(ConnectionString, CommandType.StoredProcedure);
			cmd.CommandText= "CSP_Seguridad_USER_InsertUpdate";



			if(pobjI.Use_Persona && pobjI.IsNull_Persona == false)
				DbReader.AddParameter(ref cmd, "pPersona", pobjI.Persona.ID);
			else
				DbReader.AddNullParameter(ref cmd, "pPersona");


			if(pobjI.Use_Contrasena && pobjI.IsNull_Contrasena == false)
				DbReader.AddParameter(ref cmd, "pContrasena", pobjI.Contrasena, 
					ParameterDirection.Input, pobjI.ComparisonType_Contrasena);
			else
				DbReader.AddNullParameter(ref cmd, "pContrasena");


			// pID goes in as InputOutput, so the procedure can return a value here, such as a
			// newly generated key.
			DbReader.AddParameter(ref cmd, "pID", pobjI.ID, ParameterDirection.InputOutput);
			DbWriter.Execute(ConnectionString, cmd);
			
			try{
				// Reads back whatever the procedure left in pID, which becomes the entity's ID.
				pobjI.ID= Convert.ToUInt64(cmd.Parameters["pID"].Value);
			}
			catch(DbGenericException dbeEx){
				// Keeps the database exception but replaces its message with a user-facing one.
				dbeEx.ChangeMessage("No se genero correctamente el/la 'Usuario', reintente mas tarde");
				throw dbeEx;
			}
			catch(Exception ex){
				// Any other failure, such as a value that cannot convert to UInt64, is wrapped as
				// a system-error DbGenericException that carries the command.
				throw new DbGenericException(GenericException.SYSTEM_ERROR, cmd, 
					"No pudo ser registrada la informacion de 'Usuario'", ex);
			}
		}
		
	}
}
