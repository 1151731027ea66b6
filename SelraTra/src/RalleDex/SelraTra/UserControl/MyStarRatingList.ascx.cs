/*
 * Loads the current web user's star-rating records into a DataTable on the first request, using
 * fixed kind and count arguments and an empty filter.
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
/// 我的评星列表
/// </summary>

namespace RalleDex.SelraTra.UserControl
{
    /// <summary>
    /// 我的评星列表
    /// </summary>
    public partial class MyStarRatingList : global::SelraTra.UserControl.UserControlBase
    {
        /// <summary>
        /// Filled only on the first load, so it stays null on postbacks.
        /// </summary>
        protected DataTable list = null;

        protected void Page_Load(object sender, EventArgs e)
        {
            if (!IsPostBack)
            {
                string strWhere = "";
                Resource res = new Resource();
                list = res.QueryKindResourceHzSRLRecord("9907", 99, strWhere, WEBUserID.ToString());
            }
        }
    }
}
