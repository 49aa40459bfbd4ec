/*
 * Runs the generated data access classes directly, without controllers: insert, update, filtered
 * and paged select with total count, read by ID, link tables and delete, for Sexo and Persona. One
 * test checks that TotalRowCount counts only the rows matching the filters, and another that reads
 * finding nothing leave no extra connections open, measured through the server's process list.
 * MariaDbServer.RunScript both prepares rows that no demo data access writes and queries the
 * server for the connection count.
 */
using System;
using System.Collections.Generic;
using SELTETEC.General.Util.General;
using SELTETEC.Object.Demos.CMS.DataAccesses;
using SELTETEC.Object.Demos.CMS.Entities;
using SELTETEC.Object.Demos.General.DataAccesses;
using SELTETEC.Object.Demos.General.Entities;
using SELTETEC.Object.Demos.Seguridad.DataAccesses;
using SELTETEC.Object.Demos.Seguridad.Entities;
using Xunit;

namespace Backend.Tests
{
    /// <summary>The demo data accesses against the database of 006's script (one class, so they run one after another).</summary>
    [Collection("DemoDatabase")]
    public class Part011DemoDataAccessTests
    {
        public Part011DemoDataAccessTests()
        {
            Assert.NotEmpty(DemoDatabase.Script);
        }

        [Fact]
        public void SexoInsertsUpdatesSelectsCountsAndDeletes()
        {
            // One row per page, so the two LIKE matches split over two pages while the total must
            // still report both.
            PaggingInfo page = new PaggingInfo { PageRowCount = 1 };
            Sexo femenino = new Sexo { Abreviatura = "F", Nombre = "Femenina" };
            Sexo masculino = new Sexo { Abreviatura = "M", Nombre = "Masculino" };
            BaseAdoSexo.InsertUpdate(ref femenino);
            BaseAdoSexo.InsertUpdate(ref masculino);
            femenino.Nombre = "Femenino";
            // Sexo IDs are bytes here; the value is kept to check that the second InsertUpdate
            // updates the row instead of adding one.
            byte id = femenino.ID;
            BaseAdoSexo.InsertUpdate(ref femenino);
            Assert.Equal(id, femenino.ID);

            // Both names end in ino, so both match %ino; the test expects Femenino on page 0 and
            // Masculino on page 1, with a total of 2.
            List<Sexo> found = BaseAdoSexo.Select(new Sexo { Nombre = "%ino", ComparisonType_Nombre = ComparisonTypes.LikeLeft }, ref page);
            Assert.Equal(new[] { "Femenino" }, found.ConvertAll(s => s.Nombre));
            Assert.Equal(2u, page.TotalRowCount);
            page.PageIndex = 1;
            Assert.Equal("M", Assert.Single(BaseAdoSexo.Select(new Sexo { Nombre = "%ino", ComparisonType_Nombre = ComparisonTypes.LikeLeft }, ref page)).Abreviatura);

            Sexo read = new Sexo { ID = masculino.ID };
            BaseAdoSexo.SelectByID(ref read);
            Assert.Equal("Masculino", read.Nombre);

            BaseAdoSexo.DeleteByID(femenino);
            BaseAdoSexo.DeleteByID(masculino);
            page.PageIndex = 0;
            // After both deletes the total must drop to 0 along with the rows.
            Assert.Empty(BaseAdoSexo.Select(new Sexo { Abreviatura = "F" }, ref page));
            Assert.Equal(0u, page.TotalRowCount);
        }

