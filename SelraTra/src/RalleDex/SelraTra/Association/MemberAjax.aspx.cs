/*
 * Serves an AJAX endpoint that replies with a raw HTML fragment instead of a rendered page.
 * Page_Load reads the method request value, looks up a public instance method of that name on the
 * page type by reflection, and invokes it with no arguments. Each handler must therefore be public
 * and parameterless, and must write and end its own response. GetCommitteeMembers turns the rows
 * returned by developBll into option tags.
 */
using System;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using RegisterManager.Activity;
using System.Web.SessionState;
using COSystemLib.Base;
using System.Data;
using System.Text;

namespace RalleDex.SelraTra.Association
{
    public class MemberAjax : System.Web.UI.Page
    {
        CompanyDeveloperInfo developBll = new CompanyDeveloperInfo();
        
        /// <summary>
        /// Invokes the specified method.
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">The <see cref="EventArgs" /> instance containing the event data.</param>
        protected void Page_Load(object sender, EventArgs e)
        {
            string method = Request["method"];
            Type thisType = this.GetType();
            System.Reflection.MethodInfo theMethod = thisType.GetMethod(method);
            // A name that matches no public method ends the request with an exception before
            // anything is written.
            if (theMethod == null) throw new Exception("The method \"" + method + "\" is not found.");
            theMethod.Invoke(this,null);
        }


        /// <summary>
        /// 获取专委会会员
        /// </summary>
        public void GetCommitteeMembers()
        {
            
            DataTable dt = developBll.GetCommitteeMembers();

            StringBuilder sb = new StringBuilder("");
            // A null table gives an empty body, so the caller receives no options rather than an
            // error.
            if (dt != null && dt.Rows != null)
            {
                foreach (DataRow row in dt.Rows)
                {
                    sb.AppendFormat("<option value='{0}'>{1}</option>", row["ParamValueID"], row["ParamValueName"]);

                }
            }

            string str = sb.ToString();

            // Clearing first drops any page output already buffered, and End stops the rest of the
            // page lifecycle, so only the option list reaches the client.
            Response.Clear();
            Response.Write(sb.ToString());
            Response.End();
        }
        
    }
}
