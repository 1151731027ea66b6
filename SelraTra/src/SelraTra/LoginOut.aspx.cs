/*
 * Logs the user out by emptying the session and expiring the WEBUserID cookie, then redirects to
 * the login page chosen by Util.RegType.
 */
using System;
using COSystemLib.Base;
using System.Data.SqlClient;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;
//Aspnet AjaxPro
using AjaxPro;
using COSystemLib;
namespace SelraTra
{
    public class LoginOut : System.Web.UI.Page
    {
        protected System.Web.UI.HtmlControls.HtmlForm form1;

        protected void Page_Load(object sender, EventArgs e)
        {
            // Session data is cleared before any redirect, because Response.Redirect ends the
            // request and later lines would not run.
            Session.Clear();
            // The Response.Cookies indexer adds WEBUserID to the response if absent, and a past
            // expiry makes the browser discard it.
            Response.Cookies["WEBUserID"].Expires = DateTime.Now.AddDays(-1);
            // Each RegType value maps to one page, for example 4 goes to TorvevioLogin.aspx;
            // unlisted values such as 1, 12 or 13 fall through to Login.aspx.
            if (SelraTra.Common.Util.RegType == 3) Response.Redirect("QuaderioLogin.aspx");
            else if (SelraTra.Common.Util.RegType == 4) Response.Redirect("TorvevioLogin.aspx");
            else if (SelraTra.Common.Util.RegType == 2) Response.Redirect("RalvarioLogin.aspx");
            else if (SelraTra.Common.Util.RegType == 5) Response.Redirect("LorririoLogin.aspx");
            else if (SelraTra.Common.Util.RegType == 6) Response.Redirect("FenmerexLogin.aspx");
            else if (SelraTra.Common.Util.RegType == 7) Response.Redirect("BelriraLogin.aspx");
            else if (SelraTra.Common.Util.RegType == 8) Response.Redirect("CreLogin.aspx");
            else if (SelraTra.Common.Util.RegType == 9) Response.Redirect("CdLogin.aspx");
            else if (SelraTra.Common.Util.RegType == 10) Response.Redirect("HfLogin.aspx");
            else if (SelraTra.Common.Util.RegType == 11) Response.Redirect("SolbezoLogin.aspx"); 
            else if (SelraTra.Common.Util.RegType == 14) Response.Redirect("GyLogin.aspx");
            else Response.Redirect("Login.aspx");
        }
    }
}
