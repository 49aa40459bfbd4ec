/*
 * Hands the request to AjaxControlToolkit's ToolkitScriptManager to write a combined script file,
 * and throws InvalidOperationException when that call returns false.
 */
namespace SELTETEC.Web.Handlers
{
  using System;
  using System.Web;
  using AjaxControlToolkit;

  public class TSMCombineScriptsHandler : IHttpHandler
  {

    #region IHttpHandler Members

    public void ProcessRequest(HttpContext context)
    {
      if (!ToolkitScriptManager.OutputCombinedScriptFile(context))
        throw new InvalidOperationException("Combined script file output failed unexpectedly.");
    }

    public bool IsReusable
    {
      get { return true; }
    }

    #endregion
  }
}
