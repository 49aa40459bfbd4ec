/*
 * Tests the general library one area at a time: logging, configuration reading, exception codes,
 * mass e-mail, undo/redo, file validation, argument parsing, network and HTTP helpers, predicate
 * building, paging, console-mode services and entity equality. Tests that need something external
 * start it themselves: loopback TCP listeners, an HttpListener echo server, a Python aiosmtpd
 * process, an SQLite file or an error-logger stub. Files go into fresh random folders from
 * NewFolder, and log checks read today's file for a category through TodayLog. Several tests use
 * fixed ports (18725, 18731) or static state such as the log folder and the service counters. They
 * depend on the assembly-wide setting that runs test classes one at a time.
 */
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Data.Linq;
using System.Data.Linq.Mapping;
using System.Diagnostics;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Linq.Expressions;
using System.Net;
using System.Net.Sockets;
using System.Runtime.Serialization.Formatters.Binary;
using System.Text;
using System.Threading;
using System.Web;
using Mono.Data.Sqlite;
using SELTETEC.General;
using SELTETEC.General.Commands;
using SELTETEC.General.Entity;
using SELTETEC.General.Network;
using SELTETEC.General.Text;
using Xunit;

namespace Backend.Tests
{
    public class Part002GeneralTests
    {
        private static string NewFolder()
        {
            // Each call gets a random name under backend-tests in the temp folder. The folders are
            // not removed afterwards.
            string folder = Path.Combine(Path.GetTempPath(), "backend-tests", Path.GetRandomFileName());
            Directory.CreateDirectory(folder);
            return folder;
        }

        private static string TodayLog(string pCategory)
        {
            DateTime now = DateTime.Now;
            // Builds category/year/month/yyyy-MM-dd.txt under the log folder. The month folder is
            // not zero-padded, unlike the month inside the file name. It uses the current time, so
            // a test that crosses midnight looks in the next day's file.
            return Path.Combine(Log.DirectoryLog, pCategory, now.Year.ToString(), now.Month.ToString(), now.ToString("yyyy-MM-dd") + ".txt");
        }

        // ---- Log

        [Fact]
        public void LogWritesHistoryByCategoryAndErrorEntries()
        {
            // A new GUID in every text keeps Contains from matching lines that earlier tests wrote
            // to the same day's file.
            string mark = Guid.NewGuid().ToString();
            Log.WriteLineHistory("Part002", "history " + mark);
            Assert.Contains("history " + mark, File.ReadAllText(TodayLog("Part002")));

            // Error returns the exception it logged, coded CRI_SYSTEM_ERROR, and writes it under
            // the Exceptions category.
            GenericException returned = Log.Error("error " + mark);
            Assert.Equal(GenericException.CRI_SYSTEM_ERROR, returned.Code);
            Assert.Contains("error " + mark, File.ReadAllText(TodayLog("Exceptions")));

            Log.WriteStringFileName("usuario", "_part002.txt", mark);
            Assert.Equal(mark, Log.ReadStringFileName("usuario", "_part002.txt"));
        }

        [Fact]
        public void LogWriterRollsToTheNextFileOverTheMaximumSize()
        {
            string folder = NewFolder();
            // A maximum of 0 makes the second writer start a new file. The test expects that file
            // to end in "_0.txt" and to sort after the first file.
            using (TextWriter writer = Log.GetLogWriter("Cat", string.Empty, folder, 0)) writer.Write("first");
            using (TextWriter writer = Log.GetLogWriter("Cat", string.Empty, folder, 0)) writer.Write("second");
            string[] files = Directory.GetFiles(Path.Combine(folder, "Cat"), "*.txt", SearchOption.AllDirectories).OrderBy(f => f).ToArray();
            Assert.Equal(2, files.Length);
            Assert.EndsWith("_0.txt", files[1]);
            Assert.Equal("second", File.ReadAllText(files[1]));
            // The first file is grown to 1,100,000 characters. With a maximum of 1, the next
            // writer is expected to skip that file and append to the _0 file without creating a
            // third one.
            File.WriteAllText(files[0], new string('x', 1100000));
            using (TextWriter writer = Log.GetLogWriter("Cat", string.Empty, folder, 1)) writer.Write("third");
            Assert.Equal(2, Directory.GetFiles(Path.Combine(folder, "Cat"), "*.txt", SearchOption.AllDirectories).Length);
            Assert.Equal("secondthird", File.ReadAllText(files[1]));
        }

