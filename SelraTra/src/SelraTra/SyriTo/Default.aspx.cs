/*
 * Lists the signed-in member's development-info submissions and answers small AJAX actions picked
 * by the "method" query value. Page_Load fills `list` on the first request and then dispatches.
 * The "del" and "upload" actions first confirm through OwnsRow that the given key belongs to one
 * of the WEBUserID's activity rows, then call the data layer and reply with a JSON code/msg pair.
 * GetList renders table rows from the same activity query, taking the status text from
 * GetStatusStr and the action links from GetOperate. Both of those switch on the numeric Status
 * column.
 */
using System;
using System.Collections.Generic;
using System.Web.UI;
using Newtonsoft.Json;
using RegisterManager.Activity;
using System.Text;
using System.Data;
using COSystemLib.Base;
using RegisterManager.CompanyMember;
using SelraTra.Common;

namespace SelraTra.SyriTo
{
    public class Default : BasePage
    {
        protected SelraTra.UserControl.LeftMenu LeftMenu1;
        /// <summary>
        /// Only assigned when the request is not a postback, so it stays null on postbacks.
        /// </summary>
        protected DataTable list = null;
        protected void Page_Load(object sender, EventArgs e)
        {
            LeftMenu1.MemberServices = this.MemberServices;
            // The query needs Session["WEBUserID"]; if it is missing, ToString throws before any
            // method branch runs.
            if (!IsPostBack)
            {
                //得到近三年所有审核通过的发展情况
                list = new RegisterManagerLib.Resource().QueryKindResource2("10600115", 99, "", Session["WEBUserID"].ToString(), false);
            }

            // Each branch that writes a reply ends with Response.End, which stops the rest of the
            // page from rendering into the AJAX response.
            string method = Request.QueryString["method"];
            if (method == "del")
            {
                string id = Request.QueryString["id"];
                // If the id is not among the user's rows, the delete is skipped and the Code and
                // Summary of a freshly constructed ReturnCode are sent instead.
                ReturnCode r = OwnsRow("ID", id) ? new CompanyDeveloperInfo().del(id) : new ReturnCode();
                Response.Clear();
                Response.Write(JsonConvert.SerializeObject(new { code = r.Code, msg = r.Summary }));
                Response.End();
            }
            else if (method == "upload")
            {
                string developId = Request.QueryString["developId"];
                string typeId = Request.QueryString["typeId"];

                // Status "2" is the value GetStatusStr shows as reported and awaiting review, and
                // GetOperate gives it no edit links afterwards.
                ReturnCode r = OwnsRow("developId", developId) ? new WebResourceActivity().GdUpdateWebResourceActivityStatus("2", developId) : new ReturnCode();
                Response.Clear();
                Response.Write(JsonConvert.SerializeObject(new { code = r.Code, msg = r.Summary }));
                Response.End();
            }
            else if (method == "hasproject")
            {
                string developId = Request.QueryString["developId"];

                // The data layer's string is written as is, not wrapped in the code/msg JSON the
                // other actions use.
                string strReturn = new WebResourceActivity().GdGetSumProject(developId);
                Response.Clear();
                Response.Write(strReturn);
                Response.End();
            }
            if (method == "print")
            {
                string id = Request.QueryString["id"];
                string typeId = Request.QueryString["typeId"];
            }
        }

        /// <summary>
        /// Returns false without querying when there is no session user or the value is empty.
        /// Otherwise it loads all of the user's activity rows (resource id null) and compares text
        /// exactly. For example, column "ID" with value "57" matches only a row whose ID prints as
        /// "57", so "057" fails.
        /// </summary>
        private bool OwnsRow(string column, string value)
        {
            DataTable own = Session["WEBUserID"] == null || string.IsNullOrEmpty(value) ? null : new WebResourceActivity().GetWebResourceActivity(Session["WEBUserID"].ToString(), null);
            if (own != null)
            {
                foreach (DataRow ownRow in own.Rows)
                {
                    // The DataRow name indexer throws ArgumentException if the column is absent
                    // from the result.
                    if (ownRow[column].ToString() == value) return true;
                }
            }
            return false;
        }

        /// <summary>
        /// 返回企业介绍和经营状况满意度
        /// </summary>
        /// <param name="index"></param>
        /// <returns></returns>
        protected string GetCheckStr(List<string> list, int index)
        {
            // Items are numbered from 1. The item at position index gets the sNo prefix and every
            // other item gets sYes, each followed by a space. With ["A","B","C"] and index 2 the
            // result is "£A RB £C ". An index of 0 or past the end marks none, and a null list
            // yields "".
            StringBuilder sbList = new StringBuilder();
            if (list != null)
            {
                int i = 1;
                string sNo = "R";
                string sYes = "£";
                foreach (var item in list)
                {
                    if (i == index)
                    {
                        sbList.Append(sNo + item + " ");
                    }
                    else
                    {
                        sbList.Append(sYes + item + " ");
                    }
                    i++;
                }
            }
            return sbList.ToString();
        }

