/*
 * Shows a simpler member search with only a keyword and a member-type filter, bound on the first
 * request and again on every pager change. BindMembers rebuilds the member-type dropdown first and
 * then selects the requested type, so the select keeps its value after DataBind. The query
 * fragment always restricts results to status 6 members and is ordered by newest membership date.
 */
using System;
using System.Collections.Generic;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Data;
using COSystemLib.Base;
using RegisterManager.CompanyMember;

namespace RalleDex
{
    public class MemberSearchNoMaster : System.Web.UI.Page
    {
        protected System.Web.UI.HtmlControls.HtmlForm form1;
        protected System.Web.UI.HtmlControls.HtmlInputText txtMemeberName;
        protected System.Web.UI.HtmlControls.HtmlSelect txtMemberType;
        protected Repeater rptNewsList;
        protected Wuqi.Webdiyer.AspNetPager aspNetPager;

        private int itemIndex = 1;

        protected void Page_Load(object sender, EventArgs e)
        {
            if (!IsPostBack)
            {
                this.BindMembers();
            }
        }

        protected void AspNetPager_PageChanged(object sender, EventArgs e)
        {
            this.BindMembers();
        }

        private void BindMembers()
        {
            this.BindControl();
            // Restarts the row counter that GetItemIndex uses for this page.
            this.itemIndex = 1;

            string keyWord = PublicFunction.unescape(PublicFuction.CNullToStr(this.Request["KeyWord"]));
            keyWord = keyWord == null ? "" : keyWord;
            this.txtMemeberName.Value = keyWord.Trim();
            string memberType = PublicFuction.CNullToStr(this.Request["MemberType"]);
            this.txtMemberType.Value = memberType;

            int totalCount = 0;
            string query = " and b.status=6 ";
            if (!string.IsNullOrEmpty(keyWord))
                query += " and A.CompanyName like '%" + keyWord.Replace("'", "''") + "%' ";
            if (!string.IsNullOrEmpty(memberType))
                query += " and b.MemberType = '" + memberType.Replace("'", "''") + "'";
            CompanyMember cmBll = new CompanyMember();
            List<CompanyMemberEntity> data = cmBll.GetListByQuery(this.aspNetPager.PageSize, this.aspNetPager.CurrentPageIndex - 1, query, " B.MemberDate desc", out totalCount);
            this.rptNewsList.DataSource = data;
            this.rptNewsList.DataBind();

            this.aspNetPager.RecordCount = totalCount;
            this.aspNetPager.Visible = totalCount > 0;
        }

        private void BindControl()
        {
            COSystemLib.Ado.SystemParamValue paramBll = new COSystemLib.Ado.SystemParamValue();
            // Member types come from parameter type 105511 without any extra items. The
            // empty-valued "all" entry is inserted at index 0.
            DataTable memData = paramBll.selectParam(" and  ParamTypeID='105511' and ParamFlag=1 ");

            this.txtMemberType.DataTextField = "ParamValueName";
            this.txtMemberType.DataValueField = "ParamValueID";
            this.txtMemberType.DataSource = memData;
            this.txtMemberType.DataBind();
            this.txtMemberType.Items.Insert(0, new ListItem("全部级别", ""));
        }

        protected int GetItemIndex()
        {
            // The offset assumes 20 rows per page. On page 2 the first row gets 20 + 1 = 21.
            int index = (this.aspNetPager.CurrentPageIndex - 1) * 20;
            return index + this.itemIndex++;
        }

        protected string GetWebSite(object url)
        {
            string site = "javascript:void(0)";
            if (url != null && url.ToString().Trim().Length >= 7)
            {
                string trimmed = url.ToString().Trim();
                if (!trimmed.StartsWith("http://", StringComparison.OrdinalIgnoreCase) && !trimmed.StartsWith("https://", StringComparison.OrdinalIgnoreCase))
                    site = "http://" + url.ToString().Trim();
                else
                    site = url.ToString();
            }
            return site;
        }

        protected string GetWebTarget(object url)
        {
            string target = "";
            // Values longer than 5 characters open in a new window.
            if (url != null && url.ToString().Length > 5)
                target = "_blank";
            return target;
        }
    }
}
