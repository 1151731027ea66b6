/*
 * Builds the site home page: when a system parameter reads 10 the visitor is sent to another page,
 * and otherwise, on the first GET, many repeaters are filled. Most of the data comes from one
 * DataSet that is held in the ASP.NET cache for five minutes, and the rest comes from uncached
 * per-category queries. BindImg and the pairing helpers reshape rows before binding, and BindImg
 * sets the protected IsShow, StrUrl and StrHref fields for the page. Static helpers resolve image
 * URLs and shorten text by a display width in which characters above 127 count double.
 */
using System;
using System.Data;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;
using RalleDex.Bll;

namespace RalleDex
{
    public partial class Default : System.Web.UI.Page
    {
        /// <summary>
        /// CustomerRegType queries the database on every request, postbacks included.
        /// Response.Redirect with only a URL ends the current response, so a redirected request
        /// never reaches binding. Binding runs only when the request is not a postback, so on
        /// postbacks the repeaters keep what view state restored.
        /// </summary>
        protected void Page_Load(object sender, EventArgs e)
        {
            if (CustomerRegType == 10)
            {
                Response.Redirect("~/HfMember/Default.aspx");
            }
            if (!IsPostBack)
            {
                Bind();
                repBind();
            }
        }

        #region reiz repeater绑定数据
        /// <summary>
        /// repeater绑定数据 
        /// </summary>
        public void repBind()
        {
            int cc = this.Controls.Count;
            string ss = this.Controls[0].NamingContainer.ToString();
        }

        /// <summary>
        /// 自定义栏目
        /// </summary>
        /// <param name="typeID"></param>
        /// <param name="number"></param>
        /// <returns></returns>
        public DataTable getNewsByTypeID(int typeID, int number)
        {
            // Returns up to number rows from WEB_Resource whose kind is typeID itself or a kind
            // whose Parent is typeID. The columns are aliased to the NewsTitle, NewsID, NewsImgUrl
            // and similar names that the cached tables use, so the same repeater templates can
            // bind either source.
            DataTable dt = new DataTable();
            // A row is kept when LimitDay is 0 or when StartDate is at most LimitDay days back.
            // Rows sort by TopPoint ascending, then OrderID, then newest PublicDate. For example,
            // getNewsByTypeID(91, 7) yields at most 7 rows. The nolock hints let the query read
            // uncommitted rows.
            string sql = "select top " + number + " *,Title as NewsTitle,ResourceId as NewsID,\r\n" +
                         "            a.KindID as NewsClassID,PublicDate as NewsDate,URL as NewsOutLink,ImageUrl as NewsImgUrl\r\n" +
                         "            from  WEB_Resource  a  with(nolock)\r\n\t\t\t" +
                         "left join WEB_ResourceKind b with(nolock) on a.KindId=b.KindId\r\n" +
                         "            where (a.KindId=" + typeID + " or b.Parent=" + typeID + ")\r\n" +
                         "            and (DateDiff(d, StartDate,GETDATE())<=LimitDay or LimitDay = 0 ) \r\n" +
                         "            order by TopPoint,a.OrderID, PublicDate desc";
            // Each call is a separate database round trip with no caching, and Bind makes more
            // than a dozen of these calls on every first load.
            COSystemLib.DataSource.Query(sql, null, dt);
            return dt;
        }

        #endregion

