/*
 * Home page code-behind that only exposes the system parameter value ExamUrl to its markup.
 */
using System;
using System.Web;
using SelraTra.Common;
using COSystemLib;
using COSystemLib.Ado;
using COSystemLib.Base;

namespace SelraTra.NorsalixCreditPlatform
{
    public partial class HomePage : BasePage
    {
        /// <summary>
        /// Read from SystemParamValue each time the page object is created, once per request.
        /// </summary>
        public string ExamUrl = new SystemParamValue().getParamValue("10403015", "9");
        protected void Page_Load(object sender, EventArgs e)
        {

        }
    }
}
