/*
 * Master page code-behind for the enterprise center layout; its load handler does nothing, so the
 * layout comes from the markup alone.
 */
using System;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;

using COSystemLib;
using COSystemLib.Ado;
using COSystemLib.Base;

namespace RalleDex.SelraTra.NorsalixCreditPlatform
{
    public partial class EnterpriseCenter : System.Web.UI.MasterPage
    {
        protected void Page_Load(object sender, EventArgs e)
        {

        }
    }
}
