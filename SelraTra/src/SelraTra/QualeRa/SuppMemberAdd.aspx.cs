/*
 * Backs the company member application form. InitData loads the current member row and status
 * entity into fields, and the markup reads them through GetValue, GetDateValue, GetOtherContact,
 * GetMemberType and CanSave. OnInit decides when the base page's init runs. Page_Load sets up the
 * menus, picks the web user id before the back-office id, then calls InitData. A loaded row with
 * Status 7 is replaced by a blank row from the same table, so the form opens empty.
 * btnSubmit_Click sets IsRepresent and RepresentDate for the logged-in web user's member.
 */
using System;
using System.Data;
using System.Web.UI;
using System.Text;
using System.Xml.Linq;
using System.Linq;
using COSystemLib.Base;
using RegisterManager.CompanyMember;

namespace SelraTra.QualeRa {
    public class SuppMemberAdd :SelraTra.Common.BasePage {
        protected DataRow row;
        protected StatusEntity ent;
        /// <summary>
        /// Set once a member row has been found; until then the value helpers return empty strings.
        /// </summary>
        private bool isGet = false;
        protected string isback;
        string id;
        private RegisterManager.CompanyMember.CompanyMember cmBll = new RegisterManager.CompanyMember.CompanyMember();
        protected DataTable proTable = null;
        public string Evaluat = "";
        protected bool canSave = true;
        protected SelraTra.UserControl.LeftMenu LeftMenu1;
        protected SelraTra.UserControl.StepMenu StepMenu1;
        protected System.Web.UI.HtmlControls.HtmlInputHidden hidID;
        protected System.Web.UI.WebControls.Button btnSubmit;
        /// <summary>
        /// With isAdmin=1 and no back-office user, the base init runs and the method returns, so it
        /// is not called twice. Otherwise it runs unless the method is postFile or getCity or a
        /// back-office user is present.
        /// </summary>
        protected override void OnInit(EventArgs e) {
            string method = Request.QueryString["method"];
            if (Request.QueryString["isAdmin"] == "1")
            {
                if (Session["UserID"] == null)
                {
                    base.OnInit(e);
                    return;
                }
            }
            if (method != "postFile" && method != "getCity" && Session["UserID"] == null)
                base.OnInit(e);
        }

