/*
 * Serves the form for a property-service info record. On load it builds a job-title dropdown from
 * a system parameter list. When an id is given and a record is found, the record is loaded for
 * editing and the dropdown is rebuilt with the stored value preselected. A request with
 * method=save sends all posted fields to NewSave1 and reports the outcome through ShowMessage.
 * GetValue lets the markup read columns of the loaded row, and GetSelectJob produces the select
 * element's HTML.
 */
using System;
using System.Collections;
using System.Web;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Data;
using RegisterManagerLib;
using COSystemLib.Ado;
using RegisterManager.Activity;
using COSystemLib.Base;
using SelraTra.Common;

namespace SelraTra.Activity
{
    public partial class PropertyServiceInfoSecond : BasePage
    {    
        private WebResourcePractitionersInfo practitionersInfoBLL = new WebResourcePractitionersInfo();
        private WebResourcePropertyServiceInfo webResourcePropertyServiceInfoBLL = new WebResourcePropertyServiceInfo("Register_WebResource_PropertyServiceInfo");
        /// <summary>
        /// Set only when the lookup by id finds a record; until then GetValue returns an empty
        /// string.
        /// </summary>
        protected DataRow row;
        private bool isGet;
        protected RegisterManagerLib.Resource resource;
        protected string strTitle = "";
        protected string ContactsJobTitle = "";
        protected bool isAdmin = false;
        protected HtmlInputHidden hidResourceId;
        protected HtmlInputHidden hidID;
        /// <summary>
        /// The base initialization is skipped only when a back-office session UserID and a
        /// non-blank UserID query value are both present.
        /// </summary>
        protected override void OnInit(EventArgs e)
        {
            if (Session["UserID"] == null || string.IsNullOrWhiteSpace(Request.QueryString["UserID"]))
            {
                base.OnInit(e);
            }
        }
        protected void Page_Load(object sender, EventArgs e)
        {
            if (Session["UserID"] != null && PublicFuction.CNullToStr(Session["UserID"]) == "1")
                isAdmin = true;

            resource = new RegisterManagerLib.Resource();
            string strFunction = Request.QueryString["method"];
            string resourceID = Request.QueryString["resourceId"];
            long id = PublicFuction.CNullToInt64(Request.QueryString["id"]);
            string typeid = string.Empty;
            // resourceId comes from the query string and falls back to the posted form field.
            if (string.IsNullOrEmpty(resourceID))
            {
                resourceID = Request.Form["resourceId"];
            }
            DataTable dt = new SystemParamValue().queryParam(10400501);
            // The first build has no selected value, so the placeholder option ends up selected.
            ContactsJobTitle = GetSelectJob(dt, "ContactsJobTitle", "");
            if (strFunction == "save")//保存按钮
            {
                Util.SetService((int)BFDEmumType.TrainIsSubmit, PublicFuction.CNullToInt(typeid));
                // Buffered output is cleared before Save, so only the message written through
                // ShowMessage is sent.
                Response.Clear();
                Save(resourceID);
            }
            else
            {
                //编辑
                if (id > 0)
                {
                    // The first matching row is kept in row and drives the hidden id, the title
                    // and the dropdown's preselected value.
                    DataTable dtTmp = webResourcePropertyServiceInfoBLL.GetInfoByResourceActivityID(id.ToString());
                    if (dtTmp != null && dtTmp.Rows != null && dtTmp.Rows.Count > 0)
                    {
                        isGet = true;
                        row = dtTmp.Rows[0];
                        hidID.Value = row["ID"].ToString();
                        strTitle = PublicFuction.CNullToStr(dtTmp.Rows[0]["Title"]);
                        ContactsJobTitle = GetSelectJob(dt, "ContactsJobTitle", GetValue("ContactsJobTitle"));
                    }
                }
                // The activity title is used when no record was found or the record's Title is
                // empty.
                if (strTitle == "")
                {
                    strTitle = GetActivityTitle(resourceID);
                }
            }
            hidResourceId.Value = resourceID;
        }
        /// <summary>
        /// 提交表单
        /// </summary>
        /// <param name="resourceID">作品id</param>
        private void Save(string resourceID)
        {
            Hashtable all = new Hashtable();
            // Hashtable.Add throws ArgumentException on a duplicate key.
            foreach (string key in Request.Form.AllKeys)
            {
                all.Add(key, Request.Form[key]);
            }
            long userid = PublicFuction.CNullToInt64(Session["UserID"]);
            long weiuserid = PublicFuction.CNullToInt64(Session["WebUserID"]);
            long id = PublicFuction.CNullToInt64(Request.QueryString["id"]);
            // The id comes from the query string, or from the form when the query gives 0 or less.
            // It is passed by ref, so ShowMessage gets whatever id NewSave1 leaves in it.
            if (id <= 0)
                id = PublicFuction.CNullToInt64(Request.Form["id"]);
        
            ReturnCode rc = webResourcePropertyServiceInfoBLL.NewSave1(all, ref id, weiuserid, 0);
            ShowMessage(rc, id.ToString());
        }

        /// <summary>
        /// 获取选中项的值
        /// </summary>
        /// <param name="colName">选择列的名称</param>
        /// <returns></returns>
        protected string GetValue(string colName)
        {
            if (row != null)
            {
                return PublicFuction.CNullToStr(row[colName]);
            }
            else return "";
        }

        protected string GetSelectJob(DataTable dt, string name, string val)
        {
            // Each parameter row becomes an option whose value and text are both ParamValueName,
            // marked selected when it equals val. The placeholder with value "0" is appended last
            // and is selected only if no "selected" text has been written yet. For example, a val
            // of "" matches no row, so the placeholder is selected.
            string selectCode = "<select name=\"" + name + "\" id=\"" + name + "\" style='background: #ffffff; border: 1px solid #cccccc; border-radius: 3px; width: 154px; height: 30px;'>";
            bool flag = false;
            foreach (DataRow dr in dt.Rows)
            {
                flag = val.Equals(dr["ParamValueName"].ToString());
                selectCode += "<option value=\"" + dr["ParamValueName"] + "\" " + (flag ? "selected=\"selected\"" : "") + ">" + dr["ParamValueName"] + "</option>";
            }
            selectCode += "<option  " + (selectCode.IndexOf("selected") >= 0 ? "" : " selected=\"selected\" ") + " value=\"0\">---请选择---</option>";
            selectCode += "</select>";
            return selectCode;
        }
    }
}