        [Fact]
        public void CriticalErrorsAreReportedToTheErrorLoggerService()
        {
            string mark = Guid.NewGuid().ToString();
            // Only the critical exception is expected to reach the stub, with fields Code,
            // ExceptionType and Message. The informative one gets a one-second wait, and
            // WaitForReport returning null shows that nothing was sent for it.
            using (Stubs.ErrorLoggerService service = new Stubs.ErrorLoggerService("http://127.0.0.1:18731/ErrorLogger/"))
            {
                Log.Error(new InvalidOperationException("critical " + mark));
                Log.Error(new GenericException(GenericException.INFO_GENERAL, "informative " + mark));
                Dictionary<string, string> report = service.WaitForReport(r => r["Message"].Contains(mark), TimeSpan.FromSeconds(20));
                Assert.NotNull(report);
                Assert.Equal(GenericException.CRI_SYSTEM_ERROR, report["Code"]);
                Assert.Equal("System.InvalidOperationException", report["ExceptionType"]);
                Assert.Null(service.WaitForReport(r => r["Message"].Contains("informative " + mark), TimeSpan.FromSeconds(1)));
            }
        }

        [Fact]
        public void ErrorThrowsOnlyACriticalExceptionWhenAskedTo()
        {
            string mark = Guid.NewGuid().ToString();
            // When asked to throw, Error still returns an informative exception. A critical one is
            // rethrown with its original type and message.
            Assert.Equal(GenericException.INFO_GENERAL, Log.Error(new GenericException(GenericException.INFO_GENERAL, "informative " + mark), true).Code);
            Assert.Equal("critical " + mark, Assert.Throws<InvalidOperationException>(() => Log.Error(new InvalidOperationException("critical " + mark), true)).Message);
        }

        // ---- ReadConfig

        [Fact]
        public void ReadConfigGivesTypedValuesDefaultsAndCodedErrors()
        {
            // Reads the Part002.* keys from the test App.config.
            Assert.Equal(42, ReadConfig.GetAppSettingInt32("Part002.Int32"));
            Assert.True(ReadConfig.GetAppSettingBool("Part002.Bool"));
            Assert.Equal(2.5, ReadConfig.GetAppSettingDouble("Part002.Double"));
            Assert.Equal(7, ReadConfig.GetAppSettingInt32("Part002.Missing", 7));
            Assert.Equal("x", ReadConfig.GetAppSetting("Part002.Text", "x"));
            Assert.False(ReadConfig.ExistsAppSetting("Part002.Missing"));
            // A missing key with no default throws the same invalid-value code as an unparsable
            // one, such as the integer setting read as a bool. Only connection settings have a
            // separate not-found code.
            Assert.Equal(GenericException.CRI_APPSETTING_KEY_INVALIDVALUE,
                Assert.Throws<GenericException>(() => ReadConfig.GetAppSettingInt32("Part002.Missing")).Code);
            Assert.Equal(GenericException.CRI_APPSETTING_KEY_INVALIDVALUE,
                Assert.Throws<GenericException>(() => ReadConfig.GetAppSettingBool("Part002.Int32")).Code);
            Assert.Equal(GenericException.CRI_CONNSETTING_KEY_NOT_FOUND,
                Assert.Throws<GenericException>(() => ReadConfig.GetConnectionSetting("Part002.Missing")).Code);
        }

        // ---- GenericException

        [Fact]
        public void GenericExceptionShowsInformativeTextsAndHidesCriticalOnes()
        {
            // Informative exceptions pass their text to the client. Critical ones replace Message
            // with DEFAULT_MESSAGE and keep the real text in DetailMessage.
            GenericException info = new GenericException(GenericException.INFO_NOT_FILLED, "Falta el nombre");
            GenericException critical = new GenericException(GenericException.CRI_FILE_ERROR, "disco lleno");
            Assert.False(info.IsCritical);
            Assert.Equal("Falta el nombre", GenericException.GetClientMessage(info));
            // BasicCode is the code without its prefix. GenericInfoException builds the full code
            // from a basic one, turning "NOT_FOUND" into "INFORMATIVE_NOT_FOUND".
            Assert.Equal("NOT_FILLED", info.BasicCode);
            Assert.True(critical.IsCritical);
            Assert.Equal(GenericException.DEFAULT_MESSAGE, critical.Message);
            Assert.Equal("disco lleno", critical.DetailMessage);
            Assert.Equal(GenericException.INFO_INVALID_REFERENCE, GenericException.GetExceptionCode(new KeyNotFoundException()));
            Assert.Equal("INFORMATIVE_NOT_FOUND", new GenericInfoException("NOT_FOUND", "x").Code);
        }

