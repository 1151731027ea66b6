/*
 * Loads the signed-in web user's practitioner info list into a protected table on the first
 * request only, and offers a static lookup from a byte report status to its label.
 */
using System;
using System.Data;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;

namespace RalleDex.SelraTra.TabPage
{
    public class PractitionersInfoList : System.Web.UI.UserControl
    {
        protected DataTable list = null;
        RegisterManager.Activity.WebResourcePractitionersInfo practitionersInfo = new RegisterManager.Activity.WebResourcePractitionersInfo();
        protected void Page_Load(object sender, EventArgs e)
        {
            if (!IsPostBack)
            {
                // Postbacks leave list null, so rows exist only on the first load; the user id
                // comes from session and the second filter argument is empty.
                list = practitionersInfo.GetWebResourcePractitionersInfoList(Session["WEBUserID"].ToString(), "");
            }
        }
        /// <summary>
        /// 获取状态名字
        /// </summary>
        /// <param name="status"></param>
        /// <returns></returns>
        public static string GetStatusName(byte status)
        {
            // Status 0 and any value above 2 both return the same not-reported label.
            switch (status)
            {
                case 0: return "未上报";
                case 1: return "已上报";
                case 2: return "已驳回";
                default: return "未上报";
            }
        }
    }
}
