/*
 * Lists the signed-in member's feedback in pages and exposes AjaxPro methods to save and delete
 * entries. Page_Load registers the page type with AjaxPro so client script can call Save and
 * Delete, and binds the repeater only on the first load. The pager's PageChanged handler rebinds
 * for the new index. Both AJAX methods read WEBUserID from session, act only on entries that
 * member owns, and reply with the escaped text code#summary from a ReturnCode.
 */
using System;
using System.Web;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using System.Data;
using RegisterManagerLib;
using COSystemLib.Base;
using AjaxPro;
using System.Collections;
using Microsoft.JScript;

namespace SelraTra.Association
{
    public class MyFeedbackList : SelraTra.Common.BasePage
    {
        Feedback bllFeedback = new Feedback();
        protected RalleDex.SelraTra.UserControl.NorsalixLeftMenu NorsalixLeftMenu1;
        protected HtmlForm formFeedback;
        protected Repeater rptFeedback;
        protected Wuqi.Webdiyer.AspNetPager AspNetPager1;
        protected void Page_Load(object sender, EventArgs e)
        {
            AjaxPro.Utility.RegisterTypeForAjax(typeof(MyFeedbackList));
            if (!IsPostBack)
            {
                Bind();
            }
        }

        private void Bind()
        {
            long memberId = PublicFuction.CNullToInt64(Session["WEBUserID"]);
            // Without a positive WEBUserID nothing is bound, so the repeater and pager keep their
            // markup defaults.
            if (memberId > 0)
            {
                int RowCount = 0;
                // The pager index starts at 1 while the query page starts at 0, hence the minus
                // one. For example, page 3 with size 10 asks for page 2.
                DataTable dt = bllFeedback.GetByQuery(AspNetPager1.PageSize, AspNetPager1.CurrentPageIndex - 1, " and A.MemberID=" + memberId, "a.id desc", out RowCount);
                AspNetPager1.RecordCount = RowCount;
                rptFeedback.DataSource = dt;
                rptFeedback.DataBind();
                // The pager is hidden when the member has no feedback.
                AspNetPager1.Visible = RowCount > 0;
            }
        }
        protected void AspNetPager1_PageChanged(object sender, EventArgs e)
        {
            Bind();
        }

        /// <summary>
        /// 行业保存会员的反馈意见
        /// </summary>
        /// <param name="iD"></param>
        /// <param name="memberID"></param>
        /// <param name="feedbackTitle"></param>
        /// <param name="feedbackContent"></param>
        [AjaxMethod(HttpSessionStateRequirement.Read)]
        public string Save(long iD, long memberID, string feedbackTitle, string feedbackContent)
        {
            Hashtable data = new Hashtable();
            ReturnCode rCode = new ReturnCode();

            long sessionMemberId = PublicFuction.CNullToInt64(HttpContext.Current.Session["WEBUserID"]);
            // The request is refused unless a member is signed in, memberID matches that member
            // and, for an update, the existing entry belongs to them. A refusal returns the code
            // and summary of a fresh ReturnCode.
            if (sessionMemberId <= 0 || memberID != sessionMemberId || (iD > 0 && !IsOwnFeedback(iD, sessionMemberId)))
            {
                return GlobalObject.escape(rCode.Code + "#" + rCode.Summary);
            }

            data.Add("MemberID", memberID);
            data.Add("FeedbackTitle", feedbackTitle);
            data.Add("FeedbackContent", feedbackContent);
            // A positive iD updates that entry; zero or less inserts a new one. The new ID written
            // back into iD is not included in the reply.
            if (iD > 0)
            {
                rCode = bllFeedback.Update(data, iD);
            }
            else
            {
                rCode = bllFeedback.Insert(data, out iD);
            }
            // GlobalObject.escape percent-encodes the reply the way JavaScript escape does, so the
            // client has to unescape it before splitting on #.
            return GlobalObject.escape(rCode.Code + "#" + rCode.Summary);
        }

        /// <summary>
        /// 行业删除会员的反馈意见
        /// </summary>
        /// <param name="iD"></param>
        [AjaxMethod(HttpSessionStateRequirement.Read)]
        public string Delete(long iD)
        {
            ReturnCode rCode = new ReturnCode();

            long sessionMemberId = PublicFuction.CNullToInt64(HttpContext.Current.Session["WEBUserID"]);
            // Deletion requires the same ownership check as an update, with no memberID argument
            // to compare.
            if (sessionMemberId <= 0 || !IsOwnFeedback(iD, sessionMemberId))
            {
                return GlobalObject.escape(rCode.Code + "#" + rCode.Summary);
            }

            rCode = bllFeedback.Delete(iD);
            return GlobalObject.escape(rCode.Code + "#" + rCode.Summary);
        }

        private bool IsOwnFeedback(long iD, long memberId)
        {
            int rowCount = 0;
            // Requests at most one row filtered by both ID and member and uses only the total
            // count, so a count above zero proves ownership.
            bllFeedback.GetByQuery(1, 0, " and A.ID=" + iD + " and A.MemberID=" + memberId, "a.id desc", out rowCount);
            return rowCount > 0;
        }
    }
}
