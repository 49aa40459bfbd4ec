/*
 * Streams a file whose full path arrives RSA-encrypted in the pFileName query value. After
 * decrypting, it checks that the file exists. ModuleHandlerHelper then answers 304, or sets the
 * ETag, 60-day caching and the content type. Finally the bytes are sent inline under the file's
 * own name, compressed when the client allows it.
 */
namespace SELTETEC.Web.Handlers
{
  using System;
  using System.Web;
  using System.IO;
  using SELTETEC.General;

  public class GetFile : IHttpHandler
  {
    public bool IsReusable { get { return false; } }


    public void ProcessRequest(HttpContext pContext)
    {
      string vFilename = pContext.Request.QueryString["pFileName"];
      if (TextHelper.IsEmpty(vFilename))
      {
        pContext.Response.StatusDescription = "pFileName not provided";
        return;
      }
      
      try
      {
        // Any failure during decryption, of whatever exception type, ends with the invalid-name
        // message.
        vFilename = TextHelper.DecryptRSA(vFilename);
      }
      catch (Exception)
      {
        pContext.Response.StatusDescription = "pFileName is invalid";
        return;
      }

      if (!File.Exists(vFilename))
      {
        pContext.Response.StatusCode = 404;
        // Only the file name, not the decrypted full path, goes into the status text.
        pContext.Response.StatusDescription = string.Format("The file {0} was not found", Path.GetFileName(vFilename));
        return;
      }

      // Determinar el ETag y si debe ser actualizado
      ModuleHandlerHelper.AddSELTETECDescriptionHeader(pContext, "GetFile");
      FileInfo vOriginalFileInfo;
      string vOriginalFileETag;
      if (ModuleHandlerHelper.GeneratedResponse_SetETagCacheIs304File(pContext, vFilename, null, 60, out vOriginalFileInfo, out vOriginalFileETag))
        return;

      ModuleHandlerHelper.AddZipFilter(pContext);
      // "inline" asks the browser to show the file rather than download it; the filename is used
      // if it does save it.
      pContext.Response.AddHeader("Content-Disposition", string.Format("inline;filename={0}", Path.GetFileName(vFilename)));
      pContext.Response.BinaryWrite(File.ReadAllBytes(vFilename));
    }
  }
}
