/*
 * Exercises the general utility library: log files and console capture, SOAP fault conversion
 * inside a simulated web request, typed settings, Validate rules, XmlExtractor parsing with XSD
 * and XSLT, folder and rolling-file handling, external processes and the FComposite/FLeaf tree.
 * Log output is read back from the folder of the assembly that holds Log. Anything that needs an
 * HttpContext goes through InWebRequest. InWebRequest hands the test delegate to a fresh
 * AppDomain. There, RunInWebRequest builds the request and puts App.config back as the
 * configuration source before it calls the delegate.
 */
using System;
using System.Configuration;
using System.Diagnostics;
using System.IO;
using System.Reflection;
using System.Text;
using System.Threading.Tasks;
using System.Web;
using System.Web.Hosting;
using System.Web.Services.Protocols;
using System.Xml;
using SELTETEC.General.Util.General;
using SELTETEC.General.Util.General.Factory;
using Xunit;

namespace Backend.Tests
{
    public class Part004UtilGeneralTests
    {
        /// <summary>
        /// Directory of the assembly containing Log. Log files are read from here, and it is also
        /// used as the web application's physical root.
        /// </summary>
        private static readonly string Folder = Path.GetDirectoryName(typeof(Log).Assembly.Location);

        private static string ReadShared(string pstrFile)
        {
            // FileShare.ReadWrite allows reading a log file that the logger may still hold open
            // for writing, which a stricter share mode would conflict with.
            using (FileStream objStream = new FileStream(Path.Combine(Folder, pstrFile), FileMode.Open, FileAccess.Read, FileShare.ReadWrite))
                return new StreamReader(objStream).ReadToEnd();
        }

        [Fact]
        public void LogWritesErrorHistoryAndConsoleFiles()
        {
            // A fresh marker per run makes the assertions match only this run's entries, since the
            // same log files accumulate over tests and runs.
            string strMarca = Guid.NewGuid().ToString("N");
            // AppName is the test assembly name, which is why the log files are named
            // Log_Backend.Tests*.txt.
            Assert.Equal("Backend.Tests", Log.AppName);
            Exception excError = new InvalidOperationException("Fallo " + strMarca, new ArgumentException("Causa"));
            // Error returns the exception it was given. The extra arguments ("Id", 5) are written
            // into the log as XML, as the next assertions show.
            Assert.Same(excError, Log.Error("Al guardar", excError, "Id", 5));
            string strLog = ReadShared("Log_Backend.Tests.txt");
            Assert.Contains("Descripción: Al guardar", strLog);
            Assert.Contains("Mensaje: Fallo " + strMarca, strLog);
            Assert.Contains("<string>Id</string>", strLog);
            // The inner exception's message is logged on its own line, under "Mensaje Interna".
            Assert.Contains("Mensaje Interna: Causa", strLog);

            Log.History("Historia " + strMarca);
            Assert.Contains("Historia " + strMarca, ReadShared("Log_Backend.Tests_History.txt"));

            // The console redirection replaces the process-wide writers. Restoring both in finally
            // keeps later tests and the runner writing to the real console even if the write
            // fails.
            TextWriter objOut = Console.Out, objError = Console.Error;
            try
            {
                Log.InitializeAutoLogFromConsole();
                Console.WriteLine("Consola " + strMarca);
            }
            finally
            {
                Console.SetOut(objOut);
                Console.SetError(objError);
            }
            Assert.Contains("Consola " + strMarca, ReadShared("Log_Backend.Tests_Console.txt"));
        }

        /// <summary>
        /// Runs pdelPrueba in a web request to /Servicio.asmx?op=Guardar whose application folder is
        /// the test folder, in its own AppDomain: under Mono the first HttpContext puts System.Web's
        /// configuration in place of App.config for the whole domain, which is undone there.
        /// </summary>
        public static void InWebRequest(CrossAppDomainDelegate pdelPrueba)
        {
            // Reusing the current setup information gives the new domain the same base folder and
            // configuration file.
            AppDomain objDominio = AppDomain.CreateDomain("Web", null, AppDomain.CurrentDomain.SetupInformation);
            try
            {
                // DoCallBack takes no arguments, so the delegate travels through the domain's data
                // slot and is read back inside RunInWebRequest.
                objDominio.SetData("Prueba", pdelPrueba);
                objDominio.DoCallBack(RunInWebRequest);
            }
            finally
            {
                // Unloading throws away the domain together with any configuration System.Web put
                // in place.
                AppDomain.Unload(objDominio);
            }
        }

