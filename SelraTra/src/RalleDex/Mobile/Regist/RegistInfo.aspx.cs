/*
 * Serves a mobile registration page for a training class: on a first request it either answers an
 * AJAX-style action or fills the form. A "check" action tests each submitted mobile number through
 * CheckMoble, "find" returns one member's record as JSON, and "update" reloads an existing
 * registration for editing. Otherwise, with a positive ID, the page shows the class dates. The
 * action handlers write plain text straight to the response and end it, so no page markup is sent
 * for them. The WeChat values read from Session during load are what the edit path uses to limit
 * records to the caller's own.
 */
using System;
using System.Data;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;
using COSystemLib.Base;
using RegisterManagerLib;
using System.Web.Services;
using Newtonsoft.Json;

namespace RalleDex.Mobile.Regist
{
    public partial class RegistInfo : System.Web.UI.Page
    {
        public string JsonData = "{}";
        /// <summary>
        /// Class ID from the query string; it stays 0 when the ID is missing or not positive, and
        /// then no class dates are loaded.
        /// </summary>
        public long ResourceId = 0;
        public string RegisterWX = "";
        /// <summary>
        /// WeChat ID copied from Session["WXID"] on load; UpFromInit uses it to find the current
        /// member.
        /// </summary>
        public string RegisterWXID = "";
        Meeting_MemberRegister Bll = new Meeting_MemberRegister();

        /// <summary>
        /// Does all its work only on the first GET, so postbacks run none of these branches.
        /// </summary>
        protected void Page_Load(object sender, EventArgs e)
        {
            if (!Page.IsPostBack)
            {
                // The ID is converted twice; only a value above zero replaces the default of 0.
                if (PublicFuction.CNullToInt64(Request["ID"]) > 0) ResourceId = PublicFuction.CNullToInt64(Request["ID"]);   //获取基本信息
                RegisterWX = PublicFuction.CNullToStr(System.Web.HttpContext.Current.Session["WXNC"]);
                RegisterWXID = PublicFuction.CNullToStr(System.Web.HttpContext.Current.Session["WXID"]);
                // An absent Action becomes the empty string, which falls through to the default
                // branch.
                string Action = Request["Action"] != null ? Request["Action"].ToString() : string.Empty;
                switch (Action)
                {
                    // Each action handler ends the response itself; the return keeps FromInit from
                    // also running.
                    case "check": Check(); return;
                    case "find": FindInfo(); return;
                    case "update": UpFromInit(); return;
                    default:
                        if (ResourceId > 0) FromInit(ResourceId);
                        break;
                }
            }
        }

        /// <summary>
        /// Shows the session title, then looks up the class by ID and copies its start and
        /// study-end dates into the form as yyyy-MM-dd.
        /// </summary>
        private void FromInit(long ID)   //初始化
        {
            txttitle.InnerText = PublicFunction.unescape(PublicFuction.CNullToStr(System.Web.HttpContext.Current.Session["title"]));
            Meeting_TrainingClass Bll = new Meeting_TrainingClass();
            DataTable Tmp = Bll.Query(" and a.ID=" + ID);
            if (Tmp != null && Tmp.Rows.Count > 0)
            {
                txtTrainingBeginDate.Value = PublicFuction.CNullToDate(Tmp.Rows[0]["TrainingBeginDate"]).ToString("yyyy-MM-dd");
                // The end field shows the day after StudyDateEnd, not StudyDateEnd itself.
                txtTrainingEndDate.Value = PublicFuction.CNullToDate(Tmp.Rows[0]["StudyDateEnd"]).AddDays(1).ToString("yyyy-MM-dd");//加一天
            }

        }

        /// <summary>
        /// Loads the registration named by RegisterID for editing, limited to registrations linked
        /// to the member found from the session's WeChat ID.
        /// </summary>
        protected void UpFromInit()
        {
            // Setting UpType to "1" marks the form as an edit, not a new registration.
            UpType.Value = "1";//编辑类型
            txttitle.InnerText = PublicFunction.unescape(PublicFuction.CNullToStr(System.Web.HttpContext.Current.Session["title"]));
            int RegisterID = PublicFuction.CNullToInt(Request["RegisterID"]);
            // Quotes in the WeChat ID are doubled before it goes into the filter; with no WeChat
            // ID in session, member ID 0 is used.
            int MemberID = RegisterWXID != "" ? Bll.GetMemberID(" and WeChatID='" + RegisterWXID.Replace("'", "''") + "'") : 0;   //只取本人的报名
            // Rows are ordered by b.ID ascending, so the first person is always the same row, and
            // the rest keep a stable order for UpForm.
            DataTable Tmp = Bll.GetStuInfo("  and a.ID=" + RegisterID + " and a.ID In(Select MemberRegisterID From Register_Meeting_TrainingClassStudent Where MemberID=" + MemberID + ") order by b.ID asc");
            // The first row fills the fixed server controls, including the stay dates from InDate
            // and OutDate.
            if (Tmp != null && Tmp.Rows.Count > 0)//填充第一个
            {
                MemberName.Value = PublicFuction.CNullToStr(Tmp.Rows[0]["MemberName"]);
                // Only the exact value "男" selects the first radio; any other value, empty
                // included, selects the second.
                Radio10.Checked = PublicFuction.CNullToStr(Tmp.Rows[0]["Sex"]) == "男" ? true : false;
                Radio20.Checked = PublicFuction.CNullToStr(Tmp.Rows[0]["Sex"]) == "男" ? false : true;
                Mobile.Value = PublicFuction.CNullToStr(Tmp.Rows[0]["Mobile"]);
                JobTitle.Value = PublicFuction.CNullToStr(Tmp.Rows[0]["JobTitle"]);
                IsHotel.Value = PublicFuction.CNullToStr(Tmp.Rows[0]["IsHotel"]);
                txtComPanyName.Value = PublicFuction.CNullToStr(Tmp.Rows[0]["WorkCompany"]);
                txtTrainingBeginDate.Value = PublicFuction.CNullToDate(Tmp.Rows[0]["InDate"]).ToString("yyyy-MM-dd");
                txtTrainingEndDate.Value = PublicFuction.CNullToDate(Tmp.Rows[0]["OutDate"]).ToString("yyyy-MM-dd");
            }

            // Extra people exist only when there are two or more rows; they are rendered as HTML
            // blocks.
            if (Tmp != null && Tmp.Rows.Count > 1)
            {
                UpForm(Tmp);
            }
        }

