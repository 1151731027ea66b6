/*
 * A plain Web Forms page whose load handler does nothing, so each request renders only the page
 * markup.
 */
using System;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using COSystemLib.Base;
using COSystemLib.Ado;
using SelraTra.UserControl;

namespace RalleDex.SelraTra.Association
{
    public class EnterMeetingPromise : System.Web.UI.Page
    {
        protected void Page_Load(object sender, EventArgs e)
        {
            
        }
    }
}
