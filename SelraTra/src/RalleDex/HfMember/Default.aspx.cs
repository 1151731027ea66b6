/*
 * Builds a member home page from news data on the first request only. Bind reads a DataSet through
 * the ASP.NET cache under "HfindexData" and binds its tables by position to the repeaters. It also
 * runs per-request queries through getNewsByTypeID, and pairs rows from a second source for
 * rpt7030. GetImageUrl resolves a picture first from a file id and then from a stored URL, and
 * BindImg uses it to set the StrUrl, StrHref and IsShow fields for rows 2 to 5. The static Cut
 * helpers shorten text by a width count in which each character above code 127 counts as two.
 */
using System;
using System.Data;
using System.Diagnostics;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Text.RegularExpressions;
using COSystemLib.Base;
using RalleDex.Bll;

namespace RalleDex.HfMember
{
    public class Default : System.Web.UI.Page
    {
        /// <summary>
        /// Each repeater is a server control from the markup; Bind and BindTwoRow7030 set its
        /// DataSource and call DataBind.
        /// </summary>
        protected Repeater rptFocus;
        protected Repeater rptNews_top;
        protected Repeater rptTopic_top;
        protected Repeater adv_1;
        protected Repeater rptNotice;
        protected Repeater rptlishigonggao;
        protected Repeater rptMember;
        protected Repeater rptManager;
        protected Repeater rpt10600155;
        protected Repeater adv_2;
        protected Repeater rpt5091;
        protected Repeater rpt107000;
        protected Repeater rptView;
        protected HtmlImage ImgCMagazine;
        protected Repeater rptCMagazine;
        protected Repeater rptMagazine;
        protected Repeater adv_3;
        protected Repeater rpt7030;

        #region 查询参数
        /// <summary>
        /// BindImg sets these in groups by suffix (none, 1, 2, 3), one group per row 2 to 5 of its
        /// table. IsShow is 1 only when an image URL was found for that row.
        /// </summary>
        protected int IsShow = 0;
        protected int IsShow1 = 0;
        protected int IsShow2 = 0;
        protected int IsShow3 = 0;
        protected int IsAdvert = 0;
        protected string StrUrl = "";
        protected string StrUrl1 = "";
        protected string StrUrl2 = "";
        protected string StrUrl3 = "";
        protected string StrHref = "";
        protected string StrHref1 = "";
        protected string StrHref2 = "";
        protected string StrHref3 = "";
        protected DataTable dtXLCG = new DataTable();
        #endregion

        protected void Page_Load(object sender, EventArgs e)
        {
            // Postbacks skip Bind and repBind, so no data is reloaded on them.
            if (!IsPostBack)
            {
                Bind();
                repBind();
            }
        }

        /// <summary>
        /// Reads Controls.Count and the first control's NamingContainer into locals and returns
        /// nothing. Controls[0] throws ArgumentOutOfRangeException if the page has no child
        /// controls.
        /// </summary>
        public void repBind()
        {
            int controlCount = Controls.Count;
            string namingContainer = Controls[0].NamingContainer.ToString();
        }


        /// <summary>
        /// 新的ByTypeID方法
        /// </summary>
        /// <param name="typeID"></param>
        /// <param name="number"></param>
        /// <returns></returns>
        public DataTable getNewsByTypeID(int typeID, int number)
        {
            DataTable dt = new DataTable();
            // Takes the first number rows whose kind is typeID or a direct child of it (b.Parent).
            // A row is kept while the days since StartDate stay within LimitDay, and LimitDay 0
            // means no limit. For example, LimitDay 30 with StartDate 31 days back gives DateDiff
            // 31, so the row is dropped. Columns are aliased to the News* names the repeaters bind
            // to, and rows are ordered by TopPoint, then OrderID, then newest PublicDate.
            string aStr = @"select top " + number + @" *,Title as NewsTitle,ResourceId as NewsID,
            a.KindID as NewsClassID,PublicDate as NewsDate,URL as NewsOutLink,ImageUrl as NewsImgUrl
            from  WEB_Resource  a  with(nolock)
			left join WEB_ResourceKind b with(nolock) on a.KindId=b.KindId
            where (a.KindId=" + typeID + @" or b.Parent=" + typeID + @")
            and (DateDiff(d, StartDate,GETDATE())<=LimitDay or LimitDay = 0 ) 
            order by TopPoint,a.OrderID, PublicDate desc";
            COSystemLib.DataSource.Query(aStr, null, dt);
            return dt;
        }

