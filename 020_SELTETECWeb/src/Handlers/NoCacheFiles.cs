/*
 * Sends a file's bytes while telling clients not to cache it: a max age of 0 makes
 * ModuleHandlerHelper mark the response no-cache. An ETag is still set, so a matching
 * If-None-Match still gets 304.
 */
namespace SELTETEC.Web.Handlers
{
  using System.Web;
  using System.IO;

  public class NoCacheFiles : IHttpHandler
  {
    public bool IsReusable
    {
      get { return false; }
    }
  
    public void ProcessRequest(HttpContext pContext)
    {
      string vFilename = pContext.Request.PhysicalPath;
      FileInfo vOriginalFileInfo;
      string vFilenameETag;

      if (ModuleHandlerHelper.GeneratedResponse_SetETagCacheIs304File(pContext, vFilename, null, 0, out vOriginalFileInfo, out vFilenameETag))
        return;

      // Added only after the 404/304 check, so those short answers carry no description header.
      ModuleHandlerHelper.AddSELTETECDescriptionHeader(pContext, "NoCached");
      ModuleHandlerHelper.AddZipFilter(pContext);
      pContext.Response.BinaryWrite(File.ReadAllBytes(vFilename));
    }
  }
}
