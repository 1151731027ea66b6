/*
 * Lists the signed-in web user's review submissions and answers query-string actions on the same
 * URL. On a first load Page_Load fills a resource table. For method=del, upload and hasproject it
 * writes a JSON or plain-text result and ends the response, and del and upload first confirm
 * through OwnsRecord that the id is among the user's own records. GetList renders the user's
 * records as HTML table rows, taking the status text from GetStatusStr and the action links from
 * GetOperate, which both switch on the same status codes.
 */
using System;
using System.Data;
using System.Linq;
using System.Text;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using RegisterManager.Activity;
using COSystemLib.Base;
using RegisterManagerLib;
using System.Collections.Generic;
using SelraTra.Common;

namespace SelraTra.Review
{
    public class Default : SelraTra.Common.BasePage
    {
        /// <summary>
        /// Receives the page's MemberServices on every request.
        /// </summary>
        protected SelraTra.UserControl.LeftMenu LeftMenu1;

        /// <summary>
        /// Filled only on the first, non-postback request, so it stays null on postbacks.
        /// </summary>
        protected DataTable list = null;

        protected void Page_Load(object sender, EventArgs e)
        {
            LeftMenu1.MemberServices = base.MemberServices;
            if (!IsPostBack)
            {
                // The last argument is true unless Util.RegType is 8. Session["WEBUserID"] must be
                // set, since ToString is called on it directly.
                list = new RegisterManagerLib.Resource().QueryKindResource2("10600115", 99, " and A.TypeID=1 ", Session["WEBUserID"].ToString(), Util.RegType != 8);
            }
            // The actions below are chosen by the method value in the query string. A request
            // without one simply renders the page.
            string method = Request.QueryString["method"];
            if (method == "del")
            {
                //删除数据          
                string id = Request.QueryString["id"];
                string typeId = Request.QueryString["typeId"];
                COSystemLib.Base.ReturnCode returnCode = new COSystemLib.Base.ReturnCode();
                // Only typeId "1" leads to a delete. Any other typeId, or an id the user does not
                // own, returns the Code and Summary of a fresh ReturnCode.
                if (OwnsRecord(id))
                switch (typeId)
                {
                    case "1":
                        returnCode = new RegisterManager.Activity.CompanyDeveloperInfo().del(id);
                        break;
                }
                Response.Clear();
                Response.Write(
                    Newtonsoft.Json.JsonConvert.SerializeObject(new
                    {
                        Code = returnCode.Code,
                        Summary = returnCode.Summary
                    })
                );
                // Ends the response so the JSON is the whole reply and no page markup follows.
                Response.End();

            }
            else if (method == "upload")
            {
                //上报数据          
                string id = Request.QueryString["id"];
                string typeId = Request.QueryString["typeId"];
                // Sets the record's status to "2", which GetStatusStr shows as submitted and
                // awaiting review. A record the user does not own gets a fresh ReturnCode and no
                // update.
                COSystemLib.Base.ReturnCode returnCode = OwnsRecord(id) ? new RegisterManager.Activity.WebResourceActivity().UpdateWebResourceActivityStatus("2", id) : new COSystemLib.Base.ReturnCode();
                Response.Clear();
                Response.Write(
                    Newtonsoft.Json.JsonConvert.SerializeObject(new
                    {
                        Code = returnCode.Code,
                        Summary = returnCode.Summary
                    })
                );
                Response.End();

            }
            else if (method == "hasproject")
            {
                string id = Request.QueryString["id"];
                // The project total for the id is written back as plain text.
                string projectSum = new RegisterManager.Activity.WebResourceActivity().GetSumProject(id);

                Response.Clear();
                Response.Write(projectSum);
                Response.End();
            }
            if (method == "print")
            {
                string id = Request.QueryString["id"];
                string typeId = Request.QueryString["typeId"];
            }
        }

        /// <summary>
        ///   变量改为：当前审核步骤 
        /// </summary>
        /// <param name="list">数据集合</param>
        /// <param name="index">当前审核步骤 </param>
        /// <returns></returns>
        protected string GetCheckStr(List<string> list, int index)
        {
            StringBuilder sb = new StringBuilder();
            if (list != null)
            {
                int fIndex = 1;
                string selectStr = "R";
                string noSelectStr = "£";
                foreach (var s in list)
                {
                    if (fIndex == index)
                    {
                        sb.Append(selectStr + s + " ");
                    }
                    else
                    {
                        sb.Append(noSelectStr + s + " ");
                    }

                    fIndex++;
                }
            }

            return sb.ToString();
        }


