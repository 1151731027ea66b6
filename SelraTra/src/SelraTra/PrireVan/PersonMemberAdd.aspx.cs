/*
 * Serves a membership application page for a member company, acting both as a form and as a small
 * endpoint for posted saves. Page_Load takes the acting user from the WEBUserID session key,
 * falling back to UserID. For method=save1 or save2 it saves the posted form, writes a short reply
 * and ends the response. Any other request renders the form. InitData loads the member's row and
 * status entity and sets isGet. The rendering helpers GetValue, GetDateValue, GetNewDateValue and
 * GetOtherContact read that state, so InitData must run before they are called.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Xml.Linq;
using COSystemLib;
using RegisterManager.CompanyMember;
using System.Text;
using COSystemLib.Ado;
using RegisterManager;
using COSystemLib.Base;
using Newtonsoft.Json;
using SelraTra.Common;

namespace SelraTra.PrireVan
{
    public class PersonMemberAdd : SelraTra.Common.BasePage
    {
        /// <summary>
        /// Used for the read queries in InitData, while bllCompanyMember handles the save calls;
        /// both are separate CompanyMember instances.
        /// </summary>
        private CompanyMember cmBll = new CompanyMember();
        protected DataTable proTable = null;
        protected string ConstructionTable = "";
        /// <summary>
        /// 管理岗位
        /// </summary>
        protected string ManagerJob = "";

        /// <summary>
        /// The member row the form renders. Only InitData sets it, and it may be a blank NewRow
        /// whose columns are all DBNull.
        /// </summary>
        protected DataRow row;
        /// <summary>
        /// Never null after InitData, which falls back to an empty StatusEntity when no status
        /// record is loaded.
        /// </summary>
        protected RegisterManager.CompanyMember.StatusEntity ent;
        protected SelraTra.UserControl.LeftMenu LeftMenu1;
        protected SelraTra.UserControl.StepMenu StepMenu1;
        protected bool canSave = true;
        private CompanyMember bllCompanyMember = new CompanyMember();
        /// <summary>
        /// Set by InitData only when a member row was found; the value helpers check it before
        /// reading row.
        /// </summary>
        private bool isGet = false;
        protected string isback;
        protected HtmlInputHidden hidID;
        /// <summary>
        /// When isAdmin is 1 and no UserID is in session, base initialisation runs and the method
        /// returns before the method check. Otherwise base initialisation runs only when UserID is
        /// absent and the request is not postFile or getCity.
        /// </summary>
        protected override void OnInit(EventArgs e)
        {
            string method = Request.QueryString["method"];
            if (Request.QueryString["isAdmin"] == "1")
            {
                if (Session["UserID"] == null)
                {
                    base.OnInit(e);
                    return;
                }
            }
            if (method != "postFile" && method != "getCity" )
            {
                if (Session["UserID"] == null)
                {
                    base.OnInit(e);
                }
            }
        }
        protected void Page_Load(object sender, EventArgs e)
        {
            string back = Request.QueryString["isAdmin"];
            string method = Request.QueryString["method"];
            // Both ids stay "0" when neither session key is set, so the long.Parse calls below
            // still succeed.
            string userID = "0";
            string WebuserID = "0";
            if (Session["WEBUserID"] != null)
            {
                WebuserID = userID = Session["WEBUserID"].ToString();
            }
            else if (Session["UserID"] != null)
            {
                WebuserID = userID = Session["UserID"].ToString();
            }
            if (method == "save1")
            {
                // When no id is posted, the id and the result flag come from the user's existing
                // company member record instead.
                long id = PublicFuction.CNullToInt64(Request["CompanyMemberID"]);
                int result = 1;
                if (id <= 0)
                {
                    DataTable dt = bllCompanyMember.GetCompanyMember(userID);
                    if (dt != null && dt.Rows != null && dt.Rows.Count > 0)
                    {
                        DataRow dr = dt.Rows[0];
                        id = PublicFuction.CNullToInt64(dr["ID"]);
                        // Counts records matching that row's StatusID; a count of zero makes the
                        // reply flag 0 even though the save below still runs.
                        int tup = bllCompanyMember.GetSumMemberSecond(" and StatusID=" + PublicFuction.CNullToInt(dr["StatusID"]));
                        if (!(tup > 0)) result = 0;
                    }
                    else
                    {
                        result = 0;
                    }

                }
                // id is passed by ref, so the id written in the reply is whatever SocSave leaves
                // there. For example, posted CompanyMemberID 42 with no change gives the reply
                // "1§42".
                ReturnCode rturn = bllCompanyMember.SocSave(Request.Form, ref id, long.Parse(WebuserID), long.Parse(userID), PublicFuction.CNullToStr(Session["UserName"]), "");

                // Only the first saved id is kept in session; later saves never overwrite it.
                if (Session["CompanyMemberID"] == null)
                {
                    Session["CompanyMemberID"] = id;
                }
                Common.Util.SetService(5, PublicFuction.CNullToInt(WebuserID));
                // Response.End aborts the request, so neither save branch reaches the menu setup
                // or InitData below.
                Response.Clear();
                Response.Write(result + "§" + id);
                Response.End();
            }
            else if (method == "save2")
            {
                long id = PublicFuction.CNullToInt64(Request["StatusID"]);
                string memberTypes = Request["ctype"];
                ReturnCode rturn = bllCompanyMember.MemberSaveSecond(Request.Form, id, memberTypes, long.Parse(userID));
                Response.Clear();
                // The reply is always code 444; the ReturnCode from MemberSaveSecond is not
                // inspected.
                Response.Write(JsonConvert.SerializeObject(new { code = 444 }));
                Response.End();
            }
            if (back == "1")
            {
                LeftMenu1.Visible = false;
                StepMenu1.Visible = false;
            }
            if (back != "1")
            {
                // Any exception while wiring the menus is swallowed so the form still renders.
                try
                {
                    LeftMenu1.MemberServices = MemberServices;

                    StepMenu1.ShowStepMenu = true;
                }
                catch (Exception ex)
                { }
            }
            InitData(userID);
        }

        private void InitData(string userID)
        {            
            // A positive MainMemberID in session marks a sub-account. The page then writes a
            // message telling the user to apply with the main account and ends the request.
            if (PublicFuction.CNullToInt(HttpContext.Current.Session["MainMemberID"]) > 0)
            {
                Response.Clear();
                Response.Write("子账号无法申请协会会员，请用主账号登录申请！");
                Response.End();
            }
            string id = Request.QueryString["id"];
            // The id query value is honoured only for a back-office session (UserID set); a
            // front-end user always sees the record for their own member id.
            DataTable dtCompanyMember = !string.IsNullOrEmpty(id) && Session["UserID"] != null ? cmBll.GetCompanyMemberSecond(" and C.MemberID =" + PublicFuction.CNullToInt64(id)) : cmBll.GetCompanyMemberSecond(" and C.MemberID =" + PublicFuction.CNullToInt64(userID));

            if (dtCompanyMember != null && dtCompanyMember.Rows != null && dtCompanyMember.Rows.Count > 0)
            {
                row = dtCompanyMember.Rows[0];
                // A record with status 7 is swapped for an empty new row, so the form renders
                // blank. Its ID column is DBNull, so hidID ends up with an empty value.
                if (PublicFuction.CNullToInt(row["Status"]) == 7)
                {
                    row = dtCompanyMember.NewRow();
                }
                else
                {
                    long statusID = PublicFuction.CNullToInt64(row["StatusID"]);
                    if (statusID != 0)
                    {
                        ent = new CompanyMember_Status().GetEntity(statusID);
                    }
                }
                isGet = true;
                id = PublicFuction.CNullToStr(row["ID"]);
                // Copies the permission into the field now, because CanSave reads row and must not
                // run before row is set.
                this.canSave = CanSave;
                hidID.Value = id;
            }
            if (ent == null)
            {
                ent = new StatusEntity();
            }
            SystemParamValue syb = new SystemParamValue();
            // Loads the system parameter list with code 10400501; its ParamValueName values become
            // the job options.
            DataTable dt = syb.queryParam(10400501);
            ManagerJob = GetSelectJob(dt, "ContactJob", GetValue("ContactJob"));
        }
        /// <summary>
        /// Emits one option per parameter row and marks each one whose ParamValueName equals val as
        /// selected. An empty table yields an empty select.
        /// </summary>
        protected string GetSelectJob(DataTable dt, string name, string val)
        {
            string sb = "<select name=\"" + name + "\" id=\"" + name + "\">";
            bool b = false;
            foreach (DataRow dr in dt.Rows)
            {
                b = val.Equals(dr["ParamValueName"].ToString());
                sb += "<option value=\"" + dr["ParamValueName"] + "\" " + (b ? "selected=\"selected\"" : "") + ">" + dr["ParamValueName"] + "</option>";
            }
            sb += "</select>";
            return sb;
        }

        protected string GetMemberType(string type)
        {
            return CompanyMember_Status.GetMemberTypeName(PublicFuction.CNullToByte(type));
        }

        /// <summary>
        /// A back-office user's right to edit depends on the Modify flag of authorization 107515. A
        /// front-end user may edit only while the row's status is neither "1" nor "5" and WEBUserID
        /// is set. The front-end branch reads row, so it needs InitData to have assigned it.
        /// </summary>
        public bool CanSave
        {
            get
            {
                if (Session["UserID"] != null)
                {
                    COSystemLib.Base.Authorization authorization = new Authorization("107515");
                    return authorization.Modify;
                }
                else
                {
                    string status = PublicFuction.CNullToStr(row["status"]);
                    return (status != "1" && status != "5" && WEBUserID != null);
                }
            }
        }

        /// <summary>
        /// Falls back to "1995-01-01" when no record was loaded or the column is empty, so a date
        /// input always has a value.
        /// </summary>
        protected string GetDateValue(string colName)
        {
            if (isGet)
            {
                if (row != null)
                {
                    string val = PublicFuction.CNullToStr(row[colName]);
                    if (string.IsNullOrEmpty(val))
                    {
                        return "1995-01-01";
                    }
                    return PublicFuction.CNullToDateString(row[colName]);
                }
            }
            return "1995-01-01";
        }
        /// <summary>
        /// Same lookup as GetDateValue, but returns an empty string instead of a default date.
        /// </summary>
        protected string GetNewDateValue(string colName)
        {
            if (isGet)
            {
                if (row != null)
                {
                    string val = PublicFuction.CNullToStr(row[colName]);
                    if (string.IsNullOrEmpty(val))
                    {
                        return "";
                    }
                    return PublicFuction.CNullToDateString(row[colName]);
                }
            }
            return "";
        }
        /// <summary>
        /// Returns the column text from the loaded row. With no row, only CompanyName has a
        /// fallback: the WorkCompany of the member whose ID is in the WEBUserID session. Every
        /// other column gives "".
        /// </summary>
        protected string GetValue(string colName)
        {
            if (isGet)
            {
                if (row != null)
                {
                    return PublicFuction.CNullToStr(row[colName]);
                }
                else
                {
                    if (colName == "CompanyName")
                    {
                        DataTable dt = new RegisterManagerLib.Member().Query(" And A.ID=" + PublicFuction.CNullToInt64(Session["WEBUserID"]));
                        if (dt != null && dt.Rows != null && dt.Rows.Count > 0)
                        {
                            return PublicFuction.CNullToStr(dt.Rows[0]["WorkCompany"]);
                        }
                    }
                }
            }
            else
            {
                if (colName == "CompanyName")
                {
                    DataTable dt = new RegisterManagerLib.Member().Query(" And A.ID=" + PublicFuction.CNullToInt64(Session["WEBUserID"]));
                    if (dt != null && dt.Rows != null && dt.Rows.Count > 0)
                    {
                        return PublicFuction.CNullToStr(dt.Rows[0]["WorkCompany"]);
                    }
                }
            }
            return "";
        }

        protected string GetOtherContact()
        {
            if (isGet)
            {
                if (row != null)
                {
                    StringBuilder sb = new StringBuilder();
                    // OtherContact holds an XML document; XElement.Parse throws if the stored text
                    // is not well-formed.
                    string basics = PublicFuction.CNullToStr(row["OtherContact"]);
                    if (!string.IsNullOrEmpty(basics))
                    {
                        SystemParamValue spv = new SystemParamValue();
                        DataTable dt = spv.queryParam(10400501);
                        XElement xe = XElement.Parse(basics);
                        IEnumerable<XElement> item = xe.Elements();
                        // When the record is read-only, the delete buttons are hidden, while the
                        // inputs themselves are still rendered.
                        string dis = canSave ? "" : "style=\"display:none;\" ";
                        if (item != null && item.Count() > 0)
                        {
                            foreach (XElement xl in item)
                            {
                                // Only child elements carrying both SatisfiedFrequencyOther and
                                // InvestCountry become rows; others are skipped. The other three
                                // attributes are read without a check, so each qualifying element
                                // must carry all five.
                                if (xl.Attribute("SatisfiedFrequencyOther") != null && xl.Attribute("InvestCountry") != null)
                                {
                                    // The field names end in "1" and are posted once per rendered
                                    // row. Each value is attribute-encoded before it is placed in
                                    // the value attribute.
                                    sb.AppendFormat(@"<tr><td><input name='BtnDel' type='button' class='submit' value='删 除' onclick='BtnDel(this)' {5} />&nbsp;&nbsp;&nbsp;&nbsp;
                                                                                         <input type='text'  value='{0}' maxlength='30' class='IPT SPT' name='SatisfiedFrequencyOther1'  require='true' msg='请输入证书名称'/></td>
                                                                                <td><input type='text'  value='{1}' maxlength='30' class='IPT SPT' name='SatisfiedContent1' require='true' msg='请输入颁发机构'/></td>
                                                                                <td><input type='text'  value='{2}' maxlength='30' class='IPT SPT' name='SatisfiedContentOther1' require='true' msg='请输入证书编号'/></td>
                                                                                <td><input type='text'  value='{3}' maxlength='10' class='IPT' name='EvaluatOrganizationOther1'  onfocus='WdatePicker()' readonly='readonly' require='true' msg='请选择日期'/></td>
                                                                                <td><input type='text'  value='{4}' maxlength='10' class='IPT' name='InvestCountry1'  onfocus='WdatePicker()' readonly='readonly' require='true' msg='请选择日期'/></td>
                                                                          </tr>",
                                        HttpUtility.HtmlAttributeEncode(xl.Attribute("SatisfiedFrequencyOther").Value),
                                        HttpUtility.HtmlAttributeEncode(xl.Attribute("SatisfiedContent").Value),
                                        HttpUtility.HtmlAttributeEncode(xl.Attribute("SatisfiedContentOther").Value),
                                        HttpUtility.HtmlAttributeEncode(xl.Attribute("EvaluatOrganizationOther").Value),
                                        HttpUtility.HtmlAttributeEncode(xl.Attribute("InvestCountry").Value),
                                        dis);
                                }
                            }
                        }
                    }
                    return sb.ToString();
                }
            }
            // Also reached when no record was loaded, so a new application shows no existing rows.
            return "";
        }
    }
}
