/*
 * Code-behind whose Page_Load has no body, leaving the control's rendering wholly to its markup
 * file.
 */
using System;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using SelraTra.Common;

namespace RalleDex.control
{
    public partial class siteBottom_Cre : System.Web.UI.UserControl
    {
        protected void Page_Load(object sender, EventArgs e)
        {

        }
    }
}
