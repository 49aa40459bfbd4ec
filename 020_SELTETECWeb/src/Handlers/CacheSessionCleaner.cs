/*
 * Reports, as an HTML fragment, the name and value type of every entry in Cache, Session and
 * Application for the current application. With query value Clear=true it also empties all three.
 * Implementing IRequiresSessionState gives the handler access to Session. Clearing Application
 * also drops the minified CSS and JS text that CSSCompression and JSCompression keep there, so
 * they rebuild it on their next request.
 */
namespace SELTETEC.Web.Handlers
{
  using System;
  using System.Collections.Generic;
  using System.Linq;
  using System.Text;
  using System.Web;
  using SELTETEC.General;
  using System.Web.Caching;

  public class CacheSessionCleaner : IHttpHandler, System.Web.SessionState.IRequiresSessionState
  {

    #region IHttpHandler Members

    public bool IsReusable
    {
      get { return true; }
    }

    public void ProcessRequest(HttpContext pContext)
    {
      StringBuilder vResult = new StringBuilder();
      // TextHelper.GetBool is given false as the default, so a missing Clear value only reports.
      bool vCleanWhenDone = TextHelper.GetBool(pContext.Request.QueryString["Clear"], false);


      vResult.Append("Current status:<br/>");

      // PRINTING CACHE
      if (pContext.Cache != null)
      {
        vResult.AppendFormat("<br/><li>Cache vars: {0}</li>", pContext.Cache.Count);
        foreach (System.Collections.DictionaryEntry vVar in pContext.Cache)
        {
          vResult.AppendFormat("<li>{0} of type {1}</li>", vVar.Key, vVar.Value == null ? "NULL" : vVar.Value.GetType().ToString());
          // Cache entries are removed one at a time while they are listed, because
          // System.Web.Caching.Cache offers no clear-all call.
          if (vCleanWhenDone) pContext.Cache.Remove(vVar.Key as string);
        }
      }

      // PRINTING SESSION
      if (pContext.Session != null)
      {
        vResult.AppendFormat("<br/><li>Session vars: {0}</li>", pContext.Session.Count);
        foreach (string vVarKey in pContext.Session.Keys)
          vResult.AppendFormat("<li>{0} of type {1}</li>", vVarKey, pContext.Session[vVarKey] == null ? "NULL" : pContext.Session[vVarKey].GetType().ToString());
        // Session and Application are cleared only after their listing loops, so the report still
        // shows what was there before clearing.
        if (vCleanWhenDone) pContext.Session.Clear();
      }

      // PRINTING APPLICATION
      if (pContext.Application != null)
      {
        vResult.AppendFormat("<br/><li>Application vars: {0}</li>", pContext.Application.Count);
        foreach (string vVarKey in pContext.Application.Keys)
          vResult.AppendFormat("<li>{0} of type {1}</li>", vVarKey, pContext.Application[vVarKey] == null ? "NULL" : pContext.Application[vVarKey].GetType().ToString());
        if (vCleanWhenDone) pContext.Application.Clear();
      }

      if (vCleanWhenDone)
        vResult.Append("<br/><br/>All where clear only for this Application in its Application Pool.");
      pContext.Response.Write(vResult.ToString());
    }

    #endregion
  }
}
