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
    }
}