        private static void RunInWebRequest()
        {
            // The private static configSystem field is captured before the HttpContext exists,
            // while it still reads App.config.
            FieldInfo objSistema = typeof(ConfigurationManager).GetField("configSystem", BindingFlags.NonPublic | BindingFlags.Static);
            object objAppConfig = objSistema.GetValue(null);
            // .appPath tells System.Web hosting that Folder is the application's physical path.
            AppDomain.CurrentDomain.SetData(".appPath", Folder + Path.DirectorySeparatorChar);
            // Virtual root "/", page Servicio.asmx and query op=Guardar are the request that
            // TreatWSExceptions reports as Actor "/Servicio.asmx?op=Guardar". Response output is
            // discarded.
            HttpContext.Current = new HttpContext(new SimpleWorkerRequest("/", Folder, "Servicio.asmx", "op=Guardar", TextWriter.Null));
            // Restoring the saved field keeps ConfigReader reading App.config in this domain after
            // the context was created.
            objSistema.SetValue(null, objAppConfig);
            try
            {
                ((CrossAppDomainDelegate)AppDomain.CurrentDomain.GetData("Prueba"))();
            }
            catch (Exception excError)
            {
                // The project's exceptions cannot cross AppDomains.
                throw new InvalidOperationException(excError.ToString());
            }
        }

        /// <summary>
        /// ArgumentException becomes a client fault carrying its message, a GenericException's code
        /// becomes the fault code name, and any other exception becomes a server fault.
        /// </summary>
        [Fact]
        public void TreatWSExceptionsGivesSoapFaults()
        {
            InWebRequest(() =>
            {
                SoapException excCliente = Log.TreatWSExceptions(new ArgumentException("Falta el nombre"));
                Assert.Equal(SoapException.ClientFaultCode, excCliente.Code);
                Assert.Equal("Falta el nombre", excCliente.Detail.InnerText);
                Assert.Equal("/Servicio.asmx?op=Guardar", excCliente.Actor);

                Assert.Equal("INVALID_FORMAT", Log.TreatWSExceptions(new GenericException("INVALID_FORMAT", "Mal")).Code.Name);

                SoapException excServidor = Log.TreatWSExceptions(new InvalidOperationException("Secreto"));
                Assert.Equal(SoapException.ServerFaultCode, excServidor.Code);
                // The server fault hides the original message from the caller, but the message is
                // still written to the error log, as checked next.
                Assert.DoesNotContain("Secreto", excServidor.Message);
                Assert.Contains("Mensaje: Secreto", ReadShared("Log_Backend.Tests.txt"));
            });
        }

        [Fact]
        public void ConfigReaderReadsTypedSettings()
        {
            // Prueba.Numero holds 300. That fits UInt16 and UInt32 but exceeds a byte's maximum of
            // 255, hence APPSETTING_KEY_INVALIDVALUE below.
            Assert.Equal((ushort)300, ConfigReader.GetAppSettingUInt16("Prueba.Numero"));
            Assert.Equal(300u, ConfigReader.GetAppSettingUInt32("Prueba.Numero", 1));
            // A missing key yields the supplied default instead of an error.
            Assert.Equal((byte)20, ConfigReader.GetAppSettingByte("Prueba.Falta", 20));
            Assert.True(ConfigReader.GetAppSettingBool("Prueba.Falta", true));
            Assert.Equal("APPSETTING_KEY_INVALIDVALUE", Assert.Throws<GenericException>(() => ConfigReader.GetAppSettingByte("Prueba.Numero")).Code);
            Assert.Equal("APPSETTING_KEY_NOT_FOUND", Assert.Throws<GenericException>(() => ConfigReader.GetAppSetting("Prueba.Vacia")).Code);
            Assert.Equal("CONNSETTING_KEY_NOT_FOUND", Assert.Throws<GenericException>(() => ConfigReader.GetConnectionSettings("Prueba.Falta")).Code);
        }

