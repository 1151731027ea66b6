/*
 * Shows one association message selected by the id query value. Page_Load loads it through
 * CompanyMember_Message into row, which stays null when the id is missing or matches nothing.
 * GetFile, called from the markup, turns that message's attachments into download links and
 * appends them to NewFileList.
 */
using System;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using RegisterManager.CompanyMember;
using COSystemLib.Ado;
using System.Data;
using SelraTra.Common;
using COSystemLib.Base;

namespace SelraTra.Association
{
    public class NoticeDetail :Common.BasePage
    {
        protected DataRow row = null;
        protected string NewFileList = "";
        protected void Page_Load(object sender, EventArgs e)
        {
            CompanyMember_Message msgBll = new CompanyMember_Message();
            string messageId = Request.QueryString["id"];
            if (!string.IsNullOrEmpty(messageId))
            {
                DataTable dt = msgBll.GetMessageById(messageId);
                if (dt != null && dt.Rows != null && dt.Rows.Count > 0)
                {
                    row = dt.Rows[0];
                }
            }
        }

        /// <summary>
        /// The files are queried by the FileID column of row, so this must run only after Page_Load
        /// has found a message.
        /// </summary>
        public string GetFile(long fileID)
        {
            SystemFile sysFile = new SystemFile();
            DataTable dt = new SystemFile().QueryFile(PublicFuction.CNullToInt64(this.row["FileID"]));
            // str1 is the application's virtual path, empty at the site root, and it prefixes the
            // file-type icon URL. For example, an application at /portal gives
            // /portal/images/file/ followed by the icon name.
            string str1 = HttpContext.Current.Request.ApplicationPath == "/" ? "" : HttpContext.Current.Request.ApplicationPath;
            for (int i = 0; i < dt.Rows.Count; i++)
            {
                // Each file ID is passed through PublicFuction.Encrypt for the Download call in
                // the onclick handler, while the href points to the stored url under the site
                // root.
                string keyID = PublicFuction.Encrypt(dt.Rows[i]["ID"].ToString());
                string fileDown = "<a title=\"点击下载\" target=\"_blank\" href=\"/OfficeManagement/SystemManager/system/download.aspx?ID=" + dt.Rows[i]["ID"] + "\">" + dt.Rows[i]["FileName"].ToString() + "</a>";
                fileDown = fileDown.Replace("—", "&mdash;");
                string strls = "<div><a  class=\"File\"  href=\"/" + HttpUtility.HtmlAttributeEncode(dt.Rows[i]["url"].ToString())
                        + "\"  onclick=\"_File.Download('" + keyID + "')\"><span style=\"background-image:url(" + str1
                        + "/images/file/" + sysFile.GetFileType(dt.Rows[i]["FileName"].ToString()) + ");\">"
                        + "</span>" + HttpUtility.HtmlEncode(dt.Rows[i]["FileName"].ToString()) + "("
                        + sysFile.GetFileSize(PublicFuction.CNullToInt64(dt.Rows[i]["FileSize"])) + ")</a></div>";
                // Links accumulate in the field, so calling GetFile twice in one request repeats
                // the whole list.
                NewFileList += strls;
            }
            return NewFileList;
        }
    }
}
