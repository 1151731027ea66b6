/*
 * On the first load, serialises the member's own record into MJSON. GetList renders one page of
 * HTML rows for the member's training registrations, with the same paging arithmetic as the
 * meeting list. Each row carries edit, delete, notice and download links that call the client
 * functions edit, del and TrainNewList or point at Training pages. Each row's first training class
 * name is used as a prefix on the content link.
 */
using System;
using System.Data;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;
using COSystemLib;
using COSystemLib.Base;
using RegisterManagerLib;
using System.Text;

namespace SelraTra.UserControl
{
    public partial class MyTrainingList : UserControlBase
    {
        /// <summary>
        /// Stays "[]" on postbacks, since only the first load assigns it.
        /// </summary>
        protected string MJSON = "[]";
        protected void Page_Load(object sender, EventArgs e)
        {
            if (!this.Page.IsPostBack)
            {
                Member m = new Member();
                DataTable dt = m.Query(" and A.ID=" + WEBUserID.ToString());
                MJSON = COSystemLib.Base.PublicFunction.Data2Json(dt);
            }
        }

        public string GetList
        {
            get
            {
                // Doubling single quotes keeps the session user ID inside the SQL string literal.
                string strWhere = " And A.MemberID ='" + PublicFuction.CNullToStr(System.Web.HttpContext.Current.Session["WEBUserID"]).Replace("'", "''") + "'";
                TrainingClass trainCls = new TrainingClass();
                DataTable dt = trainCls.QueryList(strWhere);
                int pageSize = 20;
                // Zero-based paging: Page=1 with 30 rows renders rows 20 to 29, and an absent Page
                // shows the first 20 rows.
                int pageIndex = Request.QueryString["Page"] != null ? PublicFuction.CNullToInt(Request.QueryString["Page"]) : 0;
                int bIndex = pageIndex * pageSize;
                int gIndex = bIndex + pageSize < dt.Rows.Count ? bIndex + pageSize : dt.Rows.Count;

                StringBuilder sbHTML = new StringBuilder();
                for (int iIndex = bIndex; iIndex < gIndex; iIndex++)
                {
                    // One query per displayed row; only the first class found supplies the name
                    // prefix, and it stays empty when there is none.
                    DataTable dtTrainClass = trainCls.QueryTrainingClass(" And A.MemberRegisterID=" + dt.Rows[iIndex]["ID"].ToString());

                    string strTCT = string.Empty;
                    string strTN = string.Empty;
                    if (dtTrainClass.Rows.Count > 0)
                    {
                        strTCT = dtTrainClass.Rows[0]["TrainingClassType"].ToString();
                        strTN = dtTrainClass.Rows[0]["TrainingClassName"].ToString();
                    }

                    sbHTML.Append("<tr>");
                    sbHTML.Append("<td class=L>" + HttpUtility.HtmlEncode(dt.Rows[iIndex]["RegisterID"].ToString()) + "</td>");

                    // The content link always calls edit with the registration ID, regardless of
                    // RegType.
                    sbHTML.Append("<td><a href=\"javascript:void(0);\" onclick=\"edit(" + dt.Rows[iIndex]["ID"].ToString() + ");\">(" + HttpUtility.HtmlEncode(strTN) + ")" + HttpUtility.HtmlEncode(dt.Rows[iIndex]["Content"].ToString()) + "</a></td>");
                    sbHTML.Append("<td class=C>" + PublicFuction.CNullToDate(dt.Rows[iIndex]["RegisterDate"], "yyyy-MM-dd HH:mm:ss") + "</td>");
                    // Shown as stored, with no discount subtracted, unlike the meeting list.
                    sbHTML.Append("<td class=R>" + HttpUtility.HtmlEncode(dt.Rows[iIndex]["ShouldBalance"].ToString()) + "</td>");
                    sbHTML.Append("<td class=R>" + HttpUtility.HtmlEncode(dt.Rows[iIndex]["ActuralBalance"].ToString()) + "</td>");
                    sbHTML.Append("<td class=C>" + HttpUtility.HtmlEncode(dt.Rows[iIndex]["StatusName"].ToString()) + "</td>");
                    sbHTML.Append("<td class=L>" + HttpUtility.HtmlEncode(dt.Rows[iIndex]["Remark"].ToString()) + "</td>");
                    // The stuNum count in parentheses opens TrainNewList for this registration.
                    sbHTML.Append("<td class=C><a href=\"javascript:void(0);\" onclick=\"TrainNewList(" + dt.Rows[iIndex]["ID"].ToString() + ");\">(" + HttpUtility.HtmlEncode(dt.Rows[iIndex]["stuNum"].ToString()) + ")</a></td>");
                    sbHTML.Append("<td class=C>");
                    // Status 1 or 4 offers edit and delete, and status 3 offers the registration
                    // notice print.
                    if (dt.Rows[iIndex]["Status"].ToString().Equals("1") || dt.Rows[iIndex]["Status"].ToString().Equals("4"))
                    {
                        sbHTML.Append("<a href=\"javascript:void(0);edit(" + dt.Rows[iIndex]["ID"].ToString() + ");\">修改</a>");
                        sbHTML.Append("&nbsp;&nbsp;<a href=\"javascript:void(0);del(" + dt.Rows[iIndex]["ID"].ToString() + ");\">删除</a>");
                    }
                    else if (dt.Rows[iIndex]["Status"].ToString().Equals("3"))
                    {
                        sbHTML.Append("<a href=\"" + Common.Util.PathPrefix + "Training/MyRegisterPrint.aspx?ID=" + dt.Rows[iIndex]["ID"].ToString() + "\" target=\"_blank\" ><b style='color:green;'>报到通知书</b></a>");
                    }
                    // Every registration downloads its Word registration form (typeId 1) and its tax declaration (typeId 2).
                    sbHTML.Append("&nbsp;&nbsp;<a href=\"" + Common.Util.PathPrefix + "Training/download.aspx?method=down&amp;typeId=1&amp;id=" + dt.Rows[iIndex]["ID"].ToString() + "\">报名表</a>");
                    sbHTML.Append("&nbsp;&nbsp;<a href=\"" + Common.Util.PathPrefix + "Training/download.aspx?method=down&amp;typeId=2&amp;id=" + dt.Rows[iIndex]["ID"].ToString() + "\">税款申报单</a>");
                    sbHTML.Append("</td>");
                    sbHTML.Append("</tr>");
                }
                return sbHTML.ToString();
            }
        }
    }
}
