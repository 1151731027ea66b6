/*
 * Runs the developer-info GdUpdateNumAreaRepair routine on page load and writes its code, message,
 * summary and type to the response, joined with no separators.
 */
using System;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using SelraTra.Common;

namespace SelraTra.Review.GdReporting
{
	public class Test : BasePage
	{
		protected void Page_Load(object sender, EventArgs e)
		{
			RegisterManager.Activity.CompanyDeveloperInfo g = new RegisterManager.Activity.CompanyDeveloperInfo();
			COSystemLib.Base.ReturnCode returnCode = new COSystemLib.Base.ReturnCode();
			returnCode = g.GdUpdateNumAreaRepair();
			Response.Write(returnCode.Code);
			Response.Write(returnCode.Message);
			Response.Write(returnCode.Summary);
			Response.Write(returnCode.Type);
		}
	}
}
