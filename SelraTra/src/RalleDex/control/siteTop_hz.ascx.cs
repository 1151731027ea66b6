/*
 * Header control that chooses its background image from the top-ranked resource of kind 9901 and
 * exposes TopBGURL and a login flag to its markup. BindInfo serves the lookup from the application
 * cache, calling getNewsByTypeID only on a miss, and keeps the default image path unless a row
 * supplies a non-empty NewsImgUrl.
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
using RalleDex.Bll;

namespace RalleDex.control
{
    public partial class siteTop_hz : System.Web.UI.UserControl
    {
        Web_NewsInfo bllNews = new Web_NewsInfo();
        protected string TopBGURL = "/NewImg/TopBG.png";//头部图片链接
        protected void Page_Load(object sender, EventArgs e)
        {
            if (!IsPostBack)
            {
                BindInfo();
            }
        }

        public int IsLogin
        {
            get
            {
                if (Session != null && Session["MemberID"] != null)
                {
                    return 1;
                }
                else
                { return 0; }
            }
        }

        private void BindInfo()
        {
            DataTable dt = new DataTable();
            // The cache key is shared by every request in the application. An empty result is
            // cached as well, so a missing image keeps the default path until the entry expires.
            if (Cache["HangZhouTopData"] == null)
            {
                dt = getNewsByTypeID(9901);//资讯头部背景 9901
                // The expiry is absolute, ten minutes from now, with no sliding window, so
                // repeated reads do not extend it.
                DateTime time = DateTime.Now.AddMinutes(10);
                Cache.Insert("HangZhouTopData", dt, null, time, System.Web.Caching.Cache.NoSlidingExpiration);
            }
            else
            {
                dt = (DataTable)Cache["HangZhouTopData"];
            }
            if (dt != null && dt.Rows.Count > 0)
            {
                if (!string.IsNullOrEmpty(dt.Rows[0]["NewsImgUrl"].ToString()))
                {
                    // Only the first row is used, and the stored path gets a leading slash. For
                    // example, "upload/top.png" becomes "/upload/top.png".
                    TopBGURL = "/" + dt.Rows[0]["NewsImgUrl"].ToString();
                }
            }
        }

        /// <summary>
        /// 根据分类获取数据列表
        /// </summary>
        /// <param name="typeID">分类ID（一级分类）</param>
        /// <returns></returns>
        public DataTable getNewsByTypeID(int typeID)
        {
            // The empty table is handed to DataSource.Query to be filled and is then returned as
            // is.
            DataTable dt = new DataTable();
            // Selects the single WEB_Resource row of the given kind, ranked by TopPoint, then
            // OrderID, then PublicDate, all descending. Its own ImageUrl becomes NewsImgUrl. When
            // that is null or empty, the largest System_File URL for its ImgFileID is used
            // instead. The News-prefixed aliases give the result the column names read elsewhere,
            // such as NewsImgUrl.
            string strSql = "select top 1 a.*,a.Title as NewsTitle,a.ResourceId as NewsID,a.KindID as NewsClassID,a.PublicDate as NewsDate,a.URL as NewsOutLink\r\n                            ,case  when isnull(a.ImageUrl,'')='' then b.URL else a.ImageUrl end as NewsImgUrl  \r\n                            from  (select top 1 * from WEB_Resource with(nolock)\r\n                            where KindId ='" + typeID + @"'
                            order by TopPoint desc,OrderID desc, PublicDate desc
                            ) a
                            left join (
		                            select FileID,Max(URL) URL from System_File with(nolock) 
		                            group by FileID
                                ) b on b.FileID=a.ImgFileID";

            DataSource.Query(strSql, null, dt);
            return dt;
        }
    }
}
