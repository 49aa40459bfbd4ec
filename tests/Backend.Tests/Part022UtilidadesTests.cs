/*
 * Checks that Config.GetAppSetting returns the configured value for a key and refuses absent or
 * empty keys with a GenericException coded APPSETTING_KEY_NOT_FOUND.
 */
using SELTETEC.Utilidades;
using Xunit;

namespace Backend.Tests
{
    public class Part022UtilidadesTests
    {
        [Fact]
        public void GetAppSettingReadsTheKey()
        {
            Assert.Equal("300", Config.GetAppSetting("Prueba.Numero"));
        }

        [Theory]
        [InlineData("Prueba.Falta")]
        [InlineData("Prueba.Vacia")]
        public void GetAppSettingRefusesMissingOrEmptyKeys(string pstrKey)
        {
            // An absent key and a key with an empty value must give the same code.
            Assert.Equal(GenericException.APPSETTING_KEY_NOT_FOUND, Assert.Throws<GenericException>(() => Config.GetAppSetting(pstrKey)).Code);
        }
    }
}
