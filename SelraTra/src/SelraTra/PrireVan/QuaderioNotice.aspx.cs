/*
 * With an empty Page_Load, the page renders only its markup; it inherits System.Web.UI.Page rather
 * than Common.BasePage.
 */
using System;

using System.Web;
using System.Web.Services;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;

namespace SelraTra.PrireVan
{
    public partial class QuaderioNotice : System.Web.UI.Page
    {
        protected void Page_Load(object sender, EventArgs e)
        {
        }
    }
}
