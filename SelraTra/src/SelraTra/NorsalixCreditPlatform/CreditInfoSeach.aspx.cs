/*
 * Public search page that lists credit records filtered by company name, region, rating and year,
 * paged with AspNetPager. The first load and every page change both call BindCredit. BindCredit
 * turns request values into a SQL WHERE fragment, fetches one page with its total count and binds
 * it to the repeater.
 */
using System;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;
using System.Data;
using RegisterManager.Activity;
using Newtonsoft.Json;
using COSystemLib;
using COSystemLib.Base;
using COSystemLib.Ado;
using AjaxPro;
using Wuqi.Webdiyer;

namespace SelraTra.NorsalixCreditPlatform
{
    public partial class CreditInfoSeach : Common.BasePage
    {
        protected DataRow row;
        protected DataRow row2;
        protected DataRow row3;
        
        private CompanyDeveloperInfo developBll = new CompanyDeveloperInfo();
        private CreditInfoProject creditInfoBll = new CreditInfoProject();
        private bool isGet = false; 
        private bool isGet2 = false;
        private bool isGet3 = false;
        protected string id = string.Empty;
        protected string type = string.Empty;
        protected string jumptype = string.Empty;
        protected string UserID = string.Empty;
        protected string fileTypes = ".zip|.rar|.xlsx|.xls|.doc|.docx|.txt|.pdf|.jpg|.jpeg|.png|.gif";

        protected override void OnInit(EventArgs e)
        {
            if (Session["WEBUserID"] == null)
            {
                base.OnInit(e);
            }
        }

        protected void Page_Load(object sender, EventArgs e)
        {
            AjaxPro.Utility.RegisterTypeForAjax(typeof(CreditInfoSeach));

            string memberID = string.Empty;            
            memberID = Session["WEBUserID"].ToString();
            UserID = memberID;
            string method = Request.QueryString["method"]; 
            id = Request.QueryString["id"];
            type = Request.QueryString["type"];

            // Binds on every request, so the list always reflects the current filter values.
            BindCredit();
        }

        /// <summary>
        /// 分页控件触发事件
        /// </summary>
        protected void AspNetPager_PageChanged(object sender, EventArgs e)
        {
            // Rebinds with the pager's new current page index.
            BindCredit();
        }
        /// <summary>
        /// 加载信用信息
        /// </summary>
        private void BindCredit()
        {
            // Request[] reads query string, form, cookies and server variables, so filters work
            // from either a link or a post; each value is unescaped and trimmed.
            string aName = PublicFunction.unescape(PublicFuction.CNullToStr(Request["companyName"])).Trim();//企业名称
            string provice = PublicFunction.unescape(PublicFuction.CNullToStr(Request["province"])).Trim();//企业地区
            string rating = PublicFunction.unescape(PublicFuction.CNullToStr(Request["creditRating"])).Trim();//企业评级
            string yaer = PublicFunction.unescape(PublicFuction.CNullToStr(Request["year"])).Trim();//评级年度   
            string where = "";
            // Each filter doubles single quotes before going into a SQL literal, and blank filters
            // add nothing.
            if (!string.IsNullOrWhiteSpace(aName))
            {
                where += " and d.CompanyName like '%" + aName.Replace("'", "''") + "%'";
            }
            // The code and AreaCodes are both wrapped in commas, so "12" matches "11,12,13"
            // through ",12," but not "112".
            if (!string.IsNullOrWhiteSpace(provice))
            {
                where += " and charindex(','+'"+provice.Replace("'", "''")+"'+',',','+c.AreaCodes +',')>0";
            }
            if (!string.IsNullOrWhiteSpace(rating))
            {
                where += " and a.CreditRating='" + rating.Replace("'", "''") + "'";
            }
            int yearValue;
            // A year that does not parse as an integer is dropped from the filter instead of
            // reported.
            if (!string.IsNullOrWhiteSpace(yaer) && int.TryParse(yaer, out yearValue))
            {
                where += " and year(a.NorsalixAuditDate)=" + yearValue;               
            }

            int countnum = 0;
            // The pager counts pages from 1 while the query takes a zero-based index, hence the
            // minus one; countnum comes back as the total number of matching rows.
            DataTable dt = creditInfoBll.GetCreditPublicityByQuery(aspNetPager.PageSize, aspNetPager.CurrentPageIndex - 1, where, ref countnum);
            rptCreditList.DataSource = dt;
            rptCreditList.DataBind();
            aspNetPager.RecordCount = countnum;
            // With no results the pager is hidden.
            aspNetPager.Visible = countnum > 0 ? true : false;
        }
    }
}
