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

        /// <summary>取参数的某一字段：field 为 1 取 ParamValue，2 取 ParamValueName</summary>
        public string getParamValue(string paramTypeId, string paramValueId, int field)
        {
            ParameterList pl = new ParameterList();
            pl.addParameter("@ParamTypeID", paramTypeId);
            pl.addParameter("@ParamValueID", paramValueId);
            DataTable dt = new DataTable();
            DataSource.Query("Select ParamValue,ParamValueName From System_ParamValue Where ParamTypeID=@ParamTypeID And ParamValueID=@ParamValueID", pl, dt);
            if (dt.Rows.Count == 0) return string.Empty;
            return PublicFuction.CNullToStr(dt.Rows[0][field == 2 ? "ParamValueName" : "ParamValue"]);
        }

        /// <summary>设置参数值，没有时新增</summary>
        public ReturnCode SetParamValue(int paramTypeId, int paramValueId, string value)
        {
            ParameterList pl = new ParameterList();
            pl.addParameter("@ParamTypeID", SqlDbType.BigInt, 0, paramTypeId);
            pl.addParameter("@ParamValueID", SqlDbType.BigInt, 0, paramValueId);
            pl.addParameter("@ParamValue", value ?? string.Empty);
            return DataSource.Execute("If Exists(Select 1 From System_ParamValue Where ParamTypeID=@ParamTypeID And ParamValueID=@ParamValueID) \n"
                + " Update System_ParamValue Set ParamValue=@ParamValue Where ParamTypeID=@ParamTypeID And ParamValueID=@ParamValueID \n"
                + "Else \n"
                + " Insert Into System_ParamValue(ParamTypeID,ParamValueID,ParamValue,ParamValueName) Values(@ParamTypeID,@ParamValueID,@ParamValue,'') \n", pl);
        }

        /// <summary>某类型的参数，paramValueId 不为空时只取该参数号</summary>
        public DataTable queryParam(int paramTypeId, string paramValueId)
        {
            if (string.IsNullOrEmpty(paramValueId)) return queryParam(paramTypeId);
            ParameterList pl = new ParameterList();
            pl.addParameter("@ParamTypeID", paramTypeId);
            pl.addParameter("@ParamValueID", paramValueId);
            DataTable dt = new DataTable();
            DataSource.Query("Select * From System_ParamValue Where ParamTypeID=@ParamTypeID And ParamValueID=@ParamValueID Order By ParamValueID", pl, dt);
            return dt;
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

        /// <summary>按条件（" and ParamTypeID=... "）取参数，按类型、参数号排序</summary>
        public DataTable selectParam(string where)
        {
            DataTable dt = new DataTable();
            DataSource.Query("Select * From System_ParamValue Where 1=1 " + where + " Order By ParamTypeID,ParamValueID", dt);
            return dt;
        }

        /// <summary>按条件取参数（同 selectParam）</summary>
        public DataTable queryParam(string where)
        {
            return selectParam(where);
        }
    }
}
