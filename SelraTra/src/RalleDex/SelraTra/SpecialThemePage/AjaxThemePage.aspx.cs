/*
 * Acts as a small AJAX endpoint: Page_Load finds a public instance method of this page named by
 * the method request value, throws when there is none, and invokes it with no arguments.
 * GetThemeYearInfo replaces the whole response with the string from GetNewsListByKindCode for kind
 * code "110000".
 */
using System;
using System.Web.UI;
using HumanResourceLib.Association;
using System.Reflection;

namespace RalleDex.SelraTra.SpecialThemePage
{
    public class AjaxThemePage : Page
    {
        protected void Page_Load(object sender, EventArgs e)
        {
            string moduleType =Request["method"];
            Type eventType = this.GetType();
            MethodInfo moduleInfo = eventType.GetMethod(moduleType);
            if (moduleInfo == null) throw new Exception("The method \"" + moduleType + "\" is not found.");
            moduleInfo.Invoke(this, null);
        }
        public void GetThemeYearInfo()
        {
            ChinaAssociation cation = new ChinaAssociation();
            string str = cation.GetNewsListByKindCode("110000");


            Response.Clear();
            Response.Write(str);
            Response.End();
            
        }
    }
}