        /// <summary>
        /// Each row trips a different check, in order: null is NOT_FILLED. " ab " is trimmed to 2
        /// characters, below the minimum of 3. "abcdef" has 6, over the maximum of 5. "ab-c" has a
        /// valid length of 4 but fails RegEx_WORDS.
        /// </summary>
        [Theory]
        [InlineData(null, "NOT_FILLED", "Cliente: Persona, Nombre: esta vacio")]
        [InlineData(" ab ", "INVALID_FORMAT", "Cliente: Persona, Nombre: debe tener al menos 3 caracteres y tiene 2")]
        [InlineData("abcdef", "INVALID_FORMAT", "Cliente: Persona, Nombre: debe tener hasta 5 caracteres y tiene 6")]
        [InlineData("ab-c", "INVALID_FORMAT", "Cliente: Persona, Nombre: no tiene el formato correcto")]
        public void ValidateFilledReportsTheFirstFailure(string pstrValor, string pstrCodigo, string pstrMensaje)
        {
            // Owner and object names prefix every message as "Cliente: Persona, Nombre: ...".
            Validate objValidar = new Validate { ObjectOwnerName = "Cliente", ObjectName = "Persona" };
            GenericException excError = Assert.Throws<GenericException>(() => objValidar.Filled("Nombre", pstrValor, 3, 5, Validate.RegEx_WORDS));
            Assert.Equal(pstrCodigo, excError.Code);
            Assert.Equal(pstrMensaje, excError.Message);
            // Verify treats a blank value as absent and passes. Filled with "abc" passes exactly
            // at the minimum length of 3.
            objValidar.Verify("Nombre", "  ", 3, 5, Validate.RegEx_WORDS);
            objValidar.Filled("Nombre", "abc", 3, 5, Validate.RegEx_WORDS);
        }

        [Fact]
        public void ValidateDateRange()
        {
            Validate objValidar = new Validate();
            DateTime? dtmInicio, dtmFin;
            // The start is parsed from ISO text, and a blank end gives null rather than an error.
            objValidar.VerifyDateRange("Desde", "Hasta", "2024-01-05", " ", out dtmInicio, out dtmFin);
            Assert.Equal(new DateTime(2024, 1, 5), dtmInicio);
            Assert.Null(dtmFin);
            // Without owner or object names the message begins "Parametro(s): , ". Here 1 March
            // after 1 February breaks the start-not-after-end rule.
            Assert.Equal("Parametro(s): , Desde: Debe ser menor o igual a Hasta",
                Assert.Throws<GenericException>(() => objValidar.VerifyDateRange("Desde", "Hasta", "2024-03-01", "2024-02-01")).Message);
        }

        [Fact]
        public void ValidateNameTakesOnlyLetters()
        {
            Validate objValidar = new Validate();
            // Accented letters, Ñ, spaces and & are accepted. A digit or # gives INVALID_FORMAT in
            // both FilledName and VerifyName.
            objValidar.FilledName("Nombre", "José Ñuñez & Hijos", 20);
            Assert.Equal("INVALID_FORMAT", Assert.Throws<GenericException>(() => objValidar.FilledName("Nombre", "Ana2", 20)).Code);
            Assert.Equal("INVALID_FORMAT", Assert.Throws<GenericException>(() => objValidar.VerifyName("Nombre", "Ana#", 20)).Code);
        }

        [Fact]
        public void ValidateFilledDatesRequireAValue()
        {
            Validate objValidar = new Validate { ObjectName = "Pedido" };
            DateTime? dtmInicio, dtmFin;
            // A blank string counts as empty. With only ObjectName set, the prefix is just
            // "Pedido, ".
            Assert.Equal("Pedido, Fecha: esta vacio", Assert.Throws<GenericException>(() => objValidar.FilledDate("Fecha", " ")).Message);
            Assert.Equal("NOT_FILLED", Assert.Throws<GenericException>(() => objValidar.FilledDateRange("Desde", "Hasta", "", "", out dtmInicio, out dtmFin)).Code);
            // With both dates given, FilledDateRange parses both. The end becomes 1 February 2024.
            objValidar.FilledDateRange("Desde", "Hasta", "2024-01-05", "2024-02-01", out dtmInicio, out dtmFin);
            Assert.Equal(new DateTime(2024, 2, 1), dtmFin);
        }

