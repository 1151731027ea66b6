/*
 * Page code-behind that does no server work: Page_Load is empty and only the hotNews control is
 * declared, so all of the content comes from the page markup.
 */
using System;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;
using COSystemLib.Ado;
using COSystemLib.Base;
using COSystemLib;
using RalleDex.Bll;
namespace RalleDex.SelraTra.CreditManage
{
    public partial class ShowDevelopInfo : System.Web.UI.Page
    {
        protected RalleDex.control.hotNews hotNews1;

        protected void Page_Load(object sender, EventArgs e)
        {
        }
    }
}
