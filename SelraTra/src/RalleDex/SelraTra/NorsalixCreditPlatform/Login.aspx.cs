/*
 * Serves a login page that doubles as a JSON endpoint: on a first GET, a Code value of 1 or 2
 * sends the request to login or registration, writes the resulting ReturnCode as JSON and ends the
 * response, and any other request binds a paged news list. Login checks the inputs and the
 * submitted check code against one kept encrypted in a cookie, encrypts the password and looks up
 * the member. A match fills the session through SetLogin. Registration validates the password
 * pattern, rejects an existing RegisterID, inserts the member, reloads it and logs it in through
 * the same SetLogin.
 */
using System;
using System.Web;
using System.Data;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using COSystemLib.Ado;
using Wuqi.Webdiyer;
using System.Web.UI.WebControls;
using COSystemLib;
using COSystemLib.Base;
using System.Web.Security;
using System.Data.SqlClient;

namespace RalleDex.SelraTra.NorsalixCreditPlatform
{
    public partial class Login : System.Web.UI.Page
    {
        /// <summary>
        /// Chooses the news kind in GetNewspage, where 0 falls back to the default kind. It is set
        /// only when the request is not a postback, so during pager postbacks it keeps its initial
        /// 0.
        /// </summary>
        public long NewsClassID = 0;
        protected void Page_Load(object sender, EventArgs e)
        {
            if (!IsPostBack)
            {
                NewsClassID = PublicFuction.CNullToInt64(Request["NewsClassID"]);
                if (Request["Code"] == "1")
                {
                    ReturnCode msg = BtnLogin(this.Context);
                    Response.Clear();
                    Response.Write(PublicFunction.Code2Json(msg));
                    // Response.End stops the page here, so a login or registration request never
                    // reaches GetNewspage.
                    Response.End();

                }
                if (Request["Code"] == "2")
                {
                    ReturnCode msg = RegisterUser(this.Context);
                    Response.Clear();
                    Response.Write(PublicFunction.Code2Json(msg));
                    Response.End();
                
                }
                GetNewspage();
            }
        }

