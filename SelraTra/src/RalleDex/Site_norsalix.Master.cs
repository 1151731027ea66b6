/*
 * Fills rptVoice with the first 8 items of kind 2010, on the first request only. GetTitel wraps a
 * title in a styled span built from a "color|size" value.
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

    /// <summary>
    /// Page frame that binds only the voice list.
    /// </summary>
    public class Site_norsalix : System.Web.UI.MasterPage
    {
        protected ContentPlaceHolder head;
        protected HtmlForm form1;
        protected RalleDex.control.siteOnlyTop_norsalix siteTop1;
        protected Repeater rptVoice;
        protected ContentPlaceHolder Main;
        protected RalleDex.control.siteBottom siteBottom1;

        protected void Page_Load(object sender, EventArgs e)
        {
            if (!IsPostBack)
            {
                BindVoice();
            }
        }

        /// <summary>
        /// First 8 items of kind 2010, the same query as Site.
        /// </summary>
        private void BindVoice()
        {
            int Number = 0;
            Bll.Web_NewsInfo bllNewsInfo = new Bll.Web_NewsInfo();
            // TopPoint and OrderID sort ascending, then the newest PublicDate comes first. Unlike
            // the link lists, nulls here are not mapped to 0.
            DataTable dt = bllNewsInfo.GetByQuery(8, 0, " and A.KindID=2010 ", "A.TopPoint, A.OrderID, A.PublicDate desc", out Number);
            this.rptVoice.DataSource = dt;
            this.rptVoice.DataBind();
        }


                        /// <summary>
                        /// ofcs is "color|size", e.g. "red|14px". Extra segments are ignored;
                        /// otitel must not be null.
                        /// </summary>
                        protected string GetTitel(object otitel,object ofcs)
        {
            string reStr = "";
            string[] arrStr;
            if (ofcs != null && ofcs.ToString().Split('|').Length>1)
            {
                arrStr = ofcs.ToString().Split('|');
                // Only arrStr[0] and arrStr[1] are used, so "blue|12px|x" gives color blue and
                // size 12px. A value of just "|" passes the check and yields an empty color and
                // size.
                reStr = "<span style='color:"+arrStr[0] + ";font-size:" + arrStr[1] + ";'>" + otitel.ToString() + "</span>";
            }
            else {
                reStr = otitel.ToString();
            }
            return reStr;
        }
   }
}
