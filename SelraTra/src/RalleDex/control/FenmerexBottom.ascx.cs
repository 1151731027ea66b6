/*
 * Code-behind for a footer user control whose Page_Load does nothing.
 */
using System;
using System.Web.UI;

namespace RalleDex.control
{
    public partial class FenmerexBottom : System.Web.UI.UserControl
    {
        protected void Page_Load(object sender, EventArgs e)
        {

        }
    }
}
