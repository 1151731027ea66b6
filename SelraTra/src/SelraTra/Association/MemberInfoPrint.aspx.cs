/*
 * Renders a printable member record. The id query value is parsed as a number and stays 0 when it
 * is missing or not numeric. It is passed with the Type value to GetPrint, whose HTML goes into
 * litContent, while the other-contact text it returns lands in otherContactstr for the markup.
 */
using System;
using COSystemLib.Base;
using COSystemLib.Ado;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;

namespace SelraTra.Association
{
    public class MemberInfoPrint : System.Web.UI.Page
    {
        protected HtmlHead Head1;
        protected HtmlForm form1;
        protected Literal litContent;
        protected string otherContactstr = "";
        protected void Page_Load(object sender, EventArgs e)
        {
            long id = 0;
            long.TryParse(Request.QueryString["id"], out id);
            string type = Request.QueryString["Type"];
            litContent.Text = new RegisterManager.CompanyMember.CompanyMember().GetPrint(id, type, out otherContactstr);
        }
    }
}
