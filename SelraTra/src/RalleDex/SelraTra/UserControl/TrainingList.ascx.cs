/*
 * Binds a training resource list to rptTraining on the first request. It also exposes the user ID,
 * member type and register type to the markup; the last two create a new Resource and call it
 * again on every read.
 */
using System;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Security.Cryptography;
using COSystemLib.Base;
using RegisterManagerLib;
using SelraTra.Common;

namespace RalleDex.SelraTra.UserControl
{
    public class TrainingList : System.Web.UI.UserControl
    {
        protected Repeater rptTraining;

        public string userId
        {
            // UserID takes precedence, and WEBUserID is read only when UserID is absent from
            // session.
            get { return Session["UserID"] == null ? Session["WEBUserID"].ToString() : Session["UserID"].ToString(); }
        }
        public string memberType
        {
            get { return new Resource().GetUserMemberType(userId); }
        }

        public string registerType
        {
            get { return new Resource().GetRegisterType(userId); }
        }

        protected void Page_Load(object sender, EventArgs e)
        {
            if (IsPostBack)
            {

            }
            else
            {
                string kw = "";
                // When BasePage reports RegType 5, only rows whose ViewState is 1 are listed;
                // isnull makes a null ViewState count as 1.
                if (new global::SelraTra.Common.BasePage().RegType == 5)
                {
                    kw += " and isnull(a.ViewState,1)=1 ";
                }

                var dt = new Resource().HzQueryKindResource("10600101", 99, kw);
                rptTraining.DataSource = dt;
                rptTraining.DataBind();
            }
        }
    }
}
