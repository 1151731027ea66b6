/*
 * Holds one request or reply of the payment API as named values kept in ordinal key order. Callers
 * fill it with SetValue, and WxPayApi signs it with MakeSign and sends ToXml. FromXml fills a
 * fresh instance from the reply and verifies its sign. MakeSign reads WxPayConfig.KEY, so requests
 * and replies are signed and checked with the same configured key.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Security.Cryptography;
using System.Text;
using System.Xml;
using Newtonsoft.Json;

namespace WxPayAPI
{
    /// <summary>
    /// 微信支付接口的请求与应答数据：按参数名排序的键值，与 XML 互转，MD5 签名
    /// </summary>
    public class WxPayData
    {
        /// <summary>
        /// Ordinal ordering sorts keys by character code, which fixes the order of the fields
        /// joined by ToUrl and so the signed string. For example, appid comes before body, and body
        /// before mch_id.
        /// </summary>
        private SortedDictionary<string, object> m_values = new SortedDictionary<string, object>(StringComparer.Ordinal);

        public void SetValue(string key, object value)
        {
            // Setting an existing key replaces its value, so there is never more than one value
            // per key.
            m_values[key] = value;
        }

        public object GetValue(string key)
        {
            object o;
            // A missing key gives null, the same as a key explicitly set to null.
            m_values.TryGetValue(key, out o);
            return o;
        }

        public bool IsSet(string key)
        {
            object o;
            return m_values.TryGetValue(key, out o) && o != null;
        }

        public SortedDictionary<string, object> GetValues()
        {
            // This returns the live dictionary, so changes made by the caller alter this object
            // and any sign computed later.
            return m_values;
        }

        public string ToXml()
        {
            if (m_values.Count == 0)
                throw new WxPayException("WxPayData数据为空!");
            StringBuilder sb = new StringBuilder("<xml>");
            foreach (KeyValuePair<string, object> pair in m_values)
            {
                if (pair.Value == null)
                    throw new WxPayException("WxPayData内部含有值为null的字段!");
                // Only int values are written bare. Every other value, including long and string,
                // is written inside CDATA using its ToString text.
                if (pair.Value is int)
                    sb.Append("<" + pair.Key + ">" + pair.Value + "</" + pair.Key + ">");
                else
                    sb.Append("<" + pair.Key + "><![CDATA[" + pair.Value + "]]></" + pair.Key + ">");
            }
            return sb.Append("</xml>").ToString();
        }

        /// <summary>读入应答 XML；带签名时校验签名</summary>
        public SortedDictionary<string, object> FromXml(string xml)
        {
            if (string.IsNullOrEmpty(xml))
                throw new WxPayException("将空的xml串转换为WxPayData不合法!");
            // With a null XmlResolver, no external DTDs or entities are fetched while parsing.
            XmlDocument doc = new XmlDocument { XmlResolver = null };
            doc.LoadXml(xml);
            foreach (XmlNode n in doc.FirstChild.ChildNodes)
                if (n.NodeType == XmlNodeType.Element)
                    m_values[n.Name] = n.InnerText;
            // Failure replies are returned without a signature check, so a reply without
            // return_code SUCCESS is never verified.
            if (CNull(GetValue("return_code")) != "SUCCESS")
                return m_values;
            CheckSign();
            return m_values;
        }

        public string ToUrl()
        {
            // The sign key and empty values are left out, and values are not URL-encoded. For
            // example, {a=1, b="", sign=X} gives "a=1".
            return string.Join("&", m_values.Where(p => p.Key != "sign" && CNull(p.Value) != "").Select(p => p.Key + "=" + p.Value));
        }

        public string ToJson()
        {
            return JsonConvert.SerializeObject(m_values);
        }

        public string ToPrintStr()
        {
            return string.Join("<br>", m_values.Select(p => p.Key + "=" + p.Value));
        }

        public string MakeSign()
        {
            // The key is appended after the sorted fields, as in "a=1&key=K". The MD5 of its UTF-8
            // bytes is returned as 32 uppercase hex digits.
            string str = ToUrl() + "&key=" + WxPayConfig.KEY;
            using (MD5 md5 = MD5.Create())
                return string.Concat(md5.ComputeHash(Encoding.UTF8.GetBytes(str)).Select(b => b.ToString("x2"))).ToUpper();
        }

        public bool CheckSign()
        {
            // A missing or empty sign throws here rather than returning false, so CheckSign either
            // throws or returns true.
            if (!IsSet("sign") || CNull(GetValue("sign")) == "")
                throw new WxPayException("WxPayData签名存在但不合法!");
            if (CNull(GetValue("sign")) != MakeSign())
                throw new WxPayException("WxPayData签名验证错误!");
            return true;
        }

        private static string CNull(object o)
        {
            return o == null ? string.Empty : o.ToString();
        }
    }
}
