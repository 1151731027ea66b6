/*
 * Shows a company member's honor and project records, and saves or deletes them. A plain request
 * renders both lists as HTML table rows, while a method query value turns the request into a save
 * or delete. Each save and delete first reloads that member's records and passes them, with the
 * target ID, to IsOwnItem, which decides whether the caller may act. The result then goes to
 * ShowMessage.
 */
using System;
using System.Collections;
using System.Data;
using System.Text;
using System.Web.UI.WebControls;

using COSystemLib.Base;
using RegisterManagerLib.CompanyMember;

namespace SelraTra.Association
{
    public class RalvarioProjectItems : Common.BasePage
    {
        /// <summary>
        /// Filled with row markup by InitDate only on a plain render, never on an action request.
        /// </summary>
        protected Literal litHonor;
        protected Literal litProject;

        CompanyHonorRalvario bllHonor = new CompanyHonorRalvario();
        CompanyProjectRalvario bllProject = new CompanyProjectRalvario();

        protected void Page_Load(object sender, EventArgs e)
        {
            // Each recognized action returns early, so it never renders the lists; any other or
            // missing value falls through to InitDate.
            string method = Request.QueryString["method"];
            switch (method)
            {
                case "SaveHonor":
                    SaveHonor();
                    return;
                case "DelHonor":
                    DelHonor();
                    return;
                case "SaveProject":
                    SaveProject();
                    return;
                case "DelProject":
                    DelProject();
                    return;
            }
            InitDate();
        }

        /// <summary>
        /// 绑定荣誉及项目列表
        /// </summary>
        public void InitDate()
        {
            long companyMemberID = PublicFuction.CNullToInt64(Request["CompanyMemberID"]);

            StringBuilder honorBuilder = new StringBuilder();
            DataTable dtHonor = bllHonor.GetHonor(companyMemberID);
            foreach (DataRow dr in dtHonor.Rows)
            {
                // The row ID goes unencoded into pid and the click handlers, while each text cell
                // passes through HtmlEncode.
                honorBuilder.Append("<tr pid=\"" + dr["ID"] + "\"><td>" + Server.HtmlEncode(Convert.ToString(dr["RespectName"]))
                    + "</td><td>" + Server.HtmlEncode(Convert.ToString(dr["Degree"]))
                    + "</td><td>" + Server.HtmlEncode(Convert.ToString(dr["DepartName"]))
                    + "</td><td>" + Server.HtmlEncode(Convert.ToString(dr["OnTime"]))
                    + "</td><td><a href=\"javascript:void(0)\" onclick=\"Activity.EditHonor(" + dr["ID"]
                    + ");\">编辑</a> &nbsp; <a href=\"javascript:void(0)\" onclick=\"Activity.DelHonor(" + dr["ID"]
                    + ");\">删除</a></td></tr>");
            }
            litHonor.Text = honorBuilder.ToString();

            StringBuilder projectBuilder = new StringBuilder();
            DataTable dtProject = bllProject.GetProject(companyMemberID);
            foreach (DataRow dr in dtProject.Rows)
            {
                // Same row shape as the honor list, plus an Address cell marked with the hide
                // class.
                projectBuilder.Append("<tr pid=\"" + dr["ID"] + "\"><td>" + Server.HtmlEncode(Convert.ToString(dr["ProjectName"]))
                    + "</td><td>" + Server.HtmlEncode(Convert.ToString(dr["ProjectType"]))
                    + "</td><td>" + Server.HtmlEncode(Convert.ToString(dr["Region"]))
                    + "</td><td>" + Server.HtmlEncode(Convert.ToString(dr["Area"]))
                    + "</td><td>" + Server.HtmlEncode(Convert.ToString(dr["Manager"]))
                    + "</td><td>" + Server.HtmlEncode(Convert.ToString(dr["Telphone"]))
                    + "</td><td>" + Server.HtmlEncode(Convert.ToString(dr["Respect"]))
                    + "</td><td class=\"hide\">" + Server.HtmlEncode(Convert.ToString(dr["Address"]))
                    + "</td><td><a href=\"javascript:void(0)\" onclick=\"Activity.EditProject(" + dr["ID"]
                    + ");\">编辑</a> &nbsp; <a href=\"javascript:void(0)\" onclick=\"Activity.DelProject(" + dr["ID"]
                    + ");\">删除</a></td></tr>");
            }
            litProject.Text = projectBuilder.ToString();
        }

