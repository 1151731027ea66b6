/*
 * Serves a company membership application form in two ways. AJAX posts with method save1 or save2
 * write the submitted form through CompanyMember and reply with a short text or JSON body, then
 * end the response. Any other request loads the applicant's stored record into row, works out
 * whether it may be edited, and prebuilds two select lists that the markup prints. The current
 * user is taken from WEBUserID, else UserID, in session. InitData must run before the markup calls
 * GetValue or GetDateValue or reads canSave, because those depend on row, isGet and ent set there.
 */
using System;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.IO;
using COSystemLib.Ado;
using COSystemLib.Base;
using RegisterManager.CompanyMember;
using System.Data;
using RegisterManagerLib;
using Newtonsoft.Json;

namespace SelraTra.PrireVan
{
    public partial class PropMemberAdd : Common.BasePage
    {
        /// <summary>
        /// cmBll serves the loading in InitData, while bllCompanyMember serves the save handlers;
        /// they are separate instances.
        /// </summary>
        CompanyMember cmBll = new CompanyMember();
        CompanyMember bllCompanyMember = new CompanyMember();
        protected DataTable proTable = null;
        /// <summary>
        /// Rendered HTML of the ConstructionQuality drop-down, filled by InitData for the markup to
        /// print.
        /// </summary>
        protected string ConstructionTable = "";
        /// <summary>
        /// HTML select for ContactJob, built by GetSelectJob in InitData.
        /// </summary>
        protected string ManagerJob = "";
        /// <summary>
        /// Starts true so a user with no stored record can still fill in and submit the form; it is
        /// overwritten from CanSave only when a record is found.
        /// </summary>
        protected bool canSave = true;

        /// <summary>
        /// The applicant's loaded record, or a blank row of the same table when its Status is 7; it
        /// stays null when no record exists.
        /// </summary>
        protected DataRow row;
        /// <summary>
        /// Status entity for the record's StatusID; InitData guarantees it is not null once it
        /// finishes.
        /// </summary>
        protected StatusEntity ent;
        /// <summary>
        /// Set once a record row is loaded; while false, GetValue and GetDateValue return their
        /// defaults.
        /// </summary>
        bool isGet = false;
        protected string isback;

        /// <summary>
        /// Replaced in Page_Load by the raw isAdmin query value, which is null when absent; only
        /// "1" hides the navigation.
        /// </summary>
        protected string isAdmin = "0";