        private void Bind()
        {
            // The stopwatch times two stages, the repeater binding and then the 7030 fetch and
            // image step; each result is kept in ElapsedWebForms.
            Stopwatch swWebForms = new Stopwatch();
            swWebForms.Start();
            TimeSpan ElapsedWebForms = new TimeSpan();
            Web_NewsInfo bllNews = new Web_NewsInfo();
            DataSet dstop = new DataSet();
            // On a cache miss, HfGetTopAll is called and stored with a fixed five-minute expiry
            // and no sliding. Edits to that content can therefore take up to five minutes to
            // appear, and hits within that window reuse the same DataSet object.
            if (Cache["HfindexData"] == null)
            {
                dstop = bllNews.HfGetTopAll();
                var expiration = DateTime.Now.AddMinutes(5);//绝对时间5分钟
                Cache.Insert("HfindexData", dstop, null, expiration, System.Web.Caching.Cache.NoSlidingExpiration);
            }
            else
            {
                dstop = (DataSet)Cache["HfindexData"];
            }
            // Table indexes 0 to 9 must follow the order HfGetTopAll returns. If the set has fewer
            // tables, Tables[n] throws IndexOutOfRangeException.
            rptNews_top.DataSource = dstop.Tables[0];
            rptNews_top.DataBind();

            rptTopic_top.DataSource = dstop.Tables[1];
            rptTopic_top.DataBind();
            rptFocus.DataSource = dstop.Tables[2];
            rptFocus.DataBind();
            rptNotice.DataSource = dstop.Tables[3];
            rptNotice.DataBind();
            // Lists outside the cached set go through getNewsByTypeID with a kind id and a row
            // limit, so each one runs a database query on every first load.
            rptlishigonggao.DataSource = getNewsByTypeID(2060, 5);
            rptlishigonggao.DataBind();
            rptMember.DataSource = dstop.Tables[4];
            rptMember.DataBind();
            rptManager.DataSource = getNewsByTypeID(10600123,5);
            rptManager.DataBind();
            rpt10600155.DataSource = getNewsByTypeID(10600155,7);
            rpt10600155.DataBind();
            rpt5091.DataSource = getNewsByTypeID(5030, 7);
            rpt5091.DataBind();
            rpt107000.DataSource = getNewsByTypeID(107000, 7);
            rpt107000.DataBind();
            rptView.DataSource = getNewsByTypeID(10600122, 7);
            rptView.DataBind();
            rptCMagazine.DataSource = dstop.Tables[5];
            rptCMagazine.DataBind();
            rptMagazine.DataSource = dstop.Tables[6];
            rptMagazine.DataBind();
            adv_1.DataSource = dstop.Tables[7];
            adv_1.DataBind();
            adv_2.DataSource = dstop.Tables[8];
            adv_2.DataBind();
            adv_3.DataSource = dstop.Tables[9];
            adv_3.DataBind();

            swWebForms.Stop();

            ElapsedWebForms = swWebForms.Elapsed;
            swWebForms = new Stopwatch();
            swWebForms.Start();
            int _newsCount=0;
            DataTable d4000 = new Web_NewsInfo().GetByQueryIndex(999,0, "7040 ",out _newsCount);
            // Asks GetByQueryIndex for up to 999 rows of kind 7030. _newsCount is overwritten by
            // each call, and BindTwoRow7030 folds the rows into pairs for rpt7030.
            DataTable dxlcg = new Web_NewsInfo().GetByQueryIndex(999, 0, "7030", out _newsCount);
            BindTwoRow7030(dxlcg);
            // ImgCMagazine keeps its markup Src unless table 5 has a first row with a non-empty
            // NewsImgUrl. The "../" prefix makes the path relative to this page's folder.
            if (dstop.Tables[5] != null && dstop.Tables[5].Rows.Count > 0 && dstop.Tables[5].Rows[0]["NewsImgUrl"].ToString() != "")
            {
                ImgCMagazine.Src = "../" + dstop.Tables[5].Rows[0]["NewsImgUrl"].ToString();
            }
            swWebForms.Stop();
            ElapsedWebForms = swWebForms.Elapsed;
        }

        /// <summary>
        /// 是否已经登录
        /// </summary>
        public int IsLogin
        {
            // Returns 1 only when a session exists and holds a MemberID value; otherwise it
            // returns 0.
            get
            {
                if (Session != null && Session["MemberID"] != null)
                    return 1;
                else
                    return 0;
            }

        }

