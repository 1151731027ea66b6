/*
 * Code-behind for the PersonRankPhone page; its load handler does nothing on load.
 */
using System;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;

namespace RalleDex.Mobile.Qdys
{
    public partial class PersonRankPhone : System.Web.UI.Page
    {
        protected void Page_Load(object sender, EventArgs e)
        {

        }
    }
}
