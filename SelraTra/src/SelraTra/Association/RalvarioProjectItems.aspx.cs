/*
 * Serves the honor and project lists of a company member. A request with method SaveHonor,
 * DelHonor, SaveProject or DelProject performs that single action and answers through ShowMessage;
 * any other request renders both lists into the two literals. The member always comes from the
 * CompanyMemberID request value. Text cells are HTML-encoded, and each row's ID goes into a pid
 * attribute and into Activity edit and delete calls for the page script.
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
        /// Receive the table rows rendered by InitDate.
        /// </summary>
        protected Literal litHonor;
        protected Literal litProject;

        CompanyHonorRalvario bllHonor = new CompanyHonorRalvario();
        CompanyProjectRalvario bllProject = new CompanyProjectRalvario();

        protected void Page_Load(object sender, EventArgs e)
        {
            string method = Request.QueryString["method"];
            // Each action returns at once, so InitDate does not render lists for it.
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
            // Both list queries use this same member ID.
            long companyMemberID = PublicFuction.CNullToInt64(Request["CompanyMemberID"]);

            StringBuilder honorBuilder = new StringBuilder();
            DataTable dtHonor = bllHonor.GetHonor(companyMemberID);
            foreach (DataRow dr in dtHonor.Rows)
            {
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
            // Every posted form field is copied by name before CompanyMemberID is added.
            // Hashtable.Add throws on a duplicate key, so the form must not post a field with that
            // name.
            Hashtable table = new Hashtable();
            foreach (string key in Request.Form.AllKeys)
            {
                table.Add(key, Request.Form[key]);
            }
            table.Add("CompanyMemberID", Request["CompanyMemberID"]);
            long newID = 0;
            // SaveHonor fills newID by reference, and that ID is passed to ShowMessage along with
            // the return code.
            ReturnCode retCode = bllHonor.SaveHonor(table, ref newID);
            ShowMessage(retCode, newID.ToString());
        }

        private void DelHonor()
        {
            long id = PublicFuction.CNullToInt64(Request["ID"]);
            ReturnCode retCode = bllHonor.DelHonor(id);
            // The ID echoed back is the one parsed from the request.
            ShowMessage(retCode, id.ToString());
        }

        private void SaveProject()
        {
            // Same pattern as SaveHonor, for projects, with the same duplicate-key rule for
            // CompanyMemberID.
            Hashtable table = new Hashtable();
            foreach (string key in Request.Form.AllKeys)
            {
                table.Add(key, Request.Form[key]);
            }
            table.Add("CompanyMemberID", Request["CompanyMemberID"]);
            long newID = 0;
            ReturnCode retCode = bllProject.SaveProject(table, ref newID);
            ShowMessage(retCode, newID.ToString());
        }

        private void DelProject()
        {
            long id = PublicFuction.CNullToInt64(Request["ID"]);
            ReturnCode retCode = bllProject.DelProject(id);
            ShowMessage(retCode, id.ToString());
        }
    }
}
