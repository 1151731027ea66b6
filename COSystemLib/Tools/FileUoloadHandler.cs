/*
 * Accepts file uploads from logged-in users and answers in JSON. ProcessRequest first checks the
 * session. It then hands the form's FileID to FileUoload.Uoload, which stores the request's files,
 * and it always writes a ReturnCode as the response body.
 */
using System.Web;
using System.Web.SessionState;
using COSystemLib.Ado;
using COSystemLib.Base;

namespace COSystemLib.Tools
{
    /// <summary>
    /// 上传按钮（ns_swfupload）的上传处：把请求中的全部文件存入表单 FileID 所指的附件组（FileUoload.Uoload），回答 ReturnCode 的 JSON。
    /// 未登录（会话中既无 UserID 也无会员的 WEBUserID）的不收。
    /// </summary>
    public class FileUoloadHandler : IHttpHandler, IRequiresSessionState
    {
        /// <summary>
        /// Returning true lets ASP.NET reuse one instance for many requests; the handler holds no
        /// instance fields, so reuse shares no state between them.
        /// </summary>
        public bool IsReusable
        {
            get { return true; }
        }

        public void ProcessRequest(HttpContext context)
        {
            ReturnCode rc;
            // The upload is refused with code 0 only when both checks fail: SystemUsers.UserID is
            // not positive and the session has no WEBUserID.
            if (SystemUsers.UserID <= 0 && context.Session["WEBUserID"] == null)
                rc = new ReturnCode(0, "请先登录");
            else
                rc = new ReturnCode(ReturnCode.Success, "已上传" + new FileUoload().Uoload(PublicFuction.CNullToInt64(context.Request.Form["FileID"])) + "个文件");
            context.Response.ContentType = "application/json";
            context.Response.Write(rc.Code2Json());
        }
    }
}
