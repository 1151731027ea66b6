/*
 * Loads one Register_WebResourceActivity row, joined with its resource title, by the "id" query
 * value and exposes it as dr for the markup to render. dr stays null when no row matches, and also
 * on postbacks because the load runs only on the first request.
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
using COSystemLib.Base;
using COSystemLib;
using SelraTra.Common;
using RalleDex;

namespace SelraTra.CreditManage
{
    public partial class Score : SelraTra.Common.BasePage
    {
        protected DataRow dr;
        protected SelraTra.UserControl.LeftMenu_Cre LeftMenu1;
        protected void Page_Load(object sender, EventArgs e)
        {
            if (!IsPostBack)
            {
                getScore();
            }
        }
        private void getScore()
        {
            DataTable dt = new DataTable();
            // The id is converted with CNullToInt64 before it is joined into the SQL text.
            string sql = @"select  a.*,b.Title from Register_WebResourceActivity a 
                        left join WEB_Resource b  on  a.ResourceID=b.id 
                        where a.id =" + PublicFuction.CNullToInt64(Request.QueryString["id"]);
            DataSource.Query(sql, null, dt);
            if (dt.Rows.Count > 0)
            {
                dr = dt.Rows[0];
            }
        }
    }
}
