/*
 * Password-recovery page class whose load handler is empty, so a request runs no custom server
 * code here and renders only what the page itself declares.
 */
using System;
using System.Web;
using System.Web.Caching;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using RalleDex.Bll;
using Microsoft.JScript;
using COSystemLib.Base;
using COSystemLib.Ado;

namespace SelraTra
{
    public partial class RetakePassword_Norsalix : System.Web.UI.Page
    {
        protected void Page_Load(object sender, EventArgs e)
        {

        }
    }
}
