/*
 * Gives a left menu its home URL and an encrypted user ID fragment for links. The mapping follows
 * LeftMenu, with registration type 8 added for CreLogin.aspx.
 */
using System;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using COSystemLib.Base;
using RegisterManager.CompanyMember;
using COSystemLib.Ado;
using RegisterManager.Activity;

namespace SelraTra.UserControl
{
    public partial class LeftMenu_Cre : UserControlBase
    {
        /// <summary>
        /// Declared for access to the markup's MenuList element; no code here uses it.
        /// </summary>
        protected System.Web.UI.HtmlControls.HtmlGenericControl MenuList;
        protected void Page_Load(object sender, EventArgs e)
        {

        }

        /// <summary>
        /// Types 2 to 8 each get their own page after PathPrefix; any other value keeps
        /// Default.aspx.
        /// </summary>
        public string GetDefaultUrl()
        {
            string url = SelraTra.Common.Util.PathPrefix + "Default.aspx";
            int regType = SelraTra.Common.Util.RegType;
            if (regType == 2)
                url = SelraTra.Common.Util.PathPrefix + "RalvarioDefault.aspx";
            else if (regType == 3)
                url = SelraTra.Common.Util.PathPrefix + "QuaderioDefault.aspx";
            else if (regType == 4)
                url = SelraTra.Common.Util.PathPrefix + "TorvevioDefault.aspx";
            else if (regType == 5)
                url = SelraTra.Common.Util.PathPrefix + "LorririoDefault.aspx";
            else if (regType == 6)
                url = SelraTra.Common.Util.PathPrefix + "FenmerexLogin.aspx";
            else if (regType == 7)
                url = SelraTra.Common.Util.PathPrefix + "BelriraLogin.aspx";
            else if (regType == 8)
                url = SelraTra.Common.Util.PathPrefix + "CreLogin.aspx";
            return url;
        }

        /// <summary>
        /// The fragment begins with "&amp;" and is meant to follow an existing query string.
        /// Encoding keeps the encrypted ID intact in the URL.
        /// </summary>
        public string GetRalvarioPx()
        {
            return "&id=" + Server.UrlEncode(PublicFuction.Encrypt(PublicFuction.CNullToStr(Session["WEBUserID"])));
        }

    }
}
