/*
 * Serves a mobile sign-in page for a training class. On a first GET, the page reads the class ID
 * and makes sure a WeChat ID is in session, redirecting to an authorization page otherwise. It
 * then fills in the class details and prefills name and mobile from the member record tied to that
 * WeChat ID. When the request carries Action=save, Page_Load hands off to Send, which checks the
 * posted name and mobile and writes the output of Save as the whole response. Save counts matching
 * registrations, records the sign-in, and links the member to the session WeChat ID when the class
 * is running.
 */
namespace RalleDex.Mobile.Regist
{
    using COSystemLib.Base;
    using log4net;
    using RegisterManagerLib;
    using System;
    using System.Configuration;
    using System.Data;
    using System.Runtime.CompilerServices;
    using System.Web;
    using System.Web.UI;
    using System.Web.UI.HtmlControls;
    using System.Web.UI.WebControls;

    public class RegistSingn : Page
    {
        protected HtmlGenericControl divSingnNo;
        protected HtmlGenericControl divSingnYes;
        protected HtmlInputText MemberName;
        protected HtmlInputText Mobile;
        /// <summary>
        /// Stays 0 when the ID parameter is absent or not positive; the page then shows no class
        /// details and Save filters on d.ID=0.
        /// </summary>
        public long ResourceId = 0L;
        public string RegisterWX = "演示平台微信";
        protected HtmlGenericControl txtcontent;
        protected HtmlGenericControl txtStudyDate;
        protected HtmlGenericControl txtStudyPlace;
        protected HtmlGenericControl txttitle;
        protected HtmlGenericControl txtTrainingBeginDate;
        protected HtmlGenericControl txtTrainingClassName;

        private void FromInit(long ID)
        {
            DataTable table = new Meeting_TrainingClass().Query(" and a.ID=" + ID);
            // Only the first matching row is used; with no row the controls keep their markup
            // content and no member lookup happens.
            if (table.Rows.Count >= 1)
            {
                this.txttitle.InnerText = table.Rows[0]["title"].ToString();
                this.txtTrainingClassName.InnerText = table.Rows[0]["TrainingClassName"].ToString();
                this.txtStudyDate.InnerText = table.Rows[0]["StudyDate"].ToString() + "到" + table.Rows[0]["StudyDateEnd"].ToString();
                this.txtTrainingBeginDate.InnerText = PublicFuction.CNullToDate(table.Rows[0]["TrainingBeginDate"]).ToString("yyyy-MM-dd");
                this.txtStudyPlace.InnerText = table.Rows[0]["StudyPlace"].ToString();
                // Set as InnerHtml so the stored content is rendered as markup, unlike the other
                // fields, which go through InnerText.
                this.txtcontent.InnerHtml = table.Rows[0]["content"].ToString();
                // Looks up the member by the WeChat ID in session to prefill the name and mobile
                // inputs; single quotes are doubled so the value stays inside the quoted filter.
                DataTable memberInfo = this.Bll.GetMemberInfo(" and WeChatID='" + PublicFuction.CNullToStr(System.Web.HttpContext.Current.Session["WXID"]).Replace("'", "''") + "'");
                if ((memberInfo != null) && (memberInfo.Rows.Count > 0))
                {
                    this.MemberName.Value = PublicFuction.CNullToStr(memberInfo.Rows[0]["MemberName"]);
                    this.Mobile.Value = PublicFuction.CNullToStr(memberInfo.Rows[0]["Mobile"]);
                }
            }
        }

        protected void Page_Load(object sender, EventArgs e)
        {
            if (!base.Page.IsPostBack)
            {
                if (PublicFuction.CNullToInt64(base.Request["ID"]) > 0L)
                {
                    this.ResourceId = PublicFuction.CNullToInt64(base.Request["ID"]);
                }
                string str = (base.Request["Action"] != null) ? base.Request["Action"].ToString() : string.Empty;
                // The save branch runs before the session check, so a save request never triggers
                // the authorization redirect.
                if (str == "save")
                {
                    this.Send();
                    return;
                }

                //验证openid（PhoneAppid授权登录后保存在session里）是否为空， 为空则跳转授权
                string wxid = PublicFuction.CNullToStr(System.Web.HttpContext.Current.Session["WXID"]);
                if (string.IsNullOrEmpty(wxid) || wxid == "")
                {
                    // The current URL is passed as purl so the authorization page can send the
                    // user back here; Response.Redirect with one argument ends the response, so
                    // FromInit is not reached.
                    string uri = ConfigurationSettings.AppSettings["appsrcString"].TrimEnd(new char[] { '/' }) + "/Mobile/MainPhone/PhoneAppid.aspx?purl=" + PublicFunction.escape(Request.Url.ToString());
                    Response.Redirect(uri);
                }

                if (this.ResourceId > 0L)
                {
                    this.FromInit(this.ResourceId);
                }
            }
        }

