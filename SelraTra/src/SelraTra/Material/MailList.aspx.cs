/*
 * Lists a member's express records in a paged repeater, taking the member from the session or the
 * query string and rebinding the current page of rows whenever the pager moves.
 */
using System;
using System.Data;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using COSystemLib.Base;
using RegisterManager.CompanyMember;
using SelraTra.Common;

namespace SelraTra.Material
{
    public partial class MailList : BasePage
    {
        /// <summary>
        /// Set on every load before any binding, so both the first render and pager postbacks
        /// filter on the same member.
        /// </summary>
        private string id = "";
        protected void Page_Load(object sender, EventArgs e)
        {
            LeftMenu1.MemberServices = base.MemberServices;
            id = Session["UserID"] == null ? WEBUserID : Request.QueryString["id"];    //会员只看自己的邮件记录，后台登录可看地址中的会员
            // Binding only on the first request leaves rebinding on postbacks to the pager
            // handler.
            if (!IsPostBack)
            {
                this.BindMailList();
            }
        }

        protected void AspNetPager_PageChanged(object sender, EventArgs e)
        {
            this.BindMailList();
        }

        private void BindMailList()
        {
            if (!string.IsNullOrEmpty(id))
            {
                int recordCount = 0;
                ExpressRecord expressRecord = new ExpressRecord();
                // The pager index is 1-based and the query takes a 0-based page, so page 1
                // requests page 0. The id is converted with CNullToInt before it is appended to
                // the filter.
                DataTable dt = expressRecord.GetOrderExpressRecords(aspNetPager.PageSize, aspNetPager.CurrentPageIndex - 1, " and MemberId=" + PublicFuction.CNullToInt(id), "", out recordCount);
                rptNewsList.DataSource = dt;
                rptNewsList.DataBind();
                aspNetPager.RecordCount = recordCount;
                // The threshold is a fixed 15 rather than the pager's PageSize, so 15 records hide
                // the pager and 16 show it.
                if (recordCount > 15)
                {
                    aspNetPager.Visible = true;
                }
                else
                {
                    aspNetPager.Visible = false;
                }
            }
        }

        protected string SubTitle(object objValue)
        {
            string returnV = "无标题";
            if (objValue != null && !Convert.IsDBNull(objValue)) returnV = Convert.ToString(objValue);
            // Titles over 20 characters are cut to their first 20. An empty string stays empty
            // rather than becoming the default.
            if (returnV.Length > 20)
            {
                returnV = returnV.Substring(0, 20);
            }
            return returnV;
        }
    }
}