        /// <summary>
        /// 获取图片URL
        /// </summary>
        /// <param name="imgUrl"></param>
        /// <param name="imgFileID"></param>
        /// <returns></returns>
        public string GetImageUrl(object imgUrl, object imgFileID)
        {
            // The file id is checked before the stored URL: a matching file row wins, and imgUrl
            // is only a fallback.
            string strPicUrl = "";

            //取得图某文件名
            if (imgFileID != null)
            {
                //得到图片文件的URL
                int fileID = PublicFuction.CNullToInt(imgFileID);
                // Only a positive converted id triggers the file lookup; the URL found there gets
                // a "../" prefix.
                if (fileID > 0)
                {
                    COSystemLib.Ado.SystemFile file = new COSystemLib.Ado.SystemFile();
                    DataTable dt = file.QueryFile(fileID);

                    if (dt != null && dt.Rows != null && dt.Rows.Count > 0)
                    {
                        strPicUrl = "../" + PublicFuction.CNullToStr(dt.Rows[0]["URL"]);
                    }
                }
            }

            // For the fallback, imgUrl must be longer than 5 characters, so "a.jpg" is rejected
            // and "ab.jpg" is returned unchanged, with no prefix. If neither source gives a value,
            // the result is "".
            if (string.IsNullOrEmpty(strPicUrl))
            {
                if (imgUrl != null && imgUrl.ToString().Length > 5)   //之前图片没有存储物理路径更新
                {
                    strPicUrl = imgUrl.ToString();				//回读图片URL
                }
            }

            return strPicUrl;
        }

        public static string CutStrLen(string str, int length)
        {
            // Counts width while walking str: each character above 127 adds 2, and any other adds
            // 1. Once the width passes length, the result is the first len - 1 characters plus
            // "...". For example, "abcdef" with length 4 reaches width 5 at "e" with len 4, so it
            // returns "abc...". If the width never passes length, the trimmed text is returned.
            string result = str.Trim();
            int temp = 0;
            int len = 0;
            // The loop walks the untrimmed str, so leading spaces count toward the width. If the
            // very first character already passes length, len is 0 and Substring(0, -1) throws
            // ArgumentOutOfRangeException.
            foreach (char s in str)
            {
                if (s > 127)
                    temp += 2;
                else
                    temp += 1;
                if (temp > length)
                {
                    result = str.Substring(0, len - 1) + "...";
                    break;
                }
                len += 1;
            }
            return result;

        }

        /// <summary>
        /// 动态样式
        /// </summary>
        public static string CutStyleLen(string str, int length)
        {
            // Uses the same width rule as CutStrLen, but returns the style "height:46px;" once the
            // width passes length; otherwise it returns the trimmed input text itself.
            string result = str.Trim();
            int temp = 0;
            int len = 0;
            foreach (char s in str)
            {
                if (s > 127)
                    temp += 2;
                else
                    temp += 1;
                if (temp > length)
                {
                    result = "height:46px;";
                    break;
                }
                len += 1;
            }
            return result;

        }

        /// <summary>
        /// 截取字符 去除 html
        /// </summary>
        public static string CutStrLenHtml(string str, int length)
        {
            // Tags and the &nbsp; or &#160; entities are removed before measuring so they take no
            // width. Other entities stay and count by their characters.
            str = Regex.Replace(str.Trim(), @"<[^>]*>", "", RegexOptions.IgnoreCase).Trim();
            str = Regex.Replace(str.Trim(), @"&(nbsp|#160);", "", RegexOptions.IgnoreCase);
            // The cut is made on the stripped text, so the "..." ending and the width count apply
            // to plain text only.
            return CutStrLen(str, length);
        }

