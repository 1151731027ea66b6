/*
 * Loads and pre-fills a supplier-style company member application form, mirroring the society
 * member form. OnInit decides when base initialisation runs, and Page_Load sets up menus, picks
 * the user id (WEBUserID before UserID) and calls InitData. InitData refuses sub-accounts, loads
 * provinces and the applicant's row, blanks it for status 7, and sets ent, isGet, canSave, hidID
 * and Evaluat. GetValue, GetDateValue and GetOtherContact read that state during rendering, and
 * GetOtherContact turns stored XML into editable table rows. btnSubmit_Click flags the session
 * member's status as represented through a parameterised update.
 */
using System;
using System.Data;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;
using System.Xml.Linq;
using RegisterManager;
using RegisterManager.CompanyMember;
using COSystemLib.Ado;
using COSystemLib.Base;

namespace SelraTra.Association
{
    public partial class SuppMemberAdd : global::SelraTra.Common.BasePage
    {
        /// <summary>
        /// Application row shown on the form, possibly a blank NewRow when status is 7.
        /// </summary>
        protected DataRow row;
        protected StatusEntity ent;
        private RegisterManager.CompanyMember.CompanyMember cmBll = new RegisterManager.CompanyMember.CompanyMember();
        protected DataTable proTable = null;
        /// <summary>
        /// True only when InitData found an application row.
        /// </summary>
        private bool isGet;
        protected string isback;
        private string id;
        /// <summary>
        /// SatisfiedContent followed by a comma, e.g. "1,3" becomes "1,3,". It stays "" when no row
        /// was loaded.
        /// </summary>
        public string Evaluat = "";
        protected bool canSave = true;

