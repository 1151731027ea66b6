/*
 * Page class whose load handler is empty, so it renders only its markup.
 */
namespace RalleDex.SelraTra
{
    using System;
    using System.Web.UI;
    using System.Web.UI.WebControls;


    public class DefencePage : System.Web.UI.Page
    {
        protected void Page_Load(object sender, System.EventArgs e)
        {

        }


    }
}