        /// <summary>
        /// 为版块二行赋值
        /// </summary>
        /// <param name="cdt"></param>
        private void BindTwoRow7030(DataTable cdt)
        {
            // Folds the source rows into rows of two: source row 2j fills the plain columns and
            // row 2j+1 fills the columns ending in 2.
            DataTable dt = new DataTable();
            dt.Columns.Add("NewsTitle", System.Type.GetType("System.String"));
            dt.Columns.Add("NewsID", System.Type.GetType("System.String"));
            dt.Columns.Add("NewsImgUrl", System.Type.GetType("System.String"));
            dt.Columns.Add("NewsTitle2", System.Type.GetType("System.String"));
            dt.Columns.Add("NewsID2", System.Type.GetType("System.String"));
            dt.Columns.Add("NewsImgUrl2", System.Type.GetType("System.String"));
            int i = cdt.Rows.Count;
            // The loop runs (n - 1) / 2 + 1 times. With n = 5 it runs for j = 0 to 2, and the
            // third row gets only its left half, with the right half left DBNull. With n = 0, (-1)
            // / 2 truncates to 0, so one row with every column empty is added.
            for (int j = 0; j <= ((cdt.Rows.Count - 1) / 2); j++)
            {
                DataRow dr = dt.NewRow();
                // i holds the source row count, and these checks keep a missing partner row from
                // being indexed.
                if (i > j * 2)
                {
                    dr["NewsTitle"] = cdt.Rows[j * 2]["NewsTitle"];
                    dr["NewsID"] = cdt.Rows[j * 2]["NewsID"];
                    dr["NewsImgUrl"] = cdt.Rows[j * 2]["NewsImgUrl"];
                }
                if (i > j * 2 + 1)
                {
                    dr["NewsTitle2"] = cdt.Rows[j * 2 + 1]["NewsTitle"];
                    dr["NewsID2"] = cdt.Rows[j * 2 + 1]["NewsID"];
                    dr["NewsImgUrl2"] = cdt.Rows[j * 2 + 1]["NewsImgUrl"];
                }
                dt.Rows.Add(dr);
            }
            rpt7030.DataSource = dt;
            rpt7030.DataBind();
        }

        /// <summary>
        /// 为学历成果赋值
        /// </summary>
        /// <param name="cdt"></param>
        private void BindXLCG(DataTable cdt)
        {
            // Pairs rows into a local table in the same way as BindTwoRow7030; no control's
            // DataSource is set here.
            DataTable dt = new DataTable();
            dt.Columns.Add("NewsTitle", System.Type.GetType("System.String"));
            dt.Columns.Add("NewsID", System.Type.GetType("System.String"));
            dt.Columns.Add("NewsImgUrl", System.Type.GetType("System.String"));
            dt.Columns.Add("NewsTitle2", System.Type.GetType("System.String"));
            dt.Columns.Add("NewsID2", System.Type.GetType("System.String"));
            dt.Columns.Add("NewsImgUrl2", System.Type.GetType("System.String"));

            int i = cdt.Rows.Count;
            for (int j = 0; j <= ((cdt.Rows.Count - 1) / 2); j++)
            {
                DataRow dr = dt.NewRow();
                if (i > j * 2)
                {
                    dr["NewsTitle"] = cdt.Rows[j * 2]["NewsTitle"];
                    dr["NewsID"] = cdt.Rows[j * 2]["NewsID"];
                    dr["NewsImgUrl"] = cdt.Rows[j * 2]["NewsImgUrl"];
                }
                if (i > j * 2 + 1)
                {
                    dr["NewsTitle2"] = cdt.Rows[j * 2 + 1]["NewsTitle"];
                    dr["NewsID2"] = cdt.Rows[j * 2 + 1]["NewsID"];
                    dr["NewsImgUrl2"] = cdt.Rows[j * 2 + 1]["NewsImgUrl"];
                }
                dt.Rows.Add(dr);
            }
        }

        /// <summary>
        /// 为登安达二行赋值
        /// </summary>
        /// <param name="cdt"></param>
        private void BindDADLinks(DataTable cdt)
        {
            // Uses the same pairing as BindTwoRow7030 but copies only title and id; the table is
            // not assigned to any control.
            DataTable dt = new DataTable();
            dt.Columns.Add("NewsTitle", System.Type.GetType("System.String"));
            dt.Columns.Add("NewsID", System.Type.GetType("System.String"));
            dt.Columns.Add("NewsTitle2", System.Type.GetType("System.String"));
            dt.Columns.Add("NewsID2", System.Type.GetType("System.String"));
            int i = cdt.Rows.Count;
            for (int j = 0; j <= ((cdt.Rows.Count - 1) / 2); j++)
            {
                DataRow dr = dt.NewRow();
                if (i > j * 2)
                {
                    dr["NewsTitle"] = cdt.Rows[j * 2]["NewsTitle"];
                    dr["NewsID"] = cdt.Rows[j * 2]["NewsID"];
                }
                if (i > j * 2 + 1)
                {
                    dr["NewsTitle2"] = cdt.Rows[j * 2 + 1]["NewsTitle"];
                    dr["NewsID2"] = cdt.Rows[j * 2 + 1]["NewsID"];
                }
                dt.Rows.Add(dr);
            }
        }

