/*
 * Page whose load handler passes the base page's MemberServices value to the left menu; the two
 * rating list controls get no setup here.
 */
using System;
using COSystemLib.Ado;
using SelraTra.Common;

namespace SelraTra.StarRating
{
    public class Default : BasePage
    {
        protected SelraTra.UserControl.LeftMenu LeftMenu1;
        protected RalleDex.SelraTra.UserControl.SRComprehensiveList SRComprehensiveList1;
        protected RalleDex.SelraTra.UserControl.MyStarRatingList MyStarRatingList1;

        protected void Page_Load(object sender, EventArgs e)
        {
            LeftMenu1.MemberServices = MemberServices;
        }
    }
}
