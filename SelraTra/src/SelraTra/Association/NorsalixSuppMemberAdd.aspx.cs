/*
 * Code-behind for a supplier member application form, opened by staff with isAdmin=1 or by a
 * logged-in member. Page_Load picks the user ID from the session, adjusts the navigation and calls
 * InitData. InitData loads the member row, status entity, satisfaction list and three job
 * dropdowns into protected fields for the markup. GetOtherContact renders the stored list of other
 * service companies as editable table rows. CanSave and btnSubmit_Click follow the same rules as
 * on the association-member page.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using SelraTra.Common;
using COSystemLib.Base;
using COSystemLib;
using COSystemLib.Ado;
using System.Data;
using COSystemLib.Log;
using System.Xml.Linq;

namespace SelraTra.Association
{
    public partial class NorsalixSuppMemberAdd : BasePage
    {
        RegisterManager.CompanyMember.CompanyMember cmBll = new RegisterManager.CompanyMember.CompanyMember();
        protected string ManagerJob = "";
        protected string ContactJob = "";
        /// <summary>
        /// Dropdown HTML for the corporation job, built the same way as ManagerJob and ContactJob.
        /// </summary>
        protected string CorporationJob = "";
        protected DataTable proTable = null;
        protected DataRow row;
        protected RegisterManager.CompanyMember.StatusEntity ent;
        /// <summary>
        /// SatisfiedContent of the loaded row with a trailing comma added; for example, "1,3"
        /// becomes "1,3,". It stays empty when no row was found.
        /// </summary>
        public string Evaluat = "";
        protected bool canSave = true;
        /// <summary>
        /// Set once a member row is found; the value getters and GetOtherContact read row only
        /// after that.
        /// </summary>
        private bool isGet;
        protected string isback;
        string id;

        protected override void OnInit(EventArgs e)
        {
            string method = Request.QueryString["method"];
            // Every init writes the method, isAdmin and UserID values to the database log before
            // the check below.
            ILogger logger = new DBLogger();
            logger.LogMessage("--【OnInit：步骤1】--:" + method + "；isAdmin：" + Request.QueryString["isAdmin"] + "；UserID：" + Session["UserID"]);
            // There is no isAdmin branch here: base.OnInit runs only when UserID is absent and
            // method is neither postFile nor getCity.
            if (method != "postFile" && method != "getCity" && Session["UserID"] == null)
            {
                base.OnInit(e);
            }
        }

        protected void btnSubmit_Click(object sender, EventArgs e)
        {
            // Sets IsRepresent and the current date on the status row of the logged-in member,
            // then returns to Default.aspx whatever the result code was.
            string sqlCmdStr =
                "update a set a.IsRepresent=1 ,RepresentDate=getdate()\r\n " +
                " from Register_CompanyMember_Status  a\r\n " +
                " left join Register_CompanyMember b on  a.memberid=b.MemberID\r\n " +
                " where b.MemberID=" + Session["WebUserID"];
            ReturnCode rc = DataSource.Execute(sqlCmdStr, null);
            Response.Redirect("Default.aspx");
        }

        protected void Page_Load(object sender, EventArgs e)
        {
            //根据企业会员的资料完成度，显示动态本期完善状态
            if (Request.QueryString["RqsType"] == "1") //打开本期完善按钮
            {
                btnSubmit.Visible = true;
            }

            string isAdmin = Request.QueryString["isAdmin"];
            string method = Request.QueryString["method"];
            string userId = string.Empty;
            //判断是否是会员的登录,如果是协会登录则不进行此判断
            if (Session["WEBUserID"] != null)
            {
                userId = Session["WEBUserID"].ToString();
            }
            else if (Session["UserID"] != null)
            { 
                userId = Session["UserID"].ToString();
            }
            
            // The admin view hides the member menus and the master page's top area, reached by
            // casting Master to NorsalixMasterPage.
            if (isAdmin == "1")
            {
                NorsalixLeftMenu1.Visible = false;
                StepMenu1.Visible = false;
                //隐藏换行页边栏
                (this.Master as NorsalixMasterPage).siteTop1.Visible = false;
                (this.Master as NorsalixMasterPage).divTop.Visible = false;
                (this.Master as NorsalixMasterPage).pagelink.Visible = false;

            }

            if (isAdmin != "1")
            {
                try
                {
                    NorsalixLeftMenu1.MemberServices = this.MemberServices;
                    this.StepMenu1.ShowStepMenu = true;
                }
                catch (System.Exception se)
                {

                }
            }
            InitData(userId);
        }


        /// <summary>
        /// 其他服务公司联系方式
        /// </summary>
        /// <returns></returns>
        protected string GetOtherContact()
        {
            // Each child of the root element stored in OtherServerCompanyName becomes one row with
            // a delete button and three inputs. The inputs are filled, HTML-encoded, from the
            // ServerCompanyName, ServerCompanyContactName and YearContractAmount attributes, and a
            // missing attribute gives an empty input.
            if (isGet)
            {
                if (row != null)
                {
                    StringBuilder strRet = new StringBuilder();
                    string itemXml = PublicFuction.CNullToStr(row["OtherServerCompanyName"]);
                    if (!string.IsNullOrEmpty(itemXml))
                    {
                        DataTable dtJob = new SystemParamValue().queryParam(10400501);
                        // XElement.Parse throws if the stored text is not well-formed XML.
                        XElement xe = XElement.Parse(itemXml);
                        IEnumerable<XElement> xeElements = xe.Elements();
                        if (xeElements != null && xeElements.Count() > 0)
                        {
                            foreach (XElement item in xeElements)
                            {
                                strRet.AppendFormat(@"<tr><td><input name='BtnDel' type='button' class='submit' value='删 除' onclick='BtnDel(this)' />&nbsp;&nbsp;&nbsp;&nbsp;
                                                                                         <input type='text'  value='{0}' maxlength='10' class='LPT' name='ServerCompanyName1'/></td>
                                                                                <td><input type='text'  value='{1}' maxlength='12' class='IPT' name='ServerCompanyContactName1'/></td>
                                                                                <td><input type='text'  value='{2}' maxlength='10' class='IPT' name='YearContractAmount1'/></td>
                                                                          </tr>", item.Attribute("ServerCompanyName") == null ? "" : HttpUtility.HtmlEncode(item.Attribute("ServerCompanyName").Value),
                                                                                    item.Attribute("ServerCompanyContactName") == null ? "" : HttpUtility.HtmlEncode(item.Attribute("ServerCompanyContactName").Value),
                                                                                    item.Attribute("YearContractAmount") == null ? "" : HttpUtility.HtmlEncode(item.Attribute("YearContractAmount").Value)
                                                                                    );
                            }
                        }
                    }
                    // With an empty column or a root element that has no children, this returns an
                    // empty string.
                    return strRet.ToString();
                }
            }
            return "";
        }

        private void InitData(string userID)
        {
           
            //子账号无法申请会员
            if (PublicFuction.CNullToInt(HttpContext.Current.Session["MainMemberID"]) > 0)
            {
                // Response.End stops the request, so nothing below runs for a sub-account.
                Response.Clear();
                Response.Write(@"子账号无法申请协会会员，请用主账号登录申请！");
                Response.End();
            }

            proTable = cmBll.GetProvinces();
            //判断是否是修改
            string id = Request.QueryString["id"];
            // A member ID from the query string is honoured only for staff; everyone else loads
            // the record of their own userID.
            DataTable dt = !string.IsNullOrEmpty(id) && Session["UserID"] != null ? cmBll.GetCompanyMember(id) : cmBll.GetCompanyMember(userID);
            if (dt != null && dt.Rows != null && dt.Rows.Count > 0)
            {
                row = dt.Rows[0];
                if (PublicFuction.CNullToInt(row["Status"]) == (int)EnumDefine.CompanyStatus.Deleted)//删除状态只能重新编辑后直接提交
                {
                    // The blank row keeps the table's columns, so later lookups give empty values,
                    // a StatusID of 0 and an Evaluat of just ",".
                    row = dt.NewRow();
                }
                long statusId = PublicFuction.CNullToInt64(row["StatusID"]);
                if (statusId != 0)
                {
                    ent = new RegisterManager.CompanyMember.CompanyMember_Status().GetEntity(statusId);
                }
                isGet = true;
                id = PublicFuction.CNullToStr(row["ID"]);
                // CanSave reads row, so it must run after row has been set.
                canSave = this.CanSave;
                this.hidID.Value = id;
                Evaluat = PublicFuction.CNullToStr(row["SatisfiedContent"]) + ",";
            }
            if (ent == null)
            {
                ent = new RegisterManager.CompanyMember.StatusEntity();
            }
            // The same job list of parameter type 10400501 feeds all three dropdowns, each
            // preselecting the stored job name.
            DataTable dtJob = new SystemParamValue().queryParam(10400501);
            ManagerJob = GetSelectJob(dtJob, "ManagerJob", GetValue("ManagerJob"));
            ContactJob = GetSelectJob(dtJob, "ContactJob", GetValue("ContactJob"));
            CorporationJob = GetSelectJob(dtJob, "CorporationJob", GetValue("CorporationJob"));
        }

        /// <summary>
        /// Builds select HTML with one option per ParamValueName and marks the one equal to val. A
        /// trailing placeholder option is selected only when nothing else was, so an empty val
        /// selects the placeholder.
        /// </summary>
        protected string GetSelectJob(DataTable dt, string name, string val)
        {
            string str = "<select name=\"" + name + "\" id=\"" + name + "\">";
            bool sele = false;
            foreach (DataRow myrow in dt.Rows)
            {
                sele = val.Equals(myrow["ParamValueName"].ToString());
                str = str + "<option value=\"" + myrow["ParamValueName"] + "\" " + (sele ? "selected=\"selected\"" : "") + ">" + myrow["ParamValueName"] + "</option>";
            }
            str = str + "<option  " + (str.IndexOf("selected") >= 0 ? "" : " selected=\"selected\" ") + " value=\"---请选择---\">---请选择---</option>";
            str = str + "</select>";
            return str;
        }
        protected string GetMemberType(string type)
        {
            return RegisterManager.CompanyMember.CompanyMember_Status.GetMemberTypeName(PublicFuction.CNullToByte(type));
        }

        public bool CanSave
        {
            get
            {
                // Staff are governed by the Modify right of authorization 105505. A member may
                // save unless the row status is Check, Shwyssuccess or Submit, and that branch
                // needs row to be set.
                if (Session["UserID"] != null)
                {
                    Authorization auth = new Authorization("105505");
                    return auth.Modify;
                }
                else
                {
                    string status = PublicFuction.CNullToStr(row["status"]);

                    return (status != ((int)(EnumDefine.CompanyStatus.Check)).ToString()) &&
                         (status != ((int)(EnumDefine.CompanyStatus.Shwyssuccess)).ToString()) &&
                        (status != ((int)(EnumDefine.CompanyStatus.Submit)).ToString()) &&
                        this.WEBUserID != null;
                }
            }
        }

        /// <summary>
        /// With a loaded row and an empty date column this returns the fixed value 1995-01-01; with
        /// no row loaded it returns an empty string.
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
                    else
                        return PublicFuction.CNullToDateString(row[colName]);
                }
            }
            return "";
        }
        /// <summary>
        /// Returns the loaded row's column as text. Without a loaded row, CompanyName falls back to
        /// the WorkCompany of the logged-in member's account, and any other column gives an empty
        /// string.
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
                        DataTable dtMember = new RegisterManagerLib.Member().Query(" And A.ID=" + Session["WEBUserID"]);
                        if (dtMember != null && dtMember.Rows != null && dtMember.Rows.Count > 0)
                        {
                            return PublicFuction.CNullToStr(dtMember.Rows[0]["WorkCompany"]);
                        }

                    }
                }
            }
            else
            {
                if (colName == "CompanyName")
                {
                    DataTable dtMember = new RegisterManagerLib.Member().Query(" And A.ID=" + Session["WEBUserID"]);
                    if (dtMember != null && dtMember.Rows != null && dtMember.Rows.Count > 0)
                    {
                        return PublicFuction.CNullToStr(dtMember.Rows[0]["WorkCompany"]);
                    }

                }
            }


            return "";
        }

    }
}
