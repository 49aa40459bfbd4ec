/*
 * Starts the web site once for the whole run and sends it requests to check its handlers and
 * modules. Part020Site holds the base URL lazily, so the first Get starts the site and waits for
 * it to answer. Every test goes through Get, which returns a Reply that keeps error statuses and
 * decompresses the body on demand. The tests cover minified and compressed CSS, JS and web
 * resources, ETags and caching, and the file, thumbnail, cache-cleaning and script-combining
 * handlers. They also cover error pages, the browser check, its logging and the P3P header.
 */
using System;
using System.Diagnostics;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Text.RegularExpressions;
using System.Threading;
using System.Web;
using SELTETEC.General;
using Xunit;

namespace Backend.Tests
{
    /// <summary>
    /// The site 020_SELTETECWeb/site started by its own start script (fastcgi-mono-server4 behind nginx)
    /// on a free port of 127.0.0.1, once per test run; it is stopped when the test process ends.
    /// </summary>
    public static class Part020Site
    {
        /// <summary>
        /// Sent as the User-Agent of every request unless the headers given to Get name another
        /// one.
        /// </summary>
        public const string Firefox = "Mozilla/5.0 (X11; Linux x86_64; rv:120.0) Gecko/20100101 Firefox/120.0";
        public static readonly string Folder = Path.GetFullPath(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "..", "..", "..", "..", "020_SELTETECWeb", "site"));
        /// <summary>
        /// Lazy runs Start only on first use, and at most once, so all tests share one site. The
        /// URL ends with a slash, so paths passed to Get have none.
        /// </summary>
        private static readonly Lazy<string> _Url = new Lazy<string>(Start);

        public class Reply
        {
            public int Status;
            public string Reason, Encoding;
            public WebHeaderCollection Headers;
            public byte[] Body;

            /// <summary>
            /// Decompresses by Content-Encoding: gzip and deflate are unpacked, and any other value
            /// or none is read as it stands.
            /// </summary>
            public string Text
            {
                get
                {
                    Stream body = new MemoryStream(Body);
                    if (Encoding == "gzip") body = new GZipStream(body, CompressionMode.Decompress);
                    if (Encoding == "deflate") body = new DeflateStream(body, CompressionMode.Decompress);
                    using (StreamReader reader = new StreamReader(body))
                        return reader.ReadToEnd();
                }
            }
        }

        /// <summary>GET with a modern browser's User-Agent unless one is given; headers as "Name: value".</summary>
        public static Reply Get(string pathAndQuery, CookieContainer cookies = null, params string[] headers)
        {
            return Send(_Url.Value + pathAndQuery, cookies, headers);
        }

        private static Reply Send(string url, CookieContainer cookies, string[] headers)
        {
            HttpWebRequest request = (HttpWebRequest)WebRequest.Create(url);
            request.CookieContainer = cookies;
            request.UserAgent = Firefox;
            // Splits only at the first ": ", so a value that contains ": " stays whole. A header
            // without ": " has no value, and header[1] throws.
            foreach (string[] header in headers.Select(h => h.Split(new[] { ": " }, 2, StringSplitOptions.None)))
            {
                // User-Agent and Host are set through their properties because HttpWebRequest will
                // not take them through its Headers collection.
                if (header[0] == "User-Agent") request.UserAgent = header[1];
                else if (header[0] == "Host") request.Host = header[1];
                else request.Headers[header[0]] = header[1];
            }
            HttpWebResponse response;
            try { response = (HttpWebResponse)request.GetResponse(); }
            catch (WebException error) when (error.Response != null) { response = (HttpWebResponse)error.Response; }
            using (response)
            using (MemoryStream body = new MemoryStream())
            {
                response.GetResponseStream().CopyTo(body);
                // Reason keeps the status description, which the thumbnail tests compare with the
                // reason phrase the handler sets.
                return new Reply { Status = (int)response.StatusCode, Reason = response.StatusDescription, Encoding = response.Headers["Content-Encoding"],
                                   Headers = response.Headers, Body = body.ToArray() };
            }
        }

