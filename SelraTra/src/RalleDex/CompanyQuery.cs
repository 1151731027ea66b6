/*
 * A web page that lists companies from Register_CompanyDeveloperInfo whose linked activity has
 * status 5, twenty per page. The list can be filtered by part of the company name and by an exact
 * CreRank. Every load, page change and button click calls bindProject. That method runs one query
 * for the current page's rows and a second count query with the same filters for the pager's
 * RecordCount.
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

using COSystemLib.Base;
using COSystemLib.Log;
using COSystemLib;
using Aspose.Words;


using Wuqi.Webdiyer;
using RalleDex.Bll;

namespace RalleDex
{
    public class CompanyQuery : System.Web.UI.Page
    {
        protected RalleDex.control.hotNews hotNews1;
        protected HtmlInputText comName;
        protected HtmlInputText CreRank;
        protected Repeater rptNewsList;
        protected AspNetPager aspNetPager;

        private RalleDex.Bll.Web_NewsInfo bllNews = new RalleDex.Bll.Web_NewsInfo();
        protected void Page_Load(object sender, EventArgs e)
        {
            // Binding runs on every request, postbacks included, so the filter values entered in
            // comName and CreRank are applied whenever the page is posted.
            bindProject();
        }

        /// <summary>
        /// 绑定查询的结果集
        /// </summary>
        public void bindProject()
        {
            // ROW_NUMBER ranks rows by the first four characters of the resource Title,
            // descending, then by FinalTotal, descending. A missing title sorts as the first four
            // characters of the literal fallback.
            string sql = " select * from \r\n"
            + "(\r\n"
            + "\r\n"

             + "select  com.ID,com.CompanyName,act.CreRank,SUBSTRING( isnull(res.Title,'1999-01-01'),1,4) CreateYear,\r\n"


                    + "ROW_NUMBER() OVER (order by SUBSTRING( isnull(res.Title,'1999-01-01'),1,4)  desc ,act.FinalTotal desc) num\r\n"
                       + "			from  Register_CompanyDeveloperInfo com \r\n"

                            + "left join Register_WebResourceActivity act on com.WebResourceActivityID = act.id\r\n"

                    + "			left join web_resource res on act.ResourceID=res.ID\r\n"
                            + "where act.status = 5";
            ParameterList pl = new ParameterList();
            sql += string.IsNullOrEmpty(comName.Value) ? "" : " and     com.companyname like @comName ";
            sql += string.IsNullOrEmpty(CreRank.Value) ? "" : " and  act.CreRank = @CreRank ";
            if (!string.IsNullOrEmpty(comName.Value))
                pl.addParameter("@comName", System.Data.SqlDbType.NVarChar, comName.Value.Length + 2, "%" + comName.Value + "%");
            if (!string.IsNullOrEmpty(CreRank.Value))
                pl.addParameter("@CreRank", System.Data.SqlDbType.NVarChar, CreRank.Value.Length, CreRank.Value);

            // The page window on num: page 3 keeps num 41 to 60, that is num<=60 and num>40.
            sql = sql + ") as a              where num<=" + aspNetPager.CurrentPageIndex * 20 + "  and num>" + (aspNetPager.CurrentPageIndex-1)*20;


            DataTable dt = new DataTable();
            COSystemLib.DataSource.Query(sql, pl, dt);

            rptNewsList.DataSource = dt;

            rptNewsList.DataBind();

            aspNetPager.Visible = dt.Rows.Count > 0;

            sql = "	select  count(com.ID)\r\n"
                       + "			from  Register_CompanyDeveloperInfo com \r\n"

                            + "left join Register_WebResourceActivity act on com.WebResourceActivityID = act.id\r\n"
                            + "where act.status = 5";
            sql += string.IsNullOrEmpty(comName.Value) ? "" : " and     com.companyname like @comName ";
            sql += string.IsNullOrEmpty(CreRank.Value) ? "" : " and  act.CreRank = @CreRank ";

            dt = new DataTable();
            // The same ParameterList serves both queries; this works because both queries add the
            // same optional conditions.
            COSystemLib.DataSource.Query(sql, pl, dt);

            // A Count query always returns one row, so Rows[0] exists.
            aspNetPager.RecordCount = int.Parse(dt.Rows[0][0].ToString());
        }

        protected void AspNetPager_PageChanged(object sender, EventArgs e)
        {
            bindProject();
        }

        protected void Unnamed1_Click(object sender, EventArgs e)
        {
            bindProject();
        }
    }
}
