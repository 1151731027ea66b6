using System;
using System.Web;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;

namespace RalleDex.SelraTra.Facilitie
{
    public partial class FacMasterPage : System.Web.UI.MasterPage
    {
        /// <summary>
        /// ASP.NET binds these fields to the markup controls with matching IDs, so renaming a field
        /// requires renaming its control's ID.
        /// </summary>
        protected HtmlHead Head1;
        protected ContentPlaceHolder head;
        protected RalleDex.control.FacTop siteOnlyTop1;
        protected ContentPlaceHolder Page_Content;
        protected HtmlGenericControl divCopyright;
        protected RalleDex.control.FacBottom siteBottom1;
        protected ContentPlaceHolder Page_Script;

        protected void Page_Load(object sender, EventArgs e)
        {

        }
    }
}
