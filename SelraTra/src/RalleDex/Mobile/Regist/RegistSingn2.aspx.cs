/*
 * A lighter sign-in page for a training class, with no openid handling and no member pre-fill. The
 * first GET stores the ID query value in a static field and in session SignClassID, then shows the
 * class. A request with Action=save runs Send and Save, which sign the person in and return the
 * escaped counts taken before signing, together with PhoneSign's result.
 */
namespace RalleDex.Mobile.Regist
{
    using COSystemLib.Base;
    using log4net;
    using RegisterManagerLib;
    using System;
    using System.Data;
    using System.Web;
    using System.Web.UI;
    using System.Web.UI.HtmlControls;
    using System.Web.UI.WebControls;

    public class RegistSingn2 : Page
    {
        protected HtmlGenericControl divSingnNo;
        protected HtmlGenericControl divSingnYes;
        public string RegisterWX = "演示平台微信";
        /// <summary>
        /// Static, so one value is held for the whole application and the last Page_Load that ran
        /// sets it. Save does not read it; it takes the id from the request or the session.
        /// </summary>
        public static long ResourceId = 0L;
        protected HtmlGenericControl txtcontent;
        protected HtmlGenericControl txtStudyDate;
        protected HtmlGenericControl txtStudyPlace;
        protected HtmlGenericControl txttitle;
        protected HtmlGenericControl txtTrainingBeginDate;
        protected HtmlGenericControl txtTrainingClassName;

        /// <summary>
        /// Same display fill as RegistSingn: content goes in as HTML and the other fields as text.
        /// Nothing is filled when no row matches.
        /// </summary>
        private void FromInit(long ID)
        {
            DataTable table = new Meeting_TrainingClass().Query(" and a.ID=" + ID);
            if (table.Rows.Count >= 1)
            {
                this.txttitle.InnerText = table.Rows[0]["title"].ToString();
                this.txtTrainingClassName.InnerText = table.Rows[0]["TrainingClassName"].ToString();
                this.txtStudyDate.InnerText = table.Rows[0]["StudyDate"].ToString() + "到" + table.Rows[0]["StudyDateEnd"].ToString();
                this.txtTrainingBeginDate.InnerText = PublicFuction.CNullToDate(table.Rows[0]["TrainingBeginDate"]).ToString("yyyy-MM-dd");
                this.txtStudyPlace.InnerText = table.Rows[0]["StudyPlace"].ToString();
                this.txtcontent.InnerHtml = table.Rows[0]["content"].ToString();
            }
        }

        protected void Page_Load(object sender, EventArgs e)
        {
            if (!base.Page.IsPostBack)
            {
                string str = (base.Request["Action"] != null) ? base.Request["Action"].ToString() : string.Empty;
                // Save is checked before ID is read, so a save request leaves ResourceId and
                // SignClassID unchanged.
                if (str == "save")
                {
                    this.Send();
                    return;
                }

                ResourceId = PublicFuction.CNullToInt64(base.Request["ID"]);
                // Written even when the id is 0. The session copy lets a later save request that
                // omits ID still find the class.
                this.Session["SignClassID"] = ResourceId;
                if (ResourceId > 0L)
                {
                    this.FromInit(ResourceId);
                }
            }
        }

        /// <summary>
        /// MemberName and Mobile must both be present and non-empty after unescaping; otherwise the
        /// reply is Code -100 as escaped JSON.
        /// </summary>
        public void Send()
        {
            string name = (base.Request["MemberName"] != null) ? PublicFunction.unescape(base.Request["MemberName"].ToString()) : string.Empty;
            string checkNo = (base.Request["Mobile"] != null) ? PublicFunction.unescape(base.Request["Mobile"].ToString()) : string.Empty;
            ReturnCode code = new ReturnCode();
            if (string.IsNullOrEmpty(name) || string.IsNullOrEmpty(checkNo))
            {
                code.Code = -100;
                code.Summary = "传入的参数不正确！";
                base.Response.Clear();
                base.Response.Write(PublicFunction.escape(PublicFunction.Code2Json(code)));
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
            // An ID in the request takes precedence; the session's SignClassID is used only when
            // the request has none.
            long resourceId = PublicFuction.CNullToInt64(base.Request["ID"] ?? this.Session["SignClassID"]);
            Meeting_MemberRegister bll = this.Bll;
            // num1 counts unsigned rows and num counts signed rows, both before PhoneSign runs.
            // The reply is escaped "num1§num§json", with no training-period count.
            int num1 = bll.PhoneSignSum(" and (a.IsSign<>'1' or a.IsSign IS NULL) and d.ID=" + resourceId + " and b.MemberName='" + sqlName + "' and b.Mobile='" + sqlMobile + "'");
            Meeting_MemberRegister signedBll = this.Bll;
            int num = signedBll.PhoneSignSum(" and a.IsSign='1' and d.ID=" + resourceId + " and b.MemberName='" + sqlName + "' and b.Mobile='" + sqlMobile + "'");
            ReturnCode code = this.Bll.PhoneSign(str1, str2, resourceId);
            return Microsoft.JScript.GlobalObject.escape(num1 + "§" + num + "§" + PublicFunction.Code2Json(code));
        }

        private RegisterManagerLib.Meeting_MemberRegister Bll = new RegisterManagerLib.Meeting_MemberRegister();
    }
}