        [Fact]
        public void GenericExceptionKeepsItsCodeMessagesAndDetailsThroughSerialization()
        {
            // Round trip through BinaryFormatter. All nine values are compared as one array, so a
            // single failure shows every field. The validation exception is expected to carry
            // INFO_INVALID_FORMAT and its text in both Message and DetailMessage.
            BinaryFormatter formatter = new BinaryFormatter();
            using (MemoryStream stream = new MemoryStream())
            {
                formatter.Serialize(stream, new GenericValidationException("Tiene un formato invalido", "ABC.txt", 3, 2, "2", "Valor", "1x"));
                stream.Position = 0;
                GenericValidationException copy = (GenericValidationException)formatter.Deserialize(stream);
                Assert.False(copy.IsCritical);
                Assert.Equal(new object[] { GenericException.INFO_INVALID_FORMAT, "Tiene un formato invalido", "Tiene un formato invalido", "ABC.txt", 3, 2, "2", "Valor", "1x" },
                    new object[] { copy.Code, copy.Message, copy.DetailMessage, copy.RelatedFilename, copy.LineNumber, copy.LinePosition, copy.RelatedRegType, copy.RelatedFieldname, copy.RelatedValue });
            }
        }

        [Fact]
        public void ClientMessageRecognisesTimeoutsAndNameResolutionFailures()
        {
            // The listener accepts connections but never answers, so the 300 ms request timeout
            // fires and gives a real timeout WebException to classify.
            TcpListener silent = new TcpListener(IPAddress.Loopback, 0);
            silent.Start();
            try
            {
                WebRequest request = WebRequest.Create("http://127.0.0.1:" + ((IPEndPoint)silent.LocalEndpoint).Port + "/");
                request.Timeout = 300;
                WebException timeout = Assert.Throws<WebException>(() => request.GetResponse());
                Assert.StartsWith("El tiempo limite", GenericException.GetClientMessage(timeout));
            }
            finally
            {
                silent.Stop();
            }
            WebException dns = new WebException("Error: NameResolutionFailure", WebExceptionStatus.NameResolutionFailure);
            // The name-resolution failure is recognised even as the inner exception of a plain
            // Exception.
            Assert.StartsWith("Hay un inconveniente con su conectividad", GenericException.GetClientMessage(new Exception("x", dns)));
        }

        // ---- E-mail

        [Fact]
        public void MassiveEmailDeliversEveryMailToTheSmtpServerAndLogsIt()
        {
            string maildir = Path.Combine(NewFolder(), "mail");
            // The aiosmtpd Mailbox handler stores each received mail as a separate file in the
            // maildir's new subfolder. The server listens on fixed port 18725.
            ProcessStartInfo start = new ProcessStartInfo("/usr/bin/python3",
                "-m aiosmtpd -n -l 127.0.0.1:18725 -c aiosmtpd.handlers.Mailbox " + maildir) { UseShellExecute = false };
            using (Process server = Process.Start(start))
            {
                try
                {
                    WaitForPort(18725);
                    string subject = "Asunto " + Guid.NewGuid();
                    // With 16 threads ready at once, concurrent sends also write their log lines
                    // at the same time. The count of "' to email" entries checks that none of
                    // those lines was lost.
                    ThreadPool.SetMinThreads(16, 16); // sends (and their log entries) really run side by side
                    string[] people = Enumerable.Range(1, 16).Select(i => "p" + i + "@localhost").ToArray();
                    MassiveEmail.SendEmail(people, subject, p => "Hola " + p, p => p, false, true);

                    string[] mails = Directory.GetFiles(Path.Combine(maildir, "new")).Select(File.ReadAllText).ToArray();
                    Assert.Equal(16, mails.Count(m => m.Contains(subject)));
                    Assert.Contains(mails, m => m.Contains("Hola p3@localhost"));
                    string history = File.ReadAllText(TodayLog("Default"));
                    // Splitting on the marker gives one more piece than there are occurrences, so
                    // 16 entries give 17 pieces.
                    Assert.Equal(16, history.Split(new[] { subject + "' to email" }, StringSplitOptions.None).Length - 1);
                }
                finally
                {
                    // Killed in finally so a failed assertion does not leave the SMTP server
                    // running on its fixed port.
                    server.Kill();
                }
            }
        }

