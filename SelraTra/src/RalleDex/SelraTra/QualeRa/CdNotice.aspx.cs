/*
 * Notice page that only copies the current RegType into a hidden input, so client script can read
 * it.
 */
namespace RalleDex.SelraTra.QualeRa
{
	using System;
	using System.Web;
	using System.Web.UI.WebControls;
	using System.Web.UI.HtmlControls;
	
	public class CdNotice : global::SelraTra.Common.BasePage
	{
        protected HtmlInputHidden hidRegType;

        protected void Page_Load(object sender, System.EventArgs e)
        {
            hidRegType.Value = this.RegType.ToString();
		}
	}
}
