/*
 * Places the RegType value from SelraTra.Common.Util into the hidRegType hidden field on every
 * load, in the same way as the general notice page.
 */
using System;
using System.Web;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using SelraTra.Common;

namespace SelraTra.Association
{
    public class NoticeForGD : System.Web.UI.Page
    {
        protected HtmlInputHidden hidRegType;

        protected void Page_Load(object sender, EventArgs e)
        {
            this.hidRegType.Value = Util.RegType.ToString();
        }
    }
}
