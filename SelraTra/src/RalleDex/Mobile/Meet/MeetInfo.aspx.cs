/*
 * Serves a training-class page to a WeChat user and handles that user's registration for it. A
 * plain GET stores the class, the member found by the session WeChat ID, and that member's
 * registrations for the class as JSON strings in public fields. A request with Action=Register
 * instead saves a registration through Meeting_MemberRegister.mRegister. It then writes a QR code
 * image for the registration and ends the response with a parenthesised object literal holding the
 * result.
 */
using System;
using System.Collections;
using System.Data;
using System.IO;
using System.Web;
using System.Web.Security;
using Aspose.Words;
using COSystemLib;
using COSystemLib.Base;
using QRCodeLib;
using RegisterManagerLib;

namespace RalleDex.Mobile.Meet
{
    public partial class MeetInfo : System.Web.UI.Page
    {
        public long ResourceId = 0;//
        /// <summary>
        /// The "***" and "[]" defaults are kept when the session or the queries yield nothing.
        /// </summary>
        public string RegisterWX = "***";//微信昵称
        public string RegisterWXID = "***";//微信ID
        public string TrainJson = "[]";//课程
        public string MemberJson = "[]";//用户信息（公司）
        public string RegisterJson = "[]";//
        Meeting_MemberRegister Bll = new Meeting_MemberRegister();//签到
        protected void Page_Load(object sender, EventArgs e)
        {
            if (!this.Page.IsPostBack)
            {
                if (PublicFuction.CNullToInt64(Request["ID"]) > 0) ResourceId = PublicFuction.CNullToInt64(Request["ID"]);
                RegisterWX = PublicFuction.CNullToStr(HttpContext.Current.Session["WXNC"]);
                RegisterWXID = PublicFuction.CNullToStr(HttpContext.Current.Session["WXID"]);
                string ActionType = Request["Action"] != null ? Request["Action"].ToString() : string.Empty;
                switch (ActionType)
                {
                    case "Register":
                        Register(ResourceId);
                        break;
                    default:
                        FromInit(ResourceId);
                        break;
                }

            }
        }
        private void FromInit(long ID)
        {
            DataTable dt = new Meeting_TrainingClass().mQuery(" and a.ID=" + ID);
            if (dt != null && dt.Rows.Count > 0)
            {
                TrainJson = PublicFunction.Data3Json(dt);
            }

            // Single quotes are doubled so the WeChat ID can sit inside the quoted literal.
            DataTable dt_0 = Bll.GetMemberInfo(" and WeChatID='" + this.RegisterWXID.Replace("'", "''") + "'");
            if (dt_0 != null && dt_0.Rows.Count > 0)
            {
                MemberJson = PublicFunction.Data3Json(dt_0);
                // Uses only the first matching member's ID to look up their registrations for this
                // class.
                DataTable dt2 = Bll.WeChatQuery(" and k.MemberID=" + dt_0.Rows[0]["ID"], " and f.ID=" + ID);
                if (dt2 != null && dt2.Rows.Count > 0)
                {
                    RegisterJson = PublicFunction.Data3Json(dt2);
                }

            }
        }


        private void Register(long ID)
        {
            string MemberName = PublicFuction.CNullToStr(Request["Person"]);
            string Mobile = PublicFuction.CNullToStr(Request["Mobile"]);
            string EntName = PublicFuction.CNullToStr(Request["UnitName"]);
            string SiteType = PublicFuction.CNullToStr(Request["SiteType"]);




            // The role code is split on '&', and its first three parts are needed;
            // ConfirmRoleCode's result, with '&' removed, becomes the registration ID.
            string[] codefinds = PublicFuction.GetRoleCode("10601501").Split('&');//生成报名ID
            string RegisterID = PublicFuction.ConfirmRoleCode("10601501", codefinds[0], codefinds[1], codefinds[2])
                .Replace("&", "");

            DataTable dt = new DataTable();
            Hashtable ht = new Hashtable();
            ht["WeChatID"] = HttpContext.Current.Session["WXID"];
            ht["TrainingClassID"] = ID;
            ht["RegisterID"] = RegisterID;
            ht["MemberName"] = MemberName;
            ht["Mobile"] = Mobile;
            ht["EntName"] = EntName;
            ht["SiteType"] = SiteType;
            // The code below reads row 0 of dt, so mRegister must return at least one row.
            Bll.mRegister(ht, out dt);

            // The trailing separator is needed because GenerateCode appends the file name
            // directly.
            string QRCodeSaveDir = System.IO.Path.Combine(Request.PhysicalApplicationPath, "SelraTra", "Meeting", "QCodeImg") + System.IO.Path.DirectorySeparatorChar;
            //生成二维码

            GenerateCode(dt, QRCodeSaveDir);
            Response.Clear();
            // The reply is an object literal in parentheses. User-typed fields are
            // JavaScript-encoded; RegisterID is the locally generated value.
            Response.Write("({code:100,result:\"微信报名成功！\",RegisterID:\"" + RegisterID + "\",MemberName:\"" + HttpUtility.JavaScriptStringEncode(MemberName) + "\",Mobile:\"" + HttpUtility.JavaScriptStringEncode(Mobile) + "\",EntName:\"" + HttpUtility.JavaScriptStringEncode(EntName) + "\",QRCodeImageName:\"" + dt.Rows[0]["QRCodeImageName"] + "\",MeetSite:\"" + dt.Rows[0]["MeetSite"] + "\"})");
            Response.End();
        }
        private void GenerateCode(DataTable dt, string QRCodeSaveDir)//报名码（包含报名人姓名，身份证号码，报名ID）
        {
            if (!Directory.Exists(QRCodeSaveDir))
            {
                Directory.CreateDirectory(QRCodeSaveDir);
            }
            string path = QRCodeSaveDir + dt.Rows[0]["QRCodeImageName"].ToString();
            // Joins RegisterID, MemberName, Content and RegisterDate with '#'. Any '#' in the
            // first three is replaced by '$' so the separator stays unambiguous; for example,
            // "Li#Wei" becomes "Li$Wei".
            string QRCodeContent = dt.Rows[0]["RegisterID"].ToString().Replace("#", "$") + "#" + dt.Rows[0]["MemberName"].ToString().Replace("#", "$") + "#" + dt.Rows[0]["Content"].ToString().Replace("#", "$") + "#" + dt.Rows[0]["RegisterDate"].ToString();
            // JScript escape percent-encodes non-ASCII characters as %uXXXX before encoding.
            string txtContent = Microsoft.JScript.GlobalObject.escape(QRCodeContent);
            QRCodeEncoder code = new QRCodeEncoder(15, 3);
            code.EncodeAndSave(txtContent, path);
        }
    }
}
