/*
 * Shows one member's details. Registration info, directory entries and project cases for the
 * MemberID in the query string are serialized to JSON strings for the page. Each string stays "[]"
 * when its data is missing. Project cases are queried only when directory entries exist.
 */
using System;
using System.Web.UI;
using Newtonsoft.Json;
using COSystemLib.Base;

namespace RalleDex
{
    public class MemberDetail : System.Web.UI.Page
    {
        protected string MemberInfo="[]";
        protected string DirectoryInfo="[]";
        protected string ProjectCase="[]";
        protected void Page_Load(object sender, EventArgs e)
        {
            if (!IsPostBack)
            {
                // A missing or non-positive MemberID skips all queries, leaving every field at
                // "[]".
                long MemberID = PublicFuction.CNullToInt64(Request.QueryString["MemberID"]);

                if (MemberID > 0)
                {
                    BindMemberDetail(MemberID);
                }
            }
        }

        private void BindMemberDetail(long MemberID)
        {
            RegisterManager.CompanyMember.CompanyMember reg = new RegisterManager.CompanyMember.CompanyMember();
            System.Data.DataTable info = reg.GetRegister_MemberByID(MemberID.ToString());
            if (info != null && info.Rows.Count > 0)
            {
                // Json.NET writes a DataTable as an array of row objects keyed by column name.
                MemberInfo = JsonConvert.SerializeObject(info);
            }

            System.Data.DataTable directoryInfo = reg.GetDirectoryByMemberID(MemberID.ToString());
            if (directoryInfo != null && directoryInfo.Rows.Count > 0)
            {
                DirectoryInfo = JsonConvert.SerializeObject(directoryInfo);
                // Project cases are read only inside the directory branch, so a member without
                // directory rows always keeps "[]" here.
                System.Data.DataTable ProjectCaseInfo = reg.GetDirectoryProjectCaseByMemberID(MemberID.ToString());
                if (ProjectCaseInfo != null && ProjectCaseInfo.Rows.Count > 0)
                {
                    ProjectCase = JsonConvert.SerializeObject(ProjectCaseInfo);
                }
            }
        }
    }
}
