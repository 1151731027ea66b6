/*
 * Serves the member directory page, keyed throughout on the session's WEBUserID. On first load it
 * serializes the member's registration row, directory row and project cases into JSON strings for
 * the markup. A request with method=saveDirectory instead saves the posted form and ends the
 * response with a JSON ReturnCode. Saving either updates the member's existing directory or
 * inserts a new one. It then replaces all of that directory's project-case links with those posted
 * in ProjectItems.
 */
using RegisterManager.CompanyMember;
using SelraTra.Common;
using System;
using COSystemLib.Base;
using System.Data;
using System.Collections;
using System.Collections.Generic;
using Newtonsoft.Json;

namespace SelraTra.MemberDirectory
{
    public partial class Default : BasePage
    {
        CompanyMember cmBll = new CompanyMember();
        protected string UserID = string.Empty;
        /// <summary>
        /// Each JSON field defaults to an empty array, so the markup always receives valid JSON
        /// even when a query returns nothing.
        /// </summary>
        protected string MemberInfo = "[]";
        protected string DirectoryInfo = "[]";
        protected string ProjectCase = "[]";

        protected override void OnInit(EventArgs e)
        {
            // base.OnInit runs only when the session holds no WEBUserID.
            if (Session["WEBUserID"] == null)
            {
                base.OnInit(e);
            }
        }

        protected void Page_Load(object sender, EventArgs e)
        {
            AjaxPro.Utility.RegisterTypeForAjax(typeof(Default));
            LeftMenu1.MemberServices = MemberServices;
            // The session value is read without a null check, so this line expects a logged-in
            // session.
            this.UserID = Session["WEBUserID"].ToString();
            string method = Request.QueryString["method"];
            if (!IsPostBack)
            {
                DataTable dt = cmBll.GetRegister_MemberByID(this.UserID);
                if (dt != null && dt.Rows.Count > 0)
                {
                    this.MemberInfo = JsonConvert.SerializeObject(dt);
                }
                DataTable dt1 = cmBll.GetDirectoryByMemberID(UserID);
                if (dt1 != null && dt1.Rows.Count > 0)
                {
                    this.DirectoryInfo = JsonConvert.SerializeObject(dt1);
                    // Project cases are fetched only once a directory row exists for the member;
                    // otherwise ProjectCase stays "[]".
                    DataTable dt2 = cmBll.GetDirectoryProjectCaseByMemberID(UserID);
                    if (dt2 != null && dt2.Rows.Count > 0)
                    {
                        this.ProjectCase = JsonConvert.SerializeObject(dt2);
                    }
                }
            }
            // This check sits outside the IsPostBack test, so a save request writes its JSON and
            // ends the response on any request type, and no page markup is rendered.
            if (method == "saveDirectory")
            {
                ReturnCode returnCode = new ReturnCode();
                returnCode = SaveDirectory();
                Response.Write(JsonConvert.SerializeObject(returnCode));
                Response.End();
            }
        }

        /// <summary>
        /// Writes the posted directory form for the current member. It returns the ReturnCode of
        /// the last step that ran: the update or insert, or the project-link delete when that write
        /// succeeded.
        /// </summary>
        public ReturnCode SaveDirectory()
        {
            ReturnCode returnCode = new ReturnCode();
            Hashtable MemberParams = new Hashtable();
            long ID = 0;
            MemberParams.Add("MemberID", this.UserID);
            MemberParams.Add("LogoType", PublicFuction.CNullToInt(Request.Form["LogoType"]));
            MemberParams.Add("LogoFileID", PublicFuction.CNullToInt64(Request.Form["LogoFileID"]));
            MemberParams.Add("StyleFileID1", PublicFuction.CNullToInt64(Request.Form["StyleFileID1"]));
            MemberParams.Add("StyleFileID2", PublicFuction.CNullToInt64(Request.Form["StyleFileID2"]));
            MemberParams.Add("StyleFileID3", PublicFuction.CNullToInt64(Request.Form["StyleFileID3"]));
            MemberParams.Add("QrCodeFileID", PublicFuction.CNullToInt64(Request.Form["QrCodeFileID"]));
            MemberParams.Add("CompanyProfile", Request.Form["CompanyProfile"]);
            MemberParams.Add("WebsiteLink", Request.Form["WebsiteLink"]);
            MemberParams.Add("ConcatName", Request.Form["ConcatName"]);
            MemberParams.Add("ConcatPhone", Request.Form["ConcatPhone"]);
            MemberParams.Add("CreateMemberID", this.UserID);
            MemberParams.Add("UpdateMemberID", this.UserID);
            // The total directory count is read before the insert and becomes the new directory's
            // DirectoryNum; with 12 directories stored, the new one gets 12, because the
            // post-increment passes the old value.
            int DirectoryNum = cmBll.GetAllDirectoryCount();
            DataTable dt = cmBll.GetDirectoryByMemberID(this.UserID);
            // Only the first row returned for the member is used. It decides update versus insert,
            // and its ID is kept for the project links.
            if (dt != null && dt.Rows.Count > 0)
            {
                MemberParams.Add("UpdateDate", DateTime.Now);
                returnCode = cmBll.UpdateDirectory(MemberParams, PublicFuction.CNullToInt64(dt.Rows[0]["ID"]));
                ID = PublicFuction.CNullToInt64(dt.Rows[0]["ID"]);
            } 
            else
            {
                MemberParams.Add("DirectoryNum", DirectoryNum++);
                MemberParams.Add("DirectoryStatus", 1);
                MemberParams.Add("DirectoryUpDate", DateTime.Now);
                // InsertDirectory fills ID through ref with the new directory's key, which the
                // project-link steps below need.
                returnCode = cmBll.InsertDirectory(MemberParams, ref ID);
            }


            // Project links are touched only after the directory write reports a positive Code.
            if (returnCode.Code > 0)
            {
                //删除项目案例绑定
                returnCode = cmBll.DeleteDirectoryProject(ID);
                // All existing links were just removed, so the loop below rebuilds the full set
                // from ProjectItems. An empty or missing ProjectItems leaves the directory with no
                // project cases.
                if (returnCode.Code > 0)
                {
                    if (!string.IsNullOrEmpty(Request.Form["ProjectItems"]))
                    {
                        // ProjectItems is a JSON array of objects. Each object must carry Type,
                        // ProjectName, ProjectDescription and FileID, or the DataRow lookups below
                        // throw.
                        DataTable table = JsonConvert.DeserializeObject<DataTable>(Request.Form["ProjectItems"]);
                        if (table != null && table.Rows.Count > 0)
                        {
                            //添加项目案例绑定
                            for (int i = 0; i < table.Rows.Count; i++)
                            {
                                string ID00 = "0";
                                Dictionary<string, string> ProjectParams = new Dictionary<string, string>();
                                ProjectParams.Add("DirectoryID", ID.ToString());
                                ProjectParams.Add("Type", table.Rows[i]["Type"].ToString());
                                ProjectParams.Add("ProjectName", table.Rows[i]["ProjectName"].ToString());
                                ProjectParams.Add("ProjectDescription", table.Rows[i]["ProjectDescription"].ToString());
                                ProjectParams.Add("FileID", table.Rows[i]["FileID"].ToString());
                                // returnCode is not reassigned here, so the method's result
                                // remains the delete step's code.
                                cmBll.InsertDirectoryProject(ProjectParams, ref ID00);
                            }
                        }
                    }
                }
            }

            return returnCode;
        }
    }
}
