/*
 * Lets a logged-in site user view and save property-service information for a resource. It also
 * builds a select list of contact job titles from system parameter 10400501. Loading works as
 * follows: the query id or the user's activity for the resource leads to a record. The record's
 * row is kept only when its MemberID equals the current web user, and then the select is rebuilt
 * with the stored job title preselected. Save passes every posted field to NewSave1 and reports
 * through ShowMessage.
 */
using System;
using System.Data;
using COSystemLib.Ado;
using COSystemLib.Base;
using Newtonsoft.Json;
using RegisterManager.Activity;
using RegisterManagerLib;
using SelraTra.Common;


namespace SelraTra.Activity
{
    public partial class PropertyServiceInfo : BasePage
    {
        private WebResourcePractitionersInfo practitionersInfoBLL = new WebResourcePractitionersInfo();
        private WebResourcePropertyServiceInfo webResourcePropertyServiceInfoBLL = new WebResourcePropertyServiceInfo("Register_WebResource_PropertyServiceInfo");
        protected DataRow row;
        protected string strTitle = "";
        private bool isGet = false;
        protected Resource resource;
        /// <summary>
        /// Holds the complete select markup, not a plain value.
        /// </summary>
        protected string ContactsJobTitle = "";
        protected void Page_Load(object sender, EventArgs e)
        {
            resource = new Resource();
            string method = Request.QueryString["method"];
            string resourceId = Request.QueryString["resourceId"];
            long ID = PublicFuction.CNullToInt64(Request.QueryString["id"]);
            string webUserId = string.Empty;
            if (this.WEBUserID != null)
            {
                webUserId = Session["WEBUserID"].ToString();
            }
            else
            {
                Response.Write(JsonConvert.SerializeObject(new { type = 445, message = ID }));//登录失效
                Response.End();
            }
            if (string.IsNullOrEmpty(resourceId))
            {
                resourceId = Request.Form["resourceId"];
            }
            //联系人职务
            var jobTable = (new SystemParamValue()).queryParam(10400501);
            // The list is built before the method branch, so it exists on every path. Passing ""
            // leaves the placeholder option selected.
            ContactsJobTitle = GetSelectJob(jobTable, "ContactsJobTitle", "");
            if (method == "save")
            {
                Util.SetService(2, PublicFuction.CNullToInt(webUserId));
                Response.Clear();
                System.Collections.Hashtable ht = new System.Collections.Hashtable();

                foreach (string key in Request.Form.AllKeys)
                {
                    ht.Add(key, Request.Form[key]);
                }
                Save(resourceId);
            }
            else
            {
                if (PublicFuction.CNullToInt64(ID) < 1)
                {
                    // Without an id, the activity is looked up by the current web user as member
                    // and the numeric resourceId.
                    DataTable table1 = webResourcePropertyServiceInfoBLL.GetInfoByQurey(" and B.MemberID=" + WEBUserID + " and C.ID=" + PublicFuction.CNullToInt64(resourceId));
                    if (table1 != null && table1.Rows != null && table1.Rows.Count > 0)
                    {
                        ID = PublicFuction.CNullToInt64(table1.Rows[0]["WebResourceActivityID"]);
                        strTitle = PublicFuction.CNullToStr(table1.Rows[0]["Title"]);
                    }
                }

                if (ID > 0)
                {
                    DataTable dt = webResourcePropertyServiceInfoBLL.GetInfoByResourceActivityID(ID.ToString());
                    // The row is kept only when the record's MemberID matches the current web
                    // user. Otherwise row stays null and the fields are shown empty.
                    if (dt != null && dt.Rows != null && dt.Rows.Count > 0 && PublicFuction.CNullToStr(dt.Rows[0]["MemberID"]) == webUserId)
                    {
                        isGet = true;
                        row = dt.Rows[0];
                        hidID.Value = row["ID"].ToString();
                        strTitle = PublicFuction.CNullToStr(dt.Rows[0]["Title"]);
                        // The list is rebuilt with the stored job title so that value is the
                        // preselected option.
                        ContactsJobTitle = GetSelectJob(jobTable, "ContactsJobTitle", GetValue("ContactsJobTitle"));
                    }

                }
                if (strTitle == "")
                {
                    strTitle = GetActivityTitle(resourceId);
                }
            }
            hidResourceId.Value = resourceId;
        }
        private void Save(string resourceID)
        {
            System.Collections.Hashtable ht = new System.Collections.Hashtable();

            foreach (string key in Request.Form.AllKeys)
            {
                ht.Add(key, Request.Form[key]);
            }
            long UserID = PublicFuction.CNullToInt64(Session["UserID"]);
            long WebUserID = PublicFuction.CNullToInt64(Session["WebUserID"]);
            long ID = PublicFuction.CNullToInt64(Request.QueryString["id"]);
            int saveType = PublicFuction.CNullToInt(Request.QueryString["saveType"]);
            if (ID <= 0)
                ID = PublicFuction.CNullToInt64(Request.Form["id"]);
            // NewSave1 updates ID through ref before it is passed to ShowMessage.
            ReturnCode result = webResourcePropertyServiceInfoBLL.NewSave1(ht, ref ID, WebUserID, 0);
            ShowMessage(result, ID.ToString());
        }


        /// <summary>
        /// When no row is loaded, the IsMember column is answered from the session: "1" gives "是"
        /// and anything else, including a missing value, gives "否".
        /// </summary>
        protected string GetValue(string colName)
        {
            if (row != null)
            {
                return PublicFuction.CNullToStr(row[colName]);
            }
            else if(colName == "IsMember")
            {
                if (Session["IsMember"] != null && Session["IsMember"].ToString() == "1")
                {
                    return "是";
                }
                else
                {
                    return "否";
                }
            }
            else
            {
                return "";
            }
        }

        /// <summary>
        /// 拼接select
        /// </summary>
        /// <param name="dt">数据源</param>
        /// <param name="name">select元素名</param>
        /// <param name="val">value</param>
        /// <returns>返回拼接完成的select字符串</returns>
        protected string GetSelectJob(DataTable dt, string name, string val)
        {
            // Each ParamValueName serves as both the option value and its text. The placeholder
            // with value "0" is appended last and is selected only when no earlier option is. For
            // example, a val that matches a row selects that option, while "" selects the
            // placeholder.
            string option = "<select name=\"" + name + "\" id=\"" + name + "\" style='background: #ffffff; border: 1px solid #cccccc; border-radius: 3px; width: 154px; height: 30px;'>";
            bool isHav = false;
            foreach (DataRow row in dt.Rows)
            {
                isHav = val.Equals(row["ParamValueName"].ToString());
                option += "<option value=\"" + row["ParamValueName"] + "\" " +
                    (isHav ? "selected=\"selected\"" : "") + ">" + row["ParamValueName"] + "</option>";
            }

            // Searches the whole markup built so far for the text "selected" to decide whether the
            // placeholder should be the default.
            option = option + "<option  " + (option.IndexOf("selected") >= 0 ? "" : " selected=\"selected\" ") + " value=\"0\">---请选择---</option>";
            option += "</select>";
            return option;
        }


    }
}
