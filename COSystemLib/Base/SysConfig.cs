/*
 * Supplies the database connection string and the provider name from appSettings. The connection
 * string is decrypted on first read and cached, and assigning it directly skips decryption.
 */
using System.Configuration;

namespace COSystemLib.Base
{
    /// <summary>
    /// 系统配置：数据库连接串与数据提供程序
    /// </summary>
    public static class SysConfig
    {
        private static string _connectionString;

        /// <summary>数据库连接串（明文），站点启动时由 Global 解密后设置</summary>
        public static string ConnectionString
        {
            get
            {
                // The config is read again whenever the cached value is empty. If the setting is
                // missing, every access retries and the getter returns null.
                if (string.IsNullOrEmpty(_connectionString))
                {
                    string s = ConfigurationManager.AppSettings["ConnectionString"];
                    if (!string.IsNullOrEmpty(s))
                        _connectionString = PublicFuction.Decrypt(s);
                }
                return _connectionString;
            }
            set { _connectionString = value; }
        }

        /// <summary>数据提供程序的固定名称（DbProviderFactories），默认 System.Data.SqlClient</summary>
        public static string ProviderName
        {
            get
            {
                string s = ConfigurationManager.AppSettings["ProviderName"];
                return string.IsNullOrEmpty(s) ? "System.Data.SqlClient" : s;
            }
        }
    }
}
