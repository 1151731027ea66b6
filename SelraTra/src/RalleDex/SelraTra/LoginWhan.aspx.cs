/*
 * Handles member sign-in and two small member pages. LoginWhan answers a post carrying Code=1 by
 * checking the posted user name and password against Register_Member. On success SetLogin writes
 * the member's details into session, and the page returns a JSON ReturnCode. Without Code=1, a
 * visitor who is already signed in is sent to the URL query value if IsLocalUrl accepts it, and to
 * Default.aspx otherwise. MemberInfoQuaderio returns one company member's details as JSON, and
 * MemberInvest gives its markup the session's member name and a looked-up general manager.
 */
using System;
using System.Data;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;
using COSystemLib.Ado;
using COSystemLib.Base;
using RegisterManager.CompanyMember;
namespace RalleDex.SelraTra
{
    public class LoginWhan : System.Web.UI.Page
    {
        protected void Page_Load(object sender, EventArgs e)
        {
            // Code=1 marks the login post: the response body is only the JSON result, and
            // Response.End stops the normal page render after it.
            if (Request["Code"] == "1")
            {
                ReturnCode r = MemberLogin(this.Context);
                Response.Clear();
                Response.Write(COSystemLib.Base.PublicFunction.Code2Json(r));
                Response.End();
            }
            else
            {
                // A session that already holds a user id skips the login form; without one the
                // code falls through and the login page renders normally.
                if ((Session["WebUserID"] != null) && (Session["WebUserID"].ToString().Length > 0))
                {
                    string url = Request.QueryString["URL"];
                    // An empty URL value, or one that IsLocalUrl refuses, always lands on
                    // Default.aspx.
                    if(string.IsNullOrEmpty(url) || !IsLocalUrl(url))
                    {
                        Response.Redirect("Default.aspx");
                    }
                    else
                    {
                        Response.Redirect(url);
                    }
                }
            }
        }

        /// <summary>
        /// Accepts a redirect target only if it has no control characters and parses as a URI. An
        /// absolute URI must be http or https on the same host as the current request. A relative
        /// one must not start with two slashes, slash-backslash or a backslash. For example
        /// 'Member/Index.aspx' passes, while '//' followed by a host is refused because browsers
        /// treat that as a link to that host.
        /// </summary>
        private bool IsLocalUrl(string url)
        {
            if (string.IsNullOrEmpty(url))
                return false;
            // Trimming first means leading spaces cannot hide a '//' or backslash prefix from the
            // final check.
            string s = url.Trim();
            foreach (char c in s)
            {
                if (char.IsControl(c))
                    return false;
            }
            Uri uri;
            if (!Uri.TryCreate(s, UriKind.RelativeOrAbsolute, out uri))
                return false;
            if (uri.IsAbsoluteUri)
            {
                return (uri.Scheme == Uri.UriSchemeHttp || uri.Scheme == Uri.UriSchemeHttps)
                    && string.Equals(uri.Host, Request.Url.Host, StringComparison.OrdinalIgnoreCase);
            }
            // A backslash prefix is refused like '//' because browsers may read a backslash in a
            // URL as a slash.
            return !s.StartsWith("//") && !s.StartsWith("/\\") && !s.StartsWith("\\");
        }

