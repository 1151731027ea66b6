// Stand-in for AjaxPro.Utility (Ajax.NET Professional): registers a type's client proxy in a page.
using System;
using System.Web;
using System.Web.UI;

namespace AjaxPro
{
    public static class Utility
    {
        /// <summary>Writes the client proxy of the type into the page now being served.</summary>
        public static void RegisterTypeForAjax(Type type)
        {
            Page page = HttpContext.Current == null ? null : HttpContext.Current.Handler as Page;
            if (page == null)
                throw new InvalidOperationException("RegisterTypeForAjax(Type) needs a page being served; call RegisterTypeForAjax(Type, Page).");
            RegisterTypeForAjax(type, page);
        }

        /// <summary>
        /// Writes into the page a script block with the core runtime (once per page) and the proxy
        /// object of the type, whose functions call its [AjaxMethod] methods on the server.
        /// </summary>
        public static void RegisterTypeForAjax(Type type, Page page)
        {
            if (type == null) throw new ArgumentNullException("type");
            if (page == null) throw new ArgumentNullException("page");
            ClientScriptManager cs = page.ClientScript;
            if (!cs.IsClientScriptBlockRegistered(typeof(Utility), "AjaxPro.core"))
                cs.RegisterClientScriptBlock(typeof(Utility), "AjaxPro.core", ClientScript.Core, true);
            string key = "AjaxPro." + type.AssemblyQualifiedName;
            if (!cs.IsClientScriptBlockRegistered(typeof(Utility), key))
                cs.RegisterClientScriptBlock(typeof(Utility), key, ClientScript.Proxy(type), true);
        }
    }
}
