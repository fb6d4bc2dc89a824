// Stand-in for SharePoint's server API: HTML encoding that keeps simple text formatting.
using System.Text.RegularExpressions;
using System.Web;
namespace Microsoft.SharePoint.Utilities
{
    public static class SPHttpUtility
    {
        // encodes all markup, then lets <b>, <i>, <u>, <br> and their closing tags through
        public static string HtmlEncodeAllowSimpleTextFormatting(string text)
        {
            return Regex.Replace(HttpUtility.HtmlEncode(text), "&lt;(/?(?:b|i|u|br))&gt;", "<$1>", RegexOptions.IgnoreCase);
        }
    }
}