        /// <summary>
        /// 为图片赋值
        /// </summary>
        /// <param name="cdt"></param>
        protected void BindImg(DataTable cdt)
        {
            // Acts only when there are more than two rows, and reads rows 2 to 5 (the third to
            // sixth), each behind its own count check.
            if (cdt != null && cdt.Rows.Count > 2)
            {
                StrUrl = GetImageUrl(cdt.Rows[2]["NewsImgUrl"], cdt.Rows[2]["ImgFileID"]);
                if (StrUrl != "")
                {
                    IsShow = 1;
                    // Makes sure the path has exactly one leading slash: "//x.jpg" becomes
                    // "/x.jpg" and "img/x.jpg" becomes "/img/x.jpg".
                    StrUrl = "/" + StrUrl.TrimStart('/');
                    int isuseurl = PublicFuction.CNullToInt(cdt.Rows[2]["IsUseURL"]);
                    string newsoutlink = PublicFuction.CNullToStr(cdt.Rows[2]["NewsOutLink"]);
                    if (isuseurl > 0 && newsoutlink.Length > 0)
                    {
                        if (newsoutlink.Length > 3 && newsoutlink.Substring(0, 3) == "www") StrHref = string.Format(" href=\"{0}\" target=\"_blank\" ", "http://" + newsoutlink);
                        else StrHref = string.Format(" href=\"{0}\" target=\"_blank\" ", newsoutlink);
                    }
                }
                else IsShow = 0;
                // Rows 3, 4 and 5 repeat the same steps into the fields with suffixes 1, 2 and 3.
                if (cdt.Rows.Count > 3)
                {
                    StrUrl1 = GetImageUrl(cdt.Rows[3]["NewsImgUrl"], cdt.Rows[3]["ImgFileID"]);
                    if (StrUrl1 != "")
                    {
                        IsShow1 = 1;
                        StrUrl1 = "/" + StrUrl1.TrimStart('/');
                        int isuseurl = PublicFuction.CNullToInt(cdt.Rows[3]["IsUseURL"]);
                        string newsoutlink = PublicFuction.CNullToStr(cdt.Rows[3]["NewsOutLink"]);
                        if (isuseurl > 0 && newsoutlink.Length > 0)
                        {
                            if (newsoutlink.Length > 3 && newsoutlink.Substring(0, 3) == "www") StrHref1 = string.Format(" href=\"{0}\" target=\"_blank\" ", "http://" + newsoutlink);
                            else StrHref1 = string.Format(" href=\"{0}\" target=\"_blank\" ", newsoutlink);
                        }
                    }
                    else IsShow1 = 0;
                }
                if (cdt.Rows.Count > 4)
                {
                    StrUrl2 = GetImageUrl(cdt.Rows[4]["NewsImgUrl"], cdt.Rows[4]["ImgFileID"]);
                    if (StrUrl2 != "")
                    {
                        IsShow2 = 1;
                        StrUrl2 = "/" + StrUrl2.TrimStart('/');
                        int isuseurl = PublicFuction.CNullToInt(cdt.Rows[4]["IsUseURL"]);
                        string newsoutlink = PublicFuction.CNullToStr(cdt.Rows[4]["NewsOutLink"]);
                        if (isuseurl > 0 && newsoutlink.Length > 0)
                        {
                            if (newsoutlink.Length > 3 && newsoutlink.Substring(0, 3) == "www") StrHref2 = string.Format(" href=\"{0}\" target=\"_blank\" ", "http://" + newsoutlink);
                            else StrHref2 = string.Format(" href=\"{0}\" target=\"_blank\" ", newsoutlink);
                        }
                    }
                    else IsShow2 = 0;
                }
                if (cdt.Rows.Count > 5)
                {
                    StrUrl3 = GetImageUrl(cdt.Rows[5]["NewsImgUrl"], cdt.Rows[5]["ImgFileID"]);
                    if (StrUrl3 != "")
                    {
                        IsShow3 = 1;
                        StrUrl3 = "/" + StrUrl3.TrimStart('/');
                        int isuseurl = PublicFuction.CNullToInt(cdt.Rows[5]["IsUseURL"]);
                        string newsoutlink = PublicFuction.CNullToStr(cdt.Rows[5]["NewsOutLink"]);
                        if (isuseurl > 0 && newsoutlink.Length > 0)
                        {
                            if (newsoutlink.Length > 3 && newsoutlink.Substring(0, 3) == "www") StrHref3 = string.Format(" href=\"{0}\" target=\"_blank\" ", "http://" + newsoutlink);
                            else StrHref3 = string.Format(" href=\"{0}\" target=\"_blank\" ", newsoutlink);
                        }
                    }
                    else IsShow3 = 0;
                }
            }
        }
    }
}
