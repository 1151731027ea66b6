/*
 * Binds the rptActivitySingUp repeater to the resources that QueryKindResource returns for kind
 * 10600130, on the first load only.
 */
using System;
using System.Data;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using COSystemLib.Ado;
using COSystemLib.Base;
using RegisterManagerLib;

namespace RalleDex.SelraTra.UserControl
{
    public partial class ActivitySingUpList : global::SelraTra.UserControl.UserControlBase
    {
        /// <summary>
        /// Filled with the DataTable in Page_Load. On postbacks it is not rebound here, so its rows
        /// come from view state.
        /// </summary>
        protected System.Web.UI.WebControls.Repeater rptActivitySingUp;
        protected void Page_Load(object sender, EventArgs e)
        {

            if (!IsPostBack)
            {
                string strDeptId = COSystemLib.Base.PublicFuction.CNullToStr(Session["WorkDept"]);
                string strWhere = "";

                // The arguments 10600130 and 99 are passed unchanged, with strWhere as the extra
                // condition text.
                DataTable dt = new Resource().QueryKindResource("10600130", 99, strWhere);
                rptActivitySingUp.DataSource = dt;
                rptActivitySingUp.DataBind();
            }
        }

        
    }
}
