/*
 * Lists meetings in the rptMeeting repeater and gives the markup the current user's ID, member
 * type and register type. On the first load, a system parameter decides whether department limits
 * apply. Registration type 5 adds a ViewState condition to the filter.
 */
using System;
using System.Data;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using RegisterManagerLib;
using SelraTra.Common;
using COSystemLib.Ado;
using COSystemLib.Base;

namespace RalleDex.SelraTra.UserControl
{
    public partial class MeetingList : global::SelraTra.UserControl.UserControlBase
    {
        protected System.Web.UI.WebControls.Repeater rptMeeting;
        /// <summary>
        /// Prefers Session["UserID"] and falls back to Session["WEBUserID"], which must then be set
        /// or ToString throws.
        /// </summary>
        public string userId
        {
            get
            {
                return Session["UserID"] == null ? Session["WEBUserID"].ToString() : Session["UserID"].ToString();
            }

        }

        /// <summary>
        /// Each read creates a new Resource and queries again, so repeated use in the markup
        /// repeats the lookup.
        /// </summary>
        public string memberType
        {
            get
            {
                return new Resource().GetUserMemberType(userId);
            }
        }


        /// <summary>
        /// Same per-read query pattern as memberType, keyed by userId.
        /// </summary>
        public string registerType
        {
            get
            {
                return new Resource().GetRegisterType(userId);
            }
        }



        protected void Page_Load(object sender, EventArgs e)
        {

            if (!IsPostBack)
            {
                string strDeptId = COSystemLib.Base.PublicFuction.CNullToStr(Session["WorkDept"]);
                string strWhere = "";
                // Only the value "1" for parameter 10704017 turns on department filtering; the
                // second argument is passed as "1".
                string paramValue = new COSystemLib.Ado.SystemParamValue().getParamValue("10704017", "1");
                if (paramValue == "1")
                {
                    // Example: department 1005 is not below 1002, so it gives "A.DepartmentID <
                    // 1002 or A.DepartmentID='1005'"; department 900 gives only "A.DepartmentID <
                    // 1002".
                    if (!(COSystemLib.Base.PublicFuction.CNullToInt64(strDeptId) < 1002))
                    {
                        // Single quotes are doubled so the department ID stays inside its SQL
                        // string literal.
                        strWhere = " and (A.DepartmentID < 1002 or A.DepartmentID='" + strDeptId.Replace("'", "''") + "' )";
                    }
                    else
                        strWhere = " and A.DepartmentID < 1002 ";

                }
                if (new global::SelraTra.Common.BasePage().RegType == 5)
                {
                    // Added after any department clause. ISNULL counts a missing ViewState as 3,
                    // so rows without a value are kept.
                    strWhere += " and isnull(a.ViewState,3)=3 ";
                }

                DataTable dt = new Resource().QueryMeeting("10600103", 99, strWhere);
                rptMeeting.DataSource = dt;
                rptMeeting.DataBind();
            }
        }
              

    }
}
