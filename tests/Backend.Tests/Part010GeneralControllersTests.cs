/*
 * Checks the General controllers: a Persona saved with its TipoIdentificacion and Sexo, read back
 * and deleted; filtered and paged Ubicacion selects with their total count; the Persona–Ubicacion
 * links from both sides; the TipoIdentificacion list; building entities from XML; and validation
 * of an empty required name. NuevaPersona is shared with the other test classes, which use it to
 * get a stored Persona as a parent for Usuario and Archivo rows. Tests in the DemoDatabase
 * collection run one at a time on the same database, so each uses its own identification numbers
 * and names to find only its rows.
 */
using System;
using System.Collections.Generic;
using System.Xml;
using SELTETEC.General.Util.General;
using SELTETEC.Object.Demos.General.Controllers;
using SELTETEC.Object.Demos.General.Entities;
using Xunit;

namespace Backend.Tests
{
    /// <summary>The General controllers against the demo database.</summary>
    [Collection("DemoDatabase")]
    public class Part010GeneralControllersTests
    {
        public Part010GeneralControllersTests()
        {
            Assert.NotEmpty(DemoDatabase.Script);
        }

        /// <summary>A Persona saved through the controllers, with a new TipoIdentificacion and Sexo.</summary>
        internal static Persona NuevaPersona(string pstrNumero)
        {
            // Each call saves a new TipoIdentificacion and Sexo instead of looking up existing
            // ones, so repeated calls add rows with the same names; the Persona is saved last
            // because it refers to both.
            TipoIdentificacion tipo = new TipoIdentificacion { Abreviatura = "CC", Nombre = "Cedula" };
            BaseCtrlTipoIdentificacion.InsertUpdate(ref tipo);
            Sexo sexo = new Sexo { Abreviatura = "O", Nombre = "Otro" };
            BaseCtrlSexo.InsertUpdate(ref sexo);
            Persona persona = new Persona
            {
                TipoIdentificacion = tipo, NumeroIdentificacion = pstrNumero, PrimerNombre = "Ana", PrimerApellido = "Perez",
                CorreoElectronico = "ana@example.com", Sexo = sexo, EstaHabilitado = true
            };
            BaseCtrlPersona.InsertUpdate(ref persona);
            return persona;
        }

        [Fact]
        public void PersonaWithItsTipoIdentificacionAndSexoIsSavedReadUpdatedAndDeleted()
        {
            Persona persona = NuevaPersona("1000001");
            uint id = persona.ID;
            Assert.NotEqual(0u, id);
            persona.PrimerNombre = "Beatriz";
            BaseCtrlPersona.InsertUpdate(ref persona);
            Assert.Equal(id, persona.ID);

            Persona read = new Persona { ID = id };
            BaseCtrlPersona.SelectByID(ref read);
            // Parents are compared by ID, which is enough to show that SelectByID resolved both
            // references of the stored row.
            Assert.Equal(new object[] { "Beatriz", persona.TipoIdentificacion.ID, persona.Sexo.ID }, new object[] { read.PrimerNombre, read.TipoIdentificacion.ID, read.Sexo.ID });

            BaseCtrlPersona.Delete(persona);
            PaggingInfo page = new PaggingInfo { PageRowCount = 10 };
            // The number is unique to this test, so an empty result means the delete removed the
            // row.
            Assert.Empty(BaseCtrlPersona.Select(new Persona { NumeroIdentificacion = "1000001" }, ref page));
        }

        [Fact]
        public void UbicacionSelectFiltersWithLikeAndGivesTheSecondPageAndTheTotalRowCount()
        {
            // Three of the four addresses start with Carrera 7. With two rows per page, page index
            // 1 is the second page and holds only the third match, Carrera 7 3, while
            // TotalRowCount must count all three matches, not just the rows returned.
            PaggingInfo page = new PaggingInfo { PageRowCount = 2 };
            foreach (string direccion in new[] { "Carrera 7 1", "Carrera 7 2", "Avenida 3", "Carrera 7 3" })
            {
                Ubicacion ubicacion = new Ubicacion { Direccion = direccion, EsLaPrincipal = false, EstaHabilitado = true };
                BaseCtrlUbicacion.InsertUpdate(ref ubicacion);
            }

            page.PageIndex = 1;
            List<Ubicacion> found = BaseCtrlUbicacion.Select(new Ubicacion { Direccion = "Carrera 7", ComparisonType_Direccion = ComparisonTypes.LikeRight }, ref page);
            Assert.Equal("Carrera 7 3", Assert.Single(found).Direccion);
            Assert.Equal(3u, page.TotalRowCount);
        }

