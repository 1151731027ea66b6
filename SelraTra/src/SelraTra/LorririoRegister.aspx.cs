/*
 * Registers new accounts through AjaxPro calls. ChkUser reports whether a login name is already
 * taken, and Regist saves the submitted fields and then signs the new account in. Both reply with
 * a {value,text} string whose text is escaped.
 */
using System;
using System.Collections;
using System.Web;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using COSystemLib.Base;
using System.Data;
using RegisterManagerLib;
using COSystemLib.Ado;
using RegisterManager.CompanyMember;
using AjaxPro;

namespace SelraTra
{
    public partial class LorririoRegister : System.Web.UI.Page
    {
        protected void Page_Load(object sender, EventArgs e)
        {
            // Registers the Register type with AjaxPro so its AjaxMethod members can be called
            // from script.
            Utility.RegisterTypeForAjax(typeof(Register));
        }
        /// <summary>
        /// 保存注册
        /// </summary>
        [AjaxMethod(HttpSessionStateRequirement.ReadWrite)]
        public string Regist(string SaveString)
        {
            // Session access is ReadWrite because a successful registration signs in, which writes
            // the session.
            try
            {
                SystemParamValue tmpSystemParamValue = new SystemParamValue();
                decimal charge = 0;
                DataTable dtCharge = tmpSystemParamValue.queryParam((long)10403015);
                if (dtCharge != null && dtCharge.Rows != null && dtCharge.Rows.Count > 0)
                {
                    DataRow drCharge = dtCharge.Rows[0];
                    charge = PublicFuction.CNullToInt(drCharge["ParamValue"]);
                }
                // A SaveString without PassWord throws at ToString. Hashtable.Add throws if
                // MemberServices or MainMemberID is already present, and neither error is an
                // EvaluateException.
                Hashtable ht = PublicFunction.Str2HashTable(SaveString);
                // The plain password is captured before Member.Add so it can be used for the
                // sign-in afterwards.
                string pwd = ht["PassWord"].ToString();
                ht.Add("MemberServices", "00000");//00000不能配置任何服务项
                ht.Add("MainMemberID",0);
                ReturnCode rc = new Member().Add(ht);
                // Any code of 0 or more counts as success; a negative code is returned as value
                // with its Summary as text.
                if (rc.Code >= 0)
                {
                    new Login().MemberLogin(ht["RegisterID"].ToString(), pwd);
                    return "{value:0,text:\"" + Microsoft.JScript.GlobalObject.escape("注册成功") + "\"}";
                }
                else
                {
                    // Backslashes in the escaped summary are doubled inside the quoted text.
                    return "{value:" + rc.Code + ",text:\"" + Microsoft.JScript.GlobalObject.escape(rc.Summary).Replace("\\", "\\\\") + "\"}";
                }
            }
            catch (System.Data.EvaluateException ex)
            {
                return "{value:1,text:\"" + Microsoft.JScript.GlobalObject.escape(ex.Message).Replace("\\", "\\\\") + "\"}";
            }
        }

        [AjaxMethod]
        public string ChkUser(string RegisterID)
        {
            try
            {
                int Total = new Member().ChkMember(RegisterID);
                // A count above 0 means the login name exists and returns value 1.
                if (Total > 0)
                    return "{value:1,text:\"" + Microsoft.JScript.GlobalObject.escape("已经存在\\\"" + RegisterID + "\\\"登录名") + "\"}";
                else
                    return "{value:0,text:\"" + Microsoft.JScript.GlobalObject.escape("检查通过") + "\"}";
            }
            catch (System.Data.EvaluateException ex)
            {
                return "{value:1,text:\"" + Microsoft.JScript.GlobalObject.escape(ex.Message) + "\"}";
            }
        }
    }
}