        /// <summary>
        /// Unlike the society form, there is no isAdmin special case. base.OnInit runs when UserID
        /// is absent, except for the postFile and getCity methods.
        /// </summary>
        protected override void OnInit(EventArgs e)
        {
            string method = Request.QueryString["method"];
            if (method != "postFile" && method != "getCity")
            {
                if (Session["UserID"] == null)
                {
                    base.OnInit(e);
                }
            }
        }
        protected void btnSubmit_Click(object sender, EventArgs e)
        {
            string sql = "update a set a.IsRepresent=1 ,RepresentDate=getdate()\r\n from Register_CompanyMember_Status  a\r\n left join Register_CompanyMember b on  a.memberid=b.MemberID\r\n where b.MemberID=@MemberID";
            ParameterList list = new ParameterList();
            // The member id comes from Session["WebUserID"] and is bound as a BigInt parameter of
            // size 8.
            list.addParameter("@MemberID", SqlDbType.BigInt, 8, PublicFuction.CNullToInt64(Session["WebUserID"]));
            var code = COSystemLib.DataSource.Execute(sql, list);
            Response.Redirect("Default.aspx");
        }
        protected void Page_Load(object sender, EventArgs e)
        {
            if (Request.QueryString["RqsType"] == "1")
            {
                btnSubmit.Visible = true;
            }
            string isAdmin = Request.QueryString["isAdmin"];
            string method = Request.QueryString["method"];
            string userID = string.Empty;

            if (Session["WEBUserID"] != null)
            {
                userID = Session["WEBUserID"].ToString();
            }
            else if (Session["UserID"] != null)
            {
                userID = Session["UserID"].ToString();
            }


            if (isAdmin == "1")
            {
                LeftMenu1.Visible = false;
                StepMenu1.Visible = false;
                (Master as NorsalixMasterPage).siteTop1.Visible = false;
                (Master as NorsalixMasterPage).divTop.Visible = false;
                (Master as NorsalixMasterPage).pagelink.Visible = false;
            }
                // Outside admin view, the menus are wired and any exception from that is swallowed
                // so the form still loads.
                if(isAdmin!="1")
                {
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

        /// <summary>
        /// Returns "" unless a row was loaded. Otherwise it parses OtherServerCompanyName as XML,
        /// with each child element of the root becoming one table row. That row holds a delete
        /// button and three inputs for company name, contact name and yearly contract amount. A
        /// missing attribute yields an empty input, and present values are HTML-encoded. An empty
        /// column returns "", and malformed XML makes XElement.Parse throw.
        /// </summary>
        protected string GetOtherContact()
        {
            if (isGet)
            {
                if (row != null)
                {
                    StringBuilder sb = new StringBuilder();
                    string xmlValue = PublicFuction.CNullToStr(row["OtherServerCompanyName"]);
                    if (!string.IsNullOrEmpty(xmlValue))
                    {
                        var YearContractAmountTable = new SystemParamValue().queryParam(10400501);
                        XElement root = XElement.Parse(xmlValue);
                        IEnumerable<XElement> elements = root.Elements();
                        if (elements != null && elements.Count() > 0)
                        {
                            foreach (var item in elements)
                            {
                                // For example, <r><i ServerCompanyName='A'
                                // YearContractAmount='5'/></r> yields one row with inputs "A", ""
                                // and "5".
                                sb.AppendFormat(@"<tr><td><input name='BtnDel' type='button' class='submit' value='删 除' onclick='BtnDel(this)' />&nbsp;&nbsp;&nbsp;&nbsp;
                                                                                         <input type='text'  value='{0}' maxlength='10' class='LPT' name='ServerCompanyName1'/></td>
                                                                                <td><input type='text'  value='{1}' maxlength='12' class='IPT' name='ServerCompanyContactName1'/></td>
                                                                                <td><input type='text'  value='{2}' maxlength='10' class='IPT' name='YearContractAmount1'/></td>
                                                                          </tr>",
                                                                      item.Attribute("ServerCompanyName") == null ? "" : HttpUtility.HtmlEncode(item.Attribute("ServerCompanyName").Value),
                                                                      item.Attribute("ServerCompanyContactName") == null ? "" : HttpUtility.HtmlEncode(item.Attribute("ServerCompanyContactName").Value),
                                                                      item.Attribute("YearContractAmount") == null ? "" : HttpUtility.HtmlEncode(item.Attribute("YearContractAmount").Value));
                            }
                        }
                    }
                    return sb.ToString();
                }
            }
            return "";
        }

        /// <summary>
        /// Sessions with a positive MainMemberID get a plain-text refusal and the response ends
        /// before any data loads.
        /// </summary>
        private void InitData(string userID)
        {
            if (PublicFuction.CNullToInt(System.Web.HttpContext.Current.Session["MainMemberID"]) > 0)
            {
                Response.Clear();
                Response.Write("子账号无法申请协会会员，请用主账号登录申请！");
                Response.End();
            }
            proTable = cmBll.GetProvinces();
            string id = Request.QueryString["id"];
            DataTable dt;
            // The query-string id is used only when it is present and UserID is in session;
            // otherwise the caller's own user id selects the record.
            if (!string.IsNullOrEmpty(id) && Session["UserID"] != null)
            {
                dt = cmBll.GetCompanyMember(id);
            }
            else
            {
                dt = cmBll.GetCompanyMember(userID);
            }
            if (dt != null && dt.Rows != null && dt.Rows.Count > 0)
            {
                row = dt.Rows[0];
                // Status 7 swaps in an empty row of the same schema, so the form shows blank
                // fields while isGet stays true.
                if (PublicFuction.CNullToInt(row["Status"]) == 7)
                    row = dt.NewRow();
                long statusID = PublicFuction.CNullToInt64(row["StatusID"]);
                if (statusID != 0)
                {
                    ent = new CompanyMember_Status().GetEntity(statusID);
                }
                isGet = true;
                id = PublicFuction.CNullToStr(row["ID"]);
                // CanSave reads row, so it must run after row is assigned.
                canSave = CanSave;
                hidID.Value = id;
                Evaluat = PublicFuction.CNullToStr(row["SatisfiedContent"]) + ",";
            }
            // Ensures ent is never null for rendering.
            if (ent == null)
            {
                ent = new StatusEntity();
            }
        }

        protected string GetMemberType(string type)
        {
            return CompanyMember_Status.GetMemberTypeName(PublicFuction.CNullToByte(type));
        }

        /// <summary>
        /// Staff sessions (UserID set) take the Modify right of Authorization("105505"). Otherwise
        /// saving needs a status other than "1", "3" or "5" and a non-null WEBUserID. For example,
        /// status "5" gives false, and status "2" with WEBUserID set gives true.
        /// </summary>
        public bool CanSave
        {
            get
            {
                if (Session["UserID"] != null)
                {
                    Authorization authen = new Authorization("105505");
                    return authen.Modify;
                }
                else
                {
                    string status = PublicFuction.CNullToStr(row["status"]);

                    return status != "1" && status != "3" && status != "5" && WEBUserID != null;
                }
            }
        }
        /// <summary>
        /// With a loaded row, an empty column becomes "1995-01-01" and any other value is formatted
        /// by CNullToDateString. With no row loaded it returns "" rather than the default date.
        /// </summary>
        protected string GetDateValue(string colName)
        {
            if (isGet)
            {
                if (row != null)
                {
                    string date = PublicFuction.CNullToStr(row[colName]);
                    if (string.IsNullOrEmpty(date))
                    {
                        return "1995-01-01";
                    }
                    return PublicFuction.CNullToDateString(row[colName]);
                }
            }
            return "";
        }

        /// <summary>
        /// With a loaded row, returns the column as a string. Otherwise only CompanyName falls back
        /// to WorkCompany from the member record whose ID is Session["WEBUserID"], and every other
        /// column yields "".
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
                if (colName == "CompanyName")
                {
                    DataTable dt = new RegisterManagerLib.Member().Query(" And A.ID=" + PublicFuction.CNullToInt64(Session["WEBUserID"]));
                    if (dt != null && dt.Rows != null && dt.Rows.Count > 0)
                    {
                        return PublicFuction.CNullToStr(dt.Rows[0]["WorkCompany"]);
                    }
                }
            }
            else
                if (colName == "CompanyName")
                {
                    DataTable dt = new RegisterManagerLib.Member().Query(" And A.ID=" + PublicFuction.CNullToInt64(Session["WEBUserID"]));
                    if (dt != null && dt.Rows != null && dt.Rows.Count > 0)
                    {
                        return PublicFuction.CNullToStr(dt.Rows[0]["WorkCompany"]);
                    }
                }

            return "";
        }
    }
}