        protected string GetList()
        {
            // With no web user in session the list is empty rather than an error.
            if (Session["WEBUserID"] == null)
            {
                return "";
            }
            DataTable tableQuery = new WebResourceActivity().GetWebResourceActivity(Session["WEBUserID"].ToString(), null);
            StringBuilder strBulider = new StringBuilder();
            if (tableQuery != null && tableQuery.Rows != null && tableQuery.Rows.Count > 0)
            {
                // Statuses 0, 1 and 4 render the title as a link with class look. Every other
                // status renders it as plain text. Both forms carry TypeID and ID in the typeId
                // and trId attributes for client script.
                int status;
                foreach (DataRow row in tableQuery.Rows)
                {
                    status = PublicFuction.CNullToInt(row["Status"]);
                    if (status == 0 || status == 1 || status == 4)
                    {
                        strBulider.AppendFormat("<tr typeId='{4}' trId='{5}'><td><a href='#'  class='look'>{0}</a></td><td>{1}</td><td>{2}</td><td>{3}</td></tr>",
                           HttpUtility.HtmlEncode(PublicFuction.CNullToStr(row["Title"])),//title
                            PublicFuction.CNullToDateString(row["CreateDate"]),                      //创建时间
                            GetStatusStr(status, HttpUtility.HtmlEncode(PublicFuction.CNullToStr(row["AuditRemark"])), HttpUtility.HtmlEncode(PublicFuction.CNullToStr(row["EndAuditRemark"]))),
                            GetOperate(status, row),
                            row["TypeID"].ToString(),
                             row["ID"].ToString()
                         );
                    }
                    else
                    {
                        strBulider.AppendFormat("<tr typeId='{4}' trId='{5}'><td>{0}</td><td>{1}</td><td>{2}</td><td>{3}</td></tr>",
                           HttpUtility.HtmlEncode(PublicFuction.CNullToStr(row["Title"])),//title
                            PublicFuction.CNullToDateString(row["CreateDate"]),                      //创建时间
                            GetStatusStr(status, HttpUtility.HtmlEncode(PublicFuction.CNullToStr(row["AuditRemark"])), HttpUtility.HtmlEncode(PublicFuction.CNullToStr(row["EndAuditRemark"]))),
                            GetOperate(status, row),
                            row["TypeID"].ToString(),
                             row["ID"].ToString()
                         );
                    }
                }
            }
            return strBulider.ToString();

        }
        /// <summary>
        /// Reloads the user's records and compares each ID as a string. It returns false when there
        /// is no web user, the id is empty, or the query returns no table.
        /// </summary>
        private bool OwnsRecord(string id)
        {
            if (Session["WEBUserID"] == null || string.IsNullOrEmpty(id)) return false;
            DataTable table = new WebResourceActivity().GetWebResourceActivity(Session["WEBUserID"].ToString(), null);
            if (table == null) return false;
            foreach (DataRow row in table.Rows)
            {
                if (row["ID"].ToString() == id) return true;
            }
            return false;
        }
        /// <summary>
        /// For 3 and 5 a non-blank remark replaces the default text. For 4 and 6 the remark is
        /// appended as the reason, with 4 using remark and 6 using endremark. Any status not listed
        /// gives an empty string.
        /// </summary>
        private string GetStatusStr(int status, string remark, string endremark)
        {
            string s = "";
            switch (status)
            {
                case 2: s = "已上报待审"; break;
                case 3:
                    s = "按照要求内容盖章后上报资料，待TOP100研究组审核";
                    if (remark.Trim().Length > 0) s = remark;
                    break;
                case 5:
                    s = "资料审核通过，发布请关注协会网站";
                    if (endremark.Trim().Length > 0) s = endremark;
                    break;
                case 6:
                    s = "资料审核未通过 (原因:" + endremark + ")";
                    break;
                case 4://审核未通过重新填报
                    s = "审核未通过 (原因:" + remark + ")";
                    break;
                case 0:
                case 1://未上报,保存
                    s = "<span class='cor_red'>未上报</span>";
                    break;
            }
            return s;
        }
        /// <summary>
        /// Statuses 2, 3 and 5 get no edit links. Status 4 gets edit and report without delete.
        /// Status 6 and every other value, including 0 and 1, get edit, delete and report.
        /// </summary>
        private string GetOperate(int status, DataRow row)
        {
            string operate = string.Empty;
            switch (status)
            {
                case 2://已上报待审,不可操作
                    break;
                case 3: //已通过
                case 5: //已通过
                    break;
                case 6: //资料审核未通过
                    operate += "<a href=\"#javascript:void(0);\" class=\"update\">修改</a>&nbsp;<a href=\"#\" class=\"del\">删除</a>&nbsp;<a href=\"#\" class=\"upload cor_red\">上报数据</a><br />";
                    break;
                case 4://审核未通过重新填报
                    operate += "<a href=\"#\" class=\"update\">修改</a>&nbsp;<a href=\"javascript:void(0);\" class=\"upload cor_red\" >上报数据</a><br />";
                    break;
                default://保存的要加上传链接
                    operate += "<a href=\"#javascript:void(0);\" class=\"update\">修改</a>&nbsp;<a href=\"#\" class=\"del\">删除</a>&nbsp;<a href=\"#\" class=\"upload cor_red\">上报数据</a><br />";
                    break;
            }

            string typeID = PublicFuction.CNullToStr(row["TypeID"]);
            // The extra links apply only when Util.RegType is not 8. TypeID "1" gets a ranking
            // link only when ViewStateRank is "100", and every TypeID except "7" gets the Word
            // export link.
            if (Util.RegType != 8)
            {
                if (typeID == "1")
                {
                    if (row["ViewStateRank"] != null && row["ViewStateRank"].ToString() == "100")
                    {
                        operate += "&nbsp;<a href=\"RankList.aspx?ReviewID=" + row["ResourceID"] + "\" >查看排名</a>";
                    }
                    else
                    {
                        operate += "&nbsp;<a href=\"\" >暂未公布</a>";
                    }
                }

                if (typeID != "7")//会计诚信不显示【下载资料Word】
                {
                    operate += "&nbsp;<a href=\"javascript:void(0);\" class=\"Pdownload\">导出Word版</a>";
                }
            }

            return operate;
        }
    }
}
