/*
 * Page class whose load handler is empty, so it adds no server-side behavior.
 */
using System;
using System.Web.UI;


namespace RalleDex.SelraTra.SpecialThemePage
{
    public class PrimaryThemeYear : Page
    {
        protected void Page_Load(object sender, EventArgs e)
        {
        }

    }
}