        #region Bind() 绑定数据
        /// <summary>
        /// 绑定数据
        /// </summary>
        private void Bind()
        {
            #region 跟缓存无关的资讯及执行时间统计
            // The first stopwatch times the cached block and the first per-category query, and
            // readTime receives its elapsed span.
            System.Diagnostics.Stopwatch stopWatch = new System.Diagnostics.Stopwatch();
            stopWatch.Start();
            TimeSpan readTime;
            #endregion
            //轮播、铜资讯、图片资讯数据
            DataSet ds = new DataSet();
            // The absolute expiry is five minutes after the request that filled the entry, and
            // there is no sliding expiry. An entry filled at time t is reused until t plus 5
            // minutes, however often it is read.
            if (Cache["indexData"] == null)
            {
                // The code below reads tables by position: 1 to 8, 11, 12, 15, 17, 20, and 21 and
                // 22 when they exist. A change in the order of tables GetTopAll returns would bind
                // the wrong data to every repeater.
                ds = new Bll.Web_NewsInfo().GetTopAll();
                DateTime staleBoundary = DateTime.Now.AddMinutes(5);
                Cache.Insert("indexData", ds, null, staleBoundary, System.Web.Caching.Cache.NoSlidingExpiration);
            }
            else
            {
                ds = (DataSet)Cache["indexData"];
            }
            
            //通知公告
            rptNotice.DataSource = ds.Tables[1];
            rptNotice.DataBind();

            //图片资讯
            rptFocus.DataSource = ds.Tables[2];
            rptFocus.DataBind();
            
            //最新资讯
            rptNews_top.DataSource = ds.Tables[3];
            rptNews_top.DataBind();

            //最新资讯
            rptNews.DataSource = ds.Tables[4];
            rptNews.DataBind();

            //行业动态
            rptTopic_top.DataSource = ds.Tables[5];
            rptTopic_top.DataBind();
            
            rptTopic.DataSource = ds.Tables[6];
            rptTopic.DataBind();
            
            //人才官网
            rptManager.DataSource = ds.Tables[7];
            rptManager.DataBind();

            //会员服务
            rptMember.DataSource = ds.Tables[8];
            rptMember.DataBind();
            
            //服务指南
            rpt10600125.DataSource = getNewsByTypeID(10600125, 7);
            rpt10600125.DataBind();

            stopWatch.Stop();
            readTime = stopWatch.Elapsed;

            #region 跟缓存无关的资讯及执行时间统计
            // A fresh stopwatch covers the second block, and readTime is overwritten when it
            // stops.
            stopWatch = new System.Diagnostics.Stopwatch();
            stopWatch.Start();
            #endregion

            //系统公告
            rptlishigonggao.DataSource = getNewsByTypeID(2060, 5);
            rptlishigonggao.DataBind();
            
            //会员简介
            rpt5091.DataSource = getNewsByTypeID(5091, 7);
            rpt5091.DataBind();
            
            //继教园地
            rpt91.DataSource = getNewsByTypeID(91, 7);
            rpt91.DataBind();
            
            //政策首页（发展研究与项目开发）政策法规提前显示用的
            rpt501050.DataSource = getNewsByTypeID(501050, 7);
            rpt501050.DataBind();

            rpt90.DataSource = getNewsByTypeID(90, 7);
            rpt90.DataBind();
            
            //工作动态
            rpt503010.DataSource = getNewsByTypeID(503010, 7);
            rpt503010.DataBind();

            //专栏信息
            rptView.DataSource = ds.Tables[11];
            rptView.DataBind();

            rptMagazine.DataSource = ds.Tables[12];
            rptMagazine.DataBind();

            rptLocalActivity.DataSource = getNewsByTypeID(2080, 7);
            rptLocalActivity.DataBind();

            rptCMagazine.DataSource = ds.Tables[15];
            rptCMagazine.DataBind();
            Int32 l;
            DataTable dtmp = new Bll.Web_NewsInfo().GetByQueryIndex(999, 0, "7040 ", out l);
            // Fetches category "7030" through GetByQueryIndex. The total count goes to l, and the
            // rows are reshaped into two items per repeater row.
            dtmp = new Bll.Web_NewsInfo().GetByQueryIndex(999, 0, "7030", out l);
            BindTwoRow7030(dtmp);

            // The image source is replaced only when table 15 exists, has rows, and its first row
            // has a non-empty NewsImgUrl. Otherwise ImgCMagazine keeps the source it already has.
            if (ds.Tables[15] != null && ds.Tables[15].Rows.Count > 0 && ds.Tables[15].Rows[0]["NewsImgUrl"].ToString() != "")
            {
                ImgCMagazine.Src = ds.Tables[15].Rows[0]["NewsImgUrl"].ToString();
            }

            // BindImg reads rows 2 to 5 of table 17 into the four image slots.
            BindImg(ds.Tables[17]);

            rpt2070.DataSource = getNewsByTypeID(2070, 7);
            rpt2070.DataBind();


            rpt5095.DataSource = getNewsByTypeID(5095, 7);
            rpt5095.DataBind();

            rpt80.DataSource = getNewsByTypeID(80, 7);
            rpt80.DataBind();
            rpt81.DataSource = getNewsByTypeID(81, 7);
            rpt81.DataBind();

            dadLinks.DataSource = ds.Tables[20];
            dadLinks.DataBind();
            // IsAdvert holds the link count, so 0 means table 20 was empty.
            IsAdvert = ds.Tables[20].Rows.Count;

            // The two skill-match repeaters are bound only when the DataSet carries at least 23
            // tables. With fewer tables they stay without a data source.
            if (ds.Tables.Count >= 23)
            {
                this.rptSkillMatch_top.DataSource = ds.Tables[21];
                this.rptSkillMatch_top.DataBind();
                this.rptSkillMatch.DataSource = ds.Tables[22];
                this.rptSkillMatch.DataBind();
            }

            stopWatch.Stop();
            readTime = stopWatch.Elapsed;

            // This binding runs after the second stopwatch has stopped, so it falls outside the
            // measured span.
            rpt100001.DataSource = getNewsByTypeID(100001, 7);
            rpt100001.DataBind();
        }
        #endregion
        /// <summary>
        /// 检查登录
        /// </summary>
        public int IsLogin
        {
            get
            {
                // Returns 1 when a session exists and holds MemberID, and 0 otherwise, including
                // when there is no session state.
                if (Session != null && Session["MemberID"] != null)
                {
                    return 1;
                }
                return 0;
            }
        }
        /// <summary>
        /// 取图片地址
        /// </summary>
        /// <param name="imgUrl"></param>
        /// <param name="imgFileID"></param>
        /// <returns></returns>
        public string GetImageUrl(object imgUrl, object imgFileID)
        {
            // A positive imgFileID wins: its file record's URL is looked up. When that yields
            // nothing, imgUrl is used only if its text is longer than 5 characters. For example,
            // "/a.jpg" (6 characters) is returned, "a.jpg" (5) gives "", and both missing gives
            // "".
            string ret = "";
            if (imgFileID != null)
            {
                int id = COSystemLib.Base.PublicFuction.CNullToInt(imgFileID);
                if (id > 0)
                {
                    // Each call that has a positive id makes one database query, so BindImg can
                    // make up to four of them.
                    DataTable dtfile = new COSystemLib.Ado.SystemFile().QueryFile(id);
                    if (dtfile != null && dtfile.Rows != null && dtfile.Rows.Count > 0)
                    {
                        ret = COSystemLib.Base.PublicFuction.CNullToStr(dtfile.Rows[0]["URL"]);
                    }
                }
            }
            if (string.IsNullOrEmpty(ret))
            {
                if (imgUrl != null && imgUrl.ToString().Length > 5)
                {
                    ret = imgUrl.ToString();
                }
            }
            return ret;
        }
        /// <summary>
        /// 控制一行显示的汉字个数
        /// </summary>
        /// <param name="str"></param>
        /// <param name="length"></param>
        /// <returns></returns>
        static public string CutStrLen(string str, int length)
        {
            // The width counts 2 for each character above 127 and 1 for each other character. When
            // the running width first exceeds length at index i, the result is the first i-1
            // characters plus "...". For "ABCDEF" with length 4, the width reaches 5 at i=4,
            // giving "ABC...". For "中文ABC" with length 4, the width reaches 5 at i=2, giving
            // "中...". Text that fits is returned trimmed.
            string strIn = str.Trim();
            int intlen = 0;
            int i = 0;
            foreach (Char m in str)
            {
                if (m > 127)
                {
                    intlen = intlen + 2;
                }
                else
                {
                    intlen = intlen + 1;
                }
                if (intlen > length)
                {
                    strIn = str.Substring(0, i - 1) + "...";
                    break;
                }
                ++i;
            }
            return strIn;
        }