        /// <summary>
        /// base.OnInit runs only when no UserID is in session; with a UserID present it is skipped
        /// entirely.
        /// </summary>
        protected override void OnInit(EventArgs e)
        {
            string queryType = Request.QueryString["method"];

            // The early return keeps base.OnInit from being called a second time by the check
            // below.
            if (Request.QueryString["isAdmin"] == "1")
            {
                if (Session["UserID"] == null)
                {
                    base.OnInit(e);
                    return;
                }
            }
            // Requests with method postFile or getCity bypass this second check.
            if(queryType != "postFile" && queryType !="getCity" )
            {
                if (Session["UserID"] == null)//判断是否登录
                {
                    base.OnInit(e);
                }
            }
        }
        protected void Page_Load(object sender, EventArgs e)
        {
            isAdmin = Request.QueryString["isAdmin"];
            string queryType = Request.QueryString["method"];

            #region 保存表单
            // Defaults of "0" keep long.Parse in save1 from failing when neither session key is
            // set.
            string userID = "0";
            string webUserID = "0";
            // WEBUserID takes precedence over UserID, and both variables always end up holding the
            // same value.
            if (Session["WEBUserID"] != null)
            {
                webUserID = userID = Session["WEBUserID"].ToString();
            }
            else if (Session["UserID"] != null)
            {
                webUserID = userID = Session["UserID"].ToString();
            }
       
            switch (queryType)
            {
                case "save1":
                    long cmid = PublicFuction.CNullToInt64(Request["CompanyMemberID"]);
                    // isEdit starts at 1 and is cleared below when no usable earlier record
                    // exists; the client receives it as the first part of the reply.
                    int isEdit = 1;
                    // When no CompanyMemberID is posted, the user's existing record supplies the
                    // ID.
                    if (cmid <= 0)
                    {
                        DataTable dtcm = bllCompanyMember.GetCompanyMember(userID);
                        if (dtcm != null && dtcm.Rows != null && dtcm.Rows.Count > 0)
                        {
                            DataRow rowcm = dtcm.Rows[0];
                            cmid = PublicFuction.CNullToInt64(rowcm["ID"]);
                            // isEdit stays 1 only if GetSumMemberSecond counts at least one entry
                            // for that record's StatusID.
                            int count = bllCompanyMember.GetSumMemberSecond(" and StatusID=" + PublicFuction.CNullToInt(rowcm["StatusID"]));
                            if (count <= 0)
                                isEdit = 0;
                        }
                        else
                            isEdit = 0;

                    }
                    // cmid is passed by ref, so any ID that SocSave sets on it reaches both the
                    // session and the reply.
                    COSystemLib.Base.ReturnCode ret = bllCompanyMember.SocSave(Request.Form, ref cmid,long.Parse(webUserID),long.Parse(userID),PublicFuction.CNullToStr(Session["UserName"]), "");
                    
                    // The ID is stored only on the first save, so an ID already in session is
                    // never replaced.
                    if (Session["CompanyMemberID"] == null)
                    {
                        Session["CompanyMemberID"] = cmid;
                    }
                    Common.Util.SetService(5, PublicFuction.CNullToInt(webUserID));
                  
                    Response.Clear();
                    // The reply is isEdit and cmid joined by '§'; for example, a new applicant
                    // whose record ends up with ID 42 receives "0§42".
                    Response.Write(isEdit + "§" + cmid);
                    // Ending the response here keeps the form page from being rendered after an
                    // AJAX save.
                    Response.End();
                    return;
                // Saves the second-stage form for the posted StatusID and ctype under the current
                // user.
                case "save2":
                    long StatusID = PublicFuction.CNullToInt64(Request["StatusID"]);
                    string ctype = Request["ctype"];
                   
                   ret = bllCompanyMember.MemberSaveSecond(Request.Form, StatusID, ctype, long.Parse(userID));

                   Response.Clear();
                   // The reply body is always the JSON object {"code":444}.
                   Response.Write(JsonConvert.SerializeObject(new { code = 444 }));
                    
                   Response.End();
                    return;
            }
         
            

            #endregion
            if (isAdmin == "1")
            {//屏蔽工作区导航
                LeftMenu1.Visible = false;
                StepMenu1.Visible = false;
            }
            // Menus are fed only for non-admin views; any exception from assigning MemberServices
            // or ShowStepMenu is swallowed, so the form still renders.
            if (isAdmin != "1")
            {
                try
                {
                    LeftMenu1.MemberServices = MemberServices;
                    StepMenu1.ShowStepMenu = true;
                }
                catch (Exception) { }
            }
            // Any method value other than save1 or save2, including none, falls through to loading
            // and rendering the form.
            InitData(userID);
        }

        private void InitData(string userID)
        {
            // A session with MainMemberID above 0 receives only the message that sub-accounts must
            // apply with the main account, and the response ends there.
            if (PublicFuction.CNullToInt(HttpContext.Current.Session["MainMemberID"]) > 0)
            {
                Response.Clear();
                Response.Write("子账号无法申请协会会员，请用主账号登录申请！");
                Response.End();
            }

            string id = Request.QueryString["id"];
            // The id query value is used only for a back-office session (UserID set); otherwise
            // the current user's own record is loaded.
            DataTable dt = !string.IsNullOrEmpty(id) && Session["UserID"] != null ? cmBll.GetCompanyMember(id) : cmBll.GetCompanyMember(userID);
            if (dt != null && dt.Rows != null && dt.Rows.Count > 0)
            {
                row = dt.Rows[0];
                // A record with Status 7 is swapped for an empty row of the same table, so every
                // column is DBNull and the form starts blank.
                if (PublicFuction.CNullToInt(row["Status"]) == 7)
                {
                    row = dt.NewRow();
                }
                long StatusID = PublicFuction.CNullToInt64(row["StatusID"]);
                if (StatusID != 0)
                {
                    ent = new CompanyMember_Status().GetEntity(StatusID);
                }
                isGet = true;
                id = PublicFuction.CNullToStr(row["ID"]);
                // This must follow the assignment of row, because CanSave reads row for users
                // without a UserID session.
                canSave = CanSave;

                hidID.Value = id;
            }
            // The fallback keeps ent non-null for the markup when no record or StatusID was found.
            if (ent == null)
            {
                ent = new StatusEntity();
            }



            // The drop-down is bound with the stored ConstructionQuality as its selected value,
            // then rendered to a string kept in ConstructionTable; it is never added to the page's
            // control tree.
            DropDownList ddlList = new DropDownList();
            ddlList.ID = "ConstructionQuality";
            ddlList.Attributes.Add("name", "ConstructionQuality");
            new COSystemLib.BindData("10400568", ddlList, 7, GetValue("ConstructionQuality"));
            StringWriter writer = new StringWriter();
            HtmlTextWriter textWriter = new HtmlTextWriter(writer);
            ddlList.RenderControl(textWriter);
            ConstructionTable = writer.ToString();



            SystemParamValue spv = new SystemParamValue();
            // Each ParamValueName of this parameter list becomes a ContactJob option, with the
            // saved ContactJob preselected.
            DataTable datMajorPeople = spv.queryParam(10400501);
            ManagerJob = GetSelectJob(datMajorPeople, "ContactJob", GetValue("ContactJob"));
        }

