/*
 * Serves small AJAX calls by reflecting on the "method" request value and invoking that method of
 * this page with no arguments. Each method reads its own ids from the request, gets a state string
 * from Meeting_MemberRegister and writes only that string back.
 */
using System;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using RegisterManagerLib;

namespace RalleDex.SelraTra.Training
{
    public partial class AjaxTraining : System.Web.UI.Page
    {
        protected void Page_Load(object sender, EventArgs e)
        {
            string methodName = Request["method"];
            Type type = typeof(AjaxTraining);
            // Matches only public instance methods declared on this class, not inherited Page
            // members.
            System.Reflection.MethodInfo method = type.GetMethod(methodName, System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.DeclaredOnly);
            if (method == null)
            {
                throw new Exception("The method \"" + methodName + "\" is not found.");
            }
            method.Invoke(this, null);
        }
        /// <summary>
        /// 检查是否允许上传电子发票
        /// </summary>
        public void GetInvoiceShowState()
        {
            string resourceId = Request["resourceId"];

            string registerId = Request["registerId"];

            string result = string.Empty;
            // A client without a resource id sends the text "undefined", so the lookup falls back
            // to registerId.
            if (resourceId != "undefined")
            {
                result = new Meeting_MemberRegister().GetInvoiceShowState(resourceId);
            }
            else
            {
                result = new Meeting_MemberRegister().GetInvoiceShowState2(registerId);
            }
            // Clear drops any buffered page output so the body holds only the result, and End
            // stops further page processing.
            Response.Clear();
            Response.Write(result);
            Response.End();
        }
        /// <summary>
        /// 检查是否允许上传身份证复印件
        /// </summary>
        public void GetIDShowState()
        {
            string resourceId = Request["resourceId"];

            string registerId = Request["registerId"];

            string result = string.Empty;

            result = new Meeting_MemberRegister().GetIdShowState(resourceId, registerId);

            Response.Clear();
            Response.Write(result);
            Response.End();
        }
    }
}
