/*
 * Copies the shared Common.Util.RegType value into the hidden field hidRegType on every load, so
 * the rendered form carries it.
 */
using System;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using COSystemLib.Ado;
using COSystemLib.Base;
using SelraTra.UserControl;

namespace SelraTra.Association
{
    public class GyNotice : System.Web.UI.Page
    {
        protected System.Web.UI.HtmlControls.HtmlInputHidden hidRegType;

        protected void Page_Load(object sender, EventArgs e)
        {
            hidRegType.Value = Common.Util.RegType.ToString();
        }
    }
}
