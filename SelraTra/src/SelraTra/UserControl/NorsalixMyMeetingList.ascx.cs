/*
 * Produces the current member's meeting registration list as HTML table rows. It is a partial
 * class whose three hidden select fields are declared in the companion designer part. Page_Load
 * does its setup only on the first request: it binds the job, education and major lookup lists
 * into those selects, then serializes the member's record, selected through the inherited
 * WEBUserID, into MJSON. The GetList property, read by the markup, loads every registration of the
 * session member. It slices out one 20-row page from the Page query string and emits one row per
 * registration, with links that call _trclass script functions.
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
using COSystemLib.Base;
using COSystemLib;
using RegisterManagerLib;
using SelraTra.Common;
using RegisterManagerLib;

namespace SelraTra.UserControl
{
    /// <summary>
    /// NorsalixMyMeetingList1 的摘要说明
    /// </summary>
    public partial class NorsalixMyMeetingList : UserControlBase
    {
        /// <summary>
        /// Starts as an empty JSON array, so the script sees "[]" on postbacks, when Page_Load
        /// skips the assignment.
        /// </summary>
        protected string MJSON = "[]";
        protected void Page_Load(object sender, EventArgs e)
        {
            if (!Page.IsPostBack)
            {
                BindData bindData;
                //工作类别

                bindData = new BindData("10400501", JobTitleHidden, 7);
                // Relabels the last bound option as "其他" (Other); the bind must have produced at
                // least one option, because on an empty list Count - 1 is -1 and the indexer
                // throws.
                JobTitleHidden.Items[JobTitleHidden.Items.Count - 1].Text = "其他";

                //初始化学历列表 除研究生及以上

                bindData = new BindData("5", EducationHidden, 7, "6");
                // The final education option is removed rather than renamed.
                EducationHidden.Items.RemoveAt(EducationHidden.Items.Count - 1);

                //初始化专业列表
                bindData = new BindData("10400562", MajorHidden, 7);
                // The major list gets the same "其他" relabelling as the job list.
                MajorHidden.Items[MajorHidden.Items.Count - 1].Text = "其他";

                // WEBUserID comes from UserControlBase and is written into the filter as its
                // string form, which limits the result to the signed-in member.
                System.Data.DataTable memberinfo = new RegisterManagerLib.Member().Query(" and A.ID=" + WEBUserID.ToString());
                MJSON = PublicFunction.Data2Json(memberinfo);
            }
        }
        #region 属性
        /// <summary>
        /// 我的会议列表
        /// </summary>
        public string GetList
        {
            get
            {
                // sortid holds the registration type and only affects rows whose Status is 3.
                int sortid = Common.Util.RegType;
                // The session key must be present, because a missing key returns null and ToString
                // then throws.
                string strWhere = " And A.MemberID ='" + System.Web.HttpContext.Current.Session["WEBUserID"].ToString() + "'";
                DataTable dr = new Meeting_MemberRegister().Query(strWhere);
                Int32 pageSize = 20;//每页显示20条会议
                Int32 Pages = Request.QueryString["Page"] != null ? COSystemLib.Base.PublicFuction.CNullToInt(Request.QueryString["Page"]) : 0;//当前第几页数据默认0

                Int32 sRow = Pages * pageSize;
                // Row window example: page 1 starts at row 20 and ends before row 40, or before
                // Rows.Count if that is smaller, so 33 rows give rows 20 to 32. Any page whose
                // start lies past the end yields no rows and an empty string.
                Int32 eRow = (sRow + pageSize) < dr.Rows.Count ? (sRow + pageSize) : dr.Rows.Count;
                //最后一行
                StringBuilder strHTML = new StringBuilder();
                for (int i = sRow; i < eRow; i++)
                {
                    // Issues one more query per row for the registration's training class and
                    // reads only the first row when any exist.
                    DataTable dt = new Meeting_MemberRegister().QueryTrainingClass(" And A.MemberRegisterID=" + dr.Rows[i]["ID"].ToString());
                    string TrainingClassType = string.Empty, TrainingClass = string.Empty;
                    if (dt.Rows.Count > 0)
                    {
                        TrainingClassType = dt.Rows[0]["TrainingClassType"].ToString();
                        TrainingClass = dt.Rows[0]["TrainingClassName"].ToString();
                    }
                    // A value of "0" means white cells and anything else means grey #e9e9e9; this
                    // choice is repeated in every cell's style.
                    bool out_flag = dr.Rows[i]["isOut"].ToString().Equals("0") ;
                    strHTML.Append("<tr>");
                    strHTML.Append("<td class=L " + (out_flag ? "style='background-color:white;'" : "style='background-color:#e9e9e9'")+">" + dr.Rows[i]["RegisterID"].ToString() + "</td>");
                    // The content text is HTML-encoded, and clicking it calls NorsalixEdit with
                    // the registration ID.
                    strHTML.Append("<td " + (out_flag ? "style='background-color:white;'" : "style='background-color:#e9e9e9'") + "><a href=\"javascript:void(0);\" onclick=\"_trclass.NorsalixEdit(" + dr.Rows[i]["ID"].ToString() + ");\">" + HttpUtility.HtmlEncode(dr.Rows[i]["Content"].ToString()) + "</a></td>");
                    strHTML.Append("<td class=C " + (out_flag ? "style='background-color:white;'" : "style='background-color:#e9e9e9'") + ">" + PublicFuction.CNullToDate(dr.Rows[i]["RegisterDate"], "yyyy-MM-dd") + "</td>");

                    //应收金额
                    strHTML.Append("<td class=R " + (out_flag ? "style='background-color:white;'" : "style='background-color:#e9e9e9'") + ">" + (PublicFuction.CNullToDec(dr.Rows[i]["ShouldBalance"]) - PublicFuction.CNullToDec(dr.Rows[i]["DiscountBalance"])) + "</td>");
                    //实收金额
                    strHTML.Append("<td class=R " + (out_flag ? "style='background-color:white;'" : "style='background-color:#e9e9e9'") + ">" + dr.Rows[i]["ActuralBalance"].ToString() + "</td>");
                    //会议状态
                    strHTML.Append("<td class=C " + (out_flag ? "style='background-color:white;'" : "style='background-color:#e9e9e9'") + ">" + dr.Rows[i]["StatusName"].ToString() + "</td>");
                    //备注
                    strHTML.Append("<td class=L " + (out_flag ? "style='color:red;background-color:white;'" : "style='color:red;background-color:#e9e9e9'") + ">" + HttpUtility.HtmlEncode(dr.Rows[i]["Remark"].ToString()) + "</td>");
                    //状态
                    strHTML.Append("<td class=C " + (out_flag ? "style='background-color:white;'" : "style='background-color:#e9e9e9'") + "><a  href=\"javascript:void(0);\" >" + dr.Rows[i]["stuNum"].ToString() + "(" + COSystemLib.Base.PublicFuction.CNullToInt(dr.Rows[i]["stuSignNum"]) + ")</a></td>");
                    // Opens the action cell. The links appended next may be none, one or several,
                    // and the cell is closed after them.
                    strHTML.Append("<td class=C " + (out_flag ? "style='background-color:white;'" : "style='background-color:#e9e9e9'") + ">");
                    //收费情况
                    //在没有结果且不是“报名完成”的情况下需要显示“下载缴费信息”链接
                    if (!COSystemLib.Base.PublicFuction.CNullToStr(dr.Rows[i]["url"]).Equals("") && dr.Rows[i]["StatusName"].ToString() != "报名完成")
                        strHTML.Append("<a href=\"" + new RegisterManager.Welfare.WelfareManage().GetWebRootUrl() + "/" + PublicFuction.CNullToStr(dr.Rows[i]["url"]) + "\">下载缴费信息</a><br/>");
                    // Status 0 or 4 shows both edit and delete, each passing the registration ID
                    // to the script.
                    if (dr.Rows[i]["Status"].ToString().Equals("0") || dr.Rows[i]["Status"].ToString().Equals("4"))
                    {
                        strHTML.Append("<a href=\"javascript:void(0);_trclass.NorsalixEdit(" + dr.Rows[i]["ID"].ToString() + ");\">修改</a>");
                        strHTML.Append("&nbsp;&nbsp;<a href=\"javascript:void(0);_trclass.del(" + dr.Rows[i]["ID"].ToString() + ");\">删除</a>");
                    }
                    // With sortid 1, the ternary always picks the QR-code download label and calls
                    // NewList. Otherwise MyRegisterPrint.aspx under Util.PathPrefix opens in a new
                    // window, and since sortid cannot be 1 there, the label is always "打印"
                    // (print).
                    if (dr.Rows[i]["Status"].ToString() == "3")
                    {
                        if (sortid == 1)
                        {
                            strHTML.Append("<a  href=\"javascript:void(0);\" onclick=\"_trclass.NewList(" + dr.Rows[i]["ID"].ToString() + ");\">" + (sortid == 1 || sortid == 5 ? "下载报到二维码" : "打印") + "</a>");
                        }
                        else
                        {
                            strHTML.Append("<a href=\"" + SelraTra.Common.Util.PathPrefix + "Meeting/MyRegisterPrint.aspx?ID=" + dr.Rows[i]["ID"].ToString() + "\" target=\"_blank\" ><b class='RegPrint'>" + (sortid == 1 ? "下载报到二维码" : "打印") + "</b></a>");
                        }
                    }
                    strHTML.Append("</td>");
                    strHTML.Append("</tr>");
                }
                // Returns only the concatenated rows; the enclosing table markup is not produced
                // here.
                return strHTML.ToString();
            }
        }
        #endregion
    }
}
