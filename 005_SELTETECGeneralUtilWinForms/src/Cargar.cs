using System;
using System.Collections.Generic;
using System.Windows.Forms;
using System.Data;
using System.IO;
using System.Xml;


namespace SELTETEC.General.Util.WinForms
{
    public static class Cargar
    {
        /// <summary>
        /// Recibe un XML como el arrojado por el stored procedure de SQL SErver
        /// </summary>
        public static bool ListadoXml
            (
                ComboBox pcmbLista,
                String pstrTablaXml,
                String pstrValorNombre,
                String pstrTextoNombre
             )
        {
            // Clearing comes first so that, on empty input, the list is left empty and disabled
            // when false is returned.
            Limpiar(pcmbLista);
            if (String.IsNullOrEmpty(pstrTablaXml)) return false;

            var dstFuente = new DataSet();
            // Prohibiting DTDs and dropping the resolver stops the XML from pulling in external
            // entities or files.
            var objConfiguracion = new XmlReaderSettings { DtdProcessing = DtdProcessing.Prohibit, XmlResolver = null };
            using (var objLector = XmlReader.Create(new StringReader(pstrTablaXml), objConfiguracion))
            {
                dstFuente.ReadXml(objLector);
            }

            // Only the first table is bound, through a copy holding just the named value and text
            // columns, in that order.
            return Listado(pcmbLista, dstFuente.Tables[0].DefaultView.ToTable(false, pstrValorNombre, pstrTextoNombre));
        }

        public static bool Listado<T>
            (
                ComboBox pcmbLista,
                IList<T> pobjListadoObjetos,
                String pstrValorNombre,
                String pstrTextoNombre
             )
        {
            // A bound combo box refuses Items.Insert, so the value and text of each object are
            // copied to a table and bound through the DataTable overload, which puts the
            // placeholder row first.
            var objPropiedades = System.ComponentModel.TypeDescriptor.GetProperties(typeof(T));
            var dtbTabla = new DataTable();
            foreach (var strNombre in new String[] { pstrValorNombre, pstrTextoNombre })
                dtbTabla.Columns.Add(strNombre, Nullable.GetUnderlyingType(objPropiedades[strNombre].PropertyType) ?? objPropiedades[strNombre].PropertyType);
            foreach (T objElemento in pobjListadoObjetos)
                dtbTabla.Rows.Add(objPropiedades[pstrValorNombre].GetValue(objElemento) ?? DBNull.Value, objPropiedades[pstrTextoNombre].GetValue(objElemento) ?? DBNull.Value);

            return Listado(pcmbLista, dtbTabla);
        }

        public static bool Listado
            (
                ComboBox pcmbLista,
                DataTable pdtbTabla
             )
        {
            Limpiar(pcmbLista);
            if (pdtbTabla == null || pdtbTabla.Rows.Count == 0) return false;

            pcmbLista.ValueMember = pdtbTabla.Columns[0].ColumnName;
            pcmbLista.DisplayMember = pdtbTabla.Columns[1].ColumnName;

            // The placeholder row is added to the caller's own table at index 0, before binding,
            // so it shows first. Its strings must convert to the first two column types.
            var drFila = pdtbTabla.NewRow();
            drFila.ItemArray = new String[] { "0", "- Seleccione uno-" };
            pdtbTabla.Rows.InsertAt(drFila, 0);

            pcmbLista.DataSource = pdtbTabla;
            pcmbLista.Enabled = true;

            return true;
        }

        public static void Limpiar
            (
                ComboBox pcmbLista
             )
        {
            // The data source is detached first, because a bound combo box does not let its Items
            // be cleared.
            pcmbLista.DataSource = null;
            pcmbLista.Items.Clear();
            pcmbLista.Enabled = false;
        }
    }

}
