/*
 * Serves a stylesheet from disk in minified form. ModuleHandlerHelper first answers 404 or 304, so
 * the handler does no work in those cases. The minified text is kept in Application state under a
 * key built from the file's ETag, so later requests reuse it, and an edited file, whose ETag
 * changes, gets a fresh entry. Compression is attached just before the text is written.
 */
namespace SELTETEC.Web.Handlers
{
  using System;
  using System.Web;
  using System.IO;
  using System.Web.Caching;
  using Microsoft.Ajax.Utilities;

  public class CSSCompression : IHttpHandler
  {
    /// <summary>
    /// The handler keeps no per-request fields, so one instance can serve many requests.
    /// </summary>
    public bool IsReusable
    {
      get { return true; }
    }

    public void ProcessRequest(HttpContext pContext)
    {
      string vFilename = pContext.Request.PhysicalPath;
      if (Path.GetFileNameWithoutExtension(vFilename).ToUpper().StartsWith("jquery"))
        return;

      ModuleHandlerHelper.AddSELTETECDescriptionHeader(pContext, "CSSCompressed");
      FileInfo vOriginalFileInfo;
      string vFilenameETag;
      // A true result means the status (404 or 304) is already set and nothing more should be
      // written.
      if (ModuleHandlerHelper.GeneratedResponse_SetETagCacheIs304File(pContext, vFilename, null, 60, out vOriginalFileInfo, out vFilenameETag))
        return;

      string vFileData;
      // The ETag includes the path and last write time, so this key changes when the file is saved
      // again; the older entry stays until Application is cleared.
      if (HttpContext.Current.Application[string.Format("CSSCompressed_{0}", vFilenameETag)] == null)
      {
        HttpContext.Current.Trace.Write(string.Format("Nuevo: CSSCompressed_{0}", vFilenameETag));
        Minifier vMinifier = new Minifier();
        vFileData = vMinifier.MinifyStyleSheet(File.ReadAllText(vFilename));

        HttpContext.Current.Application.Add(string.Format("CSSCompressed_{0}", vFilenameETag), vFileData);
        HttpContext.Current.Trace.Write(string.Format("Guardado: CSSCompressed_{0}", vFilenameETag));
      }
      else
      {
        HttpContext.Current.Trace.Write(string.Format("Leido: CSSCompressed_{0}", vFilenameETag));
        vFileData = HttpContext.Current.Application[string.Format("CSSCompressed_{0}", vFilenameETag)] as string;
      }

      // Must come before the write so the compression filter wraps all the output.
      ModuleHandlerHelper.AddZipFilter(pContext);
      pContext.Response.Write(vFileData);
    }
  }
}
