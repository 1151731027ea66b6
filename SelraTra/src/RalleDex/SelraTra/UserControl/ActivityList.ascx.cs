/*
 * Fills the protected list field on the first load only, so the control's markup can read the
 * resource rows, and picks one of two resource queries by registration type.
 */
using System;
using System.Data;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using COSystemLib.Base;

namespace RalleDex.SelraTra.UserControl
{
    public partial class ActivityList : System.Web.UI.UserControl
    {
        /// <summary>
        /// Stays null on postbacks, because only the first load fills it.
        /// </summary>
        protected System.Data.DataTable list = null;
        protected void Page_Load(object sender, EventArgs e)
        {
            if (!IsPostBack)
            {
                // A new BasePage is created only to read RegType. Type 5 takes GdQueryKindResource
                // with the single TypeID 1 filter; every other type takes QueryKindResource2 with
                // TypeIDs 1, 12 and 13.
                if (new global::SelraTra.Common.BasePage().RegType != 5)
                {
                    // Session["WEBUserID"] must be set, or ToString throws before any query runs.
                    list = new RegisterManagerLib.Resource().QueryKindResource2("10600115", 99, " and A.TypeID in(1,12,13) ", Session["WEBUserID"].ToString(),false);
                }
                else
                {
                    list = new RegisterManagerLib.Resource().GdQueryKindResource("10600115", 99, " and A.TypeID=1 ", Session["WEBUserID"].ToString());
                }
            }
        }
    }
}
