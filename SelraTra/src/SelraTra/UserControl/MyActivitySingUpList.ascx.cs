/*
 * Renders one page of the session member's sign-up records of kind 10600130 as HTML table rows
 * through the GetList property. The page number comes from the Page query parameter, with 20 rows
 * per page. Each shown row runs one more query for its first training class. Cell contents, edit
 * handlers and action links vary with the registration type and the row's Status.
 */
using System;
using System.Data;
using System.Linq;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using COSystemLib.Ado;
using RegisterManagerLib;
using COSystemLib.Base;

namespace SelraTra.UserControl
{
    /// <summary>
    /// 报名列表
    /// </summary>
    public partial class MyActivitySingUpList : UserControlBase
    {
        /// <summary>
        /// Starts as the text of an empty JSON array.
        /// </summary>
        protected string MJSON = "[]";

        protected void Page_Load(object sender, EventArgs e)
        {
        }
        /// <summary>
        /// Queries and rebuilds the HTML on every read; Session["WEBUserID"] must be set or
        /// ToString throws.
        /// </summary>
        public string GetList
        {
            get
            {
                int regtype = SelraTra.Common.Util.RegType;
                // Quotes in the member ID are doubled so it stays inside its SQL literal.
                string swhere = " And A.MemberID ='" + System.Web.HttpContext.Current.Session["WEBUserID"].ToString().Replace("'", "''") + "'";
                swhere += " And W.KindId='10600130' ";

                DataTable dt = new Meeting_MemberRegister().QueryActivity(swhere);
                int pageSize = 20;
                int icurpage;
                // Page is zero-based, and a missing parameter means page 0.
                if (Request.QueryString["Page"] != null)
                {
                    icurpage = PublicFuction.CNullToInt(Request.QueryString["Page"]);
                }
                else
                {
                    icurpage = 0;
                }
                //计算每页第一条记录数.
                int iBPage = icurpage * pageSize;
                //计算每页最后一条记录数.
                int iEPage = iBPage + pageSize < dt.Rows.Count ? iBPage + pageSize : dt.Rows.Count;
                System.Text.StringBuilder sbTr = new System.Text.StringBuilder();
                // Example: page 2 with 45 rows gives rows 40 to 44. Page 5 gives a start of 100
                // and an end of 45, so no rows are written.
                for (int i = iBPage; i < iEPage; i++)
                {
                    // Only the first training class row is used. strType is read but not written
                    // to the output.
                    DataTable dt2 =new Meeting_MemberRegister().QueryTrainingClass(" And A.MemberRegisterID=" + dt.Rows[i]["ID"]);
                    string strType = string.Empty;
                    string strName = string.Empty;
                    // With no training class, strName stays empty and the default branch shows
                    // "()".
                    if (dt2.Rows.Count > 0)
                    {
                        strType = dt2.Rows[0]["TrainingClassType"].ToString();
                        strName = dt2.Rows[0]["TrainingClassName"].ToString();
                    }
                    sbTr.Append("<tr>");
                    sbTr.Append("<td class=L>" + dt.Rows[i]["RegisterID"].ToString() + "</td>");
                    // Each registration type calls its own client edit handler. Only the default
                    // branch prefixes the training class name in parentheses.
                    if (SelraTra.Common.Util.RegType == 4)
                    {
                        sbTr.Append("<td><a href=\"javascript:void(0);\" onclick=\"_trclass.ZzsEdit(" + dt.Rows[i]["ID"].ToString() + ");\">" + HttpUtility.HtmlEncode(dt.Rows[i]["Content"].ToString()) + "</a></td>");
                    }
                    else if (SelraTra.Common.Util.RegType == 1)
                    {
                        sbTr.Append("<td><a href=\"javascript:void(0);\" onclick=\"_trclass.NorsalixEdit(" + dt.Rows[i]["ID"].ToString() + ");\">" + HttpUtility.HtmlEncode(dt.Rows[i]["Content"].ToString()) + "</a></td>");
                    }
                    else if (SelraTra.Common.Util.RegType == 5 || SelraTra.Common.Util.RegType == 11)
                    {
                        sbTr.Append("<td><a href=\"javascript:void(0);\" onclick=\"_trclass.GdEdit(" + dt.Rows[i]["ID"].ToString() + ");\">" + HttpUtility.HtmlEncode(dt.Rows[i]["Content"].ToString()) + "</a></td>");
                    }
                    else if (SelraTra.Common.Util.RegType == 6)
                    {
                        sbTr.Append("<td><a href=\"javascript:void(0);\" onclick=\"_trclass.BJEdit(" + dt.Rows[i]["ID"].ToString() + ");\">" + HttpUtility.HtmlEncode(dt.Rows[i]["Content"].ToString()) + "</a></td>");
                    }
                    else if (SelraTra.Common.Util.RegType == 9)
                    {
                        sbTr.Append("<td><a href=\"javascript:void(0);\" onclick=\"_trclass.CdEdit(" + dt.Rows[i]["ID"].ToString() + ");\">" + HttpUtility.HtmlEncode(dt.Rows[i]["Content"].ToString()) + "</a></td>");
                    }
                    else if (SelraTra.Common.Util.RegType == 14)
                    {
                        sbTr.Append("<td><a href=\"javascript:void(0);\" onclick=\"_trclass.GyEdit(" + dt.Rows[i]["ID"].ToString() + ");\">" + HttpUtility.HtmlEncode(dt.Rows[i]["Content"].ToString()) + "</a></td>");
                    }
                    else
                    {
                        sbTr.Append("<td><a href=\"javascript:void(0);\" onclick=\"_trclass.NewEdit(" + dt.Rows[i]["ID"].ToString() + ");\">("+HttpUtility.HtmlEncode(strName)+")" + HttpUtility.HtmlEncode(dt.Rows[i]["Content"].ToString()) + "</a></td>");
                    }
                    sbTr.Append("<td class=C>" + PublicFuction.CNullToDate(dt.Rows[i]["RegisterDate"], "yyyy-MM-dd HH:mm:ss") + "</td>");
                    // Shows the amount due after discount; for example, ShouldBalance 500 and
                    // DiscountBalance 100 give 400.
                    sbTr.Append("<td class=R>" + (PublicFuction.CNullToDec(dt.Rows[i]["ShouldBalance"]) - PublicFuction.CNullToDec(dt.Rows[i]["DiscountBalance"])) + "</td>");
                    sbTr.Append("<td class=R>" + dt.Rows[i]["ActuralBalance"].ToString() + "</td>");
                    sbTr.Append("<td class=C>" + dt.Rows[i]["StatusName"].ToString() + "</td>");
                    sbTr.Append("<td class=L style=\"color:red;\">" + HttpUtility.HtmlEncode(dt.Rows[i]["Remark"].ToString()) + "</td>");
                    // Shows stuNum, followed by stuSignNum in parentheses.
                    sbTr.Append("<td class=C><a  href=\"javascript:void(0);\" >" + dt.Rows[i]["stuNum"].ToString() +"("+PublicFuction.CNullToInt(dt.Rows[i]["stuSignNum"])+ ")</a></td>");
                    sbTr.Append("<td class=C>");
                    // Edit and delete links appear only for Status 1 or 4.
                    if (dt.Rows[i]["Status"].ToString().Equals("1") || dt.Rows[i]["Status"].ToString().Equals("4"))
                    {
                        sbTr.Append("<a href=\"javascript:void(0);NewEdit(" + dt.Rows[i]["ID"].ToString() + ");\">修改</a>");
                        sbTr.Append("&nbsp;&nbsp;<a href=\"javascript:void(0);_trclass.del(" + dt.Rows[i]["ID"].ToString() + ");\">删除</a>");
                    }
                    // The print link shows for Status 3, and also for Status 2 when regtype is 4
                    // or 15. Its label depends on whether regtype is 1.
                    if (dt.Rows[i]["Status"].ToString() == "3" || (dt.Rows[i]["Status"].ToString() == "2" && (regtype == 4 || regtype == 15)))
                    {
                        sbTr.Append("<a href=\"" + SelraTra.Common.Util.PathPrefix + "Activity/MyActivitySingUpPrint.aspx?ID=" + dt.Rows[i]["ID"].ToString() + "\" target=\"_blank\" ><b class='RegPrint'>" + (regtype == 1 ? "下载报到二维码" : "打印") + "</b></a>");
                    }
                    sbTr.Append("</td>");
                    sbTr.Append("</tr>");
                }
                return sbTr.ToString();
            }
        }
    }
}