        private static string Start()
        {
            // Binding to port 0 makes the operating system choose a free port. The listener is
            // stopped at once to hand that port to the site.
            TcpListener probe = new TcpListener(IPAddress.Loopback, 0);
            probe.Start();
            int port = ((IPEndPoint)probe.LocalEndpoint).Port;
            probe.Stop();
            // bash runs the start script in the background and loops while both this test process
            // and the script are alive. When the test process ends, it kills the script and waits
            // for it, so the site does not outlive the run.
            Process.Start(new ProcessStartInfo("bash", string.Format(
                "-c \"{0}/start {1} & s=$!; while kill -0 {2} 2>/dev/null && kill -0 $s 2>/dev/null; do sleep 1; done; kill $s; wait $s\"",
                Folder, port, Process.GetCurrentProcess().Id)) { UseShellExecute = false });
            string url = string.Format("http://127.0.0.1:{0}/", port);
            // Polls site.css up to 600 times with 100 ms between tries, about 60 seconds in all.
            // Connection errors while the site is still starting are ignored.
            for (int i = 0; i < 600; i++)
            {
                try
                {
                    if (Send(url + "site.css", null, new string[0]).Status == 200)
                        return url;
                }
                catch (WebException) { }
                Thread.Sleep(100);
            }
            throw new InvalidOperationException("The site did not start on " + url);
        }
    }

    /// <summary>
    /// Tests in the same xUnit collection never run in parallel with one another.
    /// </summary>
    [Collection("Part020Site")]
    public class Part020WebTests
    {
        [Theory]
        [InlineData("site.css", "body{color:#000;margin:0}")]
        [InlineData("site.js", "function siteGreeting(n){return\"Hola \"+n}")]
        public void CssAndJsAreMinifiedGzippedAndAnswer304ToTheirETag(string file, string minified)
        {
            Part020Site.Reply reply = Part020Site.Get(file, null, "Accept-Encoding: gzip");
            Assert.Equal("gzip", reply.Encoding);
            Assert.Equal(minified, reply.Text);
            // Sending back the ETag from the first reply must get 304 Not Modified.
            Assert.Equal(304, Part020Site.Get(file, null, "If-None-Match: " + reply.Headers["ETag"]).Status);
        }

        [Fact]
        public void JQueryScriptsAreNotMinified()
        {
            // The double spaces and line comment would not survive minification, so an unchanged
            // reply shows that scripts named like jquery are skipped.
            string script = "var  jQueryTest = 1;  // kept\n";
            File.WriteAllText(Path.Combine(Part020Site.Folder, "Temp", "jquery-test.js"), script);
            Assert.Equal(script, Part020Site.Get("Temp/jquery-test.js").Text);
        }

        [Fact]
        public void NoCacheFilesAreServedWithNoCacheAndAnETag()
        {
            File.WriteAllText(Path.Combine(Part020Site.Folder, "Temp", "test.application"), "<manifest/>");
            Part020Site.Reply reply = Part020Site.Get("Temp/test.application");
            Assert.Equal("<manifest/>", reply.Text);
            Assert.Contains("no-cache", reply.Headers["Cache-Control"]);
            Assert.False(string.IsNullOrEmpty(reply.Headers["ETag"]));
        }

        [Fact]
        public void GetFileServesAnEncryptedPathInlineAnd404WhenMissing()
        {
            // A path longer than one RSA block.
            string folder = Path.Combine(Path.GetTempPath(), "part020-" + new string('f', 120));
            // A 150-character file name inside a 120-character folder name makes the path too long
            // for one block. EncryptRSA must then split it and GetFile.axd must join it back.
            string file = Path.Combine(folder, new string('a', 150) + ".txt");
            Directory.CreateDirectory(folder);
            File.WriteAllText(file, "contenido");
            Part020Site.Reply reply = Part020Site.Get("GetFile.axd?pFileName=" + HttpUtility.UrlEncode(TextHelper.EncryptRSA(file)));
            Assert.Equal("contenido", reply.Text);
            Assert.StartsWith("inline;", reply.Headers["Content-Disposition"]);
            // A path that decrypts well but names no file gives 404 rather than an error page.
            Assert.Equal(404, Part020Site.Get("GetFile.axd?pFileName=" + HttpUtility.UrlEncode(TextHelper.EncryptRSA(file + ".missing"))).Status);
            Directory.Delete(folder, true);
        }

        [Fact]
        public void ImageTumbnailServesAJpegWithinTheSize()
        {
            // A 40 by 20 image asked for within 10 by 10 scales by min(10/40, 10/20) = 0.25 to 10
            // by 5, so the aspect ratio is kept.
            using (Bitmap image = new Bitmap(40, 20))
                image.Save(Path.Combine(Part020Site.Folder, "Temp", "tumbnail-test.png"), ImageFormat.Png);
            Part020Site.Reply reply = Part020Site.Get("ImageTumbnail.axd?ImagePath=~/Temp/tumbnail-test.png&ImageWidth=10&ImageHeight=10");
            using (Image tumbnail = Image.FromStream(new MemoryStream(reply.Body)))
            {
                Assert.Equal(ImageFormat.Jpeg, tumbnail.RawFormat);
                Assert.Equal(new Size(10, 5), tumbnail.Size);
            }
        }

        [Theory]
        [InlineData("ImagePath=Temp/a.png&ImageWidth=10&ImageHeight=10", "ImagePath must start with ~")]
        [InlineData("ImagePath=~/a.png&ImageHeight=10", "ImageWidth is required")]
        [InlineData("ImageWidth=10&ImageHeight=10&DefaultImage=~/a{0}.png&DefaultImageNumericRange=1", "DefaultImageNumericRange must be in the format #-#, example: 1-9")]
        [InlineData("ImageWidth=10&ImageHeight=10", "ImagePath or DefaultImage must be filled")]
        public void ImageTumbnailAnswers400ToBadQueries(string query, string reason)
        {
            // Each bad query must get 400 with the exact reason phrase: a path without ~, a
            // missing width, a range that is not #-#, and neither a path nor a default image.
            Part020Site.Reply reply = Part020Site.Get("ImageTumbnail.axd?" + query);
            Assert.Equal(400, reply.Status);
            Assert.Equal(reason, reply.Reason);
        }

        [Fact]
        public void CacheSessionCleanerListsAndClearsCacheSessionAndApplication()
        {
            // The cookie container keeps one session for every request of this test.
            CookieContainer cookies = new CookieContainer();
            // Requesting site.css first puts a CSSCompressed_ entry in the cache for the listing
            // to show.
            Part020Site.Get("site.css");
            Part020Site.Reply page = Part020Site.Get("Default.aspx", cookies, "Accept-Encoding: gzip");
            Assert.Equal("gzip", page.Encoding);
            // With a new cookie container this is the session's first page.
            Assert.Contains("Your pages: 1.", page.Text);
            string listed = Part020Site.Get("CacheSessionCleaner.axd", cookies).Text;
            Assert.Contains("<li>FirstVisit of type System.String</li>", listed);
            Assert.Contains("<li>Pages of type System.Int32</li>", listed);
            Assert.Contains("<li>CSSCompressed_", listed);
            Part020Site.Get("CacheSessionCleaner.axd?Clear=true", cookies);
            string cleared = Part020Site.Get("CacheSessionCleaner.axd", cookies).Text;
            Assert.Contains("Cache vars: 0", cleared);
            Assert.Contains("Session vars: 0", cleared);
            Assert.Contains("Application vars: 0", cleared);
        }

        [Fact]
        public void CombineScriptsHandlerServesTheNamedScriptsInOne()
        {
            string scripts = ";;System.Web.Extensions, Version=4.0.0.0, Culture=neutral, PublicKeyToken=31bf3856ad364e35:MicrosoftAjaxTimer.js:MicrosoftAjaxWebForms.js";
            string combined = Part020Site.Get("CombineScriptsHandler.axd?_TSM_HiddenField_=tsm&_TSM_CombinedScripts_=" + HttpUtility.UrlEncode(scripts)).Text;
            Assert.Contains("Sys.UI._Timer", combined);
            Assert.Contains("Sys.WebForms.PageRequestManager", combined);
            // The combined script must also append the requested list to the hidden field named by
            // _TSM_HiddenField_.
            Assert.Contains("$get(\"tsm\").value += '" + scripts + "'", combined);
        }

        [Fact]
        public void ErrorsGiveTheFriendlyPageOrAnAjaxErrorDelta()
        {
            Assert.Contains("<title>Contenido no encontrado</title>", Part020Site.Get("Missing.aspx").Text);
            // An Ajax request gets an error delta instead of the friendly page: the message
            // length, error, 500, the message, and a trailing bar.
            Match delta = Regex.Match(Part020Site.Get("Missing.aspx", null, "X-Requested-With: XMLHttpRequest").Text, @"^(\d+)\|error\|500\|(.*)\|$");
            Assert.True(delta.Success);
            // The length at the front must equal the length of the message text captured between
            // the bars.
            Assert.Equal(delta.Groups[2].Length, int.Parse(delta.Groups[1].Value));
        }

        [Fact]
        public void TheErrorPageShowsTheRequestTextItEchoesAsText()
        {
            // The request text must appear HTML-encoded inside quotes, and the raw a<b must appear
            // nowhere in the page.
            string page = Part020Site.Get("Default.aspx?nombre=" + HttpUtility.UrlEncode("a<b")).Text;
            Assert.Contains("(nombre=&quot;a&lt;b&quot;)", page);
            Assert.DoesNotContain("a<b", page);
        }

        [Fact]
        public void BrowserCheckTurnsAwayABrowserWithoutCookiesAndTheRequestIsLogged()
        {
            // A unique value lets the test find this exact request in the log files.
            string probe = Guid.NewGuid().ToString("N");
            Assert.Contains("Revise su navegador", Part020Site.Get("Default.aspx?probe=" + probe, null, "User-Agent: curl/8.0").Text);
            string log = Path.Combine(Part020Site.Folder, "Log");
            // The log may be written after the reply, so the test retries up to 50 times with 100
            // ms between tries.
            for (int i = 0; i < 50 && !Directory.GetFiles(log, "*.txt", SearchOption.AllDirectories).Any(f => File.ReadAllText(f).Contains("probe=" + probe)); i++)
                Thread.Sleep(100);
            Assert.Contains(Directory.GetFiles(log, "*.txt", SearchOption.AllDirectories), f => File.ReadAllText(f).Contains("probe=" + probe));
        }

        [Fact]
        public void PagesForIEGetTheP3PHeader()
        {
            Part020Site.Reply reply = Part020Site.Get("Default.aspx", null, "User-Agent: Mozilla/4.0 (compatible; MSIE 8.0; Windows NT 6.1; Trident/4.0)");
            // An old Internet Explorer User-Agent triggers the header, which must carry this exact
            // policy value.
            Assert.Equal("CP=\"CAO PSA OUR\"", reply.Headers["p3p"]);
        }

        [Fact]
        public void ExcludedURLsGoWithoutTheP3PHeaderAtTheSiteRoot()
        {
            File.WriteAllText(Path.Combine(Part020Site.Folder, "Temp", "excluded.htm"), "<p>excluded</p>");
            // The same old Internet Explorer agent as above, but for an excluded URL, which must
            // come back without the header.
            Part020Site.Reply reply = Part020Site.Get("Temp/excluded.htm", null, "User-Agent: Mozilla/4.0 (compatible; MSIE 8.0; Windows NT 6.1; Trident/4.0)");
            Assert.Equal("<p>excluded</p>", reply.Text);
            Assert.Null(reply.Headers["p3p"]);
        }

        [Fact]
        public void WebResourcesAreMinifiedAndCompressedForEachEncoding()
        {
            // Takes the first WebResource.axd link from the page and turns &amp; back into & so
            // the query string is valid.
            string resource = Regex.Match(Part020Site.Get("Default.aspx").Text, "/(WebResource\\.axd[^\"]*)").Groups[1].Value.Replace("&amp;", "&");
            Part020Site.Reply deflate = Part020Site.Get(resource, null, "Accept-Encoding: deflate");
            Part020Site.Reply gzip = Part020Site.Get(resource, null, "Accept-Encoding: gzip");
            Part020Site.Reply plain = Part020Site.Get(resource);
            // Internet Explorer 6 must get an uncompressed reply even though it offers gzip and
            // deflate.
            Part020Site.Reply ie6 = Part020Site.Get(resource, null, "User-Agent: Mozilla/4.0 (compatible; MSIE 6.0; Windows NT 5.1)", "Accept-Encoding: gzip, deflate");
            Assert.Equal("deflate", deflate.Encoding);
            Assert.Equal("gzip", gzip.Encoding);
            Assert.Null(plain.Encoding);
            Assert.Equal(deflate.Text, gzip.Text);
            // A single match shows the resource is served once, not repeated.
            Assert.Single(Regex.Matches(plain.Text, "function WebFormValidation_Initialize"));
            Assert.Null(ie6.Encoding);
            Assert.Equal(plain.Text, ie6.Text);
            // Text is already decompressed, so the shorter gzip text shows that compressed replies
            // are also minified.
            Assert.True(gzip.Text.Length < plain.Text.Length);
        }

        [Fact]
        public void WebResourcesAreServedUnderAHostNameThatOnlyTheVisitorResolves()
        {
            string resource = Regex.Match(Part020Site.Get("Default.aspx").Text, "/(WebResource\\.axd[^\"]*)").Groups[1].Value.Replace("&amp;", "&");
            Part020Site.Reply reply = Part020Site.Get(resource, null, "Accept-Encoding: gzip", "Host: site.invalid");
            Assert.Equal("gzip", reply.Encoding);
            Assert.Single(Regex.Matches(reply.Text, "function WebFormValidation_Initialize"));
        }
    }
}
