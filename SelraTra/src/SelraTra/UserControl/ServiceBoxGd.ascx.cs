/*
 * On the first load, takes the RegisterID from the session (an empty string if it is missing) and
 * asks MemberRegister for the matching question user. A non-null result fills CodeId from its
 * CodeId column and turns IsShow on for the markup.
 */
using System;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;
using COSystemLib.Base;

namespace SelraTra.UserControl
{
    public partial class ServiceBoxGd : UserControlBase
    {
        private string _CodeId;
        /// <summary>
        /// False unless the lookup found a record, and always false on postbacks, because the
        /// lookup runs only on the first load.
        /// </summary>
        private bool _IsShow;

        protected string CodeId
        {
            get { return _CodeId; }
            set { _CodeId = value; }
        }
        protected bool IsShow
        {
            get { return _IsShow; }
            set { _IsShow = value; }
        }
        protected void Page_Load(object sender, EventArgs e)
        {
            if (!IsPostBack)
            {
                var RegisterID = HttpContext.Current.Session["RegisterID"] == null ? "" : HttpContext.Current.Session["RegisterID"].ToString();
                var dt = new RegisterManagerLib.MemberRegister().GetQuestionUser(RegisterID);
                if (dt != null)
                {
                    this.CodeId = PublicFuction.CNullToStr(dt["CodeId"]);
                    this.IsShow = true;
                }
            }

        }
    }
}
