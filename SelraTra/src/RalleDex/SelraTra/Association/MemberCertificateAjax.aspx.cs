/*
 * Answers certificate search requests by dispatching to the public parameterless method named by
 * the method request value, found by reflection on the page type. SearchMemberInfo passes the
 * member number and name from the request to the certificate lookup. It writes the resulting table
 * as JSON, which Json.NET serializes as an array of row objects, and then ends the response.
 */
using System;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Data;
using Newtonsoft.Json;
using RegisterManager.CompanyMember;
using COSystemLib.Base;
using SelraTra.Common;

namespace RalleDex.SelraTra.Association
{
    public class MemberCertificateAjax : global::SelraTra.Common.BasePage
    {
        protected void Page_Load(object sender, EventArgs e)
        {
            string method = Request["method"];
            Type thisType = this.GetType();
            System.Reflection.MethodInfo theMethod = thisType.GetMethod(method);
            if (theMethod == null) throw new Exception("The method \"" + method + "\" is not found.");
            theMethod.Invoke(this, null);
        }
        public void SearchMemberInfo()
        {
            string memberNo = Request["memberNo"];
            string memberName = Request["memberName"];
            DataTable dataTable = new CompanyMember().MemberCertificateInfo(memberNo, memberName);
            Response.Write(JsonConvert.SerializeObject(dataTable));
            Response.End();
        }
    }
}
