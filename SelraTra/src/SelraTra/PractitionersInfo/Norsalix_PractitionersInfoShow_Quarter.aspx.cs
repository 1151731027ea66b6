/*
 * Quarterly practitioner page that both displays a record and accepts saves. method=save passes
 * the posted form and the userID query value to the detail BLL's Save and replies with a JSON code
 * and id. Any other request with an id loads the header row and up to two detail rows for the
 * GetValue overloads. Unlike the yearly edit page, the save path neither calls
 * Common.Util.SetService nor clears the response first.
 */
using System;
using COSystemLib.Base;
using Newtonsoft.Json;
using RegisterManager.Activity;
using System.Data;
using System.Linq;

namespace SelraTra.PractitionersInfo
{
    public class Norsalix_PractitionersInfoShow_Quarter : Common.BasePage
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

        protected void Page_Load(object sender, EventArgs e)
        {
            resource = new RegisterManagerLib.Resource();
            string method = Request.QueryString["method"];
            string resourceID = Request.QueryString["resourceID"];
            string id = Request.QueryString["id"];
            var userID = Request.QueryString["userID"];

            if (string.IsNullOrEmpty(resourceID))
            {
                resourceID = Request.Form["resourceID"];
            }
            // resourceID, from the query or the form, is only echoed into hidResourceId; loading
            // is keyed on id.
            if (method == "save")
            {
                var coSystemResult = practitionersInfoDetailBLL.Save(
                    Request.Form,
                    ref id,
                    -1,
                    "",
                    userID);
                // Response.End ends the request, so the else-if branch and the hidResourceId
                // assignment never run for a save.
                this.Response.Write(JsonConvert.SerializeObject(
                   new {
                       code = coSystemResult.Code,
                       id = id }));
                //刷新都无需输出代码
                this.Response.End();

            }
            else if (!string.IsNullOrEmpty(id))
            {
                // Skipped when id is empty, which leaves isGet false so both GetValue overloads
                // return their defaults.
                var data = practitionersInfoBLL.GetWebResourcePractitionersInfo(id);
                if (data != null && data.Rows != null && data.Rows.Count > 0)
                {
                    isGet = true;
                    row = data.Rows[0];
                    hidID.Value = row["ID"].ToString();
                    this.ResourceTitle.InnerText = row["Title"].ToString();
                    //详细

                    var data1 = practitionersInfoDetailBLL.GetWebResourcePractitionersInfoDetail(PublicFuction.CNullToStr(row["ID"]));
                    if (data1 != null && data1.Rows != null && data1.Rows.Count > 0)
                    {
                        row1 = data1.Rows[0];//本年度

                        // A single detail row leaves row2 null, because each request gets a new
                        // page instance.
                        if (data1.Rows.Count > 1)
                            row2 = data1.Rows[1];//去年
                    }
                }
            }

            hidResourceId.Value = resourceID;
        }


        /// <summary>
        /// Returns one of four whitelisted header columns, or "" when nothing loaded or the name is
        /// not listed.
        /// </summary>
        protected string GetValue(string colName)
        {
            if (isGet)
            {
                if (row != null)
                {
                    string[] array = new string[] { "InfoContactName", "JobTitle", "ContactNumber", "CompanyInfoFile" };
                    if (array.Contains(colName))
                        return PublicFuction.CNullToStr(row[colName]);
                }
            }
            return "";
        }

        /// <summary>
        /// 按详细显示
        /// </summary>
        /// <param name="colName"></param>
        /// <param name="type"></param>
        /// <returns></returns>
        protected string GetValue(string colName, int type)
        {
            // "0" for type 1 and "0.00" otherwise, returned whenever no non-blank value is found.
            string nullStr = (type == 1) ? "0" : "0.00";
            if (isGet && row != null)
            {
                // The text before the first '_' names the column and the text after it chooses the
                // row: digits 0 or 2 select row1, and 1 or 3 select row2. For example, "Count_2"
                // gives row1["Count"] if row1 exists and the value is not blank, else nullStr;
                // "Count_5" always gives nullStr.
                string[] array = colName.Split('_');
                if (array.Count() > 1)
                {
                    if (row1 != null && (array[1].Contains("0") || array[1].Contains("2")))
                    {
                        if (!string.IsNullOrWhiteSpace(PublicFuction.CNullToStr(row1[array[0]])))
                            return PublicFuction.CNullToStr(row1[array[0]]);
                    }
                    // Also reached when the row1 check found nothing, so a suffix like "03" falls
                    // back to row2.
                    if (row2 != null && (array[1].Contains("1") || array[1].Contains("3")))
                    {
                        if (!string.IsNullOrWhiteSpace(PublicFuction.CNullToStr(row2[array[0]])))
                            return PublicFuction.CNullToStr(row2[array[0]]);
                    }
                }
            }
            return nullStr;
        }
    }
}
