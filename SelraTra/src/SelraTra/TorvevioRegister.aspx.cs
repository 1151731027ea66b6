/*
 * Serves the registration form through AjaxPro. Regist turns the posted string into a Hashtable,
 * adds fixed defaults, calls Member.Add and, when the returned code is not negative, signs the new
 * member in with Login.MemberLogin. ChkUser tells the form whether a login name already exists.
 * Results are object-literal strings with value 0 for success and the message text passed through
 * JScript escape.
 */
using System;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using COSystemLib;
using COSystemLib.Ado;
using COSystemLib.Base;
using RegisterManagerLib;
using AjaxPro;
using System.Data;
using System.Collections;
using RegisterManager;

namespace SelraTra
{
    public partial class TorvevioRegister : System.Web.UI.Page
    {
        protected void Page_Load(object sender, EventArgs e)
        {
            // AjaxPro generates client proxies for the AjaxMethod members of the Register type
            // registered here.
            Utility.RegisterTypeForAjax(typeof(Register));
        }

        /// <summary>
        /// Needs writable session state because Login.MemberLogin stores the new member's session
        /// values.
        /// </summary>
        [AjaxMethod(HttpSessionStateRequirement.ReadWrite)]
        public string Regist(string SaveString)
        {
            try
            {
                // 增加注册权限
                SystemParamValue bllparam = new SystemParamValue();
                DataTable dtparam = bllparam.queryParam(10403015);
                int paraminfo = 0;
                if (dtparam != null && dtparam.Rows != null && dtparam.Rows.Count > 0)
                {
                    DataRow drParam = dtparam.Rows[0];
                    paraminfo = PublicFuction.CNullToInt(drParam["ParamValue"]);
                }
                
                Hashtable ht = PublicFunction.Str2HashTable(SaveString);
                // ToString is called on the PassWord entry, so it must be present. The value is
                // reused unchanged for the sign-in after creation.
                string PassWordMD5 = ht["PassWord"].ToString();
                // These two keys are added with Hashtable.Add, which throws if the posted data
                // already holds either of them.
                ht.Add("MemberServices", "00000");
                ht.Add("MainMemberID", 0);
                ReturnCode rc = new Member().Add(ht);
                // Zero or higher means the member was created. A negative code is sent back with
                // its Summary escaped and any backslashes doubled.
                if (rc.Code >= 0)
                {
                    Login bllLogin = new Login();
                    bllLogin.MemberLogin(ht["RegisterID"].ToString(), PassWordMD5);
                    return "{value:0,text:\"" + Microsoft.JScript.GlobalObject.escape("注册成功") + "\"}";
                }
                else
                {
                    return "{value:" + rc.Code + ",text:\"" + Microsoft.JScript.GlobalObject.escape(rc.Summary).Replace("\\", "\\\\") + "\"}";
                }
            }
            catch (EvaluateException ex)
            {
                return "{value:1,text:\"" + Microsoft.JScript.GlobalObject.escape(ex.Message).Replace("\\", "\\\\") + "\"}";
            }
        }
        [AjaxMethod()]
        public string ChkUser(string RegisterID)
        {
            try
            {
                // Any positive count from ChkMember means the name is taken, and value 1 is
                // returned with the name quoted in the message text.
                if (new Member().ChkMember(RegisterID) > 0)
                {
                    return "{value:1,text:\"" + Microsoft.JScript.GlobalObject.escape("已经存在\\\"" + RegisterID + "\\\"登录名") + "\"}";
                }
                return "{value:0,text:\"" + Microsoft.JScript.GlobalObject.escape("检查通过") + "\"}";
            }
            catch (EvaluateException ex)
            {
                return "{value:1,text:\"" + Microsoft.JScript.GlobalObject.escape(ex.Message) + "\"}";
            }
        }
    }
}
