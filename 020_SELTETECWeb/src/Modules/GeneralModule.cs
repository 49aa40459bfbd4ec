/*
 * Handles unhandled exceptions, browser requirement checks and optional request logging for an
 * ASP.NET application. On Error, the customErrors mode decides whether the error is cleared and
 * which redirect target is used. TreatException then attaches request and user details to the
 * exception and logs it, skipping HTTP 404. It answers with pipe-delimited text for AJAX requests,
 * a redirect to the default error page, or an inline HTML page. On BeginRequest, .aspx requests
 * from browsers failing a capability check receive an explanatory page and the response ends,
 * while other page requests not listed as excluded may get an extra header. When LogAllRequests is
 * on, BeginRequest starts a log entry in instance fields and EndRequest finishes it with the
 * elapsed time.
 */
using System;
using System.Linq;
using System.Text;
using System.Web;
using System.Configuration;
using System.IO.Compression;
using System.IO;
using System.Web.UI;
using System.Web.Configuration;
using SELTETEC.General;

namespace SELTETEC.Web.Modules
{
    /// <summary>
    ///Modulo que procesa los requests de una aplicación ASP.NET para el procesamiento de excepciones
    /// </summary>
    public sealed class GeneralModule : IHttpModule
    {
        /// <summary>
        /// HTML fragment appended to the beta and outdated-version messages so the user gets
        /// install links for other browsers.
        /// </summary>
        private const string DOWNLOADBROWSERSHTML = @"<br/><br/>De click en uno de los siguientes enlaces para instalar un navegador reciente:<br/><br/><ul><li><a target=""blank"" href=""http://www.microsoft.com/windows/internet-explorer/default.aspx"">Microsoft Internet Explorer</a></li><li><a target=""blank"" href=""http://www.mozilla.com/en-US/firefox/"">Mozilla Firefox</a></li><li><a target=""blank"" href=""http://www.google.com/Chrome"">Google Chrome</a></li></ul>";
        /// <summary>
        /// Per-instance log text and start time; App_BeginRequest creates them and App_EndRequest
        /// reads them, so they only hold a complete entry when LogAllRequests was true at both
        /// events of the same request.
        /// </summary>
        private StringBuilder _LogRequest;
        private DateTime _DateTimeBeginRequest;

        /// <summary>
        /// Read from app settings on every access with a default of false, so App_BeginRequest and
        /// App_EndRequest each evaluate it separately.
        /// </summary>
        public bool LogAllRequests
        {
            get
            {
                return ReadConfig.GetAppSettingBool("SELTETEC.Web.LogAllRequests", false);
            }
        }

        /// <summary>
        /// Dispones este modulo
        /// </summary>
        public void Dispose()
        {
        }

        /// <summary>
        /// Inicializa el modulo suscribiendose a los eventos de inicio y finalización y errores
        /// </summary>
        /// <param name="pApp">Recibe la aplicación asp.net a suscribirse</param>
        public void Init(HttpApplication pApp)
        {
            pApp.Error += new EventHandler(App_Error);
            pApp.BeginRequest += new EventHandler(App_BeginRequest);
            pApp.EndRequest += new EventHandler(App_EndRequest);
        }

        /// <summary>
        /// Evento que controla las excepciones no procesadas en las aplicaciones web de ASP.NET
        /// </summary>
        /// <param name="sender">Recibe el objeto que disparo la exceion, en este caso es implicitamente una aplicación ASP.NET de tipo HttpApplication</param>
        /// <param name="e">Recibe los argumentos del evento</param>
        private void App_Error(object sender, EventArgs e)
        {
            HttpContext lContext = ((HttpApplication)sender).Context;
            CustomErrorsSection lCustomErrors = null;
            // Without a last error there is nothing to report and the response is left untouched.
            Exception lLastException = lContext.Server.GetLastError();

            if (lLastException == null)
                return;

            try
            {
                // Any failure while opening the root configuration leaves lCustomErrors null,
                // which is then handled like mode Off.
                lCustomErrors = (CustomErrorsSection)WebConfigurationManager.OpenWebConfiguration("~").GetSection("system.web/customErrors");
            }
            catch (Exception)
            {
            }

            if (lCustomErrors == null)
            {
                TreatException(ref lContext, lLastException, false, null);
            }
            else
            {
                switch (lCustomErrors.Mode)
                {
                    case CustomErrorsMode.Off:
                        {
                            // Off: the error stays set and no redirect target is passed, so only
                            // inline HTML or AJAX text is written.
                            TreatException(ref lContext, lLastException, false, null);
                            break;
                        }
                    case CustomErrorsMode.On:
                        {
                            // On: the error is cleared and DefaultRedirect is used as the redirect
                            // target.
                            TreatException(ref lContext, lLastException, true, lCustomErrors.DefaultRedirect);
                            break;
                        }
                    case CustomErrorsMode.RemoteOnly:
                        {
                            TreatException(ref lContext, lLastException, (lContext.Request.Url.Host.ToLower() != "localhost" && lContext.Request.Url.Host != "127.0.0.1"), lCustomErrors.DefaultRedirect);
                            break;
                        }
                }
            }
        }

