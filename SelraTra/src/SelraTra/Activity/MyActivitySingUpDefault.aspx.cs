/*
 * Renders a member's activity sign-up page. On load it only hands the page's MemberServices to the
 * left menu control, presumably so the menu can act for the current member.
 */
namespace SelraTra.Activity
{
    using System;
    using SelraTra.Common;
    using RalleDex.SelraTra.UserControl;

    public class MyActivitySingUpDefault : BasePage
    {
        protected SelraTra.UserControl.LeftMenu LeftMenu1;
        protected ActivitySingUpList ActivitySingUpList1;
        protected SelraTra.UserControl.MyActivitySingUpList MyActivitySingUpList1;

        protected void Page_Load(object sender, EventArgs e)
        {
            LeftMenu1.MemberServices = MemberServices;
        }
    }
}
