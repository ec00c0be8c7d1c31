// Stands in for SharePoint, the host program that loads the field type: only the members that
// src/ calls, worked out from those callers.
using System.Web.UI;

namespace Microsoft.SharePoint.WebControls
{
    /// <summary>
    /// Script includes from the host's layouts folder, served at /_layouts/.
    /// </summary>
    public static class ScriptLink
    {
        // The page writes them in the order they are registered, each once; every script here has
        // one copy for all languages, so localizable changes nothing.
        public static void Register(Page page, string name, bool localizable)
        {
            page.ClientScript.RegisterClientScriptInclude(typeof(ScriptLink), name, "/_layouts/" + name);
        }
    }
}
