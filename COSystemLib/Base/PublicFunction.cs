using System.Data;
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

        /// <summary>按 JavaScript 的 unescape 还原：%XX 与 %uXXXX，其余字符原样</summary>
        public static string unescape(string s)
        {
            if (string.IsNullOrEmpty(s) || s.IndexOf('%') < 0) return s ?? string.Empty;
            System.Text.StringBuilder sb = new System.Text.StringBuilder(s.Length);
            int n;
            for (int i = 0; i < s.Length; i++)
            {
                if (s[i] == '%' && i + 5 < s.Length && s[i + 1] == 'u'
                    && int.TryParse(s.Substring(i + 2, 4), System.Globalization.NumberStyles.HexNumber, null, out n))
                {
                    sb.Append((char)n);
                    i += 5;
                }
                else if (s[i] == '%' && i + 2 < s.Length
                    && int.TryParse(s.Substring(i + 1, 2), System.Globalization.NumberStyles.HexNumber, null, out n))
                {
                    sb.Append((char)n);
                    i += 2;
                }
                else
                    sb.Append(s[i]);
            }
            return sb.ToString();
        }
    }
}
