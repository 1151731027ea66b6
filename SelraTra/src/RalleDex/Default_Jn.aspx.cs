/*
 * Renders a portal home page from one cached multi-table result set. Page_Load first sends
 * visitors to the member home page when the registration-type parameter equals 10. Otherwise, on
 * the first request only, Bind fills the repeaters from the cached DataSet, folds a member link
 * list into two columns through BindMemberUrl, and sets the three banner slots through BindImg.
 * Those slots live in protected StrUrl, StrHref and IsShow fields that the markup can read, so
 * BindImg has to run before rendering. GetImageUrl and the CutStr helpers are public so the markup
 * can call them for each row.
 */
using System;
using System.Linq;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using COSystemLib.Ado;
using System.Data;
using RalleDex.Bll;
using COSystemLib.Base;
using COSystemLib;

namespace RalleDex
{
    public partial class Default_Jn : System.Web.UI.Page
    {
        #region 基础方法
        /// <summary>
        /// 获取会员注册类型，0 为无此项设置（需要企业注册页面（帐号和企业信息是一同填写的），1为需要单位注册页面；10为不需要单位注册页面）
        /// </summary>
        public static int CustomerRegType
        {
            get
            {
                // The parameter store is queried on every read, with no caching. The first row's
                // ParamValue is converted to an int.
                COSystemLib.Ado.SystemParamValue bll = new COSystemLib.Ado.SystemParamValue();
                DataTable dt = bll.queryParam(10403015);
                if (dt != null && dt.Rows != null && dt.Rows.Count > 0)
                {
                    DataRow dr = dt.Rows[0];
                    return PublicFuction.CNullToInt(dr["ParamValue"]);
                }
                // A null table or an empty result counts as 0, the "no such setting" case.
                return 0;
            }
        }

        /// <summary>
        /// Banner slot state filled by BindImg. IsShowN is 1 when slot N has an image. StrUrlN is
        /// the image path with exactly one leading slash. StrHrefN is either empty or a ready-made
        /// href and target attribute pair.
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

        protected System.Data.DataTable dtXLCG = new DataTable();
        #endregion

        protected void Page_Load(object sender, EventArgs e)
        {
                // Response.Redirect called with only a URL also ends the response, so a redirected
                // request never reaches Bind.
                if (CustomerRegType == 10)
                {
                    Response.Redirect("~/HfMember/Default.aspx");
                }
                // Data is queried and bound only on the first request; postbacks skip the queries.
                if (!IsPostBack)
                {
                    Bind();
                    repBind();
                }
        }

        public void repBind()
        {
            int count = this.Controls.Count;
            string para = this.Controls[0].NamingContainer.ToString();
        }
        #region 获取类型 需要的条数
        /// <summary>
        /// Returns up to number resources whose own kind is typeID or whose kind's parent is
        /// typeID. It keeps only rows still within LimitDay days of StartDate, where LimitDay 0
        /// means no limit. Rows are ordered by TopPoint, then OrderID, then newest PublicDate.
        /// Columns are aliased to the names the repeaters expect (NewsTitle, NewsID, NewsImgUrl,
        /// NewsOutLink). The with(nolock) hints read without taking shared locks, so uncommitted
        /// rows can appear.
        /// </summary>
        public DataTable getNewsByTypeID(int typeID, int number)
        {
            DataTable dt = new DataTable();


            string strSql = "select top " + number + " *,Title as NewsTitle,ResourceId as NewsID,\r\n            a.KindID as NewsClassID,PublicDate as NewsDate,URL as NewsOutLink,ImageUrl as NewsImgUrl\r\n            from  WEB_Resource  a  with(nolock)\r\n\t\t\tleft join WEB_ResourceKind b with(nolock) on a.KindId=b.KindId\r\n            where (a.KindId=" + typeID + " or b.Parent=" + typeID + ")\r\n            and (DateDiff(d, StartDate,GETDATE())<=LimitDay or LimitDay = 0 ) \r\n            order by TopPoint,a.OrderID, PublicDate desc";
            COSystemLib.DataSource.Query(strSql, null, dt);
            return dt;
        }
        #endregion

