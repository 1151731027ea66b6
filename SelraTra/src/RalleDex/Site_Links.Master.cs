/*
 * Binds five link repeaters on first load, each from a Web_NewsInfo query reshaped by getTowRowDt
 * into rows of two items. rptLinks gets items of kind 7040 or its child kinds. rpt704010 through
 * rpt704040 each get GetByQueryIndex for the key of the same name. The queries run in sequence,
 * and each result is bound before dt is reused for the next.
 */
namespace RalleDex
{
    using System;
    using System.Data;
    using System.Web;
    using System.Web.UI;
    using System.Web.UI.WebControls;

    public class Site_Links : System.Web.UI.MasterPage
    {
        protected ContentPlaceHolder head;
        protected ContentPlaceHolder Main;
        protected Repeater rptLinks;
        protected Repeater rpt704010;
        protected Repeater rpt704020;
        protected Repeater rpt704030;
        protected Repeater rpt704040;

        protected void Page_Load(object sender, EventArgs e)
        {
            if (!IsPostBack)
            {
                BindLinks();
            }
        }

 
        private void BindLinks()
        {
            int Number = 0;
            Bll.Web_NewsInfo bllNewsInfo = new Bll.Web_NewsInfo();
            // ISNULL lets items with no TopPoint or OrderID sort as 0, and the b.Parent condition
            // admits child kinds of 7040 alongside the kind itself.
            DataTable dt = bllNewsInfo.GetByQuery(999, 0, " and (A.KindID=7040 or b.Parent=7040) ", "ISNULL(A.TopPoint,0) asc, ISNULL(A.OrderID,0) asc, A.PublicDate asc", out Number);
            dt = getTowRowDt(dt);
            this.rptLinks.DataSource = dt;
            this.rptLinks.DataBind();
            dt = bllNewsInfo.GetByQueryIndex(999, 0, "704010", out Number);
            dt = getTowRowDt(dt);
            this.rpt704010.DataSource = dt;
            this.rpt704010.DataBind();
            dt = bllNewsInfo.GetByQueryIndex(999, 0, "704020", out Number);
            dt = getTowRowDt(dt);
            this.rpt704020.DataSource = dt;
            this.rpt704020.DataBind();
            dt = bllNewsInfo.GetByQueryIndex(999, 0, "704030", out Number);
            dt = getTowRowDt(dt);
            this.rpt704030.DataSource = dt;
            this.rpt704030.DataBind();
            dt = bllNewsInfo.GetByQueryIndex(999, 0, "704040", out Number);
            dt = getTowRowDt(dt);
            this.rpt704040.DataSource = dt;
            this.rpt704040.DataBind();
      }

        /// <summary>
        /// 链接分成每行2个
        /// </summary>
        private static DataTable getTowRowDt(DataTable cdt)
        {
            // Builds a new table whose string columns NewsTitle, NewsID and NewsImgUrl, plus the
            // same names suffixed 2, take two input rows per output row. With 4 input rows the
            // loop runs for j = 0 and 1, since (4-1)/2 is 1, giving (0,1) and (2,3). With 1 row it
            // gives one row whose second set is DBNull. An empty input still adds one all-DBNull
            // row.
            DataTable dt = new DataTable();
            dt.Columns.Add("NewsTitle", typeof(string));
            dt.Columns.Add("NewsID", typeof(string));
            dt.Columns.Add("NewsImgUrl", typeof(string));
            dt.Columns.Add("NewsTitle2", typeof(string));
            dt.Columns.Add("NewsID2", typeof(string));
            dt.Columns.Add("NewsImgUrl2", typeof(string));
            int i=cdt.Rows.Count;
            for (int j = 0; j <= (cdt.Rows.Count - 1) / 2; j++)
            {
                DataRow newRow = dt.NewRow();
                if (i > (j * 2))
                {
                    newRow["NewsTitle"] = cdt.Rows[j * 2]["NewsTitle"];
                    newRow["NewsID"] = cdt.Rows[j * 2]["NewsID"];
                    newRow["NewsImgUrl"] = cdt.Rows[j * 2]["NewsImgUrl"];
                }
                // Only a pair with a second input row fills the suffixed columns; a trailing
                // single row leaves them DBNull.
                if (i > (j * 2 + 1))
                {
                    newRow["NewsTitle2"] = cdt.Rows[j * 2 + 1]["NewsTitle"];
                    newRow["NewsID2"] = cdt.Rows[j * 2 + 1]["NewsID"];
                    newRow["NewsImgUrl2"] = cdt.Rows[j * 2 + 1]["NewsImgUrl"];
                }
                dt.Rows.Add(newRow);
            }
            return dt;
        }


    }
}
