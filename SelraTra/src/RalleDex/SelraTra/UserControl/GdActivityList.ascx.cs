/*
 * Fills the protected list field once, on the first load, with TypeID 1 resources from
 * GdQueryKindResource for the session user.
 */
using System;
using System.Data;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;

namespace RalleDex.SelraTra.UserControl
{
    public partial class GdActivityList : System.Web.UI.UserControl
    {
        protected System.Data.DataTable list = null;
        protected void Page_Load(object sender, EventArgs e)
        {
            if (!IsPostBack)
            {
                // Needs Session["WEBUserID"] to be set; the list stays null on postbacks.
                list = new RegisterManagerLib.Resource().GdQueryKindResource("10600115", 99, " and A.TypeID=1 ",Session["WEBUserID"].ToString());
            }
        }
    }
}
