/*
 * Password change page for a signed-in member. Page_Load registers the class with AjaxPro so
 * client script can call Save, and passes the base page's MemberServices to the left menus. Save
 * parses the posted field string into a Hashtable and asks Member.PassWord to swap the old
 * password for the new one. It returns a JavaScript object literal holding value 0 on success, or
 * the library's code and message otherwise.
 */
using System;
using System.Data;
using System.Collections;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;
using RegisterManagerLib;
using COSystemLib.Base;
using COSystemLib.Ado;
namespace SelraTra
{
    public class Password : SelraTra.Common.BasePage
    {
        protected RalleDex.SelraTra.UserControl.NorsalixLeftMenu NorsalixLeftMenu1;
        protected RalleDex.SelraTra.UserControl.HfLeftMenu HfLeftMenu1;
        protected SelraTra.UserControl.LeftMenu LeftMenu1;
        protected HtmlForm form1;

        protected void Page_Load(object sender, EventArgs e)
        {
            AjaxPro.Utility.RegisterTypeForAjax(typeof(Password));
            LeftMenu1.MemberServices = MemberServices;
            HfLeftMenu1.MemberServices = MemberServices;

            
        }

        

        /// <summary>
        /// 保存处理
        /// </summary>
        /// <param name="SaveString">编辑列</param>
        [AjaxPro.AjaxMethod(AjaxPro.HttpSessionStateRequirement.Read)]
        public string Save(string SaveString)
        {

            try
            {
                Hashtable ht = PublicFunction.Str2HashTable(SaveString);
                ReturnCode rc = new Member().PassWord(ht["oldpassword"].ToString(), ht["password"].ToString());
                // Any code of 0 or more counts as success; a posted MemberName then also replaces
                // the session name.
                if (rc.Code >= 0)
                {
                    if (ht["MemberName"] != null)
                    {
                        HttpContext.Current.Session["MemberName"] = ht["MemberName"].ToString();
                    }
                    return "{value:0,text:\"" + Microsoft.JScript.GlobalObject.escape("修改成功") + "\"}";
                }
                else
                {
                    // Backslashes in the escaped text are doubled so they stay literal inside the
                    // quoted string.
                    return "{value:" + rc.Code + ",text:\"" + Microsoft.JScript.GlobalObject.escape(rc.Summary).Replace("\\", "\\\\") + "\"}";
                }
            }
            catch (EvaluateException Ex)
            {
                return "{value:1,text:\"" + Microsoft.JScript.GlobalObject.escape(Ex.Message).Replace("\\", "\\\\") + "\"}";
            }
        }

    }
}