        [Fact]
        public void PersonaWithItsUbicacionesInsertsUpdatesSelectsLinksUnlinksAndDeletes()
        {
            // An ID above MEDIUMINT's range, and the rows Persona refers to, which no demo data access writes.
            MariaDbServer.RunScript("ALTER TABLE General_Persona AUTO_INCREMENT = 20000000;" +
                "INSERT IGNORE INTO General_TipoIdentificacion (ID, Abreviatura, Nombre) VALUES (1, 'CC', 'Cedula');" +
                "INSERT IGNORE INTO General_Ubicacion (ID, Direccion, EsLaPrincipal, EstaHabilitado) VALUES (5000000000, 'Calle 1', 1, 1);", "seltetec");
            // Only the ID is set; 5000000000 is above 4294967295, the largest 32-bit unsigned
            // value, so linking and listing this Ubicacion checks 64-bit IDs, and its Direccion
            // comes back from the row inserted by the script.
            Ubicacion ubicacion = new Ubicacion { ID = 5000000000 };
            Sexo sexo = new Sexo { Abreviatura = "X", Nombre = "Otro" };
            BaseAdoSexo.InsertUpdate(ref sexo);
            PaggingInfo page = new PaggingInfo { PageRowCount = 10 };

            Persona persona = new Persona
            {
                TipoIdentificacion = new TipoIdentificacion { ID = 1 }, NumeroIdentificacion = "1234567", PrimerNombre = "Ana",
                PrimerApellido = "Lopez", CorreoElectronico = "ana@example.com", FechaNacimiento = new DateTime(1990, 5, 17), Sexo = sexo, EstaHabilitado = true
            };
            BaseAdoPersona.InsertUpdate(ref persona);
            // With AUTO_INCREMENT at 20000000, the new ID must exceed 16777215, the largest
            // unsigned MEDIUMINT.
            Assert.True(persona.ID > 16777215);
            persona.SegundoNombre = "Maria";
            BaseAdoPersona.InsertUpdate(ref persona);
            BaseAdoPersona.Insert_ArrayOfUbicaciones(persona, ubicacion);

            // Two filters combine, the surname prefix with an explicit % and the Sexo; the match
            // must also come back with its linked Ubicaciones loaded.
            Persona found = Assert.Single(BaseAdoPersona.Select(new Persona { PrimerApellido = "Lop%", ComparisonType_PrimerApellido = ComparisonTypes.LikeRight, Sexo = sexo }, ref page));
            Assert.Equal(new object[] { persona.ID, "Maria", sexo.ID, "Calle 1" }, new object[] { found.ID, found.SegundoNombre, found.Sexo.ID, Assert.Single(found.Ubicaciones).Direccion });
            Assert.Equal(1u, page.TotalRowCount);
            // Page index 1 with ten rows per page lies past the single match, so it must be empty.
            page.PageIndex = 1;
            Assert.Empty(BaseAdoPersona.Select(new Persona { PrimerApellido = "Lopez" }, ref page));

            Persona read = new Persona { ID = persona.ID };
            BaseAdoPersona.SelectByID(ref read);
            Assert.Equal(new DateTime(1990, 5, 17), read.FechaNacimiento);
            Assert.Equal(persona.ID, Assert.Single(BaseAdoPersona.SelectSelfArrayOf_Persona_By_Ubicaciones(ubicacion)).ID);

            // Unlinking is checked from both sides, relinking in between so the Ubicacion side has
            // a link to remove.
            BaseAdoPersona.Delete_ArrayOfUbicacionesByPersona(persona);
            Assert.Empty(BaseAdoPersona.SelectRefArrayOf_Ubicaciones_By_Persona(persona));
            BaseAdoPersona.Insert_ArrayOfUbicaciones(persona, ubicacion);
            BaseAdoPersona.Delete_ArrayOfUbicacionesByUbicacion(ubicacion);
            Assert.Empty(BaseAdoPersona.SelectRefArrayOf_Ubicaciones_By_Persona(persona));

            BaseAdoPersona.DeleteByID(persona);
            page.PageIndex = 0;
            Assert.Empty(BaseAdoPersona.Select(new Persona { NumeroIdentificacion = "1234567" }, ref page));
            Assert.Equal(0u, page.TotalRowCount);
        }

