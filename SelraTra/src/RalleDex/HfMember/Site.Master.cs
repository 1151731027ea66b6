/*
 * On first load the master page fills the rptVoice repeater with news of kind 2010, and GetTitle
 * lets the markup style titles.
 */
using System;
using System.Data;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using COSystemLib.Base;
using RalleDex.Bll;
using Wuqi.Webdiyer;

namespace RalleDex.HfMember
{
    public partial class Site_HeFei : System.Web.UI.MasterPage
    {
        
        protected void Page_Load(object sender, EventArgs e)
        {
            if (!IsPostBack)
            {
                BindVoice();
            }
        }

        private void BindVoice()
        {
            int RecordCount = 0;
            Web_NewsInfo newsInfo = new Web_NewsInfo();
            // Page size 8 at page index 0 takes only the first eight items, ordered by TopPoint,
            // OrderID, then newest date.
            DataTable dt = newsInfo.GetByQuery(8, 0, " and A.KindID=2010 ", "A.TopPoint, A.OrderID, A.PublicDate desc", out RecordCount);
            rptVoice.DataSource = dt;
            rptVoice.DataBind();
        }

        /// <summary>
        /// ofcs holds 'color|size'; with at least two parts the title is wrapped in a styled span,
        /// e.g. 'red|14px' gives color:red;font-size:14px. otitel must be non-null because ToString
        /// is called on it.
        /// </summary>
        protected string GetTitle(object otitel,object ofcs)
        {
            string titleString = "";
            if (ofcs != null && ofcs.ToString().Split('|').Length > 1)
            {
                string[] items = ofcs.ToString().Split('|');
                titleString = "<span style='color:" + items[0] + ";font-size:" + items[1] + ";'>" + otitel.ToString() + "</span>";
            }
            else titleString = otitel.ToString();
            return titleString;
        }
    }
}
