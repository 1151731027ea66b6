/*
 * Shows one member's points records, ten per page, for the member ID and Term in the query string.
 * The page index is kept in Session["PageIndex"]. It is reset to "1" on the first load and changed
 * by Next and Last before each call to bindData. bindData passes the index to
 * Register_SearchIntegral and binds the first returned table. GetCssStr highlights rows that
 * belong to the signed-in member.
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
    public partial class Detail : SelraTra.Common.BasePage
    {
        protected SelraTra.UserControl.LeftMenu LeftMenu1;
        protected HtmlForm Form1;
        protected Label pagenum;
        protected LinkButton LinkButton1;
        protected LinkButton nextPage;
        protected Repeater rptIntegral;

        protected string sorce = "无";//积分
        protected string rank = "无";//排名
        protected string rank2 = "无";//排名
        protected void Page_Load(object sender, EventArgs e)
        {
            if (!this.Page.IsPostBack)
            {
                // Detail1 uses the same session key, so opening either page resets the page index
                // shared by both.
                Session["PageIndex"] = "1";
                bindData();
            }
        }
        private void bindData()
        {
            // The label shows the same page index that is sent to the procedure.
            pagenum.Text = Session["PageIndex"].ToString();
            string sql = "select companyname from register_companymember with(nolock) where memberid =@MemberID";
            ParameterList memberParas = new ParameterList();
            memberParas.addParameter("@MemberID", System.Data.SqlDbType.NVarChar, 50, PublicFuction.CNullToStr(Request.QueryString["ID"]));
            DataTable dt = new DataTable();
            DataSource.Query(sql, memberParas, dt);


            ParameterList paras = new ParameterList();
            // The raw query values are given to BigInt and NVarChar parameters, so the conversion
            // is left to the data layer.
            paras.addParameter("@MemberID", System.Data.SqlDbType.BigInt, 0, Request.QueryString["ID"]);
            paras.addParameter("@PageSize", System.Data.SqlDbType.BigInt, 0, 10);
            // The index passed here starts at 1 and comes straight from the session.
            paras.addParameter("@PageIndex", System.Data.SqlDbType.BigInt, 0, Session["PageIndex"]);
            paras.addParameter("@YearTerm", System.Data.SqlDbType.NVarChar, 20, Request.QueryString["Term"]);
            DataSet ds = new DataSet();
            DataSource.RunProc("Register_SearchIntegral", paras, ds);
            rptIntegral.DataSource = ds.Tables[0];
            rptIntegral.DataBind();
        }
        /// <summary>
        /// 排序着色
        /// </summary>
        /// <param name="oMemberID"></param>
        /// <returns></returns>
        protected string GetCssStr(object oMemberID)
        {
            if (PublicFuction.CNullToStr(oMemberID) == WEBUserID)
            {
                return " class='select' ";
            }
            return "";
        }
        protected void Next(object sender, EventArgs e)
        {
            // Next has no upper limit here. The index keeps rising as long as the session holds
            // it.
            Session["PageIndex"] = int.Parse(Session["PageIndex"].ToString()) + 1;
            bindData();
        }
        protected void Last(object sender, EventArgs e)
        {
            Session["PageIndex"] = int.Parse(Session["PageIndex"].ToString()) - 1;
            // Last clamps at 1. From page 1 the subtraction gives 0, which is reset to "1". After
            // the subtraction the session holds an int, so ToString yields "0" for the comparison.
            if (Session["PageIndex"].ToString() == "0") Session["PageIndex"] = "1";
            bindData();
        }
    }
}
