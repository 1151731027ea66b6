/*
 * Builds the home page. When the customer registration parameter equals 10, every request is sent
 * to another default page. Otherwise, on first load, a DataSet of news tables, cached for five
 * minutes under one key, is bound table by table to fixed repeaters. A separately fetched list is
 * bound to the link repeater. The static helpers shorten text by display width, counting non-ASCII
 * characters as double width, for use in rendered rows.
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
using COSystemLib.Ado;
using RalleDex.Bll;
using COSystemLib.Base;


namespace RalleDex
{
    public class Index : System.Web.UI.Page
    {
        protected Repeater rptFocus;
        protected Repeater rptHotNews;
        protected Repeater rptNotice;
        protected Repeater rptNews_top;
        protected Repeater rptTopic_top;
        protected Repeater rptNomalNews;
        protected Repeater Repeater11;
        protected Repeater Repeater12;
        protected Repeater Repeater13;
        protected Repeater Repeater14;
        protected Repeater Repeater17;
        protected Repeater rptFocus2;
        protected Repeater Repeater18;
        protected Repeater Repeater19;
        protected Repeater Repeater20;
        protected Repeater Repeater21;
        protected Repeater RepeaterLink;

        protected DataTable dtXLCG = new DataTable();

        /// <summary>
        /// Queries parameter 10403015 on every access and returns the ParamValue of the first row,
        /// or 0 when there are no rows.
        /// </summary>
        public static int CustomerRegType
        {
            get
            {
                COSystemLib.Ado.SystemParamValue ado = new COSystemLib.Ado.SystemParamValue();
                DataTable dt = ado.queryParam(10403015);
                if (dt != null && dt.Rows != null && dt.Rows.Count > 0)
                {
                    DataRow dr = dt.Rows[0];
                    return PublicFuction.CNullToInt(dr["ParamValue"]);
                }
                return 0;
            }
        }
        protected void Page_Load(object sender, EventArgs e)
        {
            // Response.Redirect with only a URL ends the response, so nothing after it, including
            // binding, runs for redirected requests.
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

        public void repBind()
        {
            int i = this.Controls.Count;
            string j=this.Controls[0].NamingContainer.ToString();
         }

        

        private void Bind()
        {
            System.Diagnostics.Stopwatch timeForEach = new System.Diagnostics.Stopwatch();
            timeForEach.Start();
            TimeSpan ts2;
            DataSet ds = new DataSet();

            // All requests share this cached DataSet. The expiry is absolute at five minutes, so
            // the first request after expiry rebuilds it from the database.
            if (Cache["HangZhouindexData"] == null)
            {
                ds = new Web_NewsInfo().GetHangZhouTopAll();

                DateTime tomorrow = System.DateTime.Now.AddMinutes(5);//设置过期时间为5分
                Cache.Insert("HangZhouindexData", ds, null, tomorrow, System.Web.Caching.Cache.NoSlidingExpiration);
            }
            else
            {
                ds = (DataSet)Cache["HangZhouindexData"];
            }           

            #region 绑定首页新闻列表

            // Each table index is a fixed position in the set returned by GetHangZhouTopAll.
            // Tables 12 and 0 are bound without a row check.
            rptFocus.DataSource = ds.Tables[12];//焦点新闻  935
            rptFocus.DataBind();
            if (ds.Tables[1] != null && ds.Tables[1].Rows.Count > 0)
            {
                rptHotNews.DataSource = ds.Tables[1];//热门资讯
                rptHotNews.DataBind();
            }
            if (ds.Tables[2] != null && ds.Tables[2].Rows.Count > 0)
            {
                // CopyToDataTable throws on an empty sequence, so the Rows.Count guard above is
                // what keeps Take(4) safe.
                rptNotice.DataSource = ds.Tables[2].AsEnumerable().Take(4).CopyToDataTable();//行业动态
                rptNotice.DataBind();
            }
            if (ds.Tables[3] != null && ds.Tables[3].Rows.Count > 0)
            {
                rptNews_top.DataSource = ds.Tables[3].AsEnumerable().Take(4).CopyToDataTable();//物业快读
                rptNews_top.DataBind();
            }
            if (ds.Tables[4] != null && ds.Tables[4].Rows.Count > 0)
            {
                rptTopic_top.DataSource = ds.Tables[4].AsEnumerable().Take(4).CopyToDataTable();//物业专题
                rptTopic_top.DataBind();
            }
            if (ds.Tables[5] != null && ds.Tables[5].Rows.Count > 0)
            {
                rptNomalNews.DataSource = ds.Tables[5];//行业资讯
                rptNomalNews.DataBind();
            }
            if (ds.Tables[6] != null && ds.Tables[6].Rows.Count > 0)
            {
                Repeater11.DataSource = ds.Tables[6].AsEnumerable().Take(5).CopyToDataTable();//行业法规
                Repeater11.DataBind();
            }
            if (ds.Tables[7] != null && ds.Tables[7].Rows.Count > 0)
            {
                Repeater12.DataSource = ds.Tables[7].AsEnumerable().Take(5).CopyToDataTable();//行业政策
 
                Repeater12.DataBind();
            }
            if (ds.Tables[8] != null && ds.Tables[8].Rows.Count > 0)
            {
                Repeater13.DataSource = ds.Tables[8].AsEnumerable().Take(5).CopyToDataTable();//业界风采
 
                Repeater13.DataBind();
            }

            if (ds.Tables[9] != null && ds.Tables[9].Rows.Count > 0)
            {
                Repeater14.DataSource = ds.Tables[9].AsEnumerable().Take(5).CopyToDataTable();//专家专栏
                Repeater14.DataBind();
            }
            //会员前十
            if (ds.Tables[11] != null && ds.Tables[11].Rows.Count > 0)
            {
            }
            //招聘列表            
            if (ds.Tables[10] != null && ds.Tables[10].Rows.Count > 0)
            {
                // Only the first row is shown.
                Repeater17.DataSource = ds.Tables[10].AsEnumerable().Take(1).CopyToDataTable();
                Repeater17.DataBind();
            }
            //大图新闻数据源
            rptFocus2.DataSource = ds.Tables[0];
            rptFocus2.DataBind();

            //排行榜
            if (ds.Tables[13] != null && ds.Tables[13].Rows.Count > 0)
            {
                Repeater18.DataSource = ds.Tables[13].AsEnumerable().Take(1).CopyToDataTable();
                Repeater18.DataBind();
            }
            //活动新闻
            if (ds.Tables[14] != null && ds.Tables[14].Rows.Count > 0)
            {
                Repeater20.DataSource = ds.Tables[14].AsEnumerable().Take(1).CopyToDataTable();
                Repeater20.DataBind();
            }
            //茶座
            if (ds.Tables[15] != null && ds.Tables[15].Rows.Count > 0)
            {
                Repeater19.DataSource = ds.Tables[15].AsEnumerable().Take(3).CopyToDataTable();
                Repeater19.DataBind();
            }
            //视讯
            if (ds.Tables[16] != null && ds.Tables[16].Rows.Count > 0)
            {
                Repeater21.DataSource = ds.Tables[16].AsEnumerable().Take(3).CopyToDataTable();
                Repeater21.DataBind();
            }
            //行业名企
            int countRow;
            // This list is queried on every first load and is not part of the cached DataSet.
            RepeaterLink.DataSource = new Web_NewsInfo().GetByQueryIndex(999, 0, "9906", out countRow);
            RepeaterLink.DataBind();
            
            #endregion

            timeForEach.Stop();
            ts2 = timeForEach.Elapsed;
            timeForEach = new System.Diagnostics.Stopwatch();
            timeForEach.Start();
         }
 

        /// <summary>
        /// Returns 1 when the session holds a MemberID, otherwise 0.
        /// </summary>
        public int IsLogin
        {
            get
            {
                if ((Session != null) && (Session["MemberID"] != null))
                {
                    return 1;
                }
                else
                {
                    return 0;
                }
            }
        }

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

        /// <summary>
        /// 获取图片地址
        /// </summary>
        /// <param name="imgUrl"></param>
        /// <param name="imgFileID"></param>
        /// <returns></returns>
        public string GetImageUrl(object imgUrl, object imgFileID)
        {
            // The file table URL wins when the file ID is positive and found. Otherwise imgUrl is
            // used only if it is longer than 5 characters, else the result is empty.
            string str = "";
            if (imgFileID != null)
            {
                int FileID = COSystemLib.Base.PublicFuction.CNullToInt(imgFileID);
                if (FileID > 0)
                {
                    COSystemLib.Ado.SystemFile fileDal = new COSystemLib.Ado.SystemFile();
                    DataTable fileInfo = fileDal.QueryFile(FileID);
                    if (fileInfo != null && fileInfo.Rows != null && fileInfo.Rows.Count > 0)
                    {
                        str = COSystemLib.Base.PublicFuction.CNullToStr(fileInfo.Rows[0]["URL"]);
                    }
                }
            }
            if (string.IsNullOrEmpty(str))
            {
                if (imgUrl != null && imgUrl.ToString().Length > 5)
                {
                    str = imgUrl.ToString();
                }
            }
            return str;
        }

        /// <summary>
        /// HTML is stripped first. Each character above 127 counts as width 2 and ASCII as 1. When
        /// the running width passes length, the text up to character i − 1 gets "..." appended. For
        /// example, "abcdef" with length 4 overflows at 'e' (i = 4), giving "abc...". A text that
        /// fits is returned trimmed.
        /// </summary>
        public static string CutStrLen(string str, int length)
        {
            str = COSystemLib.Base.PublicFunction.NoHTML(str);
            string result = str.Trim();
            int currentLength = 0;
            int i = 0;
            foreach (char e in str)
            {
                if (e > 127)
                {
                    currentLength += 2;
                }
                else
                {
                    currentLength++;
                }

                if (currentLength > length)
                {
                    result = str.Substring(0, i - 1) + "...";
                    break;
                }
                i++;
            }

            return result;
        }

        /// <summary>
        /// The same width count decides the result: text that fits is returned trimmed as-is, and
        /// anything wider than length returns the style "height:46px;" instead.
        /// </summary>
        public static string CutStyleLen(string str, int length)
        {
            string result = str.Trim();
            int currentLength = 0;
            int i = 0;
            foreach (char e in str)
            {
                if (e > 127)
                {
                    currentLength += 2;
                }
                else
                {
                    currentLength++;
                }

                if (currentLength > length)
                {
                    result = "height:46px;";
                    break;
                }
                i++;
            }

            return result;
        }

        public static string CutStrLenHtml(string str, int length)
        {
            // Tags are removed first, then &nbsp; and &#160; entities, before the width-based cut.
            str = System.Text.RegularExpressions.Regex.Replace(str.Trim(), @"<[^>]*>", "", System.Text.RegularExpressions.RegexOptions.IgnoreCase).Trim();
            str = System.Text.RegularExpressions.Regex.Replace(str.Trim(), @"&(nbsp|#160);", "", System.Text.RegularExpressions.RegexOptions.IgnoreCase);
            return CutStrLen(str, length);

        }
    }
}
