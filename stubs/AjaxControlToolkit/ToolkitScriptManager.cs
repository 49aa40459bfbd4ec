// Stand-in for AjaxControlToolkit.ToolkitScriptManager (the toolkit is not served for this build):
// only OutputCombinedScriptFile, which writes in one response the scripts that the request's
// _TSM_CombinedScripts_ names, as ";;Assembly:Resource.js:Resource2.js;;Other Assembly:Resource.js"
// (scripts embedded in those assemblies), then a line adding that list to the page's hidden field
// _TSM_HiddenField_, as the toolkit does, so the page knows which scripts it already has.
namespace AjaxControlToolkit
{
  using System;
  using System.IO;
  using System.Reflection;
  using System.Web;

  public class ToolkitScriptManager
  {
    public static bool OutputCombinedScriptFile(HttpContext context)
    {
      string hiddenField = context.Request.Params["_TSM_HiddenField_"];
      string combinedScripts = context.Request.Params["_TSM_CombinedScripts_"];
      if (string.IsNullOrEmpty(hiddenField) || string.IsNullOrEmpty(combinedScripts))
        return false;

      context.Response.ContentType = "application/x-javascript";
      context.Response.Cache.SetCacheability(HttpCacheability.Public);
      context.Response.Cache.SetExpires(DateTime.Now.AddDays(365));
      foreach (string assemblyScripts in combinedScripts.Split(new[] { ";;" }, StringSplitOptions.RemoveEmptyEntries))
      {
        string[] names = assemblyScripts.Split(':');
        Assembly assembly = Assembly.Load(names[0]);
        for (int i = 1; i < names.Length; i++)
        {
          Stream script = assembly.GetManifestResourceStream(names[i]);
          if (script == null)
            throw new HttpException(404, string.Format("The script {0} is not in {1}", names[i], names[0]));
          using (StreamReader reader = new StreamReader(script))
            context.Response.Write(reader.ReadToEnd());
          context.Response.Write(";\n");
        }
      }
      context.Response.Write(string.Format("(function() {{var fn = function() {{$get(\"{0}\").value += '{1}';Sys.Application.remove_load(fn);}};Sys.Application.add_load(fn);}})();",
                                           HttpUtility.JavaScriptStringEncode(hiddenField), HttpUtility.JavaScriptStringEncode(combinedScripts)));
      return true;
    }
  }
}
