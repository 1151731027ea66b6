/*
 * ASP.NET page for one theme activity, driven by the "method" query value. With no method, it
 * finds the activity record, sets the title, and passes the record as JSON and its items as table
 * rows to the markup. With "save" or "SaveItem", it copies every posted form field into a
 * Hashtable, hands it to the theme store and reports the result through ShowMessage. Reads always
 * go through an ActivityCan check on the record's MemberId.
 */
namespace SelraTra.Appraise
{
    using COSystemLib;
    using COSystemLib.Base;
    using RegisterManager.Activity;
    using RegisterManagerLib;
    using System;
    using System.Collections;
    using System.Data;
    using System.Text;
    using System.Web;
    using System.Web.UI.HtmlControls;
    using System.Web.UI.WebControls;
    using SelraTra.Common;
    using SelraTra.UserControl;

    public class ThemeActivity : BasePage
    {
        protected LeftMenu LeftMenu1;
        protected Literal Literall;

        protected void Page_Load(object sender, EventArgs e)
        {
            // Kept in a field so the markup can read it; if the query lacks it, the field becomes
            // null instead of its "0" default.
            this.resourceId = base.Request.QueryString["resourceId"];
            string id = base.Request.QueryString["id"];
            string str2 = base.Request.QueryString["method"];
            // The comparison is case-sensitive, so any other value, or none, falls through to
            // loading the page.
            if (str2 == "save")
            {
                this.Save();
            }
            else if (str2 == "SaveItem")
            {
                this.SaveItem();
            }
            else
            {
                this.InitData(id, this.resourceId);
            }
        }

        private void Save()
        {
            Hashtable param = new Hashtable();
            // AllKeys lists each field name once, and a repeated field arrives as its values
            // joined by commas.
            foreach (string str in base.Request.Form.AllKeys)
            {
                param.Add(str, base.Request.Form[str]);
            }
            long userID = PublicFuction.CNullToInt64(this.Session["WebUserID"]);
            long objectID = PublicFuction.CNullToInt64(param["ID"]);
            // objectID goes in by ref, so the value reported afterwards is whatever SaveTheme
            // leaves in it, not necessarily the posted ID.
            ReturnCode rCode = this.Theme.SaveTheme(param, ref objectID, userID);
            this.ShowMessage(rCode, objectID.ToString());
        }

        private void SaveItem()
        {
            Hashtable param = new Hashtable();
            foreach (string str in base.Request.Form.AllKeys)
            {
                param.Add(str, base.Request.Form[str]);
            }
            // Items are keyed by the posted ItemID field; as in Save, the ref value after the call
            // is the one reported.
            long ObjectID = PublicFuction.CNullToInt64(param["ItemID"]);
            ReturnCode rCode = this.Theme.SaveItem(param, ref ObjectID);
            this.ShowMessage(rCode, ObjectID.ToString());
        }

        protected void InitData(string id, string resourceId)
        {
            // Only when the id converts below 1 is the user's existing activity for this resource
            // looked up, and only its first row is used.
            if (PublicFuction.CNullToInt64(id) < 1L)
            {
                DataTable webResourceActivity = new WebResourceActivity().GetWebResourceActivity(base.WEBUserID, resourceId);
                if (((webResourceActivity != null) && (webResourceActivity.Rows != null)) && (webResourceActivity.Rows.Count > 0))
                {
                    id = PublicFuction.CNullToStr(webResourceActivity.Rows[0]["ID"]);
                    this.strTitle = PublicFuction.CNullToStr(webResourceActivity.Rows[0]["Title"]);
                }
            }
            // Falls back to the base page's title for the resource when no activity row supplied
            // one.
            if (this.strTitle == "")
            {
                this.strTitle = base.GetActivityTitle(resourceId);
            }
            // An id such as "0" that found no activity row is still non-empty, so the lookup runs
            // with it.
            if (!string.IsNullOrEmpty(id))
            {
                DataTable infoByResourceActivityID = this.Theme.GetInfoByResourceActivityID(id);
                if (((infoByResourceActivityID != null) && (infoByResourceActivityID.Rows != null)) && (infoByResourceActivityID.Rows.Count > 0))
                {
                    DataRow row = infoByResourceActivityID.Rows[0];
                    // When this check fails, jsonTheme stays "[]" and the item literal keeps its
                    // markup text.
                    if (base.ActivityCan(PublicFuction.CNullToStr(row["MemberId"])))
                    {
                        this.jsonTheme = PublicFunction.Data2JsonNew(infoByResourceActivityID);
                        // Items belong to the record's own ID, which may differ from the id used
                        // to find it.
                        DataTable activityItem = this.Theme.GetActivityItem(PublicFuction.CNullToStr(row["ID"]));
                        if (((activityItem != null) && (activityItem.Rows != null)) && (activityItem.Rows.Count > 0))
                        {
                            this.InitDataItem(activityItem);
                        }
                    }
                }
            }
        }

        protected void InitDataItem(DataTable table)
        {
            // Builds one table row per item, with every value encoded. The record ID goes in the
            // dataid attribute, and contact, phone and other-unit cells carry the "hide" class.
            StringBuilder builder = new StringBuilder();
            foreach (DataRow row in table.Rows)
            {
                builder.Append("<tr dataid=\"" + HttpUtility.HtmlAttributeEncode(Convert.ToString(row["ID"])) + "\">");
                builder.Append("<td>" + HttpUtility.HtmlEncode(Convert.ToString(row["City"])) + "</td>");
                builder.Append("<td>" + HttpUtility.HtmlEncode(Convert.ToString(row["AreaName"])) + "</td>");
                builder.Append("<td>" + HttpUtility.HtmlEncode(Convert.ToString(row["Content"])) + "</td>");
                builder.Append("<td>" + HttpUtility.HtmlEncode(Convert.ToString(row["ContentDate"])) + "</td>");
                builder.Append("<td>" + HttpUtility.HtmlEncode(Convert.ToString(row["ItemType"])) + "</td>");
                builder.Append("<td class=\"hide\">" + HttpUtility.HtmlEncode(Convert.ToString(row["Contact"])) + "</td>");
                builder.Append("<td class=\"hide\">" + HttpUtility.HtmlEncode(Convert.ToString(row["Tel"])) + "</td>");
                builder.Append("<td class=\"hide\">" + HttpUtility.HtmlEncode(Convert.ToString(row["OtherUnit"])) + "</td>");
                // The format string has no placeholders, so the empty argument array leaves it
                // unchanged.
                builder.AppendFormat("<td class=\"w30\"><a href=\"javascript:void(0);\" class=\"edit\">编辑</a><a href=\"javascript:void(0);\" class=\"delete\">删除</a></td>", new object[0]);
                builder.AppendFormat("</tr>", new object[0]);
            }
            this.Literall.Text = builder.ToString();
        }

        protected string strTitle = "";
        private RegisterManager.Activity.ThemeActivity Theme = new RegisterManager.Activity.ThemeActivity("Register_ThemeActivity");
        protected string resourceId = "0";
        /// <summary>
        /// Empty JSON array is what the markup gets when no permitted record is found.
        /// </summary>
        protected string jsonTheme = "[]";
    }
}
