// Stand-in for Wuqi.Webdiyer.AspNetPager (a paging control not served by any package registry):
// keeps the paging state in view state, renders page links that post back, and raises PageChanged.
using System;
using System.Web.UI;
using System.Web.UI.WebControls;

namespace Wuqi.Webdiyer
{
    /// <summary>
    /// Keeps the record count, the page size and a 1-based current page in view state, and renders
    /// one link per page that posts back its number; RaisePostBackEvent clamps that number to 1
    /// through PageCount, lets PageChanging cancel it, then stores it and raises PageChanged.
    /// </summary>
    public class PageChangingEventArgs : EventArgs
    {
        public PageChangingEventArgs(int newPageIndex) { NewPageIndex = newPageIndex; }
        public int NewPageIndex { get; private set; }
        public bool Cancel { get; set; }
    }

    public delegate void PageChangingEventHandler(object src, PageChangingEventArgs e);

    public class AspNetPager : WebControl, IPostBackEventHandler
    {
        public event EventHandler PageChanged;
        public event PageChangingEventHandler PageChanging;

        public int RecordCount
        {
            get { return (int)(ViewState["RecordCount"] ?? 0); }
            set { ViewState["RecordCount"] = value; }
        }

        public int PageSize
        {
            get { return (int)(ViewState["PageSize"] ?? 10); }
            set { ViewState["PageSize"] = value > 0 ? value : 10; }
        }

        /// <summary>当前页（从 1 开始）</summary>
        public int CurrentPageIndex
        {
            get { return (int)(ViewState["CurrentPageIndex"] ?? 1); }
            set { ViewState["CurrentPageIndex"] = value < 1 ? 1 : value; }
        }

        public int PageCount
        {
            get { return RecordCount <= 0 ? 0 : (RecordCount + PageSize - 1) / PageSize; }
        }

        public int StartRecordIndex
        {
            get { return (CurrentPageIndex - 1) * PageSize + 1; }
        }

        public int EndRecordIndex
        {
            get { return Math.Min(RecordCount, CurrentPageIndex * PageSize); }
        }

        public void RaisePostBackEvent(string eventArgument)
        {
            int page;
            if (!int.TryParse(eventArgument, out page)) return;
            if (page > PageCount) page = PageCount;
            if (page < 1) page = 1;
            if (PageChanging != null)
            {
                PageChangingEventArgs e = new PageChangingEventArgs(page);
                PageChanging(this, e);
                if (e.Cancel) return;
            }
            CurrentPageIndex = page;
            if (PageChanged != null) PageChanged(this, EventArgs.Empty);
        }

        protected override HtmlTextWriterTag TagKey
        {
            get { return HtmlTextWriterTag.Div; }
        }

        protected override void RenderContents(HtmlTextWriter writer)
        {
            int count = PageCount;
            for (int i = 1; i <= count; i++)
            {
                if (i == CurrentPageIndex)
                {
                    writer.Write("<span class=\"current\">" + i + "</span> ");
                    continue;
                }
                writer.AddAttribute(HtmlTextWriterAttribute.Href,
                    Page == null ? "#" : Page.ClientScript.GetPostBackClientHyperlink(this, i.ToString()));
                writer.RenderBeginTag(HtmlTextWriterTag.A);
                writer.Write(i);
                writer.RenderEndTag();
                writer.Write(" ");
            }
        }
    }
}
