/*
 * Master page code-behind; content pages fill its placeholders, and its load handler adds nothing.
 */
using System;

using System.Web;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Data.SqlClient;
namespace RalleDex.SelraTra.NorsalixCreditPlatform
{
    public partial class NorsalixCreditPlatform : System.Web.UI.MasterPage
    {
        protected void Page_Load(object sender, EventArgs e)
        {

        }
    }

}
