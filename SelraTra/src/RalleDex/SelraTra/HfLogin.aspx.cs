/*
 * Handles member sign-in for the page. A request with Code 1 or 2 gets a JSON return code from
 * MemberLogin. Any other request only redirects a visitor whose session already holds a user ID.
 * Both login methods find the member through MemberGet, which joins the member with its company
 * status row and derives an IsMember2 flag; on a match, SetLogin copies that row into session.
 * SetLogin writes through HttpContext.Current, so it must run inside a request, and it also
 * queries CompanyMember to fill or clear the company keys.
 */
using COSystemLib;
using COSystemLib.Ado;
using COSystemLib.Base;
using log4net;
using Microsoft.JScript;
using RegisterManagerLib;
using System;
using System.Data;
using System.Web;
using System.Web.UI;
using System.Web.UI.HtmlControls;

namespace RalleDex.SelraTra
{
    public partial class HfLogin : System.Web.UI.Page
    {
        protected void Page_Load(object sender, EventArgs e)
        {
            // Code 1 applies the member-type check in MemberLogin, while Code 2 skips it and
            // accepts any matching account. Any other value, including a missing one, falls
            // through to the redirect branch.
            if (Request["Code"] == "1" || Request["Code"] == "2")
            {
                COSystemLib.Base.ReturnCode rc = MemberLogin(Context,Request["Code"].ToString());

                // Clear drops any markup buffered so far and End stops the page, so the response
                // body is only the text from Code2Json.
                Response.Clear();
                Response.Write(rc.Code2Json());
                Response.End();
            }
            else
            {
                // SetLogin stores the ID under WEBUserID. ASP.NET session keys ignore case, so
                // this check reads that same value.
                if (Session["WebUserID"] != null && Session["WebUserID"].ToString().Length > 0)
                {
                    string url = Request.QueryString["URL"];
                    // The URL parameter is followed only when it is present and Util.IsLocalUrl
                    // accepts it; otherwise the visitor goes to Default.aspx.
                    if (string.IsNullOrEmpty(url) || !global::SelraTra.Common.Util.IsLocalUrl(url))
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
        /// Returns -1 for an empty field and -10 for no match. With Code 1 it returns -10 for a
        /// non-member when IsMember is 1, and -11 for a member when IsMember is not 1. Otherwise it
        /// returns 10 or 11, after SetLogin has filled the session.
        /// </summary>
        private COSystemLib.Base.ReturnCode MemberLogin(HttpContext context, string code)
        {
            ReturnCode rc = new ReturnCode();

            string unm = context.Request["UserName"];
            string pwd = context.Request["PassWord"];
            string isMember = context.Request["IsMember"];
            if (string.IsNullOrEmpty(unm))
            {
                rc.Code = -1;
                rc.Summary = "用户名不能为空";
                return rc;
            }

            if (string.IsNullOrEmpty(pwd))
            {
                rc.Code = -1;
                rc.Summary = "密码不能为空";
                return rc;
            }
            // The password goes through Encrypt and then CStrToSqlStr, because MemberGet compares
            // it as text against the stored PassWord column.
            unm = PublicFuction.CStrToSqlStr(unm);
            pwd = PublicFuction.CStrToSqlStr(PublicFuction.Encrypt(pwd));

            // A member with several status rows yields several rows, and only the first one is
            // read below.
            DataTable dt = MemberGet(unm, pwd);
            if (dt.Rows.Count > 0)
            {
                if (code == "1")
                {
                    if (isMember == "1")
                    {
                        // IsMember2 is always 0 or 1 from the CASE in MemberGet. With IsMember 1,
                        // a 0 refuses the login with -10, and a 1 logs in with Code 11 and echoes
                        // the flag in Message.
                        if (dt.Rows[0]["IsMember2"].ToString() == "0")
                        {
                            rc.Code = -10;
                            rc.Summary = "你的帐号（" + unm + "）还不是协会会员";
                        }
                        else
                        {
                            rc.Code = 11;
                            rc.Summary = dt.Rows[0]["MemberName"].ToString();
                            rc.Message = dt.Rows[0]["IsMember2"].ToString();
                            SetLogin(dt.Rows[0]);
                        }
                    }
                    else
                    {
                        // With IsMember other than 1, a flag of 1 is refused with -11, so only
                        // accounts whose flag is 0 sign in on this path.
                        if (dt.Rows[0]["IsMember2"].ToString() == "1")
                        {
                            rc.Code = -11;
                            rc.Summary = "你的帐号（" + unm + "）不是非会员";
                        }
                        else
                        {
                            // This branch is reached only when the flag is 0, so CNullToInt gives
                            // 0 and the code is 10 + 0 = 10.
                            rc.Code = 10 + PublicFuction.CNullToInt(dt.Rows[0]["IsMember2"]);
                            rc.Summary = dt.Rows[0]["MemberName"].ToString();
                            SetLogin(dt.Rows[0]);
                        }
                    }
                }
                else
                {
                    // Code 2 signs in any matching account. A row with MemberType 2 and status 6
                    // gives flag 1 and Code 11; a member without a status row gives flag 0 and
                    // Code 10.
                    rc.Code = 10 + PublicFuction.CNullToInt(dt.Rows[0]["IsMember2"]);
                    rc.Summary = dt.Rows[0]["MemberName"].ToString();
                    SetLogin(dt.Rows[0]);
                }
            }
            else
            {
                rc.Code = -10;
                rc.Summary = "用户名或密码错误";
            }

            return rc;
        }
        /// <summary>
        /// 判断用户登陆
        /// </summary>
        /// <param name="RegisterID"></param>
        /// <param name="PassWord"></param>
        /// <returns></returns>
        public string MemberLogin(string RegisterID, string PassWord)
        {         
            // Needs exactly one matching row, so zero rows and duplicate rows from several status
            // records both return value 1. Only EvaluateException is caught; other exception types
            // propagate to the caller.
            try
            {
                DataTable dt = MemberGet(PublicFuction.CStrToSqlStr(PublicFuction.CNullToStr(RegisterID)), PublicFuction.CStrToSqlStr(PublicFuction.Encrypt(PassWord)));
                if (dt.Rows.Count == 1)
                {
                    SetLogin(dt.Rows[0]);
                    // Writes an operation log entry with the member's name, ID and the client's
                    // REMOTE_ADDR, which needs HttpContext.Current just as SetLogin does.
                    new SystemOperationLog().add("0", "学员" + dt.Rows[0]["MemberName"].ToString() + ",编号" + dt.Rows[0]["ID"].ToString() + ",登录服务平台系统", System.Web.HttpContext.Current.Request.ServerVariables["REMOTE_ADDR"].ToString());
                    // The reply is a JavaScript object literal with unquoted keys, and
                    // GlobalObject.escape percent-encodes the text, so the client must parse and
                    // unescape it to match.
                    return "{value:0,text:\"" + GlobalObject.escape("登录成功") + "\"}";
                }
                else
                {
                    return "{value:1,text:\"" + GlobalObject.escape("登录名或密码错误") + "\"}";
                }
            }
            catch (EvaluateException ex)
            {
                return "{value:1,text:\"" + GlobalObject.escape(ex.Message) + "\"}";
            }
        }

        /// <summary>
        /// 执行查询
        /// </summary>
        /// <param name="unm"></param>
        /// <param name="pwd"></param>
        /// <returns></returns>
        private DataTable MemberGet(string unm, string pwd)
        {
            // IsMember2 is 1 only when a status row exists with MemberType above 1 and status 6.
            // For example, MemberType 2 with status 6 gives 1, while a missing status row makes
            // isnull yield 0 and the flag 0. unm and pwd are placed inside quotes, so callers pass
            // them already through CStrToSqlStr.
            string sql = @"Select b.MemberType,a.*,case when isnull(b.MemberType,0)>1 and b.status=6  then 1 else 0 end IsMember2,b.status   From Register_Member a 
                            left join Register_CompanyMember_Status b on a.ID=b.MemberID 
                         Where a.RegisterID='" + unm + "' and a.PassWord='" + pwd + "' ";
            DataTable dt = new DataTable();
            DataSource.Query(sql,null, dt);
            return dt;
        }

        /// <summary>
        /// 设置登录者信息
        /// </summary>
        /// <param name="User"></param>
        public void SetLogin(System.Data.DataRow User)
        {
            // A column missing from the row makes the DataRow indexer throw ArgumentException.
            // ToString on a DBNull column gives an empty string, whereas MainMemberID goes through
            // CNullToInt first and so is stored as a number in text.
            System.Web.HttpContext.Current.Session["MemberName"] = User["MemberName"].ToString();
            System.Web.HttpContext.Current.Session["WEBUserID"] = User["ID"].ToString();
            System.Web.HttpContext.Current.Session["MainMemberID"] = PublicFuction.CNullToInt(User["MainMemberID"]).ToString();
            System.Web.HttpContext.Current.Session["MemberType"] = User["MemberType"].ToString();
            System.Web.HttpContext.Current.Session["IsMember"] = User["IsMember2"].ToString();
            System.Web.HttpContext.Current.Session["IsLocal"] = "0";
            System.Web.HttpContext.Current.Session["MemberID"] = User["MemberID"].ToString();
            // HasDiscountPrice gets the same 0/1 flag as IsMember.
            System.Web.HttpContext.Current.Session["HasDiscountPrice"] = User["IsMember2"].ToString();
            System.Web.HttpContext.Current.Session["RegisterID"] = User["RegisterID"].ToString();
            System.Web.HttpContext.Current.Session["WorkDept"] = User["WorkDept"].ToString();

            RegisterManager.CompanyMember.CompanyMember comb = new RegisterManager.CompanyMember.CompanyMember();
            // The lookup reads back the WEBUserID just stored, so it must stay after the
            // assignments above.
            DataTable dt = comb.GetCompanyMember(System.Web.HttpContext.Current.Session["WEBUserID"].ToString());

            if (dt != null && dt.Rows != null && dt.Rows.Count > 0)
            {
                System.Web.HttpContext.Current.Session["CompanyMemberID"] = PublicFuction.CNullToStr(dt.Rows[0]["ID"]);
                System.Web.HttpContext.Current.Session["CompanyMemberStatus"] = PublicFuction.CNullToStr(dt.Rows[0]["Status"]);
            }
            else
            {
                // Removing the keys stops company values from an earlier login from staying in a
                // reused session.
                System.Web.HttpContext.Current.Session.Remove("CompanyMemberID");
                System.Web.HttpContext.Current.Session.Remove("CompanyMemberStatus");
            }
        }
    }
}
