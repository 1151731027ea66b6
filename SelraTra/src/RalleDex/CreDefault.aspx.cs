/*
 * Builds the home page. On first load, Bind takes one multi-table DataSet from GetTopAll and binds
 * tables 2, 3 and 4 to rptFocus, rptNews_top and rptNews. It fills four repeaters with per-kind
 * lists from getNewsByTypeID, hands table 17 to BindImg for up to four image slots, and stores
 * table 20's row count in IsAdvert. It also runs two direct queries for rptXMXX and rptCMagazine.
 * BackUrl is read from a system parameter on every request, postbacks included. The static helpers
 * CutStrLen, CutStyleLen and CutStrLenHtml measure text width with non-ASCII characters counting
 * double.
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
using COSystemLib;
using COSystemLib.Ado;
using COSystemLib.Base;
using System.Diagnostics;

namespace RalleDex
{
    public class CreDefault : System.Web.UI.Page
    {
        /// <summary>
        /// Each IsShowN, StrUrlN and StrHrefN trio describes one image slot (the unsuffixed trio is
        /// slot 0) and is filled by BindImg from the row of the same index. A slot that gets no
        /// image keeps IsShow at 0.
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
        protected string BackUrl = "";//后台地址

        protected System.Web.UI.WebControls.Repeater rptFocus;
        protected System.Web.UI.WebControls.Repeater rptNews_top;
        protected System.Web.UI.WebControls.Repeater rptNews;
        protected System.Web.UI.WebControls.Repeater rpt3305;
        protected System.Web.UI.WebControls.Repeater rptCMagazine;
        protected System.Web.UI.WebControls.Repeater rptXMXX;
		protected System.Web.UI.WebControls.Repeater rpt3310;
        protected System.Web.UI.WebControls.Repeater rpt3315;
        protected System.Web.UI.WebControls.Repeater rpt3320;


		protected void Page_Load(object sender, EventArgs e)
        {
            if (!IsPostBack)
            {
                Bind();
                repBind();
            }

            /*这个涉及到前台后台访问，用户登陆模块的问题 */
            BackUrl = new SystemParamValue().getParamValue("10403015", "9");
        }
        public void repBind()
        {
            int childCount = this.Controls.Count;
            string s = this.Controls[0].NamingContainer.ToString();
        }

        /// <summary>
        /// Returns up to number rows of WEB_Resource for typeID itself or for kinds whose Parent is
        /// typeID. Rows must have LimitDay 0 or a StartDate within LimitDay days. The order is
        /// TopPoint, then OrderID (null as 0), then newest PublicDate. The columns are aliased to
        /// the News* names used in binding.
        /// </summary>
        public DataTable getNewsByTypeID(int typeID, int number)
        {
            DataTable dt = new DataTable();

            string sql = @"select top " + number + @" *,Title as NewsTitle,ResourceId as NewsID,
            a.KindID as NewsClassID,PublicDate as NewsDate,URL as NewsOutLink,ImageUrl as NewsImgUrl
            from  WEB_Resource  a 
			left join WEB_ResourceKind b on a.KindId=b.KindId
            where (a.KindId=" + typeID + " or b.Parent=" + typeID + @")
            and (DateDiff(d, StartDate,GETDATE())<=LimitDay or LimitDay = 0 ) 
            order by ISNULL(TopPoint,0),ISNULL(a.OrderID,0), PublicDate desc";
            DataSource.Query(sql, null, dt);
            return dt;
        }
       
        /// <summary>
        /// 首页绑定
        /// </summary>
        private void Bind()
        {
            Stopwatch sw = new Stopwatch();
            sw.Start();
            TimeSpan ts = new TimeSpan();
            // Tables are read by fixed position (2, 3, 4, 17 and 20), so the DataSet must contain
            // at least 21 tables or indexing throws.
            DataSet ds = new Web_NewsInfo().GetTopAll();


            rptFocus.DataSource = ds.Tables[2];
            rptFocus.DataBind();

            rptNews_top.DataSource = ds.Tables[3];
            rptNews_top.DataBind();

            rptNews.DataSource = ds.Tables[4];
            rptNews.DataBind();

            //CM协会动态
            rpt3320.DataSource = getNewsByTypeID(3320, 7);
            // Each of these four lists holds at most seven items from the given kind or its direct
            // child kinds.
            rpt3320.DataBind();


            sw.Stop();
            ts = sw.Elapsed;
            sw = new Stopwatch();
            sw.Start();

            

          

            //CM公司学习
            rpt3305.DataSource = getNewsByTypeID(3305, 7);
            rpt3305.DataBind();

            //CM项目学习
            rpt3310.DataSource = getNewsByTypeID(3310, 7);
            rpt3310.DataBind();

            //CM人生經驗
            rpt3315.DataSource = getNewsByTypeID(3315, 7);
            rpt3315.DataBind();

            DataTable cdt = ds.Tables[17];
            BindImg(cdt);
            // IsAdvert stores a row count rather than 0 or 1; any positive value means table 20
            // has rows.
            IsAdvert = ds.Tables[20].Rows.Count;

            // Lists up to six projects whose developer's activity has status 5. The year is taken
            // from the first four characters of the linked resource Title; when there is no linked
            // title the row sorts as year 1999. Rows run from newest year to oldest, then by
            // FinalTotal descending. CompanyCity is AreaName followed by a space.
            string sql = @"select top 6 prj.ProjectName,prj.ID,com.CompanyName,area .AreaName+' ' CompanyCity from register_companyproject prj
                            left join Register_CompanyDeveloperInfo com on prj.developId = com.ID

                            left join Register_WebResourceActivity act on com.WebResourceActivityID = act.id

							left join system_area area on com.CompanyCity= area.AreaCode
							left join web_resource res on act.ResourceID=res.ID
                            where act.status = 5
                            order by SUBSTRING( isnull(res.Title,'1999-01-01'),1,4)  desc ,act.FinalTotal desc";
            DataTable dt = new DataTable();
            DataSource.Query(sql, null, dt);
            rptXMXX.DataSource = dt;
            rptXMXX.DataBind();

            // Same status filter and ordering as the previous query, but one row per company, with
            // the extracted year returned as CreateYear.
            sql = @"select top 6 com.ID,com.CompanyName,act.CreRank,SUBSTRING( isnull(res.Title,'1999-01-01'),1,4) CreateYear
							from  Register_CompanyDeveloperInfo com 

                            left join Register_WebResourceActivity act on com.WebResourceActivityID = act.id
							left join web_resource res on act.ResourceID=res.ID
                            where act.status = 5
                            order by SUBSTRING( isnull(res.Title,'1999-01-01'),1,4) desc  ,act.FinalTotal desc";
            dt = new DataTable();
            DataSource.Query(sql, null, dt);
            rptCMagazine.DataSource = dt;
            rptCMagazine.DataBind();

            sw.Stop();
            ts = sw.Elapsed;
        }

         
        /// <summary>
        /// 登陆记录
        /// </summary>
        public int IsLogin
        {
            get
            {
                // Only the presence of MemberID in a live session is checked, not its value.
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
        /// <summary>
        /// 获 取图片
        /// </summary>
        /// <param name="imgUrl"></param>
        /// <param name="imgFileID"></param>
        /// <returns></returns>
        public string GetImageUrl(object imgUrl, object imgFileID)
        {
            // A positive imgFileID whose QueryFile call returns a row supplies the URL. Otherwise
            // imgUrl is used if its text is longer than five characters. The result is "" when
            // neither source yields a value.
            string strImgUrl = "";
            if (imgFileID != null)
            {
                int fileID = PublicFuction.CNullToInt(imgFileID);
                if (fileID > 0)
                {
                    System.Data.DataTable dt = new SystemFile().QueryFile(fileID);
                    if (dt != null && dt.Rows != null && dt.Rows.Count > 0)
                    {
                        strImgUrl = PublicFuction.CNullToStr(dt.Rows[0]["URL"]);
                    }
                }
            }
            if (string.IsNullOrEmpty(strImgUrl))
            {
                if (imgUrl != null && imgUrl.ToString().Length > 5)
                {
                    strImgUrl = imgUrl.ToString();
                }
            }
            return strImgUrl;
        }
        /// <summary>
        /// 截取的长度
        /// </summary>
        /// <param name="str"></param>
        /// <param name="length"></param>
        /// <returns></returns>
        public static string CutStrLen(string str, int length)
        {
            // Width counts 1 for each character up to code 127 and 2 for others. At the first
            // character that pushes the width past length, the text before it minus one more
            // character is kept and "..." is added. For example, "abcdef" with length 4 overflows
            // at index 4 and gives "abc...". "中文字" with length 4 overflows at index 2 and gives
            // "中...". Text that fits is returned trimmed.
            string strResult = str.Trim();
            int j = 0;
            int i = 0;
            foreach (char s in str)
            {
                if (s > 127)
                {
                    j = j + 2;
                }
                else
                {
                    j = j + 1;
                }
                if (j > length)
                {
                    strResult = str.Substring(0, i - 1) + "...";
                    break;
                }
                i++;
            }
            return strResult;
        }
        /// <summary>
        /// 截取的长度
        /// </summary>
        /// <param name="str"></param>
        /// <param name="length"></param>
        /// <returns></returns>
        public static string CutStyleLen(string str, int length)
        {
            // Uses the same width measure as CutStrLen, but returns the style text "height:46px;"
            // when the width exceeds length and the trimmed string otherwise. For example,
            // "abcdef" with length 4 gives "height:46px;", while "abc" gives "abc".
            string strResult = str.Trim();
            int j = 0;
            int i = 0;
            foreach (char s in str)
            {
                if (s > 127)
                {
                    j = j + 2;
                }
                else
                {
                    j = j + 1;
                }
                if (j > length)
                {
                    strResult = "height:46px;";
                    break;
                }
                i++;
            }
            return strResult;
        }
        /// <summary>
        /// 截取的长度
        /// </summary>
        /// <param name="str"></param>
        /// <param name="length"></param>
        /// <returns></returns>
        public static string CutStrLenHtml(string str, int length)
        {
            // Tags and non-breaking spaces are removed before measuring so markup does not count
            // toward the width. For example, "<p>ab&nbsp;c</p>" becomes "abc".
            str = System.Text.RegularExpressions.Regex.Replace(str.Trim(), "<[^>]*>", "", System.Text.RegularExpressions.RegexOptions.IgnoreCase).Trim();
            // Both "&nbsp;" and "&#160;" are removed in any letter case; other entities stay and
            // count toward the width.
            str = System.Text.RegularExpressions.Regex.Replace(str.Trim(), "&(nbsp|#160);", "", System.Text.RegularExpressions.RegexOptions.IgnoreCase);
            return CutStrLen(str, length);
        }

        protected void BindImg(DataTable cdt)
        {
            if (cdt != null && cdt.Rows.Count > 0)
            {
                StrUrl = GetImageUrl(cdt.Rows[0]["NewsImgUrl"], cdt.Rows[0]["ImgFileID"]);
                if (StrUrl != "")
                {
                    IsShow = 1;
                    StrUrl = "/" + StrUrl.TrimStart('/');
                    int isurl = PublicFuction.CNullToInt(cdt.Rows[0]["IsUseURL"]);
                    string outlink = PublicFuction.CNullToStr(cdt.Rows[0]["NewsOutLink"]);
                    if (isurl > 0 && outlink.Length > 0)
                    {
                        if (outlink.Length > 3 && outlink.Substring(0, 3) == "www") StrHref = string.Format(" href=\"{0}\" target=\"_blank\" ", "http://" + outlink);
                        else StrHref = string.Format(" href=\"{0}\" target=\"_blank\" ", outlink);
                    }
                }
                else
                    IsShow = 0;

                // Slot N is filled only when there are at least N+1 rows. For example, three rows
                // fill slots 0 to 2 and leave StrUrl3 empty and IsShow3 at 0.
                if (cdt.Rows.Count >= 2)
                {
                    StrUrl1 = GetImageUrl(cdt.Rows[1]["NewsImgUrl"], cdt.Rows[1]["ImgFileID"]);
                    if (StrUrl1 != "")
                    {
                        IsShow1 = 1;
                        StrUrl1 = "/" + StrUrl1.TrimStart('/');
                        int isurl = PublicFuction.CNullToInt(cdt.Rows[1]["IsUseURL"]);
                        string outlink = PublicFuction.CNullToStr(cdt.Rows[1]["NewsOutLink"]);
                        if (isurl > 0 && outlink.Length > 0)
                        {
                            if (outlink.Length > 3 && outlink.Substring(0, 3) == "www") StrHref1 = string.Format(" href=\"{0}\" target=\"_blank\" ", "http://" + outlink);
                            else StrHref1 = string.Format(" href=\"{0}\" target=\"_blank\" ", outlink);
                        }
                    }
                    else
                        IsShow1 = 0;
                }

                if (cdt.Rows.Count >= 3)
                {
                    StrUrl2 = GetImageUrl(cdt.Rows[2]["NewsImgUrl"], cdt.Rows[2]["ImgFileID"]);
                    if (StrUrl2 != "")
                    {
                        IsShow2 = 1;
                        StrUrl2 = "/" + StrUrl2.TrimStart('/');
                        int isurl = PublicFuction.CNullToInt(cdt.Rows[2]["IsUseURL"]);
                        string outlink = PublicFuction.CNullToStr(cdt.Rows[2]["NewsOutLink"]);
                        if (isurl > 0 && outlink.Length > 0)
                        {
                            if (outlink.Length > 3 && outlink.Substring(0, 3) == "www") StrHref2 = string.Format(" href=\"{0}\" target=\"_blank\" ", "http://" + outlink);
                            else StrHref2 = string.Format(" href=\"{0}\" target=\"_blank\" ", outlink);
                        }
                    }
                    else
                        IsShow2 = 0;
                }

                if (cdt.Rows.Count >= 4)
                {
                    StrUrl3 = GetImageUrl(cdt.Rows[3]["NewsImgUrl"], cdt.Rows[3]["ImgFileID"]);
                    if (StrUrl3 != "")
                    {
                        IsShow3 = 1;
                        StrUrl3 = "/" + StrUrl3.TrimStart('/');
                        int isurl = PublicFuction.CNullToInt(cdt.Rows[3]["IsUseURL"]);
                        string outlink = PublicFuction.CNullToStr(cdt.Rows[3]["NewsOutLink"]);
                        if (isurl > 0 && outlink.Length > 0)
                        {
                            if (outlink.Length > 3 && outlink.Substring(0, 3) == "www") StrHref3 = string.Format(" href=\"{0}\" target=\"_blank\" ", "http://" + outlink);
                            else StrHref3 = string.Format(" href=\"{0}\" target=\"_blank\" ", outlink);
                        }
                    }
                    else
                        IsShow3 = 0;
                }
            }
        }
    }
}
