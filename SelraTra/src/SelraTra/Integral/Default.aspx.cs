/*
 * Shows points rankings for the signed-in member's company. On the first load bindData fills the
 * year dropdown with every year from a fixed first year up to the current one, then calls Grid.
 * Grid finds the member's company name, runs Register_GetIntegralTotal, binds the rows and copies
 * the member's own ranking and IntegralSum into rank and sorce. The search button reruns Grid with
 * the chosen year, and GetCssStr marks the member's own row.
 */
using System;
using System.Data;
using System.Linq;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using COSystemLib;
using COSystemLib.Base;
using SelraTra.Common;

namespace SelraTra.Integral
{
    public partial class Default : SelraTra.Common.BasePage
    {
        protected SelraTra.UserControl.LeftMenu LeftMenu1;
        protected HtmlForm Form1;
        protected HtmlSelect year;
        protected CheckBox CheckBox1;
        protected Button search;
        protected Repeater rptIntegral;

        /// <summary>
        /// Both keep "无" when the member is not among the returned rows.
        /// </summary>
        protected string sorce = "无";//积分
        protected string rank = "无";//排名

        protected void Page_Load(object sender, EventArgs e)
        {
            if (!this.Page.IsPostBack)
            {
                bindData();
            }
        }
        private void bindData()
        {

            DataTable dt1 = new DataTable();
            dt1.Columns.Add("year");
            dt1.Columns.Add("value");


            // The first option has an empty value, so choosing it sends an empty YearTerm, just as
            // the first load does.
            dt1.Rows.Add("—请选择—", "");
            for (int i = 2017; i <= DateTime.Now.Year; i++)
            {
                // Each year is both the option text and its value.
                dt1.Rows.Add(i, i);
            }

            year.DataTextField = "year";
            year.DataValueField = "value";
            year.DataSource = dt1;
            year.DataBind();
            Grid("");
        }
        /// <summary>
        /// 查询积分
        /// </summary>
        private void Grid(string year)
        {
            string sql = "select companyname from register_companymember where memberid =@MemberID";
            ParameterList memberParas = new ParameterList();
            // Requires Session["WEBUserID"] to be set, because ToString is called on it directly.
            memberParas.addParameter("@MemberID", System.Data.SqlDbType.NVarChar, 50, Session["WEBUserID"].ToString());
            DataTable dt = new DataTable();
            DataSource.Query(sql, memberParas, dt);
            string CompanyName = dt.Rows.Count == 0 ? "" : dt.Rows[0][0].ToString();
            DataTable dt1;
            // A member with no company name gets an empty table, so nothing is listed and rank and
            // sorce stay "无".
            if (!string.IsNullOrEmpty(CompanyName))
            {
                ParameterList paras = new ParameterList();
                // When CheckBox1 is checked, an empty member name is sent instead of the company
                // name.
                paras.addParameter("@MemberName", System.Data.SqlDbType.NVarChar, 20, CheckBox1.Checked ? "" : CompanyName);
                paras.addParameter("@YearTerm", System.Data.SqlDbType.NVarChar, 20, year);
                // Page size 999 at page index 1 fetches up to 999 rows in a single call.
                paras.addParameter("@PageSize", System.Data.SqlDbType.Int, 0, 999);
                paras.addParameter("@PageIndex", System.Data.SqlDbType.Int, 0, 1);
                DataSet ds = new DataSet();
                DataSource.RunProc("Register_GetIntegralTotal", paras, ds);
                dt1 = ds.Tables[0];
            }
            else
            {
                dt1 = new DataTable();
            }
            foreach (var item in dt1.Rows)
            {
                DataRow dr = (DataRow)item;
                // The row whose Memberid equals WEBUserID supplies rank and sorce. If several rows
                // match, the last one wins.
                if (dr["Memberid"].ToString() == WEBUserID)
                {
                    rank = dr["ranking"].ToString();
                    sorce = dr["IntegralSum"].ToString();
                }
            }
            rptIntegral.DataSource = dt1;
            rptIntegral.DataBind();
        }

        /// <summary>
        /// 排序着色
        /// </summary>
        /// <param name="oMemberID"></param>
        /// <returns></returns>
        protected string GetCssStr(object oMemberID)
        {
            // Returns a class attribute for the current member's row and an empty string for all
            // other rows.
            if (PublicFuction.CNullToStr(oMemberID) == WEBUserID)
            {
                return " class='select' ";
            }
            return "";
        }
        protected void search_Click(object sender, EventArgs e)
        {
            // year.Value is the selected option's value, which is empty for the first option.
            Grid(year.Value);
        }
    }
}