        /// <summary>
        /// 控制一行显示的汉字个数
        /// </summary>
        /// <param name="str"></param>
        /// <param name="length"></param>
        /// <returns></returns>
        static public string CutStyleLen(string str, int length)
        {
            // Uses the same width rule as CutStrLen, but returns the style text "height:46px;"
            // when the width exceeds length. Otherwise it returns the trimmed input string itself,
            // not a style.
            string strIn = str.Trim();
            int intlen = 0;
            int i = 0;
            foreach (Char m in str)
            {
                if (m > 127)
                {
                    intlen = intlen + 2;
                }
                else
                {
                    intlen = intlen + 1;
                }
                if (intlen > length)
                {
                    strIn = "height:46px;";
                    break;
                }
                ++i;
            }
            return strIn;
        }

        /// <summary>
        /// The result is plain text cut by CutStrLen's width rule, so tags never produce "..." on
        /// their own.
        /// </summary>
        static public string CutStrLenHtml(string str, int length)
        {
            // Tags are stripped first and then &nbsp; / &#160; entities are removed, so markup
            // does not count toward the display width.
            str = System.Text.RegularExpressions.Regex.Replace(str.Trim(), @"<[^>]*>", "", System.Text.RegularExpressions.RegexOptions.IgnoreCase).Trim();
            str = System.Text.RegularExpressions.Regex.Replace(str.Trim(), @"&(nbsp|#160);", "", System.Text.RegularExpressions.RegexOptions.IgnoreCase);
            return CutStrLen(str, length);
        }