        #region 数据绑定
        /// <summary>
        /// 绑定数据
        /// </summary>
       
        private void Bind()
        {
            System.Diagnostics.Stopwatch elTime = new System.Diagnostics.Stopwatch();
            elTime.Start();
            TimeSpan elapsedTime = new TimeSpan();

            DataSet ds = new DataSet();
            // The whole home-page DataSet is shared through the ASP.NET cache under JnindexData
            // with a fixed five-minute absolute expiry. Content edits therefore appear at most
            // five minutes late, and every request in that window binds the same DataSet instance.
            if (Cache["JnindexData"] == null)
            {
                ds = new Web_NewsInfo().JnGetTopAll();
                DateTime dt = System.DateTime.Now.AddMinutes(5);
                Cache.Insert("JnindexData", ds, null, dt, System.Web.Caching.Cache.NoSlidingExpiration);
            }
            else
            {
                ds = (DataSet)Cache["JnindexData"];
            }
            // Table positions are fixed. The DataSet must hold at least 16 tables: tables 0 to 12
            // go to these repeaters in this order and table 15 to the banner slots. A shorter
            // result throws when indexed.
            rptFocus.DataSource = ds.Tables[0];
            rptFocus.DataBind();

            rptNews_top.DataSource = ds.Tables[1];
            rptNews_top.DataBind();

            rptNews.DataSource = ds.Tables[2];
            rptNews.DataBind();

            rptTopic_top.DataSource = ds.Tables[3];
            rptTopic_top.DataBind();

            rptTopic.DataSource = ds.Tables[4];
            rptTopic.DataBind();

            rptXhdt.DataSource = ds.Tables[5];
            rptXhdt.DataBind();

            rptMember.DataSource = ds.Tables[6];
            rptMember.DataBind();

            rptManager.DataSource = ds.Tables[7];
            rptManager.DataBind();

            rptZhengcefagui.DataSource = ds.Tables[8];
            rptZhengcefagui.DataBind();

            rptBidding.DataSource = ds.Tables[9];
            rptBidding.DataBind();

            rptAnalyse.DataSource = ds.Tables[10];
            rptAnalyse.DataBind();

            rptNotice.DataSource = ds.Tables[11];
            rptNotice.DataBind();

            rptView.DataSource = ds.Tables[12];
            rptView.DataBind();

            int totalCount;
            // The member link list is read fresh on each first load, outside the cache, and handed
            // to BindMemberUrl for the two-per-row layout.
            DataTable param = new Web_NewsInfo().GetByQueryIndex(999, 0, "1013 ", out totalCount);
            BindMemberUrl(param);
            BindImg(ds.Tables[15]);
            elTime.Stop();
            elapsedTime = elTime.Elapsed;

            elTime = new System.Diagnostics.Stopwatch();
        }
        #endregion

        #region 公共方法
        /// <summary>
        /// 判断会员信息：1登陆状态；0未登录
        /// </summary>
        public int IsLogin
        {
            get
            {
                // Session can be null when session state is off for the page, so it is checked
                // before indexing. Any non-null MemberID counts as logged in.
                if (Session != null && Session["MemberID"] != null)
                {
                    return 1;
                }
                else
                {
                    return 0;
                }
            }
        }

