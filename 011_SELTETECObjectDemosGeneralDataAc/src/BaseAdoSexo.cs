/*
 * Reads and writes Sexo records through stored procedures, following the same pattern as
 * BaseAdoPersona. It offers a paged, filtered Select backed by a separate count query, a lookup
 * that fills an existing instance by ID, a delete by ID, and an insert-or-update that copies the
 * resulting ID back. Sexo has no related collections, so no nested query runs while a reader is
 * open, and IDs are handled as bytes throughout.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Data.Common;

using SELTETEC.General.Core.DataAccess.Db;
using SELTETEC.General.Util.General;
using SELTETEC.Object.Demos.General.Entities;

namespace SELTETEC.Object.Demos.General.DataAccesses
{
    /// <summary>
    /// Each method builds its own command on the same connection string name, and the class keeps
    /// no state between calls.
    /// </summary>
    public static class BaseAdoSexo
    {
        #region Select
        /// <summary>
        /// Retorna un Array con las instancias de Sexo que cumplen con las condiciones.
        /// </summary>
        /// <param name="pobjI">Instancia de la clase a buscar.</param>
        /// <param name="pobjPagInfo">Informacion de la paginacion.</param>
        /// <param name="pstrCustomFields">Campos adicionales a retornar.</param>
        /// <returns>return Campo o Array de Sexo.</returns>
        public static List<Sexo> Select(Sexo pobjI, ref PaggingInfo pobjPagInfo, params string[] pstrCustomFields)
        {
            // Abreviatura and Nombre are the only filters. Each is sent when it is marked used and
            // not null, and otherwise as a null parameter. Custom field names are comma-joined as
            // in BaseAdoPersona.Select.
            int intDex;
            string strCustomFields = "";
            List<Sexo> ls;
            Sexo inst;
            int intOrdinal;
            DbCommand cmd;
            DbDataReader rd;

            cmd = DbReader.CreateCommand("SELTETEC.Object.Demos.DB.ConnectionString", System.Data.CommandType.StoredProcedure);
            cmd.CommandText = "CSP_General_SEXO_Select";
            if (pstrCustomFields != null && pstrCustomFields.Length > 0)
            {
                strCustomFields = pstrCustomFields[0];
                for (intDex = 1; intDex < pstrCustomFields.Length; intDex++)
                {
                    strCustomFields = strCustomFields + "," + pstrCustomFields[intDex];
                }
            }
            ls = new List<Sexo>();
            DbReader.AddParameter(ref cmd, "pPageOffSet", pobjPagInfo.PageOffSet);
            DbReader.AddParameter(ref cmd, "pPageRowCount", pobjPagInfo.PageRowCount);
            DbReader.AddParameter(ref cmd, "pCustomFields", strCustomFields);
            if(pobjI.Use_Abreviatura && !pobjI.IsNull_Abreviatura)
            {
                DbReader.AddParameter(ref cmd, "pAbreviatura", pobjI.Abreviatura, System.Data.ParameterDirection.Input, pobjI.ComparisonType_Abreviatura);
            }
            else
            {
                DbReader.AddNullParameter(ref cmd, "pAbreviatura");
            }
            if(pobjI.Use_Nombre && !pobjI.IsNull_Nombre)
            {
                DbReader.AddParameter(ref cmd, "pNombre", pobjI.Nombre, System.Data.ParameterDirection.Input, pobjI.ComparisonType_Nombre);
            }
            else
            {
                DbReader.AddNullParameter(ref cmd, "pNombre");
            }
            
            rd = DbReader.GetReader("SELTETEC.Object.Demos.DB.ConnectionString", cmd);
            if (rd.HasRows)
            {
                // Loop for each row.
                while (rd.Read())
                {
                    inst = new Sexo();
                    intOrdinal = rd.GetOrdinal("SEXO_ID");
 		            // SEXO_ID is read with GetByte, so only values from 0 to 255 can be mapped.
 		            inst.ID =  rd.GetByte(intOrdinal);

		            intOrdinal = rd.GetOrdinal("SEXO_Abreviatura");
		            // Abreviatura and Nombre are read without IsDBNull checks, so these columns
		            // are expected never to be NULL.
		            inst.Abreviatura = rd.GetString(intOrdinal);

		            intOrdinal = rd.GetOrdinal("SEXO_Nombre");
		            inst.Nombre = rd.GetString(intOrdinal);

                    ls.Add(inst);
                }
            }
            rd.Close();
            #region TotalRowCount
            // The total comes from a separate count procedure, given the same filters as above.
            cmd = DbReader.CreateCommand("SELTETEC.Object.Demos.DB.ConnectionString", System.Data.CommandType.StoredProcedure);
            cmd.CommandText = "CSP_General_SEXO_Count";
            if(pobjI.Use_Abreviatura && !pobjI.IsNull_Abreviatura)
            {
                DbReader.AddParameter(ref cmd, "pAbreviatura", pobjI.Abreviatura, System.Data.ParameterDirection.Input, pobjI.ComparisonType_Abreviatura);
            }
            else
            {
                DbReader.AddNullParameter(ref cmd, "pAbreviatura");
            }
            if(pobjI.Use_Nombre && !pobjI.IsNull_Nombre)
            {
                DbReader.AddParameter(ref cmd, "pNombre", pobjI.Nombre, System.Data.ParameterDirection.Input, pobjI.ComparisonType_Nombre);
            }
            else
            {
                DbReader.AddNullParameter(ref cmd, "pNombre");
            }
            // No paging parameters go to the count, so the total covers all matches. It is written
            // through the ref paging object even when the page came back empty.
            pobjPagInfo.TotalRowCount = DbReader.GetUInt32("SELTETEC.Object.Demos.DB.ConnectionString", cmd, "Count of Sexo(s)", true);
            #endregion
            return ls;
        }

        #endregion
        #region SelectByID
        /// <summary>
        /// Seleccionar Sexo por ID.
        /// </summary>
        /// <param name="pobjI">Instancia de la clase a buscar.</param>
        public static void SelectByID(ref Sexo pobjI)
        {
            // If no row is returned, pobjI is left unchanged. Otherwise its ID, Abreviatura and
            // Nombre are overwritten from the first row only.
            int intOrdinal;
            DbCommand cmd;
            DbDataReader rd;

            cmd = DbReader.CreateCommand("SELTETEC.Object.Demos.DB.ConnectionString", System.Data.CommandType.StoredProcedure);
            cmd.CommandText = "CSP_General_SEXO_SelectByID";
            DbReader.AddParameter(ref cmd, "pintID", pobjI.ID, System.Data.ParameterDirection.InputOutput);
            rd = DbReader.GetReader("SELTETEC.Object.Demos.DB.ConnectionString", cmd);
            if (rd.HasRows && rd.Read())
            {
                    intOrdinal = rd.GetOrdinal("SEXO_ID");
		            pobjI.ID =  rd.GetByte(intOrdinal);

		            intOrdinal = rd.GetOrdinal("SEXO_Abreviatura");
		            pobjI.Abreviatura = rd.GetString(intOrdinal);

		            intOrdinal = rd.GetOrdinal("SEXO_Nombre");
		            pobjI.Nombre = rd.GetString(intOrdinal);
            }
            rd.Close();
        }
        #endregion
        #region DeleteByID
        /// <summary>
        /// Eliminar Sexo por ID.
        /// </summary>
        /// <param name="pobjI">Instancia de la clase a eliminar.</param>
        public static void DeleteByID(Sexo pobjI)
        {
            // Only the ID is sent, and no affected-row count is read back.
            DbCommand cmd = DbReader.CreateCommand("SELTETEC.Object.Demos.DB.ConnectionString", System.Data.CommandType.StoredProcedure);
            cmd.CommandText = "CSP_General_SEXO_DeleteByID";
            DbReader.AddParameter(ref cmd, "pID", pobjI.ID);
            DbWriter.Execute("SELTETEC.Object.Demos.DB.ConnectionString", cmd);
        }
        #endregion
        #region InsertUpdate
        /// <summary>
        /// Register Insert or Update a 'Sexo'.
        /// </summary>
        /// <param name="pobjI">Instancia de la clase a insertar u modificar.</param>
        public static void InsertUpdate(ref Sexo pobjI)
        {
            // Both fields follow the Use_/IsNull_ rule, and pID goes in last as InputOutput so the
            // procedure's value can be read back.
            DbCommand cmd;
        
    	    cmd = DbReader.CreateCommand("SELTETEC.Object.Demos.DB.ConnectionString", System.Data.CommandType.StoredProcedure);
            cmd.CommandText = "CSP_General_SEXO_InsertUpdate";
            if(pobjI.Use_Abreviatura && !pobjI.IsNull_Abreviatura)
            {
                DbReader.AddParameter(ref cmd, "pAbreviatura", pobjI.Abreviatura, System.Data.ParameterDirection.Input, pobjI.ComparisonType_Abreviatura);
            }
            else
            {
                DbReader.AddNullParameter(ref cmd, "pAbreviatura");
            }
            if(pobjI.Use_Nombre && !pobjI.IsNull_Nombre)
            {
                DbReader.AddParameter(ref cmd, "pNombre", pobjI.Nombre, System.Data.ParameterDirection.Input, pobjI.ComparisonType_Nombre);
            }
            else
            {
                DbReader.AddNullParameter(ref cmd, "pNombre");
            }
            DbReader.AddParameter(ref cmd, "pID", pobjI.ID, System.Data.ParameterDirection.InputOutput);
            // Exceptions from Execute are outside the try below and reach the caller unwrapped.
            DbWriter.Execute("SELTETEC.Object.Demos.DB.ConnectionString", cmd);
            try
            {
                 // Convert.ToByte throws OverflowException for values outside 0–255, for example
                 // 300. The general catch below wraps that case as a DbGenericException with the
                 // command.
                 pobjI.ID = Convert.ToByte(cmd.Parameters["pID"].Value);
            }
            catch (DbGenericException exc)
            {
                exc.ChangeMessage("No se genero correctamente el/la 'Sexo', reintente mas tarde");
                throw exc;
            }
            catch (Exception exc)
            {
                throw new DbGenericException(GenericException.SYSTEM_ERROR, cmd, "No pudo ser registrada la informacion de 'Sexo'", exc);
            }
        }
        #endregion
    }
}
