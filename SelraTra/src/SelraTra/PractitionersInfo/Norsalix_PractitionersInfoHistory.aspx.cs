/*
 * Shows the signed-in user's submitted practitioner record and serves its JSON list call.
 * Page_Load takes the user id from Session["WEBUserID"] and answers with code 445 when WEBUserID
 * is null. For method=GetList it returns the detail list as JSON; otherwise it loads the first
 * submitted record into row for GetValue.
 */
using System;
using COSystemLib.Base;
using Newtonsoft.Json;
using RegisterManager.Activity;
using System.Data;
using System.Linq;

namespace SelraTra.PractitionersInfo
{
    public class Norsalix_PractitionersInfoHistory : Common.BasePage
    {
        protected DataRow row;
        protected DataRow row1;
        protected DataRow row2;
        WebResourcePractitionersInfo practitionersInfoBLL = new WebResourcePractitionersInfo();
        WebResourcePractitionersInfoDetail practitionersInfoDetailBLL = new WebResourcePractitionersInfoDetail();

        private bool isGet;
        protected RegisterManagerLib.Resource resource;
        protected System.Web.UI.HtmlControls.HtmlForm form1;
        protected System.Web.UI.HtmlControls.HtmlInputHidden hidResourceId;
        protected System.Web.UI.HtmlControls.HtmlInputHidden hidID;
        protected System.Web.UI.HtmlControls.HtmlInputHidden hidUserID;
        protected System.Web.UI.HtmlControls.HtmlGenericControl ResourceTitle;

        protected override void OnInit(EventArgs e)
        {
            string userID = Request.QueryString["userID"];
            if (!string.IsNullOrWhiteSpace(userID))
            {
                hidUserID.Value = userID;
            }
        }

        /// <summary>
        /// There is no IsPostBack check, so every request, postbacks included, reruns the user
        /// check and the loading.
        /// </summary>
        protected void Page_Load(object sender, EventArgs e)
        {
            resource = new RegisterManagerLib.Resource();
            string method = Request.QueryString["method"];
            string id = Request.QueryString["id"];
            var userID = Request.QueryString["userID"];

            string SessionedUserID = string.Empty;
            if (WEBUserID != null)
            {
                SessionedUserID = Session["WEBUserID"].ToString();
            }
            else
            {
                // Response.End stops the page here, so without a user nothing below runs and the
                // reply is only this JSON object, with the requested id echoed back.
                Response.Write(JsonConvert.SerializeObject(
                   new {
                       code = 445,
                       id = id }));
                //刷新都无需输出代码
                Response.End();
            }

            // The list is fetched by the session user id alone; the id and userID query values
            // play no part in it.
            if (method == "GetList")
            {
                var coSystemResult = practitionersInfoDetailBLL.GetWebResourcePractitionersInfoDetailList(SessionedUserID);
                this.Response.Clear();
                this.Response.Write(JsonConvert.SerializeObject(coSystemResult));
                //刷新都无需输出代码
                this.Response.End();

            }


            if (!string.IsNullOrEmpty(SessionedUserID))
            {
                // Only the first returned row is kept. When none match, isGet stays false and
                // GetValue returns "".
                var data = practitionersInfoBLL.GetWebResourcePractitionersInfoList(SessionedUserID, "AND a.status=1 ");//已提交的才显示
                if (data != null && data.Rows != null && data.Rows.Count > 0)
                {
                    isGet = true;
                    row = data.Rows[0];
                }
            }
        }


        protected string GetValue(string colName)
        {
            if (isGet)
            {
                if (row != null)
                {
                    // The same four-column whitelist as the edit and show pages; other names give
                    // "".
                    string[] array = new string[] { "InfoContactName", "JobTitle", "ContactNumber", "CompanyInfoFile" };
                    if (array.Contains(colName))
                        return PublicFuction.CNullToStr(row[colName]);
                }
            }
            return "";
        }
    }
}