        //重新组合
        public string GetImageUrl(object imgUrl, object imgFileID)
        {
            string strImg = "";
            #region 获取图片 从图片库中
            // The image library takes priority: a positive imgFileID with a matching SystemFile
            // row yields that row's URL.
            if (imgFileID != null)
            {
                int fileID = PublicFuction.CNullToInt(imgFileID);
                if (fileID > 0)
                {
                    DataTable dt = new SystemFile().QueryFile(fileID);
                    if (dt != null && dt.Rows != null && dt.Rows.Count > 0)
                    {
                        strImg = PublicFuction.CNullToStr(dt.Rows[0]["URL"]);
                    }
                }
            }
            // The stored path is used only when its text is longer than five characters. So
            // "a.jpg" (exactly five) is ignored, and DBNull, whose text is empty, is ignored too;
            // both give an empty result. No leading slash is added here, so BindImg adds it.
            if (string.IsNullOrEmpty(strImg))
            {
                if (imgUrl != null && imgUrl.ToString().Length > 5)
                {
                    strImg = imgUrl.ToString();
                }
            }
            #endregion
            return strImg;
        }
 
        #region 公共函数
        /// <summary>
        /// 截取字符串
        /// </summary>
        /// <param name="str">要截取的字符串</param>
        /// <param name="length">要截取的长度</param>
        /// <returns></returns>
        public static string CutStrLen(string str, int length)
        {
            // Width counts characters above code 127 as two and ASCII as one. Once the running
            // width passes length, the first m-1 characters of the untrimmed input are kept and
            // "..." is appended. For "abcdef" with length 3, the width reaches 4 at "d" (m = 3),
            // giving "ab...". For "中文字" with length 4, it reaches 6 at "字" (m = 2), giving "中...".
            // Text that never passes length comes back trimmed. str must not be null.
            string str1 = str.Trim();
            int k = 0;
            int m = 0;
            foreach (char c in str)
            {
                if (c > 127)
                {
                    k += 2;
                }
                else
                {
                    k++;
                }
                if (k > length)
                {
                    str1 = str.Substring(0, m - 1) + "...";
                    break;
                }
                m++;
            }

            return str1;
        }
        public static string CutStyleLen(string str, int length)
        {
            // Uses the same width count as CutStrLen but does not truncate. It returns the fixed
            // style "height:46px;" when the text is wider than length, and otherwise returns the
            // trimmed text itself.
            string str1 = str.Trim();
            int k = 0;
            int m = 0;
            foreach (char c in str)
            {
                if (c > 127)
                {
                    k += 2;
                }
                else
                {
                    k++;
                }
                if (k > length)
                {
                    str1 = "height:46px;";
                    break;
                }
                m++;
            }

            return str1;
        }
        /// <summary>
        /// 对HTML标签处理后进行字符的截取显示
        /// </summary>
        /// <param name="str"></param>
        /// <param name="length"></param>
        /// <returns></returns>
        public static string CutStrLenHtml(string str, int length)
        {
            // Removes every run from "<" to the next ">", then the &nbsp; and &#160; entities, so
            // only visible text is measured. For example, "<p>Hi&nbsp;there</p>" becomes "Hithere"
            // before truncation.
            str = System.Text.RegularExpressions.Regex.Replace(str.Trim(), @"<[^>]*>", "", System.Text.RegularExpressions.RegexOptions.IgnoreCase).Trim();
            str = System.Text.RegularExpressions.Regex.Replace(str.Trim(), @"&(nbsp|#160);", "", System.Text.RegularExpressions.RegexOptions.IgnoreCase);
            return CutStrLen(str, length);
        }
        #endregion

