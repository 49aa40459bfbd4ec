using System.IO;
using SELTETEC.Object.XmlRepresenter;
using Xunit;

namespace Backend.Tests
{
    public class Part019XmlRepresenterTests
    {
        internal static string WriteSet(string name, string body)
        {
            string folder = Path.Combine(Path.GetTempPath(), "backend-tests", Path.GetRandomFileName());
            Directory.CreateDirectory(folder);
            string file = Path.Combine(folder, name + ".xml");
            File.WriteAllText(file, "<Objects>" + body + "</Objects>");
            return file;
        }

        [Fact]
        public void LoadsObjectsAndMembersOfAGoodFile()
        {
            string file = WriteSet("Prueba",
                "<Sexo alias=\"SEXO\" IDType=\"Byte\"><Nombre type=\"String\" alias=\"NOM\" maxLength=\"20\" required=\"true\"/></Sexo>" +
                "<Persona alias=\"PERSO\" IDType=\"UInt\"><Sexo type=\"Sexo\" alias=\"SEX\"/><Edad type=\"Byte\" alias=\"EDAD\"/></Persona>");
            XmlObjectSet set = new XmlObjectSet(file);
            Assert.Equal("Prueba", set.Name);
            Assert.Equal(2, set.Objects.Count);
            Assert.Equal(new[] { "Sexo", "Edad" }, set["Persona"].Members.ConvertAll(m => m.Name));
        }

        [Fact]
        public void RefusesADuplicateMember()
        {
            string file = WriteSet("Prueba",
                "<Sexo alias=\"SEXO\" IDType=\"Byte\"><Nombre type=\"String\" alias=\"NOM\"/><Nombre type=\"String\" alias=\"NOM\"/></Sexo>");
            XmlObjectsException ex = Assert.Throws<XmlObjectsException>(() => new XmlObjectSet(file));
            Assert.Equal("MEMBER_INVALID_NAME_ALIAS", ex.Code);
        }
    }
}