        private void SaveHonor()
        {
            Hashtable table = new Hashtable();
            foreach (string key in Request.Form.AllKeys)
            {
                table.Add(key, Request.Form[key]);
            }
            // Hashtable.Add throws ArgumentException on a duplicate key, so the posted form must
            // not carry its own CompanyMemberID field.
            table.Add("CompanyMemberID", Request["CompanyMemberID"]);
            long newID = 0;
            // The ID checked is the posted ID field; below 1 means a new record. newID stays 0 on
            // refusal, otherwise SaveHonor sets it through ref.
            ReturnCode retCode = IsOwnItem(bllHonor.GetHonor(PublicFuction.CNullToInt64(Request["CompanyMemberID"])), PublicFuction.CNullToInt64(table["ID"])) ? bllHonor.SaveHonor(table, ref newID) : new ReturnCode(-1, "无权操作该记录") { Message = "无权操作该记录" };
            ShowMessage(retCode, newID.ToString());
        }

        private void DelHonor()
        {
            long id = PublicFuction.CNullToInt64(Request["ID"]);
            // Request["ID"] may come from the query string or the form; a refusal still echoes
            // this ID to ShowMessage.
            ReturnCode retCode = IsOwnItem(bllHonor.GetHonor(PublicFuction.CNullToInt64(Request["CompanyMemberID"])), id) ? bllHonor.DelHonor(id) : new ReturnCode(-1, "无权操作该记录") { Message = "无权操作该记录" };
            ShowMessage(retCode, id.ToString());
        }

        private void SaveProject()
        {
            Hashtable table = new Hashtable();
            foreach (string key in Request.Form.AllKeys)
            {
                table.Add(key, Request.Form[key]);
            }
            table.Add("CompanyMemberID", Request["CompanyMemberID"]);
            long newID = 0;
            // Same flow as SaveHonor, checked against the project records.
            ReturnCode retCode = IsOwnItem(bllProject.GetProject(PublicFuction.CNullToInt64(Request["CompanyMemberID"])), PublicFuction.CNullToInt64(table["ID"])) ? bllProject.SaveProject(table, ref newID) : new ReturnCode(-1, "无权操作该记录") { Message = "无权操作该记录" };
            ShowMessage(retCode, newID.ToString());
        }

        private void DelProject()
        {
            long id = PublicFuction.CNullToInt64(Request["ID"]);
            ReturnCode retCode = IsOwnItem(bllProject.GetProject(PublicFuction.CNullToInt64(Request["CompanyMemberID"])), id) ? bllProject.DelProject(id) : new ReturnCode(-1, "无权操作该记录") { Message = "无权操作该记录" };
            ShowMessage(retCode, id.ToString());
        }

        //后台用户，或单位会员申请属于当前登录会员；id 大于 0 时该条记录还须在这份申请的 items 中
        private bool IsOwnItem(DataTable items, long id)
        {
            // && binds tighter than ||, so this is true for any back-office session, or for a new
            // record when CompanyMemberID is below 1. Example: id 0 with CompanyMemberID 0 returns
            // here; id 0 with CompanyMemberID 5 goes on to the member check.
            if (Session["UserID"] != null || id < 1 && PublicFuction.CNullToInt64(Request["CompanyMemberID"]) < 1) return true;//没有单位会员的新记录由保存本身拒绝（会员不存在）
            // Looked up by the raw request string, not the converted number.
            DataTable company = new RegisterManager.CompanyMember.CompanyMember().GetCompanyMemberByID(Request["CompanyMemberID"]);
            // The member's MemberID must equal the web login as strings, and an existing record
            // must be in items. Example: with member 5 owned by the caller, id 7 passes only if a
            // row with ID=7 is in member 5's items.
            return Session["WEBUserID"] != null && company.Rows.Count > 0 && PublicFuction.CNullToStr(company.Rows[0]["MemberID"]) == Session["WEBUserID"].ToString()
                && (id < 1 || items.Select("ID=" + id).Length > 0);
        }
    }
}
