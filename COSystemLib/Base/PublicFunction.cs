using System;
using System.Collections;
using System.Data;
using System.Text.RegularExpressions;
using System.Web;
using Newtonsoft.Json;

namespace COSystemLib.Base
{
    /// <summary>
    /// 公共函数：结果转换
    /// </summary>
    public static partial class PublicFunction
    {
        /// <summary>结果转为 JSON：{"Code":..,"Summary":"..","Message":".."}</summary>
        public static string Code2Json(ReturnCode code)
        {
            return JsonConvert.SerializeObject(code);
        }

        /// <summary>结果集中有 NS_Code / NS_Summary 列时，以其首行作为返回结果</summary>
        public static ReturnCode Data2Code(DataTable dt, ref ReturnCode rc)
        {
            if (rc == null) rc = new ReturnCode();
            if (dt != null && dt.Rows.Count > 0 && dt.Columns.Contains("NS_Code"))
            {
                rc.Code = PublicFuction.CNullToInt(dt.Rows[0]["NS_Code"]);
                if (dt.Columns.Contains("NS_Summary"))
                    rc.Summary = PublicFuction.CNullToStr(dt.Rows[0]["NS_Summary"]);
            }
            return rc;
        }

        /// <summary>
        /// 页面提交的保存串转为 Hashtable：键值对以 &amp; 分隔，键与值以 = 分隔，值经 escape/encodeURIComponent 编码
        /// </summary>
        public static Hashtable Str2HashTable(string str)
        {
            Hashtable ht = new Hashtable();
            if (string.IsNullOrEmpty(str)) return ht;
            foreach (string pair in str.Split('&'))
            {
                if (pair.Length == 0) continue;
                int i = pair.IndexOf('=');
                string key = i < 0 ? pair : pair.Substring(0, i);
                string value = i < 0 ? string.Empty : pair.Substring(i + 1);
                key = HttpUtility.UrlDecode(key).Trim();
                if (key.Length == 0) continue;
                ht[key] = HttpUtility.UrlDecode(value);
            }
            return ht;
        }

        private static readonly Regex XssPattern = new Regex(@"<\s*/?\s*(script|iframe|object|embed|img|svg|style|link|meta)\b|javascript\s*:|vbscript\s*:|on\w+\s*=|expression\s*\(|[<>""']", RegexOptions.IgnoreCase | RegexOptions.Compiled);

        /// <summary>参数不含跨站脚本字符时返回 true（空值视为合法）</summary>
        public static bool IsNotXsslParam(string str)
        {
            if (string.IsNullOrEmpty(str)) return true;
            return !XssPattern.IsMatch(str);
        }
    }
}