        /// <summary>
        /// Builds one HTML form block for each row after the first and puts them all into
        /// UpFormList.
        /// </summary>
        protected void UpForm(DataTable ydt)
        {
            string Bodyhtml = "";
            // Starts at 1 because row 0 is already shown in the fixed controls.
            for (int i = 1; i < ydt.Rows.Count; i++)
            {
                // Mobile and name are HTML-encoded before they go into value attributes; job title
                // and hotel are compared as integers to pick the selected option.
                DataRow tr = ydt.Rows[i];
                Bodyhtml += "<div class=\"ui-form\">" +
                    "  <div class=\"ui-ctitle\"><span>人员信息</span>" +
                    "  <input name=\"BtnDele\" type=\"button\" class=\"ui-button ui-success ui-right\" value=\"删 除\" onclick=\"_page.Delete(this)\">" +
                    "  </div>" +
                    "  <div class=\"ui-abox\">" +
                    "    <div class=\"section2\">" +
                    "       <input type=\"text\" name=\"Mobile\" class=\"ui-bordbox\"  placeholder=\"请输入手机号码\" value=\"" + HttpUtility.HtmlEncode(PublicFuction.CNullToStr(tr["Mobile"])) + "\"  maxlength=\"11\"/>" +
                    "    </div>" +
                    "    <div class=\"section2\">" +
                    "     <input type=\"text\" name=\"MemberName\"  class=\"ui-Minbordbox\"   placeholder=\"请输入姓名\" value=\"" + HttpUtility.HtmlEncode(PublicFuction.CNullToStr(tr["MemberName"])) + "\"  maxlength=\"50\"/>" +
                    "     <input type=\"radio\" id=\"Radio1" + i + "\"  name=\"RadName" + i + "\"  class=\"ui-cradio\" value=\"1\" " + (PublicFuction.CNullToStr(tr["Sex"]) == "男" ? "checked=\"true\"" : "") + "/><label for=\"Radio1" + i + "\">男</label>" +
                    "     <input type=\"radio\" id=\"Radio2" + i + "\"  name=\"RadName" + i + "\"  class=\"ui-cradio\" value=\"0\" " + (PublicFuction.CNullToStr(tr["Sex"]) == "男" ? "" : "checked=\"true\"") + "/><label for=\"Radio2" + i + "\">女</label>" +
                    "    </div>" +
                    "    <div class=\"section2\">" +
                    "    <select name=\"JobTitle\"  class=\"ui-select\">" +
                    "    <option value=\"29\" " + (PublicFuction.CNullToInt(tr["JobTitle"]) == 29 ? "selected=\"true\"" : "") + ">董事长</option>" +
                    "    <option value=\"1\" " + (PublicFuction.CNullToInt(tr["JobTitle"]) == 1 ? "selected=\"true\"" : "") + ">总经理</option>" +
                    "    <option value=\"2\" " + (PublicFuction.CNullToInt(tr["JobTitle"]) == 2 ? "selected=\"true\"" : "") + ">副总经理</option>" +
                    "    <option value=\"3\" " + (PublicFuction.CNullToInt(tr["JobTitle"]) == 3 ? "selected=\"true\"" : "") + ">部门经理</option>" +
                    "    <option value=\"4\" " + (PublicFuction.CNullToInt(tr["JobTitle"]) == 4 ? "selected=\"true\"" : "") + ">部门副经理</option>" +
                    "    <option value=\"5\" " + (PublicFuction.CNullToInt(tr["JobTitle"]) == 5 ? "selected=\"true\"" : "") + ">管理员</option>" +
                    "    <option value=\"6\" " + (PublicFuction.CNullToInt(tr["JobTitle"]) == 6 ? "selected=\"true\"" : "") + ">区域经理</option>" +
                    "    <option value=\"7\" " + (PublicFuction.CNullToInt(tr["JobTitle"]) == 7 ? "selected=\"true\"" : "") + ">小区/项目经理</option>" +
                    "    <option value=\"8\" " + (PublicFuction.CNullToInt(tr["JobTitle"]) == 8 ? "selected=\"true\"" : "") + ">工程主管</option>" +
                    "    <option value=\"9\" " + (PublicFuction.CNullToInt(tr["JobTitle"]) == 9 ? "selected=\"true\"" : "") + ">保安/保洁/保绿主管</option>" +
                    "    <option value=\"10\" " + (PublicFuction.CNullToInt(tr["JobTitle"]) == 10 ? "selected=\"true\"" : "") + ">业务接待</option>" +
                    "    <option value=\"11\" " + (PublicFuction.CNullToInt(tr["JobTitle"]) == 11 ? "selected=\"true\"" : "") + ">基层人员</option>" +
                     "    <option value=\"12\" " + (PublicFuction.CNullToInt(tr["JobTitle"]) == 12 ? "selected=\"true\"" : "") + ">董事长</option>" +
                 "    <option value=\"24\" " + (PublicFuction.CNullToInt(tr["JobTitle"]) == 24 ? "selected=\"true\"" : "") + ">会长</option>" +
                 "    <option value=\"25\" " + (PublicFuction.CNullToInt(tr["JobTitle"]) == 25 ? "selected=\"true\"" : "") + ">副会长</option>" +
                 "    <option value=\"26\" " + (PublicFuction.CNullToInt(tr["JobTitle"]) == 26 ? "selected=\"true\"" : "") + ">秘书长</option>" +
                 "    <option value=\"27\" " + (PublicFuction.CNullToInt(tr["JobTitle"]) == 27 ? "selected=\"true\"" : "") + ">副秘书长</option>" +
                 "    <option value=\"28\" " + (PublicFuction.CNullToInt(tr["JobTitle"]) == 28 ? "selected=\"true\"" : "") + ">主任</option>" +
                    "    <option>其他</option>" +
                    "    </select>" +
                    "    </div> " +
                      "    <div class=\"section2\">" +
                    "      <select name=\"IsHotel\"  class=\"ui-select\">" +
                    "       <option value=\"1\" " + (PublicFuction.CNullToInt(tr["IsHotel"]) == 1 ? "selected=\"true\"" : "") + ">标准单人间</option>" +
                    "       <option value=\"2\" " + (PublicFuction.CNullToInt(tr["IsHotel"]) == 2 ? "selected=\"true\"" : "") + ">标准双人间（合住）</option>" +
                    "      <option value=\"0\"  " + (PublicFuction.CNullToInt(tr["IsHotel"]) == 0 ? "selected=\"true\"" : "") + ">不住</option>" +
                    "</select>" +
                    "     </div>" +
                    "   </div>" +
                    "</div>";
            }
            // Replaces any earlier content; with a single row UpForm is not called, so this stays
            // empty.
            UpFormList.InnerHtml = Bodyhtml;
        }


