/*
 * Registration page that exposes two AjaxPro methods. Regist parses a field string separated by
 * tabs and ㊣ into a Hashtable, adds the member and logs them in on success. ChkUser reports
 * whether a login name is already taken. Both answer with a JavaScript object literal of value and
 * escaped text, where value 0 means success.
 */
namespace SelraTra
{
    using System;
    using System.Data;
    using System.Web;
    using System.Web.UI;
    using COSystemLib.Ado;
    using COSystemLib.Base;
    using Microsoft.JScript;
    using RegisterManagerLib;
    using System.Collections;
    using COSystemLib;
    using AjaxPro;

    public class FenmerexRegister : System.Web.UI.Page
    {

        protected System.Web.UI.HtmlControls.HtmlForm form1;

        protected void Page_Load(object sender, EventArgs e)
        {
            // Registers the Register type with AjaxPro so client proxies for its AjaxMethods are
            // emitted.
            Utility.RegisterTypeForAjax(typeof (Register));
        }


		#region ===== 注册 Regist(string SaveString) ======
		/// <summary>
		/// add 会员注册
		/// </summary>
		/// <param name="SaveString">会员信息串：格式=字段名1"\t"字段值1"㊣"字段名2"\t"字段值2“......</param>
		/// <returns>返回结果JSON</returns>
		[AjaxMethod(HttpSessionStateRequirement.ReadWrite)]
		public string Regist(string SaveString)
		{
			try
			{
                SystemParamValue spBll = new SystemParamValue();
                DataTable dtDate = spBll.queryParam((long)10403015);//注册截止时间
                int endDate = 0;
                // endDate stays 0 when the parameter query returns no row.
                if (dtDate != null && dtDate.Rows != null && dtDate.Rows.Count>0)
                {
                    DataRow dr = dtDate.Rows[0];
                    endDate = PublicFuction.CNullToInt(dr["ParamValue"]);
                }
                Hashtable ht = COSystemLib.Base.PublicFunction.Str2HashTable(SaveString);
                // The password is read before Add so it can be reused for the automatic login. A
                // missing PassWord key throws here, and only EvaluateException is caught.
                string pw = ht["PassWord"].ToString();
				// Hashtable.Add throws ArgumentException if SaveString already carried this key.
				ht.Add("MemberServices", "00000");//会员服务项目：默认都没有
				ht.Add("MainMemberID", 0);

				Member reg = new RegisterManagerLib.Member();
				ReturnCode returnCode = reg.Add(ht);
				if (returnCode.Code >= 0)
				{
					Login lgn = new Login();
                    lgn.MemberLogin(ht["RegisterID"].ToString(), pw);
                    return "{value:0,text:\"" + GlobalObject.escape("注册成功") + "\"}";
				}
				else
					return "{value:"+returnCode.Code+",text:\""+GlobalObject.escape(returnCode.Summary).Replace("\\","\\\\")+"\"}";
			}
			catch(System.Data.EvaluateException ex)
			{
				return "{value:1,text:\""+GlobalObject.escape(ex.Message).Replace("\\","\\\\")+"\"}";
			}
		}
		#endregion

		#region ===== 验证是否已经存在会员登录名 ChkUser(string RegisterID) ======
		/// <summary>
		/// add 验证是否已经存在会员登录名
		/// </summary>
		/// <param name="RegisterID">15位的组织机构代码</param>
		/// <returns>返回JSON结果</returns>
		[AjaxMethod]
		public string ChkUser(string RegisterID)
		{
			try
			{
				Member reg=new Member();
				// Any count above zero means the name exists and yields value 1.
				if (reg.ChkMember(RegisterID) > 0)
				{
					return "{value:1,text:\""+GlobalObject.escape("已经存在\\\""+RegisterID+"\\\"登录名")+"\"}";
				}
				else
					return "{value:0,text:\""+GlobalObject.escape("检查通过")+"\"}";
			}
			catch(System.Data.EvaluateException ex)
			{
				return "{value:1,text:\""+GlobalObject.escape(ex.Message)+"\"}";
			}
		}
		#endregion
		
	}
}
