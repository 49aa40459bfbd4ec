/*
 * Checks the Seguridad controller on Usuario: saving with a stored Persona, updating the password,
 * reading back, finding by Persona and deleting, plus building a Usuario and its Persona from XML.
 * NuevoUsuario builds on NuevaPersona from the General tests and is itself reused by the CMS
 * tests, so each Usuario brings its own Persona, TipoIdentificacion and Sexo rows.
 */
using System.Xml;
using SELTETEC.General.Util.General;
using SELTETEC.Object.Demos.Seguridad.Controllers;
using SELTETEC.Object.Demos.Seguridad.Entities;
using Xunit;

namespace Backend.Tests
{
    /// <summary>The Seguridad controller against the demo database.</summary>
    [Collection("DemoDatabase")]
    public class Part013SeguridadControllersTests
    {
        public Part013SeguridadControllersTests()
        {
            Assert.NotEmpty(DemoDatabase.Script);
        }

        /// <summary>A Usuario saved through the controllers, with a new Persona.</summary>
        internal static Usuario NuevoUsuario(string pstrNumero)
        {
            // The identification number is passed through to the Persona, so callers pick distinct
            // numbers to tell their rows apart.
            Usuario usuario = new Usuario { Persona = Part010GeneralControllersTests.NuevaPersona(pstrNumero), Contrasena = "clave123" };
            BaseCtrlUsuario.InsertUpdate(ref usuario);
            return usuario;
        }

        [Fact]
        public void UsuarioWithItsPersonaIsSavedReadUpdatedAndDeleted()
        {
            Usuario usuario = NuevoUsuario("2000001");
            ulong id = usuario.ID;
            Assert.NotEqual(0ul, id);
            usuario.Contrasena = "otra-clave";
            BaseCtrlUsuario.InsertUpdate(ref usuario);
            Assert.Equal(id, usuario.ID);

            Usuario read = new Usuario { ID = id };
            BaseCtrlUsuario.SelectByID(ref read);
            Assert.Equal(new object[] { "otra-clave", usuario.Persona.ID }, new object[] { read.Contrasena, read.Persona.ID });
            PaggingInfo page = new PaggingInfo { PageRowCount = 10 };
            // Select by Persona must find exactly this Usuario, since the Persona was created for
            // it alone; after the delete the same filter must find nothing.
            Assert.Equal(id, Assert.Single(BaseCtrlUsuario.Select(new Usuario { Persona = usuario.Persona }, ref page)).ID);

            BaseCtrlUsuario.Delete(usuario);
            Assert.Empty(BaseCtrlUsuario.Select(new Usuario { Persona = usuario.Persona }, ref page));
        }

        [Fact]
        public void InstanciateReadsThePasswordOfTheUsuarioNode()
        {
            XmlNode xml = XmlExtractor.CreateXml("<Usuario Contrasena='clave123'><Persona NumeroIdentificacion='1234567' PrimerNombre='Ana' PrimerApellido='Lopez' " +
                "CorreoElectronico='ana@example.com' EstaHabilitado='true'><TipoIdentificacion Abreviatura='CC' Nombre='Cedula'/><Sexo Abreviatura='F' Nombre='Femenino'/></Persona></Usuario>");

            // The password comes from the Usuario element's attribute, while the nested Persona
            // element fills the reference.
            Usuario usuario = BaseCtrlUsuario.Instanciate(xml, "Demo");

            Assert.Equal(new[] { "clave123", "Lopez" }, new[] { usuario.Contrasena, usuario.Persona.PrimerApellido });
        }
    }
}
