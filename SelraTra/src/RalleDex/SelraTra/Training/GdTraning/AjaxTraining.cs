/*
 * Dispatches an AJAX request by reflection. The "method" request value names a public instance
 * method declared on this page, and Page_Load finds it and calls it with no arguments. That method
 * reads its own request values and writes the raw response.
 */
using System;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;
using Newtonsoft.Json.Linq;
using Newtonsoft.Json;
using COSystemLib.Base;
using COSystemLib.Ado;
using RegisterManagerLib;

namespace RalleDex.SelraTra.Training.GdTraning
{
    public class AjaxTraining : System.Web.UI.Page
    {

        /// <summary>
        /// 处理ajax请求
        /// </summary>
        /// <param name="context"></param>
        protected void Page_Load(System.Object sender, System.EventArgs e)
        {
            string methodName = Request["method"];
            Type thisType = typeof(AjaxTraining);
            // Only public instance methods declared directly on AjaxTraining match, so inherited
            // Page members cannot be reached by name. An unknown name reaches the exception below,
            // while a missing "method" value makes GetMethod itself throw.
            System.Reflection.MethodInfo theMethod = thisType.GetMethod(methodName, System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.DeclaredOnly);
            if (theMethod == null)
                throw new Exception(
"The method \"" + methodName + "\" is not found.");
            theMethod.Invoke(this, null);
        }





        /// <summary>
        /// 获取发票显示状态
        /// </summary>
        public void GetInvoiceShowState()
        {
            string resourceId = Request["resourceId"];
            string result = new Meeting_MemberRegister().GetInvoiceShowState(resourceId);
            // Clear drops any page output already buffered, so the client receives only the result
            // string. End then stops the page.
            Response.Clear();
            Response.Write(result);
            Response.End();
        }



    }
}
