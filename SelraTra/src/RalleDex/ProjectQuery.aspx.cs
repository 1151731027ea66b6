/*
 * Lists registered company projects whose activity has status 5 and whose project status is 1,
 * twenty rows per page, optionally filtered by company name and project name. bindProject numbers
 * the matching rows with ROW_NUMBER, ordered by the first four characters of the resource title
 * (exposed as CreateYear) descending and then by FinalTotal descending. It keeps one page's window
 * of those numbers and binds it to rptNewsList. It then runs a count query with the same filters
 * so the pager knows the total. The page load, the pager event and the search click all rebind, so
 * the current text box values and page index decide each result.
 */
using System;
using System.Data;
using System.Linq;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;
using COSystemLib.Ado;
using COSystemLib.Base;
using COSystemLib;
using RalleDex.Bll;

namespace RalleDex
{
    public partial class ProjectQuery : System.Web.UI.Page
    {
        protected RalleDex.control.hotNews hotNews1;
        protected HtmlInputText proName;
        protected HtmlInputText comName;
        protected Repeater rptNewsList;
        protected Wuqi.Webdiyer.AspNetPager aspNetPager;

        Bll.Web_NewsInfo bllNews = new Bll.Web_NewsInfo();



        /// <summary>
        /// Binds on every request, postbacks included, so the list always follows the current text
        /// boxes and pager index.
        /// </summary>
        protected void Page_Load(object sender, EventArgs e)
        {
            bindProject();
        }

        public void bindProject()
        {
            // The inner select numbers every matching row, and the outer select closed at the
            // page-window line keeps one page of them. The optional filters must be appended
            // before that closing parenthesis is added.
            string sql = @" select * from 
(
select    prj.ProjectName, ROW_NUMBER() 
OVER (order by SUBSTRING( isnull(res.Title,'1999-01-01'),1,4) desc ,act.FinalTotal desc) num,
prj.ID,area .AreaName CompanyCity,com.CompanyName,act.CreRank,SUBSTRING( isnull(res.Title,'1999-01-01'),1,4) CreateYear ,FinalTotal
from register_companyproject prj
                            left join Register_CompanyDeveloperInfo com on prj.developId = com.ID

							left join system_area area on com.CompanyCity= area.AreaCode
                            left join Register_WebResourceActivity act on com.WebResourceActivityID = act.id
							left join web_resource res on act.ResourceID=res.ID
                            where act.status = 5   and prj.status=1




";

            ParameterList paras = new ParameterList();
            // Both parameters are always added, even when their filter clause is left out, and a
            // null Value is passed as an empty string.
            paras.addParameter("@ComName", System.Data.SqlDbType.NVarChar, 200, comName.Value ?? "");
            paras.addParameter("@ProName", System.Data.SqlDbType.NVarChar, 200, proName.Value ?? "");
            sql += string.IsNullOrEmpty(this.comName.Value) ? "" : " and  com.companyname like '%' + @ComName + '%' ";
            sql += string.IsNullOrEmpty(this.proName.Value) ? "" : " and  prj.ProjectName like '%' + @ProName + '%' ";

            // Page window example: with CurrentPageIndex 3 the rows kept are num 41 to 60 (num >
            // 40 and num <= 60). The size 20 is fixed here and does not read the pager's PageSize.
            sql += ") as a              where num<=" + aspNetPager.CurrentPageIndex * 20 + "  and num>" + (aspNetPager.CurrentPageIndex - 1) * 20;
            DataTable dt = new DataTable();
            DataSource.Query(sql, paras, dt);
            rptNewsList.DataSource = dt;
            rptNewsList.DataBind();

            // The pager is hidden when the current page has no rows.
            aspNetPager.Visible = dt.Rows.Count > 0;

            //查询记录总数


            sql = @"select count(prj.ID)
from register_companyproject prj
                            left
join Register_CompanyDeveloperInfo com on prj.developId = com.ID


left
join system_area area on com.CompanyCity = area.AreaCode

left
join Register_WebResourceActivity act on com.WebResourceActivityID = act.id
                            where act.status = 5  and prj.status=1";
            // The count repeats the listing's filters so the total matches the numbered rows. The
            // web_resource join is left out because the listing uses it only for ordering and the
            // year column.
            sql += string.IsNullOrEmpty(this.comName.Value) ? "" : " and  com.companyname like '%' + @ComName + '%' ";
            sql += string.IsNullOrEmpty(this.proName.Value) ? "" : " and  prj.ProjectName like '%' + @ProName + '%' ";

            // The count query gets its own ParameterList, with the same names and values as the
            // listing's.
            ParameterList countParas = new ParameterList();
            countParas.addParameter("@ComName", System.Data.SqlDbType.NVarChar, 200, comName.Value ?? "");
            countParas.addParameter("@ProName", System.Data.SqlDbType.NVarChar, 200, proName.Value ?? "");

            dt = new DataTable();
            DataSource.Query(sql, countParas, dt);
            // A count without GROUP BY always returns one row, so Rows[0] exists. The pager uses
            // this total to work out its page count.
            aspNetPager.RecordCount = int.Parse(dt.Rows[0][0].ToString());
        }

        //点击分页按钮后
        protected void AspNetPager_PageChanged(object sender, EventArgs e)
        {
            // Rebinds with the page index the pager holds when this event fires.
            bindProject();
        }
        /// <summary>
        /// 查询
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        protected void Unnamed1_Click(object sender, EventArgs e)
        {

            // Rebinds with the text box values and leaves the pager's page index as it is.
            bindProject();
        }
    }
}
