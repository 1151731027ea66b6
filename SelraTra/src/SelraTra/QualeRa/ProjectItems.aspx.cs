/*
 * Shows one company member's projects as editable table rows, and returns the stored import errors
 * when asked with method=UpFinish. OnInit passes control to the base page's init only when no
 * back-office user is in session; for method=save it instead returns a JSON failure when no user
 * at all is logged in. Page_Load loads the member, makes a web user prove ownership, decides
 * whether the rows may be edited, and fills itemsBuilder with one row per project using GetPType,
 * GetCostType and GetCommittee for the drop-downs. btnSubmit_Click sets IsRepresent and
 * RepresentDate on the member's status row and redirects.
 */
using System;
using System.Data;
using System.Linq;
using System.Text;
using System.Collections.Generic;

namespace SelraTra.QualeRa {
    public  class ProjectItems :SelraTra.Common.BasePage{
        protected System.Web.UI.WebControls.Button btnSubmit;
        /// <summary>
        /// Supplies provinces, the member row and the member's projects.
        /// </summary>
        RegisterManager.CompanyMember.CompanyMember cBll = new RegisterManager.CompanyMember.CompanyMember();
        /// <summary>
        /// Province table for the markup, loaded on every normal render.
        /// </summary>
        protected DataTable proTable = null;
        /// <summary>
        /// HTML for the project rows, built in Page_Load.
        /// </summary>
        protected StringBuilder itemsBuilder = new StringBuilder();
        /// <summary>
        /// Ten area figures written as a bracketed list, in the order of the area columns read in
        /// Page_Load.
        /// </summary>
        protected StringBuilder typeValueBuilder = new StringBuilder();
        /// <summary>
        /// Together with isOrNotUpdate, decides whether save and delete links are rendered for each
        /// row.
        /// </summary>
        protected bool canSave = true;
        protected string CompanyMemberID = "";
        protected string RegisterType = "";
        protected long MemberID = 0;
        /// <summary>
        /// True only when the member exists and its status is one of the values listed in
        /// Page_Load.
        /// </summary>
        protected bool isOrNotUpdate = false;

        #region 字典

        /// <summary>
        /// A name's position in the list is its stored code; index 0 is the empty option. For
        /// example, PropertyType 2 renders "高层住宅" as selected.
        /// </summary>
        private List<string> listType = new List<string>()
        {
            "",
            "多层住宅",
            "高层住宅",
            "独立式住宅",
            "办公物业",
            "工业物业",
            "学校物业",
            "医院物业",
            "商业物业",
            "场馆物业",
            "其它物业"
        };

        /// <summary>
        /// Cost type names indexed by stored code, with 0 as the blank option.
        /// </summary>
        private List<string> listCostType = new List<string>()
        {
            "",
            "包干制",
            "酬金制"
        };

        /// <summary>
        /// Committee names indexed by stored code, with 0 as the blank option.
        /// </summary>
        private List<string> listCommittee = new List<string>()
        {
            "",
            "未成立",
            "已成立",
            "筹备中"
        };
        #endregion

        /// <summary>
        /// The base init runs only for non-save requests with no back-office UserID. A save request
        /// never reaches it and is checked for any logged-in user instead.
        /// </summary>
        protected override void OnInit(EventArgs e) {
            string method = Request.QueryString["method"];

            #region RqsType
            // RqsType=1 shows the submit button that btnSubmit_Click handles.
            if (Request.QueryString["RqsType"] == "1") {
                this.btnSubmit.Visible = true;
            }
            #endregion

            if (method!="save")
            {
                if (Session["UserID"] == null)
                    base.OnInit(e);
            }
            else
            {
                // A save request with no user gets {msg:444, success:-1}, and Response.End stops
                // the page.
                if (this.Session["WEBUserID"] == null && this.Session["UserID"] == null) {
                    Response.Clear();
                    Response.Write(Newtonsoft.Json.JsonConvert.SerializeObject(new { msg = 444, success = -1 }));
                    Response.End();
                }
            }
        }

        private bool CanSave(DataRow row) {
            return true;
        }

