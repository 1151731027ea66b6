/*
 * Master page exposing two content placeholders, head and ContentPlaceHolder1, for content pages
 * to fill; its load handler does nothing.
 */
using System;
using System.Web.UI;
using System.Web.UI.WebControls;

namespace RalleDex.SelraTra.SpecialThemePage
{
    public class SpecialTheme : MasterPage
    {
        protected ContentPlaceHolder head;
        protected ContentPlaceHolder ContentPlaceHolder1;
        protected void Page_Load(object sender, EventArgs e)
        {
        }
        
    }
}
