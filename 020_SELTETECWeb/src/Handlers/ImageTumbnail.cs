/*
 * Returns a resized image of a site file named by query parameters, falling back to a default
 * image whose path may carry a random number. Parameters are validated first, with status 400 on
 * any failure. The source file is then resolved, and ModuleHandlerHelper answers 304 using an ETag
 * that includes the requested size. The thumbnail is read from a temp folder, or generated there
 * by ImageHelper, and is named by ETag, path hash and write time so it is reused and replaced when
 * the source changes. Any exception is logged with all query values and becomes status 500.
 */
namespace SELTETEC.Web.Handlers
{
  using System;
  using System.Linq;
  using System.Web;
  using SELTETEC.General;
  using System.IO;
  using System.Drawing;
  using System.Drawing.Imaging;

  public sealed class ImageTumbnail : IHttpHandler
  {
    public bool IsReusable { get { return false; } }

    const int CACHE_IMAGE_SLIDINGEXPIRATION = 90000000;

    /// <summary>
    /// Read from the app setting on each use, defaulting to ~/Temp/ImageTumbnails; it is passed to
    /// MapPath, so it must be an application-relative virtual path.
    /// </summary>
    private static string RelativeTempPath { get { return ReadConfig.GetAppSetting("SELTETEC.Web.RelativeTempPath", "~/Temp/ImageTumbnails"); } }

