/*
 * Maps Archivo rows, and the links between Archivo and Restrictor rows, to and from entity objects
 * through stored procedures. Each static method builds a DbCommand with DbReader, runs it, and
 * then either copies result columns into entities or reads an output ID back. The read methods
 * SelectSelfArrayOf_Archivo_By_Restrictores, Select and SelectByID map a row to an Archivo in the
 * same way. For each row they call SelectRefArrayOf_Restrictores_By_Archivo to fill Restrictores.
 * Related Tema, Usuario and Descriptor objects are created holding only their ID. Writes go
 * through DbWriter.Execute, and InsertUpdate passes the stored ID back through its ref argument.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Data;
using System.Data.Common;
using SELTETEC.General.Util.General;
using SELTETEC.General.Core.DataAccess.Db;

namespace SELTETEC.Object.Demos.CMS.DataAccesses
{
    /// <summary>
    /// Static data access for Archivo records; every call runs a stored procedure on the connection
    /// named "SELTETEC.Object.Demos.DB.ConnectionString", and the column names read here must match
    /// what those procedures return.
    /// </summary>
    public static class BaseAdoArchivo
    {
    #region Internal Methods

        /// <summary>
        /// Get a reference array of Restrictor objects from a database table, using a specific criteria
        /// </summary>
        public static List<Entities.Restrictor> SelectRefArrayOf_Restrictores_By_Archivo(Entities.Archivo pobjI)
        {
            List<Entities.Restrictor> lstObj;
            Entities.Restrictor objI;
            int intOrdinal;
            // Every command in this class is created for the same connection name that GetReader
            // or Execute receives later. Parameter names such as pIDArchivo must match the names
            // the procedure declares.
            DbCommand objCommand = DbReader.CreateCommand("SELTETEC.Object.Demos.DB.ConnectionString", CommandType.StoredProcedure);
            objCommand.CommandText = "CSP_CMS_ARCH_SelectRefArrayOf_REST_By_ARCH";
            // Only the Archivo's ID is sent, so pobjI must have its ID set before the call; none
            // of its other properties are read.
            DbReader.AddParameter(ref objCommand, "pIDArchivo", pobjI.ID);

            lstObj = new List<Entities.Restrictor>();
            System.Data.Common.DbDataReader objReader = DbReader.GetReader("SELTETEC.Object.Demos.DB.ConnectionString", objCommand);

            // When there are no rows the loop is skipped and the method returns an empty list, not
            // null.
            if (objReader.HasRows)
            {
                while (objReader.Read())
                {
                    // One Restrictor is built per result row, in the order the procedure returns
                    // the rows.
                    objI = new SELTETEC.Object.Demos.CMS.Entities.Restrictor();

                    intOrdinal = objReader.GetOrdinal("REST_ID");
                    // The column is read as a signed 32-bit integer and then cast to uint, so the
                    // procedure must return an integer column here.
                    objI.ID = (uint)objReader.GetInt32(intOrdinal);

                    intOrdinal = objReader.GetOrdinal("REST_IDDescriptor");
                    // This Descriptor is a stub holding only its ID. Nombre stays unset until the
                    // object is loaded, for example through BaseAdoDescriptor.SelectByID.
                    objI.Descriptor = new SELTETEC.Object.Demos.CMS.Entities.Descriptor();
                    objI.Descriptor.ID = (uint)objReader.GetInt32(intOrdinal);

                    intOrdinal = objReader.GetOrdinal("REST_Nombre");
                    objI.Nombre = objReader.GetString(intOrdinal);

                    lstObj.Add(objI);
                }
            }
            // The list is fully built in memory by this point, so the reader is closed before the
            // list is returned.
            objReader.Close();

            return lstObj;
        }

        /// <summary>
        /// Get a self array of Archivo objects from a database table, using a specific criteria
        /// </summary>
        public static List<Entities.Archivo> SelectSelfArrayOf_Archivo_By_Restrictores(Entities.Restrictor pobjRI)
        {
            List<Entities.Archivo> lstObj;
            Entities.Archivo objI;
            int intOrdinal;
            DbCommand objCommand = DbReader.CreateCommand("SELTETEC.Object.Demos.DB.ConnectionString", CommandType.StoredProcedure);
            objCommand.CommandText = "CSP_CMS_ARCH_SelectSelfArrayOf_ARCH_By_REST";
            // Only pobjRI.ID is sent; the procedure picks the Archivo rows linked to that
            // Restrictor.
            DbReader.AddParameter(ref objCommand, "pIDRestrictor", pobjRI.ID);

            lstObj = new List<Entities.Archivo>();
            System.Data.Common.DbDataReader objReader = DbReader.GetReader("SELTETEC.Object.Demos.DB.ConnectionString", objCommand);

            if (objReader.HasRows)
            {
                while (objReader.Read())
                {
                    objI = new SELTETEC.Object.Demos.CMS.Entities.Archivo();

                    intOrdinal = objReader.GetOrdinal("ARCH_ID");
                    // ARCH_ID is read as a 64-bit value and mapped to ulong, unlike the 32-bit
                    // uint IDs of Tema, Restrictor and Descriptor.
                    objI.ID = (ulong)objReader.GetInt64(intOrdinal);

                    intOrdinal = objReader.GetOrdinal("ARCH_IDTema");
                    // Tema is a new object whose only filled property is the ID taken from
                    // ARCH_IDTema.
                    objI.Tema = new SELTETEC.Object.Demos.CMS.Entities.Tema();
                    objI.Tema.ID = (uint)objReader.GetInt32(intOrdinal);

                    intOrdinal = objReader.GetOrdinal("ARCH_UbicacionArchivo");
                    objI.UbicacionArchivo = objReader.GetString(intOrdinal);

                    intOrdinal = objReader.GetOrdinal("ARCH_TamanoKiloBytes");
                    // GetDouble expects a floating-point column. The size is kept in kilobytes,
                    // exactly as the procedure returns it.
                    objI.TamanoKiloBytes = objReader.GetDouble(intOrdinal);

                    intOrdinal = objReader.GetOrdinal("ARCH_Titulo");
                    objI.Titulo = objReader.GetString(intOrdinal);

                    intOrdinal = objReader.GetOrdinal("ARCH_Descripcion");
                    // Descripcion and EstaHabilitado are the only columns checked for NULL; on
                    // NULL the property keeps the default of a new Archivo. Every other column is
                    // read without IsDBNull, so a NULL in any of them makes its getter throw.
                    if (!objReader.IsDBNull(intOrdinal))
                    {
                        objI.Descripcion = objReader.GetString(intOrdinal);
                    }

                    // This runs one more stored procedure per row while the outer reader is still
                    // open, to load the Restrictors linked to this Archivo. It needs objI.ID,
                    // which is why ARCH_ID is read first. With 20 result rows, the method makes 21
                    // procedure calls in total.
                    objI.Restrictores = SelectRefArrayOf_Restrictores_By_Archivo(objI);

                    intOrdinal = objReader.GetOrdinal("ARCH_EstaHabilitado");
                    if (!objReader.IsDBNull(intOrdinal))
                    {
                        objI.EstaHabilitado = objReader.GetBoolean(intOrdinal);
                    }

                    intOrdinal = objReader.GetOrdinal("ARCH_IDUsuario");
                    // Usuario comes from the Seguridad entities namespace and is another stub
                    // holding only its ID, read as a 64-bit ulong.
                    objI.Usuario = new SELTETEC.Object.Demos.Seguridad.Entities.Usuario();
                    objI.Usuario.ID = (ulong)objReader.GetInt64(intOrdinal);

                    lstObj.Add(objI);
                }
            }
            objReader.Close();

            return lstObj;
        }

    #endregion

    #region Select Methods

        /// <summary>
        /// Get an array of Archivo objects
        /// </summary>
        /// <param name="pobjI">Filter by this instance</param>
        public static List<Entities.Archivo> Select(Entities.Archivo pobjI, ref PaggingInfo pobjPagInfo, params string[] pstrCustomFields)
        {
        int contador;
        string condiciones = null;

            /*Create command object*/
            DbCommand objCommand = DbReader.CreateCommand("SELTETEC.Object.Demos.DB.ConnectionString", CommandType.StoredProcedure);
            objCommand.CommandText = "CSP_CMS_ARCH_Select";

            /* Se recorre la lista de campos para ser usados en los select mandarlo como un solo string*/
                if (pstrCustomFields != null && pstrCustomFields.Length > 0)
                {
                // The custom field names are joined with commas into one string: ["ARCH_ID",
                // "ARCH_Titulo"] becomes "ARCH_ID,ARCH_Titulo". Names are passed exactly as given.
                // With a null or empty array, condiciones stays null and that null is what
                // pCustomFields receives.
                condiciones = pstrCustomFields[0];
                for (contador = 1; contador < pstrCustomFields.Length; contador++)
                    {
                    condiciones +="," + pstrCustomFields[contador];
                    }

                }



            //Create list
            List<Entities.Archivo> lstObj = new List<Entities.Archivo>();

            // Paging values are sent unchanged. pobjPagInfo is passed by ref so TotalRowCount can
            // be written back at the end.
            DbReader.AddParameter(ref objCommand, "pPageOffSet", pobjPagInfo.PageOffSet);
            DbReader.AddParameter(ref objCommand, "pPageRowCount", pobjPagInfo.PageRowCount);
            DbReader.AddParameter(ref objCommand, "pCustomFields", condiciones);

            //Add parameter indicating if parameter Tema is being used
            if (pobjI.Use_Tema && !pobjI.IsNull_Tema)
            {
                // A filter value is sent only when its Use_ flag is set and its IsNull_ flag is
                // clear. Otherwise the same parameter is added as a null, so every procedure call
                // receives the full parameter list. Tema and Usuario filters send only the related
                // object's ID.
                DbReader.AddParameter(ref objCommand, "pTema", pobjI.Tema.ID);
            }
            else
            {
                DbReader.AddNullParameter(ref objCommand, "pTema");
            }

            //Add parameter indicating if parameter UbicacionArchivo is being used
            if (pobjI.Use_UbicacionArchivo && !pobjI.IsNull_UbicacionArchivo)
            {
                // Text, number and boolean filters send the filter object's ComparisonType along
                // with the value. DbReader and the procedure decide how that comparison is
                // applied.
                DbReader.AddParameter(ref objCommand, "pUbicacionArchivo", pobjI.UbicacionArchivo, ParameterDirection.Input, pobjI.ComparisonType_UbicacionArchivo);
            }
            else
            {
                DbReader.AddNullParameter(ref objCommand, "pUbicacionArchivo");
            }

            //Add parameter indicating if parameter TamanoKiloBytes is being used
            if (pobjI.Use_TamanoKiloBytes && !pobjI.IsNull_TamanoKiloBytes)
            {
                DbReader.AddParameter(ref objCommand, "pTamanoKiloBytes", pobjI.TamanoKiloBytes, ParameterDirection.Input, pobjI.ComparisonType_TamanoKiloBytes);
            }
            else
            {
                DbReader.AddNullParameter(ref objCommand, "pTamanoKiloBytes");
            }

            //Add parameter indicating if parameter Titulo is being used
            if (pobjI.Use_Titulo && !pobjI.IsNull_Titulo)
            {
                DbReader.AddParameter(ref objCommand, "pTitulo", pobjI.Titulo, ParameterDirection.Input, pobjI.ComparisonType_Titulo);
            }
            else
            {
                DbReader.AddNullParameter(ref objCommand, "pTitulo");
            }

            //Add parameter indicating if parameter Descripcion is being used
            if (pobjI.Use_Descripcion && !pobjI.IsNull_Descripcion)
            {
                DbReader.AddParameter(ref objCommand, "pDescripcion", pobjI.Descripcion, ParameterDirection.Input, pobjI.ComparisonType_Descripcion);
            }
            else
            {
                DbReader.AddNullParameter(ref objCommand, "pDescripcion");
            }

            //Add parameter indicating if parameter EstaHabilitado is being used
            if (pobjI.Use_EstaHabilitado && !pobjI.IsNull_EstaHabilitado)
            {
                DbReader.AddParameter(ref objCommand, "pEstaHabilitado", pobjI.EstaHabilitado, ParameterDirection.Input, pobjI.ComparisonType_EstaHabilitado);
            }
            else
            {
                DbReader.AddNullParameter(ref objCommand, "pEstaHabilitado");
            }

            //Add parameter indicating if parameter Usuario is being used
            if (pobjI.Use_Usuario && !pobjI.IsNull_Usuario)
            {
                DbReader.AddParameter(ref objCommand, "pUsuario", pobjI.Usuario.ID);
            }
            else
            {
                DbReader.AddNullParameter(ref objCommand, "pUsuario");
            }


            // Runs the page query. Rows are mapped the same way as in
            // SelectSelfArrayOf_Archivo_By_Restrictores, so each row again triggers its own
            // Restrictores query.
            System.Data.Common.DbDataReader objReader = DbReader.GetReader("SELTETEC.Object.Demos.DB.ConnectionString", objCommand);

            if (objReader.HasRows)
            {
                int intOrdinal;
                while (objReader.Read())
                {
                    //Create a new instance
                    Entities.Archivo objInstance = new Entities.Archivo();

                    intOrdinal = objReader.GetOrdinal("ARCH_ID");
                    objInstance.ID = (ulong)objReader.GetInt64(intOrdinal);

                    intOrdinal = objReader.GetOrdinal("ARCH_IDTema");
                    objInstance.Tema = new SELTETEC.Object.Demos.CMS.Entities.Tema();
                    objInstance.Tema.ID = (uint)objReader.GetInt32(intOrdinal);

                    intOrdinal = objReader.GetOrdinal("ARCH_UbicacionArchivo");
                    // UbicacionArchivo and Titulo have no NULL check, so the procedure must return
                    // values for them.
                    objInstance.UbicacionArchivo = objReader.GetString(intOrdinal);

                    intOrdinal = objReader.GetOrdinal("ARCH_TamanoKiloBytes");
                    objInstance.TamanoKiloBytes = objReader.GetDouble(intOrdinal);

                    intOrdinal = objReader.GetOrdinal("ARCH_Titulo");
                    objInstance.Titulo = objReader.GetString(intOrdinal);

                    intOrdinal = objReader.GetOrdinal("ARCH_Descripcion");
                    if (!objReader.IsDBNull(intOrdinal))
                    {
                        objInstance.Descripcion = objReader.GetString(intOrdinal);
                    }

                    // Restrictores come from a separate query keyed on the ID just read from
                    // ARCH_ID.
                    objInstance.Restrictores = SelectRefArrayOf_Restrictores_By_Archivo(objInstance);

                    intOrdinal = objReader.GetOrdinal("ARCH_EstaHabilitado");
                    if (!objReader.IsDBNull(intOrdinal))
                    {
                        objInstance.EstaHabilitado = objReader.GetBoolean(intOrdinal);
                    }

                    intOrdinal = objReader.GetOrdinal("ARCH_IDUsuario");
                    objInstance.Usuario = new SELTETEC.Object.Demos.Seguridad.Entities.Usuario();
                    objInstance.Usuario.ID = (ulong)objReader.GetInt64(intOrdinal);

                    lstObj.Add(objInstance);
                }
            }
            // The reader is closed before the count command is created, so the two queries do not
            // run at the same time.
            objReader.Close();

            //Get PageInfo values
            objCommand = DbReader.CreateCommand("SELTETEC.Object.Demos.DB.ConnectionString", CommandType.StoredProcedure);
            objCommand.CommandText = "CSP_CMS_ARCH_Count";
            //Add parameter indicating if parameter Tema is being used
            if (pobjI.Use_Tema && !pobjI.IsNull_Tema)
            {
                DbReader.AddParameter(ref objCommand, "pTema", pobjI.Tema.ID);
            }
            else
            {
                DbReader.AddNullParameter(ref objCommand, "pTema");
            }

            //Add parameter indicating if parameter UbicacionArchivo is being used
            if (pobjI.Use_UbicacionArchivo && !pobjI.IsNull_UbicacionArchivo)
            {
                DbReader.AddParameter(ref objCommand, "pUbicacionArchivo", pobjI.UbicacionArchivo, ParameterDirection.Input, pobjI.ComparisonType_UbicacionArchivo);
            }
            else
            {
                DbReader.AddNullParameter(ref objCommand, "pUbicacionArchivo");
            }

            //Add parameter indicating if parameter TamanoKiloBytes is being used
            if (pobjI.Use_TamanoKiloBytes && !pobjI.IsNull_TamanoKiloBytes)
            {
                DbReader.AddParameter(ref objCommand, "pTamanoKiloBytes", pobjI.TamanoKiloBytes, ParameterDirection.Input, pobjI.ComparisonType_TamanoKiloBytes);
            }
            else
            {
                DbReader.AddNullParameter(ref objCommand, "pTamanoKiloBytes");
            }

            //Add parameter indicating if parameter Titulo is being used
            if (pobjI.Use_Titulo && !pobjI.IsNull_Titulo)
            {
                DbReader.AddParameter(ref objCommand, "pTitulo", pobjI.Titulo, ParameterDirection.Input, pobjI.ComparisonType_Titulo);
            }
            else
            {
                DbReader.AddNullParameter(ref objCommand, "pTitulo");
            }

            //Add parameter indicating if parameter Descripcion is being used
            if (pobjI.Use_Descripcion && !pobjI.IsNull_Descripcion)
            {
                DbReader.AddParameter(ref objCommand, "pDescripcion", pobjI.Descripcion, ParameterDirection.Input, pobjI.ComparisonType_Descripcion);
            }
            else
            {
                DbReader.AddNullParameter(ref objCommand, "pDescripcion");
            }

            //Add parameter indicating if parameter EstaHabilitado is being used
            if (pobjI.Use_EstaHabilitado && !pobjI.IsNull_EstaHabilitado)
            {
                DbReader.AddParameter(ref objCommand, "pEstaHabilitado", pobjI.EstaHabilitado, ParameterDirection.Input, pobjI.ComparisonType_EstaHabilitado);
            }
            else
            {
                DbReader.AddNullParameter(ref objCommand, "pEstaHabilitado");
            }

            //Add parameter indicating if parameter Usuario is being used
            if (pobjI.Use_Usuario && !pobjI.IsNull_Usuario)
            {
                DbReader.AddParameter(ref objCommand, "pUsuario", pobjI.Usuario.ID);
            }
            else
            {
                DbReader.AddNullParameter(ref objCommand, "pUsuario");
            }
            // The single value returned by the count procedure, read through DbReader.GetUInt32,
            // becomes TotalRowCount on the caller's paging object.
            pobjPagInfo.TotalRowCount = DbReader.GetUInt32("SELTETEC.Object.Demos.DB.ConnectionString", objCommand, "Count of Archivo(s)", true);

            return lstObj;
        }

        /// <summary>
        /// Get an instance of Archivo from a database table, using a specific criteria
        /// </summary>
        public static void SelectByID(ref Entities.Archivo pobjI)
        {
            DbCommand objCommand = DbReader.CreateCommand("SELTETEC.Object.Demos.DB.ConnectionString", CommandType.StoredProcedure);
            objCommand.CommandText = "CSP_CMS_ARCH_SelectByID";
            // The ID is sent as the InputOutput parameter pintID, but its output value is never
            // read back. The ID is taken from the ARCH_ID column instead.
            DbReader.AddParameter(ref objCommand, "pintID", pobjI.ID, ParameterDirection.InputOutput);

            System.Data.Common.DbDataReader objReader = DbReader.GetReader("SELTETEC.Object.Demos.DB.ConnectionString", objCommand);
            // If no row matches, pobjI is left exactly as passed in and no error is raised. Only
            // the first returned row is read; any later rows are ignored.
            if (objReader.HasRows)
            {
                if (objReader.Read())
                {
                    int intOrdinal;

                    intOrdinal = objReader.GetOrdinal("ARCH_ID");
                    pobjI.ID = (ulong)objReader.GetInt64(intOrdinal);

                    intOrdinal = objReader.GetOrdinal("ARCH_IDTema");
                    pobjI.Tema = new SELTETEC.Object.Demos.CMS.Entities.Tema();
                    pobjI.Tema.ID = (uint)objReader.GetInt32(intOrdinal);

                    intOrdinal = objReader.GetOrdinal("ARCH_UbicacionArchivo");
                    pobjI.UbicacionArchivo = objReader.GetString(intOrdinal);

                    intOrdinal = objReader.GetOrdinal("ARCH_TamanoKiloBytes");
                    pobjI.TamanoKiloBytes = objReader.GetDouble(intOrdinal);

                    intOrdinal = objReader.GetOrdinal("ARCH_Titulo");
                    pobjI.Titulo = objReader.GetString(intOrdinal);

                    intOrdinal = objReader.GetOrdinal("ARCH_Descripcion");
                    if (!objReader.IsDBNull(intOrdinal))
                    {
                        pobjI.Descripcion = objReader.GetString(intOrdinal);
                    }

                    // This uses pobjI.ID, which was just overwritten from ARCH_ID.
                    pobjI.Restrictores = SelectRefArrayOf_Restrictores_By_Archivo(pobjI);

                    intOrdinal = objReader.GetOrdinal("ARCH_EstaHabilitado");
                    if (!objReader.IsDBNull(intOrdinal))
                    {
                        pobjI.EstaHabilitado = objReader.GetBoolean(intOrdinal);
                    }

                    intOrdinal = objReader.GetOrdinal("ARCH_IDUsuario");
                    pobjI.Usuario = new SELTETEC.Object.Demos.Seguridad.Entities.Usuario();
                    pobjI.Usuario.ID = (ulong)objReader.GetInt64(intOrdinal);
                }
            }
            objReader.Close();
        }

    #endregion

    #region Delete, DeleteEx Methods

        /// <summary>
        /// Delete all Restrictor objects from an self array, using the owner class' identity
        /// </summary>
        public static void Delete_ArrayOfRestrictoresByRestrictor(Entities.Restrictor pobjI)
        {

            // Keyed only on the Restrictor's ID: the procedure deletes every Archivo link for that
            // Restrictor.
            DbCommand objCommand = DbReader.CreateCommand("SELTETEC.Object.Demos.DB.ConnectionString", CommandType.StoredProcedure);
            objCommand.CommandText = "CSP_CMS_ARCH_Delete_ArrayOfRESTByREST";
            DbReader.AddParameter(ref objCommand, "pIDRestrictor", pobjI.ID);

            DbWriter.Execute("SELTETEC.Object.Demos.DB.ConnectionString", objCommand);
        }

        /// <summary>
        /// Delete all Restrictor objects from an reference array, using the owner class' identity
        /// </summary>
        public static void Delete_ArrayOfRestrictoresByArchivo(Entities.Archivo pobjI)
        {

            // Keyed only on the Archivo's ID: the procedure deletes that Archivo's Restrictor
            // links.
            DbCommand objCommand = DbReader.CreateCommand("SELTETEC.Object.Demos.DB.ConnectionString", CommandType.StoredProcedure);
            objCommand.CommandText = "CSP_CMS_ARCH_Delete_ArrayOfRESTByARCH";
            DbReader.AddParameter(ref objCommand, "pIDArchivo", pobjI.ID);

            DbWriter.Execute("SELTETEC.Object.Demos.DB.ConnectionString", objCommand);
        }

        /// <summary>
        /// Add a Restrictor object to an self array, using the owner class' identity
        /// </summary>
        public static void Insert_ArrayOfRestrictores(Entities.Archivo pobjA, Entities.Restrictor pobjB)
        {

            // Each call adds one link, so attaching N Restrictors takes N calls. Existing links
            // are left in place; Delete_ArrayOfRestrictoresByArchivo is the method that clears
            // them.
            DbCommand objCommand = DbReader.CreateCommand("SELTETEC.Object.Demos.DB.ConnectionString", CommandType.StoredProcedure);
            objCommand.CommandText = "CSP_CMS_ARCH_Insert_ArrayOfREST";
            DbReader.AddParameter(ref objCommand, "pIDArchivo", pobjA.ID);
            DbReader.AddParameter(ref objCommand, "pIDRestrictor", pobjB.ID);

            DbWriter.Execute("SELTETEC.Object.Demos.DB.ConnectionString", objCommand);
        }

        /// <summary>
        /// Delete Archivo from a database table, using a specific criteria
        /// </summary>
        public static void DeleteByID(Entities.Archivo pobjI)
        {
            // Only pobjI.ID is sent; the rest of the object is ignored.
            DbCommand objCommand = DbReader.CreateCommand("SELTETEC.Object.Demos.DB.ConnectionString", CommandType.StoredProcedure);
            objCommand.CommandText = "CSP_CMS_ARCH_DeleteByID";
            DbReader.AddParameter(ref objCommand, "pID", pobjI.ID);

            DbWriter.Execute("SELTETEC.Object.Demos.DB.ConnectionString", objCommand);
        }

    #endregion

    #region Insert, InsertEx Methods

        /// <summary>
        /// Register Archivo at a database table
        /// </summary>
        public static void InsertUpdate(ref Entities.Archivo pobjI)
        {
            // Each field is sent either as its value or as a null, using the same Use_/IsNull_
            // rule as Select. A field whose Use_ flag is off therefore reaches the procedure as
            // null. Restrictores are not written here; links go through
            // Insert_ArrayOfRestrictores.
            DbCommand objCommand = DbReader.CreateCommand("SELTETEC.Object.Demos.DB.ConnectionString", CommandType.StoredProcedure);
            objCommand.CommandText = "CSP_CMS_ARCH_InsertUpdate";

            //Add parameter indicating if parameter Tema is being used
            if (pobjI.Use_Tema && !pobjI.IsNull_Tema)
            {
                DbReader.AddParameter(ref objCommand, "pTema", pobjI.Tema.ID);
            }
            else
            {
                DbReader.AddNullParameter(ref objCommand, "pTema");
            }

            //Add parameter indicating if parameter UbicacionArchivo is being used
            if (pobjI.Use_UbicacionArchivo && !pobjI.IsNull_UbicacionArchivo)
            {
                DbReader.AddParameter(ref objCommand, "pUbicacionArchivo", pobjI.UbicacionArchivo, ParameterDirection.Input, pobjI.ComparisonType_UbicacionArchivo);
            }
            else
            {
                DbReader.AddNullParameter(ref objCommand, "pUbicacionArchivo");
            }

            //Add parameter indicating if parameter TamanoKiloBytes is being used
            if (pobjI.Use_TamanoKiloBytes && !pobjI.IsNull_TamanoKiloBytes)
            {
                DbReader.AddParameter(ref objCommand, "pTamanoKiloBytes", pobjI.TamanoKiloBytes, ParameterDirection.Input, pobjI.ComparisonType_TamanoKiloBytes);
            }
            else
            {
                DbReader.AddNullParameter(ref objCommand, "pTamanoKiloBytes");
            }

            //Add parameter indicating if parameter Titulo is being used
            if (pobjI.Use_Titulo && !pobjI.IsNull_Titulo)
            {
                DbReader.AddParameter(ref objCommand, "pTitulo", pobjI.Titulo, ParameterDirection.Input, pobjI.ComparisonType_Titulo);
            }
            else
            {
                DbReader.AddNullParameter(ref objCommand, "pTitulo");
            }

            //Add parameter indicating if parameter Descripcion is being used
            if (pobjI.Use_Descripcion && !pobjI.IsNull_Descripcion)
            {
                DbReader.AddParameter(ref objCommand, "pDescripcion", pobjI.Descripcion, ParameterDirection.Input, pobjI.ComparisonType_Descripcion);
            }
            else
            {
                DbReader.AddNullParameter(ref objCommand, "pDescripcion");
            }

            //Add parameter indicating if parameter EstaHabilitado is being used
            if (pobjI.Use_EstaHabilitado && !pobjI.IsNull_EstaHabilitado)
            {
                DbReader.AddParameter(ref objCommand, "pEstaHabilitado", pobjI.EstaHabilitado, ParameterDirection.Input, pobjI.ComparisonType_EstaHabilitado);
            }
            else
            {
                DbReader.AddNullParameter(ref objCommand, "pEstaHabilitado");
            }

            //Add parameter indicating if parameter Usuario is being used
            if (pobjI.Use_Usuario && !pobjI.IsNull_Usuario)
            {
                DbReader.AddParameter(ref objCommand, "pUsuario", pobjI.Usuario.ID);
            }
            else
            {
                DbReader.AddNullParameter(ref objCommand, "pUsuario");
            }


            // pID is added last, as an InputOutput parameter: the current ID goes in, and the
            // procedure's value comes back through the same parameter. The procedure decides
            // whether a given ID means an insert or an update.
            DbReader.AddParameter(ref objCommand, "pID", pobjI.ID, ParameterDirection.InputOutput);

            // The output parameter holds the procedure's value only after Execute has run, so the
            // ID is read back after this line.
            DbWriter.Execute("SELTETEC.Object.Demos.DB.ConnectionString", objCommand);

            try
            {
                // Convert.ToUInt64 turns the output value into the ID. A null Value gives 0, while
                // DBNull or a negative number throws and is wrapped by the handler below.
                pobjI.ID = Convert.ToUInt64(objCommand.Parameters["pID"].Value);
            }
            catch (DbGenericException objEx)
            {
                // For a DbGenericException, only the message is replaced; the same exception is
                // rethrown with its original stack.
                objEx.ChangeMessage("No se genero correctamente el/la 'Archivo', reintente mas tarde");
                throw;
            }
            catch (Exception objEx)
            {
                // Any other failure, such as a failed conversion, is wrapped in a
                // DbGenericException with SYSTEM_ERROR and the command attached.
                throw new DbGenericException(GenericException.SYSTEM_ERROR, objCommand, "No pudo ser registrada la informacion de 'Archivo'", objEx);
            }
        }

    #endregion

    }
}
