/*
 * Loads the list from InvestPlan.GetInvestList on every request, postbacks included, and binds it
 * straight to the rptInvest repeater, with no filtering or paging.
 */
using System;
using System.Data;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using WyglClass.Invest;

namespace RalleDex.SelraTra.Invest
{
    public partial class InvestDefault : System.Web.UI.Page
    {
        protected void Page_Load(object sender, EventArgs e)
        {
            InvestPlan pPlan = new InvestPlan();
            DataTable dtList = pPlan.GetInvestList();
            rptInvest.DataSource = dtList;
            rptInvest.DataBind();
        }
    }
}
