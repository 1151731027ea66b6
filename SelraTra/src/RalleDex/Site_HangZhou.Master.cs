/*
 * On first load BindLinks fetches link items for a parent kind, then for four index keys, all
 * through Web_NewsInfo. Each result passes through getTowRowDt, which packs the rows two to an
 * output row. getTowRowDt is static and builds a new table, leaving its input untouched.
 */
namespace RalleDex
{
    using System;
    using System.Data;
    using System.Web;
    using System.Web.UI;
    using System.Web.UI.HtmlControls;
    using System.Web.UI.WebControls;

    public class Site_HangZhou : System.Web.UI.MasterPage
    {
        protected ContentPlaceHolder head;
        protected HtmlForm form1;
        protected RalleDex.control.siteTop_HangZhou siteTop1;
        protected ContentPlaceHolder Main;
        protected RalleDex.control.siteBottom_Hang siteBottom1;
        protected ContentPlaceHolder footer;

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
            // The b.Parent condition admits child kinds of 7040 alongside the kind itself, and
            // ISNULL sorts a missing TopPoint or OrderID as 0.
            DataTable dt = bllNewsInfo.GetByQuery(999, 0, " and (A.KindID=7040 or b.Parent=7040) ", "ISNULL(A.TopPoint,0) asc, ISNULL(A.OrderID,0) asc, A.PublicDate asc", out Number);
            dt = getTowRowDt(dt);
            dt = bllNewsInfo.GetByQueryIndex(999, 0, "704010", out Number);
            dt = getTowRowDt(dt);
            dt = bllNewsInfo.GetByQueryIndex(999, 0, "704020", out Number);
            dt = getTowRowDt(dt);
            dt = bllNewsInfo.GetByQueryIndex(999, 0, "704030", out Number);
            dt = getTowRowDt(dt);
            dt = bllNewsInfo.GetByQueryIndex(999, 0, "704040", out Number);
            dt = getTowRowDt(dt);
      }

        /// <summary>
        /// Output row j holds input rows 2j and 2j+1 in two column sets, and the loop runs
        /// (n-1)/2+1 times with integer division. For 5 input rows it yields 3 rows: (0,1), (2,3)
        /// and (4, none), the last with DBNull in NewsTitle2, NewsID2 and NewsImgUrl2. For 0 rows,
        /// (0-1)/2 truncates to 0 in C#, so one row with every column DBNull is still added.
        /// </summary>
        private static DataTable getTowRowDt(DataTable cdt)
        {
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
                // i is the input count; these guards stop a read past the last input row when the
                // count is odd or zero.
                if (i > (j * 2))
                {
                    newRow["NewsTitle"] = cdt.Rows[j * 2]["NewsTitle"];
                    newRow["NewsID"] = cdt.Rows[j * 2]["NewsID"];
                    newRow["NewsImgUrl"] = cdt.Rows[j * 2]["NewsImgUrl"];
                }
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