        [Fact]
        public void XmlExtractorReadsTypedAttributes()
        {
            XmlExtractor objExtractor = new XmlExtractor { ObjectName = "Cuenta" };
            // The first argument of each getter marks the attribute as required. Values are
            // trimmed, so ' 300 ' reads as 300, while the blank Nota counts as not filled.
            objExtractor.EvaluatedNode = XmlExtractor.CreateXml("<Cuenta Numero=' 300 ' Activa='true' Nota=' ' Ip='127.0.0.1' />");
            Assert.Equal((ushort)300, objExtractor.GetAttributeValueUInt16(true, "Numero", "Número"));
            Assert.True(objExtractor.GetAttributeValueBool(true, "Activa", "Activa"));
            Assert.Equal("127.0.0.1", objExtractor.GetAttributeValueIP(true, "Ip", "IP").ToString());
            // A missing optional attribute gives null. A missing required one throws UNDEFINED,
            // unlike a present-but-blank one, which throws NOT_FILLED.
            Assert.Null(objExtractor.GetAttributeValueUInt32(false, "Falta", "Falta"));
            Assert.Equal("UNDEFINED", Assert.Throws<GenericException>(() => objExtractor.GetAttributeValue(true, "Falta", "Falta")).Code);
            Assert.Equal("NOT_FILLED", Assert.Throws<GenericException>(() => objExtractor.GetAttributeValue(true, "Nota", "Nota")).Code);
            // 300 does not fit a byte, so the byte getter reports INVALID_FORMAT.
            Assert.Equal("INVALID_FORMAT", Assert.Throws<GenericException>(() => objExtractor.GetAttributeValueByte(true, "Numero", "Número")).Code);
            // Malformed XML is reported as a GenericException with INVALID_FORMAT.
            Assert.Equal("INVALID_FORMAT", Assert.Throws<GenericException>(() => XmlExtractor.CreateXml("<a>")).Code);
        }

        [Fact]
        public void XmlExtractorValidatesAgainstXsdAndTransforms()
        {
            // Schema in target namespace urn:p: one Lista holding any number of integer Item
            // elements.
            const string XSD = "<xs:schema xmlns:xs='http://www.w3.org/2001/XMLSchema' targetNamespace='urn:p' xmlns='urn:p' elementFormDefault='qualified'>"
                + "<xs:element name='Lista'><xs:complexType><xs:sequence><xs:element name='Item' type='xs:int' maxOccurs='unbounded' /></xs:sequence></xs:complexType></xs:element></xs:schema>";
            // The prefix and namespace match the schema, followed by readers for the document and
            // the schema. A valid document comes back as an XmlDocument.
            XmlDocument xmlDoc = XmlExtractor.ValidateXML("p", "urn:p", new StringReader("<Lista xmlns='urn:p'><Item>1</Item><Item>2</Item></Lista>"), new StringReader(XSD));
            Assert.Equal("Lista", xmlDoc.DocumentElement.LocalName);
            // "x" is not an xs:int, so validation fails with XSD_XMLINVALID.
            Assert.Equal("XSD_XMLINVALID", Assert.Throws<GenericException>(() =>
                XmlExtractor.ValidateXML("p", "urn:p", new StringReader("<Lista xmlns='urn:p'><Item>x</Item></Lista>"), new StringReader(XSD))).Code);

            // GetTransformation takes a stylesheet path, so the XSLT is written to a uniquely
            // named temp file.
            string strXslt = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N") + ".xslt");
            File.WriteAllText(strXslt, "<xsl:stylesheet version='1.0' xmlns:xsl='http://www.w3.org/1999/XSL/Transform' xmlns:p='urn:p'>"
                + "<xsl:output method='text' /><xsl:template match='/'><xsl:value-of select='sum(//p:Item)' /></xsl:template></xsl:stylesheet>");
            // The text-output stylesheet sums the items: 1 + 2 gives "3".
            Assert.Equal("3", XmlExtractor.GetTransformation(xmlDoc, strXslt));
            File.Delete(strXslt);
        }

