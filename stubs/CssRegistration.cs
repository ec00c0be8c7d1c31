// Stands in for SharePoint, the host program that loads the field type: only the members that
// src/ calls, worked out from those callers.
using System.Web;
using System.Web.UI;
using System.Web.UI.HtmlControls;

namespace Microsoft.SharePoint.WebControls
{
    /// <summary>
    /// Stylesheets for the page being served, linked once each in its head.
    /// </summary>
    public static class CssRegistration
    {
        public static void Register(string url)
        {
            Control head = ((Page)HttpContext.Current.Handler).Header;
            foreach (Control control in head.Controls)
            {
                HtmlLink link = control as HtmlLink;
                if (link != null && link.Href == url) return;
            }
            HtmlLink stylesheet = new HtmlLink();
            stylesheet.Href = url;
            stylesheet.Attributes["rel"] = "stylesheet";
            head.Controls.Add(stylesheet);
        }
    }
}