        private static void WaitForPort(int pPort)
        {
            // Tries up to 100 times, 100 ms apart (about 10 seconds). It returns without error
            // even if the port never opens, so the steps after it are what fail in that case.
            for (int i = 0; i < 100; i++)
            {
                try
                {
                    using (TcpClient client = new TcpClient("127.0.0.1", pPort)) return;
                }
                catch (SocketException)
                {
                    Thread.Sleep(100);
                }
            }
        }

        // ---- Undo/redo

        [Fact]
        public void CommandManagerUndoesAndRedoesSteps()
        {
            CommandManager<List<int>> manager = new CommandManager<List<int>>(new List<int>());
            // Each step appends Count + 1, so the list shows how many steps are currently applied.
            ConcreteCommand<List<int>>.QuickExecute addCount = (List<int> state, ref Dictionary<string, object> parameters) => { state.Add(state.Count + 1); return state; };
            for (int i = 0; i < 3; i++)
                manager.Add(new ConcreteCommand<List<int>>(addCount));
            Assert.Equal(new[] { 1, 2, 3 }, manager.CurrentObject);
            manager.Undo(2);
            Assert.Equal(new[] { 1 }, manager.CurrentObject);
            // Asking to undo more steps than remain leaves the state unchanged; it does not go
            // back to the start.
            manager.Undo(5);
            Assert.Equal(new[] { 1 }, manager.CurrentObject);
            manager.RedoLast();
            Assert.Equal(new[] { 1, 2 }, manager.CurrentObject);
            manager.UndoLast();
            // Adding after an undo drops the redo history, so the RedoLast that follows does
            // nothing. OriginalObject stays empty even though the commands change their list in
            // place.
            manager.Add(new ConcreteCommand<List<int>>(addCount));
            manager.RedoLast();
            Assert.Equal(new[] { 1, 2 }, manager.CurrentObject);
            Assert.Empty(manager.OriginalObject);
        }

        [Fact]
        public void CommandManagerKeepsNoMoreUndoStepsThanItsMaximum()
        {
            // Keeps at most 3 undo steps. After 4 adds, Undo(4) asks for more than are kept and
            // changes nothing, while Undo(2) goes back from [1..4] to [1,2].
            CommandManager<List<int>> manager = new CommandManager<List<int>>(new List<int>(), 3);
            for (int i = 0; i < 4; i++)
                manager.Add(new ConcreteCommand<List<int>>((List<int> state, ref Dictionary<string, object> parameters) => { state.Add(state.Count + 1); return state; }));
            manager.Undo(4);
            Assert.Equal(new[] { 1, 2, 3, 4 }, manager.CurrentObject);
            manager.Undo(2);
            Assert.Equal(new[] { 1, 2 }, manager.CurrentObject);
        }

        // ---- FileData

        private static FileRegisterValidatorSet ValidatorSet(bool pValidateTextData)
        {
            // Register type 1 is the control record: field 1 must equal the record count, and
            // field 2 must equal the sum of field 2 across type-2 records. Type 2 has a sequence
            // field and a required value that may be digits or N/A. The name must match one of the
            // patterns and, through the entry keyed 3, be ABC. Code page 65001 is UTF-8.
            return new FileRegisterValidatorSet
            {
                Name = "Prueba", Separator = ',', CodePage = 65001, FileMaxLengthBytes = 1000, ValidateTextData = pValidateTextData,
                FileNameRegularExpression = "[A-Z]{3}|[A-Z]{3}[0-9]{8}", AcceptedExtensions = new[] { ".txt" },
                OnlyNameAllowedValues = new List<KeyValuePair<int, string[]>> { new KeyValuePair<int, string[]>(3, new[] { "ABC" }) },
                Validators = new List<FileRegisterValidator>
                {
                    new FileRegisterValidator { RegisterType = 1, Position = 1, Name = "Conteo", RegularExpression = @"\d+", IsRegisterCount = true },
                    new FileRegisterValidator { RegisterType = 1, Position = 2, Name = "Total", RegularExpression = @"\d+", SumRegisterType = 2, SumRegisterIndex = 2 },
                    new FileRegisterValidator { RegisterType = 2, Position = 1, Name = "Secuencia", RegularExpression = @"\d+", IsSequence = true },
                    new FileRegisterValidator { RegisterType = 2, Position = 2, Name = "Valor", RegularExpression = @"\d+|N/A", IsRequired = true },
                }
            };
        }

