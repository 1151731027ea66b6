/*
 * On the first load, fills three hidden selects with job title, education and major options, and
 * serialises the member's own record to JSON in MJSON. GetList builds one page of HTML table rows
 * for the member's meeting registrations. It branches on Common.Util.RegType to pick which
 * client-side _trclass edit function each row calls and which print or QR code link it offers.
 * Each row's first training class supplies a name prefix in the default layout, and text fields
 * are HTML-encoded before output.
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
    public partial class MyMeetingList : UserControlBase
    {
        protected System.Web.UI.HtmlControls.HtmlSelect MajorHidden;
        protected System.Web.UI.HtmlControls.HtmlSelect EducationHidden;
        protected System.Web.UI.HtmlControls.HtmlSelect JobTitleHidden;
        /// <summary>
        /// Stays "[]" on postbacks, since it is only reassigned on the first load.
        /// </summary>
        protected string MJSON = "[]";

        protected void Page_Load(object sender, EventArgs e)
        {
            if (!this.Page.IsPostBack)
            {
                // Each BindData construction is followed by an edit to the last item of the select
                // it was given, so that select must already hold items; with none, index -1
                // throws. Job title and major get their last item relabelled as 其他 ("other"), and
                // education loses its last item.
                BindData jobTitle = new BindData("10400501", this.JobTitleHidden, 7, "");
                this.JobTitleHidden.Items[this.JobTitleHidden.Items.Count - 1].Text = "其他";
                BindData education = new BindData("5", this.EducationHidden, 7, "6");
                this.EducationHidden.Items.RemoveAt(this.EducationHidden.Items.Count - 1);
                BindData major = new BindData("10400562", this.MajorHidden, 7, "");
                this.MajorHidden.Items[this.MajorHidden.Items.Count - 1].Text = "其他";

                Member m = new Member();
                DataTable dt = m.Query(" and A.ID=" + WEBUserID.ToString());
                MJSON = PublicFunction.Data2Json(dt);
            }
        }

        /// <summary>
        /// Each read runs the registration query again, plus one training class query for every row
        /// on the page.
        /// </summary>
        public string GetList
        {
            get
            {
                // i holds RegType for the print-link checks further down; the other branches read
                // Common.Util.RegType directly.
                int i = Common.Util.RegType;
                // Single quotes in the session user ID are doubled so the value stays inside the
                // SQL string literal.
                string strWhere = " And A.MemberID ='" + PublicFuction.CNullToStr(System.Web.HttpContext.Current.Session["WEBUserID"]).Replace("'", "''") + "'";
                Meeting_MemberRegister memReg = new Meeting_MemberRegister();
                DataTable dt = memReg.Query(strWhere);
                int pageSize = 20;
                // Page is zero-based and defaults to 0. For example, Page=2 with 45 rows gives
                // bIndex 40 and gIndex 45, so five rows are rendered. Page=3 gives bIndex 60 and
                // gIndex 45, so nothing is rendered.
                int pageIndex = Request.QueryString["Page"] != null ? PublicFuction.CNullToInt(Request.QueryString["Page"]) : 0;
                int bIndex = pageIndex * pageSize;
                int gIndex = bIndex + pageSize < dt.Rows.Count ? bIndex + pageSize : dt.Rows.Count;

                StringBuilder sbHTML = new StringBuilder();
                for (int iIndex = bIndex; iIndex < gIndex; iIndex++)
                {
                    // Only the first training class returned is used; with none, the name prefix
                    // stays empty.
                    DataTable dtTrainClass = memReg.QueryTrainingClass(" And A.MemberRegisterID=" + dt.Rows[iIndex]["ID"].ToString());

                    string strTCT = string.Empty;
                    string strTN = string.Empty;
                    if (dtTrainClass.Rows.Count > 0)
                    {
                        strTCT = dtTrainClass.Rows[0]["TrainingClassType"].ToString();
                        strTN = dtTrainClass.Rows[0]["TrainingClassName"].ToString();
                    }

                    sbHTML.Append("<tr>");
                    sbHTML.Append("<td class=L>" + HttpUtility.HtmlEncode(dt.Rows[iIndex]["RegisterID"].ToString()) + "</td>");
                    // RegType picks the client edit function bound to the content link: 5 and 11
                    // share GdEdit, and any unlisted type uses NewEdit, which also prefixes the
                    // training class name in parentheses. The action column below has its own
                    // chain, which also maps 3 to WhEdit.
                    if (Common.Util.RegType == 4)
                    {
                        sbHTML.Append("<td><a href=\"javascript:void(0);\" onclick=\"_trclass.ZzsEdit(" + dt.Rows[iIndex]["ID"].ToString() + ");\">" + HttpUtility.HtmlEncode(dt.Rows[iIndex]["Content"].ToString()) + "</a></td>");
                    }
                    else if (Common.Util.RegType == 1)
                    {
                        sbHTML.Append("<td><a href=\"javascript:void(0);\" onclick=\"_trclass.NorsalixEdit(" + dt.Rows[iIndex]["ID"].ToString() + ");\">" + HttpUtility.HtmlEncode(dt.Rows[iIndex]["Content"].ToString()) + "</a></td>");
                    }
                    else if ((Common.Util.RegType == 5 || Common.Util.RegType == 11))
                    {
                        sbHTML.Append("<td><a href=\"javascript:void(0);\" onclick=\"_trclass.GdEdit(" + dt.Rows[iIndex]["ID"].ToString() + ");\">" + HttpUtility.HtmlEncode(dt.Rows[iIndex]["Content"].ToString()) + "</a></td>");
                    }
                    else if (Common.Util.RegType == 6)
                    {
                        sbHTML.Append("<td><a href=\"javascript:void(0);\" onclick=\"_trclass.BJEdit(" + dt.Rows[iIndex]["ID"].ToString() + ");\">" + HttpUtility.HtmlEncode(dt.Rows[iIndex]["Content"].ToString()) + "</a></td>");
                    }
                    else if (Common.Util.RegType == 9)
                    {
                        sbHTML.Append("<td><a href=\"javascript:void(0);\" onclick=\"_trclass.CdEdit(" + dt.Rows[iIndex]["ID"].ToString() + ");\">" + HttpUtility.HtmlEncode(dt.Rows[iIndex]["Content"].ToString()) + "</a></td>");
                    }
                    else if (Common.Util.RegType == 14)
                    {
                        sbHTML.Append("<td><a href=\"javascript:void(0);\" onclick=\"_trclass.GyEdit(" + dt.Rows[iIndex]["ID"].ToString() + ");\">" + HttpUtility.HtmlEncode(dt.Rows[iIndex]["Content"].ToString()) + "</a></td>");
                    }
                    else
                    {
                        sbHTML.Append("<td><a href=\"javascript:void(0);\" onclick=\"_trclass.NewEdit(" + dt.Rows[iIndex]["ID"].ToString() + ");\">(" + HttpUtility.HtmlEncode(strTN) + ")" + HttpUtility.HtmlEncode(dt.Rows[iIndex]["Content"].ToString()) + "</a></td>");
                    }
                    sbHTML.Append("<td class=C>" + PublicFuction.CNullToDate(dt.Rows[iIndex]["RegisterDate"], "yyyy-MM-dd HH:mm:ss") + "</td>");
                    // Amount due is ShouldBalance minus DiscountBalance; for example, 1200 and 200
                    // give 1000.
                    sbHTML.Append("<td class=R>" + (PublicFuction.CNullToDec(dt.Rows[iIndex]["ShouldBalance"]) - PublicFuction.CNullToDec(dt.Rows[iIndex]["DiscountBalance"])) + "</td>");
                    sbHTML.Append("<td class=R>" + HttpUtility.HtmlEncode(dt.Rows[iIndex]["ActuralBalance"].ToString()) + "</td>");
                    sbHTML.Append("<td class=C>" + HttpUtility.HtmlEncode(dt.Rows[iIndex]["StatusName"].ToString()) + "</td>");
                    sbHTML.Append("<td class=L style=\"color:red;\">" + HttpUtility.HtmlEncode(dt.Rows[iIndex]["Remark"].ToString()) + "</td>");
                    // stuNum is followed by stuSignNum in parentheses.
                    sbHTML.Append("<td class=C><a  href=\"javascript:void(0);\" >" + HttpUtility.HtmlEncode(dt.Rows[iIndex]["stuNum"].ToString()) + "(" + PublicFuction.CNullToInt(dt.Rows[iIndex]["stuSignNum"]) + ")</a></td>");
                    sbHTML.Append("<td class=C>");
                    // Rows with status 1 or 4 get edit and delete links; the edit link follows the
                    // RegType mapping above.
                    if (dt.Rows[iIndex]["Status"].ToString().Equals("1") || dt.Rows[iIndex]["Status"].ToString().Equals("4"))
                    {
                        if (Common.Util.RegType == 4)
                            sbHTML.Append("<a href=\"javascript:void(0);_trclass.ZzsEdit(" + dt.Rows[iIndex]["ID"].ToString() + ");\">修改</a>");
                        else if (Common.Util.RegType == 1)
                            sbHTML.Append("<a href=\"javascript:void(0);_trclass.NorsalixEdit(" + dt.Rows[iIndex]["ID"].ToString() + ");\">修改</a>");
                        else if (Common.Util.RegType == 6)
                            sbHTML.Append("<a href=\"javascript:void(0);_trclass.BJEdit(" + dt.Rows[iIndex]["ID"].ToString() + ");\">修改</a>");
                        else if ((Common.Util.RegType == 5 || Common.Util.RegType == 11))
                            sbHTML.Append("<a href=\"javascript:void(0);_trclass.GdEdit(" + dt.Rows[iIndex]["ID"].ToString() + ");\">修改</a>");
                        else if (Common.Util.RegType == 3)
                            sbHTML.Append("<a href=\"javascript:void(0);_trclass.WhEdit(" + dt.Rows[iIndex]["ID"].ToString() + ");\">修改</a>");
                        else if (Common.Util.RegType == 9)
                            sbHTML.Append("<a href=\"javascript:void(0);_trclass.CdEdit(" + dt.Rows[iIndex]["ID"].ToString() + ");\">修改</a>");
                        else if (Common.Util.RegType == 14)
                            sbHTML.Append("<a href=\"javascript:void(0);_trclass.GyEdit(" + dt.Rows[iIndex]["ID"].ToString() + ");\">修改</a>");
                        else
                            sbHTML.Append("<a href=\"javascript:void(0);_trclass.NewEdit(" + dt.Rows[iIndex]["ID"].ToString() + ");\">修改</a>");
                        sbHTML.Append("&nbsp;&nbsp;<a href=\"javascript:void(0);_trclass.del(" + dt.Rows[iIndex]["ID"].ToString() + ");\">删除</a>");
                    }
                    // Status 3 always offers a print link; status 2 offers one only when RegType
                    // is 4.
                    if (dt.Rows[iIndex]["Status"].ToString() == "3" || ((dt.Rows[iIndex]["Status"].ToString() == "2") && (i == 4)))
                    {
                        
                        // These types get a client NewList link: 1, 4 and 14 are labelled as a QR
                        // code download, and 5 as printing the registration notice. Other types
                        // link to MyRegisterPrint in a new window.
                        if ((i == 1 || i == 4 || i == 5 || i == 14))//正高1或者后备医师或者广东4，5
                        {
                            sbHTML.Append("<a  href=\"javascript:void(0);\" onclick=\"_trclass.NewList(" + dt.Rows[iIndex]["ID"].ToString() + ");\">" + ((i == 1 || i == 4 || i == 14) ? "下载报到二维码" : "打印报到通知书") + "</a>");
                        }
                        else
                        {
                            sbHTML.Append("<a href=\"" + Common.Util.PathPrefix + "Meeting/MyRegisterPrint.aspx?ID=" + dt.Rows[iIndex]["ID"].ToString() + "\" target=\"_blank\" ><b class='RegPrint'>"+((i==1)?"下载报到二维码":"打印")+"</b></a>");
                        }
                    }
                    sbHTML.Append("</td>");
                    sbHTML.Append("</tr>");
                }
                return sbHTML.ToString();
            }
        }
    }
}
