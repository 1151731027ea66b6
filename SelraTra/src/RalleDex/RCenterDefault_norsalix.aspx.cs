/*
 * Builds a landing page from site content. On first load it runs one stored procedure that returns
 * a multi-table DataSet, plus several per-kind queries against WEB_Resource. Each result is bound
 * to a repeater, and the protected string fields OrgContent, Linka1/2 and Srca1/2 are filled for
 * the markup. Image paths go through GetImageUrl, which prefers a stored system file over a raw
 * path. The static Cut* helpers measure text with non-ASCII characters counted as width 2 and
 * others as width 1. IsLogin reports session login state as 1 or 0.
 */
using System;
using System.Data;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;
using COSystemLib;
using COSystemLib.Ado;
using COSystemLib.Base;
using System.Text.RegularExpressions;

namespace RalleDex
{
    public partial class RCenterDefault_norsalix : System.Web.UI.Page
    {
       /// <summary>
       /// These start empty, so the markup renders nothing for a block whose data is missing.
       /// </summary>
       protected string OrgContent = "";
        protected string Linka1 = "";
        protected string Linka2 = "";
        protected string Srca1 = "";
        protected string Srca2 = "";
        protected void Page_Load(object sender, EventArgs e)
        {
            // Data is loaded only on the first request, so postbacks do no database work here.
            if (!IsPostBack)
            {
                Bind();
            }
        }
        public DataTable getNewsByTypeID(int typeID, int number)
        {
            DataTable RcTable = new DataTable();
            // SecondTitle is Summary when, with null treated as empty, it is longer than 6
            // characters; otherwise it is the start of Content. The aliases give the columns the
            // News* names the repeaters bind to. A row is kept while the days since StartDate are
            // at most LimitDay; LimitDay 0 keeps it always. Rows sort ascending by TopPoint, then
            // OrderID, then newest PublicDate. typeID and number are ints, so only digits are
            // spliced into the text.
            string strWhere = "select top " + number + "  case when len(ISNULL(Summary,''))>6 then Summary else substring(Content,0,2000) end SecondTitle , *,Title as NewsTitle,ResourceId as NewsID,\r\n            KindID as NewsClassID,PublicDate as NewsDate,URL as NewsOutLink,ImageUrl as NewsImgUrl\r\n            from  WEB_Resource where KindId=" + typeID + "\r\n            and (DateDiff(d, StartDate,GETDATE())<=LimitDay or LimitDay = 0 ) \r\n            order by ISNULL(TopPoint,0),ISNULL(OrderID,0), PublicDate desc";
            // Runs the text query with no parameters and fills RcTable.
            DataSource.Query(strWhere, null, RcTable);
            return RcTable;
        }
        private void Bind()
        {
            // Fetched once per bind. Tables 3 and 8 are read below, and their content is set by
            // the stored procedure's result order.
            DataSet alldt = GetTopAll();
            //焦点
            rptFocus.DataSource = getNewsByTypeID(108210, 7);
            rptFocus.DataBind();
            //最新动态
            rptNews_top.DataSource = getNewsByTypeID(108210, 7);
            // Same kind ID and count as the focus list, so this binds the same rows from a second
            // query.
            rptNews_top.DataBind();
            //公司简介
            if (alldt.Tables[3].Rows.Count > 0)
            {
                // Takes Content from the first row of table 3; OrgContent stays empty when that
                // table has no rows.
                OrgContent = alldt.Tables[3].Rows[0]["Content"].ToString();
            }
            //财税视点
            rptCView.DataSource = getNewsByTypeID(108220, 7);
            rptCView.DataBind();
            //实务争鸣
            Repeater1.DataSource = getNewsByTypeID(108300, 7);
            Repeater1.DataBind();
            //政务法规
            rptPRegulations.DataSource = getNewsByTypeID(108320, 7);
            rptPRegulations.DataBind();
            // Table 8 supplies up to two link/image pairs for Linka1/Srca1 and Linka2/Srca2.
            BindLinkImg(alldt.Tables[8]);
            //增值服务
            rptAddTax.DataSource = getNewsByTypeID(108230, 7);
            rptAddTax.DataBind();
            //财税解析
            rptAnalysis.DataSource = getNewsByTypeID(108330, 7);
            rptAnalysis.DataBind();
        }
        #region 绑定多个链接
        public void BindLinkImg(DataTable ldt)
        {
            if (ldt != null && ldt.Rows.Count > 0)
            {
                if (ldt.Rows[0]["NewsOutLink"] != null)
                {
                    Linka1 = ldt.Rows[0]["NewsOutLink"].ToString();
                    // The prefix is added to the untrimmed value; only the test uses the trimmed
                    // form.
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
        #endregion
        public string GetLinka(object ourl)
        {
            string thisUrl = "";
            if (ourl != null && ourl.ToString().Trim().Length >= 7)
            {
                if (ourl.ToString().Trim().Substring(0, 7).ToLower() != "http://")
                {
                    thisUrl = ourl.ToString();
                }
                else
                {
                    thisUrl = ourl.ToString();
                }
            }
            return thisUrl;
        }
        /// <summary>
        /// Returns 1 when the session holds MemberID and 0 otherwise, including when there is no
        /// session.
        /// </summary>
        public int IsLogin        {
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
        /// A positive file ID wins: its first file row's URL is used, with leading slashes
        /// collapsed to one. For example, "//img/a.png" becomes "/img/a.png". Only when that yields
        /// nothing is imgUrl used, and only if longer than 5 characters. Otherwise the result is an
        /// empty string.
        /// </summary>
        public string GetImageUrl(object imgUrl, object imgFileID)        {
            string imageUrl = "";
            if (imgFileID != null)            {
                int iFileID = COSystemLib.Base.PublicFuction.CNullToInt(imgFileID);
                if (iFileID > 0)
                {
                    SystemFile sysFile = new SystemFile();
                    DataTable fileDt = sysFile.QueryFile(iFileID);
                    if (fileDt != null && fileDt.Rows != null && fileDt.Rows.Count > 0)
                    {
                        imageUrl = "/" + COSystemLib.Base.PublicFuction.CNullToStr(fileDt.Rows[0]["URL"]).TrimStart('/');
                    }
                }
            }
            if (string.IsNullOrEmpty(imageUrl))
            {
                if (imgUrl != null && imgUrl.ToString().Length > 5)
                {
                    imageUrl = "/" + imgUrl.ToString().TrimStart('/');
                }
            }
            return imageUrl;
        }
        /// <summary>
        /// 返回指定长度的截取后字符串(标识"...")，若字符串小于指定长度，返回原字符串
        /// </summary>
        /// <param name="str"></param>
        /// <param name="length"></param>
        /// <returns></returns>
        public static string CutStrLen(string str, int length)        {
            // Walks the untrimmed string, adding 2 for each char above 127 and 1 otherwise. flag
            // counts the chars already passed. When the width first exceeds length, it cuts to
            // flag-2 chars plus "...". Example: "abcdef" with length 4 exceeds at 'e' with flag 4,
            // giving "ab...". If the width never exceeds length, the trimmed string is returned.
            string outstr = str.Trim();//输出字符串
            int len = 0;//截至目前获取字符串长度，每个汉字为2，每个字母为1
            int flag = 0;
            foreach (char ch in str)
            {
                if (ch > 127)
                {
                    len += 2;
                }
                else
                {
                    len += 1;
                }
                if (len > length)
                {
                    outstr = str.Substring(0, flag - 2) + "...";
                    break;
                }
                flag++;
            }
            return outstr;
        }
             /// <summary>
        /// 字符串超过指定长度时返回样式"height:46px;"，否则返回原字符串
        /// </summary>
        /// <param name="str"></param>
        /// <param name="length"></param>
        /// <returns></returns>
        public static string CutStyleLen(string str, int length)
        {
            // Uses the same width count as CutStrLen, so two CJK chars and one letter count as
            // width 5.
            string outstr = str.Trim();//输出字符串
            int len = 0;//截至目前获取字符串长度，每个汉字为2，每个字母为1
            int flag = 0;
            foreach (char ch in str)
            {
                if (ch > 127)
                {
                    len += 2;
                }
                else
                {
                    len += 1;
                }
                if (len > length)
                {
                    outstr = "height:46px;";
                    break;
                }
                flag++;
            }
            return outstr;
        }
        /// <summary>
        /// 返回去HTML代码后截取的字符串
        /// </summary>
        /// <param name="str"></param>
        /// <param name="length"></param>
        /// <returns></returns>
        public static string CutStrLenHtml(string str, int length)        {
            // Tags matching <[^>]*> are removed before measuring, so markup does not count toward
            // the width. For example, "<b>abc</b>" is measured as "abc".
            str = Regex.Replace(str, "<[^>]*>", "");
            return CutStrLen(str, length);
        }
        public DataSet GetTopAll()        {
            DataSet ds = new DataSet();
            // Calls the stored procedure without parameters; the table order in ds is whatever it
            // returns.
            DataSource.RunProc("Web_NewsInfo_GetRCenterTopAll", null, ds);
            return ds;
        }
    }
}