        public void Send()
        {
            string name = (base.Request["MemberName"] != null) ? PublicFunction.unescape(base.Request["MemberName"].ToString()) : string.Empty;
            string checkNo = (base.Request["Mobile"] != null) ? PublicFunction.unescape(base.Request["Mobile"].ToString()) : string.Empty;
            ReturnCode code = new ReturnCode();
            // Both fields must be non-empty after unescaping; otherwise the response is the
            // escaped JSON of code -100 instead of the Save output.
            if (string.IsNullOrEmpty(name) || string.IsNullOrEmpty(checkNo))
            {
                code.Code = -100;
                code.Summary = "传入的参数不正确！";
                base.Response.Clear();
                base.Response.Write(PublicFunction.escape(PublicFunction.Code2Json(code)));
                // Response.End stops page processing so only the written string reaches the
                // client.
                base.Response.End();
            }
            else
            {
                base.Response.Clear();
                base.Response.Write(this.Save(name, checkNo));
                base.Response.End();
            }
        }

        public string Save(string str1, string str2)
        {
            string sqlName = str1.Replace("'", "''");
            string sqlMobile = str2.Replace("'", "''");
            Meeting_MemberRegister bll = this.Bll;
            // Counts this member's registrations for the class that are not yet signed (IsSign not
            // '1' or NULL). It is taken before PhoneSign, so it reflects the state ahead of this
            // sign-in.
            int count = bll.PhoneSignSum(" and (a.IsSign<>'1' or a.IsSign IS NULL) and d.ID=" + this.ResourceId + " and b.MemberName='" + sqlName + "' and b.Mobile='" + sqlMobile + "'");
            Meeting_MemberRegister signedBll = this.Bll;
            int sumY = signedBll.PhoneSignSum(" and a.IsSign='1' and d.ID=" + this.ResourceId + " and b.MemberName='" + sqlName + "' and b.Mobile='" + sqlMobile + "'");
            Meeting_MemberRegister periodBll = this.Bll;
            // Same filter as count, but it also requires the current server time to fall between
            // TrainingBeginDate and TrainingEndDate.
            int changeCount = periodBll.PhoneSignSum(" and (a.IsSign<>'1' or a.IsSign IS NULL) and d.ID=" + this.ResourceId + " and b.MemberName='" + sqlName + "' and b.Mobile='" + sqlMobile + "' and GETDATE()>=d.TrainingBeginDate and GETDATE()<=d.TrainingEndDate");

            // Receives the raw name and mobile, not the quote-doubled copies.
            ReturnCode code = this.Bll.PhoneSign(str1, str2, this.ResourceId);

            if (changeCount > 0)
            {
                // An unsigned registration inside the training window causes the member with this
                // name and mobile to be passed to ChangeMember with the session WeChat ID.
                this.Bll.ChangeMember(PublicFuction.CNullToStr(System.Web.HttpContext.Current.Session["WXID"]), " and MemberName='" + sqlName + "' and Mobile='" + sqlMobile + "'");
            }
            // Joins the three counts and the JSON result with §, then escapes the whole string.
            // For example, one unsigned, none signed and one in window gives 1§0§1§ followed by
            // the JSON.
            return Microsoft.JScript.GlobalObject.escape(count + "§" + sumY + "§" + changeCount + "§" + PublicFunction.Code2Json(code));
        }

        /// <summary>
        /// One instance per page object; bll, signedBll and periodBll in Save all refer to this
        /// same instance.
        /// </summary>
        private RegisterManagerLib.Meeting_MemberRegister Bll = new RegisterManagerLib.Meeting_MemberRegister();
    }
}