        /// <summary>
        /// Packs the source rows two per output row: output row k takes source rows 2k and 2k+1
        /// into the plain and "2" columns. The bound (Count-1)/2 uses integer division, so 5 rows
        /// give k = 0 to 2, and the last output row has only its left half. With 0 rows, (−1)/2 is
        /// 0 in C#, so one row with all columns empty is still added and bound to rpt7030.
        /// </summary>
        private void BindTwoRow7030(DataTable cdt)
        {
            DataTable dtXLCG = new DataTable();
            dtXLCG.Columns.Add("NewsTitle", typeof(System.String));
            dtXLCG.Columns.Add("NewsID", typeof(System.String));
            dtXLCG.Columns.Add("NewsImgUrl", typeof(System.String));
            dtXLCG.Columns.Add("NewsTitle2", typeof(System.String));
            dtXLCG.Columns.Add("NewsID2", typeof(System.String));
            dtXLCG.Columns.Add("NewsImgUrl2", typeof(System.String));
            int rows = cdt.Rows.Count;

            for (int i = 0; i <= (cdt.Rows.Count - 1) / 2; i++)
            {
                DataRow row = dtXLCG.NewRow();
                if (rows > i * 2)
                {
                    row["NewsTitle"] = cdt.Rows[i * 2]["NewsTitle"];
                    row["NewsID"] = cdt.Rows[i * 2]["NewsID"];
                    row["NewsImgUrl"] = cdt.Rows[i * 2]["NewsImgUrl"];
                }
                if (rows > i * 2 + 1)
                {
                    row["NewsTitle2"] = cdt.Rows[i * 2 + 1]["NewsTitle"];
                    row["NewsID2"] = cdt.Rows[i * 2 + 1]["NewsID"];
                    row["NewsImgUrl2"] = cdt.Rows[i * 2 + 1]["NewsImgUrl"];
                }
                dtXLCG.Rows.Add(row);
            }
            rpt7030.DataSource = dtXLCG;
            rpt7030.DataBind();
        }

        /// <summary>
        /// Builds the same two-per-row layout as BindTwoRow7030 in a local table of the same shape,
        /// and assigns it to no control.
        /// </summary>
        private void BindXLCG(DataTable cdt)
        {
            DataTable dtXLCG = new DataTable();
            dtXLCG.Columns.Add("NewsTitle", typeof(System.String));
            dtXLCG.Columns.Add("NewsID", typeof(System.String));
            dtXLCG.Columns.Add("NewsImgUrl", typeof(System.String));
            dtXLCG.Columns.Add("NewsTitle2", typeof(System.String));
            dtXLCG.Columns.Add("NewsID2", typeof(System.String));
            dtXLCG.Columns.Add("NewsImgUrl2", typeof(System.String));
            int rows = cdt.Rows.Count;

            for (int i = 0; i <= (cdt.Rows.Count - 1) / 2; i++)
            {
                DataRow row = dtXLCG.NewRow();
                if (rows > i * 2)
                {
                    row["NewsTitle"] = cdt.Rows[i * 2]["NewsTitle"];
                    row["NewsID"] = cdt.Rows[i * 2]["NewsID"];
                    row["NewsImgUrl"] = cdt.Rows[i * 2]["NewsImgUrl"];
                }
                if (rows > i * 2 + 1)
                {
                    row["NewsTitle2"] = cdt.Rows[i * 2 + 1]["NewsTitle"];
                    row["NewsID2"] = cdt.Rows[i * 2 + 1]["NewsID"];
                    row["NewsImgUrl2"] = cdt.Rows[i * 2 + 1]["NewsImgUrl"];
                }
                dtXLCG.Rows.Add(row);
            }
        }

