/*
 * Binds two repeaters on first load only, both through Web_NewsInfo.GetByQuery. rptVoice gets the
 * same arguments as Site's BindVoice, and rptLinks gets items of another kind in ascending order.
 * GetTitel formats titles the same way as in Site.
 */
namespace RalleDex
{
    using System;
    using System.Web;
    using System.Web.UI;
    using COSystemLib;
    using COSystemLib.Base;
    using COSystemLib.Ado;
    using System.Data;
    using System.Web.UI.HtmlControls;
    using System.Web.UI.WebControls;

    public class Site_Cre : System.Web.UI.MasterPage
    {
        protected ContentPlaceHolder head;
        protected HtmlForm form1;
        protected RalleDex.control.siteTop_Cre siteTop1;
        protected Repeater rptVoice;
        protected ContentPlaceHolder Main;
        protected ContentPlaceHolder Page_Link;
        protected ContentPlaceHolder Page_Content;
        protected Repeater rptLinks;
        protected RalleDex.control.siteBottom_Cre siteBottom1;
        protected ContentPlaceHolder Page_Script;

        protected void Page_Load(object sender, EventArgs e)
        {
            if (!IsPostBack)
            {
                BindVoice();
                BindLinks();
            }
        }


        private void BindLinks()
        {
            int Number = 0;
            Bll.Web_NewsInfo bllNewsInfo = new Bll.Web_NewsInfo();
            // ISNULL makes a missing TopPoint or OrderID sort as 0, ahead of positive values.
            // PublicDate ascending lists older items first, the opposite of BindVoice.
            DataTable dt = bllNewsInfo.GetByQuery(999, 0, " and A.KindID=7030 ", "ISNULL(A.TopPoint,0) asc, ISNULL(A.OrderID,0) asc, A.PublicDate asc", out Number);
            this.rptLinks.DataSource = dt;
            this.rptLinks.DataBind();
        }

        private void BindVoice()
        {
            int Number = 0;
            Bll.Web_NewsInfo bllNewsInfo = new Bll.Web_NewsInfo();
            DataTable dt = bllNewsInfo.GetByQuery(8, 0, " and A.KindID=2010 ", "A.TopPoint, A.OrderID, A.PublicDate desc", out Number);
            this.rptVoice.DataSource = dt;
            this.rptVoice.DataBind();
        }


        /// <summary>
        /// A 'color|size' value in ofcs yields a styled span around the title, while anything
        /// without a '|' gives the plain title; otitel must be non-null.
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
