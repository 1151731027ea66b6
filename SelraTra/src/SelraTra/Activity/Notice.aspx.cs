/*
 * Page whose load handler is empty, so it relies entirely on BasePage.
 */
namespace SelraTra.Activity
{
    using System;
    using SelraTra.Common;

    public class Notice : BasePage
    {
        protected void Page_Load(object sender, EventArgs e)
        {
        }
    }
}
