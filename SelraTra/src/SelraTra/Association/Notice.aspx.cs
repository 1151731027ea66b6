/*
 * Copies Common.Util.RegType into the hidRegType hidden field on every load, so the page's markup
 * and scripts can read it.
 */
using System;
using System.Web;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;

namespace SelraTra.Association
{
    public class Notice : System.Web.UI.Page
    {
        protected HtmlInputHidden hidRegType;

        protected void Page_Load(object sender, EventArgs e)
        {
            this.hidRegType.Value = Common.Util.RegType.ToString();
        }
    }
}
