/*
 * Serves the credit-management login page, which also answers AJAX login requests. A request with
 * Code "1" runs MemberLogin, which checks the posted credentials through MemberGet, applies the
 * member rule selected by IsMember, and calls SetLogin on success; the ReturnCode is returned as
 * JSON. A visitor whose session already holds a user ID is sent to the URL query value when
 * Common.Util.IsLocalUrl accepts it, otherwise to CreditManage/Default.aspx. Here SetLogin fills
 * the session but writes no operation-log entry of its own.
 */
namespace SelraTra
{
     using System;
    using System.Data.SqlClient;
    using RegisterManager.CompanyMember;
    using System.Web;
    using System.Web.Security;
    using System.Web.UI;
    using System.Web.UI.WebControls;
    using System.Web.UI.WebControls.WebParts;
    using System.Web.UI.HtmlControls;
    using COSystemLib.Ado;
    using System.Data;
    using COSystemLib;
    using Microsoft.JScript;

    public class CreLogin : System.Web.UI.Page
    {
        protected void Page_Load(object sender, System.EventArgs e)
        {
            if (Request["Code"]=="1")
            {
                COSystemLib.Base.ReturnCode returnCode = MemberLogin(Context);
                Response.Clear();
                Response.Write(COSystemLib.Base.PublicFunction.Code2Json(returnCode));
                Response.End();
            }
            else
                    if (Session["WebUserID"] != null && Session["WebUserID"].ToString().Length > 0)
            {
                string s = Request.QueryString["URL"];
                if (String.IsNullOrEmpty(s) || !Common.Util.IsLocalUrl(s))
                {
                    Response.Redirect("CreditManage/Default.aspx");
                }
                else Response.Redirect(s);
            }
        }

		#region 协会管理系统单点登录验证
		/// <summary>
		/// 协会管理系统单点登录验证
		/// </summary>
		/// <param name="context"></param>
		/// <returns></returns>
		private COSystemLib.Base.ReturnCode MemberLogin(HttpContext context)
		{
			// Results are: Code -1 for a missing field; -10 for bad credentials or a refused
			// member login; 11 for a member login; 10 + IsMember2 when IsMember is not "1".
			COSystemLib.Base.ReturnCode returnCode = new COSystemLib.Base.ReturnCode();
			string username = context.Request["UserName"];
			string password = context.Request["PassWord"];
			string isMember = context.Request["IsMember"];

			if (string.IsNullOrEmpty(username))
			{
				returnCode.Code = -1;
				returnCode.Summary = "用户名不能为空";
				return returnCode;
			}
			if (string.IsNullOrEmpty(password))
			{
				returnCode.Code = -1;
				returnCode.Summary = "密码不能为空";
				return returnCode;
			}
			username = COSystemLib.Base.PublicFuction.CStrToSqlStr(username);
			// The password is encrypted before escaping, so MemberGet compares against Encrypt's
			// output.
			password = COSystemLib.Base.PublicFuction.CStrToSqlStr(COSystemLib.Base.PublicFuction.Encrypt(password));
			DataTable tbUser = MemberGet(username, password);//检查是否用户存在
			if (tbUser.Rows.Count > 0)
			{
				if (isMember == "1")
				{
					// IsMember2 from MemberGet is always 0 or 1, so every row flagged 0 is refused
					// for member login.
					if (tbUser.Rows[0]["IsMember2"].ToString() != "1")	//会员不能登录
					{
						returnCode.Code = -10;
						returnCode.Summary = "你的帐号（" + username + "）还不是协会会员";
					}
					else
					{
						returnCode.Code = 11;
						returnCode.Summary = tbUser.Rows[0]["MemberName"].ToString();
						returnCode.Message = tbUser.Rows[0]["IsMember2"].ToString();
						SetLogin(tbUser.Rows[0]);
					}
				}
				else
				{
					// With IsMember not "1", both kinds of account log in: flag 0 gives Code 10
					// and flag 1 gives 11.
					returnCode.Code = 10 + COSystemLib.Base.PublicFuction.CNullToInt(tbUser.Rows[0]["IsMember2"]);
					returnCode.Summary = tbUser.Rows[0]["MemberName"].ToString();
					SetLogin(tbUser.Rows[0]);
				}
			}
			else
			{
				returnCode.Code = -10;
				returnCode.Summary = "用户名或密码错误";
			}

			return returnCode;
		}
		#endregion

