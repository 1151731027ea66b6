/*
 * On load, the page only passes the base page's MemberServices to the LeftMenu1 control, so the
 * menu can reflect the member's services.
 */
using System;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;

namespace RalleDex.SelraTra.Welfare
{
    public partial class MyWelfare : global::SelraTra.Common.BasePage
    {

        protected void Page_Load(object sender, EventArgs e)
        {
            LeftMenu1.MemberServices = MemberServices;

        }
    }
}
