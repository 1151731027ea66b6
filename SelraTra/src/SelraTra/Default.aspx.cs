/*
 * Passes the base page's MemberServices to both left-menu controls when the default page loads.
 */
using System;
using COSystemLib.Base;

namespace SelraTra
{
    // 企业中心默认页
    public partial class Default : Common.BasePage
    {
        protected void Page_Load(object sender, EventArgs e)
        {
            LeftMenu1.MemberServices = MemberServices;
            HfLeftMenu1.MemberServices = MemberServices;
        }
    }
}
