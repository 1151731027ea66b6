/*
 * Renders the signed-in member's meeting registrations as HTML table rows for a tab page. On first
 * load, Page_Load fills three hidden selects with lookup lists. It also serializes the member's
 * own record into MJSON for the page script. GetList is read from the markup. It queries
 * registrations by the session member id, takes one 20-row page chosen by the Page query value,
 * and builds each row with status-dependent action links that call _trclass script functions.
 */
using COSystemLib.Base;
using RegisterManagerLib;
using System;
using System.Data;
using System.Text;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using SelraTra.Common;

namespace SelraTra.TabPage
{
    public class NorsalixMyMeetingList : System.Web.UI.UserControl
    {
        protected HtmlSelect MajorHidden;
        protected HtmlSelect EducationHidden;
        protected HtmlSelect JobTitleHidden;
        /// <summary>
        /// JSON of the member's record; on postbacks it stays the empty array "[]" because
        /// Page_Load assigns it only on the first request.
        /// </summary>
        protected string MJSON = "[]";

        protected void Page_Load(object sender, EventArgs e)
        {
            // The session value is converted to a long before it is placed in the member filter
            // below.
            long _webUserID = PublicFuction.CNullToInt64(Session["WebUserID"]);

            if (!Page.IsPostBack)
            {
                new COSystemLib.BindData("10400501", JobTitleHidden, 7, "");
                // The last option produced by the binding is relabelled "其他" (Other); this needs
                // the bind to leave at least one item, since on an empty list Count - 1 is -1 and
                // the indexer throws.
                JobTitleHidden.Items[JobTitleHidden.Items.Count - 1].Text = "其他";

                new COSystemLib.BindData("5", EducationHidden, 7, "6");
                // The last education option is removed outright instead of being relabelled.
                EducationHidden.Items.RemoveAt(EducationHidden.Items.Count - 1);

                new COSystemLib.BindData("10400562", MajorHidden, 7, "");
                MajorHidden.Items[MajorHidden.Items.Count - 1].Text = "其他";
                // The A.ID filter restricts the result to the signed-in member's row.
                DataTable dtPer = new Member().Query(" and A.ID=" + _webUserID);
                MJSON = PublicFunction.Data2Json(dtPer);
            }
        }

