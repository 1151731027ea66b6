/*
 * Builds a landing page from several data sources. On first load Bind runs a stored procedure that
 * returns a multi-table DataSet and binds its tables by position to repeaters. It also fills three
 * more repeaters from direct resource queries. BindLinkImg turns two rows into link and image
 * fields for the markup. IsLogin and the string-cutting helpers are meant to be called from markup
 * expressions.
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
using COSystemLib.Ado;
using COSystemLib.Base;

namespace RalleDex
{
    public partial class RCenterDefault : System.Web.UI.Page
    {
        #region 页面初始化
        protected void Page_Load(object sender, EventArgs e)
        {
            if (!IsPostBack)
            {
                Bind();
            }
        }
        #endregion

        #region 绑定数据
       /// <summary>
       /// Unlike the category page's version, this matches only the exact kind, not its child
       /// kinds; the display-window filter and ordering are the same.
       /// </summary>
       public DataTable getNewsByTypeID(int typeID, int number)
        {
            DataTable ldt = new DataTable();
            string sql = @"select top " + number + @" *,Title as NewsTitle,ResourceId as NewsID,
            KindID as NewsClassID,PublicDate as NewsDate,URL as NewsOutLink,ImageUrl as NewsImgUrl
            from  WEB_Resource where KindId=" + typeID + @"
            and (DateDiff(d, StartDate,GETDATE())<=LimitDay or LimitDay = 0 ) 
            order by ISNULL(TopPoint,0),ISNULL(OrderID,0), PublicDate desc";
            COSystemLib.DataSource.Query(sql, null, ldt);
            return ldt;
        }
        /// <summary>
        /// 绑定数据
        /// </summary>
        private void Bind()
        {
            // Tables are used strictly by position and table 2 is never bound; the procedure must
            // return at least twelve tables, or the indexing below throws.
            DataSet ldt = this.GetTopAll();
            rpt5094.DataSource = this.getNewsByTypeID(5094,6);
            rpt5094.DataBind();

            rptxiangguanbaogao.DataSource = this.getNewsByTypeID(501055, 6);
            rptxiangguanbaogao.DataBind();
            rptzibenshichang.DataSource = this.getNewsByTypeID(501090, 6);
            rptzibenshichang.DataBind();
            
            rptFocus.DataSource = ldt.Tables[0];
            rptFocus.DataBind();

            rptNews_top.DataSource = ldt.Tables[1];
            rptNews_top.DataBind();

            // Only the first row's Content is used; with no rows OrgContent stays empty.
            if (ldt.Tables[3].Rows.Count > 0)
            {
                OrgContent = ldt.Tables[3].Rows[0]["Content"].ToString();
            }

            // 会员风采
            rptCView.DataSource = ldt.Tables[4];
            rptCView.DataBind();

            rptRReport.DataSource = ldt.Tables[5];
            rptRReport.DataBind();

            rptACenter.DataSource = ldt.Tables[6];
            rptACenter.DataBind();

            rptPRegulations.DataSource = ldt.Tables[7];
            rptPRegulations.DataBind();

            BindLinkImg(ldt.Tables[8]);

            rptAddTax.DataSource = ldt.Tables[9];
            rptAddTax.DataBind();

            rptAnalysis.DataSource = ldt.Tables[10];
            rptAnalysis.DataBind();

            rptIncreaseOrg2.DataSource = ldt.Tables[11];
            rptIncreaseOrg2.DataBind();

           
        }

        /// <summary>
        /// 获得图片
        /// </summary>
        /// <param name="ldt"></param>
        public void BindLinkImg(DataTable ldt)
        {
            // Each slot is filled only when its row exists, so with one row Linka2 and Srca2 stay
            // empty.
            if (ldt != null && ldt.Rows.Count > 0)
            {
                // The DataRow indexer returns DBNull rather than null for database nulls, so this
                // check passes for them and the link becomes an empty string.
                if (ldt.Rows[0]["NewsOutLink"] != null)
                {
                    Linka1 = ldt.Rows[0]["NewsOutLink"].ToString();
                    if (Linka1.Trim().Length > 6 && Linka1.Trim().Substring(0, 3).ToLower() == "www") Linka1 = "http://" + Linka1;
                }
                Srca1 = GetImageUrl(ldt.Rows[0]["NewsImgUrl"], ldt.Rows[0]["ImgFileID"]);
            }
            if (ldt != null && ldt.Rows.Count > 1)
            {
                if (ldt.Rows[1]["NewsOutLink"] != null)
                {
                    Linka2 = ldt.Rows[1]["NewsOutLink"].ToString();
                    if (Linka2.Trim().Length > 6 && Linka2.Trim().Substring(0, 3).ToLower() == "www") Linka2 = "http://" + Linka2;
                }

                Srca2 = GetImageUrl(ldt.Rows[1]["NewsImgUrl"], ldt.Rows[1]["ImgFileID"]);

            }

        }

        public string GetLinka(object ourl)
        {
            string Strg = "";
            
                if (ourl != null && ourl.ToString().Trim().Length >= 7)
                {
                    if (ourl.ToString().Trim().Substring(0, 7).ToLower() != "http://")
                    {
                        Strg = ourl.ToString();
                    }
                    else Strg = ourl.ToString();
                }

                 
            return Strg;
        }

        protected string OrgContent = "";
        protected string Linka1 = "";
        protected string Linka2 = "";
        protected string Srca1 = "";
        protected string Srca2 = "";

        /// <summary>
        /// Returns 1 when the session holds a MemberID entry and 0 otherwise, as an integer flag
        /// for markup expressions.
        /// </summary>
        public int IsLogin
        {
            get
            {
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
        /// 获得图片路径
        /// </summary>
        public  string GetImageUrl(object imgUrl, object imgFileID)
        {
            // Same lookup order as on the list page: file ID first, then imgUrl if longer than
            // five characters. Here each result gets a single leading slash. A file row with an
            // empty URL still yields "/", which is non-empty, so the imgUrl fallback is then
            // skipped.
            string sImg = "";

            if (imgFileID != null)
            {
                int id = PublicFuction.CNullToInt(imgFileID);
                if (id > 0)
                {
                    DataTable ldt = new COSystemLib.Ado.SystemFile().QueryFile(id);
                    if (ldt != null && ldt.Rows != null && ldt.Rows.Count > 0)
                    {
                        sImg = "/" + PublicFuction.CNullToStr(ldt.Rows[0]["URL"]).TrimStart('/');

                    }
                }
            }
            if (string.IsNullOrEmpty(sImg))
            {
                if (imgUrl != null && imgUrl.ToString().Length > 5)
                {
                    sImg = "/" + imgUrl.ToString().TrimStart('/');
                } 
            }
            return sImg;
        }

        /// <summary>
        /// 截取指定长度的字符串
        /// </summary>
        /// <param name="str">要截取的字符串</param>
        /// <param name="length">长度</param>
        /// <returns></returns>
        public static string CutStrLen(string str, int length)
        {
            // Characters above 127 count as two width units and all others as one. When the
            // running width first exceeds length, the text is cut two characters before the
            // overflowing one and "..." is added: "abcdef" with length 4 overflows at index 4 and
            // gives "ab...". With no overflow, the trimmed input is returned.
            string output = str.Trim();
            int TS = 0;
            int String_length = 0;
            foreach (char Char in str)
            {
                if (Char > 127)
                {
                    TS += 2;
                }
                else
                {
                    TS++;
                }


                if (TS > length)
                {
                    output = str.Substring(0, String_length - 2) + "...";
                    break;
                }

                String_length++;
            }
            return output;
        }

        /// <summary>
        /// 超出指定长度时返回高度样式，否则返回原字符串
        /// </summary>
        /// <param name="str">要检查的字符串</param>
        /// <param name="length">长度</param>
        /// <returns></returns>
        public static string CutStyleLen(string str, int length)
        {
            // Uses the same width count, but returns the CSS text "height:46px;" on overflow;
            // otherwise it returns the trimmed string. For example, two characters above 127 with
            // length 3 give width 4 and return the style.
            string output = str.Trim();
            int TS = 0;
            int String_length = 0;
            foreach (char Char in str)
            {
                if (Char > 127)
                {
                    TS += 2;
                }
                else
                {
                    TS++;
                }


                if (TS > length)
                {
                    output = "height:46px;";
                    break;
                }

                String_length++;
            }
            return output;
        }

        /// <summary>
        /// 截取指定长度的字符串(去除HTML标签)
        /// </summary>
        /// <param name="str">要截取的字符串</param>
        /// <param name="length">长度</param>
        /// <returns></returns>
        public static string CutStrLenHtml(string str, int length)
        {
            // Strips anything shaped like a tag, e.g. "<b>Hi</b>" becomes "Hi", so markup does not
            // count toward the width.
            str = System.Text.RegularExpressions.Regex.Replace(str, "<[^>]*>", "");
            return CutStrLen(str, length);
        }

        public DataSet GetTopAll()
        {
            DataSet ldt = new DataSet();
            // Bind reads the result tables by index, so their order must match the procedure's
            // result sets.
            COSystemLib.DataSource.RunProc("Web_NewsInfo_GetRCenterTopAll", null, ldt);
            return ldt;
        }



        #endregion
    }
}