        /// <summary>
        /// Returns Code -1 for input errors, -10 when no member matches, and 11 on success, with
        /// Summary holding the member name and Message the IsMember2 flag. The check code is
        /// compared only after both fields are non-empty, so a blank field does not use up the
        /// code. A correct code is cleared even if the lookup then fails, so each attempt needs a
        /// fresh one.
        /// </summary>
        public ReturnCode BtnLogin(HttpContext context)
        {

            ReturnCode msg = new ReturnCode();
            string userName = context.Request["UserName"];
            string passWord = context.Request["PassWord"];
            string checkCode = context.Request["CheckCode"];
            if (string.IsNullOrEmpty(userName))
            {
                msg.Code = -1;
                msg.Summary = "用户名不能为空";
                return msg;
            }

            if (string.IsNullOrEmpty(passWord))
            {
                msg.Code = -1;
                msg.Summary = "密码不能为空";
                return msg;
            }
           
            if (!EqualsCHKCODE(checkCode))
            {
                msg.Code = -1;
                msg.Summary = " 输入校验码错误，请重新输入！";
                return msg;
            }

            // Stored passwords are matched in encrypted form, with the same Encrypt applied when
            // RegisterUser inserts them.
            passWord = COSystemLib.Base.PublicFuction.Encrypt(passWord);
            DataTable dtUser = MemberGet(userName, passWord);
            if (dtUser != null && dtUser.Rows.Count > 0)
            {
                msg.Code = 11;
                msg.Summary =dtUser.Rows[0]["MemberName"].ToString();
                msg.Message = dtUser.Rows[0]["IsMember2"].ToString();
                SetLogin(dtUser.Rows[0], userName);
            }
            else
            {
                msg.Code = -10;
                msg.Summary = "用户名或密码错误";
                msg.Summary = "1-\"用户名或密码错误,您的帐号已经被系统锁定，若需要解除锁定请联系贵公司系统管理员！";
            }
            return msg;
        }
        /// <summary>
        /// The left join lets a member with no status row still match, and that member gets
        /// IsMember2 0. IsMember2 is 1 only when MemberType is above 1 and status is 6: MemberType
        /// 2 with status 6 gives 1, while MemberType 1 or status 5 gives 0.
        /// </summary>
        private DataTable MemberGet(string unm, string pwd)
        {
            string sql = @"Select b.MemberType,a.*,case when isnull(b.MemberType,0)>1 and b.status=6  then 1 else 0 end IsMember2,b.status   From Register_Member a 
                            left join Register_CompanyMember_Status b on a.ID=b.MemberID 
                         Where a.RegisterID=@RegisterID and a.PassWord=@PassWord ";
            ParameterList pl = new ParameterList();
            pl.addParameter("@RegisterID", unm);
            pl.addParameter("@PassWord", pwd);
            DataTable dt = new DataTable();
            DataSource.Query(sql, pl, dt);
            return dt;
        }
        /// <summary>
        /// Copies the member row into session keys. The row must carry MemberName, ID,
        /// MainMemberID, MemberType, IsMember2, MemberID, RegisterID and WorkDept, as MemberGet
        /// returns them. IsMember2 feeds both IsMember and HasDiscountPrice, and IsLocal is always
        /// "0".
        /// </summary>
        public void SetLogin(DataRow User, string account)
        {

            HttpContext.Current.Session["MemberName"] = User["MemberName"].ToString();
            HttpContext.Current.Session["WEBUserID"] = User["ID"].ToString();
            HttpContext.Current.Session["MainMemberID"] = PublicFuction.CNullToInt(User["MainMemberID"]).ToString();
            HttpContext.Current.Session["MemberType"] = User["MemberType"].ToString();
            HttpContext.Current.Session["IsMember"] = User["IsMember2"].ToString();
            HttpContext.Current.Session["IsLocal"] = "0";
            HttpContext.Current.Session["MemberID"] = User["MemberID"].ToString();
            HttpContext.Current.Session["HasDiscountPrice"] = User["IsMember2"].ToString();
            HttpContext.Current.Session["RegisterID"] = User["RegisterID"].ToString();
          
            HttpContext.Current.Session["WorkDept"] = User["WorkDept"].ToString();
            RegisterManager.CompanyMember.CompanyMember manager = new RegisterManager.CompanyMember.CompanyMember();
            // Looks up the company member by the WEBUserID just stored. When none exists, the
            // company keys are removed so values from an earlier login in the same session do not
            // remain.
            DataTable dtCompany = manager.GetCompanyMember(HttpContext.Current.Session["WEBUserID"].ToString());
            if (dtCompany != null && dtCompany.Rows != null && dtCompany.Rows.Count > 0)
            {
                HttpContext.Current.Session["CompanyMemberID"] = PublicFuction.CNullToStr(dtCompany.Rows[0]["ID"]);
                HttpContext.Current.Session["CompanyMemberStatus"] = PublicFuction.CNullToStr(dtCompany.Rows[0]["Status"]);
            }
            else
            {
                HttpContext.Current.Session.Remove("CompanyMemberID");
                HttpContext.Current.Session.Remove("CompanyMemberStatus");
            }
        }
        /// <summary>
        /// The check code lives in a cookie, encrypted on write and decrypted on read, and expires
        /// 30 minutes after it is set. A missing cookie reads as an empty string.
        /// </summary>
        public static string LastCHKCODE
        {
            get
            {
                HttpCookie cookie = HttpContext.Current.Request.Cookies.Get("LastCHKCODE");
                if (cookie != null)
                {
                    return COSystemLib.Base.PublicFuction.Decrypt(cookie.Value);
                }
                else
                    return string.Empty;
            }
            set
            {
                HttpCookie cookie = new HttpCookie("LastCHKCODE", COSystemLib.Base.PublicFuction.Encrypt(value));
                cookie.Expires = DateTime.Now.AddMinutes(30);
                HttpContext.Current.Response.Cookies.Add(cookie);
            }
        }   
        protected void AspNetPager_PageChanged(object sender, EventArgs e)
        {
            GetNewspage();
        }
        public void GetNewspage()
        {
            ParameterList paramList = new ParameterList();
            // The pager counts pages from 1, while the procedure gets a 0-based index, so page 1
            // is sent as 0.
            paramList.addParameter("@PageIndex", System.Data.SqlDbType.Int, 4, aspNetPager.CurrentPageIndex - 1);
            paramList.addParameter("@PageSize", System.Data.SqlDbType.Int, 4, aspNetPager.PageSize);

            // The filter goes to the procedure as an SQL fragment. NewsClassID is a long, so the
            // fragment holds only digits: 25 gives " and A.KindId in (25)".
            if (NewsClassID > 0)
            {
                paramList.addParameter("@Condition", System.Data.SqlDbType.NVarChar, 1000, " and A.KindId in (" + NewsClassID + ")");
            }
            else
            {
                paramList.addParameter("@Condition", System.Data.SqlDbType.NVarChar, 1000, " and A.KindId in (106101)");
            }
            paramList.addParameter("@OrderBy", System.Data.SqlDbType.NVarChar, 250, "");
            DataSet dsNews = new DataSet();
            // The procedure returns two tables: the rows for the page, then a single cell holding
            // the total count that drives the pager.
            ReturnCode ReturnCode = DataSource.RunProc("Web_NewsInfo_GetByQuery", paramList, dsNews);
            rptNewsList.DataSource = dsNews.Tables[0];
            rptNewsList.DataBind();
            aspNetPager.RecordCount = Convert.ToInt32(dsNews.Tables[1].Rows[0][0]);
            // The pager is hidden when the total count is 0.
            aspNetPager.Visible = Convert.ToInt32(dsNews.Tables[1].Rows[0][0]) > 0 ? true : false;

        }
        /// <summary>
        /// Comparison ignores case. Null or empty input is always false, and so is any input when
        /// the cookie is missing, since it is then compared with an empty string. A match clears
        /// the cookie, so each code works once.
        /// </summary>
        public static bool EqualsCHKCODE(string ChkCode)
        {
            if (!string.IsNullOrEmpty(ChkCode) && LastCHKCODE.ToLower().Equals(ChkCode.ToLower()))
            {
                ClearCHKCODE();
                return true;
            }
            else
                return false;
        }
        /// <summary>
        /// Expires the cookie by sending it back with a past date and an empty value. This happens
        /// only when the request carried the cookie.
        /// </summary>
        public static void ClearCHKCODE()
        {
            HttpCookie cookie = HttpContext.Current.Request.Cookies.Get("LastCHKCODE");
            if (cookie != null)
            {
                cookie.Expires = DateTime.Now.AddDays(-1);
                cookie.Value = "";
                HttpContext.Current.Response.Cookies.Add(cookie);
            }
        }
        /// <summary>
        /// Returns Code -10 on failure and 11 on success. Unlike BtnLogin, it does not check a
        /// check code.
        /// </summary>
        public ReturnCode RegisterUser(HttpContext context)
        {
            ReturnCode msg = new ReturnCode();
            string userName = context.Request["UserName"];
            string passWord = context.Request["PassWord"];

            String ptrn;
            // The password must be 6 to 16 letters or digits with at least one of each. "abc123"
            // passes, "abcdef" fails for lack of a digit, and "abc12!" fails on the "!".
            ptrn = "^(?=.*[A-Za-z])(?=.*\\d)[A-Za-z\\d]{6,16}$";
           
            if(!System.Text.RegularExpressions.Regex.IsMatch(passWord,ptrn))
            {
                msg.Code = -10;
                msg.Summary = "密码必须是6-16位包含数字和字母的组合!";
                return msg;
            }
            string sql = "Select ID From Register_Member Where RegisterID=@RegisterID";
            ParameterList plQuery = new ParameterList();
            plQuery.addParameter("@RegisterID", userName);
            DataTable dt = new DataTable();
            COSystemLib.DataSource.Query(sql, plQuery, dt);
            // Any existing row with this RegisterID rejects the registration before the insert.
            if (dt.Rows.Count > 0)
            {
                msg.Code = -10;
                msg.Summary = "已经存在账号" + userName;
                return msg;
            }
            // A new member gets MemberType 0, so MemberGet reports IsMember2 0 for it.
            string sql2 = "Insert Into Register_Member (RegisterID,PassWord,ChargePwdDate,RegisterDate,MemberType) values(@RegisterID,@PassWord,@ChargePwdDate,@RegisterDate,0)";
            ParameterList pl = new ParameterList();
            pl.addParameter("@RegisterID", userName);
            pl.addParameter("@PassWord", COSystemLib.Base.PublicFuction.Encrypt(passWord));
            pl.addParameter("@ChargePwdDate", System.Data.SqlDbType.DateTime, 8, DateTime.Now);
            pl.addParameter("@RegisterDate", System.Data.SqlDbType.DateTime, 8, DateTime.Now);
            ReturnCode rtu = COSystemLib.DataSource.Execute(sql2, pl);
            // Any Execute code of 0 or more counts as success. The member is then reloaded with
            // the same encrypted password to get the ID and columns SetLogin needs.
            if (rtu.Code >= 0)
            {
                DataTable User = MemberGet(userName, COSystemLib.Base.PublicFuction.Encrypt(passWord));
                SetLogin(User.Rows[0], userName);
                msg.Code = 11;
                msg.Summary = "1-\"注册成功！";
            }
            else {
                msg.Code = -10;
                msg.Summary = rtu.Summary;
            }
            return msg;
        }

    }
}