        /// <summary>
        /// Folds a list into two columns per repeater row. Output row i takes source row 2i into
        /// the plain columns and row 2i+1 into the "2" columns.
        /// </summary>
        private void BindMemberUrl(DataTable cdt)
        {
            DataTable resultDT = new DataTable();
            resultDT.Columns.Add("NewsTitle", typeof(string));
            resultDT.Columns.Add("NewsID", typeof(string));
            resultDT.Columns.Add("NewsImgUrl", typeof(string));
            resultDT.Columns.Add("NewsTitle2", typeof(string));
            resultDT.Columns.Add("NewsID2", typeof(string));
            resultDT.Columns.Add("NewsImgUrl2", typeof(string));
            int leng1 = cdt.Rows.Count;
            // (Count-1)/2 is the last output index. Five rows give indexes 0 to 2: three output
            // rows, with the last right half left empty. Integer division truncates toward zero,
            // so an empty source gives (0-1)/2 = 0 and still yields one row with every column
            // empty.
            for (int i = 0; i <= (cdt.Rows.Count - 1) / 2; i++)
            {
                DataRow dr = resultDT.NewRow();
                if (leng1 > i * 2)
                {
                    dr["NewsTitle"] = cdt.Rows[i * 2]["NewsTitle"];
                    dr["NewsID"] = cdt.Rows[i * 2]["NewsID"];
                    dr["NewsImgUrl"] = cdt.Rows[i * 2]["NewsImgUrl"];
                }
                // The right half is filled only when a partner row exists, so an odd count leaves
                // the last right half as DBNull.
                if (leng1 > i * 2 + 1)
                {
                    dr["NewsTitle2"] = cdt.Rows[i * 2 + 1]["NewsTitle"];
                    dr["NewsID2"] = cdt.Rows[i * 2 + 1]["NewsID"];
                    dr["NewsImgUrl2"] = cdt.Rows[i * 2 + 1]["NewsImgUrl"];
                }
                resultDT.Rows.Add(dr);
            }
            rptMemberUrl.DataSource = resultDT;
            rptMemberUrl.DataBind();
        }
        private void BindXLCG(DataTable cdt)
        {
            DataTable resultDT = new DataTable();
            resultDT.Columns.Add("NewsTitle", typeof(string));
            resultDT.Columns.Add("NewsID", typeof(string));
            resultDT.Columns.Add("NewsImgUrl", typeof(string));
            resultDT.Columns.Add("NewsTitle2", typeof(string));
            resultDT.Columns.Add("NewsID2", typeof(string));
            resultDT.Columns.Add("NewsImgUrl2", typeof(string));
            int leng1 = cdt.Rows.Count;
            for (int i = 0; i <= (cdt.Rows.Count - 1) / 2; i++)
            {
                DataRow dr = resultDT.NewRow();
                if (leng1 > i * 2)
                {
                    dr["NewsTitle"] = cdt.Rows[i * 2]["NewsTitle"];
                    dr["NewsID"] = cdt.Rows[i * 2]["NewsID"];
                    dr["NewsImgUrl"] = cdt.Rows[i * 2]["NewsImgUrl"];
                }
                if (leng1 > i * 2 + 1)
                {
                    dr["NewsTitle2"] = cdt.Rows[i * 2 + 1]["NewsTitle"];
                    dr["NewsID2"] = cdt.Rows[i * 2 + 1]["NewsID"];
                    dr["NewsImgUrl2"] = cdt.Rows[i * 2 + 1]["NewsImgUrl"];
                }
                resultDT.Rows.Add(dr);
            }
        }

        /// <summary>
        /// Uses the same two-per-row folding as BindMemberUrl, but with only title and ID columns,
        /// and binds the result to dadLinks.
        /// </summary>
        private void BindDADLinks(DataTable cdt)
        {
            DataTable resultDT = new DataTable();
            resultDT.Columns.Add("NewsTitle", typeof(string));
            resultDT.Columns.Add("NewsID", typeof(string));
            resultDT.Columns.Add("NewsTitle2", typeof(string));
            resultDT.Columns.Add("NewsID2", typeof(string));
            int leng1 = cdt.Rows.Count;
            for (int i = 0; i <= (cdt.Rows.Count - 1) / 2; i++)
            {
                DataRow dr = resultDT.NewRow();
                if (leng1 > i * 2)
                {
                    dr["NewsTitle"] = cdt.Rows[i * 2]["NewsTitle"];
                    dr["NewsID"] = cdt.Rows[i * 2]["NewsID"];
                }
                if (leng1 > i * 2 + 1)
                {
                    dr["NewsTitle2"] = cdt.Rows[i * 2 + 1]["NewsTitle"];
                    dr["NewsID2"] = cdt.Rows[i * 2 + 1]["NewsID"];
                }
                resultDT.Rows.Add(dr);
            }
            dadLinks.DataSource = resultDT;

            dadLinks.DataBind();
        }

