/*
 * Renders the signed-in member's training registrations for this control's page. On first load,
 * Page_Load turns the member's own record into JSON in MJSON. Each read of GetList queries the
 * member's registrations, takes one page of 20, and runs a further query per row for its training
 * class. Each row becomes an HTML table row whose action links depend on the registration status.
 */
using System;
using System.Data;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;
using System.Text;
using SelraTra.Common;
using COSystemLib.Base;
namespace SelraTra.TabPage
{
    public class MyTrainingList : System.Web.UI.UserControl
    {
        /// <summary>
        /// Holds "[]" until the first load replaces it; postbacks keep "[]".
        /// </summary>
        protected string MJSON = "[]";

        protected void Page_Load(object sender, EventArgs e)
        { //用户ID
            // The session user ID is read on every load but used only on the first.
            long userID = PublicFuction.CNullToInt64(Session["WebUserID"]);
            if (!Page.IsPostBack)
            {
                string condition = " and A.ID=" + userID;
                System.Data.DataTable table = new RegisterManagerLib.Member().Query(condition);
                MJSON = PublicFunction.Data2Json(table);
            }
        }
        /// <summary>
        /// Nothing is cached, so each read runs all the queries again and rebuilds the markup.
        /// </summary>
        public string GetList
        {
            get {
                string strWhere = " And A.MemberID ='" + HttpContext.Current.Session["WEBUserID"].ToString().Replace("'", "''") + "'";

                RegisterManagerLib.TrainingClass mtc = new RegisterManagerLib.TrainingClass();
                System.Data.DataTable dt1 = mtc.QueryList(strWhere);

                int size = 20;   //每页显示几条记录
                // Page numbers start at 0, and a missing "Page" value means page 0.
                int page = Request.QueryString["Page"] != null ? PublicFuction.CNullToInt(Request.QueryString["Page"]) : 0; //页码
                int start = page * size;
                // Clamps the end to the row count: 45 rows on page 2 gives start 40 and end 45, so
                // rows 40 to 44. A page past the end makes start not less than end, and the result
                // is an empty string.
                int end = start + size < dt1.Rows.Count ? start + size : dt1.Rows.Count;
                System.Text.StringBuilder sb = new StringBuilder();
                for (int i = start; i < end; i++)  //循环获得每页数据
                {
                    string ids = " And A.MemberRegisterID=" + dt1.Rows[i]["ID"].ToString();
                    // One query runs per listed row, and only the first class returned supplies
                    // the name shown in brackets.
                    DataTable dt2 = mtc.QueryTrainingClass(ids);
                    string tcType = string.Empty;
                    string tcName = string.Empty;
                    if (dt2.Rows.Count > 0)
                    {
                        tcType = dt2.Rows[0]["TrainingClassType"].ToString();
                        tcName = dt2.Rows[0]["TrainingClassName"].ToString();
                    }
                    sb.Append("<tr>");
                    sb.Append("<td class=L>" + dt1.Rows[i]["RegisterID"].ToString()+"</td>");
                    sb.Append("<td><a href=\"javascript:void(0);\" onclick=\"edit(" + dt1.Rows[i]["ID"].ToString() + ");\">(" + HttpUtility.HtmlEncode(tcName) + ")" + HttpUtility.HtmlEncode(dt1.Rows[i]["Content"].ToString()) + "</a></td>");
                    sb.Append("<td class=C>" + PublicFuction.CNullToDate(dt1.Rows[i]["RegisterDate"], "yyyy-MM-dd HH:mm:ss") + "</td>");
                    sb.Append("<td class=R>" + dt1.Rows[i]["ShouldBalance"].ToString() + "</td>");
                    sb.Append("<td class=R>" + dt1.Rows[i]["ActuralBalance"].ToString() + "</td>");
                    sb.Append("<td class=C>" + dt1.Rows[i]["StatusName"].ToString() + "</td>");
                    sb.Append("<td class=L>" + HttpUtility.HtmlEncode(dt1.Rows[i]["Remark"].ToString()) + "</td>");
                    // The student count links to TrainNewList with the registration ID.
                    sb.Append("<td class=C><a href=\"javascript:void(0);\" onclick=\"TrainNewList(" + dt1.Rows[i]["ID"].ToString() + ");\">(" + dt1.Rows[i]["stuNum"].ToString() + ")</a></td>");
                    //显示内容
                    sb.Append("<td class=C>");
                    // Status 1 or 4 offers edit and delete, status 3 offers the registration
                    // notice, and any other status leaves the cell empty.
                    if (dt1.Rows[i]["Status"].ToString().Equals("1") || dt1.Rows[i]["Status"].ToString().Equals("4"))
			        {
				        sb.Append("<a href=\"javascript:void(0);edit(" + dt1.Rows[i]["ID"].ToString() + ");\">修改</a>");
                        sb.Append("&nbsp;&nbsp;<a href=\"javascript:void(0);del(" + dt1.Rows[i]["ID"].ToString() + ");\">删除</a>");
			        }
                    else if (dt1.Rows[i]["Status"].ToString().Equals("3")) 
                    {
                        // MyRegisterPrint shows the notice only when the registration ID belongs
                        // to the current user.
                        sb.Append("<a href=\"" + Util.PathPrefix + "Training/MyRegisterPrint.aspx?ID=" + dt1.Rows[i]["ID"].ToString() + "\" target=\"_blank\" ><b style='color:green;'>报到通知书</b></a>");
                    }

                    sb.Append("</td>");
                    sb.Append("</tr>");

                }
                return sb.ToString();
            }
        }

    }
}