        [Theory]
        [InlineData("ABC.txt", "1,2,30\n2,1,10\n2,2,20\n", true, null)]
        [InlineData("ABD.txt", "1,2,30\n2,1,10\n2,2,20\n", true, "no corresponde a uno de estos: ABC")]
        [InlineData("ABD.txt", "1,2,30\n", false, "no corresponde a uno de estos: ABC")]
        [InlineData("ABCD.txt", "1,2,30\n2,1,10\n2,2,20\n", true, "tiene partes que lo hacen inválido")]
        [InlineData("ABC.csv", "1,2,30\n2,1,10\n2,2,20\n", true, "La extensión del archivo")]
        [InlineData("ABC.txt", "2,1,10\n1,1,10\n", true, "Registro de Control")]
        [InlineData("ABC.txt", "1,2,30\n2,1,1x\n2,2,20\n", true, "Tiene un formato invalido")]
        [InlineData("ABC.txt", "1,2,31\n2,1,10\n2,2,20\n", true, "La suma del registro de control")]
        [InlineData("ABC.txt", "1,3,30\n2,1,10\n2,2,20\n", true, "El conteo de registros calculado es 2")]
        [InlineData("ABC.txt", "1,2,30\n2,1,10,9\n2,2,x\n", true, "Tiene un formato invalido")]
        public void FileDataValidatesNameExtensionControlRecordFieldsAndSums(string pName, string pContent, bool pValidateTextData, string pError)
        {
            // A null error means the file must validate. In the first case the control record
            // 1,2,30 matches 2 records and 10 + 20 = 30, while 31 and 3 break the sum and the
            // count. In the case that starts with 2,1,10, the type-1 record is not first. The name
            // checks still run when text validation is off.
            string file = Path.Combine(NewFolder(), pName);
            File.WriteAllText(file, pContent);
            FileData data = new FileData(file, ValidatorSet(pValidateTextData), null, CultureInfo.InvariantCulture);
            bool valid = data.Validate();
            Assert.Equal(pError == null, valid);
            if (pError != null)
                Assert.Contains(data.Errors, e => e.Message.Contains(pError));
        }

        // ---- ArgsReader

        [Fact]
        public void ArgsReaderReadsRequiredMissingAndInvalidArguments()
        {
            // "-name" is last and has no value. A required read of it throws INFO_NOT_FILLED, yet
            // ContainsAllKeys still counts it as present. "big" is not a number, so reading it as
            // Int32 gives INFO_INVALID_FORMAT. Optional reads of a missing key return the default,
            // or null.
            ArgsReader args = new ArgsReader(new[] { "-count", "5", "-debug", "true", "-size", "big", "-name" });
            Assert.Equal(5, args.GetArgInt32(true, "count"));
            Assert.Equal(true, args.GetArgBool(true, "debug"));
            Assert.Equal(9, args.GetArgInt32(false, "missing", 9));
            Assert.Null(args.GetArg(false, "missing"));
            Assert.Equal(GenericException.INFO_NOT_FILLED, Assert.Throws<GenericException>(() => args.GetArg(true, "name")).Code);
            Assert.Equal(GenericException.INFO_NOT_FILLED, Assert.Throws<GenericException>(() => args.GetArgInt32(true, "missing")).Code);
            Assert.Equal(GenericException.INFO_INVALID_FORMAT, Assert.Throws<GenericException>(() => args.GetArgInt32(true, "size")).Code);
            Assert.True(args.ContainsAllKeys("count", "name"));
        }

        // ---- Network

