/*
 * On the first load, counts the current user's active practitioner records of one type into
 * yearCount, and loads the user's practitioner information rows into list. Both values are
 * protected fields that the control's markup can read. The user ID comes straight from
 * Session["WEBUserID"].
 */
using System;
using System.Data;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;
using RegisterManagerLib;

/// <summary>
/// 我从业的相关信息
/// </summary>
namespace RalleDex.SelraTra.UserControl
{
    public partial class PractitionersInfoList : System.Web.UI.UserControl
    {
        protected DataTable list = null;
        /// <summary>
        /// Stays 0 when the query returns null or no rows; otherwise it is the number of rows that
        /// matched the status 1, TypeID 5 filter.
        /// </summary>
        protected int yearCount = 0;
        protected void Page_Load(object sender, EventArgs e)
        {
            if (!IsPostBack)
            {
                // Throws if Session["WEBUserID"] is missing, because ToString is called on the raw
                // session value.
                DataTable dt_2 = new RegisterManager.Activity.WebResourcePractitionersInfo().
                    GetWebResourcePractitionersInfoList(Session["WEBUserID"].ToString(), "AND a.status=1 AND b.TypeID=5 ");

                if (dt_2 != null && dt_2.Rows != null && dt_2.Rows.Count > 0)
                {
                    yearCount = dt_2.Rows.Count;
                }

                //个人从业信息
                list = new Resource().QueryKindResource3("10600117", 99, " ", Session["WEBUserID"].ToString());
            }
        }

    }
}
