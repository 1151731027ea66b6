/*
 * Code-behind for a left menu whose content is all in its markup; Page_Load is empty.
 */
using System;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using SelraTra.UserControl;

namespace RalleDex.SelraTra.UserControl
{
    public partial class HfLeftMenu : global::SelraTra.UserControl.UserControlBase
    {
        /// <summary>
        /// Gives code access to the MenuList element declared in the markup; this file never
        /// touches it.
        /// </summary>
        protected System.Web.UI.HtmlControls.HtmlGenericControl MenuList;
        protected void Page_Load(object sender, EventArgs e)
        {

        }
    }
}
