/*
 * Shows one news item selected by NewsID, or redirects to the item's external link when it has
 * one. Page_Load runs BindNews first, and BindNews passes the item's class id through its out
 * parameter into the NewsClassID field. BindClass then uses that id to build the breadcrumb and
 * the sibling-category list. When NewsID is missing or not positive, nothing is bound.
 */
using System;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Data;
using COSystemLib.Base;

namespace RalleDex
{
    public class NewsDetail : System.Web.UI.Page
    {
        protected Repeater rptNavList;
        protected Repeater rptNewsInfo;

        private RalleDex.Bll.Web_NewsInfo bllNews = new RalleDex.Bll.Web_NewsInfo();
        protected string DownList = string.Empty;
        private long NewsClassID = 0;
        protected string NavName = string.Empty;
        protected string NewsClassName = string.Empty;
        protected string NewsParentClassName = string.Empty;

        protected void Page_Load(object sender, EventArgs e)
        {
            long lNewsID = PublicFuction.CNullToInt64(this.Request["NewsID"]);
            if (lNewsID > 0)
            {
                // The out argument writes the field NewsClassID. If no news row is found it stays
                // 0, and BindClass still runs with 0.
                this.BindNews(lNewsID, out NewsClassID);
                this.BindClass(NewsClassID);
            }
        }

        private void BindNews(long newsID, out long NewsClassID)
        {
            NewsClassID = 0;

            int totalCount = 0;
            // newsID is a long, so only digits are spliced into the filter. A page size of 1 at
            // index 0 returns the single matching row.
            DataTable newsData = bllNews.GetByQuery(1, 0, " and A.ResourceID=" + newsID, "", out totalCount);
            if (newsData.Rows.Count > 0)
            {
                NewsClassID = PublicFuction.CNullToInt64(newsData.Rows[0]["NewsClassID"].ToString());
                // An external link longer than 6 trimmed characters sends the visitor away.
                // Response.Redirect with one argument ends the response, so the read count is not
                // incremented and BindClass does not run.
                if (newsData.Rows[0]["NewsOutLink"].ToString().Trim().Length > 6)
                {
                    if (newsData.Rows[0]["NewsOutLink"].ToString().Trim().Substring(0, 3).ToLower() == "www")
                    {
                        this.Response.Redirect("http://" + newsData.Rows[0]["NewsOutLink"].ToString().Trim());
                    }
                    else
                    {
                        this.Response.Redirect(newsData.Rows[0]["NewsOutLink"].ToString().Trim());
                    }
                }
                else
                {
                    // Only items shown in place have their read count increased.
                    bllNews.AddReadCount(newsID);
                    this.rptNewsInfo.DataSource = newsData;
                    this.rptNewsInfo.DataBind();
                    this.Title = this.Title + "   " + newsData.Rows[0]["NewsTitle"];

                    string fileID = newsData.Rows[0]["FileID"].ToString();
                    // The download list is built only when FileID converts to a positive number.
                    if (PublicFuction.CNullToInt64(fileID) > 0)
                        this.DownList = new COSystemLib.Ado.SystemFile().GetDownFileList(PublicFuction.CNullToInt64(fileID));
                }
            }
        }

        private void BindClass(long classID)
        {
            DataSet nav = bllNews.GetNavByID(classID);

            // Table 0 holds the current class and its parent. Table 1 holds the sibling classes
            // for the side navigation.
            DataTable data = nav.Tables[0];
            if (data.Rows.Count > 0)
            {
                // A parent id of 0 marks a top-level class, so the breadcrumb skips the parent
                // level.
                if (PublicFuction.CNullToInt(data.Rows[0]["NewsClassParentID"]) == 0)
                {
                    this.NavName = "首页 > " + data.Rows[0]["NewsClassName"];
                }
                else
                {
                    this.NavName = "首页 > " + data.Rows[0]["NewsClassParentName"] + " > " + data.Rows[0]["NewsClassName"];
                }
                this.NewsClassName = data.Rows[0]["NewsClassName"].ToString();
                this.NewsParentClassName = data.Rows[0]["NewsClassParentName"].ToString();
            }
            DataTable siblingClasses = nav.Tables[1];
            this.rptNavList.DataSource = siblingClasses;
            this.rptNavList.DataBind();
        }

        public string GetNewsContent(string Content)
        {
            Content = PublicFunction.unescape(Content);
            return Content;
        }
    }
}
