/*
 * Backs a consent page for a survey. The markup reads the company name and general manager from
 * properties. Each button stores its answer text for the session's member through
 * InvestPlan.SaveInvestResult, then sends a script that alerts the outcome and returns to
 * Default.aspx after two seconds.
 */
using RegisterManager.CompanyMember;
using System;
using WyglClass.Invest;
using COSystemLib.Base;

namespace RalleDex.SelraTra
{
    public partial class InvestPage : System.Web.UI.Page
    {
       
        public string CompanyName
        {
            get
            {
                return PublicFuction.CNullToStr(Session["MemberName"]);
            }
        }
        public string GeneralManager
        {
            get
            {
                CompanyMember cm = new CompanyMember();
                // Queries CompanyMember again on every read, using the session's WEBUserID.
                string generalManager = cm.GetGeneralManager(PublicFuction.CNullToStr(Session["WEBUserID"]));
                return generalManager;
            }
        }

        protected void Page_Load(object sender, EventArgs e)
        {
                       
        }

        //同意
        protected void agree_Click(object sender, EventArgs e)
        {
            string value = "同意";
            string memberId = PublicFuction.CNullToStr(Session["WebUserID"]);
            ReturnCode rc = new InvestPlan().SaveInvestResult(value, memberId);
            // Either code 0 or ReturnCode.Success counts as saved; any other code shows the
            // failure text.
            string toastMsg = rc.Code == 0 || rc.Code == ReturnCode.Success ? "感谢您的参与，2s后跳转至服务平台！" : "参与失败，请联系管理员！" ;
            Response.Write("<script type=\"text/javascript\">alert('" + toastMsg + "');setTimeout(function () {window.location = 'Default.aspx';}, 2000)</script>");
            // End stops the page, so only the script is sent to the browser.
            Response.End();
        }

        //不同意
        protected void disagree_Click(object sender,EventArgs e)
        {
            string value = "不同意";
            string memberId = PublicFuction.CNullToStr(Session["WebUserID"]);
            ReturnCode rc = new InvestPlan().SaveInvestResult(value, memberId);
            string toastMsg = rc.Code == 0 || rc.Code == ReturnCode.Success ? "感谢您的参与，2s后跳转至服务平台！" : "参与失败，请联系管理员！";
            Response.Write("<script type=\"text/javascript\">alert('" + toastMsg + "');setTimeout(function () {window.location = 'Default.aspx';}, 2000)</script>");
            Response.End();
        }
    }
}
