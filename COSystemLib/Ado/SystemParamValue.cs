using System.Data;
using COSystemLib.Base;

namespace COSystemLib.Ado
{
    /// <summary>
    /// 系统参数（System_ParamValue：ParamTypeID 参数类型，ParamValueID 参数号，ParamValue 值，ParamValueName 名称）
    /// </summary>
    public class SystemParamValue
    {
        /// <summary>取参数值，没有时返回空串</summary>
        public string getParamValue(string paramTypeId, string paramValueId)
        {
            ParameterList pl = new ParameterList();
            pl.addParameter("@ParamTypeID", paramTypeId);
            pl.addParameter("@ParamValueID", paramValueId);
            DataTable dt = new DataTable();
            DataSource.Query("Select ParamValue From System_ParamValue Where ParamTypeID=@ParamTypeID And ParamValueID=@ParamValueID", pl, dt);
            return dt.Rows.Count > 0 ? PublicFuction.CNullToStr(dt.Rows[0][0]) : string.Empty;
        }

        /// <summary>某类型的全部参数，按参数号排序</summary>
        public DataTable queryParam(int paramTypeId)
        {
            ParameterList pl = new ParameterList();
            pl.addParameter("@ParamTypeID", paramTypeId);
            DataTable dt = new DataTable();
            DataSource.Query("Select * From System_ParamValue Where ParamTypeID=@ParamTypeID Order By ParamValueID", pl, dt);
            return dt;
        }

        /// <summary>按条件（以 " and ..." 开头）取参数，按参数类型、参数号排序</summary>
        public DataTable queryParam(string condition)
        {
            DataTable dt = new DataTable();
            DataSource.Query("Select * From System_ParamValue Where 1=1 " + condition + " Order By ParamTypeID,ParamValueID", null, dt);
            return dt;
        }

        /// <summary>后台网站地址（参数 10403015/9），上传的图片等文件在其下</summary>
        public string GetBackWebUrl()
        {
            return getParamValue("10403015", "9");
        }
    }
}
