/*
 * Reads two query values for the page markup. jumptype is taken in OnInit when present, and origin
 * is decoded from Base64 as UTF-8 on every load. hidId, hidApplyGood and webResourceActivityID are
 * declared for the markup and are not set here.
 */
using System;
using System.Web;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using COSystemLib;
using COSystemLib.Ado;
using COSystemLib.Base;
using RalleDex;
using RalleDex.SelraTra.Common;
namespace SelraTra.CreditManage
{
    public partial class ProjectAudit : SelraTra.Common.BasePage
    {
        protected string webResourceActivityID;
        protected HtmlInputHidden hidId;
        protected HtmlInputHidden hidApplyGood;
        protected string origin = "";//来自
        protected string jumptype = "";//跳转类型

        protected override void OnInit(EventArgs e)
        {
            // jumptype stays empty when the query value is missing or empty.
            if (!string.IsNullOrEmpty(Request.QueryString["jumptype"]))
            {
                jumptype = Request.QueryString["jumptype"];
            }
        }
        protected void Page_Load(object sender, EventArgs e)
        {
            origin = RalleDex.SelraTra.Common.HelpFunction.DecodeBase64("utf-8", Request.QueryString["origin"]);
        }
    }
}
