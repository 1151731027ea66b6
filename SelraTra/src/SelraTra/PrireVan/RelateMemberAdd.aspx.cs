/*
 * Renders the related-member application form from the applicant's company member record.
 * Page_Load resolves the user from session and toggles the navigation. InitData loads row, its
 * status entity, the edit permission and the satisfaction list in Evaluat, and prebuilds the
 * ConstructionQuality and ContactJob selects. GetOtherContact turns the record's OtherContact XML
 * into editable table rows, one per contact. The page saves nothing itself, and every method and
 * value the markup uses depends on InitData having run first.
 */
using System;
using System.Linq;
using System.Text;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Xml;
using System.IO;
using COSystemLib.Ado;
using COSystemLib.Base;
using RegisterManager.CompanyMember;
using System.Data;
using RegisterManagerLib;

namespace SelraTra.PrireVan
{
    public partial class RelateMemberAdd : Common.BasePage
    {
        CompanyMember cmBll = new CompanyMember();
        protected DataTable proTable = null;
        /// <summary>
        /// The record's SatisfiedContent with a trailing comma, set in InitData; it stays empty
        /// when no record is loaded.
        /// </summary>
        public string Evaluat = "";
        protected string ConstructionTable = "";
        protected string ManagerJob = "";
        /// <summary>
        /// Stays true when no record exists; when false, GetOtherContact hides the delete buttons.
        /// </summary>
        protected bool canSave = true;
        /// <summary>
        /// Replaced in Page_Load by the raw isAdmin query value; only "1" hides the navigation.
        /// </summary>
        protected string isAdmin = "0";
        /// <summary>
        /// The loaded record, or a blank row of the same table for Status 7; it stays null when
        /// nothing was found.
        /// </summary>
        protected DataRow row;
        protected StatusEntity ent;
        /// <summary>
        /// Set once a record row is loaded; it gates GetValue, GetDateValue and GetOtherContact.
        /// </summary>
        bool isGet = false;
        protected string isback;

        string id;

        /// <summary>
        /// base.OnInit runs only without a UserID session; for isAdmin=1, the early return prevents
        /// a second call below.
        /// </summary>
        protected override void OnInit(EventArgs e)
        {
            string queryType = Request.QueryString["method"];

            if (Request.QueryString["isAdmin"] == "1")
            {
                if (Session["UserID"] == null)
                {
                    base.OnInit(e);
                    return;
                }
            }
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
            // WEBUserID wins over UserID; the value stays empty when neither is set.
            string userID = string.Empty;

            if (Session["WEBUserID"] != null)
            {
                userID = Session["WEBUserID"].ToString();
            }
            else if (Session["UserID"] != null)
            {
                userID = Session["UserID"].ToString();
            }
   
            #endregion
            if (isAdmin == "1")
            {//屏蔽工作区导航
                LeftMenu1.Visible = false;
                StepMenu1.Visible = false;
              
            }
            // Exceptions from feeding the menus are swallowed so the form still renders.
            if (isAdmin != "1")
            {
                try
                {
                    LeftMenu1.MemberServices = MemberServices;
                    StepMenu1.ShowStepMenu = true;
                }
                catch (Exception) { }


            }
            InitData(userID);
        }

