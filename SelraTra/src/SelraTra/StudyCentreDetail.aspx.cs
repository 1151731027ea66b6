/*
 * Study-centre detail page: it registers the StudyCentre type for AjaxPro calls and hands the
 * MemberServices value from BasePage to both left menu controls, LeftMenu1 and HfLeftMenu1.
 */
using System;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using RegisterManagerLib;
using RegisterManager.Activity;
using AjaxPro;



namespace SelraTra
{
    public partial class StudyCentreDetail : SelraTra.Common.BasePage
    {
        protected void Page_Load(object sender, EventArgs e)
        {
            AjaxPro.Utility.RegisterTypeForAjax(typeof(StudyCentre));
            LeftMenu1.MemberServices = MemberServices;
            HfLeftMenu1.MemberServices = MemberServices;
            
        }
    }
}
