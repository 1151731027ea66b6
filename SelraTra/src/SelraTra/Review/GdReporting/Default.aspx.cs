/*
 * Renders the signed-in web user's reporting records as HTML table rows. When the query string
 * carries a "method" value, it instead answers a delete, submit or project-count request by
 * writing a bare response and ending it. Ownership checks go through FindOwnRow, which reloads the
 * user's activity rows from WebResourceActivity and matches one column against a query value.
 * GetList reads the same rows and hands status text and action links to GetStatusStr and
 * GetOperate. Session["WEBUserID"] is the key every lookup shares.
 */
using System;
using System.Data;
using SelraTra.Common;
using COSystemLib.Base;
using RegisterManager;
using System.Text;
using System.Collections.Generic;
using RegisterManagerLib;
using RegisterManager.Activity;
using Newtonsoft.Json;


namespace SelraTra.Review.GdReporting
{
    public partial class Default : SelraTra.Common.BasePage
    {
        /// <summary>
        /// Filled by QueryKindResource2 on the first request only; on postbacks it stays null.
        /// </summary>
        protected DataTable list = null;
        protected SelraTra.UserControl.LeftMenu LeftMenu1;
        protected void Page_Load(object sender, EventArgs e)
        {
            LeftMenu1.MemberServices = MemberServices;



            if (!IsPostBack)
            {
                // Session["WEBUserID"].ToString() throws when the session has no web user, so a
                // first request needs that key set.
                list = new Resource().QueryKindResource2("10600115", 99, " and A.TypeID=1 ", Session["WEBUserID"].ToString(), RegType != 8);
            }
            string methodType = Request.QueryString["method"];
            // Each handled method ends with Response.End, so the normal page rendering never runs
            // for these requests.
            if (methodType == "del")
            {
                string id = Request.QueryString["id"];
                string typeId = Request.QueryString["typeId"];
                ReturnCode rc = new ReturnCode();
                // Only typeId "1" is handled; any other value leaves rc as a default ReturnCode,
                // which is still serialized and returned.
                switch (typeId)
                {
                    case "1":
                        // The delete runs only if id equals the ID column of one of the user's own
                        // activity rows; otherwise the default rc is returned.
                        if (FindOwnRow("ID", id) != null)
                            rc = new CompanyDeveloperInfo().del(id);
                        break;
                }
                Response.Clear();
                Response.Write(JsonConvert.SerializeObject(new { Code = rc.Code, Summary = rc.Summary }));
                Response.End();
            }
            else if (methodType == "upload")
            {
                string developId = Request.QueryString["developId"];
                string typeId = Request.QueryString["typeId"];
                DataRow own = FindOwnRow("developId", developId);
                // A missing row maps to -1, which the guard below also rejects because it checks
                // own for null.
                int ownStatus = own == null ? -1 : PublicFuction.CNullToInt(own["Status"]);
                // Status becomes "2" only for the user's own row whose status is not 2, 3 or 5.
                // These are the statuses for which GetOperate renders no edit or submit links.
                ReturnCode rc = (own != null && ownStatus != 2 && ownStatus != 3 && ownStatus != 5) ? new WebResourceActivity().GdUpdateWebResourceActivityStatus("2", developId) : new ReturnCode();
                Response.Clear();
                Response.Write(JsonConvert.SerializeObject(new { Code = rc.Code, Summary = rc.Summary }));
                Response.End();
            }
            else if (methodType == "hasproject")
            {
                string developId = Request.QueryString["developId"];
                // The result string is written as is, not wrapped in JSON like the other branches.
                string retInt = new WebResourceActivity().GdGetSumProject(developId);
                Response.Clear();
                Response.Write(retInt);
                Response.End();
            }
            if (methodType == "print")
            {
                string id = Request.QueryString["id"];
                string typeId = Request.QueryString["typeId"];
            }
        }

        /// <summary>
        /// Returns the first of the user's activity rows whose column, as a string, equals value
        /// exactly. Returns null when there is no web user, value is null or empty, or nothing
        /// matches. Each call queries the rows again.
        /// </summary>
        private DataRow FindOwnRow(string column, string value)
        {
            if (Session["WEBUserID"] == null || string.IsNullOrEmpty(value))
                return null;
            DataTable dt = new WebResourceActivity().GetWebResourceActivity(Session["WEBUserID"].ToString(), null);
            if (dt != null && dt.Rows != null)
            {
                foreach (DataRow row in dt.Rows)
                {
                    if (PublicFuction.CNullToStr(row[column]) == value)
                        return row;
                }
            }
            return null;
        }

