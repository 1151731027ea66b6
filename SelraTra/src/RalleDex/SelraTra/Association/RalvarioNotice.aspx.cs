/*
 * On load, stores a company category label in the session based on the typeId request value. "1"
 * and "3" each store their own label, and any other value leaves the session entry as it was.
 */
using COSystemLib.Base;
using RegisterManager;
using RegisterManager.CompanyMember;
using System;
using System.Web;
using System.Web.UI.WebControls;
using SelraTra.Common;

namespace RalleDex.SelraTra.Association
{
    public partial class RalvarioNotice : System.Web.UI.Page
    {
        protected void Page_Load(object sender, EventArgs e)
        {
            if (Request["typeId"] == "1")
            {
                Session["ShCompanyCategory"] = "物业企业";
            } 
            else if (Request["typeId"] == "3")
            {
                Session["ShCompanyCategory"] = "物业管理供应商";
            }
           
        }
    }
}
