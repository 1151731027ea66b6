/*
 * Serves the yearly practitioners report form. With method=save it passes posted figures to
 * WebResourcePractitionersInfoDetail.Save and ends with a JSON {code, msg} reply. Otherwise it
 * loads the member's report for the given resourceID, so the markup can prefill fields. Contact
 * fields come from the master row and figures from up to two detail rows, the first for current
 * periods and the second for previous ones, read through the GetValue overloads. OnInit stops
 * requests that have no WEBUserID with a JSON code 444 reply.
 */
using COSystemLib.Base;
using RegisterManager.Activity;
using RegisterManagerLib;
using System;
using System.Collections;
using System.Data;
using System.Linq;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using Newtonsoft.Json;
using SelraTra.Common;

namespace SelraTra.PractitionersInfo
{
    public partial class Norsalix_PractitionersInfoAdd_Year : BasePage
    {
        WebResourcePractitionersInfo practitionersInfoBLL = new WebResourcePractitionersInfo();
        WebResourcePractitionersInfoDetail practitionersInfoDetailBLL = new WebResourcePractitionersInfoDetail();
        protected DataRow row;
        protected DataRow row1;
        protected DataRow row2;
        /// <summary>
        /// Becomes true only when the master row is loaded; until then every GetValue call returns
        /// its default.
        /// </summary>
        private bool isGet;

        protected override void OnInit(EventArgs e)
        {
            // Response.End ends the request, so Page_Load never runs for a caller without a
            // WEBUserID.
            if (this.WEBUserID == null)
            {
                Response.Clear();
                Response.Write(JsonConvert.SerializeObject(new Hashtable()
                {
                    { "code", 444 },
                    { "msg", -1 }
                }));
                Response.End();
            }
        }

        protected Resource resource;
        protected void Page_Load(object sender, EventArgs e)
        {
            NorsalixLeftMenu1.MemberServices = this.MemberServices;
            HfLeftMenu1.MemberServices = this.MemberServices;
            resource = new Resource();
            string method = Request.QueryString["method"];
            string resourceID = Request.QueryString["resourceID"];
            string id = Request.QueryString["id"];
            string userID = string.Empty;
            string saveType = Request.QueryString["saveType"];
            if (WEBUserID != null)
            {
                // userID takes the WEBUserID property value, and it is used both for the report
                // lookup and for the save.
                userID = this.WEBUserID;
            }
            else
            {
                Response.Write(JsonConvert.SerializeObject(new Hashtable()
                {
                    { "code", 445 },
                    { "msg", id }
                }));
                Response.End();
            }
            if (string.IsNullOrEmpty(resourceID))
            {
                resourceID = Request.Form["resourceID"];
            }
            if (method == "save")//保存
            {
                // SetService is called before the save with 2 and the numeric user ID.
                Util.SetService(2, PublicFuction.CNullToInt(userID));
                Response.Clear();
                // Any saveType other than "0" saves as type 1. Save rewrites id through ref, and
                // the reply returns it as msg next to the result code.
                ReturnCode rc = this.practitionersInfoDetailBLL.Save(Request.Form, ref id, saveType == "0" ? 0 : 1, userID, "");
                Response.Write(JsonConvert.SerializeObject(new Hashtable() { { "code", rc.Code }, { "msg", id } }));
                Response.End();
            }
            else if (!string.IsNullOrEmpty(resourceID))//编辑
            {
                // The lookup takes both the user and the resource ID. If it returns no rows, isGet
                // stays false and every field shows its default.
                DataTable dt1 = practitionersInfoBLL.GetWebResourcePractitionersInfo(userID, resourceID);
                if (dt1 != null && dt1.Rows != null && dt1.Rows.Count > 0)
                {
                    isGet = true;
                    row = dt1.Rows[0];
                    hidID.Value = row["ID"].ToString();
                    DataTable dt2 = practitionersInfoDetailBLL.GetWebResourcePractitionersInfoDetail(PublicFuction.CNullToStr(row["ID"]));
                    if (dt2 != null && dt2.Rows != null && dt2.Rows.Count > 0)
                    {
                        row1 = dt2.Rows[0];
                        // row2 is assigned only when a second detail row exists; otherwise it
                        // keeps its null default, and previous-period fields show the fallback.
                        if (dt2.Rows.Count > 1)
                            row2 = dt2.Rows[1];
                    }
                }
            }
            // Set on every request that is not a save, whether or not a report was found.
            hidResourceId.Value = resourceID;
        }

        /// <summary>
        /// 获取值
        /// </summary>
        /// <param name="colName">栏目名</param>
        /// <returns></returns>
        protected String GetValue(string colName)
        {
            // Reads only InfoContactName, JobTitle, ContactNumber or CompanyInfoFile from the
            // master row; any other column name yields an empty string.
            if (isGet)
            {
                if (row != null)
                {
                    string[] col = new string[] { "InfoContactName", "JobTitle", "ContactNumber", "CompanyInfoFile" };
                    if (col.Contains(colName))
                        return PublicFuction.CNullToStr(row[colName]);
                }
            }
            return "";
        }

        /// <summary>
        /// 获取值
        /// </summary>
        /// <param name="colName">栏目名_01 0=本年度；1=上年度；2=本季度；3=上季度；</param>
        /// <param name="type">类型 1=数值,其他为浮点型</param>
        /// <returns></returns>
        protected String GetValue(string colName, int type)
        {
            // For example, GetValue("Total_0", 1) returns row1's Total when it is non-blank and
            // "0" otherwise, while a suffix of 1 or 3 reads row2 instead. A name without '_' skips
            // both lookups.
            string data = type == 1 ? "0" : "0.00";
            if (isGet && row != null)
            {
                string[] col = colName.Split('_');
                if (col.Count() > 1)
                {
                    // Because Contains matches the digit anywhere in the suffix, a suffix holding
                    // both 0 and 1 tries row1 first and falls through to row2 only when row1's
                    // value is blank.
                    if (row1 != null && (col[1].Contains("0") || col[1].Contains("2")))
                    {
                        if (!string.IsNullOrWhiteSpace(PublicFuction.CNullToStr(row1[col[0]])))
                            return PublicFuction.CNullToStr(row1[col[0]]);
                    }
                    if (row2 != null && (col[1].Contains("1") || col[1].Contains("3")))
                    {
                        if (!string.IsNullOrWhiteSpace(PublicFuction.CNullToStr(row2[col[0]])))
                            return PublicFuction.CNullToStr(row2[col[0]]);
                    }
                }
            }
            return data;
        }
    }
}