        private void TreatException(ref HttpContext pContext, Exception pEx, bool pClearException, string pDefaultRedirect)
        {
            string lMessage, lTitle;
            // Target of the "go to main page" link in the inline page; falls back to the
            // application path when MainURL is empty.
            string lURLReturn = ReadConfig.MainURL;

            if (string.IsNullOrEmpty(lURLReturn))
                lURLReturn = pContext.Request.ApplicationPath;

            // A page exception arrives wrapped in HttpUnhandledException; unwrapping makes the
            // type checks and messages below apply to the exception the page threw.
            if (pEx is HttpUnhandledException)
                pEx = pEx.InnerException;

            pContext.Trace.Warn("Exception registered in GeneralModule: " + pEx.Message);
            lTitle = "Error de Aplicación";
            string lPlainMessage = "Error de Aplicación: ";

            if (pEx is HttpException)
            {
                HttpException lHttpException = pEx as HttpException;

                lMessage = HttpUtility.HtmlEncode(lHttpException.Message);
                // The plain message is replaced by the exception text, so the "Error de
                // Aplicación: " prefix only survives for non-HTTP exceptions.
                lPlainMessage = lHttpException.Message;

                // HTTP 404 is neither enriched nor logged; every other HTTP code gets request and
                // user details in Data before Log.Error records it.
                if (lHttpException.GetHttpCode() != 404)
                {
                    lHttpException.Data.Add("HTTP-REQUEST", pContext.Request.Url);
                    lHttpException.Data.Add("HTTP-POST", pContext.Request.Form.ToString());
                    lHttpException.Data.Add("HTTP-GET", pContext.Request.Url.Query);
                    lHttpException.Data.Add("HTTP-CODE", lHttpException.GetHttpCode());
                    lHttpException.Data.Add("USER-HOSTADDRESS", pContext.Request.UserHostAddress);
                    if (pContext.User != null)
                    {
                        lHttpException.Data.Add("USER-ATHENTICATED", pContext.User.Identity.IsAuthenticated);
                        lHttpException.Data.Add("USER-NAME", pContext.User.Identity.Name);
                        lHttpException.Data.Add("USER-AUTHTYPE", pContext.User.Identity.AuthenticationType);
                    }
                    // All request headers are joined with newlines into a single Data entry.
                    lHttpException.Data.Add("Request-Headers", TextHelper.Concatenate(Environment.NewLine, pContext.Request.Headers));
                    Log.Error(lHttpException);

                    // E.g. an HttpException "X" with code 500 gives plain text "X [500]" and HTML
                    // "X [500]" followed by the notice to the user.
                    lPlainMessage = lPlainMessage + " [" + lHttpException.GetHttpCode().ToString() + "]";
                    lMessage = lMessage + " [" + lHttpException.GetHttpCode().ToString() + "]";
                    lMessage = lMessage + @"<br/><br/>El administrador ha sido notificado para atender y resolver la causa.<br /><br />Por favor disculpe las molestias.";
                }
                else
                {
                    lTitle = "Contenido no encontrado";
                    // For a 404 the plain text becomes e.g. "X, Contenido no encontrado" and the
                    // title is switched to not found.
                    lPlainMessage = lPlainMessage + ", Contenido no encontrado";
                    lMessage = lMessage + "<br/><br/>Verifique el enlace desde el cual ingreso pues no corresponde a un contenido de este sitio";
                }
            }
            else
            {
                pEx.Data.Add("HTTP-REQUEST", pContext.Request.Url);
                pEx.Data.Add("HTTP-POST", pContext.Request.Form.ToString());
                pEx.Data.Add("HTTP-GET", pContext.Request.Url.Query);
                pEx.Data.Add("USER-HOSTADDRESS", pContext.Request.UserHostAddress);
                if (pContext.User != null)
                {
                    pEx.Data.Add("USER-ATHENTICATED", pContext.User.Identity.IsAuthenticated);
                    pEx.Data.Add("USER-NAME", pContext.User.Identity.Name);
                    pEx.Data.Add("USER-AUTHTYPE", pContext.User.Identity.AuthenticationType);
                }
                Log.Error(pEx);
                // The user-facing text comes from GenericException.GetClientMessage; the plain
                // form keeps the prefix, e.g. "Error de Aplicación: Y", and the HTML form is
                // encoded before the notice is appended.
                lMessage = GenericException.GetClientMessage(pEx);
                lPlainMessage = lPlainMessage + ", " + lMessage;
                lMessage = HttpUtility.HtmlEncode(lMessage) + @"<br/><br/>El administrador ha sido notificado para atender y resolver la causa.<br /><br />Por favor disculpe las molestias.";
            }

            // Clearing the error stops ASP.NET's own error processing after this handler; when not
            // cleared the error stays set.
            if (pClearException)
                pContext.Server.ClearError();

            pContext.Response.ClearContent();
            // Whatever the original error code, the written content is sent with status 200.
            pContext.Response.StatusCode = 200;

            if (ModuleHandlerHelper.IsAJAXRequest(pContext.Request))
            {
                pContext.Response.ContentType = "text/plain";
                pContext.Response.Expires = -1;
                // Pipe-delimited length|type|id|content| layout as parsed by ASP.NET AJAX partial
                // postbacks; e.g. plain text "Error de Aplicación: Y" (22 characters) gives
                // "22|error|500|Error de Aplicación: Y|".
                pContext.Response.Write(string.Format(@"{0}|error|500|{1}|", lPlainMessage.Length, lPlainMessage));
            }
            else
            {
                // If the current URL already contains the redirect target, e.g. the error page
                // itself failed, the inline page is written instead of redirecting again.
                if (!string.IsNullOrEmpty(pDefaultRedirect) && !pContext.Request.Url.ToString().Contains(pDefaultRedirect))
                {
                    if (pDefaultRedirect.StartsWith("http"))
                    {
                        // Targets starting with "http" are used as absolute URLs; the original URL
                        // goes in aspxerrorpath and the HTML message is RSA-encrypted, then
                        // URL-encoded, in msg.
                        pContext.Response.Redirect(string.Format(@"{0}?aspxerrorpath={1}&msg={2}", pDefaultRedirect, pContext.Request.Url.OriginalString, HttpUtility.UrlEncode(TextHelper.EncryptRSA(lMessage))));
                    }
                    else
                    {
                        pContext.Response.Redirect(string.Format(@"{0}://{1}:{2}{3}/{4}?aspxerrorpath={5}&msg={6}", pContext.Request.Url.Scheme, pContext.Request.Url.Host, pContext.Request.Url.Port, pContext.Request.ApplicationPath, pDefaultRedirect, pContext.Request.Url.OriginalString, HttpUtility.UrlEncode(TextHelper.EncryptRSA(lMessage))));
                    }
                }
                else
                {
                    // Inline fallback page; lMessage is inserted as is because it is already
                    // HTML-encoded apart from the markup added above.
                    pContext.Response.Write("<html><head>");
                    pContext.Response.Write("<title>" + lTitle + "</title>");
                    pContext.Response.Write("<style>body { background-color:white; color:Black; font-family: Arial, Helvetica; font-size: 12px; margin: 14px; }</style></head>");
                    pContext.Response.Write(@"<body><center><div style=""display:block; text-align:left; width: 600px; border: solid 1px gray; padding:10px; margin: 0 auto; ""><a style=""font-size:16px;"">" + lTitle + "</a><br/><br/><br/><b>" + lMessage + @"</b><br/><br/><br/>Trabajamos para darle un mejor servicio.<br/><br/><a href=""" + lURLReturn + @""">De click para ir a la Página Principal de este sitio</a></div></center></body></html>");
                }
            }
        }

        private void App_BeginRequest(object sender, EventArgs e)
        {
            HttpApplication lApp = sender as HttpApplication;
            HttpContext lContext = lApp.Context;
            StringBuilder lMessage;
            string lBrowserName;

            // Starts the log entry with the request time, then adds the GET line only when a query
            // exists and the POST line only when form data exists.
            if (LogAllRequests)
            {
                _LogRequest = new StringBuilder();
                _DateTimeBeginRequest = DateTime.Now;
                string lFormValue = lContext.Request.Form.ToString();
                string lQueryValue = lContext.Request.Url.Query;
                _LogRequest.AppendFormat("Request at {0}:", DateTime.Now);
                if (!string.IsNullOrEmpty(lQueryValue))
                {
                    _LogRequest.AppendLine();
                    _LogRequest.AppendFormat("HTTP-GET: {0}{1}", lContext.Request.Url.AbsolutePath, lQueryValue);
                }
                if (!string.IsNullOrEmpty(lFormValue))
                {
                    _LogRequest.AppendLine();
                    _LogRequest.AppendFormat("HTTP-POST: {0}?{1}", lContext.Request.Url.AbsolutePath, lFormValue);
                }
            }
            //Validamos que solo pase peticiones de páginas .aspx y no de archivos de recursos como js, css, imagenes, etc
            if (System.IO.Path.GetExtension(HttpContext.Current.Request.Url.LocalPath) == ".aspx")
            {
                lMessage = new StringBuilder();
                // Version strings are turned into doubles so they can be compared numerically with
                // the thresholds below.
                double lBrowserVersion = lContext.Request.Browser.Version.GetDoubleFromMultiplePoints();
                double lBrowserEcmaScriptVersion = lContext.Request.Browser.EcmaScriptVersion.ToString().GetDoubleFromMultiplePoints();

                lBrowserName = lContext.Request.Browser.Browser.ToUpper();

                // The checks form one else-if chain: beta, cookies disabled, outdated version, no
                // JavaScript, no frames; only the first condition that holds adds a message.
                if (lContext.Request.Browser.Beta)
                {
                    lMessage.AppendFormat("El navegador {0} {1} que esta utilizando corresponde a una version beta, en prueba.<br/>Para visitar este sitio web necesita instalar una versión reciente de su navegador.{2}", lContext.Request.Browser.Browser == "IE" ? "Microsoft Internet Explorer" : lContext.Request.Browser.Browser, lContext.Request.Browser.Version, DOWNLOADBROWSERSHTML);
                }
                else if (!lContext.Request.Browser.Cookies)
                {
                    lMessage.Append("Su navegador no tiene habilitadas las cookies (galletas).<br/>Debe habilitarlas antes de ingresar a este sitio.<br/><br>");

                    // Cookie instructions are chosen by upper-cased browser name; exact names are
                    // compared except for CHROME, which only needs to be contained, and unknown
                    // names get a generic hint.
                    if (lBrowserName == "IE")
                    {
                        lMessage.Append("<ul>En Internet Explorer:<li>Click en el menu Herramientas (Tools), seleccione Opciones de Internet (Internet Options)</li><li>Luego de click en la pestaña de Seguridad (Security) y seleccione la zona de Internet (Internet Zone)</li><li>Luego de click en Nivel Personalizado (Custom Level) y bajo la opcion Galletas (Cookies) y marquelas para habilitarlas</li></ul>");
                    }
                    else if (lBrowserName == "FIREFOX")
                    {
                        lMessage.Append("<ul>En Mozilla Firefox:<li>Click en el menu Herramientas (Tools), seleccione Opciones (Options)</li><li>Click en la pestaña Privacidad (Privacy)</li><li>En la seccion Historial (History) seleccione Personalizada (Custom Settings)</li><li>Marque la opción Aceptar Galletas (Accept cookies)</li></ul>");
                    }
                    else if (lBrowserName == "OPERA")
                    {
                        lMessage.Append("<ul>En Opera:<li>Click en el Menu, luego en Configuration (Settings) y en Preferencias (Preferences)</li><li>Click en la pestaña Avanzada (Advanced)</li><li>Seleccione Galletas (Cookies) y marque Aceptar Galletas (Accept cookies)</li></ul>");
                    }
                    else if (lBrowserName.Contains("CHROME"))
                    {
                        lMessage.Append("<ul>En Google Chrome:<li>Click en el menu Herramientas (Tools, icono de llave), seleccione Opciones (Options)</li><li>Click en la pestaña Privacidad (Under the Hood)</li><li>De click en el botón Opciones de Contenido (Content Settings)</li><li>Marque la opción Galletas (Cookies) y marque la opcion Permitidas (Allow)</li></ul>");
                    }
                    else if (lBrowserName == "SAFARI")
                    {
                        lMessage.Append("<ul>En Safari:<li>Click en el menu Herramientas (Tools, icono de llave), seleccione Opciones (Options)</li><li>Click en la pestaña Privacidad (Under the Hood)</li><li>De click en el botón Opciones de Contenido (Content Settings)</li><li>Marque la opción Galletas (Cookies) y marque la opcion Permitidas (Allow)</li></ul>");
                    }
                    else
                    {
                        lMessage.Append("Para esto en el menu seleccione las opciones y habilite las cookies.");
                    }
                }
                else if (!ReadConfig.GetAppSettingBool("SELTETEC.Web.AllowOldBrowsers", true))
                {
                    // E.g. FIREFOX at 3.5 is below 3.6 and gets the message, while 3.6 passes;
                    // SAFARI and CHROME below match names containing those words.
                    if (lBrowserName == "IE" && lBrowserVersion < 7)
                    {
                        lMessage.AppendFormat("Su navegador Microsoft Internet Explorer {0} tiene limitaciones para presentar los contenidos de este sitio, su versión es muy antigua.<br/>Instale para este al menos la versión 7 o un navegador reciente.{1}", lContext.Request.Browser.Version, DOWNLOADBROWSERSHTML);
                    }
                    else if (lBrowserName == "FIREFOX" && lBrowserVersion < 3.6)
                    {
                        lMessage.AppendFormat("Su navegador Firefox {0} tiene limitaciones para presentar los contenidos de este sitio, su versión es muy antigua.<br/>Instale para este al menos la versión 3.6 o un navegador reciente.{1}", lContext.Request.Browser.Version, DOWNLOADBROWSERSHTML);
                    }
                    else if (lBrowserName == "OPERA" && lBrowserVersion < 8.5)
                    {
                        lMessage.AppendFormat("Su navegador Opera {0} tiene limitaciones para presentar los contenidos de este sitio, su versión es muy antigua.<br/>Instale para este al menos la versión 9 o un navegador reciente.{1}", lContext.Request.Browser.Version, DOWNLOADBROWSERSHTML);
                    }
                    else if (lBrowserName.Contains("SAFARI") && lBrowserVersion < 5)
                    {
                        lMessage.AppendFormat("Su navegador Safari {0} tiene limitaciones para presentar los contenidos de este sitio, su versión es muy antigua.<br/>Instale para este al menos la versión 5 o un navegador reciente.{1}", lContext.Request.Browser.Version, DOWNLOADBROWSERSHTML);
                    }
                    else if (lBrowserName.Contains("CHROME") && lBrowserVersion < 8)
                    {
                        lMessage.AppendFormat("Su navegador Google Chrome {0} tiene limitaciones para presentar los contenidos de este sitio, su versión es muy antigua.<br/>Instale para este al menos la versión 8 o un navegador reciente.{1}", lContext.Request.Browser.Version, DOWNLOADBROWSERSHTML);
                    }
                }
                else if (lBrowserEcmaScriptVersion < 1.2)
                {
                    lMessage.Append("Su navegador no tiene habilitado el soporte para Javascript.<br/>Para habilitarlo dirigase a las opciones del navegador y habilite JavaScript");
                }
                else if (!lContext.Request.Browser.Frames)
                {
                    lMessage.Append("Su navegador no soporta marcos (frames) se requere que los soporte para presentar los contenidos de este sitio");
                }

                // A non-empty message means a check failed: it is wrapped in a full HTML page,
                // headers and content are cleared, and the response is flushed and ended, so
                // VerificarURL and AppendHeaders are not reached for that request.
                if (lMessage.Length > 0)
                {
                    lMessage.Insert(0, @"<!DOCTYPE html><meta http-equiv=""Content-Type"" content=""text/html; charset=utf-8""><html><head><title>Revise los requisitos de su Navegador</title><style>body { font-family: Arial, Helvetica; font-size: 12px; } h1 { font-family: Arial, Helvetica; font-size: 16px; } td { font-family: Arial, Helvetica; font-size: 12px; }</style></head><body><table width=""500"" align=""center""><tr><td><h1>Revise su navegador</h1></td></tr><tr><td>");
                    lMessage.Append("</td></tr></table></body></html>");

                    lContext.Response.ClearHeaders();
                    lContext.Response.ClearContent();
                    lContext.Response.Write(lMessage.ToString());
                    lContext.Response.Flush();
                    lContext.Response.End();
                    return;
                }
            }
            bool lEsExcluida, lEsPaginaWeb;
            // Determines whether the path is listed as excluded and whether it looks like a web
            // page; only non-excluded pages get the extra header.
            VerificarURL(ref lContext, out lEsExcluida, out lEsPaginaWeb);
            if (!lEsExcluida)
            {
                if (lEsPaginaWeb)
                {
                    AppendHeaders(ref lContext);                    
                }
            }
        }

        public void App_EndRequest(object sender, EventArgs e)
        {
            // Completes the entry started in App_BeginRequest; e.g. a start at 10:00:00.000 and an
            // end at 10:00:00.250 logs "** 250ms **".
            if (LogAllRequests)
            {
                _LogRequest.AppendLine();
                _LogRequest.AppendFormat("Processed at {0} with ** {1}ms **", DateTime.Now, DateTime.Now.Subtract(_DateTimeBeginRequest).TotalMilliseconds);
                Log.WriteLineHistory("Request", _LogRequest.ToString());
            }
        }

        private void VerificarURL(ref HttpContext pContext, out bool pEsExcluida, out bool pEsPaginaWeb)
        {
            // Pipe-separated, case-insensitive list of paths relative to the application; an empty
            // setting yields one empty entry, which becomes "/" below.
            string[] lExcludedURLs = ReadConfig.GetAppSetting("GeneralModule.RelativeURLsExcluded", string.Empty).ToLower().Split('|');
            string lCurrentURLPath = pContext.Request.Url.LocalPath.ToLower();

            for (int i = 0; i < lExcludedURLs.Length; i++)
            {
                // Entries are normalised to start with "/" so they can be appended to the
                // application path.
                if (!lExcludedURLs[i].StartsWith("/"))
                {
                    lExcludedURLs[i] = "/" + lExcludedURLs[i];
                }
            }
            // Set before the exclusion loop, so the page flag is valid even when the method
            // returns early.
            pEsPaginaWeb = (lCurrentURLPath.EndsWith(".aspx") || lCurrentURLPath.EndsWith(".html") || lCurrentURLPath.EndsWith(".htm"));
            foreach (string xURLLocalPath in lExcludedURLs)
            {
                // E.g. application path "/App" and entry "/login.aspx" match the local path
                // "/app/login.aspx"; for a root application "/" is trimmed to an empty prefix.
                if (lCurrentURLPath == pContext.Request.ApplicationPath.ToLower().TrimEnd('/') + xURLLocalPath)
                {
                    pEsExcluida = true;
                    return;
                }
            }
            pEsExcluida = false;
        }

        private void AppendHeaders(ref HttpContext pContext)
        {
            // Adds the p3p header only when the browser capabilities identify the client as "IE".
            if (pContext.Request.Browser.IsBrowser("IE"))
            {
                pContext.Response.AppendHeader("p3p", "CP=\"CAO PSA OUR\"");
            }
        }
    }
}
