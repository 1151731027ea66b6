/*
 * Serves both as an AJAX endpoint and as the renderer of the session member's activity table. When
 * the method query parameter is del, upload or hasproject, Page_Load performs that action and ends
 * the response with a JSON or plain-text body. Otherwise Page_Load does nothing and the markup
 * calls GetList. GetList builds one table row per activity, using GetStatusStr for the status text
 * and GetOperate for the action links, both keyed on the row's Status. Delete and upload first
 * call IsOwnActivity, which requires the ID to be among the session member's own activities.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using COSystemLib.Base;
using RegisterManager.Activity;
using Newtonsoft.Json;

namespace SelraTra.UserControl
{
    public partial class MyActivityList : UserControlBase
    {

        /// <summary>
        /// Prefixes the item at the 1-based position index with strValue and every other item with
        /// strSpan, each followed by a space. Example: a, b, c with index 2 give "£a Rb £c ". A
        /// null list gives an empty string.
        /// </summary>
        protected string GetCheckStr(List<string> list, int index)
        {
            System.Text.StringBuilder sbStr = new System.Text.StringBuilder();
            if (list != null)
            {
                int i = 1;
                string strValue = "R";
                string strSpan = "£";
                foreach (string item in list)
                {

                    // i starts at 1, so index 0 or an index past the end marks no item.
                    if (i == index)
                    {
                        sbStr.Append(strValue + item + " ");
                    }
                    else
                    {
                        sbStr.Append(strSpan + item + " ");
                    }
                    i++;
                }
            }
            return sbStr.ToString();
        }
        /// <summary>
        /// Each recognised method writes its own body and calls Response.End, which aborts the rest
        /// of the request, so the page itself never renders for these calls.
        /// </summary>
        protected void Page_Load(object sender, EventArgs e)
        {
            string method = Request.QueryString["method"];
            if (method == "del")
            {
                string Id = Request.QueryString["id"];
                string typeId = Request.QueryString["typeId"];
                // A failed ownership check ends the response with an empty body before anything is
                // deleted.
                if (!IsOwnActivity(Id))
                {
                    Response.Clear();
                    Response.End();
                }
                // Stays at a fresh ReturnCode when typeId is not 1, 12 or 13, so nothing is
                // deleted.
                COSystemLib.Base.ReturnCode rt = new COSystemLib.Base.ReturnCode();
                switch (typeId)
                {
                    case "1":
                        rt = new CompanyDeveloperInfo().del(Id);
                        break;
                    case "12":
                        // Types 12 and 13 use the same table name and call; they differ only in
                        // the last argument, 0 or 1.
                        rt = new WebResourcePropertyServiceBasicInfo("Register_WebResource_PropertyServiceBasicInfo").DeleteAndUpdateContinuityNumber(Id, WEBUserID, 0);
                        break;
                    case "13":
                        rt = new WebResourcePropertyServiceBasicInfo("Register_WebResource_PropertyServiceBasicInfo").DeleteAndUpdateContinuityNumber(Id, WEBUserID, 1);
                        break;
                    default:
                        break;
                }
                Response.Clear();
                // The client receives {Code, Msg} built from the ReturnCode.
                Response.Write(JsonConvert.SerializeObject(new { Code = rt.Code, Msg = rt.Summary }));
                Response.End();
            }
            else if (method == "upload")
            {
                string Id = Request.QueryString["id"];
                string typeId = Request.QueryString["typeId"];
                string title = Request.QueryString["title"];
                if (!IsOwnActivity(Id))
                {
                    Response.Clear();
                    Response.End();
                }
                // Sets the activity to status 2, which GetStatusStr shows as reported and pending
                // review.
                COSystemLib.Base.ReturnCode rt = new WebResourceActivity().UpdateWebResourceActivityStatus("2", Id);
                // Type 12 uses the BasicInfo table name and 0; type 13 uses the
                // PropertyServiceInfo name and 1.
                if (typeId == "12")
                {
                    new WebResourcePropertyServiceBasicInfo("Register_WebResource_PropertyServiceBasicInfo").SetContinuityNumber(WEBUserID, long.Parse(Id), 0);
                }
                else if (typeId == "13")
                {
                    new WebResourcePropertyServiceBasicInfo("Register_WebResource_PropertyServiceInfo").SetContinuityNumber(WEBUserID, long.Parse(Id), 1);
                }
                Response.Clear();
                Response.Write(JsonConvert.SerializeObject(new { Code = rt.Code, Msg = rt.Summary }));
                Response.End();
            }
            else if (method == "hasproject")
            {
                // Returned as plain text unchanged for any typeId other than "1".
                string proNum = "999999";
                string Id = Request.QueryString["id"];
                string typeId = Request.QueryString["typeId"];
                switch (typeId)
                {
                    case "1":
                        proNum = new WebResourceActivity().GetSumProject(Id);
                        break;
                    default:
                        break;
                }
                Response.Clear();
                Response.Write(proNum);
                Response.End();
            }
        }

        /// <summary>
        /// Loads all of the session member's activities and compares each ID as a string with the
        /// given ID. A missing session user, an empty ID or no table all give false.
        /// </summary>
        private bool IsOwnActivity(string id)
        {
            if (Session["WEBUserID"] == null || string.IsNullOrEmpty(id))
            {
                return false;
            }
            DataTable dt = new WebResourceActivity().GetWebResourceActivity(Session["WEBUserID"].ToString());
            if (dt == null || dt.Rows == null)
            {
                return false;
            }
            foreach (DataRow r in dt.Rows)
            {
                if (r["ID"].ToString() == id)
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Returns an empty string when no user is in the session or the member has no activities.
        /// </summary>
        protected string GetList()
        {
            if (Session["WEBUserID"] == null)
            {
                return "";
            }
            DataTable dtOrder = new WebResourceActivity().GetWebResourceActivity(Session["WEBUserID"].ToString());
            System.Text.StringBuilder sbTr = new System.Text.StringBuilder();
            if (dtOrder != null && dtOrder.Rows != null && dtOrder.Rows.Count > 0)
            {
                foreach (DataRow r in dtOrder.Rows)
                {
                    int status = PublicFuction.CNullToInt(r["Status"]);
                    // Statuses 0, 1 and 4 still allow editing. Their title becomes a link with
                    // class look, and the row carries a title attribute for the client script.
                    // Other statuses show plain text.
                    if (status == 0 || status == 1 || status == 4)
                    {
                        sbTr.AppendFormat(@"<tr typeId='{4}' trId='{5}' title='{6}' resourceId='{7}'><td><a href='#'  class='look'>{0}</a></td><td>{1}</td><td>{2}</td><td>{3}</td></tr>",
                        HttpUtility.HtmlEncode(PublicFuction.CNullToStr(r["Title"])), PublicFuction.CNullToDateString(r["CreateDate"]), GetStatusStr(status, PublicFuction.CNullToStr(r["AuditRemark"]), PublicFuction.CNullToStr(r["EndAuditRemark"])), GetOperate(status, r), r["TypeID"].ToString(), r["ID"].ToString(), HttpUtility.HtmlEncode(r["Title"].ToString()), r["ResourceID"].ToString());
                    }
                    else
                    {
                        sbTr.AppendFormat(@"<tr typeId='{4}' trId='{5}' resourceId='{6}'><td>{0}</td><td>{1}</td><td>{2}</td><td>{3}</td></tr>",
                        HttpUtility.HtmlEncode(PublicFuction.CNullToStr(r["Title"])), PublicFuction.CNullToDateString(r["CreateDate"]), GetStatusStr(status, PublicFuction.CNullToStr(r["AuditRemark"]), PublicFuction.CNullToStr(r["EndAuditRemark"])), GetOperate(status, r), r["TypeID"].ToString(), r["ID"].ToString(), r["ResourceID"].ToString());

                    }
                }
            }
            return sbTr.ToString();
        }

        /// <summary>
        /// Unlisted statuses return an empty string.
        /// </summary>
        private string GetStatusStr(int status, string remark, string endremark)
        {
            string returnStr = "";
            switch (status)
            {
                case 2:
                    returnStr = "已上报待审";
                    break;
                case 3:
                    // The text for registration type 1 differs from the other types. Otherwise it
                    // says TOP50 when Util.RegType is 9 and TOP100 for all other types.
                    returnStr = new Common.BasePage().RegType == 1 ? "网上信息初审已通过，请按通知要求打印资料至地方协会进行原始证明材料初审；地方协会初审通过后，将纸质版邮寄至总部秘书处。" : "按照要求内容盖章后上报资料，待TOP" + (SelraTra.Common.Util.RegType == 9 ? "50" : "100") + "研究组审核";
                    // Overrides are applied in order, so a non-empty remark beats RType 14, which
                    // beats the default text.
                    if (this.RType == 14)
                        returnStr = "<span style='color: green;'>通过</span>";

                    if (remark.Trim().Length > 0)
                        returnStr = remark;
                    break;
                case 5:
                    returnStr = "资料审核通过，感谢您参与《物业管理行业发展指数报告》工作。";
                    // Same override order as status 3, using endremark.
                    if (this.RType == 14)
                        returnStr = "<span style='color: green;'>通过</span>";

                    if (endremark.Trim().Length > 0)
                        returnStr = endremark;
                    break;
                case 6:
                    returnStr = "资料审核未通过 (原因:" + endremark + ")";
                    break;
                case 4:
                    returnStr = "审核未通过 (原因:" + remark + ")";
                    break;
                case 0:
                case 1:
                    returnStr = "<span class='cor_red'>未上报</span>";
                    break;
            }
            return returnStr;
        }

        /// <summary>
        /// Statuses 2, 3 and 5 get no action links. Status 4 gets edit and upload but no delete.
        /// Status 6 and all others, including 0 and 1, get edit, delete and upload.
        /// </summary>
        private string GetOperate(int status, DataRow row)
        {
            string returnStr = string.Empty;
            switch (status)
            {
                case 2:
                    break;
                case 3:
                    break;
                case 5:
                    break;
                case 6:
                    returnStr += "<a href=\"#javascript:void(0);\" class=\"update\">修改</a>&nbsp;<a href=\"#\" class=\"del\">删除</a>&nbsp;<a href=\"#\" class=\"upload cor_red\">上报数据</a><br />";
                    break;
                case 4:
                    returnStr += "<a href=\"#\" class=\"update\">修改</a>&nbsp;<a href=\"javascript:void(0);\" class=\"upload cor_red\" >上报数据</a><br />";
                    break;
                default:
                    returnStr += "<a href=\"#javascript:void(0);\" class=\"update\">修改</a>&nbsp;<a href=\"#\" class=\"del\">删除</a>&nbsp;<a href=\"#\" class=\"upload cor_red\">上报数据</a><br />";
                    break;
            }

            // The Word export link is added for every status, except for TypeIDs 7, 12 and 13 or
            // when RegType is 8.
            if (PublicFuction.CNullToStr(row["TypeID"]) != "7" && PublicFuction.CNullToStr(row["TypeID"]) != "12" && PublicFuction.CNullToStr(row["TypeID"]) != "13")
            {
                if (SelraTra.Common.Util.RegType != 8)
                {
                    returnStr += "<a href=\"javascript:void(0);\" class=\"Pdownload\">导出Word版</a>";
                }
            }
            return returnStr;
        }
    }
}
