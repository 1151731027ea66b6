/*
 * Wires the shared member services into the left menu of the third-party listing page.
 */
using System;
using System.Web.UI;

namespace SelraTra.ThirdParty
{
    public class Default : SelraTra.Common.BasePage
    {
        protected SelraTra.UserControl.LeftMenu LeftMenu1;
        protected RalleDex.SelraTra.UserControl.ThirdPartyList ThirdPartyList;
        protected RalleDex.SelraTra.UserControl.ThirdPartyInfoList ThirdPartyInfoList;
        protected RalleDex.SelraTra.UserControl.ThirdPartyInfoBusinessList ThirdPartyInfoBusinessList;

        protected void Page_Load(object sender, EventArgs e)
        {
            // Runs on every load, so the menu gets the page's member services before it renders.
            LeftMenu1.MemberServices = MemberServices;
        }
    }
}
