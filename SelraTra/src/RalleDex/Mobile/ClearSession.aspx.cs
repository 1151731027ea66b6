/*
 * Resets the session's WXID to an empty string, so RegistSingn's empty-WXID check applies again.
 */
using System;
using System.Web;
using System.Web.UI;
using System.Web.UI.HtmlControls;

namespace RalleDex.Mobile
{
    public class ClearSession : Page
    {
        protected void Page_Load(object sender, EventArgs e)
        {
            Session["WXID"] = "";
        }
    }
}
