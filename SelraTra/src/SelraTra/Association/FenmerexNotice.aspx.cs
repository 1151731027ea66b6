/*
 * Code-behind for the 申报须知 page; it derives directly from Page instead of BasePage, so it skips
 * the session-based initialization, and its load handler does nothing.
 */
using System;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using COSystemLib;
using COSystemLib.Base;
using COSystemLib.Ado;
using RegisterManager;
using RegisterManagerLib;

namespace SelraTra.Association
{
    ///<summary>
    ///申报须知
    /// </summary>
    public class FenmerexNotice : System.Web.UI.Page
    {
        protected void Page_Load(object sender, EventArgs e)
        {
        }
    }
}
