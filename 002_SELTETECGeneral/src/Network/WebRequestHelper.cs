/*
 * Builds HTTP requests with form-urlencoded parameters and runs them to a string result. A caller
 * first gets a request from CreateRequest, whose overloads fill in GET, no parameters and
 * DEFAULT_TIMEOUT in turn, then passes it to GetResponse. For POST the same parameter collection
 * must be passed again to GetResponse, since only GET puts the parameters in the URL. GetResponse
 * writes the POST body, reads the reply whether it succeeds or fails with an HTTP status, and
 * reports status and elapsed time through out parameters. GetWebProxy separately reports which
 * proxy, if any, a request would go through.
 */
using System;
using System.Text;
using System.Net;
using System.Collections.Specialized;
using System.IO;
using System.Diagnostics;
using System.Web;

namespace SELTETEC.General.Network
{
    public static class WebRequestHelper
    {
        /// <summary>
        /// The value is in milliseconds, so five minutes; it becomes the request Timeout when a
        /// caller gives none.
        /// </summary>
        public const int DEFAULT_TIMEOUT = 300000;
        public enum RequestMethod { GET, POST }

        /// <summary>
        /// IWebProxy.GetProxy returns the destination itself when no proxy applies, so that case is
        /// mapped to null; isByPassed comes straight from IsBypassed for the request URI.
        /// </summary>
        public static Uri GetWebProxy(WebRequest pRequest, out bool isByPassed)
        {
            if (pRequest.Proxy == null)
            {
                isByPassed = false;
                return null;
            }
            else
            {
                isByPassed = pRequest.Proxy.IsBypassed(pRequest.RequestUri);
                Uri proxyUri = pRequest.Proxy.GetProxy(pRequest.RequestUri);
                return proxyUri == pRequest.RequestUri ? null : proxyUri;
            }
        }

        public static WebRequest CreateRequest(string pURL)
        {
            return CreateRequest(pURL, RequestMethod.GET);
        }

        public static WebRequest CreateRequest(string pURL, RequestMethod pMethod)
        {
            return CreateRequest(pURL, pMethod, null);
        }

        public static WebRequest CreateRequest(string pURL, RequestMethod pMethod, NameValueCollection pParameters)
        {
            return CreateRequest(pURL, pMethod, pParameters, DEFAULT_TIMEOUT);
        }

        public static WebRequest CreateRequest(string pURL, RequestMethod pMethod, NameValueCollection pParameters, Int32 pTimeoutMs)
        {
            // Parameters go into the query string only for GET; for POST they must be passed to
            // GetResponse. Keys and values are URL-encoded.
            if (pParameters != null && pParameters.Count > 0 && pMethod == RequestMethod.GET)
            {
                // For {a: "1 2", b: "x"} this builds "a=1+2&b=x&"; removing the last character
                // drops the trailing ampersand, which is always present because Count is above
                // zero.
                StringBuilder sb = new StringBuilder();
                foreach (string key in pParameters.AllKeys)
                    sb.AppendFormat("{0}={1}&", HttpUtility.UrlEncode(key), HttpUtility.UrlEncode(pParameters[key]));
                sb.Length -= 1;

                pURL = pURL + "?" + sb.ToString();
            }

            WebRequest httpRequest = WebRequest.Create(pURL);
            // Credentials are set on the object returned by WebRequest.DefaultWebProxy, which the
            // whole process shares, so other requests using that proxy get them too.
            httpRequest.Proxy = WebRequest.DefaultWebProxy;
            httpRequest.Proxy.Credentials = CredentialCache.DefaultCredentials;
            // The enum name gives exactly "GET" or "POST", which GetResponse compares against to
            // decide whether to write a body.
            httpRequest.Method = pMethod.ToString();
            httpRequest.Timeout = pTimeoutMs;
            httpRequest.ContentType = "application/x-www-form-urlencoded";

            return httpRequest;
        }

        public static string GetResponse(WebRequest pRequest, NameValueCollection pParameters, out long timeEllapsedMs, out HttpStatusCode pStatusCode, out string pStatusDescription)
        {
            // Timing starts before the body is written, so timeEllapsedMs covers upload, wait and
            // read; the finally block assigns it on every path, including when an exception
            // escapes.
            Stopwatch sw = new Stopwatch();
            StringBuilder sb = new StringBuilder();

            sw.Start();
            if (pRequest.Method == "POST")
            {
                if (pParameters != null && pParameters.Count > 0)
                {
                    foreach (string key in pParameters.AllKeys)
                        sb.AppendFormat("{0}={1}&", HttpUtility.UrlEncode(key), HttpUtility.UrlEncode(pParameters[key]));
                    sb.Length -= 1;
                }
                // ContentLength counts the UTF-8 bytes that the StreamWriter writes.
                pRequest.ContentLength = Encoding.UTF8.GetByteCount(sb.ToString());
                {
                    // Closing the writer closes the request stream and completes the body, which
                    // must happen before GetResponse sends the request; a POST with no parameters
                    // still sends an empty body with ContentLength 0.
                    StreamWriter myWriter = new StreamWriter(pRequest.GetRequestStream());
                    myWriter.Write(sb.ToString());
                    myWriter.Close();
                }
            }

            try
            {
                using (HttpWebResponse myHttpWebResponse = (HttpWebResponse)pRequest.GetResponse())
                {
                    pStatusCode = myHttpWebResponse.StatusCode;
                    pStatusDescription = myHttpWebResponse.StatusDescription;
                    StreamReader sr = new StreamReader(myHttpWebResponse.GetResponseStream());
                    return sr.ReadToEnd();
                }
            }
            catch (WebException e)
            {
                // An HTTP error status such as 404 or 500 arrives as a WebException carrying the
                // response, so its status and body are returned like a success; callers must check
                // pStatusCode rather than rely on an exception.
                if (e.Response != null)
                {
                    using (HttpWebResponse myHttpWebResponse = (HttpWebResponse)e.Response)
                    {
                        pStatusDescription = myHttpWebResponse.StatusDescription;
                        pStatusCode = myHttpWebResponse.StatusCode;
                        StreamReader sr = new StreamReader(myHttpWebResponse.GetResponseStream());
                        return sr.ReadToEnd();
                    }
                }
                else
                {
                    // With no response at all, for example on a timeout or an unreachable host,
                    // NoContent marks the case and the exception message is returned as the text.
                    pStatusDescription = "No available";
                    pStatusCode = HttpStatusCode.NoContent;
                    return e.Message;
                }
            }
            finally
            {
                sw.Stop();
                timeEllapsedMs = sw.ElapsedMilliseconds;
            }
        }
    }
}
