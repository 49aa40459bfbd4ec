// Stand-in for Microsoft.Ajax.Utilities.Minifier of AjaxMin, which NuGet no longer serves: the two
// methods SELTETEC.Web calls, handing on to NUglify (the minifier AjaxMin was carried on as).
namespace Microsoft.Ajax.Utilities
{
  using NUglify;

  public class Minifier
  {
    public string MinifyJavaScript(string source)
    {
      return Result(Uglify.Js(source), source);
    }

    public string MinifyStyleSheet(string source)
    {
      return Result(Uglify.Css(source), source);
    }

    // Like AjaxMin, the source is still served when it cannot be minified.
    private static string Result(UglifyResult result, string source)
    {
      return result.Code ?? source;
    }
  }
}
