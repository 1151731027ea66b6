// Stand-in for WxPayAPI.WxPayData of the WeChat Pay SDK: the request/response parameter set (sorted keys, XML form).
using System;
using System.Collections.Generic;
using System.Security;
using System.Text;
using System.Xml;

namespace WxPayAPI
{
    public class WxPayData
    {
        private readonly SortedDictionary<string, object> m_values = new SortedDictionary<string, object>(StringComparer.Ordinal);

        public void SetValue(string key, object value) { m_values[key] = value; }

        public object GetValue(string key)
        {
            object o;
            m_values.TryGetValue(key, out o);
            return o;
        }

        public bool IsSet(string key) { return m_values.ContainsKey(key); }

        public SortedDictionary<string, object> GetValues() { return m_values; }

        public string ToXml()
        {
            StringBuilder sb = new StringBuilder("<xml>");
            foreach (KeyValuePair<string, object> kv in m_values)
            {
                if (kv.Value == null) throw new WxPayException("WxPayData内部含有值为null的字段!");
                if (kv.Value is int || kv.Value is long)
                    sb.Append("<" + kv.Key + ">" + kv.Value + "</" + kv.Key + ">");
                else
                    sb.Append("<" + kv.Key + "><![CDATA[" + kv.Value + "]]></" + kv.Key + ">");
            }
            return sb.Append("</xml>").ToString();
        }

        public SortedDictionary<string, object> FromXml(string xml)
        {
            if (string.IsNullOrEmpty(xml)) throw new WxPayException("将空的xml串转换为WxPayData不合法!");
            XmlDocument doc = new XmlDocument { XmlResolver = null };
            doc.LoadXml(xml);
            foreach (XmlNode node in doc.FirstChild.ChildNodes)
                m_values[node.Name] = node.InnerText;
            return m_values;
        }

        public string ToUrl()
        {
            List<string> parts = new List<string>();
            foreach (KeyValuePair<string, object> kv in m_values)
                if (kv.Key != "sign" && kv.Value != null && kv.Value.ToString() != "")
                    parts.Add(kv.Key + "=" + kv.Value);
            return string.Join("&", parts);
        }

        public string ToJson()
        {
            List<string> parts = new List<string>();
            foreach (KeyValuePair<string, object> kv in m_values)
                parts.Add("\"" + kv.Key + "\":\"" + Convert.ToString(kv.Value).Replace("\\", "\\\\").Replace("\"", "\\\"") + "\"");
            return "{" + string.Join(",", parts) + "}";
        }

        public string ToPrintStr()
        {
            StringBuilder sb = new StringBuilder();
            foreach (KeyValuePair<string, object> kv in m_values)
                sb.AppendFormat("{0}={1}<br>", SecurityElement.Escape(kv.Key), SecurityElement.Escape(Convert.ToString(kv.Value)));
            return sb.ToString();
        }
    }

    public class WxPayException : Exception
    {
        public WxPayException(string msg) : base(msg) { }
    }

    /// <summary>Stand-in for the SDK's log: writes to the trace output.</summary>
    public static class Log
    {
        public static void Info(string className, string content) { System.Diagnostics.Trace.WriteLine("INFO " + className + ": " + content); }
        public static void Debug(string className, string content) { System.Diagnostics.Trace.WriteLine("DEBUG " + className + ": " + content); }
        public static void Error(string className, string content) { System.Diagnostics.Trace.WriteLine("ERROR " + className + ": " + content); }
    }
}
