/*
 * Fills four protected tables, one for each of kinds 107001 to 107004. Each call passes GetByQuery
 * the values 5 and 0, and orders the rows by newest PublicDate, then createdate, then TopPoint and
 * OrderID. This runs on every request, postbacks included.
 */
using System;
using System.Data;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using RalleDex.Bll;
using COSystemLib;
using COSystemLib.Ado;
using COSystemLib.Base;

namespace RalleDex
{
    public class CreditLst : System.Web.UI.Page
    {
        Web_NewsInfo bllNews = new Web_NewsInfo();

		protected DataTable dt107001 = new DataTable();
		protected DataTable dt107002 = new DataTable();
		protected DataTable dt107003 = new DataTable();
		protected DataTable dt107004 = new DataTable();
        /// <summary>
        /// Receives the total from each GetByQuery call; each call overwrites the previous value.
        /// </summary>
        int count;
   
        protected void Page_Load(object sender, EventArgs e)
        {
			 dt107001 = bllNews.GetByQuery(5, 0, "and A.KindId = 107001", " a.PublicDate desc,a.createdate desc,ISNULL(a.TopPoint,0) asc,ISNULL(a.OrderID,0) asc", out count);
            dt107002 = bllNews.GetByQuery(5, 0, "and A.KindId = 107002", " a.PublicDate desc,a.createdate desc,ISNULL(a.TopPoint,0) asc,ISNULL(a.OrderID,0) asc", out count);
            dt107003 = bllNews.GetByQuery(5, 0, "and A.KindId = 107003", " a.PublicDate desc,a.createdate desc,ISNULL(a.TopPoint,0) asc,ISNULL(a.OrderID,0) asc", out count);
            dt107004 = bllNews.GetByQuery(5, 0, "and A.KindId = 107004", " a.PublicDate desc,a.createdate desc,ISNULL(a.TopPoint,0) asc,ISNULL(a.OrderID,0) asc", out count);
        }

       
    }
}
