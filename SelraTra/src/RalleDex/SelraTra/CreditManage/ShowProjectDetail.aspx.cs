/*
 * Page code-behind with an empty Page_Load that only declares the hotNews control, leaving all
 * rendering to the markup.
 */
using System;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using COSystemLib.Ado;
using COSystemLib.Base;
using COSystemLib;
using RalleDex.Bll;
namespace RalleDex.SelraTra.CreditManage
{
    public partial class ShowProjectDetail : System.Web.UI.Page
    {
        protected RalleDex.control.hotNews hotNews1;

        protected void Page_Load(object sender, EventArgs e)
        {
        }
    }
}