        public string GetList
        {
            get
            {
                // RegType matters only for Status 3 rows, where it chooses between a QR-code
                // script link and a print page link.
                int _RegType = Util.RegType;
                string strWhere = " And A.MemberID ='" + System.Web.HttpContext.Current.Session["WEBUserID"].ToString() + "'";
                DataTable _dt = new Meeting_MemberRegister().Query(strWhere);

                int pagesize = 20; //每页显示的数量
                // The page number is zero-based and defaults to 0 when the query value is absent.
                int num = (Request.QueryString["Page"] != null ? COSystemLib.Base.PublicFuction.CNullToInt(Request.QueryString["Page"]) : 0); //页数
                int fromLine = num * pagesize;
                // Rows run from fromLine up to but not including toLine, clamped to the table
                // size: page 2 with 45 rows gives 40 to 45, and a page past the end leaves
                // fromLine at least toLine, so the result is an empty string.
                int toLine = fromLine + pagesize < _dt.Rows.Count ? fromLine + pagesize : _dt.Rows.Count;
                StringBuilder strBld = new StringBuilder();
                for (int i = fromLine; i < toLine; i++)
                {
                    // Each displayed row issues one more query and reads only the first training
                    // class, if any exists.
                    DataTable dtClass = new Meeting_MemberRegister().QueryTrainingClass(" And A.MemberRegisterID=" + _dt.Rows[i]["ID"].ToString());

                    string ID = string.Empty;
                    string Name = string.Empty;
                    if (dtClass.Rows.Count > 0)
                    {
                        ID = dtClass.Rows[0]["TrainingClassType"].ToString();
                        Name = dtClass.Rows[0]["TrainingClassName"].ToString();
                    }
                    // An isOut value of "0" gives every cell a white background; any other value,
                    // including empty, gives grey #e9e9e9.
                    bool isOut = _dt.Rows[i]["isOut"].ToString().Equals("0");
                    strBld.Append("<tr>");
                    strBld.Append("<td class=L " + (isOut ? "style='background-color:white;'" : "style='background-color:#e9e9e9'") + ">" + _dt.Rows[i]["RegisterID"] + "</td>");
                    strBld.Append("<td " + (isOut ? "style='background-color:white;'" : "style='background-color:#e9e9e9'") + "><a href=\"javascript:void(0);\" onclick=\"_trclass.NorsalixEdit_Defult(" + _dt.Rows[i]["ID"].ToString() + ");\">" + System.Web.HttpUtility.HtmlEncode(_dt.Rows[i]["Content"].ToString()) + "</a></td>");
                    strBld.Append("<td class=C " + (isOut ? "style='background-color:white;'" : "style='background-color:#e9e9e9'") + ">" + PublicFuction.CNullToDate(_dt.Rows[i]["RegisterDate"], "yyyy-MM-dd") + "</td>");
                    // The amount due is ShouldBalance minus DiscountBalance; for example, 500 -
                    // 120 shows 380.
                    strBld.Append("<td class=R " + (isOut ? "style='background-color:white;'" : "style='background-color:#e9e9e9'") + ">" + (PublicFuction.CNullToDec(_dt.Rows[i]["ShouldBalance"]) - PublicFuction.CNullToDec(_dt.Rows[i]["DiscountBalance"])) + "</td>");
                    strBld.Append("<td class=R " + (isOut ? "style='background-color:white;'" : "style='background-color:#e9e9e9'") + ">" + _dt.Rows[i]["ActuralBalance"] + "</td>");
                    strBld.Append("<td class=C " + (isOut ? "style='background-color:white;'" : "style='background-color:#e9e9e9'") + ">" + _dt.Rows[i]["StatusName"] + "</td>");
                    strBld.Append("<td class=L " + (isOut ? "style='color:red;background-color:white;'" : "style='color:red;background-color:#e9e9e9'") + ">" + System.Web.HttpUtility.HtmlEncode(_dt.Rows[i]["Remark"].ToString()) + "</td>");
                    // Shows stuNum followed by stuSignNum in parentheses, for example "12(8)".
                    strBld.Append("<td class=C " + (isOut ? "style='background-color:white;'" : "style='background-color:#e9e9e9'") + "><a  href=\"javascript:void(0);\" >" + _dt.Rows[i]["stuNum"] + "(" + PublicFuction.CNullToInt(_dt.Rows[i]["stuSignNum"]) + ")</a></td>");
                    strBld.Append("<td class=C " + (isOut ? "style='background-color:white;'" : "style='background-color:#e9e9e9'") + ">");

                    // The payment download link, prefixed with the web root URL, appears only when
                    // url is non-empty and StatusName is not "报名完成" (registration complete).
                    if (!PublicFuction.CNullToStr(_dt.Rows[i]["url"]).Equals("") && _dt.Rows[i]["StatusName"].ToString()  != "报名完成")
                    {
                        strBld.Append("<a href=\"" + new RegisterManager.Welfare.WelfareManage().GetWebRootUrl() + "/" + PublicFuction.CNullToStr(_dt.Rows[i]["url"]) + "\">下载缴费信息</a><br/>");
                    }
                    // Status 0 or 4 offers edit and delete script calls, each carrying the
                    // registration ID.
                    if (_dt.Rows[i]["Status"].ToString().Equals("0") || _dt.Rows[i]["Status"].ToString().Equals("4"))
                    {
                        strBld.Append("<a href=\"javascript:void(0);_trclass.NorsalixEdit(" + _dt.Rows[i]["ID"] + ");\">修改</a>");
                        strBld.Append("&nbsp;&nbsp;<a href=\"javascript:void(0);_trclass.del(" + _dt.Rows[i]["ID"] + ");\">删除</a>");
                    }
                    // For Status 3 with RegType 1, the label is always the QR-code download text.
                    // In the else branch RegType is never 1, so the label is always "打印" (print).
                    if (_dt.Rows[i]["Status"].ToString() == "3")
                    {
                        if (_RegType == 1)
                        {
                            strBld.Append("<a  href=\"javascript:void(0);\" onclick=\"_trclass.NewList_Defult(" + _dt.Rows[i]["ID"] + ");\">" + (_RegType == 1 || _RegType == 5 ? "下载报到二维码" : "打印") + "</a>");
                        }
                        else
                        {
                            strBld.Append("<a href=\"" + Util.PathPrefix + "Meeting/MyRegisterPrint.aspx?ID=" + _dt.Rows[i]["ID"] + "\" target=\"_blank\" ><b class='RegPrint'>" + (_RegType == 1 ? "下载报到二维码" : "打印") + "</b></a>");
                        }
                    }
                    strBld.Append("</td>");
                    strBld.Append("</tr>");
                }

                return strBld.ToString();
            }
        }
    }
}