        /// <summary>
        /// Pairs rows as BindTwoRow7030 does, but carries only titles and IDs. It replaces whatever
        /// data source dadLinks had with the paired table.
        /// </summary>
        private void BindDADLinks(DataTable cdt)
        {
            DataTable dtXLCG = new DataTable();
            dtXLCG.Columns.Add("NewsTitle", typeof(System.String));
            dtXLCG.Columns.Add("NewsID", typeof(System.String));
            dtXLCG.Columns.Add("NewsTitle2", typeof(System.String));
            dtXLCG.Columns.Add("NewsID2", typeof(System.String));
            int rows = cdt.Rows.Count;

            for (int i = 0; i <= (cdt.Rows.Count - 1) / 2; i++)
            {
                DataRow row = dtXLCG.NewRow();
                if (rows > i * 2)
                {
                    row["NewsTitle"] = cdt.Rows[i * 2]["NewsTitle"];
                    row["NewsID"] = cdt.Rows[i * 2]["NewsID"];
                }
                if (rows > i * 2 + 1)
                {
                    row["NewsTitle2"] = cdt.Rows[i * 2 + 1]["NewsTitle"];
                    row["NewsID2"] = cdt.Rows[i * 2 + 1]["NewsID"];
                }
                dtXLCG.Rows.Add(row);
            }

            dadLinks.DataSource = dtXLCG;
            dadLinks.DataBind();
        }


        /// <summary>
        /// These flags are 1 when the matching image slot from BindImg found an image URL, and 0
        /// otherwise. Slot 0 reads row 2, and slots 1 to 3 read rows 3 to 5.
        /// </summary>
        protected int IsShow = 0;
        protected int IsShow1 = 0;
        protected int IsShow2 = 0;
        protected int IsShow3 = 0;
        /// <summary>
        /// Set in Bind to the row count of table 20.
        /// </summary>
        protected int IsAdvert = 0;

        /// <summary>
        /// Root-relative image paths for the four slots, always starting with a single "/" once
        /// they are set.
        /// </summary>
        protected string StrUrl = "";
        protected string StrUrl1 = "";
        protected string StrUrl2 = "";
        protected string StrUrl3 = "";

        /// <summary>
        /// Each holds either "" or a ready attribute fragment containing href and target="_blank",
        /// meant to be placed inside a tag.
        /// </summary>
        protected string StrHref = "";
        protected string StrHref1 = "";
        protected string StrHref2 = "";
        protected string StrHref3 = "";

        /// <summary>
        /// The locals named dtXLCG in the pairing methods shadow this field, so those methods never
        /// write to it.
        /// </summary>
        protected DataTable dtXLCG = new DataTable();