        protected void Page_Load(object sender, EventArgs e) {
            string method = Request.QueryString["method"];

            #region 上传完成
            // Answers with "code§rows". The code is ReturnCode.Success when there are no error
            // rows and -100 otherwise, and each error row is numbered from 1. Two errors give
            // "-100§<tr><td>1</td>…<tr><td>2</td>…". Response.End keeps the rest of Page_Load from
            // running.
            if (method == "UpFinish")
            {
                COSystemLib.Base.ReturnCode rc = new COSystemLib.Base.ReturnCode();
                rc.Code = COSystemLib.Base.ReturnCode.Success;
                StringBuilder errInfos = new StringBuilder();
                RegisterManager.Activity.CompanyDeveloperInfo info = new RegisterManager.Activity.CompanyDeveloperInfo();
                DataTable errTable = info.GetProjectError(Session["companyMemberId"].ToString());
                if (errTable.Rows.Count > 0)
                {
                    for (int i = 0; i < errTable.Rows.Count; i++)
                    {
                        errInfos.Append("<tr><td>" + (i + 1) + "</td><td>" + errTable.Rows[i]["Content"] + "</td></tr>");
                    }
                    rc.Code = -100;
                }
                string info1 = rc.Code + "§" + errInfos.ToString();
                Response.Clear();
                Response.Write(info1);
                Response.End();
            }
            #endregion
            // isAdmin=1 hides the master page's header parts.
            if (Request.QueryString["isAdmin"] == "1")
            {
                ((NorsalixMasterPage)this.Master).siteTop1.Visible = false;
                ((NorsalixMasterPage)this.Master).divTop.Visible = false;
                ((NorsalixMasterPage)this.Master).pagelink.Visible = false;
            }
            
            CompanyMemberID = Request.QueryString["CompanyMemberID"];
            proTable = cBll.GetProvinces();
            /* row不为空，有会员ID时候*/ 
             if (!string.IsNullOrEmpty(CompanyMemberID)) {
                   //判断是否可更新
                 string[] arrStatus = { "0", "2", "4", "6" };
                 // Member lookup by the query id. The editable check needs a found row whose
                 // status is "0", "2", "4" or "6".
                 DataTable dtUpd = cBll.GetCompanyMemberByID(CompanyMemberID);
                 isOrNotUpdate = dtUpd != null && dtUpd.Rows != null && dtUpd.Rows.Count > 0 && arrStatus.Contains(dtUpd.Rows[0]["status"].ToString());
                if (dtUpd != null && dtUpd.Rows != null && dtUpd.Rows.Count > 0) {
                    DataRow row = dtUpd.Rows[0];
                    MemberID = COSystemLib.Base.PublicFuction.CNullToInt64(row["MemberID"]);
                    RegisterType = COSystemLib.Base.PublicFuction.CNullToStr(row["RegisterType"]);
                    //非管理员
                    if (this.Session["WEBUserID"] != null && this.Session["UserID"] == null) {
                        // A web user without a back-office id may only open a member whose
                        // MemberID equals their WEBUserID. Anyone else gets an alert, is sent to
                        // /TrainingReg, and the page ends.
                        if (COSystemLib.Base.PublicFuction.CNullToStr(row["MemberID"]) != this.Session["WEBUserID"].ToString()) {//非同一用户
                            // An application path of "/" becomes empty so the redirect target does
                            // not start with a double slash.
                            string ApplicationPath = Request.ApplicationPath == "/" ? "" : Request.ApplicationPath;
                            Response.Write("<script type='text/javascript'>alert('你没有操作的权限！');");
                            Response.Write("window.location='" + ApplicationPath + "/TrainingReg'");
                            Response.Write("</script>"); Response.End();
                        }
                    }
                    canSave = CanSave(row);
                    

                    #region 总建筑面积
                    // Writes the ten area columns as one bracketed list.
                    typeValueBuilder.AppendFormat("[{0},{1},{2},{3},{4},{5},{6},{7},{8},{9}]",
                          COSystemLib.Base.PublicFuction.CNullToDec(row["MutipleFloorArea"]),
                          COSystemLib.Base.PublicFuction.CNullToDec(row["HighFloorArea"]),
                          COSystemLib.Base.PublicFuction.CNullToDec(row["OneFloorArea"]),
                          COSystemLib.Base.PublicFuction.CNullToDec(row["OfficeArea"]),
                          COSystemLib.Base.PublicFuction.CNullToDec(row["IndustryArea"]),
                          COSystemLib.Base.PublicFuction.CNullToDec(row["SchoolArea"]),
                          COSystemLib.Base.PublicFuction.CNullToDec(row["HospitalArea"]),
                          COSystemLib.Base.PublicFuction.CNullToDec(row["BusinessArea"]),
                          COSystemLib.Base.PublicFuction.CNullToDec(row["ArenaArea"]),
                          COSystemLib.Base.PublicFuction.CNullToDec(row["OtherArea"]));
                    #endregion
                } else {
                    //没有找到注册会员
                     string ApplicationPath = Request.ApplicationPath == "/" ? "" : Request.ApplicationPath;
                    // No member row for the id: alert, go back to the application root, end the
                    // page.
                    Response.Write("<script type='text/javascript'>alert('会员不存在！');");
                    Response.Write("window.location='"+ApplicationPath+"'");
                    Response.Write("</script>"); Response.End();
                }





                // Placeholders: {0} name, {1} contact, {3} area, {4} fee, {5}–{7} the three
                // drop-downs and {8} "Province(City)(Area)". The row number i is concatenated into
                // the format string itself rather than passed as an argument.
                DataTable dt = cBll.GetNewProjectsByCompanyMemberId(CompanyMemberID);
                if (dt!=null&&dt.Rows!=null&&dt.Rows.Count>0) {
                    int i= 1; 
                    foreach (DataRow row in dt.Rows) {
                        itemsBuilder.AppendFormat(
                        "<tr id='cloneRow'><td>"+i+"</td><td>{8}</td><td><input type='text' maxlength='50' class='pname w120' value='{0}' /></td><td><input type='text' maxlength='11' class='contact' value='{1}' /><td>{5}</td><td><input type='text' maxlength='7' class='barea' value='{3}' /></td><td><input type='text' maxlength='10' class='pprice' value='{4}' /></td>\r\n                        </td><td>{6}</td><td>\r\n                         {7}\r\n                        </td><td class='op'>",
                                 COSystemLib.Base.PublicFuction.CNullToStr(row["ProjectName"]),
                                 COSystemLib.Base.PublicFuction.CNullToStr(row["ContactMobile"]),
                                 COSystemLib.Base.PublicFuction.CNullToStr(row["PropertyType"]),
                                 COSystemLib.Base.PublicFuction.CNullToStr(row["buildArea"]),
                                 COSystemLib.Base.PublicFuction.CNullToStr(row["CostStandard"]),
                                 GetPType(COSystemLib.Base.PublicFuction.CNullToInt(row["PropertyType"])),
                                 GetCostType(COSystemLib.Base.PublicFuction.CNullToInt(row["CostType"])),
                                 GetCommittee(COSystemLib.Base.PublicFuction.CNullToInt(row["QwnersCommittee"])),
                                 COSystemLib.Base.PublicFuction.CNullToStr(row["Province"]) + "(" + COSystemLib.Base.PublicFuction.CNullToStr(row["City"]) + ")(" + COSystemLib.Base.PublicFuction.CNullToStr(row["Area"]) + ")"
                                 );
                        // Save and delete links carrying the project id as pid appear only when
                        // both canSave and isOrNotUpdate are true; otherwise the op cell stays
                        // empty.
                        if (canSave&& isOrNotUpdate) {
                            itemsBuilder.AppendFormat("<a href='javascript:void(0)' class='save' pid='{0}'>保存</a>&nbsp;<a href='javascript:void(0)' class='del' pid='{0}'>删除</a>",
                                   COSystemLib.Base.PublicFuction.CNullToInt(row["id"]));
                        }
                        itemsBuilder.Append("</td></tr>");

                        i++;
                    }
                } 
            } else {
                // A request without CompanyMemberID gets the same "member does not exist" alert.
                string ApplicationPath = Request.ApplicationPath == "/" ? "" : Request.ApplicationPath;
                Response.Write("<script type='text/javascript'>alert('会员不存在！');");
                Response.Write("window.location='" + ApplicationPath + "'");
                Response.Write("</script>"); Response.End();
            }
        }
        /// <summary>
        /// Each option's value is its list index, and the one equal to id is marked selected. An id
        /// outside the list selects nothing, so the browser shows the blank first option.
        /// </summary>
        protected string GetPType(int id) {
            var builder = new StringBuilder();
            int i = 0;
            builder.Append("<select class='ptype'>");
            foreach (string s in listType) {
                builder.AppendFormat("<option value='{0}' {1}>{2}</option>", i, id == i ? "selected='selected'" : "", s);
                i++;
            }
            builder.Append("</select>");
            return builder.ToString();
        }
        protected string GetCostType(int id) {
            var builder = new StringBuilder();
            int i = 0;
            builder.Append("<select class='ctype'>");
            foreach (string s in listCostType) {
                builder.AppendFormat("<option value='{0}' {1}>{2}</option>", i, id == i ? "selected='selected'" : "", s);
                i++;
            }
            builder.Append("</select>");
            return builder.ToString();
        }
        protected string GetCommittee(int id) {
            var builder = new StringBuilder();
            int i = 0;
            builder.Append("<select class='committee'>");
            foreach (string s in listCommittee) {
                builder.AppendFormat("<option value='{0}' {1}>{2}</option>", i, id == i ? "selected='selected'" : "", s);
                i++;
            }
            builder.Append("</select>");
            return builder.ToString();
        }

        #region 接收单位提交
        /// <summary>
        /// The query id is converted to Int64 before it is concatenated, so the update's where
        /// clause always holds a number. The status row is matched through the member's MemberID,
        /// and the page then redirects to Default.aspx.
        /// </summary>
        protected void btnSubmit_Click(object sender, EventArgs e)
        {
            string sqlu = @"update a set a.IsRepresent=1 ,RepresentDate=getdate()
 from Register_CompanyMember_Status  a
 left join Register_CompanyMember b on  a.memberid=b.MemberID
 where b.id=" + COSystemLib.Base.PublicFuction.CNullToInt64(Request.QueryString["CompanyMemberID"]);
            var rc = COSystemLib.DataSource.Execute(sqlu);
            Response.Redirect("Default.aspx");
        }
        #endregion
    }
}
