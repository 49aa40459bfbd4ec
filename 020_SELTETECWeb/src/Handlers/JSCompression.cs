/*
 * Serves a script file in minified form, following the same flow as CSSCompression.
 * ModuleHandlerHelper answers 404 or 304 first. Otherwise the text comes from Application state
 * keyed by the file's ETag, or is read, minified and stored there. Files whose name starts with
 * jquery, in any case, are stored and sent unminified but still go through the cache and
 * compression.
 */
namespace SELTETEC.Web.Handlers
{
  using System;
  using System.Web;
  using System.IO;
  using System.Web.Caching;
  using Microsoft.Ajax.Utilities;

  public class JSCompression : IHttpHandler
  {
    public bool IsReusable
    {
      get { return false; }
    }

    public void ProcessRequest(HttpContext pContext)
    {
      string vFilename = pContext.Request.PhysicalPath;
      ModuleHandlerHelper.AddSELTETECDescriptionHeader(pContext, "JSCompressed");
      FileInfo vOriginalFileInfo;
      string vFilenameETag;
      if (ModuleHandlerHelper.GeneratedResponse_SetETagCacheIs304File(pContext, vFilename, null, 60, out vOriginalFileInfo, out vFilenameETag))
        return;

      string vFileData;
      if (HttpContext.Current.Application[string.Format("JSCompressed_{0}", vFilenameETag)] == null)
      {
        HttpContext.Current.Trace.Write(string.Format("Nuevo: JSCompressed_{0}", vFilenameETag));
        vFileData = File.ReadAllText(vFilename);
        // Uppercasing first makes the test case-insensitive: "jquery-ui.min.js" matches, so its
        // text is kept exactly as read.
        if (!Path.GetFileNameWithoutExtension(vFilename).ToUpper().StartsWith("JQUERY"))
        {
          Minifier vMinifier = new Minifier();
          vFileData = vMinifier.MinifyJavaScript(vFileData);
        }

        // The ETag includes the last write time, so an edited script gets a new key; the previous
        // text stays until Application is cleared.
        HttpContext.Current.Application.Add(string.Format("JSCompressed_{0}", vFilenameETag), vFileData);
        HttpContext.Current.Trace.Write(string.Format("Guardado: JSCompressed_{0}", vFilenameETag));
      }
      else
      {
        HttpContext.Current.Trace.Write(string.Format("Leido: JSCompressed_{0}", vFilenameETag));
        vFileData = HttpContext.Current.Application[string.Format("JSCompressed_{0}", vFilenameETag)] as string;
      }

      // Set before writing so the compression filter wraps the whole output.
      ModuleHandlerHelper.AddZipFilter(pContext);
      pContext.Response.Write(vFileData);
    }
  }
}