        #endregion

        /// <summary>
        /// 绑定图片及链接
        /// </summary>
        /// <param name="cdt"></param>

        protected void BindImg(DataTable cdt)
        {
            // Each of the first three source rows fills one banner slot. Rows past the third are
            // ignored, and slots without a row keep their field defaults.
            if (cdt != null && cdt.Rows.Count > 0)
            {
                StrUrl = GetImageUrl(cdt.Rows[0]["NewsImgUrl"], cdt.Rows[0]["ImgFileID"]);
                if (StrUrl != "")
                {
                    IsShow = 1;
                    // Normalises the path to exactly one leading slash: "upload/a.jpg" and
                    // "//upload/a.jpg" both become "/upload/a.jpg".
                    StrUrl = "/" + StrUrl.TrimStart('/');
                    int OurlCount = PublicFuction.CNullToInt(cdt.Rows[0]["IsUseURL"]);
                    string outlink = PublicFuction.CNullToStr(cdt.Rows[0]["NewsOutLink"]);
                    if (OurlCount > 0 && outlink.Length > 0)
                    {
                        if (outlink.Length > 3 && outlink.Substring(0, 3) == "www")
                            StrHref = string.Format(" href=\"{0}\" target=\"_blank\" ", "http://" + outlink);
                        else
                            StrHref = string.Format(" href=\"{0}\" target=\"_blank\" ", outlink);
                    }
                }
                else
                    IsShow = 0;
                // The second slot is filled by the same steps, only when a second row exists.
                if (cdt.Rows.Count > 1)
                {
                    StrUrl1 = GetImageUrl(cdt.Rows[1]["NewsImgUrl"], cdt.Rows[1]["ImgFileID"]);
                    if (StrUrl1 != "")
                    {
                        IsShow1 = 1;
                        StrUrl1 = "/" + StrUrl1.TrimStart('/');
                        int OurlCount = PublicFuction.CNullToInt(cdt.Rows[1]["IsUseURL"]);
                        string outlink = PublicFuction.CNullToStr(cdt.Rows[1]["NewsOutLink"]);
                        if (OurlCount > 0 && outlink.Length > 0)
                        {
                            if (outlink.Length > 3 && outlink.Substring(0, 3) == "www")
                                StrHref1 = string.Format(" href=\"{0}\" target=\"_blank\" ", "http://" + outlink);
                            else
                                StrHref1 = string.Format(" href=\"{0}\" target=\"_blank\" ", outlink);
                        }
                    }
                    else
                        IsShow1 = 0;
                }
                // The third slot follows the same rule and needs at least three rows.
                if (cdt.Rows.Count > 2)
                {
                    StrUrl2 = GetImageUrl(cdt.Rows[2]["NewsImgUrl"], cdt.Rows[2]["ImgFileID"]);
                    if (StrUrl2 != "")
                    {
                        IsShow2 = 1;
                        StrUrl2 = "/" + StrUrl2.TrimStart('/');
                        int OurlCount = PublicFuction.CNullToInt(cdt.Rows[2]["IsUseURL"]);
                        string outlink = PublicFuction.CNullToStr(cdt.Rows[2]["NewsOutLink"]);
                        if (OurlCount > 0 && outlink.Length > 0)
                        {
                            if (outlink.Length > 3 && outlink.Substring(0, 3) == "www")
                                StrHref2 = string.Format(" href=\"{0}\" target=\"_blank\" ", "http://" + outlink);
                            else
                                StrHref2 = string.Format(" href=\"{0}\" target=\"_blank\" ", outlink);
                        }
                    }
                    else
                        IsShow2 = 0;
                }
            }
        }
    }
}
