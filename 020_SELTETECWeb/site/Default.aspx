<%@ Page Language="C#" %>
<%@ Import Namespace="ZallaLin.General.Util.Web" %>
<script runat="server">
  // 027's CacheManager keeps the time of the site's first visit; the session counts this visitor's pages.
  protected void Page_Load(object sender, EventArgs e)
  {
    object lFirstVisit;
    if (!CacheManager.Get("FirstVisit", out lFirstVisit))
    {
      lFirstVisit = DateTime.Now.ToString("o");
      CacheManager.Add("FirstVisit", lFirstVisit, 1);
    }
    Session["Pages"] = (Session["Pages"] as int? ?? 0) + 1;
    lblVisits.Text = string.Format("First visit: {0}. Your pages: {1}.", lFirstVisit, Session["Pages"]);
  }
</script>
<html><head><title>SELTETEC.Web</title></head>
<body><form runat="server"><asp:Label ID="lblVisits" runat="server" /> <asp:TextBox ID="txtName" runat="server" /><asp:RequiredFieldValidator ControlToValidate="txtName" runat="server" Text="*" /> <asp:Button ID="btnAgain" runat="server" Text="Again" /></form></body></html>
