// Stand-in for the ErrorLogger SOAP service (namespace http://seltetec.net/, operation LogError) to which
// 002's Log reports critical errors when SELTETEC.ErrorLogger.WSURL is set. The real service cannot be had.
// This one listens on a 127.0.0.1 prefix, accepts LogError calls, records the fields of each ErrorReport
// and answers with an empty LogErrorResponse; any other request gets a SOAP fault.
using System;
using System.Collections.Generic;
using System.Net;
using System.Text;
using System.Threading;
using System.Xml;

namespace Stubs
{
    public sealed class ErrorLoggerService : IDisposable
    {
        private const string NS = "http://seltetec.net/";
        private readonly HttpListener _Listener = new HttpListener();
        private readonly List<Dictionary<string, string>> _Reports = new List<Dictionary<string, string>>();

        /// <param name="pPrefix">For example http://127.0.0.1:18731/ErrorLogger/</param>
        public ErrorLoggerService(string pPrefix)
        {
            _Listener.Prefixes.Add(pPrefix);
            _Listener.Start();
            _Listener.BeginGetContext(OnRequest, null);
        }

        /// <summary>Waits until a recorded report matches, or returns null after the timeout.</summary>
        public Dictionary<string, string> WaitForReport(Func<Dictionary<string, string>, bool> pMatch, TimeSpan pTimeout)
        {
            DateTime end = DateTime.UtcNow + pTimeout;
            lock (_Reports)
            {
                while (true)
                {
                    Dictionary<string, string> found = _Reports.Find(r => pMatch(r));
                    TimeSpan left = end - DateTime.UtcNow;
                    if (found != null || left <= TimeSpan.Zero)
                        return found;
                    Monitor.Wait(_Reports, left);
                }
            }
        }

        private void OnRequest(IAsyncResult pResult)
        {
            HttpListenerContext context;
            try
            {
                context = _Listener.EndGetContext(pResult);
                _Listener.BeginGetContext(OnRequest, null);
            }
            catch (Exception)
            {
                return; // stopped
            }

            string answer;
            try
            {
                XmlDocument request = new XmlDocument();
                request.Load(context.Request.InputStream);
                XmlNode report = request.GetElementsByTagName("pErrorReport", NS)[0];
                if (report == null)
                    throw new InvalidOperationException("LogError with pErrorReport expected");

                Dictionary<string, string> fields = new Dictionary<string, string>();
                foreach (XmlNode field in report.ChildNodes)
                    fields[field.LocalName] = field.InnerText;
                lock (_Reports)
                {
                    _Reports.Add(fields);
                    Monitor.PulseAll(_Reports);
                }
                answer = "<LogErrorResponse xmlns=\"" + NS + "\" />";
            }
            catch (Exception ex)
            {
                context.Response.StatusCode = 500;
                answer = "<soap:Fault><faultcode>soap:Client</faultcode><faultstring>" + System.Security.SecurityElement.Escape(ex.Message) + "</faultstring></soap:Fault>";
            }

            byte[] body = Encoding.UTF8.GetBytes("<?xml version=\"1.0\" encoding=\"utf-8\"?><soap:Envelope xmlns:soap=\"http://schemas.xmlsoap.org/soap/envelope/\"><soap:Body>" + answer + "</soap:Body></soap:Envelope>");
            context.Response.ContentType = "text/xml; charset=utf-8";
            context.Response.ContentLength64 = body.Length;
            context.Response.OutputStream.Write(body, 0, body.Length);
            context.Response.Close();
        }

        public void Dispose()
        {
            _Listener.Close();
        }
    }
}
