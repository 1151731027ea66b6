using System;
using System.Collections;
using System.Data;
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

        /// <summary>表转为 JSON 数组：每行一个对象，列名为键</summary>
        public static string Data2Json(DataTable dt)
        {
            if (dt == null) return "[]";
            return JsonConvert.SerializeObject(dt);
        }

        /// <summary>表转为 JSON 数组，值一律为字符串（空值为空串，日期为 yyyy-MM-dd HH:mm:ss），供页面脚本直接填表单</summary>
        public static string Data3Json(DataTable dt)
        {
            if (dt == null) return "[]";
            System.Collections.Generic.List<System.Collections.Generic.Dictionary<string, string>> rows = new System.Collections.Generic.List<System.Collections.Generic.Dictionary<string, string>>();
            foreach (DataRow dr in dt.Rows)
            {
                System.Collections.Generic.Dictionary<string, string> row = new System.Collections.Generic.Dictionary<string, string>();
                foreach (DataColumn dc in dt.Columns)
                {
                    object v = dr[dc];
                    row[dc.ColumnName] = v is DateTime ? ((DateTime)v).ToString("yyyy-MM-dd HH:mm:ss") : PublicFuction.CNullToStr(v);
                }
                rows.Add(row);
            }
            return JsonConvert.SerializeObject(rows);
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
    }
}