        /// <summary>
        /// For each child element of the record's OtherContact XML, builds a table row holding a
        /// delete button and text inputs ContactPanyName1, ContactName1 and ContactMobile1. These
        /// are filled from the element's ContactPanyName, ContactName and ContactMobile attributes.
        /// Returns an empty string when no record is loaded or the column is empty. Call it after
        /// InitData, since it reads row and canSave.
        /// </summary>
        protected string GetOtherContact()
        {
            if (isGet)
            {
                if (row != null)
                {
                    StringBuilder strdatas = new StringBuilder(); 
                    string str = PublicFuction.CNullToStr(row["OtherContact"]);
                    if (!string.IsNullOrEmpty(str))
                    {
                        SystemParamValue spv = new SystemParamValue();
                        DataTable datMajorPeople = spv.queryParam(10400501);

                        // Malformed XML makes XElement.Parse throw, and only the root's direct
                        // children become rows.
                        var xEle = System.Xml.Linq.XElement.Parse(str);
                        var ele = xEle.Elements();

                        // Without save rights, each delete button gets an inline display:none
                        // style, inserted through placeholder {3}.
                        string delBtn = canSave ? "" : "style=\"display:none;\" ";
                        
                        if (ele != null && ele.Count() > 0)
                        {
                            foreach (System.Xml.Linq.XElement item in ele)
                            {
                                // Each attribute value is attribute-encoded before it lands in a
                                // value='...' slot. Every child must carry all three attributes,
                                // because a missing one makes Attribute return null and .Value
                                // throws.
                                strdatas.AppendFormat(@"<tr><td><input name='BtnDel' type='button' class='submit' value='删 除' onclick='BtnDel(this)' {3} />&nbsp;&nbsp;&nbsp;&nbsp;
                                                                                         <input type='text'  value='{0}' maxlength='10' class='LPT' name='ContactPanyName1'/></td>
                                                                                <td><input type='text'  value='{1}' maxlength='12' class='IPT' name='ContactName1'/></td>
                                                                                <td><input type='text'  value='{2}' maxlength='10' class='IPT' name='ContactMobile1'/></td>
                                                                          </tr>",
                                HttpUtility.HtmlAttributeEncode(item.Attribute("ContactPanyName").Value), HttpUtility.HtmlAttributeEncode(item.Attribute("ContactName").Value),
                                HttpUtility.HtmlAttributeEncode(item.Attribute("ContactMobile").Value), delBtn);                               
                            }
                        }
                    }
                    return strdatas.ToString() ;
                }
            }
            return "";
        }


        private void InitData(string userID)
        {
            // Sub-accounts (MainMemberID above 0) receive only the refusal message, and the
            // response ends.
            if (PublicFuction.CNullToInt(HttpContext.Current.Session["MainMemberID"]) > 0)
            {
                Response.Clear();
                Response.Write("子账号无法申请协会会员，请用主账号登录申请！");
                Response.End();
            }

            string id = Request.QueryString["id"];
            // The id query value counts only for a back-office session; otherwise the current
            // user's record is loaded.
            DataTable dt = !string.IsNullOrEmpty(id) && Session["UserID"] != null ? cmBll.GetCompanyMember(id) : cmBll.GetCompanyMember(userID);
            if (dt != null && dt.Rows != null && dt.Rows.Count > 0)
            {
                row = dt.Rows[0];
                // A Status-7 record is swapped for an empty row, so the form starts blank.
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
                // This must come after row is assigned, because CanSave reads it.
                canSave = CanSave;

                hidID.Value = id;
                // Appends ',' so every entry, including the last, ends with a comma; for example,
                // "2,5" becomes "2,5,".
                Evaluat = PublicFuction.CNullToStr(row["SatisfiedContent"]) + ",";
            }
            // The fallback keeps ent non-null for the markup.
            if (ent == null)
            {
                ent = new StatusEntity();
            }



            // Bound with the saved ConstructionQuality preselected, rendered to a string and never
            // added to the control tree.
            DropDownList ddlList = new DropDownList();
            ddlList.ID = "ConstructionQuality";
            ddlList.Attributes.Add("name", "ConstructionQuality");
            new COSystemLib.BindData("10400568", ddlList, 7, GetValue("ConstructionQuality"));
            StringWriter writer = new StringWriter();
            HtmlTextWriter textWriter = new HtmlTextWriter(writer);
            ddlList.RenderControl(textWriter);
            ConstructionTable = writer.ToString();

            

        
            SystemParamValue spv = new SystemParamValue();
            DataTable datMajorPeople = spv.queryParam(10400501);
            // The saved ContactJob is preselected among this parameter list's ParamValueName
            // options.
            ManagerJob = GetSelectJob(datMajorPeople, "ContactJob", GetValue("ContactJob"));
        }

        /// <summary>
        /// Concatenates a select whose options carry ParamValueName as both value and label,
        /// marking one selected when it equals val exactly; for example, rows "A" and "B" with val
        /// "A" select only "A".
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
        /// Back-office sessions rely on the Modify right of authorization 107515. Other users may
        /// save unless the row's status is "1", "3" or "5" or WEBUserID is null. This reads row, so
        /// it is evaluated only once a row is loaded.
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
                    return curstatus != "1" && curstatus != "3" && curstatus != "5" && WEBUserID != null;
                }
            }
        }
        /// <summary>
        /// Returns "1995-01-01" when no record is loaded or the column is empty; otherwise returns
        /// the value formatted by CNullToDateString.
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
        /// Returns the loaded row's column text, and colName must exist in row. With no record,
        /// only CompanyName yields a value: the WorkCompany of the session's WEBUserID member, else
        /// an empty string.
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
            return "";
        }
    }
}