        #region 接收单位提交
        protected void btnSubmit_Click(object sender, EventArgs e)
        {
            // The session web user id is converted to Int64 before it is concatenated into the
            // update, then the page redirects to Default.aspx.
            string sqlu = @"update a set a.IsRepresent=1 ,RepresentDate=getdate()
 from Register_CompanyMember_Status  a
 left join Register_CompanyMember b on  a.memberid=b.MemberID
 where b.MemberID=" + PublicFuction.CNullToInt64(Session["WebUserID"]);
            var rc = COSystemLib.DataSource.Execute(sqlu);
            Response.Redirect("Default.aspx");
        }
        #endregion
        protected void Page_Load(object sender, EventArgs e) {
            #region 接收单位提交
            if (Request.QueryString["RqsType"] == "1") {
                this.btnSubmit.Visible = true;
            }
            #endregion

            string isAdmin = Request.QueryString["isAdmin"];
            string method = Request.QueryString["method"];
            // The web user id is preferred; with neither id set, InitData receives an empty
            // string.
            String userId = string.Empty;
            if (Session["WEBUserID"] != null)
            {
                userId = Session["WEBUserID"].ToString();
            }
            else if (Session["UserID"] != null)
            {
                userId = Session["UserID"].ToString();
            }
            if (isAdmin == "1") {
                LeftMenu1.Visible = false;
                StepMenu1.Visible = false;
                ((NorsalixMasterPage)this.Master).siteTop1.Visible = false;
                ((NorsalixMasterPage)this.Master).divTop.Visible = false;
                ((NorsalixMasterPage)this.Master).pagelink.Visible = false;
            }
            // Errors while setting up the menus are swallowed so the form still renders.
            if (isAdmin != "1") {
                try {
                    LeftMenu1.MemberServices = MemberServices;
                    StepMenu1.ShowStepMenu = true;
                } catch (Exception) { }
            }
            InitData(userId);
        }
        /// <summary>
        /// OtherContact holds XML whose child elements carry ContactPanyName, ContactName and
        /// ContactMobile attributes. Each child becomes a table row with three inputs and a delete
        /// button. A missing attribute gives an empty value, and every value is HTML-encoded.
        /// Malformed XML makes XElement.Parse throw.
        /// </summary>
        protected string GetOtherContact() {
            StringBuilder builder = new StringBuilder();
            if (isGet) {
                if (row != null) {
                    string otherCont = PublicFuction.CNullToStr(row["OtherContact"]);
                    if (!string.IsNullOrEmpty(otherCont)) {
                        COSystemLib.Ado.SystemParamValue sp = new COSystemLib.Ado.SystemParamValue();
                        DataTable dt = sp.queryParam(10400501L);
                        XElement ele = XElement.Parse(otherCont);
                        var elementList = ele.Elements();
                        if (elementList != null && elementList.Count() > 0) {
                            foreach (XElement item in elementList) {
                                builder.AppendFormat(@"<tr><td><input name='BtnDel' type='button' class='submit' value='删 除' onclick='BtnDel(this)' />&nbsp;&nbsp;&nbsp;&nbsp;
                                                                                         <input type='text'  value='{0}' maxlength='10' class='LPT' name='ContactPanyName1'/></td>
                                                                                <td><input type='text'  value='{1}' maxlength='12' class='IPT' name='ContactName1'/></td>
                                                                                <td><input type='text'  value='{2}' maxlength='10' class='IPT' name='ContactMobile1'/></td>
                                                                          </tr>", Server.HtmlEncode(item.Attribute("ContactPanyName") == null ? "" : item.Attribute("ContactPanyName").Value), Server.HtmlEncode(item.Attribute("ContactName") == null ? "" : item.Attribute("ContactName").Value), Server.HtmlEncode(item.Attribute("ContactMobile") == null ? "" : item.Attribute("ContactMobile").Value));
                            }
                        }

                    }
                    return builder.ToString();
                }
            }
            return "";
        }

        private void InitData(string userID) {
            // Accounts with a MainMemberID above 0 get a plain-text refusal, and the response
            // ends.
            if (PublicFuction.CNullToInt(Session["MainMemberID"]) > 0) {
                Response.Clear();
                Response.Write("子账号无法申请协会会员，请用主账号登录申请！");
                Response.End();
            }
            proTable = cmBll.GetProvinces();
            string id = Request.QueryString["id"];

            // A back-office user with an id in the query loads that member; everyone else loads by
            // their own user id.
            var dt = !string.IsNullOrEmpty(id) && Session["UserID"] != null ? cmBll.GetCompanyMember(id) : cmBll.GetCompanyMember(userID);
            if (dt != null && dt.Rows != null && dt.Rows.Count > 0) {
                row = dt.Rows[0];
                // For Status 7 the row becomes a new empty row of the same table, so every column
                // reads as DBNull and the form shows blanks.
                if (PublicFuction.CNullToInt(row["Status"]) == 7) {
                    row = dt.NewRow();
                }
                var statusID = PublicFuction.CNullToInt64(row["StatusID"]);
                if (statusID != 0)
                    ent = new CompanyMember_Status().GetEntity(statusID);
                isGet = true;
                id = PublicFuction.CNullToStr(row["ID"]);
                canSave = CanSave;
                // The member's ID is carried in the hidden field.
                hidID.Value = id;
                // Always ends with a comma, for example "1,3" becomes "1,3,".
                this.Evaluat = PublicFuction.CNullToStr(row["SatisfiedContent"]) + ",";
            }
            // After InitData, ent is never null; with no stored status it is an empty entity.
            if (ent == null)
                ent = new StatusEntity();
        }
        protected string GetMemberType(string type) {
            return CompanyMember_Status.GetMemberTypeName(PublicFuction.CNullToByte(type));
        }
        /// <summary>
        /// Back-office users need Modify rights on authorization "105505". Others may save only
        /// when the row status is not "1", "3" or "5" and WEBUserID is set. The property reads row,
        /// so it is only used after InitData has assigned one.
        /// </summary>
        public bool CanSave {
            get {
                if (Session["UserID"] != null) {
                    Authorization auth = new Authorization("105505");
                    return auth.Modify;
                }
                string status = PublicFuction.CNullToStr(row["status"]);
                return status != "1" && status != "3" && status != "5" && WEBUserID != null;
            }
        }
        /// <summary>
        /// Returns "" before a row is loaded, "1995-01-01" when the column is empty, and otherwise
        /// the formatted date.
        /// </summary>
        protected string GetDateValue(string colName) {
            if (isGet) {
                if (row != null) {
                    var val = PublicFuction.CNullToStr(row[colName]);
                    if (string.IsNullOrEmpty(val))
                        return "1995-01-01";
                    return PublicFuction.CNullToDateString(row[colName]);
                }
            }
            return "";
        }
        /// <summary>
        /// Returns the column value once a row is loaded. Before that, CompanyName falls back to
        /// the WorkCompany of the web user in session, and every other column returns "".
        /// </summary>
        protected string GetValue(string colName) {
            if (isGet) {
                if (row != null) {
                    return PublicFuction.CNullToStr(row[colName]);
                }
                if (colName == "CompanyName") {
                    var user = new RegisterManagerLib.Member().Query(" And A.ID=" + PublicFuction.CNullToInt64(Session["WEBUserID"]));
                    if (user != null && user.Rows != null && user.Rows.Count > 0) {
                        return PublicFuction.CNullToStr(user.Rows[0]["WorkCompany"]);
                    }
                }
            } else {
                if (colName == "CompanyName") {
                    var user = new RegisterManagerLib.Member().Query(" And A.ID=" + PublicFuction.CNullToInt64(Session["WEBUserID"]));
                    if (user != null && user.Rows != null && user.Rows.Count > 0) {
                        return PublicFuction.CNullToStr(user.Rows[0]["WorkCompany"]);
                    }
                }
            }
            return "";
        }
    }
}
