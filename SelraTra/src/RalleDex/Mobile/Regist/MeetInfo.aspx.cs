/*
 * Shows one training class's details and its registration window to a mobile visitor identified by
 * the WeChat ID kept in session. It also answers an AJAX "load" request with whether that visitor
 * is already registered for the class. Page_Load first copies the ID query value and the session
 * values into fields, because both GetStr and FromInit read them. A "load" request ends in GetStr.
 * Otherwise a visitor with no WeChat ID is sent to the authorization page, which gets the current
 * URL as purl, and FromInit renders the class.
 */
using System;
using System.Data;
using System.Configuration;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;

using COSystemLib.Base;
using RegisterManagerLib;

namespace RalleDex.Mobile.Regist
{
    public partial class MeetInfo : System.Web.UI.Page
    {
        public Int64 ResourceId = 0;
        public string title = "";
        public string RegisterWX = "***";
        public string RegisterWXID = "***";
        Meeting_MemberRegister Bll = new Meeting_MemberRegister();
        protected void Page_Load(object sender, EventArgs e)
        {
            if (!Page.IsPostBack)
            {
                // ResourceId keeps 0 when ID is missing or not positive.
                if (PublicFuction.CNullToInt64(Request["ID"]) > 0) ResourceId = PublicFuction.CNullToInt64(Request["ID"]);
                //获取微信
                RegisterWX = PublicFuction.CNullToStr(System.Web.HttpContext.Current.Session["WXNC"]);
                RegisterWXID = PublicFuction.CNullToStr(System.Web.HttpContext.Current.Session["WXID"]);
                string Action = Request["Action"] != null ? Request["Action"].ToString() : string.Empty;
                switch (Action)
                {
                    case "load": GetStr(); return;
                }

                //获取登录信息（PhoneAppid授权登录后保存在session里）
                if (RegisterWXID == "" || RegisterWXID == "***")
                {
                    // Any trailing slash is trimmed from the configured base address before the
                    // path is appended, so exactly one slash joins them.
                    string InUrl = ConfigurationSettings.AppSettings["appsrcString"].TrimEnd('/') + "/Mobile/MainPhone/PhoneAppid.aspx?purl=" + PublicFunction.escape(Request.Url.ToString());
                    // The one-argument Response.Redirect ends the response, so FromInit is not
                    // reached for a visitor without a WeChat ID.
                    Response.Redirect(InUrl);
                }
                FromInit(ResourceId);
            }
        }

        public void GetStr()
        {
            string Retval = "0";
            // Single quotes are doubled so a WeChat ID that contains one stays inside the SQL
            // string literal.
            int MemberID = Bll.GetMemberID(" and WeChatID='" + RegisterWXID.Replace("'", "''") + "'");
            if (MemberID > 0)
            {
                DataTable Tmp = Bll.WeChatQuery(" and k.MemberID=" + MemberID, " and f.ID=" + ResourceId);
                // Any matching row for this member and resource counts as registered. When no
                // member is found, the answer is also "0".
                if (Tmp != null && Tmp.Rows.Count > 0) Retval = "1"; else Retval = "0";
            }
            // Clear drops buffered output and End stops the page, so the client receives only the
            // single character.
            Response.Clear();
            Response.Write(Retval);
            Response.End();
        }
        private void FromInit(Int64 ID)   //初始化
        {
            // This local Bll hides the registration field of the same name for the rest of the
            // method.
            Meeting_TrainingClass Bll = new Meeting_TrainingClass();
            DataTable Tmp = Bll.Query(" and a.ID=" + ID);
            // With no matching class, the controls keep their markup content and neither
            // registration div is changed.
            if (Tmp.Rows.Count < 1) return;
            title = Tmp.Rows[0]["title"].ToString();
            // The session gets the escaped title, while the title field keeps the raw text.
            System.Web.HttpContext.Current.Session["title"] = PublicFunction.escape(title);
            txttitle.InnerText = Tmp.Rows[0]["title"].ToString();

            txtTrainingClassName.InnerText = Tmp.Rows[0]["TrainingClassName"].ToString();
            txtStudyDate.InnerText = Tmp.Rows[0]["StudyDate"].ToString() + "到" + Tmp.Rows[0]["StudyDateEnd"].ToString();
            txtTrainingBeginDate.InnerText = PublicFuction.CNullToDate(Tmp.Rows[0]["TrainingBeginDate"]).ToString("yyyy-MM-dd");
            txtStudyPlace.InnerText = Tmp.Rows[0]["StudyPlace"].ToString();
            txtcontent.InnerHtml = Tmp.Rows[0]["content"].ToString();

            // The window runs from midnight of the begin day to 23:59:59 of the end day. An end
            // value stored as 10:30 still allows registration until the last second of that day.
            DateTime dateBegin = DateTime.Parse(DateTime.Parse(Tmp.Rows[0]["RegisterBeginDate"].ToString()).ToString("yyyy-MM-dd") + " 00:00:00");
            DateTime dateEnd = DateTime.Parse(DateTime.Parse(Tmp.Rows[0]["RegisterEndDate"].ToString()).ToString("yyyy-MM-dd") + " 23:59:59");
            // Inside the window mdiv1 is shown. Before it, mdiv2 says registration has not opened
            // yet; after it, mdiv2 says registration has expired.
            if (dateBegin <= DateTime.Now && dateEnd >= DateTime.Now)
            {
                mdiv1.Visible = true;
            }
            else if (dateBegin > DateTime.Now)
            {
                mdiv1.Visible = false; mdiv2.Visible = true; mdiv2.InnerText = "报名时间还未到！";
            }
            else if (dateEnd < DateTime.Now)
            {
                mdiv1.Visible = false; mdiv2.Visible = true; mdiv2.InnerText = "报名时间已过期！";
            }



        }
    }
}
