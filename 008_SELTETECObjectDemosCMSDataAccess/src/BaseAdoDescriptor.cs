/*
 * Maps Descriptor rows, which hold only an ID and a Nombre, to and from Descriptor entities
 * through stored procedures on the shared demo connection. Select runs a filtered, paged list
 * query and then a count query with the same Nombre filter, and writes the total into the ref
 * paging argument. SelectByID fills an object the caller already holds. InsertUpdate writes a
 * Descriptor and reads its ID back, and DeleteByID removes one by ID.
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
    /// Descriptor has no link rows handled here, so unlike the Archivo mapper this class has no
    /// methods that insert or delete link arrays.
    /// </summary>
    public static class BaseAdoDescriptor
    {
    #region Select Methods

        /// <summary>
        /// Get an array of Descriptor objects
        /// </summary>
        /// <param name="pobjI">Filter by this instance</param>
        public static List<Entities.Descriptor> Select(Entities.Descriptor pobjI, ref PaggingInfo pobjPagInfo, params string[] pstrCustomFields)
        {
        int contador;
        string condiciones = null;

            /*Create command object*/
            DbCommand objCommand = DbReader.CreateCommand("SELTETEC.Object.Demos.DB.ConnectionString", CommandType.StoredProcedure);
            objCommand.CommandText = "CSP_CMS_DESC_Select";

            /* Se recorre la lista de campos para ser usados en los select mandarlo como un solo string*/
                if (pstrCustomFields != null && pstrCustomFields.Length > 0)
                {
                // The field names are joined with commas, so ["DESC_ID", "DESC_Nombre"] gives
                // "DESC_ID,DESC_Nombre". A null or empty array leaves the value null.
                condiciones = pstrCustomFields[0];
                for (contador = 1; contador < pstrCustomFields.Length; contador++)
                    {
                    condiciones +="," + pstrCustomFields[contador];
                    }

                }



            //Create list
            List<Entities.Descriptor> lstObj = new List<Entities.Descriptor>();

            DbReader.AddParameter(ref objCommand, "pPageOffSet", pobjPagInfo.PageOffSet);
            DbReader.AddParameter(ref objCommand, "pPageRowCount", pobjPagInfo.PageRowCount);
            DbReader.AddParameter(ref objCommand, "pCustomFields", condiciones);

            //Add parameter indicating if parameter Nombre is being used
            if (pobjI.Use_Nombre && !pobjI.IsNull_Nombre)
            {
                // Nombre is the only filter. It is sent with its ComparisonType when Use_Nombre is
                // set and IsNull_Nombre is clear; otherwise it is sent as null, so the parameter
                // is always present.
                DbReader.AddParameter(ref objCommand, "pNombre", pobjI.Nombre, ParameterDirection.Input, pobjI.ComparisonType_Nombre);
            }
            else
            {
                DbReader.AddNullParameter(ref objCommand, "pNombre");
            }


            System.Data.Common.DbDataReader objReader = DbReader.GetReader("SELTETEC.Object.Demos.DB.ConnectionString", objCommand);

            if (objReader.HasRows)
            {
                int intOrdinal;
                while (objReader.Read())
                {
                    //Create a new instance
                    Entities.Descriptor objInstance = new Entities.Descriptor();

                    intOrdinal = objReader.GetOrdinal("DESC_ID");
                    // DESC_ID is a 32-bit integer cast to uint. DESC_Nombre is read without a NULL
                    // check, so a NULL name makes GetString throw.
                    objInstance.ID = (uint)objReader.GetInt32(intOrdinal);

                    intOrdinal = objReader.GetOrdinal("DESC_Nombre");
                    objInstance.Nombre = objReader.GetString(intOrdinal);

                    lstObj.Add(objInstance);
                }
            }
            objReader.Close();

            //Get PageInfo values
            objCommand = DbReader.CreateCommand("SELTETEC.Object.Demos.DB.ConnectionString", CommandType.StoredProcedure);
            // The count repeats only the Nombre filter, with no paging, so TotalRowCount counts
            // every match rather than one page. This filter must stay in step with the one above.
            objCommand.CommandText = "CSP_CMS_DESC_Count";
            //Add parameter indicating if parameter Nombre is being used
            if (pobjI.Use_Nombre && !pobjI.IsNull_Nombre)
            {
                DbReader.AddParameter(ref objCommand, "pNombre", pobjI.Nombre, ParameterDirection.Input, pobjI.ComparisonType_Nombre);
            }
            else
            {
                DbReader.AddNullParameter(ref objCommand, "pNombre");
            }
            pobjPagInfo.TotalRowCount = DbReader.GetUInt32("SELTETEC.Object.Demos.DB.ConnectionString", objCommand, "Count of Descriptor(s)", true);

            return lstObj;
        }

        /// <summary>
        /// Get an instance of Descriptor from a database table, using a specific criteria
        /// </summary>
        public static void SelectByID(ref Entities.Descriptor pobjI)
        {
            DbCommand objCommand = DbReader.CreateCommand("SELTETEC.Object.Demos.DB.ConnectionString", CommandType.StoredProcedure);
            objCommand.CommandText = "CSP_CMS_DESC_SelectByID";
            // pintID is InputOutput but is never read back. ID and Nombre come from the first
            // returned row, and when there is no row pobjI is left unchanged.
            DbReader.AddParameter(ref objCommand, "pintID", pobjI.ID, ParameterDirection.InputOutput);

            System.Data.Common.DbDataReader objReader = DbReader.GetReader("SELTETEC.Object.Demos.DB.ConnectionString", objCommand);
            if (objReader.HasRows)
            {
                if (objReader.Read())
                {
                    int intOrdinal;

                    intOrdinal = objReader.GetOrdinal("DESC_ID");
                    pobjI.ID = (uint)objReader.GetInt32(intOrdinal);

                    intOrdinal = objReader.GetOrdinal("DESC_Nombre");
                    pobjI.Nombre = objReader.GetString(intOrdinal);
                }
            }
            objReader.Close();
        }

    #endregion

    #region Delete, DeleteEx Methods

        /// <summary>
        /// Delete Descriptor from a database table, using a specific criteria
        /// </summary>
        public static void DeleteByID(Entities.Descriptor pobjI)
        {
            DbCommand objCommand = DbReader.CreateCommand("SELTETEC.Object.Demos.DB.ConnectionString", CommandType.StoredProcedure);
            objCommand.CommandText = "CSP_CMS_DESC_DeleteByID";
            // Only pobjI.ID is sent to the delete procedure.
            DbReader.AddParameter(ref objCommand, "pID", pobjI.ID);

            DbWriter.Execute("SELTETEC.Object.Demos.DB.ConnectionString", objCommand);
        }

    #endregion

    #region Insert, InsertEx Methods

        /// <summary>
        /// Register Descriptor at a database table
        /// </summary>
        public static void InsertUpdate(ref Entities.Descriptor pobjI)
        {
            DbCommand objCommand = DbReader.CreateCommand("SELTETEC.Object.Demos.DB.ConnectionString", CommandType.StoredProcedure);
            objCommand.CommandText = "CSP_CMS_DESC_InsertUpdate";

            //Add parameter indicating if parameter Nombre is being used
            if (pobjI.Use_Nombre && !pobjI.IsNull_Nombre)
            {
                DbReader.AddParameter(ref objCommand, "pNombre", pobjI.Nombre, ParameterDirection.Input, pobjI.ComparisonType_Nombre);
            }
            else
            {
                DbReader.AddNullParameter(ref objCommand, "pNombre");
            }


            // The current ID goes in, and the stored ID comes back through this same InputOutput
            // parameter once Execute has run.
            DbReader.AddParameter(ref objCommand, "pID", pobjI.ID, ParameterDirection.InputOutput);

            DbWriter.Execute("SELTETEC.Object.Demos.DB.ConnectionString", objCommand);

            try
            {
                // Converted to uint: a null Value gives 0, while DBNull or a value outside the
                // uint range throws and is wrapped as a DbGenericException below.
                pobjI.ID = Convert.ToUInt32(objCommand.Parameters["pID"].Value);
            }
            catch (DbGenericException objEx)
            {
                objEx.ChangeMessage("No se genero correctamente el/la 'Descriptor', reintente mas tarde");
                throw;
            }
            catch (Exception objEx)
            {
                throw new DbGenericException(GenericException.SYSTEM_ERROR, objCommand, "No pudo ser registrada la informacion de 'Descriptor'", objEx);
            }
        }

    #endregion

    }
}
