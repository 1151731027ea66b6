/*
 * A page whose code-behind adds nothing to BasePage; its load handler is empty, so the page is
 * just its markup.
 */
using System;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using SelraTra.Common;
using System.Data.SqlClient;
using COSystemLib;


namespace SelraTra.NorsalixCreditPlatform
{
    public partial class Show : BasePage
    {
        protected void Page_Load(object sender, EventArgs e)
        {
        }
    }
}
