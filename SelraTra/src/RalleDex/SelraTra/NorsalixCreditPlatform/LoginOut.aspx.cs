/*
 * Empties the visitor's session on every load and sends the browser back to the login page.
 */
using System;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using COSystemLib;
using COSystemLib.Base;
using System.Data.SqlClient;
namespace RalleDex.SelraTra.NorsalixCreditPlatform
{
    public partial class LoginOut : System.Web.UI.Page
    {
        protected void Page_Load(object sender, EventArgs e)
        {

            // Clearing comes first because Response.Redirect ends the request, so later lines
            // would not run.
            Session.Clear();
            Response.Redirect("Login.aspx");
        }
    }
}
