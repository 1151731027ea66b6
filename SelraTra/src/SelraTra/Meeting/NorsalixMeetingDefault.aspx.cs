/*
 * Page with two left-menu controls and two meeting-list controls. On load it passes the page's
 * MemberServices to both menus, and this code gives the list controls nothing.
 */
using System;
using SelraTra.Common;
using COSystemLib;
using COSystemLib.Base;

namespace SelraTra.Meeting
{
    public class NorsalixMeetingDefault : BasePage
    {
        protected RalleDex.SelraTra.UserControl.NorsalixLeftMenu NorsalixLeftMenu;
        protected RalleDex.SelraTra.UserControl.HfLeftMenu HfLeftMenu;
        protected RalleDex.SelraTra.UserControl.NorsalixMeetingList NorsalixMeetingList;
        protected SelraTra.UserControl.NorsalixMyMeetingList NorsalixMyMeetingList;

        protected void Page_Load(object sender, EventArgs e)
        {          

            NorsalixLeftMenu.MemberServices = MemberServices;
            HfLeftMenu.MemberServices = MemberServices;

        }
    }
}