		#region 登录检查 MemberLogin(string RegisterID,string PassWord)
		/// <summary>
		/// 登录检查
		/// </summary>
		/// <param name="RegisterID">帐号</param>
		/// <param name="PassWord">密码</param>
		/// <returns>检查结果字符串</returns>
        public string MemberLogin(string RegisterID, string PassWord)
		{
			try
			{
                DataTable tbUser = MemberGet(COSystemLib.Base.PublicFuction.CStrToSqlStr(RegisterID), COSystemLib.Base.PublicFuction.CStrToSqlStr(COSystemLib.Base.PublicFuction.Encrypt(PassWord)));//检查是否用户存在
				// Two or more rows, which the left join produces when a member has several status
				// rows, are treated the same as a wrong password.
				if (tbUser.Rows.Count==1)
				{
					SetLogin(tbUser.Rows[0]);

					//记录系统日记
					COSystemLib.Ado.SystemOperationLog logBll = new COSystemLib.Ado.SystemOperationLog();
					// This is the only log entry for this login, since SetLogin here writes none.
					logBll.add("0","学员"+tbUser.Rows[0]["MemberName"].ToString()+",编号"+tbUser.Rows[0]["ID"].ToString()+",登录服务平台系统", HttpContext.Current.Request.ServerVariables["REMOTE_ADDR"].ToString());
					return "{value:0,text:\""+GlobalObject.escape("登录成功")+"\"}";
				}
				else
					return "{value:1,text:\""+GlobalObject.escape("登录名或密码错误")+"\"}";
			}
			catch(System.Data.EvaluateException ex)
			{
				// Only EvaluateException is turned into a failure reply; other exceptions reach
				// the caller.
				return "{value:1,text:\""+GlobalObject.escape(ex.Message)+"\"}";
			}
		}
		#endregion

		#region 提取会员相关信息 MemberGet(string unm,string pwd)
		private DataTable MemberGet(string unm,string pwd)
		{
            // The flag rule requires a MemberType from 2 to 6 and status 6. Example: MemberType 4
            // with status 6 gives 1, and MemberType 7 with status 6 gives 0; a member with no
            // status row gets 0.
            string strSql = @"Select b.MemberType,a.*,case when isnull(b.MemberType,0) in(2,3,4,5,6) and b.status=6  then 1 else 0 end IsMember2,b.status   From Register_Member a 
                            left join Register_CompanyMember_Status b on a.ID=b.MemberID 
                         Where a.RegisterID='" + unm + @"' and a.PassWord='" + pwd + @"' ";
			DataTable dt=new DataTable();
			COSystemLib.DataSource.Query(strSql,null,dt);
			return dt;
		}
		#endregion

		#region 将会员信息写入Session SetLogin(DataRow User)
		/// <summary>
		/// Copies the row into session keys, and each named column must exist in the row. IsMember
		/// and HasDiscountPrice both hold IsMember2, and IsLocal is always "0".
		/// </summary>
		public void SetLogin(DataRow User)
		{
			HttpContext.Current.Session["MemberName"]				= User["MemberName"].ToString(); 
            HttpContext.Current.Session["WEBUserID"]				= User["ID"].ToString(); 
            HttpContext.Current.Session["MainMemberID"]				= COSystemLib.Base.PublicFuction.CNullToInt(User["MainMemberID"]).ToString(); 
            HttpContext.Current.Session["MemberType"]				= User["MemberType"].ToString(); 
            HttpContext.Current.Session["IsMember"]					= User["IsMember2"].ToString(); 
            HttpContext.Current.Session["IsLocal"]					= "0"; 
            HttpContext.Current.Session["MemberID"]					= User["MemberID"].ToString(); 
            HttpContext.Current.Session["HasDiscountPrice"]			= User["IsMember2"].ToString(); 
            HttpContext.Current.Session["RegisterID"]				= User["RegisterID"].ToString(); 
            HttpContext.Current.Session["WorkDept"]					= User["WorkDept"].ToString(); 
		
            CompanyMember cmBll = new CompanyMember();
            DataTable dtCm = cmBll.GetCompanyMember(HttpContext.Current.Session["WEBUserID"].ToString());
            // When no company record exists, the company-member keys are removed so values from an
            // earlier login in this session do not linger.
            if (dtCm != null && dtCm.Rows != null && dtCm.Rows.Count > 0)
            {
                //*[开始]*20120623增加CompanyMemberID变量处理*//
                HttpContext.Current.Session["CompanyMemberID"]				= COSystemLib.Base.PublicFuction.CNullToStr(dtCm.Rows[0]["ID"]);
                HttpContext.Current.Session["CompanyMemberStatus"]				= COSystemLib.Base.PublicFuction.CNullToStr(dtCm.Rows[0]["Status"]);
                //*[结束]*20120623增加CompanyMemberID变量处理*//
            }
            else
            {
                HttpContext.Current.Session.Remove("CompanyMemberID");
                HttpContext.Current.Session.Remove("CompanyMemberStatus");
            }
		}
		#endregion
    }
}
