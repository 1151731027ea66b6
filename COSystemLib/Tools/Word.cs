/*
 * Sends HTML to the browser as a Word .doc download. CreateHtmlWord works on the current HTTP
 * response: it sets UTF-8 output and an attachment header, wraps bare fragments in an HTML shell
 * with Office namespaces, writes, flushes and ends the response.
 */
using System.Text;
using System.Web;

namespace COSystemLib.Tools
{
    /// <summary>
    /// 导出 Word：把 HTML 作为 Word 文档（.doc）下载
    /// </summary>
    public class Word
    {
        /// <summary>把 html 作为名为 fileName.doc 的 Word 文档写到当前响应并结束响应</summary>
        public void CreateHtmlWord(string html, string fileName)
        {
            HttpResponse response = HttpContext.Current.Response;
            response.Clear();
            response.Buffer = true;
            response.Charset = "utf-8";
            response.ContentEncoding = Encoding.UTF8;
            response.ContentType = "application/msword";
            response.AppendHeader("Content-Disposition", "attachment;filename=" + HttpUtility.UrlEncode(fileName + ".doc", Encoding.UTF8));
            string doc = html ?? string.Empty;
            // Only input with no "<html" tag, in any letter case, is wrapped; a full document
            // passes through unchanged, and null becomes an empty body.
            if (doc.IndexOf("<html", System.StringComparison.OrdinalIgnoreCase) < 0)
                doc = "<html xmlns:o=\"urn:schemas-microsoft-com:office:office\" xmlns:w=\"urn:schemas-microsoft-com:office:word\"><head><meta http-equiv=\"Content-Type\" content=\"text/html; charset=utf-8\" /></head><body>" + doc + "</body></html>";
            response.Write(doc);
            response.Flush();
            // Response.End stops the rest of the request, so nothing the caller does after this
            // call reaches the response.
            response.End();
        }
    }
}
