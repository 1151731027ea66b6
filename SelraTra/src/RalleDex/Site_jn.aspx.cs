/*
 * Declares Site_jn, a plain class deriving from no page type, that holds only protected control
 * fields like those of Site.
 */
using System.Web;
using System.Web.SessionState;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;


namespace  RalleDex
{

	public class Site_jn
	{
		protected ContentPlaceHolder head;
		protected HtmlForm form1;
		protected RalleDex.control.siteTop siteTop1;
		protected Repeater rptVoice;
		protected ContentPlaceHolder Main;
		protected RalleDex.control.siteBottom siteBottom1;
    }
}
