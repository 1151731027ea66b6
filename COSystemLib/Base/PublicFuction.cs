using System;
using System.Globalization;
using System.IO;
using System.Security.Cryptography;
using System.Text;

namespace COSystemLib.Base
{
    /// <summary>
    /// 公共函数：类型转换与加解密（转换与解密也可作扩展方法调用：obj.CNullToStr()、str.Decrypt()）
    /// </summary>
    public static partial class PublicFuction
    {
        // 加密密钥与向量（两向加密，同一明文得到同一密文，便于比对密码）
        private static readonly byte[] CryptKey = Encoding.ASCII.GetBytes("COSysLib#2008$Key@Enterp");
        private static readonly byte[] CryptIV = Encoding.ASCII.GetBytes("CO$ysIV8");

        /// <summary>加密，返回 Base64 字符串</summary>
        public static string Encrypt(string text)
        {
            if (text == null) return null;
            using (TripleDES des = TripleDES.Create())
            using (MemoryStream ms = new MemoryStream())
            {
                using (CryptoStream cs = new CryptoStream(ms, des.CreateEncryptor(CryptKey, CryptIV), CryptoStreamMode.Write))
                {
                    byte[] data = Encoding.UTF8.GetBytes(text);
                    cs.Write(data, 0, data.Length);
                }
                return Convert.ToBase64String(ms.ToArray());
            }
        }

        /// <summary>解密 Encrypt 的结果；不是密文时返回空串</summary>
        public static string Decrypt(this string text)
        {
            if (string.IsNullOrEmpty(text)) return string.Empty;
            try
            {
                byte[] data = Convert.FromBase64String(text);
                using (TripleDES des = TripleDES.Create())
                using (MemoryStream ms = new MemoryStream())
                {
                    using (CryptoStream cs = new CryptoStream(ms, des.CreateDecryptor(CryptKey, CryptIV), CryptoStreamMode.Write))
                    {
                        cs.Write(data, 0, data.Length);
                    }
                    return Encoding.UTF8.GetString(ms.ToArray());
                }
            }
            catch (FormatException)
            {
                return string.Empty;
            }
            catch (CryptographicException)
            {
                return string.Empty;
            }
        }

        public static string CNullToStr(this object o)
        {
            return o == null || o == DBNull.Value ? string.Empty : o.ToString();
        }

        public static int CNullToInt(this object o)
        {
            return (int)CNullToDec(o);
        }

        public static long CNullToInt64(this object o)
        {
            return (long)CNullToDec(o);
        }

        public static decimal CNullToDec(this object o)
        {
            if (o == null || o == DBNull.Value) return 0;
            if (o is bool) return (bool)o ? 1 : 0;
            decimal d;
            return decimal.TryParse(o.ToString().Trim(), NumberStyles.Any, CultureInfo.InvariantCulture, out d) ? d : 0;
        }

        public static DateTime CNullToDate(this object o)
        {
            if (o == null || o == DBNull.Value) return DateTime.MinValue;
            if (o is DateTime) return (DateTime)o;
            return CStrToDate(o.ToString());
        }

        /// <summary>转为日期并按格式输出；空值或不是日期时返回空串</summary>
        public static string CNullToDate(object o, string format)
        {
            DateTime d = CNullToDate(o);
            return d == DateTime.MinValue ? string.Empty : d.ToString(format);
        }

        /// <summary>日期转为 yyyy-MM-dd；空值或不是日期时返回空串</summary>
        public static string CNullToDateString(object o)
        {
            return CNullToDate(o, "yyyy-MM-dd");
        }

        public static DateTime CStrToDate(string s)
        {
            DateTime d;
            return DateTime.TryParse(s, out d) ? d : DateTime.MinValue;
        }

        public static int CStrToInt(string s)
        {
            return CNullToInt(s);
        }

        public static decimal CStrToDec(string s)
        {
            return CNullToDec(s);
        }

        /// <summary>转为 SQL 字符串常量的内容（单引号加倍）</summary>
        public static string CStrToSqlStr(string s)
        {
            return s == null ? string.Empty : s.Replace("'", "''");
        }
    }
}
