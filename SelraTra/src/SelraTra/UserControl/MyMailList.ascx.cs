/*
 * Loads the current user's express delivery records into list on every request, postbacks
 * included, so the control's markup can render them.
 */
using System;
using System.Data;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;

namespace SelraTra.UserControl
{
    public partial class MyMailList : UserControlBase
    {
        protected DataTable list = null;

        protected void Page_Load(object sender, EventArgs e)
        {
            RegisterManager.CompanyMember.ExpressRecord record = new RegisterManager.CompanyMember.ExpressRecord();
            this.list = record.GetExpressRecords(WEBUserID.ToString());
        }
    }
}