        [Fact]
        public void FileFolderManagerRecreatesDeletesAndRollsFiles()
        {
            // A unique folder per run keeps repeated runs from colliding.
            string strCarpeta = Path.Combine(Path.GetTempPath(), "part004-" + Guid.NewGuid().ToString("N"));
            FileFolderManager.EnsureFolder(Path.Combine(strCarpeta, "a", "b"));
            File.WriteAllText(Path.Combine(strCarpeta, "a", "b", "x.txt"), "x");
            // Recreating an existing folder leaves it empty, removing nested folders and files
            // such as a/b/x.txt.
            FileFolderManager.EnsureRecreateFolder(strCarpeta);
            Assert.Empty(Directory.GetFileSystemEntries(strCarpeta));

            string strArchivo = Path.Combine(strCarpeta, "Log.txt");
            // A 2 MiB file exceeds the roll limit of 1 passed below. The first call moves it to
            // Log_0.txt and starts a new Log.txt. The second call finds only 5 bytes, so it
            // appends, giving "nuevonuevo" and no Log_1.txt.
            File.WriteAllBytes(strArchivo, new byte[2 * 1024 * 1024]);
            for (int intVez = 0; intVez < 2; intVez++)
                using (StreamWriter objWriter = FileFolderManager.GenerateTempRollerFile(strArchivo, 1))
                    objWriter.Write("nuevo");
            Assert.Equal("nuevonuevo", File.ReadAllText(strArchivo));
            Assert.Equal(2 * 1024 * 1024, new FileInfo(Path.Combine(strCarpeta, "Log_0.txt")).Length);
            Assert.False(File.Exists(Path.Combine(strCarpeta, "Log_1.txt")));

            FileFolderManager.DeleteDirectory(strCarpeta);
            Assert.False(Directory.Exists(strCarpeta));
            // Deleting /tmp is expected to fail with FOLDER_ERROR.
            Assert.Equal("FOLDER_ERROR", Assert.Throws<GenericException>(() => FileFolderManager.DeleteDirectory("/tmp")).Code);
        }

        /// <summary>
        /// If the output is not drained while the process runs, the child blocks on a full pipe and
        /// never exits. Running in a task with a 30-second wait turns such a hang into a failure.
        /// The exit code 3 must appear in the message as "[3]".
        /// </summary>
        [Fact]
        public void CallProcessReadsLargeOutputAndWaitsOnlyWhenAsked()
        {
            // 200 KB of output, more than a pipe holds, then a failing exit code.
            Task tskLlamado = Task.Run(() => Assert.Contains("[3]", Assert.Throws<GenericException>(() =>
                Log.CallProcess(new ProcessStartInfo("sh", "-c \"head -c 200000 /dev/zero; exit 3\""), true)).Message));
            Assert.True(tskLlamado.Wait(30000));
            // The second Wait rethrows any assertion failure raised inside the task.
            tskLlamado.Wait();

            Stopwatch objReloj = Stopwatch.StartNew();
            // With false the call returns without waiting, so a 5-second sleep finishes well under
            // 3 seconds.
            Log.CallProcesses(new System.Collections.Generic.List<ProcessStartInfo> { new ProcessStartInfo("sleep", "5") }, false);
            Assert.True(objReloj.ElapsedMilliseconds < 3000);
        }

        [Fact]
        public void FactoryTreeDisplaysAndSearches()
        {
            // Tree: A holds B and D, and B holds C (E, a leaf, is added later). Search returns the
            // found node through its ref argument.
            FComposite<string> objRaiz = new FComposite<string>("A");
            FComposite<string> objHijo = new FComposite<string>("B");
            objRaiz.Add(objHijo);
            objHijo.Add(new FComposite<string>("C"));
            objRaiz.Add(new FComposite<string>("D"));
            FComposite<string> objEncontrado = null;
            Assert.True(objRaiz.Search("C", ref objEncontrado));
            // The found node keeps a link to its parent, here B.
            Assert.Same(objHijo, objEncontrado.Parent);
            Assert.True(objRaiz.CustomSearch(ref objEncontrado, s => s.StartsWith("D")));
            Assert.False(objRaiz.Search("Z", ref objEncontrado));

            objHijo.Add(new FLeaf<string>("E"));
            // Each level adds two dashes before the value, the root line starts with a space and
            // every line ends in \n.
            Assert.Equal(" A\n-- B\n---- C\n---- E\n-- D\n", objRaiz.ToString());
            // Leaves cannot hold children, so Add on a leaf throws NotImplementedException.
            Assert.Throws<NotImplementedException>(() => new FLeaf<string>("F").Add(objHijo));
        }

        [Fact]
        public void FactoryTreeSearchPassesOverLeaves()
        {
            FComposite<string> objRaiz = new FComposite<string>("A");
            // Placing a leaf before the composite checks that both searches pass over leaves and
            // still reach C.
            objRaiz.Add(new FLeaf<string>("B"));
            objRaiz.Add(new FComposite<string>("C"));
            FComposite<string> objEncontrado = null;
            Assert.True(objRaiz.Search("C", ref objEncontrado));
            Assert.True(objRaiz.CustomSearch(ref objEncontrado, s => s == "C"));
            Assert.Equal("C", objEncontrado.Object);
        }
    }
}