        /// <summary>
        /// Walks list with a 1-based counter. The item at position index gets temp1 as a prefix and
        /// every other item gets temp2, each followed by a space. For example, ["a","b"] with index
        /// 2 yields temp2+"a " then temp1+"b ". An index of 0 or past the end marks nothing, and a
        /// null list yields "".
        /// </summary>
        protected string GetCheckStr(List<string> list, int index)
        {
            StringBuilder str = new StringBuilder();
            if (list != null)
            {
                int i = 1;
                string temp1 = "R";
                string temp2 = "£";
                foreach (string s in list)
                {
                    if (i == index)
                    {
                        str.Append(temp1 + s + " ");
                    }
                    else
                    {
                        str.Append(temp2 + s + " ");
                    }
                    i++;
                }
            }
            return str.ToString();
        }
        /// <summary>
        /// Builds one &lt;tr&gt; per activity row of the web user; returns "" when there is no
        /// session user or no rows.
        /// </summary>
        protected string GetList()
        {
            if (Session["WEBUserID"] == null)
            {
                return "";
            }
            StringBuilder str = new StringBuilder();
            DataTable dt = new WebResourceActivity().GetWebResourceActivity(Session["WEBUserID"].ToString(), null);
            if (dt != null && dt.Rows != null && dt.Rows.Count > 0)
            {
                foreach (DataRow row in dt.Rows)
                {
                    int status = PublicFuction.CNullToInt(row["Status"]);
                    // Rows with status 0, 1 or 4 also get a developId attribute and a "look" link
                    // on the title whose id is resourceID. Other rows carry only typeId and trId.
                    if (status == 0 || status == 1 || status == 4)
                    {
                        str.AppendFormat(@"<tr typeId='{4}' trId='{5}' developId='{7}'><td><a href='#'  class='look' id={6}>{0}</a></td><td>{1}</td><td>{2}</td><td>{3}</td></tr>",
                            Server.HtmlEncode(PublicFuction.CNullToStr(row["Title"])), PublicFuction.CNullToDateString(row["CreateDate"]),
                            GetStatusStr(status, Server.HtmlEncode(PublicFuction.CNullToStr(row["AuditRemark"])), Server.HtmlEncode(PublicFuction.CNullToStr(row["EndAuditRemark"]))), GetOperate(status, row), row["TypeID"].ToString(), row["ID"].ToString(), row["resourceID"].ToString(), row["developId"].ToString());

                    }
                    else
                    {
                        str.AppendFormat(@"<tr typeId='{4}' trId='{5}'><td>{0}</td><td>{1}</td><td>{2}</td><td>{3}</td></tr>",
                            Server.HtmlEncode(PublicFuction.CNullToStr(row["Title"])), PublicFuction.CNullToDateString(row["CreateDate"]),
                            GetStatusStr(status, Server.HtmlEncode(PublicFuction.CNullToStr(row["AuditRemark"])), Server.HtmlEncode(PublicFuction.CNullToStr(row["EndAuditRemark"]))), GetOperate(status, row), row["TypeID"].ToString(), row["ID"].ToString());

                    }
                }
            }
            return str.ToString();
        }

        /// <summary>
        /// Maps a status code to display text. Statuses 3 and 5 use AuditRemark or EndAuditRemark
        /// instead of the default text when that remark is not blank. Statuses 4 and 6 embed the
        /// remark in the text. Statuses 0 and 1 return markup, and any unlisted status returns "".
        /// Callers pass remarks already HTML-encoded.
        /// </summary>
        private string GetStatusStr(int status, string remark, string endremark)
        {
            string rval = "";
            switch (status)
            {
                case 2:
                    rval = "已上报待审";
                    break;
                case 3:
                    rval = "按照要求内容盖章后上报资料，待评审委员会审核";
                    if (remark.Trim().Length > 0)
                        rval = remark;
                    break;
                case 5:
                    rval = "资料审核通过，发布请关注协会网站";
                    if (endremark.Trim().Length > 0)
                        rval = endremark;
                    break;
                case 6:
                    rval = "资料审核未通过 (原因:" + endremark + ")";
                    break;
                case 4:
                    rval = "审核未通过 (原因:" + remark + ")";
                    break;
                case 0:
                case 1:
                    rval = "<span class='cor_red'>未上报</span>";
                    break;

            }
            return rval;
        }

        /// <summary>
        /// Statuses 2, 3 and 5 get no action links. Status 4 gets edit and submit but no delete.
        /// Status 6 and every other value, 0 and 1 included, get edit, delete and submit.
        /// </summary>
        private string GetOperate(int status, System.Data.DataRow row)
        {
            string str = string.Empty;
            switch (status)
            {
                case 2:
                    break;
                case 3:
                case 5:
                    break;
                case 6:
                    str += "<a href=\"#javascript:void(0);\" class=\"update\">修改</a>&nbsp;<a href=\"#\" class=\"del\">删除</a>&nbsp;<a href=\"#\" class=\"upload cor_red\">上报数据</a><br />";
                    break;
                case 4:
                    str += "<a href=\"#\" class=\"update\">修改</a>&nbsp;<a href=\"javascript:void(0);\" class=\"upload cor_red\" >上报数据</a><br />";
                    break;
                default:
                    str += "<a href=\"#javascript:void(0);\" class=\"update\">修改</a>&nbsp;<a href=\"#\" class=\"del\">删除</a>&nbsp;<a href=\"#\" class=\"upload cor_red\">上报数据</a><br />";
                    break;
            }
            string typeId = PublicFuction.CNullToStr(row["TypeID"]);
            // The Word export link is appended whatever the status.
            str += "&nbsp;<a href=\"javascript:void(0);\" class=\"Pdownload\">导出Word版</a>";
            // The ranking link needs Util.RegType other than 8, TypeID "1" and ViewStateRank equal
            // to the string "100".
            if (Util.RegType != 8)
            {
                if (typeId == "1")
                {
                    if (row["ViewStateRank"] != null && row["ViewStateRank"].ToString() == "100")
                        str += "&nbsp;<a href=\"RankList.aspx?ReviewID=" + row["ID"] + "\" >查看排名</a>";
                }
            }
            return str;
        }
    }
}
