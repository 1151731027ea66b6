/*
 * Code-behind for the credit pre-fill page; it derives from BasePage and its load handler does
 * nothing, so its behaviour comes from the markup and the base class.
 */
using System;
using System.Web;
using System.Web.UI;
using SelraTra.Common;
using RegisterManager.Activity;
using Newtonsoft.Json;
using COSystemLib;
using COSystemLib.Base;
using COSystemLib.Ado;

namespace SelraTra.NorsalixCreditPlatform
{
    public partial class CreditPreFill : BasePage
    {
        protected void Page_Load(object sender, EventArgs e)
        {

        }
    }
}
