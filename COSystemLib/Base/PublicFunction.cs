using System.Collections.Generic;
using System.Data;
using System.Text;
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

        /// <summary>表中指定列转为 JSON 数组：[{"列":值,...},...]</summary>
        public static string Data3Json(DataTable dt, string[] columns)
        {
            List<Dictionary<string, object>> rows = new List<Dictionary<string, object>>();
            if (dt != null)
            {
                foreach (DataRow dr in dt.Rows)
                {
                    Dictionary<string, object> row = new Dictionary<string, object>();
                    foreach (string c in columns)
                        row[c] = dt.Columns.Contains(c) && dr[c] != System.DBNull.Value ? dr[c] : null;
                    rows.Add(row);
                }
            }
            return JsonConvert.SerializeObject(rows);
        }

        /// <summary>一行数据转为 JSON 对象：{"列":值,...}</summary>
        public static string DR2Json(DataRow dr)
        {
            Dictionary<string, object> row = new Dictionary<string, object>();
            foreach (DataColumn c in dr.Table.Columns)
                row[c.ColumnName] = dr[c] == System.DBNull.Value ? null : dr[c];
            return JsonConvert.SerializeObject(row);
        }

        /// <summary>按 JavaScript 的 escape 编码（字母数字与 @*_+-./ 不变，其余 %XX 或 %uXXXX）</summary>
        public static string escape(string s)
        {
            if (string.IsNullOrEmpty(s)) return s ?? string.Empty;
            StringBuilder sb = new StringBuilder(s.Length * 2);
            foreach (char c in s)
            {
                if (c < 128 && (char.IsLetterOrDigit(c) || "@*_+-./".IndexOf(c) >= 0)) sb.Append(c);
                else if (c < 256) sb.Append('%').Append(((int)c).ToString("X2"));
                else sb.Append("%u").Append(((int)c).ToString("X4"));
            }
            return sb.ToString();
        }

        /// <summary>按 JavaScript 的 unescape 解码（%XX 与 %uXXXX）</summary>
        public static string unescape(string s)
        {
            if (string.IsNullOrEmpty(s)) return s ?? string.Empty;
            StringBuilder sb = new StringBuilder(s.Length);
            for (int i = 0; i < s.Length; i++)
            {
                char c = s[i];
                if (c == '%' && i + 5 < s.Length && s[i + 1] == 'u' && IsHex(s, i + 2, 4))
                {
                    sb.Append((char)System.Convert.ToInt32(s.Substring(i + 2, 4), 16));
                    i += 5;
                }
                else if (c == '%' && i + 2 < s.Length && IsHex(s, i + 1, 2))
                {
                    sb.Append((char)System.Convert.ToInt32(s.Substring(i + 1, 2), 16));
                    i += 2;
                }
                else
                    sb.Append(c);
            }
            return sb.ToString();
        }

        private static bool IsHex(string s, int start, int len)
        {
            for (int i = start; i < start + len; i++)
                if (!System.Uri.IsHexDigit(s[i])) return false;
            return true;
        }

        /// <summary>文本转为 HTML：编码后换行变为 &lt;br/&gt;，空格变为 &amp;nbsp;</summary>
        public static string ToHtml(string s)
        {
            if (string.IsNullOrEmpty(s)) return string.Empty;
            return HttpUtility.HtmlEncode(s).Replace("\r\n", "<br/>").Replace("\n", "<br/>").Replace(" ", "&nbsp;");
        }
    }
}
