/*
 * Reads login security settings from system parameters. ChargePWDCycle converts parameter 52 of
 * group 901001 with CNullToInt, so a missing or non-numeric value gives 0.
 */
using COSystemLib.Ado;

namespace COSystemLib.Base
{
    /// <summary>
    /// 登录安全设置（系统参数 901001：51 允许密码错误次数，52 密码更换周期）
    /// </summary>
    public static class LoginSetting
    {
        /// <summary>密码更换周期（月），0 为不要求定期更换</summary>
        public static int ChargePWDCycle
        {
            get { return PublicFuction.CNullToInt(new SystemParamValue().getParamValue("901001", "52")); }
        }
    }
}
