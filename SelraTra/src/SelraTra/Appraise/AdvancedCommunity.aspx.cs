/*
 * Serves one registration form for an appraisal activity, chosen by the method query value. "save"
 * stores the posted form and "word" exports a record as a Word document. Any other request loads
 * the current member's record for viewing or editing. The view path resolves a record id either
 * from the query string or from the member's existing registration for resourceId. It then checks
 * ownership with ActivityCan and serializes the record into jsonCommunity for the page's script.
 */
using System;
using System.Linq;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Collections;
using COSystemLib.Base;
using COSystemLib.Tools;
using COSystemLib;
using System.IO;

namespace SelraTra.Appraise
{
    public partial class AdvancedCommunity : Common.BasePage
    {
        protected string strTitle = "";
        /// <summary>
        /// Starts as "0", but Page_Load overwrites it with the query value, which can be null.
        /// </summary>
        protected string resourceId = "0";
        /// <summary>
        /// Stays "[]" for a new registration, so the page script starts with an empty form.
        /// </summary>
        protected string jsonCommunity = "[]";
        RegisterManager.Activity.AdvancedCommunity Community = new RegisterManager.Activity.AdvancedCommunity("Register_AdvancedCommunity");
        protected void Page_Load(object sender, EventArgs e)
        {
            long UserId = PublicFuction.CNullToInt64(Session["UserID"]);
            long WebUserId = PublicFuction.CNullToInt64(Session["WebUserID"]);
            Int64 id = PublicFuction.CNullToInt64(Request.QueryString["id"]);
            string method = Request.QueryString["method"];
            // Save and export requests return here, before any of the view lookup runs.
            if (method == "save")
            {
                Save();
                return;
            }
            if (method == "word")
            {
                DownWord();
                return;
            }
            resourceId = Request.QueryString["resourceId"];
            // Without an explicit id, the member's own registration for this resource is searched
            // for. If one is found, its id and title are adopted so the existing entry is edited
            // rather than duplicated.
            if (PublicFuction.CNullToInt64(id) < 1)
            {
                System.Data.DataTable tb0 = Community.GetInfoByQurey(" and B.MemberID=" + WEBUserID + " and C.ID=" + PublicFuction.CNullToInt64(resourceId));
                if (tb0 != null && tb0.Rows != null && tb0.Rows.Count > 0)
                {
                    id = PublicFuction.CNullToInt64(tb0.Rows[0]["WebResourceActivityID"]);
                    strTitle = PublicFuction.CNullToStr(tb0.Rows[0]["Title"]);
                }
            }
            // Falls back to the activity's title when no existing registration supplied one.
            if (strTitle == "")
            {
                strTitle = GetActivityTitle(resourceId);
            }
            if (id > 0)
            {
                System.Data.DataTable tb = Community.GetInfoByResourceActivityID(id.ToString());
                // The page is refused when the record is missing or ActivityCan rejects its
                // MemberId, and the alert script closes the window.
                if (tb == null || tb.Rows.Count <= 0 || !ActivityCan(PublicFuction.CNullToStr(tb.Rows[0]["MemberId"])))
                {
                    Response.Write("<script type='text/javascript'>alert('出错了，你没有权限查看该页面！');window.close();</script>");
                    Response.End();
                    return;
                }
                InitData(tb);
            }
            else
            {
                // This is the new-registration path. A resourceId is required, and the JSON stays
                // empty.
                if (string.IsNullOrEmpty(resourceId))
                {
                    ShowErrLogin();
                    return;
                }
            }
        }
        private void Save()
        {
            Hashtable ht = new Hashtable();
            // Every posted field is copied by name into the table handed to Community.Save.
            foreach (string key in Request.Form.AllKeys)
            {
                ht.Add(key, Request.Form[key]);
            }
            long userid = PublicFuction.CNullToInt64(Session["UserID"]);
            long webuserid = PublicFuction.CNullToInt64(Session["WebUserID"]);
            Int64 id = PublicFuction.CNullToInt64(ht["ID"]);
            // The id is passed by ref, and whatever value Save leaves in it is what ShowMessage
            // receives.
            ReturnCode rc = Community.Save(ht, ref id, webuserid);
            ShowMessage(rc, id.ToString());

        }
        private void DownWord()
        {
            // The id is read from the posted form, not the query string. A zero or absent value
            // ends with the error script.
            Int64 id = PublicFuction.CNullToInt64(Request.Form["ID"]);
            if (!(id > 0)) { ShowErrLogin(); return; }
            System.Data.DataTable tb = Community.GetInfoByID(id.ToString());
            string html = File.ReadAllText(Server.MapPath("AdvancedCommunity.htm"));
            // With no row, the template is exported with its placeholders unfilled. With a row,
            // ownership is checked before the row's values are merged into the template.
            if (tb.Rows.Count > 0)
            {
                if (!ActivityCan(PublicFuction.CNullToStr(tb.Rows[0]["MemberId"]))) { ShowErrLogin(); return; }
                html = PublicFunction.Replace(html, tb.Rows[0]);
            }
            Word w = new Word();
            // The second argument names the exported document.
            w.CreateHtmlWord(html, "优秀住宅小区");
        }
        protected void InitData(System.Data.DataTable tb)
        {
            if (tb != null && tb.Rows != null && tb.Rows.Count > 0)
            {
                jsonCommunity = PublicFunction.Data2JsonNew(tb);
            }
        }
        private void ShowErrLogin()
        {
            Response.Write("<script type='text/javascript'>alert('出错了，请检查是否从正确的通道进入！');window.close();</script>");
            // Response.End stops the request after the alert script is written, so nothing else
            // renders.
            Response.End();
        }
    }
}
