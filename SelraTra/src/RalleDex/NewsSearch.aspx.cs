/*
 * Runs a title search over news items for the KeyWord request value and binds one page of results
 * to Repeater1 under aspNetPager. BindNews cleans the keyword, builds an extra WHERE fragment from
 * it, and records the searched terms in splitKeyWord. Page_Load calls it on the first request and
 * AspNetPager_PageChanged calls it on every page change, so each call rebuilds both the clause and
 * the term list from the request. CutStrLen is a separate static helper that shortens text by
 * display width.
 */
using System;
using System.Data;
using System.Collections;
using System.Linq;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;
using RalleDex.Bll;
using COSystemLib.Base;

namespace RalleDex
{
    public partial class NewsSearch : System.Web.UI.Page
    {
        /// <summary>
        /// Comma-separated list of every term that went into the LIKE clauses. BindNews resets it
        /// to empty first, so it only ever holds the terms of the current request.
        /// </summary>
        protected string splitKeyWord;
        #region 页面初始化
        protected void Page_Load(object sender, EventArgs e)
        {
            // Page changes arrive as postbacks and are bound by AspNetPager_PageChanged instead,
            // so the query runs once per request either way.
            if (!IsPostBack)
            {
                BindNews();
            }
        }
        #endregion
        #region 绑定数据
        /// <summary>
        /// 绑定新闻数据
        /// </summary>
        private void BindNews()
        {
            splitKeyWord = string.Empty;
            // The keyword is unescaped, passed through NoSQl, trimmed and whitespace-collapsed in
            // that order, so the clause and splitKeyWord both see the final text.
            string keyword = PublicFunction.unescape(PublicFuction.CNullToStr(Request["KeyWord"]));
            keyword = PublicFunction.NoSQl(keyword);
            keyword = keyword.Trim();
            // Runs of whitespace become one space, so "a   b" and "a b" produce the same clause.
            keyword = System.Text.RegularExpressions.Regex.Replace(keyword, @"\s+", " ");

            // An empty keyword skips the query entirely: the repeater is not rebound and the pager
            // is not changed.
            if (!string.IsNullOrEmpty(keyword))
            {
                string strWhere = string.Empty;

                #region 切分字符串，组装SQL语句
                // 搜索结果中要高亮显示的关键字
                if (keyword.Length > 2)
                {
                    // Longer keywords are split with the PanGu segmenter. The whole keyword is
                    // always the first OR term, then each segment of two or more characters is
                    // added, so one-character pieces never widen the search.
                    PanGu.Segment seg = new PanGu.Segment();
                    System.Collections.Generic.ICollection<PanGu.WordInfo> wordlist = seg.DoSegment(keyword);
                    strWhere += " A.Title like '%" + keyword.Replace("'", "''") + "%'  OR";
                    splitKeyWord += keyword + ",";
                    for (int i = 0; i < wordlist.Count; i++)
                    {
                        string _keyword = wordlist.ElementAt<PanGu.WordInfo>(i).Word;
                        if (_keyword.Length > 1)
                        {
                            strWhere += " A.Title like '%" + _keyword.Replace("'", "''") + "%'  OR";
                            splitKeyWord += _keyword + ",";
                        }
                    }
                    // Every term ends in "OR", so dropping the last two characters leaves a valid
                    // list; e.g. keyword K with one kept segment w gives " And ( A.Title like
                    // '%K%'  OR A.Title like '%w%'  )".
                    strWhere = strWhere.Substring(0, strWhere.Length - 2);
                    // Drops the trailing comma, so "K,w," becomes "K,w".
                    splitKeyWord = splitKeyWord.Substring(0, splitKeyWord.Length - 1);
                    strWhere = " And (" + strWhere + ")";
                }
                else
                {
                    // One- or two-character keywords skip segmentation and match the whole keyword
                    // only.
                    splitKeyWord = keyword;
                    strWhere = " and A.Title like '%" + keyword.Replace("'", "''") + "%' ";
                }
                #endregion

                KeyWord.Value = keyword;
                Web_NewsInfo bllNewsInfo = new Web_NewsInfo();
                int iRecordCounts = 0;
                // The pager's page index is one-based and GetByQuery takes a zero-based one, hence
                // the minus one; rows sort by TopPoint, then OrderID, then newest PublicDate.
                DataTable ldt = bllNewsInfo.GetByQuery(aspNetPager.PageSize, aspNetPager.CurrentPageIndex - 1, strWhere, "A.TopPoint, A.OrderID, A.PublicDate desc", out iRecordCounts);
                Repeater1.DataSource = ldt;
                Repeater1.DataBind();
                aspNetPager.RecordCount = iRecordCounts;
                // The pager is hidden when nothing matches.
                aspNetPager.Visible = iRecordCounts > 0;
            }
        }
        /// <summary>
        /// AspNetPager控件的PageChanged事件
        /// </summary>
        protected void AspNetPager_PageChanged(object sender, EventArgs e)
        {
            BindNews();
        }
        #endregion

        /// <summary>
        /// Strips HTML, then counts display width with any char above 127 as 2 and others as 1.
        /// E.g. "ab中文c" with length 5: widths run 1, 2, 4, 6, and at 文 String_length is 3, so the
        /// result is "ab...". Text that never exceeds the width comes back trimmed and unshortened.
        /// </summary>
        public static string CutStrLen(string str, int length)
        {
            str = PublicFunction.NoHTML(str);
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
                    output = str.Substring(0, String_length - 1) + "...";
                    break;
                }

                String_length++;
            }
            return output;
        }
    }
}