        /// <summary>
        /// Nothing happens unless the table has more than 2 rows, and each later slot also needs
        /// its own row to exist. For example, a 4-row table fills slots 0 and 1 from rows 2 and 3,
        /// while IsShow2 and IsShow3 keep their earlier values.
        /// </summary>
        protected void BindImg(DataTable cdt)
        {
            if (cdt != null && cdt.Rows.Count > 2)
            {
                StrUrl = GetImageUrl(cdt.Rows[2]["NewsImgUrl"], cdt.Rows[2]["ImgFileID"]);
                if (StrUrl != "")
                {
                    IsShow = 1;
                    // TrimStart removes every leading slash before one is added back, so both
                    // "img/a.jpg" and "//img/a.jpg" become "/img/a.jpg".
                    StrUrl = "/" + StrUrl.TrimStart('/');
                    int nIsUseURL = COSystemLib.Base.PublicFuction.CNullToInt(cdt.Rows[2]["IsUseURL"]);
                    string strHref = COSystemLib.Base.PublicFuction.CNullToStr(cdt.Rows[2]["NewsOutLink"]);
                    if (nIsUseURL > 0 && strHref.Length > 0)
                    {
                        if (strHref.Length > 3 && strHref.Substring(0, 3) == "www")
                            StrHref = string.Format(" href=\"{0}\" target=\"_blank\" ", "http://" + strHref);
                        else
                            StrHref = string.Format(" href=\"{0}\" target=\"_blank\" ", strHref);
                    }
                }
                else
                    IsShow = 0;

                // Rows 3, 4 and 5 repeat the slot-0 steps, each guarded by its own row-count
                // check.
                if (cdt.Rows.Count > 3)
                {
                    StrUrl1 = GetImageUrl(cdt.Rows[3]["NewsImgUrl"], cdt.Rows[3]["ImgFileID"]);
                    if (StrUrl1 != "")
                    {
                        IsShow1 = 1;
                        StrUrl1 = "/" + StrUrl1.TrimStart('/');
                        int nIsUseURL = COSystemLib.Base.PublicFuction.CNullToInt(cdt.Rows[3]["IsUseURL"]);
                        string strHref = COSystemLib.Base.PublicFuction.CNullToStr(cdt.Rows[3]["NewsOutLink"]);
                        if (nIsUseURL > 0 && strHref.Length > 0)
                        {
                            if (strHref.Length > 3 && strHref.Substring(0, 3) == "www")
                                StrHref1 = string.Format(" href=\"{0}\" target=\"_blank\" ", "http://" + strHref);
                            else
                                StrHref1 = string.Format(" href=\"{0}\" target=\"_blank\" ", strHref);
                        }
                    }
                    else
                        IsShow1 = 0;
                }

                if (cdt.Rows.Count > 4)
                {
                    StrUrl2 = GetImageUrl(cdt.Rows[4]["NewsImgUrl"], cdt.Rows[4]["ImgFileID"]);
                    if (StrUrl2 != "")
                    {
                        IsShow2 = 1;
                        StrUrl2 = "/" + StrUrl2.TrimStart('/');
                        int nIsUseURL = COSystemLib.Base.PublicFuction.CNullToInt(cdt.Rows[4]["IsUseURL"]);
                        string strHref = COSystemLib.Base.PublicFuction.CNullToStr(cdt.Rows[4]["NewsOutLink"]);
                        if (nIsUseURL > 0 && strHref.Length > 0)
                        {
                            if (strHref.Length > 3 && strHref.Substring(0, 3) == "www")
                                StrHref2 = string.Format(" href=\"{0}\" target=\"_blank\" ", "http://" + strHref);
                            else
                                StrHref2 = string.Format(" href=\"{0}\" target=\"_blank\" ", strHref);
                        }
                    }
                    else
                        IsShow2 = 0;
                }

                if (cdt.Rows.Count > 5)
                {
                    StrUrl3 = GetImageUrl(cdt.Rows[5]["NewsImgUrl"], cdt.Rows[5]["ImgFileID"]);
                    if (StrUrl3 != "")
                    {
                        IsShow3 = 1;
                        StrUrl3 = "/" + StrUrl3.TrimStart('/');
                        int nIsUseURL = COSystemLib.Base.PublicFuction.CNullToInt(cdt.Rows[5]["IsUseURL"]);
                        string strHref = COSystemLib.Base.PublicFuction.CNullToStr(cdt.Rows[5]["NewsOutLink"]);
                        if (nIsUseURL > 0 && strHref.Length > 0)
                        {
                            if (strHref.Length > 3 && strHref.Substring(0, 3) == "www")
                                StrHref3 = string.Format(" href=\"{0}\" target=\"_blank\" ", "http://" + strHref);
                            else
                                StrHref3 = string.Format(" href=\"{0}\" target=\"_blank\" ", strHref);
                        }
                    }
                    else
                        IsShow3 = 0;
                }
            }
        }
        // 从数据库里取出客户端类型
        public static int CustomerRegType
        {
            // Reads the first row's ParamValue for parameter 10403015 and converts it to an
            // integer, or returns 0 when no row comes back. The property is static and uncached,
            // so every access queries the database.
            get
            {
                //获取系统参数的表
                COSystemLib.Ado.SystemParamValue ds = new COSystemLib.Ado.SystemParamValue();
                System.Data.DataTable dt = ds.queryParam(10403015L);
                //判断表是否为空和表里的行数是否大于0
                if (dt != null && dt.Rows != null && dt.Rows.Count > 0)
                {
                    //取出表里的第一行
                    System.Data.DataRow dr = dt.Rows[0];
                    //将第一行里的ParamValue(内容为客户端类型)返回
                    return COSystemLib.Base.PublicFuction.CNullToInt(dr["ParamValue"]);
                }
                else
                    return 0;
            }
        }
    }
}
