/*
 * Exercises the CMS controllers on Archivo: saving, updating, reading back with its Tema, Usuario
 * and Restrictores, and deleting, plus the Archivo–Restrictor link table from both sides. Each
 * test builds its own parents through helpers: NuevoRestrictor here and NuevoUsuario from the
 * Seguridad tests, which saves a Persona in turn, so one Archivo pulls in a chain of stored rows.
 * The class is in the DemoDatabase collection, so xunit runs it one test at a time with the other
 * classes of that collection, all on one database.
 */
using System.Collections.Generic;
using SELTETEC.General.Util.General;
using SELTETEC.Object.Demos.CMS.Controllers;
using SELTETEC.Object.Demos.CMS.Entities;
using Xunit;

namespace Backend.Tests
{
    /// <summary>The CMS controllers against the demo database.</summary>
    [Collection("DemoDatabase")]
    public class Part007CMSControllersTests
    {
        public Part007CMSControllersTests()
        {
            // Reads DemoDatabase.Script before every test and fails the test when the script is
            // empty.
            Assert.NotEmpty(DemoDatabase.Script);
        }

        private static Restrictor NuevoRestrictor(string pstrNombre)
        {
            // The Descriptor is saved first so the Restrictor refers to a stored row; each call
            // adds a new Descriptor named Publico rather than reusing one.
            Descriptor descriptor = new Descriptor { Nombre = "Publico" };
            BaseCtrlDescriptor.InsertUpdate(ref descriptor);
            Restrictor restrictor = new Restrictor { Nombre = pstrNombre, Descriptor = descriptor };
            BaseCtrlRestrictor.InsertUpdate(ref restrictor);
            return restrictor;
        }

        [Fact]
        public void ArchivoWithTemaUsuarioAndRestrictoresIsSavedReadUpdatedAndDeleted()
        {
            Tema tema = new Tema { Nombre = "Noticias" };
            BaseCtrlTema.InsertUpdate(ref tema);
            Archivo archivo = new Archivo
            {
                Tema = tema, Usuario = Part013SeguridadControllersTests.NuevoUsuario("3000001"), UbicacionArchivo = "/docs/informe.pdf",
                TamanoKiloBytes = 12.5, Titulo = "Informe", EstaHabilitado = true
            };
            BaseCtrlArchivo.InsertUpdate(ref archivo);
            ulong id = archivo.ID;
            Assert.NotEqual(0ul, id);
            archivo.Titulo = "Informe anual";
            // A second InsertUpdate on the same object must update: the test expects the ID to be
            // kept rather than a new row to be added.
            BaseCtrlArchivo.InsertUpdate(ref archivo);
            Assert.Equal(id, archivo.ID);
            Restrictor restrictor = NuevoRestrictor("Solo lectura");
            BaseCtrlArchivo.Insert_ArrayOfRestrictores(archivo, restrictor);

            Archivo read = new Archivo { ID = id };
            BaseCtrlArchivo.SelectByID(ref read);
            // One comparison covers the scalar fields, both parents by ID and the single linked
            // Restrictor, so SelectByID is expected to fill the references and the link list
            // together.
            Assert.Equal(new object[] { "Informe anual", 12.5, tema.ID, archivo.Usuario.ID, "Solo lectura" },
                new object[] { read.Titulo, read.TamanoKiloBytes, read.Tema.ID, read.Usuario.ID, Assert.Single(read.Restrictores).Nombre });

            // The links are removed before the Archivo itself, so no link row is left pointing at
            // a deleted Archivo; the empty Select by the new title then shows the row is gone.
            BaseCtrlArchivo.Delete_ArrayOfRestrictoresByArchivo(archivo);
            BaseCtrlArchivo.Delete(archivo);
            PaggingInfo page = new PaggingInfo { PageRowCount = 10 };
            Assert.Empty(BaseCtrlArchivo.Select(new Archivo { Titulo = "Informe anual" }, ref page));
        }

        [Fact]
        public void ArchivoRestrictoresAreListedBothWaysAndUnlinkedFromEitherSide()
        {
            Tema tema = new Tema { Nombre = "Manuales" };
            BaseCtrlTema.InsertUpdate(ref tema);
            Archivo archivo = new Archivo
            {
                Tema = tema, Usuario = Part013SeguridadControllersTests.NuevoUsuario("3000002"), UbicacionArchivo = "/docs/manual.pdf",
                TamanoKiloBytes = 3, Titulo = "Manual"
            };
            BaseCtrlArchivo.InsertUpdate(ref archivo);
            Restrictor restrictor = NuevoRestrictor("Privado");

            BaseCtrlArchivo.Insert_ArrayOfRestrictores(archivo, restrictor);
            Assert.Equal(restrictor.ID, Assert.Single(BaseCtrlArchivo.SelectRefArrayOf_Restrictores_By_Archivo(archivo)).ID);
            Assert.Equal("Manual", Assert.Single(BaseCtrlArchivo.SelectSelfArrayOf_Archivo_By_Restrictores(restrictor)).Titulo);

            // Unlinking from the Restrictor side must also clear the list seen from the Archivo;
            // the link is then restored so the Archivo side's delete can be checked from the
            // Restrictor.
            BaseCtrlArchivo.Delete_ArrayOfRestrictoresByRestrictor(restrictor);
            Assert.Empty(BaseCtrlArchivo.SelectRefArrayOf_Restrictores_By_Archivo(archivo));
            BaseCtrlArchivo.Insert_ArrayOfRestrictores(archivo, restrictor);
            BaseCtrlArchivo.Delete_ArrayOfRestrictoresByArchivo(archivo);
            Assert.Empty(BaseCtrlArchivo.SelectSelfArrayOf_Archivo_By_Restrictores(restrictor));
        }
    }
}