        [Fact]
        public void PersonaUbicacionesAreLinkedListedBothWaysAndUnlinkedFromEitherSide()
        {
            Persona persona = NuevaPersona("1000002");
            Ubicacion ubicacion = new Ubicacion { Direccion = "Calle 10", EsLaPrincipal = true, EstaHabilitado = true };
            BaseCtrlUbicacion.InsertUpdate(ref ubicacion);

            BaseCtrlPersona.Insert_ArrayOfUbicaciones(persona, ubicacion);
            Assert.Equal("Calle 10", Assert.Single(BaseCtrlPersona.SelectRefArrayOf_Ubicaciones_By_Persona(persona)).Direccion);
            Assert.Equal(persona.ID, Assert.Single(BaseCtrlPersona.SelectSelfArrayOf_Persona_By_Ubicaciones(ubicacion)).ID);

            // Unlinking from the Ubicacion side must empty the Persona side's list; after
            // relinking, unlinking from the Persona side must empty the Ubicacion side's list.
            BaseCtrlPersona.Delete_ArrayOfUbicacionesByUbicacion(ubicacion);
            Assert.Empty(BaseCtrlPersona.SelectRefArrayOf_Ubicaciones_By_Persona(persona));
            BaseCtrlPersona.Insert_ArrayOfUbicaciones(persona, ubicacion);
            BaseCtrlPersona.Delete_ArrayOfUbicacionesByPersona(persona);
            Assert.Empty(BaseCtrlPersona.SelectSelfArrayOf_Persona_By_Ubicaciones(ubicacion));
        }

        [Fact]
        public void TipoIdentificacionSelectListGivesTheStoredTypes()
        {
            TipoIdentificacion tipo = new TipoIdentificacion { Abreviatura = "PAS", Nombre = "Pasaporte" };
            BaseCtrlTipoIdentificacion.InsertUpdate(ref tipo);

            // Other tests store TipoIdentificacion rows too, so the list is searched by this row's
            // ID instead of being expected to hold one item.
            TipoIdentificacion listed = BaseCtrlTipoIdentificacion.SelectList().Find(t => t.ID == tipo.ID);
            Assert.Equal(new[] { "PAS", "Pasaporte" }, new[] { listed.Abreviatura, listed.Nombre });
        }

        [Fact]
        public void InstanciateBuildsAPersonaWithItsChildrenFromXml()
        {
            XmlNode xml = XmlExtractor.CreateXml(
                "<Persona NumeroIdentificacion='1234567' PrimerNombre='Ana' PrimerApellido='Lopez' CorreoElectronico='ana@example.com' FechaNacimiento='1990-05-17' EstaHabilitado='true'>" +
                "<TipoIdentificacion Abreviatura='CC' Nombre='Cedula'/><Sexo Abreviatura='F' Nombre='Femenino'/>" +
                "<Ubicaciones><Ubicacion Direccion='Calle 10' EsLaPrincipal='true' EstaHabilitado='true'/><Ubicacion Direccion='Calle 20' EsLaPrincipal='false' EstaHabilitado='true'/></Ubicaciones></Persona>");

            // The child elements fill the references and the Ubicaciones list in document order,
            // and the date attribute is parsed into a DateTime.
            Persona persona = BaseCtrlPersona.Instanciate(xml, "Demo");

            Assert.Equal(new object[] { "Lopez", new DateTime(1990, 5, 17), "Cedula", "F" },
                new object[] { persona.PrimerApellido, persona.FechaNacimiento, persona.TipoIdentificacion.Nombre, persona.Sexo.Abreviatura });
            Assert.Equal(new[] { "Calle 10", "Calle 20" }, persona.Ubicaciones.ConvertAll(u => u.Direccion));
        }

        [Fact]
        public void AnEmptyRequiredNameIsAValidationError()
        {
            // An empty Nombre is rejected both when reading XML and when saving an object built in
            // code.
            XmlNode xml = XmlExtractor.CreateXml("<Sexo Abreviatura='F' Nombre=''/>");
            Assert.Throws<GenericException>(() => BaseCtrlSexo.Instanciate(xml, "Demo"));
            TipoIdentificacion tipo = new TipoIdentificacion { Abreviatura = "CC", Nombre = "" };
            Assert.Throws<GenericException>(() => BaseCtrlTipoIdentificacion.InsertUpdate(ref tipo));
        }
    }
}
