/*
 * Serves a meeting page for WeChat users, where they view a training class and register for it. On
 * the first request it loads the province list. With Action=Register, it registers the user and
 * writes a script-style response of the form ({code:...}) instead of the page. Otherwise it
 * requires a WeChat openid in the session, redirecting to authorization if there is none. It then
 * fills the public JSON strings with the class, member and registration data. Registration and
 * viewing share a sign-in QR image stored under the application folder, which is regenerated by
 * GenerateCode when the file is missing.
 */
using System;
using System.Collections;
using System.Data;
using System.IO;
using System.Web;
using ThoughtWorks.QRCode.Codec;
using COSystemLib;
using COSystemLib.Base;
using RegisterManagerLib;

namespace RalleDex.Mobile.Meet
{
    public partial class PhoneMeetInfo : System.Web.UI.Page
    {
        public long ResourceId = 0;//
        /// <summary>
        /// The "***" defaults are replaced in Page_Load by the session values, which become empty
        /// strings when the session has none.
        /// </summary>
        public string RegisterWX = "***";//微信昵称
        public string RegisterWXID = "***";//微信ID
        /// <summary>
        /// These JSON fields stay "[]" unless FromInit finds matching rows.
        /// </summary>
        public string TrainJson = "[]";//课程
        public string MemberJson = "[]";//用户信息（公司）
        public string RegisterJson = "[]";//
        public DataTable dtWecFiles = new DataTable();
        protected DataTable proTable = null;//省市
        /// <summary>
        /// Returns an empty string for every type.
        /// </summary>
        protected string GetValue(string type)
        {
            string txt = "";
            return txt;
        }

        Meeting_MemberRegister Bll = new Meeting_MemberRegister();//签到
        protected void Page_Load(object sender, EventArgs e)
        {
            if (!this.Page.IsPostBack)
            {
                // The province list is loaded before the action switch, so it is filled for
                // registrations as well as views.
                proTable = new DataTable();
                string ProsSql = @"select distinct Province,orderid from Public_Info 
                             where   orderid is not null 
                             order by orderid ,Province";
                COSystemLib.DataSource.Query(ProsSql, null, proTable);

                if (PublicFuction.CNullToInt64(Request["ID"]) > 0) ResourceId = PublicFuction.CNullToInt64(Request["ID"]);
                RegisterWX = PublicFuction.CNullToStr(HttpContext.Current.Session["WXNC"]);
                RegisterWXID = PublicFuction.CNullToStr(HttpContext.Current.Session["WXID"]);
                string ActionType = Request["Action"] != null ? Request["Action"].ToString() : string.Empty;
                // Only the exact value "Register" takes the registration path; any other or
                // missing action shows the page.
                switch (ActionType)
                {
                    case "Register": Register(ResourceId); break;
                    default:
                        // The check also treats the "***" placeholder as missing, and the current
                        // URL is passed in purl so the user returns here after authorization.
                        if (RegisterWXID == "" || RegisterWXID=="***")
                        {
                            //从微信公众号打开
                            string url = "" + System.Configuration.ConfigurationSettings.AppSettings["appsrcString"].TrimEnd('/') + "/Mobile/MainPhone/PhoneAppid.aspx?purl=" + PublicFunction.escape(Request.Url.ToString());
                            //获取该公众号的授权登录的openid
                            Response.Redirect(url);
                            return;
                        }
                        FromInit(ResourceId);
                        break;
                }

            }
        }
        /// <summary>
        /// Fills dtWecFiles, TrainJson, MemberJson and RegisterJson for one training class.
        /// </summary>
        private void FromInit(long ID)
        {
            string qcodeidsql = @"
select WeCFileId from Register_Meeting_TrainingClass m



left
                 join web_resource w on m.ResourceID = w.id
            left
                 join Register_ReportPrintMap map on map.ResourceId = w.ResourceId
where m.id = " + ID;

            string qcodeid = "";
            DataTable dtqcodeid = new DataTable();
            COSystemLib.DataSource.Query(qcodeidsql, null, dtqcodeid);
            // A row with a null WeCFileId also yields "", and then the System_File lookup is
            // skipped.
            qcodeid = dtqcodeid.Rows.Count > 0 ? dtqcodeid.Rows[0]["WeCFileId"].ToString() : "";

            string qsql = "select * from System_File with(nolock) where FileID=" + qcodeid;
            if (qcodeid != "") COSystemLib.DataSource.Query(qsql, null, dtWecFiles);

            DataTable dt = new Meeting_TrainingClass().mQuery(" and a.ID=" + ID);
            if (dt != null && dt.Rows.Count > 0)
            {
                TrainJson = PublicFunction.Data3Json(dt);
            }

            // Finds the member by the session openid. Registration data is looked up only if that
            // member exists.
            DataTable dt_0 = Bll.GetMemberInfo(" and WeChatID='" + this.RegisterWXID.Replace("'", "''") + "' and WeChatID is not null");
            if (dt_0 != null && dt_0.Rows.Count > 0)
            {
                MemberJson = PublicFunction.Data3Json(dt_0);
                // Uses the first matching member's ID together with the class ID.
                DataTable dt2 = Bll.WeChatQuery(" and k.MemberID=" + dt_0.Rows[0]["ID"], " and f.ID=" + ID);
                if (dt2 != null && dt2.Rows.Count > 0)
                {
                    // The trailing separator lets a stored image name be appended directly to form
                    // the full path.
                    string QRCodeSaveDir = System.IO.Path.Combine(Request.PhysicalApplicationPath, "SelraTra", "Meeting", "QCodeImg") + System.IO.Path.DirectorySeparatorChar;
                    // Rebuilds the QR image from the member's first RegisterID and TrainingStuID
                    // row when the stored file is absent.
                    if (!System.IO.File.Exists(QRCodeSaveDir + dt2.Rows[0]["QRCodeImageName"]))//生成二维码
                    {
                        DataTable dtQrMemInfo = Bll.GetQrMemInfo(" and WeChatID='" + this.RegisterWXID.Replace("'", "''") + "'");
                        GenerateCode(dt2.Rows[0]["QRCodeImageName"].ToString(), dtQrMemInfo.Rows[0]["RegisterID"].ToString(), dtQrMemInfo.Rows[0]["TrainingStuID"].ToString(), QRCodeSaveDir);
                    }

                    RegisterJson = PublicFunction.Data3Json(dt2);
                }

            }
        }