        /// <summary>
        /// 会员登录
        /// </summary>
        /// <param name="context">当前上下文（可空）</param>
        /// <returns></returns>
        private ReturnCode MemberLogin(HttpContext context)
        {
            // Checks that the posted UserName and PassWord are present, encrypts the password to
            // match the stored form, and looks the member up through MemberGet. It returns -1 for
            // an empty field or no match, and -9010 when IsMember is '1' but the row's IsMember2
            // is not '1'. On success it returns 1 with the member name in Summary. Session state
            // is written only on the success paths.
            ReturnCode retCode = new ReturnCode();
            string RegisterID = context.Request["UserName"];
            string PassWord = context.Request["PassWord"];
            string IsMember = context.Request["IsMember"];
            if (string.IsNullOrEmpty(RegisterID))
            {
                retCode.Code = -1;
                retCode.Summary = "用户名不能为空";
                return retCode;
            }
            else if (string.IsNullOrEmpty(PassWord))
            {
                retCode.Code = -1;
                retCode.Summary = "密码不能为空";
                return retCode;
            }
            else
            {
                #region 验证（业务）
                PassWord = COSystemLib.Base.PublicFuction.Encrypt(PassWord);

                 // The left join can return several rows for one member; only the first is used
                 // below.
                 DataTable user = MemberGet(RegisterID, PassWord);

                if (user.Rows.Count > 0)
                {
                    // IsMember='1' asks for a member-only login, which needs the IsMember2 value
                    // computed by MemberGet to be 1.
                    if (IsMember == "1")
                    {

                        if (user.Rows[0]["IsMember2"].ToString() != "1")
                        {
                            retCode.Code = -9010;
                            retCode.Summary = "你的帐号（" + RegisterID + "）为不是协会会员";
                        }
                        else
                        {
                            retCode.Code = 1;
                            retCode.Summary = user.Rows[0]["MemberName"].ToString();
                            SetLogin(user.Rows[0]);
                        }
                    }
                    else
                    {
                        retCode.Code = 1;
                        retCode.Summary = user.Rows[0]["MemberName"].ToString();
                        SetLogin(user.Rows[0]);
                    }
                    

                }
                else
                {
                    retCode.Code = -1;
                    retCode.Summary = "用户名或密码错误";
                }

                #endregion
                return retCode;

            }
        }
        /// <summary>
        /// 会员登录
        /// </summary>
        /// <param name="RegisterID">登录编码</param>
        /// <param name="PassWord">登录密码</param>
        /// <returns>{0:代表成功}</returns>
        public string MemberLogin(string RegisterID, string PassWord)
        {
            // Signs a member in with a plain password and returns a JavaScript object literal
            // string: value 0 on success and 1 otherwise, with the text passed through JScript
            // escape. Unlike the other overload it requires exactly one matching row, so a member
            // whose join yields two rows is refused. On success it also writes an operation log
            // entry with the member name, id and client address.
            try
            {
                DataTable user = MemberGet(RegisterID, COSystemLib.Base.PublicFuction.Encrypt(PassWord));
                if (user.Rows.Count == 1)
                {
                    SetLogin(user.Rows[0]);
                    COSystemLib.Ado.SystemOperationLog bll = new SystemOperationLog();
                    bll.add("0", "学员" + user.Rows[0]["MemberName"].ToString() + ",编号" + user.Rows[0]["ID"].ToString() + ",登录服务平台系统", HttpContext.Current.Request.ServerVariables["REMOTE_ADDR"].ToString());
                    return "{value:0,text:\"" + Microsoft.JScript.GlobalObject.escape("登录成功") + "\"}";
                }
                else
                {
                    return "{value:1,text:\"" + Microsoft.JScript.GlobalObject.escape("登录名或密码错误") + "\"}";
                }
            }
            catch (EvaluateException Ex)
            {
                return "{value:1,text:\"" + Microsoft.JScript.GlobalObject.escape(Ex.Message) + "\"}";
            }
        }
        /// <summary>
        /// 查询用户对象
        /// </summary>
        /// <param name="unm"></param>
        /// <param name="pwd"></param>
        /// <returns></returns>
        private DataTable MemberGet(string unm, string pwd)
        {
            // IsMember2 is 1 when the status row's MemberType is 2 to 6 and 0 otherwise. A member
            // with no status row still matches through the left join, with MemberType treated as
            // 0. For example MemberType 4 gives 1, while MemberType 7 or no status row gives 0.
            // The password argument must already be encrypted.
            string sql = @"Select a.*,case when isnull(b.MemberType,0) in(2,3,4,5,6)  then 1 else 0 end IsMember2  From Register_Member a 
                            left join Register_CompanyMember_Status b on a.ID=b.MemberID 
                         Where a.RegisterID=@RegisterID and a.PassWord=@PassWord ";
            ParameterList paraList = new ParameterList();
            paraList.addParameter("@RegisterID", SqlDbType.VarChar, 100, unm);
            paraList.addParameter("@PassWord", SqlDbType.VarChar, 256, pwd);

            DataTable dt = new DataTable();
            COSystemLib.DataSource.Query(sql, paraList, dt);
            return dt;
        }
        /// <summary>
        /// 设置用户登录状态
        /// </summary>
        /// <param name="User">用户对象</param>
        public void SetLogin(DataRow User)
        {
             // Copies the member row into session for later pages. HasDiscountPrice is worked out
             // from the CardID column through MemberRegister and stored as '1' or '0'.
             HttpContext.Current.Session["MemberName"] = User["MemberName"].ToString();
             HttpContext.Current.Session["WEBUserID"] = User["ID"].ToString();
             HttpContext.Current.Session["MainMemberID"] = COSystemLib.Base.PublicFuction.CNullToInt(User["MainMemberID"]).ToString();
             HttpContext.Current.Session["MemberType"] = User["MemberType"].ToString();
             HttpContext.Current.Session["IsMember"] = User["IsMember2"].ToString();
             HttpContext.Current.Session["IsLocal"] = "0";
             HttpContext.Current.Session["MemberID"] = User["MemberID"].ToString();
             HttpContext.Current.Session["HasDiscountPrice"] = new RegisterManagerLib.MemberRegister().HasDiscountPrice(User["CardID"].ToString()) ? "1" : "0";
            RegisterManager.CompanyMember.CompanyMember bll = new RegisterManager.CompanyMember.CompanyMember();

            // The company-member lookup uses the user id that was just put into session.
            DataTable companyMember = bll.GetCompanyMember(HttpContext.Current.Session["WEBUserID"].ToString());
            if (companyMember != null && companyMember.Rows != null && companyMember.Rows.Count > 0)
            {
                HttpContext.Current.Session["CompanyMemberID"] = COSystemLib.Base.PublicFuction.CNullToStr(companyMember.Rows[0]["ID"]);
                HttpContext.Current.Session["CompanyMemberStatus"] = COSystemLib.Base.PublicFuction.CNullToStr(companyMember.Rows[0]["Status"]);
            }
            else
            {
                // Removing these keys when there is no company member stops values from an earlier
                // sign-in in the same session from lingering.
                HttpContext.Current.Session.Remove("CompanyMemberID");
                HttpContext.Current.Session.Remove("CompanyMemberStatus");
            }

           
        }


    }
}
namespace SelraTra
{
    public class MemberInfoQuaderio : System.Web.UI.Page
    {
        /// <summary>
        /// Only the first GET is answered. An Action of getinfo with a positive ID returns JSON;
        /// anything else renders the page normally. An ID that fails to parse stays 0 and is
        /// ignored.
        /// </summary>
        protected void Page_Load(object sender, EventArgs e)
        {
            if (!IsPostBack)
            {
                long ID = 0;
                long.TryParse(Request.QueryString["ID"], out ID);
                string Action = COSystemLib.Base.PublicFuction.CNullToStr(Request.QueryString["Action"]);
                if (Action == "getinfo" && ID > 0)
                {
                    InitData(ID);
                }
            }
        }

