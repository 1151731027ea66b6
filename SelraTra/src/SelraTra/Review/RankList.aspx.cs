/*
 * Loads the ranking rows for the review named by the ReviewID request value into the repeater on
 * the first request only, and supplies a CSS attribute for the row whose member ID matches the
 * current user's ID.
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
using SelraTra.Common;

namespace SelraTra.Review
{
    public class RankList : BasePage
    {
        private RegisterManager.Activity.CompanyDeveloperInfo bll = new RegisterManager.Activity.CompanyDeveloperInfo();
        protected System.Web.UI.HtmlControls.HtmlForm form1;
        protected System.Web.UI.WebControls.Repeater rptIntegral;

        protected void Page_Load(object sender, EventArgs e)
        {
            if (!this.Page.IsPostBack)
            {
                bindData();
            }
        }

        private void bindData()
        {
            DataSet ds = new DataSet();
            long reviewID;
            // A missing or non-numeric ReviewID leaves reviewID at 0, so the filter asks for
            // review 0 rather than throwing.
            long.TryParse(Request["ReviewID"], out reviewID);
            bll.SearchReviewRank(999, 0, "and ReviewRank.ReviewID=" + reviewID, ds);
            rptIntegral.DataSource = ds.Tables[0];
            rptIntegral.DataBind();
        }

        protected string GetCssStr(object oMemberID)
        {
            // Returns a whole attribute, padded with spaces, so it can go straight into a tag;
            // every other row gets an empty string.
            if (PublicFuction.CNullToStr(oMemberID) == WEBUserID)
            {
                return " class='select' ";
            }
            return "";
        }
    }
}
