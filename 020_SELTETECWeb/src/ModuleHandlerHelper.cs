/*
 * Shared helpers for the handlers: file checks with ETag and cache headers, choosing and attaching
 * deflate or gzip compression, and adding response headers. Handlers call
 * GeneratedResponse_SetETagCacheIs304File first and stop when it returns true. They then call
 * AddZipFilter before writing, so the compression stream wraps the body. AddZipFilter decides
 * through ShouldCompressPage and IsEncodingAccepted, and records its choice in the Vary,
 * Content-encoding and description headers.
 */
namespace SELTETEC.Web
{
  using System;
  using System.Security.Cryptography;
  using System.IO.Compression;
  using SELTETEC.General;
  using System.Web;
  using System.IO;

  public static class ModuleHandlerHelper
  {
    public const string GZIP = "gzip";
    public const string DEFLATE = "deflate";

    public static Boolean IsAJAXRequest(HttpRequest pRequest)
    {
      // The HttpRequest indexer searches the query string, form, cookies and server variables, so
      // the first two tests accept the markers from any of those; the later tests read the headers
      // directly.
      return (((pRequest["X-Requested-With"] == "XMLHttpRequest")
                     || ((pRequest["HTTP_X_MICROSOFTAJAX"] != null)
                         || ((pRequest.Headers != null) && ((pRequest.Headers["X-Requested-With"] == "XMLHttpRequest")
                                                            || (pRequest.Headers["X-MicrosoftAjax"] != null))))));
    }

    /// <summary>
    /// Returns true when the response is already settled and the caller must write nothing more:
    /// 404 for a missing file (both out values null) or 304 for a matching ETag. False means the
    /// headers are set and the body should follow.
    /// </summary>
    public static Boolean GeneratedResponse_SetETagCacheIs304File(HttpContext pContext, string pFilename, string pExtraETagParams, int pMaxAgeDays /* 0: no cache, 1 or more: cache for days*/, out FileInfo pFileInfo, out string pETag)
    {
      #region Verificar Archivo
      // si el archivo no existe desplegar error 404
      if (!File.Exists(pFilename))
      {
        pFileInfo = null;
        pETag = null;
        pContext.Response.StatusCode = 404;
        pContext.Response.StatusDescription = string.Format("The file {0} was not found", Path.GetFileName(pFilename));
        return true;
      }
      pFileInfo = new FileInfo(pFilename);
      #endregion
      #region Verificar ETag
      // The ETag is the MD5 of the full path, the last write time to the second as yyyyMMddHHmmss,
      // and any extra text. Touching the file, using another path or asking for another thumbnail
      // size therefore changes it.
      pETag = TextHelper.GetMD5Hash(pFilename + pFileInfo.LastWriteTime.ToString("yyyyMMddHHmmss") + (string.IsNullOrEmpty(pExtraETagParams) ? string.Empty : pExtraETagParams));

      // si aun no hay que actualizar la cache local
      if (pContext.Request.Headers["If-None-Match"] == pETag)
      {
        pContext.Response.StatusCode = 304;
        pContext.Response.StatusDescription = "Not Modified";
        return true;
      }
      #endregion
      #region Establecer ETag y Cache
      // Extensions are compared uppercased, so ".css" and ".CSS" both give text/css; any extension
      // not listed here gets application/octet-stream.
      switch (pFileInfo.Extension.ToUpper())
      {
        case ".APPLICATION": pContext.Response.ContentType = "application/x-ms-application"; break;
        case ".JS": pContext.Response.ContentType = "application/x-javascript"; break;
        case ".CSS": pContext.Response.ContentType = "text/css"; break;
        default: pContext.Response.ContentType = "application/octet-stream"; break;
      }

      // Zero or a negative value disables caching, with Expires set to now. Otherwise, e.g. 60,
      // the content is public and expires 60 days after the request.
      if (pMaxAgeDays <= 0)
      {
        // NO HAY MAXAGE - ENTONCES NO HAY CACHE
        pContext.Response.Cache.SetExpires(DateTime.Now);
        pContext.Response.Cache.SetCacheability(System.Web.HttpCacheability.NoCache);
      }
      else
      {
        // HAY MAXAGE
        pContext.Response.Cache.SetExpires(DateTime.Now.AddDays(pMaxAgeDays));
        pContext.Response.Cache.SetCacheability(System.Web.HttpCacheability.Public);
      }
      pContext.Response.Cache.SetLastModified(pFileInfo.LastWriteTime);
      pContext.Response.Cache.SetETag(pETag);
      #endregion

      return false;
    }

