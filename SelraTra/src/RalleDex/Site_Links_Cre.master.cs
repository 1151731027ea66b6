/*
 * Declares a master layout's form, content placeholders and top and bottom user controls. GetTitel
 * is its one piece of logic, formatting a title from a 'color|size' string the same way Site and
 * Site_Cre do.
 */
namespace RalleDex
{
    using System;
    using System.Web;
    using System.Web.UI;
    using COSystemLib;
    using COSystemLib.Base;
    using COSystemLib.Ado;
    using System.Web.UI.HtmlControls;
    using System.Web.UI.WebControls;

    public class Site_Links_Cre : System.Web.UI.MasterPage
    {
        protected ContentPlaceHolder head;
        protected HtmlForm form1;
        protected RalleDex.control.siteTop_Cre1 siteTop1;
        protected ContentPlaceHolder Main;
        protected ContentPlaceHolder Page_Link;
        protected ContentPlaceHolder Page_Content;
        protected RalleDex.control.siteBottom_Cre siteBottom1;
        protected ContentPlaceHolder Page_Script;

        protected void Page_Load(object sender, EventArgs e)
        {
            if (!IsPostBack)
            {
             
            }
        }


       
        /// <summary>
        /// 'blue' alone has one part and returns the plain title, while 'blue|12px|x' uses only the
        /// first two parts. A null ofcs gives the plain title; a null otitel throws.
        /// </summary>
        protected string GetTitel(object otitel, object ofcs)
        {
            string reStr = "";
            string[] arrStr;
            if (ofcs != null && ofcs.ToString().Split('|').Length > 1)
            {
                arrStr = ofcs.ToString().Split('|');
                reStr = "<span style='color:" + arrStr[0] + ";font-size:" + arrStr[1] + ";'>" + otitel.ToString() + "</span>";
            }
            else
            {
                reStr = otitel.ToString();
            }
            return reStr;
        }
    }
}
