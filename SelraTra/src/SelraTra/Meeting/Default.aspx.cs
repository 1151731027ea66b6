/*
 * On every load, passes the page's MemberServices to the left menu control before the page
 * renders.
 */
using COSystemLib.Ado;
using COSystemLib.Base;
using RegisterManagerLib;
using System;
using System.Web;
using System.Web.SessionState;

namespace SelraTra.Meeting
{
    public partial class Default : SelraTra.Common.BasePage
    {
        protected void Page_Load(object sender, EventArgs e)
        {
            LeftMenu1.MemberServices = MemberServices;
        }
    }
}
