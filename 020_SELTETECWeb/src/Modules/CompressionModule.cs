/*
 * Compresses ASP.NET responses with deflate or gzip in two ways. For requests whose handler is a
 * Page, a zip filter from ModuleHandlerHelper is attached before the handler runs. For
 * WebResource.axd requests without a "c" query value, the flow is different. BeginRequest sets
 * long-lived caching headers and completes the request early. EndRequest then serves a body that
 * GetAddCompressedBytesToCache fetches by a loopback HTTP request to the same resource with "&c=1"
 * appended, minifies when it is script or CSS, compresses, and keeps in application state per URL
 * and encoding. The "c" marker lets that loopback request reach the normal handler instead of
 * being intercepted again.
 */
using System;
using System.Linq;
using System.Text;
using System.Web;
using System.Net;
using System.IO.Compression;
using System.IO;
using System.Web.UI;
using System.Web.UI.WebControls;
using SELTETEC.General;
using Microsoft.Ajax.Utilities;

namespace SELTETEC.Web.Modules
{
    /// <summary>
    ///Modulo que procesa los requests de una aplicación ASP.NET para comprimir las respuestas con gzip o deflate
    /// </summary>
    public sealed class CompressionModule : IHttpModule
    {
        /// <summary>
        /// Dispones este modulo
        /// </summary>
        public void Dispose()
        {
        }

        /// <summary>
        /// Inicializa el modulo suscribiendose a los eventos de prevalidación, inicio y finalización
        /// </summary>
        /// <param name="context">Recibe la aplicación asp.net a suscribirse</param>
        public void Init(HttpApplication context)
        {
            // The BeginRequest and EndRequest handlers work as a pair for WebResource.axd:
            // BeginRequest completes the request early, and EndRequest, which still fires after
            // CompleteRequest, writes the body.
            context.PreRequestHandlerExecute += new EventHandler(context_PreRequestHandlerExecute); //Antes de controlar la petición
            context.BeginRequest += new EventHandler(context_BeginRequest); //Antes de la petición
            context.EndRequest += new EventHandler(context_EndRequest); //Al finalizar la petición
        }

        /// <summary>
        /// Evento que agrega el filtro de compresión antes de ejecutar el controlador de la petición
        /// </summary>
        private void context_PreRequestHandlerExecute(object sender, EventArgs e)
        {
            HttpApplication lApp = (HttpApplication)sender;

            // CurrentHandler is already assigned at PreRequestHandlerExecute, so the Page test in
            // ShouldCompressPage can be made here.
            if (ShouldCompressPage(lApp.Context))
            {
                ModuleHandlerHelper.AddZipFilter(lApp.Context);
            }
        }

        private void context_BeginRequest(object sender, EventArgs e)
        {
            HttpApplication lApp = (HttpApplication)sender;

            // Contains is an ordinal, case-sensitive match, so the path must hold
            // "WebResource.axd" with exactly this casing to be intercepted.
            if (lApp.Request.Path.Contains("WebResource.axd"))
            {
                // Runs for every WebResource.axd request, including loopback ones carrying "c";
                // when the client's If-None-Match matches, the response ends here with 304 and
                // nothing below runs.
                SetCachingHeaders(lApp.Context);
                // A missing "c" marks the client's own request; the loopback request built in
                // GetAddCompressedBytesToCache always carries "c=1" and falls through to the
                // normal handler.
                if (lApp.Context.Request.QueryString["c"] == null)
                {
                    if (ModuleHandlerHelper.ShouldCompressPage(lApp.Context) && (ModuleHandlerHelper.IsEncodingAccepted(lApp.Context, "deflate") || ModuleHandlerHelper.IsEncodingAccepted(lApp.Context, "gzip")))
                    {
                        // Skips the resource handler so that context_EndRequest can write the
                        // compressed body; its conditions mirror the ones checked there.
                        lApp.CompleteRequest();
                    }
                }
            }
        }

        private void context_EndRequest(object sender, EventArgs e)
        {
            HttpApplication lApp = (HttpApplication)sender;

            if (!ModuleHandlerHelper.ShouldCompressPage(lApp.Context))
                return;

            if (lApp.Request.Path.Contains("WebResource.axd") && lApp.Context.Request.QueryString["c"] == null
                && (ModuleHandlerHelper.IsEncodingAccepted(lApp.Context, "deflate") || ModuleHandlerHelper.IsEncodingAccepted(lApp.Context, "gzip")))
            {
                string lContentEncoding;
                string lContentType;
                // Returns cached bytes when present, otherwise fetches, minifies, compresses and
                // caches them, handing back the encoding and content type that go with those
                // bytes.
                byte[] lOutBuffer = GetAddCompressedBytesToCache(lApp, out lContentEncoding, out lContentType);
                ModuleHandlerHelper.AddHeaderEncoding(lApp.Context, lContentEncoding);
                lApp.Context.Response.ContentType = lContentType;
                lApp.Context.Response.BinaryWrite(lOutBuffer);                
            }
        }

        private static bool ShouldCompressPage(HttpContext pContext)
        {
            // Both the handler type and the helper's own rules must allow compression before the
            // filter is added.
            return (pContext.CurrentHandler is System.Web.UI.Page) && ModuleHandlerHelper.ShouldCompressPage(pContext);
        }

