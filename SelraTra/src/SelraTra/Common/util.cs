/*
 * Static helpers for pages: checks on return URLs and upload extensions, a folder containment test
 * for paths, site settings read from system parameters, a base URL built from the request, and a
 * stored procedure call. RegType queries parameter type 10403015 on every read, and
 * MeetingInfoPage maps that value to a page name, so each read of MeetingInfoPage hits the
 * parameter table.
 */
using COSystemLib;
using System;
using System.Data;
using COSystemLib.Base;
using System.Web;
using COSystemLib.Ado;

namespace SelraTra.Common
{
    public class Util
    {
        /// <summary>登录后返回地址是否为本站地址（相对地址，不以 //、/\、\ 开头）</summary>
        public static bool IsLocalUrl(string url)
        {
            // url must not be null, because Trim is called on it.
            string t = url.Trim();
            if (t.StartsWith("//") || t.StartsWith("/\\") || t.StartsWith("\\"))
            {
                return false;
            }
            Uri u;
            return Uri.TryCreate(t, UriKind.Relative, out u);
        }

        /// <summary>申报页附件的后缀名可否保存：只含字母数字，且不是服务器会执行或网页会运行的类型</summary>
        public static bool IsSafeUploadExt(string ext)
        {
            // Null or empty passes, so a file without an extension is allowed.
            if (string.IsNullOrEmpty(ext))
                return true;
            foreach (char c in ext)
            {
                // Only ASCII letters and digits pass, so the caller must strip the dot: ".jpg"
                // fails and "jpg" passes.
                if (!((c >= 'a' && c <= 'z') || (c >= 'A' && c <= 'Z') || (c >= '0' && c <= '9')))
                    return false;
            }
            string[] blocked = { "asp", "aspx", "ashx", "asmx", "ascx", "asax", "axd", "svc", "soap", "rem", "config", "cshtml", "vbhtml", "shtml", "shtm", "stm", "htm", "html", "js", "cer", "asa", "php", "jsp", "exe", "dll", "bat", "cmd" };
            // The comparison uses lower case, so "ASPX" is rejected too.
            return Array.IndexOf(blocked, ext.ToLowerInvariant()) < 0;
        }

        /// <summary>文件路径是否在指定文件夹之内（解析 .. 之后）</summary>
        public static bool IsUnderFolder(string folder, string path)
        {
            try
            {
                // An empty folder means the current directory; GetFullPath resolves ".." in both
                // paths.
                string root = System.IO.Path.GetFullPath(string.IsNullOrEmpty(folder) ? "." : folder);
                if (!root.EndsWith(System.IO.Path.DirectorySeparatorChar.ToString()))
                {
                    root += System.IO.Path.DirectorySeparatorChar;
                }
                return System.IO.Path.GetFullPath(path).StartsWith(root, StringComparison.OrdinalIgnoreCase);
            }
            catch (Exception)
            {
                // Any exception from GetFullPath, such as a null path or invalid characters,
                // counts as outside.
                return false;
            }
        }

        public static int RegType
        {
            get
            {
                
                SystemParamValue CValue = new SystemParamValue();
                // The first row's ParamValue is used, and 0 is returned when there are no rows.
                DataTable dtType = CValue.queryParam(10403015);
                if (dtType != null && dtType.Rows != null && dtType.Rows.Count > 0)
                {
                    DataRow dr = dtType.Rows[0];
                    return PublicFuction.CNullToInt(dr["ParamValue"]);
                }
                else
                    return 0;
            }
        }

        /// <summary>会议报名页：与“我的会议报名”修改所开的页一致，其余协会在 MeetingInfo.aspx 报名、在弹窗中修改</summary>
        public static string MeetingInfoPage
        {
            get
            {
                switch (RegType)
                {
                    case 1: return "MeetingInfoV2_Norsalix.aspx";
                    case 3: return "MeetingInfoV2_wh.aspx";
                    case 4: return "ZzsMeetingInfo.aspx";
                    case 6: return "MeetingInfoV2_Bj.aspx";
                    case 5: case 9: case 11: case 14: return "MeetingInfoV2.aspx";
                    // 0 and any value not listed fall back here.
                    default: return "MeetingInfo.aspx";
                }
            }
        }

        public static string LoginRedirectUrl
        {
            get
            {
                SystemParamValue CValue = new SystemParamValue();
                // Same parameter type, narrowed by value name; with no match, "../default.aspx" is
                // returned.
                DataTable dtType = CValue.queryParam(" and ParamTypeID=10403015 and ParamValueName='默认登录跳转'");
                if (dtType != null && dtType.Rows != null && dtType.Rows.Count > 0)
                {
                    DataRow dr = dtType.Rows[0];
                    return PublicFuction.CNullToStr( dr["ParamValue"]);
                }
                else
                    return "../default.aspx";
            }
        }

        public static string PathPrefix
        {
            get
            {
                if (!string.IsNullOrEmpty(HttpContext.Current.Request.Headers["Host"])
                    && !string.IsNullOrEmpty(HttpContext.Current.Request.Headers["X-Forwarded-Proto"])
                    && HttpContext.Current.Request.Url.ToString().ToLower().IndexOf("selratra/") > 0)
                {
                    return HttpContext.Current.Request.Headers["X-Forwarded-Proto"] + "://" + HttpContext.Current.Request.Headers["Host"] + "/SelraTra/";
                }
                else if (HttpContext.Current.Request.Url.ToString().ToLower().IndexOf("selratra/") > 0)
                {
                    return HttpContext.Current.Request.Url.ToString().Substring(0, HttpContext.Current.Request.Url.ToString().ToLower().IndexOf("selratra/")) + "SelraTra/";
                }
                else
                {
                    string referrer = HttpContext.Current.Request.UrlReferrer == null ? "" : HttpContext.Current.Request.UrlReferrer.ToString();
                    int idx = referrer.ToLower().IndexOf("selratra/");
                    if (idx >= 0)
                        return referrer.Substring(0, idx) + "SelraTra/";
                    return HttpContext.Current.Request.Url.GetLeftPart(UriPartial.Authority) + "/SelraTra/";
                }
            }
        }

        //企业开启业务

        public static bool SetService(int serviceIndex, int memberId)
        {
            ParameterList prl = new ParameterList();
            prl.addParameter("@MemberID", System.Data.SqlDbType.BigInt, 8, memberId);
            prl.addParameter("@ServiceIndex", System.Data.SqlDbType.SmallInt, 4, serviceIndex);
            // The ReturnCode is not examined, so true is returned whatever the procedure reports.
            ReturnCode rc = DataSource.RunProc("Register_MemberSetService", prl);
            return true;
        }

    }
}