        [Fact]
        public void TcpConnectsToAListenerIsRefusedElsewhereAndFindsTheNextFreePort()
        {
            // Port 0 lets the OS pick a free port.
            TcpListener listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            int port = ((IPEndPoint)listener.LocalEndpoint).Port;
            try
            {
                using (Socket socket = new Socket(AddressFamily.InterNetwork, SocketType.Stream, ProtocolType.Tcp))
                {
                    socket.Connect(new IPEndPoint(IPAddress.Loopback, port), TimeSpan.FromSeconds(5));
                    Assert.True(socket.Connected);
                }
                // With the listener holding the port, the search moves to a higher port. With
                // false as the second argument, the busy port makes it throw instead.
                Assert.True(TcpHelper.FindNextAvailablePort(port) > port);
                Assert.Throws<GenericException>(() => TcpHelper.FindNextAvailablePort(port, false));
            }
            finally
            {
                listener.Stop();
            }
            // After the listener stops, the same port must refuse the connection rather than time
            // out.
            using (Socket socket = new Socket(AddressFamily.InterNetwork, SocketType.Stream, ProtocolType.Tcp))
            {
                SocketException refused = Assert.Throws<SocketException>(() => socket.Connect(new IPEndPoint(IPAddress.Loopback, port), TimeSpan.FromSeconds(5)));
                Assert.Equal(SocketError.ConnectionRefused, refused.SocketErrorCode);
            }
        }

        [Fact]
        public void WebRequestHelperSendsGetAndUtf8PostToALocalServer()
        {
            // The search starts at 18740 and returns a free port from there.
            int port = TcpHelper.FindNextAvailablePort(18740);
            using (HttpListener server = new HttpListener())
            {
                server.Prefixes.Add("http://127.0.0.1:" + port + "/");
                server.Start();
                server.BeginGetContext(Echo, server);
                NameValueCollection parameters = new NameValueCollection { { "name", "José" }, { "q", "a&b=c d" } };
                long ms;
                HttpStatusCode status;
                string description;

                WebRequest get = WebRequestHelper.CreateRequest("http://127.0.0.1:" + port + "/q", WebRequestHelper.RequestMethod.GET, parameters);
                // The echo answer is "METHOD URL BODY". For GET the fields travel in the query
                // string, so splitting on space and ? gives the method, the path and the query.
                // The split only works because the helper encodes the spaces, & and = inside
                // values. FormFields decodes the query to compare the original values, including
                // the accented one.
                string[] answer = WebRequestHelper.GetResponse(get, null, out ms, out status, out description).Split(' ', '?');
                Assert.Equal(new[] { "GET", "/q", "name=José", "q=a&b=c d" }, answer.Take(2).Concat(FormFields(answer[2])));
                Assert.Equal(HttpStatusCode.OK, status);

                WebRequest post = WebRequestHelper.CreateRequest("http://127.0.0.1:" + port + "/p", WebRequestHelper.RequestMethod.POST);
                // For POST the fields travel in the UTF-8 body, so splitting on space alone gives
                // method, path and form.
                answer = WebRequestHelper.GetResponse(post, parameters, out ms, out status, out description).Split(' ');
                Assert.Equal(new[] { "POST", "/p", "name=José", "q=a&b=c d" }, answer.Take(2).Concat(FormFields(answer[2])));
            }
        }

        /// <summary>
        /// Decodes the form and returns its fields as key=value in their order, for comparison with
        /// the expected array.
        /// </summary>
        private static IEnumerable<string> FormFields(string pForm)
        {
            NameValueCollection fields = HttpUtility.ParseQueryString(pForm);
            return fields.AllKeys.Select(k => k + "=" + fields[k]);
        }

        [Fact]
        public void WebRequestHelperFreesTheConnectionOfEachAnswer()
        {
            int port = TcpHelper.FindNextAvailablePort(18750);
            using (HttpListener server = new HttpListener())
            {
                server.Prefixes.Add("http://127.0.0.1:" + port + "/");
                server.Start();
                server.BeginGetContext(Echo, server);
                long ms;
                HttpStatusCode status;
                string description;
                // Three requests in a row on one listener. Each one must get its answer, "GET /q "
                // with an empty body after the trailing space, for the test to pass.
                for (int i = 0; i < 3; i++)
                    Assert.Equal("GET /q ", WebRequestHelper.GetResponse(WebRequestHelper.CreateRequest("http://127.0.0.1:" + port + "/q", WebRequestHelper.RequestMethod.GET, null, 4000), null, out ms, out status, out description));
            }
        }

