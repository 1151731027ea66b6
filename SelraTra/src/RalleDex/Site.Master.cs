/*
 * Drives the main master layout on first load. It binds rptVoice, reads a system parameter into
 * CertificateSearchBtn, and prepares a banner from the first row returned by getNewsByTypeID.
 * GetImageUrl resolves that row's image, and Page_Load turns the result into three protected
 * fields: IsShow, StrUrl and StrHref. StrHref holds a ready-made href and target attribute
 * fragment or stays empty. GetTitel formats a title with an optional color and size.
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
    using System.Web.UI.HtmlControls;
    using System.Web.UI.WebControls;

    public class Site : System.Web.UI.MasterPage
    {
        protected ContentPlaceHolder head;
        protected HtmlForm form1;
        protected RalleDex.control.siteTop siteTop1;
        protected Repeater rptVoice;
        protected ContentPlaceHolder Main;
        protected RalleDex.control.siteBottom siteBottom1;
        protected int IsShow = 1;
        protected string StrUrl = "";
        protected string StrHref = "";
        protected string CertificateSearchBtn = "";
        
        protected void Page_Load(object sender, EventArgs e)
        {
            if (!IsPostBack)
            {
                BindVoice();
                //初始化查询证书 按钮值
 
                SystemParamValue sysValueBll = new SystemParamValue();
                // Assumes the parameter query returns a row; an empty table makes Rows[0] throw
                // IndexOutOfRangeException.
                DataTable dtst = sysValueBll.GetParamValueName("2003");
                CertificateSearchBtn = PublicFuction.CNullToStr(dtst.Rows[0]["ParamValue"]);
                // Up to 99 rows are fetched, but only the first one by the query's ordering is
                // used.
                DataTable dt = getNewsByTypeID(7085, 99);

                // Banner fields change only when at least one row comes back. Otherwise IsShow
                // keeps its default of 1 and StrUrl stays empty.
                if (dt.Rows.Count > 0)
                {
                    StrUrl = GetImageUrl(dt.Rows[0]["NewsImgUrl"], dt.Rows[0]["ImgFileID"]);

                    if (StrUrl != "")
                    {
                        IsShow = 1;
                        // Leading slashes collapse to one: 'img/a.jpg' and '//img/a.jpg' both
                        // become '/img/a.jpg'.
                        StrUrl = "/" + StrUrl.TrimStart('/');
                        int IsUseURL = PublicFuction.CNullToInt(dt.Rows[0]["IsUseURL"]);
                        string NewsOutLink = PublicFuction.CNullToStr(dt.Rows[0]["NewsOutLink"]);
                        // A link is attached only when IsUseURL is positive and NewsOutLink is
                        // non-empty; otherwise StrHref stays empty and the banner gets no href.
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


        public DataTable getNewsByTypeID(int typeID, int number)
        {
            DataTable dt = new DataTable();

            // {0} is typeID and {1} is number, which gives TOP number. A row matches when its own
            // kind is typeID or its kind's parent is typeID, and when LimitDay is 0 or no more
            // than LimitDay days have passed since StartDate. Rows sort by TopPoint and OrderID
            // ascending, then newest PublicDate first. Aliases such as NewsImgUrl and NewsOutLink
            // are the names Page_Load reads.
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
            // A file ID takes priority over the stored URL: a positive ID whose QueryFile lookup
            // returns a row yields that row's URL. If the result is still empty, including when
            // the file row's URL is empty, imgUrl is used when it is longer than 5 characters, so
            // '/a.png' is returned but 'a.png' gives an empty string.
            string reUrl = string.Empty;

            if (imgFileID != null)
            {
                int fileID = PublicFuction.CNullToInt(imgFileID);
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
                if (imgUrl != null && imgUrl.ToString().Length > 5)
                {
                    reUrl = imgUrl.ToString();
                }
            }

            return reUrl;
        }

        /// <summary>
        /// Fills rptVoice from Web_NewsInfo.GetByQuery with a single-kind filter, ordered by
        /// TopPoint, then OrderID, then newest PublicDate.
        /// </summary>
        private void BindVoice()
        {
            int Number = 0;
            Bll.Web_NewsInfo bllNewsInfo = new Bll.Web_NewsInfo();
            DataTable dt = bllNewsInfo.GetByQuery(8, 0, " and A.KindID=2010 ", "A.TopPoint, A.OrderID, A.PublicDate desc", out Number);
            this.rptVoice.DataSource = dt;
            this.rptVoice.DataBind();
        }


        /// <summary>
        /// When ofcs splits on '|' into two or more parts, the first part is the color and the
        /// second the font size: 'red|14px' wraps the title as &lt;span
        /// style='color:red;font-size:14px;'&gt;title&lt;/span&gt;. Extra parts are ignored. A null
        /// ofcs, or one without '|', returns the plain title. otitel must not be null, since
        /// ToString is called on it.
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