        private void InitData(long id)
        {
            // Default reply when no row matches, so the client always receives a parenthesised
            // object with an ID.
            string info = "({'ID':0})";
            DataTable dt = new CompanyMember_Status().GetCompanyMemberInfo(" and b.ID=" + id);
            if (dt != null && dt.Rows.Count > 0)
            {
                info = COSystemLib.Base.PublicFunction.Data3JsonEs(dt.Rows[0]);
            }
            Response.Clear();
            Response.Write(info);
            Response.End();
        }
    }


}



namespace RalleDex.SelraTra
{
    public class MemberInvest : global::SelraTra.Common.BasePage
    {
        protected void Page_Load(object sender, EventArgs e)
        {

        }

        /// <summary>
        /// Reads the MemberName session value written at sign-in.
        /// </summary>
        public string CompanyName
        {
            get
            {
                return COSystemLib.Base.PublicFuction.CNullToStr(Session["MemberName"]);
            }
        }

        /// <summary>
        /// Each read creates a CompanyMember and queries by the session user id, so markup that
        /// reads this property twice queries twice.
        /// </summary>
        public string GeneralManager
        {
            get
            {
                CompanyMember memberBll = new CompanyMember();
                return memberBll.GetGeneralManager(COSystemLib.Base.PublicFuction.CNullToStr(Session["WEBUserID"]));
            }
        }

    }
}