        [Fact]
        public void SelectCountsOnlyTheRowsMatchingItsFilters()
        {
            // The shared database holds other Persona, Sexo and Descriptor rows, including a
            // second Persona and a second Descriptor added here, so a total of 1 for each filter
            // shows the count applies the filter rather than counting the table.
            Part010GeneralControllersTests.NuevaPersona("1000101");
            Part010GeneralControllersTests.NuevaPersona("1000102");
            Sexo sexo = new Sexo { Abreviatura = "U", Nombre = "Unico" };
            BaseAdoSexo.InsertUpdate(ref sexo);
            Descriptor descriptor = new Descriptor { Nombre = "Unico" };
            BaseAdoDescriptor.InsertUpdate(ref descriptor);
            descriptor = new Descriptor { Nombre = "Otro" };
            BaseAdoDescriptor.InsertUpdate(ref descriptor);
            PaggingInfo personas = new PaggingInfo { PageRowCount = 10 }, sexos = new PaggingInfo { PageRowCount = 10 }, descriptores = new PaggingInfo { PageRowCount = 10 };

            BaseAdoPersona.Select(new Persona { NumeroIdentificacion = "1000101" }, ref personas);
            BaseAdoSexo.Select(new Sexo { Nombre = "Unico" }, ref sexos);
            BaseAdoDescriptor.Select(new Descriptor { Nombre = "Unico" }, ref descriptores);
            Assert.Equal(new uint?[] { 1, 1, 1 }, new[] { personas.TotalRowCount, sexos.TotalRowCount, descriptores.TotalRowCount });
        }

        [Fact]
        public void ReadsThatFindNoRowsCloseTheirConnections()
        {
            // Every read below looks for IDs or values that no row has, covering the Select,
            // SelectByID and link listings of these data accesses.
            int before = DemoConnections();
            PaggingInfo page = new PaggingInfo { PageRowCount = 10 };
            Archivo archivo = new Archivo { ID = 999999 };
            Descriptor descriptor = new Descriptor { ID = 999999 };
            Persona persona = new Persona { ID = 999999 };
            // 250 stays within the byte range of Sexo IDs.
            Sexo sexo = new Sexo { ID = 250 };
            Usuario usuario = new Usuario { ID = 999999 };
            BaseAdoArchivo.SelectRefArrayOf_Restrictores_By_Archivo(archivo);
            BaseAdoArchivo.SelectSelfArrayOf_Archivo_By_Restrictores(new Restrictor { ID = 999999 });
            BaseAdoArchivo.Select(new Archivo { Titulo = "Ninguno" }, ref page);
            BaseAdoArchivo.SelectByID(ref archivo);
            BaseAdoDescriptor.Select(new Descriptor { Nombre = "Ninguno" }, ref page);
            BaseAdoDescriptor.SelectByID(ref descriptor);
            BaseAdoPersona.SelectRefArrayOf_Ubicaciones_By_Persona(persona);
            BaseAdoPersona.SelectSelfArrayOf_Persona_By_Ubicaciones(new Ubicacion { ID = 999999 });
            BaseAdoPersona.Select(new Persona { NumeroIdentificacion = "Ninguno" }, ref page);
            BaseAdoPersona.SelectByID(ref persona);
            BaseAdoSexo.Select(new Sexo { Nombre = "Ninguno" }, ref page);
            BaseAdoSexo.SelectByID(ref sexo);
            BaseAdoUsuario.Select(new Usuario { Contrasena = "Ninguna" }, ref page);
            BaseAdoUsuario.SelectByID(ref usuario);

            // A margin of one allows for the single pooled connection that may stay open after the
            // reads; each read that left its own connection open would raise the count further.
            Assert.InRange(DemoConnections(), 0, before + 1);
        }

        /// <summary>The server's connections to the demo database (a pooled one stays open once closed).</summary>
        private static int DemoConnections()
        {
            // Takes the last line of the output as the count, so any lines printed before it are
            // skipped.
            string[] lines = MariaDbServer.RunScript("SELECT COUNT(*) FROM information_schema.PROCESSLIST WHERE DB = 'seltetec';").Trim().Split('\n');
            return int.Parse(lines[lines.Length - 1]);
        }
    }
}