        /// <summary>
        /// Builds select markup by string concatenation, with one option per row of dt and
        /// ParamValueName as both value and label. An option is marked selected when it equals val
        /// exactly (case-sensitive). For example, rows "A" and "B" with val "B" give &lt;select
        /// name="ContactJob" id="ContactJob"&gt;&lt;option value="A" &gt;A&lt;/option&gt;&lt;option
        /// value="B" selected="selected"&gt;B&lt;/option&gt;&lt;/select&gt;.
        /// </summary>
        protected string GetSelectJob(DataTable dt, string name, string val)
        {
            string content = "<select name=\"" + name + "\" id=\"" + name + "\">";
            bool isSelect = false;
            foreach (DataRow item in dt.Rows)
            {
                isSelect = val.Equals(item["ParamValueName"].ToString());
                content += "<option value=\"" + item["ParamValueName"] + "\" " + (isSelect ? "selected=\"selected\"" : "") + ">" + item["ParamValueName"] + "</option>";
            }
            content += "</select>";
            return content;
        }

        /// <summary>
        /// Converts the string to a byte before looking up the member type name.
        /// </summary>
        protected string GetMemberType(string type)
        {//会员类型
            return CompanyMember_Status.GetMemberTypeName(PublicFuction.CNullToByte(type));
        }


        /// <summary>
        /// Back-office users (UserID in session) may save when authorization 107515 grants Modify.
        /// Other users may save when the row's status is neither "1" nor "5" and WEBUserID is not
        /// null. The second branch reads row, so it must not be evaluated before row is assigned.
        /// </summary>
        public bool CanSave
        {
            get
            {
                if (Session["UserID"] != null)
                {
                    COSystemLib.Base.Authorization auth = new COSystemLib.Base.Authorization("107515");
                    return auth.Modify;
                }
                else
                {
                    // DataRow column lookup falls back to a case-insensitive match, so "status"
                    // reads the Status column.
                    string curstatus = PublicFuction.CNullToStr(row["status"]);
                    return curstatus != "1" && curstatus != "5" && WEBUserID != null;
                }
            }
        }
        /// <summary>
        /// Returns "1995-01-01" when no record is loaded or the column is empty, which includes
        /// every column of the blank Status-7 row; otherwise returns the value formatted by
        /// CNullToDateString.
        /// </summary>
        protected string GetDateValue(string colName)
        {
            if (isGet)
            {
                if (row != null)
                {
                    string str1 = PublicFuction.CNullToStr(row[colName]);
                    if (string.IsNullOrEmpty(str1))
                    {
                        return "1995-01-01";
                    }
                    else
                    {
                        return COSystemLib.Base.PublicFuction.CNullToDateString(row[colName]);
                    }
                }
            }
            return "1995-01-01";
        }
        /// <summary>
        /// Once a record is loaded, returns the column's text; colName must name a column of row,
        /// or the DataRow indexer throws.
        /// </summary>
        protected string GetValue(string colName)
        {
            if (isGet)
            {
                if (row != null)
                {
                    return PublicFuction.CNullToStr(row[colName]);
                }
                else if (colName == "CompanyName")
                {
                    // Without a stored value, CompanyName falls back to the WorkCompany of the
                    // Member found by the session's WEBUserID.
                    DataTable dtM = new Member().Query(" And A.ID=" + Session["WEBUserID"]);
                    if (dtM != null && dtM.Rows != null && dtM.Rows.Count > 0)
                    {
                        return PublicFuction.CNullToStr(dtM.Rows[0]["WorkCompany"]);
                    }
                }
            }
            else if (colName == "CompanyName")
            {
                DataTable dtM = new Member().Query(" And A.ID=" + Session["WEBUserID"]);
                if (dtM != null && dtM.Rows != null && dtM.Rows.Count > 0)
                {
                    return PublicFuction.CNullToStr(dtM.Rows[0]["WorkCompany"]);
                }
            }
            // Any other column, and a CompanyName with no matching Member, yields an empty string.
            return "";
        }
    }
}