        private static void SetCachingHeaders(HttpContext pContext)
        {
            // The tag is the quoted hash of the whole query string, so each distinct resource
            // query gets its own tag and the same query yields the same tag within the process.
            string lETag = "\"" + pContext.Request.QueryString.ToString().GetHashCode().ToString() + "\"";
            string lIfNoneMatch = pContext.Request.Headers["If-None-Match"];
            pContext.Response.Cache.VaryByHeaders["Accept-Encoding"] = true;
            pContext.Response.Cache.SetExpires(DateTime.Now.AddDays(30));
            pContext.Response.Cache.SetCacheability(HttpCacheability.Public);
            // Expiry and Last-Modified are both computed from the current time on each request,
            // giving a 30-day window either side.
            pContext.Response.Cache.SetLastModified(DateTime.Now.AddDays(-30));
            pContext.Response.Cache.SetETag(lETag);
            ModuleHandlerHelper.AddSELTETECDescriptionHeader(pContext, "ZWebResource");
            // A null If-None-Match compares unequal to the tag, so only a client echoing the exact
            // quoted value gets the 304 and an ended response.
            if (String.Compare(lIfNoneMatch, lETag) == 0)
            {
                pContext.Response.StatusCode = 304;
                pContext.Response.End();
            }
        }

        private static byte[] GetAddCompressedBytesToCache(HttpApplication app, out string pContentEncoding, out string pContentType)
        {
            byte[] lOutBuffer;
            HttpWebRequest lRequest;
            string lCacheName = app.Context.Request.Url.OriginalString + (ModuleHandlerHelper.IsEncodingAccepted(app.Context, "deflate") ? "_deflate" : "_gzip");

            // Each cache entry has two companion keys holding the encoding and content type stored
            // with the bytes.
            if (app.Application[lCacheName] != null)
            {
                pContentEncoding = app.Application[lCacheName + "_ContentEncoding"] as string;
                pContentType = app.Application[lCacheName + "_ContentType"] as string;
                return (byte[])app.Application[lCacheName];
            }

            // The request goes to the server's local address with the original path and query plus
            // "&c=1"; the Host header set below keeps the client's authority.
            lRequest = (HttpWebRequest)WebRequest.Create(new UriBuilder(app.Context.Request.Url) { Host = app.Context.Request.ServerVariables["LOCAL_ADDR"] }.Uri.AbsoluteUri + "&c=1");
            lRequest.Host = app.Context.Request.Url.Authority;
            lRequest.KeepAlive = false;
            lRequest.Method = "GET";
            lRequest.CookieContainer = new CookieContainer();
            // Only cookies with non-blank values are forwarded, scoped to the loopback host so the
            // container sends them.
            foreach (string xCookie in app.Context.Request.Cookies.AllKeys)
            {
                if (!string.IsNullOrWhiteSpace(app.Context.Request.Cookies[xCookie].Value))
                    lRequest.CookieContainer.Add(new Cookie(xCookie, app.Context.Request.Cookies[xCookie].Value, app.Context.Request.Cookies[xCookie].Path, lRequest.RequestUri.Host));
            }
            using (HttpWebResponse lResponse = lRequest.GetResponse() as HttpWebResponse)
            {
                if (lResponse == null)
                    throw new GenericException(string.Format("The Request {0} has no results", lCacheName));

                pContentEncoding = lResponse.ContentEncoding;
                pContentType = lResponse.ContentType;
                using (System.IO.Stream lStreamIn = lResponse.GetResponseStream())
                {
                    using (MemoryStream lMS = new MemoryStream())
                    {
                        lStreamIn.CopyToStream(lMS);
                        lStreamIn.Dispose();
                        lOutBuffer = lMS.ToArray();
                        lMS.Dispose();

                        // Only these exact content-type strings trigger minification; any other
                        // value, including one with a charset suffix, leaves the bytes unchanged.
                        switch(pContentType)
                        {
                            case "application/x-javascript":
                            case "text/javascript":
                                lOutBuffer = System.Text.Encoding.UTF8.GetBytes(new Minifier().MinifyJavaScript(System.Text.Encoding.UTF8.GetString(lOutBuffer)));
                                break;
                            case "text/css":
                                lOutBuffer = System.Text.Encoding.UTF8.GetBytes(new Minifier().MinifyStyleSheet(System.Text.Encoding.UTF8.GetString(lOutBuffer)));
                                break;
                        }
                        // May replace the encoding read from the loopback response with "deflate"
                        // or "gzip".
                        lOutBuffer = CompressResponse(lOutBuffer, app, ref pContentEncoding);
                        app.Application.Add(lCacheName, lOutBuffer);
                        app.Application.Add(lCacheName + "_ContentEncoding", pContentEncoding);
                        app.Application.Add(lCacheName + "_ContentType", pContentType);
                    }
                }
            }
            return lOutBuffer;
        }

        private static byte[] CompressResponse(byte[] pBuffer, HttpApplication app, ref string pContentEncoding)
        {
            using (MemoryStream lMS = new MemoryStream())
            {
                Stream lStreamOut = null;
                // Checked in the same order as the cache key: deflate first, then gzip.
                if (ModuleHandlerHelper.IsEncodingAccepted(app.Context, "deflate"))
                {
                    lStreamOut = new DeflateStream(lMS, CompressionMode.Compress);
                    pContentEncoding = "deflate";
                }
                else if (ModuleHandlerHelper.IsEncodingAccepted(app.Context, "gzip"))
                {
                    lStreamOut = new GZipStream(lMS, CompressionMode.Compress);
                    pContentEncoding = "gzip";
                }
                if (lStreamOut != null)
                {
                    lStreamOut.Write(pBuffer, 0, pBuffer.Length);
                    // Disposing the compression stream flushes its final block into lMS; ToArray
                    // still works on the MemoryStream after that.
                    lStreamOut.Dispose();
                    return lMS.ToArray();
                }
                else
                {
                    // With neither encoding accepted the bytes are returned untouched and
                    // pContentEncoding keeps its incoming value.
                    return pBuffer;
                }
            }
        }
    }
}