    /// <summary>
    /// Returns false for the listed image extensions, for user agents containing "MSIE 6" and for
    /// requests carrying either _TSM_ query key; everything else is compressed.
    /// </summary>
    public static bool ShouldCompressPage(HttpContext pContext)
    {
      // NO COMPRIMIR IMAGENES
      if (TextHelper.IsIn(Path.GetExtension(pContext.Request.PhysicalPath), ".GIF", ".JPEG", ".JPG", ".BMP", ".TIFF"))
        return false;

      // NO COMPRIMIR PARA VERSIONES VIEJAS DE IE
      if (pContext.Request.UserAgent != null && pContext.Request.UserAgent.Contains("MSIE 6"))
        return false;

      // SI ES UN ARCHIVO DEL AJAX TOOLKIT, NO COMPRIMIR CON ESTE MODULO
      if (pContext.Request.QueryString["_TSM_CombinedScripts_"] != null) return false;
      if (pContext.Request.QueryString["_TSM_HiddenField_"] != null) return false;

      // por defecto, comprimir
      return true;
    }

    public static void AddZipFilter(HttpContext pContext)
    {
      if (!ShouldCompressPage(pContext)) return;
      // Deflate is tried before gzip, so a client accepting both gets deflate.
      if (IsEncodingAccepted(pContext, DEFLATE))
      {
        // The new stream wraps the current filter, so the output is compressed and then passed to
        // whatever filter was already in place.
        pContext.Response.Filter = new DeflateStream(pContext.Response.Filter, CompressionMode.Compress);
        AddSELTETECDescriptionHeader(pContext, "Compressed");
        AddHeaderVaryByEncoding(pContext);
        AddHeaderEncoding(pContext, ModuleHandlerHelper.DEFLATE);
      }
      else if (IsEncodingAccepted(pContext, GZIP))
      {
        pContext.Response.Filter = new GZipStream(pContext.Response.Filter, CompressionMode.Compress);
        AddSELTETECDescriptionHeader(pContext, "Compressed");
        AddHeaderVaryByEncoding(pContext);
        AddHeaderEncoding(pContext, ModuleHandlerHelper.GZIP);
      }
    }

    public static void AddHeaderVaryByEncoding(HttpContext pContext)
    {
      AddHeaderVary(pContext, "Accept-Encoding");
    }

    public static void AddHeaderVary(HttpContext pContext, string pVaryValue)
    {
      pContext.Response.AppendHeader("Vary", pVaryValue);
    }

    public static void AddHeaderEncoding(HttpContext pContext, string pEncoding)
    {
      pContext.Response.AppendHeader("Content-encoding", pEncoding);
    }

    public static bool IsEncodingAccepted(HttpContext pContext, string encoding)
    {
      // Both tests are case-sensitive substring matches: "gzip, deflate" accepts either encoding,
      // while "GZIP" would not match "gzip".
      bool vInRequestHeaders = pContext.Request.Headers["Accept-encoding"] != null && pContext.Request.Headers["Accept-encoding"].Contains(encoding);
      bool vInServerVars = pContext.Request.ServerVariables["HTTP_ACCEPT_ENCODING"] != null && pContext.Request.ServerVariables["HTTP_ACCEPT_ENCODING"].Contains(encoding);
      return vInRequestHeaders || vInServerVars;
    }

    public static void AddSELTETECDescriptionHeader(HttpContext pContext, string pDescription)
    {
      // AppendHeader adds one more value on each call, so a response can carry several, such as
      // "CSSCompressed" followed by "Compressed".
      pContext.Response.AppendHeader("SELTETECWebXDes", pDescription);
    }
  }
}