        private static void Echo(IAsyncResult pResult)
        {
            HttpListener server = (HttpListener)pResult.AsyncState;
            HttpListenerContext context;
            try
            {
                // The next BeginGetContext is started before this request is answered, so the
                // listener keeps accepting. When the listener is disposed, EndGetContext throws
                // and the chain ends quietly here.
                context = server.EndGetContext(pResult);
                server.BeginGetContext(Echo, server);
            }
            catch (Exception)
            {
                return;
            }
            string body = new StreamReader(context.Request.InputStream, Encoding.UTF8).ReadToEnd();
            byte[] answer = Encoding.UTF8.GetBytes(context.Request.HttpMethod + " " + context.Request.RawUrl + " " + body);
            // Sets the length from the UTF-8 byte count, not the character count, so the accented
            // text arrives whole.
            context.Response.ContentLength64 = answer.Length;
            context.Response.OutputStream.Write(answer, 0, answer.Length);
            context.Response.Close();
        }

        // ---- PredicateBuilder

        [Fact]
        public void PredicateBuilderCombinesAndOrAndSkipsEmptyValues()
        {
            int[] numbers = { 1, 2, 3, 4, 5, 6 };
            // True starts an And chain and False starts an Or chain, so the starting value does
            // not change the result.
            Expression<Func<int, bool>> between = PredicateBuilder.True<int>().And(n => n > 2).And(n => n < 5);
            Expression<Func<int, bool>> ends = PredicateBuilder.False<int>().Or(n => n == 1).Or(n => n == 6);
            Assert.Equal(new[] { 3, 4 }, numbers.Where(between.Compile()));
            Assert.Equal(new[] { 1, 6 }, numbers.Where(ends.Compile()));
            // A whitespace-only value counts as empty, so the condition is skipped and all six
            // numbers pass; with "x" only 6 remains.
            Assert.Equal(numbers, numbers.Where(PredicateBuilder.True<int>().AndIfNotNullOrEmpty(n => n > 5, " ").Compile()));
            Assert.Equal(new[] { 6 }, numbers.Where(PredicateBuilder.True<int>().AndIfNotNullOrEmpty(n => n > 5, "x").Compile()));
        }

        // ---- BrowseResults

        [Table(Name = "Item")]
        public class Item
        {
            [System.Data.Linq.Mapping.Column(IsPrimaryKey = true)]
            public int ID { get; set; }

            [System.Data.Linq.Mapping.Column]
            public string Name { get; set; }
        }

        [Fact]
        public void BrowseResultsGivesOnePageAndTheRowCount()
        {
            // An SQLite file with ids 1 to 25 is read through a LINQ to SQL DataContext.
            using (SqliteConnection connection = new SqliteConnection("Data Source=" + Path.Combine(NewFolder(), "browse.db")))
            {
                connection.Open();
                using (SqliteCommand command = connection.CreateCommand())
                {
                    command.CommandText = "CREATE TABLE Item (ID INTEGER PRIMARY KEY, Name TEXT); " +
                        string.Concat(Enumerable.Range(1, 25).Select(i => string.Format("INSERT INTO Item VALUES ({0}, 'n{0}'); ", i)));
                    command.ExecuteNonQuery();
                }
                using (DataContext context = new DataContext(connection))
                {
                    PaggingInfo paging = new PaggingInfo(10, 1);
                    BrowseResults<Item> page = BrowseResults<Item>.GetInstanceWithOrder(context.GetTable<Item>(), i => i.ID > 2, i => i.ID, paging);
                    // RowCount is the total number of matching rows (ids 3 to 25, so 23), not the
                    // page size. Page 1 is the second page because pages count from 0: 13 to 22.
                    Assert.Equal(23, page.PaggingInfo.RowCount);
                    Assert.Equal(Enumerable.Range(13, 10), page.Results.Select(i => i.ID));
                    // Descending, pages 0 and 1 hold 25 to 16 and 15 to 6, so page 2 keeps the
                    // last three rows.
                    page = BrowseResults<Item>.GetInstanceWithOrderDesc(context.GetTable<Item>(), i => i.ID > 2, i => i.ID, new PaggingInfo(10, 2));
                    Assert.Equal(new[] { 5, 4, 3 }, page.Results.Select(i => i.ID));
                }
            }
        }

        // ---- BaseWindowsService

