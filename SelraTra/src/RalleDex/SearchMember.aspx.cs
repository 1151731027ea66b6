/*
 * Searches the company member directory. On first load it binds navigation for a fixed class ID
 * and lists members filtered by keyword, member type and registration type, paged through
 * aspNetPager. It then fills the member-level list. Page changes rebind only the member list.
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
using COSystemLib.Base;
using COSystemLib.Ado;
using System.Collections.Generic;
using AjaxPro;


namespace RalleDex
{
    public partial class SearchMember : System.Web.UI.Page 
    {
        Web_NewsInfo bllNews = new Web_NewsInfo();
        private Int64 NewsClassID = 0;
        private int itemIndex = 1;

        protected void Page_Load(object sender, EventArgs e)
        {
            NewsClassID = 99020505;

            if (!IsPostBack)
            {
                if (NewsClassID > 0)
                {
                    BindClass(NewsClassID);
                    // BindMembers runs before SetSelect, so MemberType.SelectedValue is set while
                    // the list is still empty. ListControl holds that value and applies it when
                    // SetSelect binds the items.
                    BindMembers();
                    SetSelect();
                }
            }
        }

        private void SetSelect()
        {
            // Takes the active values of parameter type 105513, minus one excluded by name. Each
            // display name gets a fixed suffix appended after trimming.
            DataTable dt = new SystemParamValue().selectParam(" and  ParamTypeID='105513' and status=1 and ParamValueName !='非会员' ");//会员等级
            for (int i = 0; i < dt.Rows.Count; i++)
            {
                dt.Rows[i]["ParamValueName"] = dt.Rows[i]["ParamValueName"].ToString().Trim() + "单位";
            }            
            MemberType.DataTextField = "ParamValueName";
            MemberType.DataValueField = "ParamValueID";
            MemberType.DataSource = dt;
            MemberType.DataBind();
            // Empty-value placeholder at the top, selected when no member type is given.
            MemberType.Items.Insert(0, new ListItem("会员级别", ""));
        }

        private void BindClass(Int64 classID)
        {
            // Expects at least two tables. A non-empty table 0 appends a suffix to the page title,
            // and table 1 feeds the navigation repeater.
            DataSet ds = bllNews.GetNavByID(classID);
            DataTable titelTable = ds.Tables[0];
            if (titelTable.Rows.Count > 0)
            {
                Title += "   会员查询";
            }
            DataTable newsClassList = ds.Tables[1];
            rptNavList.DataSource = newsClassList;
            rptNavList.DataBind();
        }

        protected string GetWebSite(object url)  //external
        {
            string webLink = "javascript:void(0)";
            if (url != null && url.ToString().Length >= 7)
            {
                if (!url.ToString().Trim().ToLower().StartsWith("http://") && !url.ToString().Trim().ToLower().StartsWith("https://"))
                    webLink = "http://" + url.ToString().Trim();
                else
                    webLink = url.ToString();
            }
            return webLink;
        }

        protected string GetWebTarget(object url)
        {
            string webTarget = "";
            if (url != null && url.ToString().Length > 5)
                webTarget = "_blank";

            return webTarget;
        }

        private void BindMembers()
        {
            // The keyword is unescaped, passed through NoSQl, turned from null into an empty
            // string, and echoed into the search box.
            string keyWord = PublicFunction.unescape(PublicFuction.CNullToStr(Request["KeyWord"]));
            keyWord = PublicFunction.NoSQl(keyWord);
            keyWord = keyWord == null ? "" : keyWord;
            this.MemberKeyWord.Value = keyWord;            
            string member = PublicFunction.unescape(PublicFuction.CNullToStr(Request["MemberType"]));
            // The list and text box show the raw unescaped values; the query below uses the NoSQl
            // results.
            if (!string.IsNullOrEmpty(member))
                MemberType.SelectedValue = member;
            member = PublicFunction.NoSQl(member);
            string register = PublicFunction.unescape(PublicFuction.CNullToStr(Request["RegisterType"]));
            if (!string.IsNullOrEmpty(register))
                RegisterType.Text = register;
            register = PublicFunction.NoSQl(register);

         

            int itemCount = 0;
            // The status condition is always applied. Each non-empty filter adds a clause with
            // single quotes doubled.
            string query = " and b.status=6 ";
            if (!string.IsNullOrEmpty(keyWord))
                query += " and A.CompanyName like '%" + keyWord.Replace("'", "''") + "%' ";
            if (!string.IsNullOrEmpty(member))
                query += " and b.memberType = '"+ member.Replace("'", "''") +"' ";
            if (!string.IsNullOrEmpty(register))
                query += " and a.registertype = '" + register.Replace("'", "''") + "' ";
 
            RegisterManager.CompanyMember.CompanyMember bll = new RegisterManager.CompanyMember.CompanyMember();
            // Converts the 1-based pager index to zero-based and sorts by P.OrderId, then newest
            // B.MemberDate. itemCount returns the total.
            List<RegisterManager.CompanyMember.CompanyMemberEntity> newslist = bll.GetListByQuery(aspNetPager.PageSize, aspNetPager.CurrentPageIndex - 1, query, " P.OrderId asc,B.MemberDate desc", out itemCount);
 
            rptNewsList.DataSource = newslist;
            rptNewsList.DataBind();
            aspNetPager.RecordCount = itemCount;
            // The pager is hidden when no members match.
            aspNetPager.Visible = itemCount > 0;
        }

        protected void AspNetPager_PageChanged(object sender, EventArgs e)
        {
            BindMembers();
        }
    }
}