        protected string GetList()
        {
            StringBuilder sb = new StringBuilder();
            // Without a member session, no rows are rendered and the table body stays empty.
            if (Session["WEBUserID"] == null)
            {
                return "";
            }

            DataTable dt = new WebResourceActivity().GetWebResourceActivity(Session["WEBUserID"].ToString(), null);

            if (dt != null && dt.Rows != null && dt.Rows.Count > 0)
            {
                int status;
                foreach (DataRow row in dt.Rows)
                {
                    status = PublicFuction.CNullToInt(row["Status"]);
                    // Statuses 0, 1 and 4 get a developId attribute and a clickable "look" title
                    // whose id is the resourceID. Other statuses show the title as plain text.
                    // Title and remarks are HTML-encoded, while GetOperate's markup is inserted
                    // raw.
                    if (status == 0 || status == 1 || status == 4)
                    {
                        //未申报/待上报 未通过（退回到会员手上）(带操作按钮)
                        sb.AppendFormat("<tr typeId='{4}' trId='{5}' developId='{7}'><td><a href='#'  class='look' id={6}>{0}</a></td><td>{1}</td><td>{2}</td><td>{3}</td></tr>",
                            Server.HtmlEncode(PublicFuction.CNullToStr(row["Title"])),
                            PublicFuction.CNullToDateString(row["CreateDate"]),
                            GetStatusStr(status, Server.HtmlEncode(PublicFuction.CNullToStr(row["AuditRemark"])), Server.HtmlEncode(PublicFuction.CNullToStr(row["EndAuditRemark"]))),
                            GetOperate(status, row),
                            row["TypeID"].ToString(),
                            row["ID"].ToString(),
                            row["resourceID"].ToString(),
                            row["developId"].ToString()
                            );
                    }
                    else
                    {
                        sb.AppendFormat("<tr typeId='{4}' trId='{5}'><td>{0}</td><td>{1}</td><td>{2}</td><td>{3}</td></tr>",
                            Server.HtmlEncode(PublicFuction.CNullToStr(row["Title"])),
                            PublicFuction.CNullToDateString(row["CreateDate"]),
                            GetStatusStr(status, Server.HtmlEncode(PublicFuction.CNullToStr(row["AuditRemark"])), Server.HtmlEncode(PublicFuction.CNullToStr(row["EndAuditRemark"]))),
                            GetOperate(status, row),
                            row["TypeID"].ToString(),
                            row["ID"].ToString()
                            );
                    }
                }
            }
            return sb.ToString();
        }

        /// <summary>
        /// 获取状态显示文本
        /// </summary>
        /// <param name="status"></param>
        /// <returns></returns>
        private string GetStatusStr(int status, string remark, string endremark)
        {
            string strStatus = "";
            // Any status not listed, such as 7, yields an empty string. For 3 and 5 a non-blank
            // remark, after trimming, replaces the default text; 4 and 6 append their remark as
            // the reason.
            switch (status)
            {
                case 2:
                    strStatus = "已上报待审";
                    break;
                case 3:
                    strStatus = "按照要求内容盖章后上报资料，待评审委员会审核";
                    if (remark.Trim().Length > 0)
                        strStatus = remark;
                    break;
                case 5:
                    strStatus = "资料审核通过，发布请关注协会网站";
                    if (endremark.Trim().Length > 0)
                        strStatus = endremark;
                    break;
                case 6:
                    strStatus = "资料审核未通过 (原因:" + endremark + ")";
                    break;
                case 4:
                    strStatus = "审核未通过 (原因:" + remark + ")";
                    break;
                case 0:
                case 1:
                    strStatus = "<span class='cor_red'>未上报</span>";
                    break;
            }
            return strStatus;
        }

        /// <summary>
        /// 获取会员操作
        /// </summary>
        /// <param name="status"></param>
        /// <param name="row"></param>
        /// <returns></returns>
        private string GetOperate(int status, DataRow row)
        {
            string strStatus = string.Empty;
            // Statuses 2, 3 and 5 get no edit links. Status 4 gets modify and upload but no
            // delete. Status 6 and every other value, including 0 and 1, get modify, delete and
            // upload. The Word export link is appended in all cases.
            switch (status)
            {
                case 2:
                    break;
                case 3:
                case 5:
                    break;
                case 6:
                    strStatus = "<a href=\"#javascript:void(0);\" class=\"update\">修改</a>&nbsp;<a href=\"#\" class=\"del\">删除</a>&nbsp;<a href=\"#\" class=\"upload cor_red\">上报数据</a><br />";
                    break;
                case 4:// 未通过
                    strStatus = "<a href=\"#\" class=\"update\">修改</a>&nbsp;<a href=\"javascript:void(0);\" class=\"upload cor_red\" >上报数据</a><br />";
                    break;
                default:
                    strStatus = "<a href=\"#javascript:void(0);\" class=\"update\">修改</a>&nbsp;<a href=\"#\" class=\"del\">删除</a>&nbsp;<a href=\"#\" class=\"upload cor_red\">上报数据</a><br />";
                    break;
            }

            var TypeID = PublicFuction.CNullToStr(row["TypeID"]);
            strStatus += "&nbsp;<a href=\"javascript:void(0);\" class=\"Pdownload\">导出Word版</a>";
            if (Common.Util.RegType != 8)
            {
                if (TypeID == "1")
                {
                    // A DBNull cell is not null but prints as "", so it fails the "100" test. The
                    // rank link therefore needs RegType other than 8, TypeID "1" and ViewStateRank
                    // exactly "100".
                    if (row["ViewStateRank"] != null && row["ViewStateRank"].ToString() == "100")
                    {
                        // The rank page receives this row's ID as ReviewID.
                        strStatus += "&nbsp;<a href=\"RankList.aspx?ReviewID=" + row["ID"] + "\" >查看排名</a>";
                    }
                }
            }
            return strStatus;
        }
    }
}
