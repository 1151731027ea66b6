/*
 * Lists directory member companies, filtered by a register type from the query string and an
 * optional keyword from the search box, and pages the results through the AspNetPager. On the
 * first request Page_Load fills the fixed tips repeater and the first page of members. Later
 * postbacks rebind only the members, from the search button or a page change, and both go through
 * BindMember.
 */
using System;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Data;
using COSystemLib.Base;
using RegisterManager.CompanyMember;

namespace RalleDex
{
    public class MemberList : System.Web.UI.Page
    {
        protected Repeater rptMemberListTips;
        protected System.Web.UI.HtmlControls.HtmlInputText txtSearch;
        protected Button btnSearchMember;
        protected Repeater rptNewsList;
        protected Wuqi.Webdiyer.AspNetPager aspNetPager;

        protected void Page_Load(object sender, EventArgs e)
        {
            if (!IsPostBack)
            {
                this.BindTips();
                this.BindMember();
            }
        }

        /// <summary>
        /// Builds an in-memory table of five fixed register types with IDs 1 to 5 for the tips
        /// repeater, without any database call.
        /// </summary>
        private void BindTips()
        {
            DataTable data = new DataTable();
            data.Columns.Add("ID", typeof(int));
            data.Columns.Add("RegisterType", typeof(string));
            data.Rows.Add(1, "物业企业");
            data.Rows.Add(2, "供应商");
            data.Rows.Add(3, "第三方机构");
            data.Rows.Add(4, "白蚁防治");
            data.Rows.Add(5, "其他");
            this.rptMemberListTips.DataSource = data;
            this.rptMemberListTips.DataBind();
        }

        protected string GetWebSite(object url)
        {
            string site = "javascript:void(0)";
            if (url != null && url.ToString().Length >= 7)
            {
                if (!url.ToString().Trim().ToLower().StartsWith("http://") && !url.ToString().Trim().ToLower().StartsWith("https://"))
                    site = "http://" + url.ToString().Trim();
                else
                    site = url.ToString();
            }
            return site;
        }

        protected string GetWebTarget(object url)
        {
            string target = "";
            if (url != null && url.ToString().Length > 5)
                target = "_blank";
            return target;
        }

        private void BindMember()
        {
            // When the request has no RegisterType, the first literal type in the tips list is
            // used as the default.
            string registerType = PublicFunction.unescape(PublicFuction.CNullToStr(this.Request["RegisterType"]));
            if (!string.IsNullOrEmpty(registerType))
            {
                registerType = PublicFunction.NoSQl(registerType);
            }
            else
            {
                registerType = "物业企业";
            }
            // Single quotes are doubled because the keyword is spliced straight into a SQL LIKE
            // fragment.
            string keyWord = this.txtSearch.Value.Trim().Replace("'", "''");
            int totalCount = 0;
            string sql = string.Empty;
            if (!string.IsNullOrEmpty(registerType))
                sql = " and b.RegisterType = '" + registerType.Replace("'", "''") + "' ";
            // This replaces the equality filter above rather than adding to it, so this one
            // selection matches three stored register types.
            if (!string.IsNullOrEmpty(registerType) && registerType == "其他")
                sql = " and (b.RegisterType = '物业管理事务咨询服务企业' OR b.RegisterType = '业主委员会' or b.RegisterType = '其他') ";
            if (!string.IsNullOrEmpty(keyWord))
                sql += " and (b.CompanyName like '%" + keyWord + "%' or a.CompanyProfile like '%" + keyWord + "%') ";
            sql += " and c.Status=6 and a.DirectoryStatus=1 ";
            CompanyMember cmBll = new CompanyMember();
            // The pager index is one-based, so subtracting 1 gives the zero-based page. The total
            // row count comes back by ref and is used to size the pager, which is hidden when
            // nothing matches.
            DataTable data = cmBll.GetDirectoryByQuery(this.aspNetPager.PageSize, this.aspNetPager.CurrentPageIndex - 1, sql, " order by p.OrderID,c.MemberNo", ref totalCount);
            this.rptNewsList.DataSource = data;
            this.rptNewsList.DataBind();

            this.aspNetPager.RecordCount = totalCount;
            this.aspNetPager.Visible = totalCount > 0;
        }

        protected void AspNetPager_PageChanged(object sender, EventArgs e)
        {
            this.BindMember();
        }

        protected void btnSearchMember_Click(object sender, EventArgs e)
        {
            this.BindMember();
        }
    }
}
