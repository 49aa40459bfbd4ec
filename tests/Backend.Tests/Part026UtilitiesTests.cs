/*
 * Covers the general utilities: Log writes errors through log4net and turns exceptions into SOAP
 * faults, ConfigReader reads app settings, Validate checks field values, and XmlExtractor reads
 * typed attributes by readable names.
 */
using System;
using System.IO;
using System.Linq;
using System.Web.Services.Protocols;
using log4net.Appender;
using log4net.Config;
using SELTETEC.General.Utilities;
using Xunit;

namespace Backend.Tests
{
    public class Part026UtilitiesTests
    {
        [Fact]
        public void ErrorLogsThroughLog4NetUnderTheApplicationName()
        {
            MemoryAppender objAppender = new MemoryAppender();
            // The memory appender keeps every logged event so the test can inspect it.
            BasicConfigurator.Configure(objAppender);
            Exception excError = new InvalidOperationException("Fallo");
            Assert.Same(excError, Log.Error("Al guardar", excError));
            // Filtering on the exception object ignores any other events logged while the test
            // runs.
            var objEvento = objAppender.GetEvents().Single(e => e.ExceptionObject == excError);
            Assert.Equal("Backend.Tests", objEvento.LoggerName);
            Assert.Equal("Al guardar", objEvento.RenderedMessage);
        }

        [Fact]
        public void TreatExceptionsGivesSoapFaults()
        {
            // The expected Actor below matches the URL of the request that InWebRequest sets up.
            Part004UtilGeneralTests.InWebRequest(() =>
            {
                // An ArgumentException becomes a client fault, and its message is carried in
                // Detail.
                SoapException excCliente = Log.TreatExceptions(new ArgumentException("Falta el nombre"));
                Assert.Equal(SoapException.ClientFaultCode, excCliente.Code);
                Assert.Equal("/Servicio.asmx?op=Guardar", excCliente.Actor);
                Assert.Equal("Falta el nombre", excCliente.Detail.InnerText);
                // A GenericException becomes a fault whose code name is the exception's Code.
                Assert.Equal("NOT_FILLED", Log.TreatExceptions(new GenericException("NOT_FILLED", "Vacio")).Code.Name);
                Assert.Equal(SoapException.ServerFaultCode, Log.TreatExceptions(new InvalidOperationException("Fallo")).Code);
                // An exception that has really been thrown, and so has a stack trace, must still
                // keep its message.
                InvalidOperationException excLanzada = Assert.Throws<InvalidOperationException>(new Action(() => { throw new InvalidOperationException("Fallo"); }));
                Assert.Equal("Fallo", Log.TreatExceptions(excLanzada).Message);
            });
        }

        [Fact]
        public void ConfigReaderAndValidateRefuseMissingValues()
        {
            Assert.Equal("300", ConfigReader.GetAppSetting("Prueba.Numero"));
            Assert.Equal("APPSETTING_KEY_NOT_FOUND", Assert.Throws<GenericException>(() => ConfigReader.GetAppSetting("Prueba.Vacia")).Code);

            Validate objValidar = new Validate { EvaluatedObjectName = "Cuenta" };
            // A whitespace value with bounds 3 and 5 must pass Verify without throwing.
            objValidar.Verify("Nombre", " ", 3, 5);
            // The message is built as object name, field name, then "esta vacio".
            Assert.Equal("Cuenta, Nombre: esta vacio", Assert.Throws<GenericException>(() => objValidar.Fill("Nombre", "")).Message);
            // "a@b" has no dot after the at sign and is refused as INVALID_FORMAT.
            Assert.Equal("INVALID_FORMAT", Assert.Throws<GenericException>(() => objValidar.FillEmail("Correo", "a@b", 50)).Code);
            // 11 is above the maximum of 10.
            Assert.Equal("INVALID_FORMAT", Assert.Throws<GenericException>(() => objValidar.FillNumber("Edad", 11, 1, 10)).Code);
        }

        [Theory]
        [InlineData("Fill", "   ", "NOT_FILLED")]
        [InlineData("FillDate", "", "NOT_FILLED")]
        [InlineData("FillName", "Ana 2", "INVALID_FORMAT")]
        public void ValidateFillRefusesBlankValuesAndNamesWithDigits(string pstrMetodo, string pstrValor, string pstrCodigo)
        {
            Validate objValidar = new Validate { EvaluatedObjectName = "Cuenta" };
            // An accented name with a space is accepted, so the third case fails only because of
            // its digit.
            objValidar.FillName("Nombre", "María José", 50);
            // The explicit new Action gives the nested conditional a delegate type that the bare
            // lambdas cannot supply.
            Action objLlamada = pstrMetodo == "Fill" ? () => objValidar.Fill("Nombre", pstrValor)
                : pstrMetodo == "FillDate" ? () => objValidar.FillDate("Corte", pstrValor)
                : new Action(() => objValidar.FillName("Nombre", pstrValor, 50));
            Assert.Equal(pstrCodigo, Assert.Throws<GenericException>(objLlamada).Code);
        }

        [Theory]
        [InlineData("Número de la Cuenta", "NumeroCuenta")]
        [InlineData("Fecha de Corte", "FechaCorte")]
        public void GenerateAttributeNameDropsArticlesSpacesAndAccents(string pstrNombre, string pstrAtributo)
        {
            // For example, "Número de la Cuenta" loses "de" and "la", the spaces and the accent,
            // giving "NumeroCuenta".
            Assert.Equal(pstrAtributo, XmlExtractor.GenerateAttributeName(pstrNombre));
        }

        [Fact]
        public void XmlExtractorReadsTypedAttributesByReadableName()
        {
            XmlExtractor objExtractor = new XmlExtractor { EvaluatedObjectName = "Cuenta" };
            // FirstChild is the Cuenta element of the parsed document.
            objExtractor.EvaluatedNode = XmlExtractor.CreateXml("<Cuenta NumeroCuenta=' 12 ' Plazo='300' Activa='true' />").FirstChild;
            // The readable name maps to NumeroCuenta, and the padded value is returned trimmed.
            Assert.Equal("12", objExtractor.GetAttributeValue("Número de la Cuenta"));
            Assert.Equal((ushort)300, objExtractor.GetAttributeValueUInt16("Plazo"));
            Assert.Equal(true, objExtractor.GetAttributeValueBool("Activa"));
            // A missing attribute gives zero instead of throwing.
            Assert.Equal(0u, objExtractor.GetAttributeValueUInt32("Falta"));
            // "true" cannot be parsed as an unsigned number.
            Assert.Equal("INVALID_FORMAT", Assert.Throws<GenericException>(() => objExtractor.GetAttributeValueUInt64("Activa")).Code);
        }
    }
}