        /// <summary>
        /// Replies with an empty body when no mobile number is taken, and with a message naming the
        /// first number CheckMoble reports as taken.
        /// </summary>
        protected void Check()    //检查姓名
        {
            // The data parameter is URL-decoded once more before it is split.
            string Form = Request["data"] != null ? System.Web.HttpUtility.UrlDecode(Request["data"].ToString()) : "";
            // Entries are separated by '§'; within each entry, field 0 is the mobile number and
            // field 2 is the hotel value.
            string[] arr = Form.Split('§');
            for (int i = 0; i < arr.Length; i++)
            {
                string Str = arr[i];
                // Each entry must have at least three comma-separated parts, or indexing Arrs[2]
                // throws.
                string[] Arrs = Str.Split(',');
                string mobile = Arrs[0];
                string IsHotel = Arrs[2];
                string Retval = Bll.CheckMoble(mobile, IsHotel);
                // Any result other than "0" counts as already registered.
                if (Retval != "0")
                {
                    Response.Clear();
                    Response.Write(mobile + "的手机号已被注册");
                    // Response.End stops the request here, so the remaining entries are not
                    // checked.
                    Response.End();
                }
            }
            // Reached only when every entry passed, and it sends an empty body as the success
            // reply.
            Response.Clear();
            Response.Write("");
            Response.End();
        }

        /// <summary>
        /// Looks up a member by the Mobile parameter and returns the first matching row as JSON.
        /// </summary>
        protected void FindInfo()  //检查人员信息
        {
            string strMobile = Request["Mobile"] != null ? PublicFuction.CNullToStr(Request["Mobile"]) : "";
            DataTable Dt = Bll.FindMemberInfo(strMobile);
            if (Dt != null && Dt.Rows.Count > 0)
            {
                Response.Clear();
                // Only the first row is returned, even when the lookup returns several.
                Response.Write(PublicFunction.DR2Json(Dt.Rows[0]));
                Response.End();
            }
            // An empty body means no member was found; after a match the End above stops the
            // request before this point.
            Response.Clear();
            Response.Write("");
            Response.End();
        }


    }
}
