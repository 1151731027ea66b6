/*
 * Normalises a filter fragment taken from a page so it can be appended after Where 1=1.
 */
using System.Text.RegularExpressions;

namespace COSystemLib
{
    /// <summary>
    /// 页面框架公共处理
    /// </summary>
    public static class PublicFrame
    {
        /// <summary>
        /// 整理页面传来的查询条件：空时为空串；不以 And/Or 开头时补上 And；
        /// 含语句分隔符或注释（; -- /*）时视为非法，返回恒假条件。
        /// </summary>
        public static string FormatCondition(string condition)
        {
            if (string.IsNullOrEmpty(condition) || condition.Trim().Length == 0) return string.Empty;
            string c = condition.Trim();
            // Any such text replaces the whole filter with a false test, so the query returns no
            // rows instead of failing.
            if (c.Contains(";") || c.Contains("--") || c.Contains("/*")) return " And 1=0 \n";
            // For example, Name='a' becomes And Name='a', while or X=1 stays as it is because the
            // prefix must be followed by whitespace.
            if (!Regex.IsMatch(c, "^(and|or)\\s", RegexOptions.IgnoreCase)) c = "And " + c;
            return " " + c + " \n";
        }
    }
}
