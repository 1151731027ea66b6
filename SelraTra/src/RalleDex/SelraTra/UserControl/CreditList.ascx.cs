/*
 * Fills the protected list field once, on the first load, with TypeID 11 resources for the session
 * user, for the markup to read.
 */
using System;
using System.Data;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using NPOI.Util;
using RegisterManagerLib;
using COSystemLib.Base;

namespace RalleDex.SelraTra.UserControl
{
    public partial class CreditList : System.Web.UI.UserControl
    {
        protected System.Data.DataTable list = null;
        protected void Page_Load(object sender, EventArgs e)
        {
            if (!IsPostBack)
            {
                // Unlike ActivityList, this call passes 999 and true. Session["WEBUserID"] must be
                // set, or ToString throws.
                list = new RegisterManagerLib.Resource().QueryKindResource2("10600115", 999, " and A.TypeID=11 ", Session["WEBUserID"].ToString(),true);
            }
        }
    }
}
