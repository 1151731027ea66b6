/*
 * Shows the member search page and, on every load, hands the base page's MemberServices value to
 * the left menu so the menu holds the same value.
 */
using System;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using SelraTra.UserControl;

namespace RalleDex.SelraTra.Association
{
    public class MemberSearch : global::SelraTra.Common.BasePage
    {
        protected RalleDex.SelraTra.UserControl.NorsalixLeftMenu NorsalixLeftMenu1;
        protected global::SelraTra.UserControl.LeftMenu LeftMenu1;

        protected void Page_Load(object sender, EventArgs e)
        {
            this.LeftMenu1.MemberServices = this.MemberServices;
        }
    }
}
