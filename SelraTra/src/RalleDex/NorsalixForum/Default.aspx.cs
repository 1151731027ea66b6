/*
 * Page class whose Page_Load does no work, leaving all output to the page markup.
 */
using System;
using System.Web;
using COSystemLib.Base;
using COSystemLib.Ado;
using RegisterManager.CompanyMember;

namespace RalleDex.NorsalixForum
{
    public class Default : System.Web.UI.Page
    {
        protected void Page_Load(object sender, EventArgs e)
        {

        }
    }
}
