/*
 * Reads and writes Persona rows, and the links between a Persona and its Ubicacion records,
 * through stored procedures, building a new entity from each result row by looking up column
 * ordinals by name. Every read that builds a Persona also calls the Ubicacion lookup for that
 * person while its own reader is still open, so loading N people costs N+1 procedure calls. Select
 * pairs a paged query with a count query that gets the same filter parameters, and writes the
 * total into the caller's paging object. InsertUpdate reports its result only through the ref
 * entity's ID; the link and delete methods read nothing back.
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
    /// Static data access for Persona. Every method builds a stored procedure command on the
    /// "SELTETEC.Object.Demos.DB.ConnectionString" connection and maps result columns to entity
    /// properties by column name.
    /// </summary>
    public static class BaseAdoPersona
    {
        #region SelectRefArrayOf_Campo_ByFather
        /// <summary>
        /// Retorna un Array con las instancias de Ubicacion que cumplen con las condiciones de Persona.
        /// </summary>
        /// <param name="pobjI">Instancia de la clase a buscar.</param>
        /// <returns>return Array de entidad Ubicacion.</returns>   
        public static List<Ubicacion> SelectRefArrayOf_Ubicaciones_By_Persona(Persona pobjI)        
        {            
            List<Ubicacion> ls;
            Ubicacion inst;
            int intOrdinal;
            DbCommand cmd;
            DbDataReader rd;
            
            cmd = DbReader.CreateCommand("SELTETEC.Object.Demos.DB.ConnectionString", System.Data.CommandType.StoredProcedure);
            cmd.CommandText = "CSP_General_PERSO_SelectRefArrayOf_UBIS_By_PERSO";
            
            // Only the person's ID is sent and the rest of pobjI is ignored, so a Persona with
            // just its ID set is enough.
            DbReader.AddParameter(ref cmd, "pIDPersona", pobjI.ID);

            ls = new List<Ubicacion>();
            rd = DbReader.GetReader("SELTETEC.Object.Demos.DB.ConnectionString", cmd);
            
            // A result with no rows returns the empty list created above.
            if (rd.HasRows)
            {
                // Loop for each row.
                while (rd.Read())
                {
                    // A new Ubicacion is made for each row, so the list holds separate objects and
                    // changing one does not touch the others.
                    inst = new Ubicacion();

                    intOrdinal = rd.GetOrdinal("UBI_ID");
		            // UBI_ID is read with GetInt64 and cast to ulong, with no null check, so this
		            // column is expected to be non-NULL.
		            inst.ID = (ulong)rd.GetInt64(intOrdinal);

		            intOrdinal = rd.GetOrdinal("UBI_Direccion");
		            // Direccion and Telefono may be NULL in the database. In that case the
		            // property is not assigned and keeps whatever value the new Ubicacion starts
		            // with.
		            if (!rd.IsDBNull(intOrdinal) )
			            inst.Direccion = rd.GetString(intOrdinal);

		            intOrdinal = rd.GetOrdinal("UBI_Telefono");
		            if (!rd.IsDBNull(intOrdinal) )
			            inst.Telefono = rd.GetString(intOrdinal);

		            intOrdinal = rd.GetOrdinal("UBI_EsLaPrincipal");
		            // EsLaPrincipal and EstaHabilitado are read without an IsDBNull check, so
		            // these columns are expected never to be NULL in this result.
		            inst.EsLaPrincipal =  rd.GetBoolean(intOrdinal);

		            intOrdinal = rd.GetOrdinal("UBI_EstaHabilitado");
		            inst.EstaHabilitado =  rd.GetBoolean(intOrdinal);

                    ls.Add(inst);
                }
            }
            // Closing here ends this query before the list goes back to a caller that may still be
            // reading its own outer result.
            rd.Close();
            return ls;
        }
        #endregion
        #region SelectSelfArrayOf_Campo_By
        /// <summary>
        /// Retorna un Array con las instancias de Persona que cumplen con las condiciones de Ubicacion.
        /// </summary>
        /// <param name="pobjRI">Instancia de la clase a buscar.</param>
        /// <returns>return Array de entidad Persona.</returns>   
        public static List<Persona> SelectSelfArrayOf_Persona_By_Ubicaciones(Ubicacion pobjRI)        
        {
            // Finds every Persona linked to the given Ubicacion. Each person is mapped like in
            // Select, including its own Ubicaciones list, so one call runs the people query plus
            // one Ubicacion query per person.
            List<Persona> ls;
            Persona inst;
            int intOrdinal;
            DbCommand cmd;
            DbDataReader rd;

            cmd = DbReader.CreateCommand("SELTETEC.Object.Demos.DB.ConnectionString", System.Data.CommandType.StoredProcedure);
            cmd.CommandText = "CSP_General_PERSO_SelectSelfArrayOf_PERSO_By_UBIS";

            // Only pobjRI.ID is sent to the procedure.
            DbReader.AddParameter(ref cmd, "pIDUbicacion", pobjRI.ID);

            ls = new List<Persona>();
            rd = DbReader.GetReader("SELTETEC.Object.Demos.DB.ConnectionString", cmd);
            
            if (rd.HasRows)
            {
                // Loop for each row.
                while (rd.Read())
                {
                    inst = new Persona();

                    intOrdinal = rd.GetOrdinal("PERSO_ID");
		            // PERSO_ID is read as Int32 and cast to uint. It must be set before the
		            // Ubicaciones lookup below, which sends inst.ID.
		            inst.ID =  (uint)rd.GetInt32(intOrdinal);

		            intOrdinal = rd.GetOrdinal("PERSO_IDTipoIdentificacion");
                    // Only the ID of the related TipoIdentificacion is loaded. Its other
                    // properties are not filled by this method.
                    inst.TipoIdentificacion = new TipoIdentificacion();
		            // GetByte is used, so the identification type column must hold a value that
		            // reads as a single byte.
		            inst.TipoIdentificacion.ID =  rd.GetByte(intOrdinal);

		            intOrdinal = rd.GetOrdinal("PERSO_NumeroIdentificacion");
		            // NumeroIdentificacion, PrimerNombre, PrimerApellido and CorreoElectronico are
		            // read without a null check, so those columns are expected to be non-NULL.
		            // Only the optional ones below are guarded.
		            inst.NumeroIdentificacion = rd.GetString(intOrdinal);

		            intOrdinal = rd.GetOrdinal("PERSO_PrimerNombre");
		            inst.PrimerNombre = rd.GetString(intOrdinal);

		            intOrdinal = rd.GetOrdinal("PERSO_SegundoNombre");
		            if (!rd.IsDBNull(intOrdinal) )
			            inst.SegundoNombre = rd.GetString(intOrdinal);

		            intOrdinal = rd.GetOrdinal("PERSO_PrimerApellido");
		            inst.PrimerApellido = rd.GetString(intOrdinal);

		            intOrdinal = rd.GetOrdinal("PERSO_SegundoApellido");
		            if (!rd.IsDBNull(intOrdinal) )
			            inst.SegundoApellido = rd.GetString(intOrdinal);

		            intOrdinal = rd.GetOrdinal("PERSO_CorreoElectronico");
		            inst.CorreoElectronico = rd.GetString(intOrdinal);

		            intOrdinal = rd.GetOrdinal("PERSO_FechaNacimiento");
		            // A NULL birth date leaves FechaNacimiento unassigned instead of failing the
		            // read.
		            if (!rd.IsDBNull(intOrdinal) )
                        inst.FechaNacimiento = rd.GetDateTime(intOrdinal);

		            intOrdinal = rd.GetOrdinal("PERSO_IDSexo");
                    // As with TipoIdentificacion, only the Sexo ID comes from this row.
                    inst.Sexo = new Sexo();
		            inst.Sexo.ID =  rd.GetByte(intOrdinal);

                    // This nested query runs once per row while rd is still open. It depends on
                    // inst.ID being assigned above; moving it before the PERSO_ID step would send
                    // an unset ID.
                    inst.Ubicaciones = BaseAdoPersona.SelectRefArrayOf_Ubicaciones_By_Persona(inst);

		            intOrdinal = rd.GetOrdinal("PERSO_EstaHabilitado");
		            inst.EstaHabilitado =  rd.GetBoolean(intOrdinal);

                    ls.Add(inst);
                }
            }
            rd.Close();
            return ls;
        }
        #endregion
        #region Select
        /// <summary>
        /// Retorna un Array con las instancias de Persona que cumplen con las condiciones.
        /// </summary>
        /// <param name="pobjI">Instancia de la clase a buscar.</param>
        /// <param name="pobjPagInfo">Informacion de la paginacion.</param>
        /// <param name="pstrCustomFields">Campos adicionales a retornar.</param>
        /// <returns>return Campo o Array de Persona.</returns>
        public static List<Persona> Select(Persona pobjI, ref PaggingInfo pobjPagInfo, params string[] pstrCustomFields)
        {
            // Runs a paged, filtered search, then fetches the total match count with a second
            // procedure. A filter field is sent only when the entity marks it as used (Use_X) and
            // not null (IsNull_X).
            int intDex;
            string strCustomFields = "";
            List<Persona> ls;
            Persona inst;
            int intOrdinal;
            DbCommand cmd;
            DbDataReader rd;

            cmd = DbReader.CreateCommand("SELTETEC.Object.Demos.DB.ConnectionString", System.Data.CommandType.StoredProcedure);
            cmd.CommandText = "CSP_General_PERSO_Select";
            // Custom field names are joined with commas in order, with no spaces or quoting. For
            // example {"A","B","C"} gives "A,B,C" and a single name is passed as is. A null or
            // empty array leaves the empty string.
            if (pstrCustomFields != null && pstrCustomFields.Length > 0)
            {
                // Starting from the first element and adding a comma only before elements from
                // index 1 on avoids a leading or trailing comma.
                strCustomFields = pstrCustomFields[0];
                for (intDex = 1; intDex < pstrCustomFields.Length; intDex++)
                {
                    strCustomFields = strCustomFields + "," + pstrCustomFields[intDex];
                }
            }
            ls = new List<Persona>();
            // Paging values are passed straight through. How offset and row count limit the rows
            // is decided by the procedure.
            DbReader.AddParameter(ref cmd, "pPageOffSet", pobjPagInfo.PageOffSet);
            DbReader.AddParameter(ref cmd, "pPageRowCount", pobjPagInfo.PageRowCount);
            DbReader.AddParameter(ref cmd, "pCustomFields", strCustomFields);
            // Every filter name is added in one branch or the other, so the procedure always
            // receives the same parameter set. AddNullParameter is used when the field is unused
            // or null.
            if (pobjI.Use_TipoIdentificacion && !pobjI.IsNull_TipoIdentificacion)
            {
                DbReader.AddParameter(ref cmd, "pTipoIdentificacion", pobjI.TipoIdentificacion.ID);
            }
            else
            {
                DbReader.AddNullParameter(ref cmd, "pTipoIdentificacion");
            }

            if(pobjI.Use_NumeroIdentificacion && !pobjI.IsNull_NumeroIdentificacion)
            {
                // Text, date and flag filters also pass the entity's ComparisonType for that field
                // along with the value.
                DbReader.AddParameter(ref cmd, "pNumeroIdentificacion", pobjI.NumeroIdentificacion, System.Data.ParameterDirection.Input, pobjI.ComparisonType_NumeroIdentificacion);
            }
            else
            {
                DbReader.AddNullParameter(ref cmd, "pNumeroIdentificacion");
            }
            if(pobjI.Use_PrimerNombre && !pobjI.IsNull_PrimerNombre)
            {
                DbReader.AddParameter(ref cmd, "pPrimerNombre", pobjI.PrimerNombre, System.Data.ParameterDirection.Input, pobjI.ComparisonType_PrimerNombre);
            }
            else
            {
                DbReader.AddNullParameter(ref cmd, "pPrimerNombre");
            }
            if(pobjI.Use_SegundoNombre && !pobjI.IsNull_SegundoNombre)
            {
                DbReader.AddParameter(ref cmd, "pSegundoNombre", pobjI.SegundoNombre, System.Data.ParameterDirection.Input, pobjI.ComparisonType_SegundoNombre);
            }
            else
            {
                DbReader.AddNullParameter(ref cmd, "pSegundoNombre");
            }
            if(pobjI.Use_PrimerApellido && !pobjI.IsNull_PrimerApellido)
            {
                DbReader.AddParameter(ref cmd, "pPrimerApellido", pobjI.PrimerApellido, System.Data.ParameterDirection.Input, pobjI.ComparisonType_PrimerApellido);
            }
            else
            {
                DbReader.AddNullParameter(ref cmd, "pPrimerApellido");
            }
            if(pobjI.Use_SegundoApellido && !pobjI.IsNull_SegundoApellido)
            {
                DbReader.AddParameter(ref cmd, "pSegundoApellido", pobjI.SegundoApellido, System.Data.ParameterDirection.Input, pobjI.ComparisonType_SegundoApellido);
            }
            else
            {
                DbReader.AddNullParameter(ref cmd, "pSegundoApellido");
            }
            if(pobjI.Use_CorreoElectronico && !pobjI.IsNull_CorreoElectronico)
            {
                DbReader.AddParameter(ref cmd, "pCorreoElectronico", pobjI.CorreoElectronico, System.Data.ParameterDirection.Input, pobjI.ComparisonType_CorreoElectronico);
            }
            else
            {
                DbReader.AddNullParameter(ref cmd, "pCorreoElectronico");
            }
            if(pobjI.Use_FechaNacimiento && !pobjI.IsNull_FechaNacimiento)
            {
                DbReader.AddParameter(ref cmd, "pFechaNacimiento", pobjI.FechaNacimiento, System.Data.ParameterDirection.Input, pobjI.ComparisonType_FechaNacimiento);
            }
            else
            {
                DbReader.AddNullParameter(ref cmd, "pFechaNacimiento");
            }
            if (pobjI.Use_Sexo && !pobjI.IsNull_Sexo)
            {
                // Related-entity filters such as Sexo and TipoIdentificacion send only the related
                // ID, with no comparison type.
                DbReader.AddParameter(ref cmd, "pSexo", pobjI.Sexo.ID);
            }
            else
            {
                DbReader.AddNullParameter(ref cmd, "pSexo");
            }
            if(pobjI.Use_EstaHabilitado && !pobjI.IsNull_EstaHabilitado)
            {
                DbReader.AddParameter(ref cmd, "pEstaHabilitado", pobjI.EstaHabilitado, System.Data.ParameterDirection.Input, pobjI.ComparisonType_EstaHabilitado);
            }
            else
            {
                DbReader.AddNullParameter(ref cmd, "pEstaHabilitado");
            }
            
            rd = DbReader.GetReader("SELTETEC.Object.Demos.DB.ConnectionString", cmd);
            if (rd.HasRows)
            {
                // Loop for each row.
                while (rd.Read())
                {
                    // Rows are mapped the same way in all three Persona readers (this one,
                    // SelectSelfArrayOf_Persona_By_Ubicaciones and SelectByID). A column change
                    // must be made in each of them.
                    inst = new Persona();
                    intOrdinal = rd.GetOrdinal("PERSO_ID");
 		            inst.ID =  (uint)rd.GetInt32(intOrdinal);

		            intOrdinal = rd.GetOrdinal("PERSO_IDTipoIdentificacion");
                    inst.TipoIdentificacion = new TipoIdentificacion();
		            inst.TipoIdentificacion.ID =  rd.GetByte(intOrdinal);

		            intOrdinal = rd.GetOrdinal("PERSO_NumeroIdentificacion");
		            inst.NumeroIdentificacion = rd.GetString(intOrdinal);

		            intOrdinal = rd.GetOrdinal("PERSO_PrimerNombre");
		            inst.PrimerNombre = rd.GetString(intOrdinal);

		            intOrdinal = rd.GetOrdinal("PERSO_SegundoNombre");
		            if(!rd.IsDBNull(intOrdinal))
                        inst.SegundoNombre = rd.GetString(intOrdinal);

		            intOrdinal = rd.GetOrdinal("PERSO_PrimerApellido");
		            inst.PrimerApellido = rd.GetString(intOrdinal);

		            intOrdinal = rd.GetOrdinal("PERSO_SegundoApellido");
		            if(!rd.IsDBNull(intOrdinal))
                        inst.SegundoApellido = rd.GetString(intOrdinal);

		            intOrdinal = rd.GetOrdinal("PERSO_CorreoElectronico");
		            inst.CorreoElectronico = rd.GetString(intOrdinal);

		            intOrdinal = rd.GetOrdinal("PERSO_FechaNacimiento");
		            if(!rd.IsDBNull(intOrdinal))
                        inst.FechaNacimiento = rd.GetDateTime(intOrdinal);

		            intOrdinal = rd.GetOrdinal("PERSO_IDSexo");
                    inst.Sexo = new Sexo();
		            inst.Sexo.ID =  rd.GetByte(intOrdinal);
                    
                    // One extra query runs per returned row. For example, a page of 20 people
                    // costs 20 Ubicacion lookups in addition to the search and the count.
                    inst.Ubicaciones = BaseAdoPersona.SelectRefArrayOf_Ubicaciones_By_Persona(inst);

		            intOrdinal = rd.GetOrdinal("PERSO_EstaHabilitado");
		            inst.EstaHabilitado =  rd.GetBoolean(intOrdinal);

                    ls.Add(inst);
                }
            }
            // The reader is closed before the count command is created and run.
            rd.Close();
            #region TotalRowCount
            // The count runs as a second command with the same filter parameters. TotalRowCount is
            // the number of rows matching this search, not only those of this page. It is filled
            // even when the page is empty.
            cmd = DbReader.CreateCommand("SELTETEC.Object.Demos.DB.ConnectionString", System.Data.CommandType.StoredProcedure);
            // Only filter parameters are added here, with no paging or custom fields. The filter
            // blocks below must stay identical to those above, or the total will disagree with the
            // rows returned.
            cmd.CommandText = "CSP_General_PERSO_Count";
            if (pobjI.Use_TipoIdentificacion && !pobjI.IsNull_TipoIdentificacion)
            {
                DbReader.AddParameter(ref cmd, "pTipoIdentificacion", pobjI.TipoIdentificacion.ID);
            }
            else
            {
                DbReader.AddNullParameter(ref cmd, "pTipoIdentificacion");
            }

            if(pobjI.Use_NumeroIdentificacion && !pobjI.IsNull_NumeroIdentificacion)
            {
                DbReader.AddParameter(ref cmd, "pNumeroIdentificacion", pobjI.NumeroIdentificacion, System.Data.ParameterDirection.Input, pobjI.ComparisonType_NumeroIdentificacion);
            }
            else
            {
                DbReader.AddNullParameter(ref cmd, "pNumeroIdentificacion");
            }
            if(pobjI.Use_PrimerNombre && !pobjI.IsNull_PrimerNombre)
            {
                DbReader.AddParameter(ref cmd, "pPrimerNombre", pobjI.PrimerNombre, System.Data.ParameterDirection.Input, pobjI.ComparisonType_PrimerNombre);
            }
            else
            {
                DbReader.AddNullParameter(ref cmd, "pPrimerNombre");
            }
            if(pobjI.Use_SegundoNombre && !pobjI.IsNull_SegundoNombre)
            {
                DbReader.AddParameter(ref cmd, "pSegundoNombre", pobjI.SegundoNombre, System.Data.ParameterDirection.Input, pobjI.ComparisonType_SegundoNombre);
            }
            else
            {
                DbReader.AddNullParameter(ref cmd, "pSegundoNombre");
            }
            if(pobjI.Use_PrimerApellido && !pobjI.IsNull_PrimerApellido)
            {
                DbReader.AddParameter(ref cmd, "pPrimerApellido", pobjI.PrimerApellido, System.Data.ParameterDirection.Input, pobjI.ComparisonType_PrimerApellido);
            }
            else
            {
                DbReader.AddNullParameter(ref cmd, "pPrimerApellido");
            }
            if(pobjI.Use_SegundoApellido && !pobjI.IsNull_SegundoApellido)
            {
                DbReader.AddParameter(ref cmd, "pSegundoApellido", pobjI.SegundoApellido, System.Data.ParameterDirection.Input, pobjI.ComparisonType_SegundoApellido);
            }
            else
            {
                DbReader.AddNullParameter(ref cmd, "pSegundoApellido");
            }
            if(pobjI.Use_CorreoElectronico && !pobjI.IsNull_CorreoElectronico)
            {
                DbReader.AddParameter(ref cmd, "pCorreoElectronico", pobjI.CorreoElectronico, System.Data.ParameterDirection.Input, pobjI.ComparisonType_CorreoElectronico);
            }
            else
            {
                DbReader.AddNullParameter(ref cmd, "pCorreoElectronico");
            }
            if(pobjI.Use_FechaNacimiento && !pobjI.IsNull_FechaNacimiento)
            {
                DbReader.AddParameter(ref cmd, "pFechaNacimiento", pobjI.FechaNacimiento, System.Data.ParameterDirection.Input, pobjI.ComparisonType_FechaNacimiento);
            }
            else
            {
                DbReader.AddNullParameter(ref cmd, "pFechaNacimiento");
            }
            if (pobjI.Use_Sexo && !pobjI.IsNull_Sexo)
            {
                DbReader.AddParameter(ref cmd, "pSexo", pobjI.Sexo.ID);
            }
            else
            {
                DbReader.AddNullParameter(ref cmd, "pSexo");
            }
            if(pobjI.Use_EstaHabilitado && !pobjI.IsNull_EstaHabilitado)
            {
                DbReader.AddParameter(ref cmd, "pEstaHabilitado", pobjI.EstaHabilitado, System.Data.ParameterDirection.Input, pobjI.ComparisonType_EstaHabilitado);
            }
            else
            {
                DbReader.AddNullParameter(ref cmd, "pEstaHabilitado");
            }
            // For example, a filter that matches 45 people with PageRowCount 20 returns at most 20
            // rows but sets TotalRowCount to 45. The ref parameter lets this assignment reach the
            // caller.
            pobjPagInfo.TotalRowCount = DbReader.GetUInt32("SELTETEC.Object.Demos.DB.ConnectionString", cmd, "Count of Persona(s)", true);
            #endregion
            return ls;
        }

        #endregion
        #region SelectByID
        /// <summary>
        /// Seleccionar Persona por ID.
        /// </summary>
        /// <param name="pobjI">Instancia de la clase a buscar.</param>
        public static void SelectByID(ref Persona pobjI)
        {
            // Loads one Persona into the passed instance by its ID. pintID is declared
            // InputOutput, but only the result set is read afterwards. If no row comes back, pobjI
            // keeps all its current values and no error is raised.
            int intOrdinal;
            DbCommand cmd;
            DbDataReader rd;

            cmd = DbReader.CreateCommand("SELTETEC.Object.Demos.DB.ConnectionString", System.Data.CommandType.StoredProcedure);
            cmd.CommandText = "CSP_General_PERSO_SelectByID";
            DbReader.AddParameter(ref cmd, "pintID", pobjI.ID, System.Data.ParameterDirection.InputOutput);
            rd = DbReader.GetReader("SELTETEC.Object.Demos.DB.ConnectionString", cmd);
            // HasRows is checked first so that Read is not attempted on an empty result. Only the
            // first row is mapped; any further rows are ignored.
            if (rd.HasRows && rd.Read())
            {
                    intOrdinal = rd.GetOrdinal("PERSO_ID");
		            // The ID is overwritten with the row's value before the Ubicaciones lookup
		            // below uses it.
		            pobjI.ID =  (uint)rd.GetInt32(intOrdinal);

		            intOrdinal = rd.GetOrdinal("PERSO_IDTipoIdentificacion");
                    pobjI.TipoIdentificacion = new TipoIdentificacion();
		            pobjI.TipoIdentificacion.ID =  rd.GetByte(intOrdinal);

		            intOrdinal = rd.GetOrdinal("PERSO_NumeroIdentificacion");
		            pobjI.NumeroIdentificacion = rd.GetString(intOrdinal);

		            intOrdinal = rd.GetOrdinal("PERSO_PrimerNombre");
		            pobjI.PrimerNombre = rd.GetString(intOrdinal);

		            intOrdinal = rd.GetOrdinal("PERSO_SegundoNombre");
		            if(!rd.IsDBNull(intOrdinal))
			            pobjI.SegundoNombre = rd.GetString(intOrdinal);

		            intOrdinal = rd.GetOrdinal("PERSO_PrimerApellido");
		            pobjI.PrimerApellido = rd.GetString(intOrdinal);

		            intOrdinal = rd.GetOrdinal("PERSO_SegundoApellido");
		            if(!rd.IsDBNull(intOrdinal))
			            pobjI.SegundoApellido = rd.GetString(intOrdinal);

		            intOrdinal = rd.GetOrdinal("PERSO_CorreoElectronico");
		            pobjI.CorreoElectronico = rd.GetString(intOrdinal);

		            intOrdinal = rd.GetOrdinal("PERSO_FechaNacimiento");
		            if(!rd.IsDBNull(intOrdinal))
			            pobjI.FechaNacimiento = rd.GetDateTime(intOrdinal);

		            intOrdinal = rd.GetOrdinal("PERSO_IDSexo");
                    pobjI.Sexo = new Sexo();
		            pobjI.Sexo.ID =  rd.GetByte(intOrdinal);

                    // This is the same nested Ubicacion query as in the list readers, run while rd
                    // is still open.
                    pobjI.Ubicaciones = BaseAdoPersona.SelectRefArrayOf_Ubicaciones_By_Persona(pobjI);

		            intOrdinal = rd.GetOrdinal("PERSO_EstaHabilitado");
		            pobjI.EstaHabilitado =  rd.GetBoolean(intOrdinal);
            }
            rd.Close();
        }
        #endregion
        #region Delete__ArrayOfUbicacionesByUbicacion
        /// <summary>
        /// Delete Ref Array Of 'Persona' By 'Ubicacion'.
        /// </summary>
        /// <param name="pobjI">Instancia de la clase que se va a eliminar.</param>
        public static void Delete_ArrayOfUbicacionesByUbicacion(Ubicacion pobjI)
        {
            // Sends only the Ubicacion ID to the link-deleting procedure. Nothing is read back, so
            // the caller cannot tell whether any row matched.
            DbCommand cmdDelete = DbReader.CreateCommand("SELTETEC.Object.Demos.DB.ConnectionString", System.Data.CommandType.StoredProcedure);
            cmdDelete.CommandText = "CSP_General_PERSO_Delete_ArrayOfUBISByUBI";

            DbReader.AddParameter(ref cmdDelete, "pIDUbicacion", pobjI.ID);
            DbWriter.Execute("SELTETEC.Object.Demos.DB.ConnectionString", cmdDelete);
        }
        #endregion
        #region Delete__ArrayOfUbicacionesByPersona
        /// <summary>
        /// Delete Ref Array Of 'Persona' By 'Persona'.
        /// </summary>
        /// <param name="pobjI">Instancia de la clase que se va a eliminar.</param>
        public static void Delete_ArrayOfUbicacionesByPersona(Persona pobjI)
        {
            // Counterpart of the method above, keyed by the Persona ID instead of the Ubicacion
            // ID. No result is read back.
            DbCommand cmdDelete = DbReader.CreateCommand("SELTETEC.Object.Demos.DB.ConnectionString", System.Data.CommandType.StoredProcedure);
            cmdDelete.CommandText = "CSP_General_PERSO_Delete_ArrayOfUBISByPERSO";

            DbReader.AddParameter(ref cmdDelete, "pIDPersona", pobjI.ID);
            DbWriter.Execute("SELTETEC.Object.Demos.DB.ConnectionString", cmdDelete);
        }
        #endregion
        #region Insert__ArrayOfUbicaciones
        /// <summary>
        /// Insert Ref Array Of 'Persona' By 'Ubicacion'.
        /// </summary>
        /// <param name="pobjA">Instancia de la clase Padre.</param>
        /// <param name="pobjB">Instancia de la clase Por Insertar.</param>
        public static void Insert_ArrayOfUbicaciones(Persona pobjA, Ubicacion pobjB)
        {
            // Adds one link from the two IDs alone, so both entities must already have their IDs
            // set. Sending the same pair twice sends it twice; the outcome depends on the
            // procedure.
            DbCommand cmdInsert = DbReader.CreateCommand("SELTETEC.Object.Demos.DB.ConnectionString", System.Data.CommandType.StoredProcedure);
            cmdInsert.CommandText = "CSP_General_PERSO_Insert_ArrayOfUBIS";
            DbReader.AddParameter(ref cmdInsert, "pIDPersona", pobjA.ID);
            DbReader.AddParameter(ref cmdInsert, "pIDUbicacion", pobjB.ID);            
            DbWriter.Execute("SELTETEC.Object.Demos.DB.ConnectionString", cmdInsert);
        }
        #endregion
        #region DeleteByID
        /// <summary>
        /// Eliminar Persona por ID.
        /// </summary>
        /// <param name="pobjI">Instancia de la clase a eliminar.</param>
        public static void DeleteByID(Persona pobjI)
        {
            // Only pobjI.ID is sent, and no return value or affected-row count is read.
            DbCommand cmd = DbReader.CreateCommand("SELTETEC.Object.Demos.DB.ConnectionString", System.Data.CommandType.StoredProcedure);
            cmd.CommandText = "CSP_General_PERSO_DeleteByID";
            DbReader.AddParameter(ref cmd, "pID", pobjI.ID);
            DbWriter.Execute("SELTETEC.Object.Demos.DB.ConnectionString", cmd);
        }
        #endregion
        #region InsertUpdate
        /// <summary>
        /// Register Insert or Update a 'Persona'.
        /// </summary>
        /// <param name="pobjI">Instancia de la clase a insertar u modificar.</param>
        public static void InsertUpdate(ref Persona pobjI)
        {
            // Sends all ten field parameters plus pID, then copies the value the procedure leaves
            // in pID back into pobjI.ID.
            DbCommand cmd;

            cmd = DbReader.CreateCommand("SELTETEC.Object.Demos.DB.ConnectionString", System.Data.CommandType.StoredProcedure);
            cmd.CommandText = "CSP_General_PERSO_InsertUpdate";
            // The Use_/IsNull_ rule is the same as in Select: an unused or null field goes through
            // AddNullParameter, so a partly filled entity sends nulls for the rest.
            if (pobjI.Use_TipoIdentificacion && !pobjI.IsNull_TipoIdentificacion)
            {
                DbReader.AddParameter(ref cmd, "pTipoIdentificacion", pobjI.TipoIdentificacion.ID);
            }
            else
            {
                DbReader.AddNullParameter(ref cmd, "pTipoIdentificacion");
            }
            if (pobjI.Use_NumeroIdentificacion && !pobjI.IsNull_NumeroIdentificacion)
            {
                DbReader.AddParameter(ref cmd, "pNumeroIdentificacion", pobjI.NumeroIdentificacion, System.Data.ParameterDirection.Input, pobjI.ComparisonType_NumeroIdentificacion);
            }
            else
            {
                DbReader.AddNullParameter(ref cmd, "pNumeroIdentificacion");
            }
            if (pobjI.Use_PrimerNombre && !pobjI.IsNull_PrimerNombre)
            {
                DbReader.AddParameter(ref cmd, "pPrimerNombre", pobjI.PrimerNombre, System.Data.ParameterDirection.Input, pobjI.ComparisonType_PrimerNombre);
            }
            else
            {
                DbReader.AddNullParameter(ref cmd, "pPrimerNombre");
            }
            if (pobjI.Use_SegundoNombre && !pobjI.IsNull_SegundoNombre)
            {
                DbReader.AddParameter(ref cmd, "pSegundoNombre", pobjI.SegundoNombre, System.Data.ParameterDirection.Input, pobjI.ComparisonType_SegundoNombre);
            }
            else
            {
                DbReader.AddNullParameter(ref cmd, "pSegundoNombre");
            }
            if (pobjI.Use_PrimerApellido && !pobjI.IsNull_PrimerApellido)
            {
                DbReader.AddParameter(ref cmd, "pPrimerApellido", pobjI.PrimerApellido, System.Data.ParameterDirection.Input, pobjI.ComparisonType_PrimerApellido);
            }
            else
            {
                DbReader.AddNullParameter(ref cmd, "pPrimerApellido");
            }
            if (pobjI.Use_SegundoApellido && !pobjI.IsNull_SegundoApellido)
            {
                DbReader.AddParameter(ref cmd, "pSegundoApellido", pobjI.SegundoApellido, System.Data.ParameterDirection.Input, pobjI.ComparisonType_SegundoApellido);
            }
            else
            {
                DbReader.AddNullParameter(ref cmd, "pSegundoApellido");
            }
            if (pobjI.Use_CorreoElectronico && !pobjI.IsNull_CorreoElectronico)
            {
                DbReader.AddParameter(ref cmd, "pCorreoElectronico", pobjI.CorreoElectronico, System.Data.ParameterDirection.Input, pobjI.ComparisonType_CorreoElectronico);
            }
            else
            {
                DbReader.AddNullParameter(ref cmd, "pCorreoElectronico");
            }
            if (pobjI.Use_FechaNacimiento && !pobjI.IsNull_FechaNacimiento)
            {
                DbReader.AddParameter(ref cmd, "pFechaNacimiento", pobjI.FechaNacimiento, System.Data.ParameterDirection.Input, pobjI.ComparisonType_FechaNacimiento);
            }
            else
            {
                DbReader.AddNullParameter(ref cmd, "pFechaNacimiento");
            }
            if (pobjI.Use_Sexo && !pobjI.IsNull_Sexo)
            {
                DbReader.AddParameter(ref cmd, "pSexo", pobjI.Sexo.ID);
            }
            else
            {
                DbReader.AddNullParameter(ref cmd, "pSexo");
            }
            if (pobjI.Use_EstaHabilitado && !pobjI.IsNull_EstaHabilitado)
            {
                DbReader.AddParameter(ref cmd, "pEstaHabilitado", pobjI.EstaHabilitado, System.Data.ParameterDirection.Input, pobjI.ComparisonType_EstaHabilitado);
            }
            else
            {
                DbReader.AddNullParameter(ref cmd, "pEstaHabilitado");
            }
            // pID is added last as InputOutput. The current ID goes in, and the procedure's value
            // can be read from the same parameter after Execute.
            DbReader.AddParameter(ref cmd, "pID", pobjI.ID, System.Data.ParameterDirection.InputOutput);
            // Exceptions from Execute are outside the try below and reach the caller as thrown.
            DbWriter.Execute("SELTETEC.Object.Demos.DB.ConnectionString", cmd);
            try
            {
                // Convert.ToUInt32 throws OverflowException for a negative or too large output
                // value. That case falls to the general catch.
                pobjI.ID = Convert.ToUInt32(cmd.Parameters["pID"].Value);
            }
            catch (DbGenericException exc)
            {
                // A DbGenericException keeps its type but gets its message replaced before being
                // thrown again.
                exc.ChangeMessage("No se genero correctamente el/la 'Persona', reintente mas tarde");
                throw exc;
            }
            catch (Exception exc)
            {
                // Any other failure is thrown as a new DbGenericException carrying SYSTEM_ERROR,
                // the command and the original exception.
                throw new DbGenericException(GenericException.SYSTEM_ERROR, cmd, "No pudo ser registrada la informacion de 'Persona'", exc);
            }
        }
        #endregion
    }
}
