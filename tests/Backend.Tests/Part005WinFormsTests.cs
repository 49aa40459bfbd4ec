/*
 * Checks that the Cargar helpers fill a ComboBox from an XML DataSet string, a DataTable or a list
 * of objects. Each fill puts the "- Seleccione uno-" placeholder first and enables the list.
 * Limpiar empties the list and disables it. Opcion supplies the value and display members for the
 * list case.
 */
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Windows.Forms;
using SELTETEC.General.Util.WinForms;
using Xunit;

namespace Backend.Tests
{
    /// <summary>Needs an X display: the tests run under xvfb-run (see README).</summary>
    public class Part005WinFormsTests
    {
        public class Opcion
        {
            public int Id { get; set; }
            public string Nombre { get; set; }
        }

        /// <summary>
        /// GetItemText returns each item's displayed text according to DisplayMember, including the
        /// placeholder.
        /// </summary>
        private static string[] Textos(ComboBox pcmbLista)
        {
            return pcmbLista.Items.Cast<object>().Select(pcmbLista.GetItemText).ToArray();
        }

        [Fact]
        public void CargarFillsWithThePlaceholderFirstAndLimpiarEmpties()
        {
            using (Form frmVentana = new Form())
            {
                ComboBox cmbLista = new ComboBox();
                // Adding the combo to a form gives it the BindingContext that data binding needs
                // for SelectedValue.
                frmVentana.Controls.Add(cmbLista);

                Assert.True(Cargar.ListadoXml(cmbLista, "<NewDataSet><Table><Codigo>U</Codigo><ID>7</ID><Nombre>Uno</Nombre></Table></NewDataSet>", "ID", "Nombre"));
                Assert.Equal(new[] { "- Seleccione uno-", "Uno" }, Textos(cmbLista));
                Assert.True(cmbLista.Enabled);
                cmbLista.SelectedIndex = 1;
                // SelectedValue keeps the source's type: the XML fill gives the string "7", while
                // the list fill below gives the int 2.
                Assert.Equal("7", cmbLista.SelectedValue);

                DataTable dtbTabla = new DataTable();
                dtbTabla.Columns.Add("ID", typeof(int));
                dtbTabla.Columns.Add("Nombre");
                dtbTabla.Rows.Add(3, "Tres");
                Assert.True(Cargar.Listado(cmbLista, dtbTabla));
                Assert.Equal(new[] { "- Seleccione uno-", "Tres" }, Textos(cmbLista));

                List<Opcion> lstOpciones = new List<Opcion> { new Opcion { Id = 1, Nombre = "A" }, new Opcion { Id = 2, Nombre = "B" } };
                Assert.True(Cargar.Listado(cmbLista, lstOpciones, "Id", "Nombre"));
                Assert.Equal(new[] { "- Seleccione uno-", "A", "B" }, Textos(cmbLista));
                cmbLista.SelectedIndex = 2;
                Assert.Equal(2, cmbLista.SelectedValue);

                Cargar.Limpiar(cmbLista);
                Assert.Empty(cmbLista.Items);
                Assert.False(cmbLista.Enabled);
                // Empty XML returns false and leaves the cleared list disabled.
                Assert.False(Cargar.ListadoXml(cmbLista, "", "ID", "Nombre"));
                Assert.False(cmbLista.Enabled);
            }
        }
    }
}