    public void ProcessRequest(HttpContext pContext)
    {
      const string HTTP_STATUS_MSG_IMAGEPATH = "ImagePath must start with ~";
      const string HTTP_STATUS_MSG_IMAGEWIDTH = "ImageWidth is required";
      const string HTTP_STATUS_MSG_IMAGEHEIGTH = "ImageHeight is required";
      const string HTTP_STATUS_MSG_DEFAULTIMAGE = "DefaultImage must start with ~";
      const string HTTP_STATUS_MSG_DEFAULTIMAGERANGE = "DefaultImageNumericRange must be in the format #-#, example: 1-9";
      const string HTTP_STATUS_MSG_REQUIREDIMAGE = "ImagePath or DefaultImage must be filled";

      try
      {
        // Set before validation so every early return below leaves 400 with its message; it
        // becomes 200 once all parameters pass.
        pContext.Response.StatusCode = 400;

        string vImagePath = pContext.Request.QueryString["ImagePath"];
        // An empty value is allowed here because DefaultImage can stand in; the check that at
        // least one of the two is given comes later.
        if (!string.IsNullOrEmpty(vImagePath) && !vImagePath.StartsWith("~"))
        {
          pContext.Response.StatusDescription = HTTP_STATUS_MSG_IMAGEPATH;
          return;
        }

        // A result of 0 is rejected, so both width and height must be non-zero.
        int vImageWidth = TextHelper.GetInt(pContext.Request.QueryString["ImageWidth"]);
        if (vImageWidth == 0)
        {
          pContext.Response.StatusDescription = HTTP_STATUS_MSG_IMAGEWIDTH;
          return;
        }

        int vImageHeight = TextHelper.GetInt(pContext.Request.QueryString["ImageHeight"]);
        if (vImageHeight == 0)
        {
          pContext.Response.StatusDescription = HTTP_STATUS_MSG_IMAGEHEIGTH;
          return;
        }

        string vDefaultImage = pContext.Request.QueryString["DefaultImage"];
        if (!string.IsNullOrEmpty(vDefaultImage) && !vDefaultImage.StartsWith("~"))
        {
          pContext.Response.StatusDescription = HTTP_STATUS_MSG_DEFAULTIMAGE;
          return;
        }

        string vDefaultImageNR = pContext.Request.QueryString["DefaultImageNumericRange"];
        int vMinimumRandomID = 0, vMaximumRandomID = 0;
        if (!string.IsNullOrEmpty(vDefaultImageNR))
        {
          if (!vDefaultImageNR.Contains("-"))
          {
            pContext.Response.StatusDescription = HTTP_STATUS_MSG_DEFAULTIMAGERANGE;
            return;
          }
          
          // Example: "1-9" splits into "1" and "9", giving bounds 1 and 9; "a-9" fails TryParse
          // and gets the format message; parts after a second dash are ignored.
          if (!int.TryParse(vDefaultImageNR.Split('-')[0], out vMinimumRandomID) || !int.TryParse(vDefaultImageNR.Split('-')[1], out vMaximumRandomID))
          {
            pContext.Response.StatusDescription = HTTP_STATUS_MSG_DEFAULTIMAGERANGE;
            return;
          }
        }

        if (string.IsNullOrEmpty(vImagePath) && string.IsNullOrEmpty(vDefaultImage))
        {
          pContext.Response.StatusDescription = HTTP_STATUS_MSG_REQUIREDIMAGE;
          return;
        }

        pContext.Response.StatusCode = 200;

        string vOriginalImagePath;
        // Only an empty path reaches the else branch, because non-empty paths were already
        // required to start with ~. File.Exists is then false, so the default image is used.
        if (!string.IsNullOrEmpty(vImagePath) && vImagePath.StartsWith("~")) vOriginalImagePath = pContext.Server.MapPath(vImagePath);
        else vOriginalImagePath = vImagePath;
        if (!File.Exists(vOriginalImagePath))
        {
          if (!string.IsNullOrEmpty(vDefaultImage))
          {
            // Any {0} in DefaultImage becomes a random number from the range, inclusive at both
            // ends: with 1-9, Random.Next(1, 10) yields 1 to 9. Without a range both bounds are 0,
            // so {0} becomes 0. A range such as 9-1 makes Next throw, which ends in the 500
            // branch.
            vDefaultImage = string.Format(vDefaultImage, new Random().Next(vMinimumRandomID, vMaximumRandomID + 1));
            vOriginalImagePath = pContext.Server.MapPath(vDefaultImage);
            if (!File.Exists(vOriginalImagePath))
            {
              pContext.Response.StatusCode = 404;
              pContext.Response.StatusDescription = string.Format("The file {0} was not found", Path.GetFileName(vOriginalImagePath));
              return;
            }
          }
          else
          {
            pContext.Response.StatusCode = 404;
            pContext.Response.StatusDescription = string.Format("The file {0} was not found", Path.GetFileName(vOriginalImagePath));
            return;
          }
        }

        // Determinar el ETag y si debe ser actualizado
        ModuleHandlerHelper.AddSELTETECDescriptionHeader(pContext, "ImageTumbnail");
        FileInfo vOriginalImageInfo;
        string vOriginalImageETag;
        // Passing the size, e.g. "120x80", as extra ETag input gives each size of the same file
        // its own ETag, so a client holding the 120x80 copy gets no 304 for 200x150.
        if (ModuleHandlerHelper.GeneratedResponse_SetETagCacheIs304File(pContext, vOriginalImagePath, string.Format("{0}x{1}", vImageWidth, vImageHeight), 60, out vOriginalImageInfo, out vOriginalImageETag))
          return;

        // Generar nombre de archivo temporal
        string vImageDirectory = pContext.Server.MapPath(RelativeTempPath);
        FileHelper.EnsureFolder(vImageDirectory);

        // Layout: temp dir, separator, ETag_MD5-of-source-path_write-time-as-yyyyMMdd-HHmmss,
        // source extension. Because the ETag already varies with size and write time, a new size
        // or an edited source produces a new file rather than reusing an old one.
        string vGeneratedImagePath = string.Format("{0}{1}{2}_{3}_{4}{5}", 
                                                    vImageDirectory, Path.DirectorySeparatorChar,
                                                    vOriginalImageETag, TextHelper.GetMD5Hash(vOriginalImagePath), 
                                                    vOriginalImageInfo.LastWriteTime.ToString("yyyyMMdd-HHmmss"), 
                                                    Path.GetExtension(vOriginalImagePath));
        Image vImage;
        if (File.Exists(vGeneratedImagePath))
        {
          vImage = Image.FromFile(vGeneratedImagePath);
        }
        else
        {
          vImage = ImageHelper.GenerateTumbnail(vOriginalImagePath, vGeneratedImagePath, vImageWidth, vImageHeight);
        }
        // The output is always encoded as JPEG, whatever the source extension.
        vImage.Save(pContext.Response.OutputStream, ImageFormat.Jpeg);
        // Disposing releases the GDI+ image and, when it came from Image.FromFile, the lock it
        // holds on the cached file.
        vImage.Dispose();
      }
      catch (Exception ex)
      {
        // Each query value is attached to the exception's Data under "HTTP-GET, <name>", so the
        // log shows which request failed.
        foreach (string vParameter in pContext.Request.QueryString.AllKeys)
          ex.Data.Add("HTTP-GET, " + vParameter, pContext.Request.QueryString[vParameter]);
        Log.Error(new Exception("The image requested cannot be generated", ex));
        pContext.Response.StatusDescription = "The image requested cannot be generated";
        pContext.Response.StatusCode = 500;
      }
    }
  }
}
