/*
 * Lets a visitor register through AjaxPro calls. Page_Load registers a type for the client
 * proxies, ChkUser reports whether a login name is taken, and Regist adds the member and then
 * signs them in. Both reply with an object literal whose value is 0 on success and whose text is
 * escaped with GlobalObject.escape.
 */
using System;
using System.Web;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Collections;
using System.Data;
using COSystemLib.Ado;
using COSystemLib.Base;
using Microsoft.JScript;
using RegisterManagerLib;

namespace SelraTra
{
    public partial class BelriraRegister : System.Web.UI.Page
    {
        protected HtmlForm form1;
        protected void Page_Load(object sender, EventArgs e)
        {
            AjaxPro.Utility.RegisterTypeForAjax(typeof(Register));
        }

        #region  会员自己注册

        [AjaxPro.AjaxMethod(AjaxPro.HttpSessionStateRequirement.ReadWrite)]
        public string Regist(string SaveString)
        {
            try
            {
                //判断是否必须企业是协会会员才能注册
                SystemParamValue spv = new SystemParamValue();
                DataTable dt = spv.queryParam(10403015);
                int flag = 0;
                if (dt != null && dt.Rows != null && dt.Rows.Count > 0)
                {
                    DataRow dr = dt.Rows[0];
                    flag = PublicFuction.CNullToInt(dr["ParamValue"]);
                }

                // Str2HashTable builds the field table. A missing PassWord key makes ToString
                // throw NullReferenceException, which the EvaluateException handler does not
                // catch.
                Hashtable ht = PublicFunction.Str2HashTable(SaveString);
                string pwd = ht["PassWord"].ToString();

                //其他企业服务信息默认为0
                ht.Add("MemberServices", "00000");
                ht.Add("MainMemberID", 0);

                ReturnCode rc = new RegisterManagerLib.Member().Add(ht);
                // A non-negative code means the member was added. The raw password kept above is
                // then used to sign in with the new RegisterID.
                if (rc.Code >= 0)
                {
                    Login login = new Login();
                    string str = login.MemberLogin(ht["RegisterID"].ToString(), pwd);
                    return "{value:0,text:\"" + GlobalObject.escape("注册成功") + "\"}";
                }
                else
                {
                    // Backslashes are doubled after escaping so that the text holds up inside the
                    // quoted value.
                    return "{value:" + rc.Code + ",text:\"" + GlobalObject.escape(rc.Summary).Replace("\\", "\\\\") + "\"}";
                }
            }
            catch (EvaluateException ex)
            {
                return "{value:1,text:\"" + GlobalObject.escape(ex.Message).Replace("\\", "\\\\") + "\"}";
            }
        }


        [AjaxPro.AjaxMethod]
        public string ChkUser(string RegisterID)
        {
            try
            {
                //判断是否已经有该登录名
                int n = new RegisterManagerLib.Member().ChkMember(RegisterID);
                if (n > 0)
                {
                    // Any positive count from ChkMember means the name is taken, and the reply
                    // carries value 1.
                    return "{value:1,text:\"" + GlobalObject.escape("已经存在\\\"" + RegisterID + "\\\"登录名") + "\"}";
                }
                else
                {
                    return "{value:0,text:\"" + GlobalObject.escape("检查通过") + "\"}";
                }
            }
            catch (EvaluateException ex)
            {
                return "{value:1,text:\"" + GlobalObject.escape(ex.Message) + "\"}";
            }
        }

        
      
        #endregion
    }
}
