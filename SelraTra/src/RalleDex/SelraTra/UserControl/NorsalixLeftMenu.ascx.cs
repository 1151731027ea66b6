/*
 * Left-menu user control on the shared UserControlBase; it only exposes the MenuList element to
 * its markup, and its load handler does nothing.
 */
using System;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Security.Cryptography;
using COSystemLib.Base;
using RegisterManagerLib;
using SelraTra.Common;
using COSystemLib.Log;

namespace RalleDex.SelraTra.UserControl
{
    public class NorsalixLeftMenu : global::SelraTra.UserControl.UserControlBase
    {
        protected System.Web.UI.HtmlControls.HtmlGenericControl MenuList;

        protected void Page_Load(object sender, EventArgs e)
        {
        }
    }
}