        public class CountingService : BaseWindowsService
        {
            /// <summary>
            /// The counters are static and never reset, so the expected value of 1 holds only if
            /// this service runs once per process.
            /// </summary>
            public static int Starts, Steps, Stops;

            public override void DoStart() { Starts++; }

            protected override void Timer_Elapsed(object sender, System.Timers.ElapsedEventArgs e) { Steps++; }

            public override void DoStop() { Stops++; }
        }

        [Fact]
        public void WindowsServiceInConsoleModeRunsItsStepOnce()
        {
            TextReader input = Console.In;
            // In console mode the service waits for a line from Console.In. One newline is
            // supplied so it stops after one step, and the real input is restored in finally.
            Console.SetIn(new StringReader(Environment.NewLine));
            try
            {
                WindowsServiceHelper.StartService<CountingService>("CONSOLE");
            }
            finally
            {
                Console.SetIn(input);
            }
            Assert.Equal(new[] { 1, 1, 1 }, new[] { CountingService.Starts, CountingService.Steps, CountingService.Stops });
        }

        // ---- Entities

        [Fact]
        public void LeafTreeItemCountsListsAndRemovesChildren()
        {
            LeafTreeItem<string> root = new LeafTreeItem<string>("root");
            root.Add("a");
            root.Add("b");
            root.Children[0].Add("a1");
            root.Children[0].Add("a2");
            // Counts every descendant, not just direct children.
            Assert.Equal(4, root.AllChildrenCount);
            // Lists depth first, each child's descendants before the child itself.
            Assert.Equal(new[] { "a1", "a2", "a", "b" }, root.GetAllChildren());
            StringBuilder shown = new StringBuilder();
            root.Display(0, ref shown);
            // Each level adds two dashes; the root at depth 0 gets only the leading space.
            Assert.Equal(" root\n-- a\n---- a1\n---- a2\n-- b\n", shown.ToString());
            // Removing a child also removes its descendants.
            root.Remove("a");
            Assert.Equal(new[] { "b" }, root.GetAllChildren());
        }

        [Theory]
        [InlineData(1, "X", null, 1, "Y", null, true)]
        [InlineData(1, "X", null, 2, "X", null, false)]
        [InlineData(null, "X", "N", 2, "X", "M", true)]
        [InlineData(null, null, "N", 2, null, "N", true)]
        [InlineData(null, "X", "N", 2, "Y", "N", false)]
        [InlineData(null, null, null, null, null, null, false)]
        public void BasicReferencesMatchByTheFirstKeyBothHave(int? pIdA, string pCodeA, string pNameA, int? pIdB, string pCodeB, string pNameB, bool pEqual)
        {
            // Equality uses the first key both sides have: ID, then Code, then Name. With IDs 1
            // and 1 the objects are equal despite different codes. When one ID is null, Code
            // decides, and Name decides only when both codes are null. If all keys are null, the
            // objects are unequal. Hash codes are checked only for equal pairs.
            BasicReference a = new BasicReference { ID = pIdA, Code = pCodeA, Name = pNameA };
            BasicReference b = new BasicReference { ID = pIdB, Code = pCodeB, Name = pNameB };
            Assert.Equal(pEqual, a.Equals(b));
            Assert.Equal(pEqual, a.Equals((object)b));
            if (pEqual)
                Assert.Equal(a.GetHashCode(), b.GetHashCode());
        }

        [Theory]
        [InlineData(1, "X", 1, "Y", true)]
        [InlineData(1, "X", null, "X", false)]
        [InlineData(null, "X", null, "X", true)]
        public void UserMenuItemsMatchByIDOrElseByCodeBothWays(int? pIdA, string pCodeA, int? pIdB, string pCodeB, bool pEqual)
        {
            // The comparison runs in both directions to check symmetry. An ID on one side only
            // makes the items unequal even when their codes match; Code decides only when both IDs
            // are null.
            UserMenuItem a = new UserMenuItem { ID = pIdA, Code = pCodeA };
            UserMenuItem b = new UserMenuItem { ID = pIdB, Code = pCodeB };
            Assert.Equal(new[] { pEqual, pEqual }, new[] { a.Equals((object)b), b.Equals((object)a) });
            if (pEqual)
                Assert.Equal(a.GetHashCode(), b.GetHashCode());
        }
    }
}