        /// <summary>
        /// Reads the form fields and creates a new registration number. It then rejects a mobile
        /// already registered to this class under a different openid, and for class 20096 it also
        /// checks class 20095 for the same mobile and name. Only after these checks does it
        /// register and write the QR image.
        /// </summary>
        private void Register(long ID)
        {
            string Province = PublicFuction.CNullToStr(Request["Province"]);
            string City = PublicFuction.CNullToStr(Request["City"]);
            string MemberName = PublicFuction.CNullToStr(Request["Person"]);
            string Mobile = PublicFuction.CNullToStr(Request["Mobile"]);
            string EntName = PublicFuction.CNullToStr(Request["UnitName"]);
            string SiteType = PublicFuction.CNullToStr(Request["SiteType"]);



            // GetRoleCode returns at least three '&'-separated parts that feed ConfirmRoleCode;
            // the '&' characters are then removed from the result.
            string[] codefinds = PublicFuction.GetRoleCode("10601501").Split('&');//生成报名ID
            string RegisterID = PublicFuction.ConfirmRoleCode("10601501", codefinds[0], codefinds[1], codefinds[2])
                .Replace("&", "");

            string sql_0 = @"
	              select m.* from Register_Meeting_TrainingClassStudent n
	              left join  Register_Meeting_MemberRegisterTrainingClass b on n.MemberRegistertrainingclassid=b.id
	             left join Register_Member m on n.MemberID=m.id
	              where b.TrainingClassID=" + ID + " and m.Mobile='" + Mobile.Replace("'", "''") + "' and m.WeChatID<>'"
 + (HttpContext.Current.Session["WXID"] == null ? "" : HttpContext.Current.Session["WXID"].ToString().Replace("'", "''")) + "'";
            DataTable dt_5 = new DataTable();
            COSystemLib.DataSource.Query(sql_0, null, dt_5);
            string msg = "微信报名成功";
            if (dt_5 != null && dt_5.Rows.Count > 0)
            {
                // Response.End stops the request here, so the registration below never runs for a
                // rejected mobile.
                Response.Clear();
                Response.Write("({code:-100,result:\"该人员已通过另一个微信号注册！\"})");
                Response.End();
            }
            // Only for this class does the extra check run, matching both mobile and member name
            // against class 20095.
            if (ID == 20096)
            {

                DataTable dt_6 = new DataTable();
                sql_0 = @"
	              select m.* from Register_Meeting_TrainingClassStudent n
	              left join  Register_Meeting_MemberRegisterTrainingClass b on n.MemberRegistertrainingclassid=b.id
	             left join Register_Member m on n.MemberID=m.id
	              where b.TrainingClassID=20095 and m.Mobile='" + Mobile.Replace("'", "''") + "'  and m.MemberName ='" + MemberName.Replace("'", "''") + "'";
                COSystemLib.DataSource.Query(sql_0, null, dt_6);
                if (dt_6 != null && dt_6.Rows.Count > 0)
                {
                    Response.Clear();
                    Response.Write("({code:-100,result:\"您已报名创新发展主论坛，无需重复报名。\"})");
                    Response.End();
                }
            }

            DataTable dt = new DataTable();
            Hashtable ht = new Hashtable();
            ht["WeChatID"] = HttpContext.Current.Session["WXID"] == null ? "" : HttpContext.Current.Session["WXID"].ToString();
            ht["TrainingClassID"] = ID;
            ht["Province"] = Province;
            ht["City"] = City;
            ht["RegisterID"] = RegisterID;
            ht["MemberName"] = MemberName;
            ht["Mobile"] = Mobile;
            ht["EntName"] = EntName;
            ht["SiteType"] = SiteType;
            // mRegister returns the saved registration in dt; its first row supplies the
            // registration number, image name, sign-in flag and site.
            Bll.mRegister(ht, out dt);

            string QRCodeSaveDir = System.IO.Path.Combine(Request.PhysicalApplicationPath, "SelraTra", "Meeting", "QCodeImg") + System.IO.Path.DirectorySeparatorChar;
            //生成二维码
            GenerateCode(dt.Rows[0]["QRCodeImageName"].ToString(), dt.Rows[0]["RegisterID"].ToString(), dt.Rows[0]["TrainingStuID"].ToString(), QRCodeSaveDir);
            Response.Clear();
            // The user-entered name, mobile and unit name are JavaScript-string-encoded; the other
            // values come from the first row of dt.
            Response.Write("({code:100,result:\"" + msg + "！\",RegisterID:\"" + dt.Rows[0]["RegisterID"].ToString() + "\",MemberName:\"" + HttpUtility.JavaScriptStringEncode(MemberName) + "\",Mobile:\"" + HttpUtility.JavaScriptStringEncode(Mobile) + "\",EntName:\"" + HttpUtility.JavaScriptStringEncode(EntName) + "\",QRCodeImageName:\"" + dt.Rows[0]["QRCodeImageName"] + "\",IsSign:\"" + dt.Rows[0]["IsSign"] + "\",MeetSite:\"" + dt.Rows[0]["MeetSite"] + "\"})");
            Response.End();
        }
        /// <summary>
        /// Creates the save folder if needed and encodes "RegisterID#TrainingStuID" into an image
        /// named QRCodeImageName.
        /// </summary>
        private void GenerateCode(string QRCodeImageName,string RegisterID,string TrainingStuID, string QRCodeSaveDir)//报名码（包含报名ID，学员ID）
        {
            if (!Directory.Exists(QRCodeSaveDir))
            {
                Directory.CreateDirectory(QRCodeSaveDir);
            }
            string path = QRCodeSaveDir + QRCodeImageName;
            // For example, "R001" and "57" give "R001#57"; after escape, the '#' becomes "%23",
            // giving "R001%2357".
            string QRCodeContent = RegisterID + "#" + TrainingStuID;
            string txtContent = Microsoft.JScript.GlobalObject.escape(QRCodeContent);
            CreateSaveQRCode(txtContent,path);
        }

        /// <summary>
        /// Encodes the text in byte mode with UTF-8, at version 7, error-correction level M and
        /// scale 4, and saves the bitmap to path.
        /// </summary>
        public bool CreateSaveQRCode(string content, string path)
        {
            try
            {
                QRCodeEncoder encoder = new QRCodeEncoder();
                encoder.QRCodeEncodeMode = QRCodeEncoder.ENCODE_MODE.BYTE;
                encoder.QRCodeScale = 4;
                encoder.QRCodeVersion = 7;
                encoder.QRCodeErrorCorrect = QRCodeEncoder.ERROR_CORRECTION.M;
                System.Drawing.Bitmap bmap = encoder.Encode(content, System.Text.Encoding.UTF8);
                bmap.Save(path);
            }
            catch (Exception)
            {
                // Any exception from encoding or saving yields false, and no file is written.
                return false;
            }
            return true;
        }

    }
}
