/*
 * Turns the first-ranked item of kind 1012, or of a direct child kind, into banner fields for the
 * markup: IsShow, an image path in StrUrl and an optional link attribute string in StrHref.
 * getNewsByTypeID fetches the row. GetImageUrl resolves its image from a file record or from the
 * row's own URL. Page_Load then adds the leading slash and builds the link. These fields are set
 * only on the first request, so on a postback they keep their defaults.
 */
namespace RalleDex
{
    using System;
    using System.Web;
    using System.Web.UI;
    using COSystemLib;
    using COSystemLib.Base;
    using COSystemLib.Ado;
    using System.Data;
    using System.Web.UI.WebControls;

    /// <summary>
    /// Banner frame like Site, but it takes only the top item of kind 1012 and has no search button
    /// text.
    /// </summary>
    public class Site_Jn : System.Web.UI.MasterPage
    {
        /// <summary>
        /// IsShow is set to 0 only when a row exists but yields no image URL.
        /// </summary>
        protected int IsShow = 1;
        protected string StrUrl = "";
        protected string StrHref = "";
        
        protected void Page_Load(object sender, EventArgs e)
        {
            if (!IsPostBack)
            {
                BindVoice();
                DataTable dt = getNewsByTypeID(1012, 1);
                // Here one row is enough to drive the banner. With none, IsShow stays 1 and StrUrl
                // stays empty.
                if (dt.Rows.Count > 0)
                {
                    StrUrl = GetImageUrl(dt.Rows[0]["NewsImgUrl"], dt.Rows[0]["ImgFileID"]);
                    if (StrUrl != "")
                    {
                        IsShow = 1;
                        // Forces one leading slash, so "img/b.jpg" becomes "/img/b.jpg".
                        StrUrl = "/" + StrUrl.TrimStart('/');
                        int IsUseURL = PublicFuction.CNullToInt(dt.Rows[0]["IsUseURL"]);
                        string NewsOutLink = PublicFuction.CNullToStr(dt.Rows[0]["NewsOutLink"]);
                        if (IsUseURL > 0 && NewsOutLink.Length > 0)
                        {
                            if (NewsOutLink.Length > 3 && NewsOutLink.Substring(0, 3) == "www")
                                StrHref = string.Format(" href=\"{0}\" target=\"_blank\" ", ("http://" + NewsOutLink));
                            else
                                StrHref = string.Format(" href=\"{0}\" target=\"_blank\" ", NewsOutLink);
                        }
                    }
                    else
                        IsShow = 0;
                }
            }
        }

 
        /// <summary>
        /// Same filter and order as Site.getNewsByTypeID: kind or direct child, within LimitDay
        /// unless it is 0.
        /// </summary>
        public DataTable getNewsByTypeID(int typeID, int number)
        {
            DataTable dt = new DataTable();

            // typeID fills {0} and number fills {1}. Both are ints, so only digits are formatted
            // into the SQL. with(nolock) reads without waiting on row locks.
            string Sql = string.Format(@"select top {1} *,Title as NewsTitle,ResourceId as NewsID,
            a.KindID as NewsClassID,PublicDate as NewsDate,URL as NewsOutLink,ImageUrl as NewsImgUrl
            from  WEB_Resource  a with(nolock)
			left join WEB_ResourceKind b with(nolock) on a.KindId=b.KindId
            where (a.KindId={0} or b.Parent={0})
            and (DateDiff(d, StartDate,GETDATE())<=LimitDay or LimitDay = 0 ) 
            order by TopPoint,a.OrderID,PublicDate desc",
            typeID, number); 
            COSystemLib.DataSource.Query(Sql, null, dt);
            return dt;
        }


        /// <summary>
        /// 获得图片地址
        /// </summary>
        /// <param name="imgUrl"></param>
        /// <returns></returns>
        public string GetImageUrl(object imgUrl, object imgFileID)
        {
            string reUrl = string.Empty;

            if (imgFileID != null)
            {
                int fileID = PublicFuction.CNullToInt(imgFileID);
                // Only a positive file ID leads to the file lookup. An ImgFileID of 0, for
                // example, goes straight to the imgUrl fallback.
                if (fileID > 0)
                {//如果存在文件ID则取文件地址
                    COSystemLib.Ado.SystemFile bllFile = new SystemFile();
                    DataTable dtRe = bllFile.QueryFile(fileID);
                    if (dtRe != null && dtRe.Rows != null && dtRe.Rows.Count > 0)
                    {
                        reUrl = PublicFuction.CNullToStr(dtRe.Rows[0]["URL"]);
                    }
                }
            }

            if (string.IsNullOrEmpty(reUrl))
            {
                // The fallback needs more than 5 characters. "a.png" has exactly 5, so it gives an
                // empty result, and Page_Load then sets IsShow to 0.
                if (imgUrl != null && imgUrl.ToString().Length > 5)
                {
                    reUrl = imgUrl.ToString();
                }
            }

            return reUrl;
        }

        private void BindVoice()
        {
            int Number = 0;
            Bll.Web_NewsInfo bllNewsInfo = new Bll.Web_NewsInfo();
            DataTable dt = bllNewsInfo.GetByQuery(8, 0, " and A.KindID=2010 ", "A.TopPoint, A.OrderID, A.PublicDate desc", out Number);
        }


        /// <summary>
        /// Expects "color|size" in ofcs; otitel must not be null.
        /// </summary>
        protected string GetTitel(object otitel, object ofcs)
        {
            string reStr = "";
            string[] arrStr;
            if (ofcs != null && ofcs.ToString().Split('|').Length > 1)
            {
                arrStr = ofcs.ToString().Split('|');
                reStr = "<span style='color:" + arrStr[0] + ";font-size:" + arrStr[1] + ";'>" + otitel.ToString() + "</span>";
            }
            else
            {
                reStr = otitel.ToString();
            }
            return reStr;
        }
   }
}
