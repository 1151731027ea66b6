/*
 * Both methods read the SystemAddress app setting and reshape it, treating a missing setting as an
 * empty string.
 */
using System;
using System.Configuration;

namespace RegisterManager.Welfare
{
    /// <summary>
    /// 福利与站点信息
    /// </summary>
    public class WelfareManage
    {
        /// <summary>网站根地址（不带协议与末尾的 /），取自配置 SystemAddress</summary>
        public string GetWebRootUrl()
        {
            string url = ConfigurationManager.AppSettings["SystemAddress"] ?? string.Empty;
            int i = url.IndexOf("://", StringComparison.Ordinal);
            if (i >= 0) url = url.Substring(i + 3);
            return url.TrimEnd('/');
        }

        /// <summary>前台网站地址（带协议，不带末尾的 /），取自配置 SystemAddress</summary>
        public string GetFrontWebUrl()
        {
            return (ConfigurationManager.AppSettings["SystemAddress"] ?? string.Empty).TrimEnd('/');
        }
    }
}
