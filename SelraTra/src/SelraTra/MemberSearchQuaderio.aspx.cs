/*
 * Lists approved company members in a paged Repeater, optionally filtered by a KeyWord request
 * value matched against company names. BindMembers runs on the first load and again on every pager
 * change. The Repeater's markup calls the helper methods for each row to number it and to build
 * its website link.
 */
using System;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;
using System.Collections.Generic;
using COSystemLib.Base;
using Wuqi.Webdiyer;
using RegisterManager.CompanyMember;

namespace SelraTra
{
    public class MemberSearchQuaderio : System.Web.UI.Page
    {
        protected HtmlInputText txtMemeberName;
        protected Repeater rptNewsList;
        protected AspNetPager aspNetPager;

        /// <summary>
        /// Per-row counter used by GetItemIndex; BindMembers resets it to 1 before every bind.
        /// </summary>
        private int itemIndex = 1;

        protected void Page_Load(object sender, EventArgs e)
        {
            if (!IsPostBack)
            {
                BindMembers();

            }
        }

        protected void AspNetPager_PageChanged(object sender, EventArgs e)
        {
            BindMembers();
        }

        //获取成员列表
        private void BindMembers()
        {
            itemIndex = 1;
            // KeyWord arrives escaped and is unescaped before trimming. An empty result puts
            // placeholder text in the search box instead of the keyword.
            string keyWord = COSystemLib.Base.PublicFunction.unescape(PublicFuction.CNullToStr(Request["KeyWord"])).Trim();
            if (keyWord == null || keyWord.Trim() == "")
            {
                keyWord = "";
                txtMemeberName.Value = "请输入想要查询的会员名称";
            }
            else
                txtMemeberName.Value = keyWord;
            int counts = 0;
            CompanyMember member = new CompanyMember();
            // Only status 6 rows are listed, newest MemberDate first. The pager's one-based page
            // index is made zero-based, and single quotes in the keyword are doubled before it is
            // placed in the LIKE filter.
            List<CompanyMemberEntity> list = member.GetListByQuery(aspNetPager.PageSize, aspNetPager.CurrentPageIndex - 1, !string.IsNullOrEmpty(keyWord) ? " and A.CompanyName like '%" + keyWord.Replace("'", "''") + "%'  and b.status=6  "  : " and b.status=6  ", " B.MemberDate desc", out counts);
            rptNewsList.DataSource = list;
            rptNewsList.DataBind();
            aspNetPager.RecordCount = counts;
            // The pager is hidden when nothing matches.
            aspNetPager.Visible = (counts > 0 ? true : false);
        }

        /// <summary>
        /// Returns a row number that runs across pages: (page - 1) * 20 plus the per-page counter.
        /// The second row on page 3 is therefore 40 + 2 = 42. The numbering lines up with the pager
        /// only when its page size is 20.
        /// </summary>
        protected int GetItemIndex()
        {
            int indexOne = (this.aspNetPager.CurrentPageIndex - 1) * 20,
                      indexTwo = itemIndex++;
            return indexOne + indexTwo;
        }
        protected string GetWebSite(object url)
        {
            string result = "javascript:void(0)";
            if (url != null && url.ToString().Length >= 7)
            {
                if (!url.ToString().Trim().ToLower().StartsWith("http://") && !url.ToString().Trim().ToLower().StartsWith("https://"))
                    result = "http://" + url.ToString().Trim();
                else
                    result = url.ToString();
            }
            return result;
        }

        /// <summary>
        /// This test uses a length above 5, as does GetWebCursor. A 6-character value therefore
        /// gets '_blank' and the pointer cursor while GetWebSite still returns the no-op link.
        /// </summary>
        protected string GetWebTarget(object url)
        {
            string result = "";
            if (url != null && url.ToString().Length > 5)
                result = "_blank";

            return result;
        }

        protected string GetWebCursor(object url)
        {
            string result = "";
            if (url != null && url.ToString().Length > 5)
                result = "cursor:pointer;";

            return result;
        }
    }
}
