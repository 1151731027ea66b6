/*
 * Reads and writes System_ParamValue, where each row is keyed by a parameter type and number and
 * carries a value and a name. Most methods are lookups returning a value, a name or whole rows
 * ordered by ParamValueID. They give an empty string or empty table when nothing matches.
 * SetParamValue updates or inserts one value. SelectFilePath turns stored folder values into
 * absolute directories ending in a separator, and SystemFile joins attachment URLs onto type 2010.
 * GetBackWebUrl reads appSettings instead of the table.
 */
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
            // When several rows match, only the first one returned is used.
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
            // Any field other than 2 reads ParamValue, so 0 or 3 behave like 1.
            return PublicFuction.CNullToStr(dt.Rows[0][field == 2 ? "ParamValueName" : "ParamValue"]);
        }

        /// <summary>设置参数值，没有时新增</summary>
        public ReturnCode SetParamValue(int paramTypeId, int paramValueId, string value)
        {
            ParameterList pl = new ParameterList();
            pl.addParameter("@ParamTypeID", SqlDbType.BigInt, 0, paramTypeId);
            pl.addParameter("@ParamValueID", SqlDbType.BigInt, 0, paramValueId);
            pl.addParameter("@ParamValue", value ?? string.Empty);
            // Update and insert run as one batch. A new row gets an empty name.
            return DataSource.Execute("If Exists(Select 1 From System_ParamValue Where ParamTypeID=@ParamTypeID And ParamValueID=@ParamValueID) \n"
                + " Update System_ParamValue Set ParamValue=@ParamValue Where ParamTypeID=@ParamTypeID And ParamValueID=@ParamValueID \n"
                + "Else \n"
                + " Insert Into System_ParamValue(ParamTypeID,ParamValueID,ParamValue,ParamValueName) Values(@ParamTypeID,@ParamValueID,@ParamValue,'') \n", pl);
        }

        /// <summary>某类型的参数，paramValueId 不为空时只取该参数号</summary>
        public DataTable queryParam(int paramTypeId, string paramValueId)
        {
            // A null or empty number falls back to the int overload, which returns the whole type.
            if (string.IsNullOrEmpty(paramValueId)) return queryParam(paramTypeId);
            ParameterList pl = new ParameterList();
            pl.addParameter("@ParamTypeID", paramTypeId);
            pl.addParameter("@ParamValueID", paramValueId);
            DataTable dt = new DataTable();
            DataSource.Query("Select * From System_ParamValue Where ParamTypeID=@ParamTypeID And ParamValueID=@ParamValueID Order By ParamValueID", pl, dt);
            return dt;
        }

        /// <summary>申报企业可选的会员类型（105513 中 Status=1 的）</summary>
        public DataTable developGetMemberType()
        {
            DataTable dt = new DataTable();
            DataSource.Query("Select ParamValueID,ParamValueName From System_ParamValue Where ParamTypeID=105513 And Status=1 Order By ParamValueID", dt);
            return dt;
        }

        /// <summary>广东评审申报可选的会员类型：会员已有类型（realMemberType）时只有该类型，否则同 developGetMemberType</summary>
        public DataTable GdDevelopGetMemberType(string realMemberType)
        {
            // Without a member type the full enabled list is returned.
            if (string.IsNullOrEmpty(realMemberType)) return developGetMemberType();
            ParameterList pl = new ParameterList();
            pl.addParameter("@ParamValueID", PublicFuction.CNullToInt(realMemberType));
            DataTable dt = new DataTable();
            // This branch does not filter on Status, so the member's own type is returned even
            // when it is disabled.
            DataSource.Query("Select ParamValueID,ParamValueName From System_ParamValue Where ParamTypeID=105513 And ParamValueID=@ParamValueID", pl, dt);
            return dt;
        }

        /// <summary>某类型的全部参数，按参数号排序</summary>
        /// <summary>某类参数（按参数号排序）</summary>
        public DataTable findByType(string paramTypeId)
        {
            // The string is converted to long and routed to the long overload.
            return queryParam(PublicFuction.CNullToInt64(paramTypeId));
        }

        public DataTable queryParam(long paramTypeId)
        {
            ParameterList pl = new ParameterList();
            pl.addParameter("@ParamTypeID", paramTypeId);
            DataTable dt = new DataTable();
            DataSource.Query("Select * From System_ParamValue Where ParamTypeID=@ParamTypeID Order By ParamValueID", pl, dt);
            return dt;
        }

        /// <summary>按条件（以 and 开头）查询参数，按参数号排序</summary>
        public DataTable queryParam(string condition)
        {
            DataTable dt = new DataTable();
            // The condition becomes part of the SQL text, so it must begin with "and" and use this
            // table's columns.
            DataSource.Query("Select * From System_ParamValue Where 1=1 " + condition + " Order By ParamValueID", null, dt);
            return dt;
        }

        /// <summary>某类型的参数（ParamValue 值，ParamValueName 名称）</summary>
        public DataTable GetParamValueName(string paramTypeId)
        {
            ParameterList pl = new ParameterList();
            pl.addParameter("@ParamTypeID", paramTypeId);
            DataTable dt = new DataTable();
            DataSource.Query("Select * From System_ParamValue Where ParamTypeID=@ParamTypeID Order By ParamValueID", pl, dt);
            return dt;
        }

        /// <summary>按条件取参数（同 queryParam(string)）</summary>
        public DataTable selectParam(string where)
        {
            return queryParam(where);
        }

    
        /// <summary>取某类型某参数号的参数值（默认参数号 1），没有时返回空串</summary>
        public string GetParamValue(long paramTypeId, int paramValueId = 1)
        {
            // Both numbers become strings for the string lookup, e.g. GetParamValue(2010) reads
            // type 2010, number 1.
            return getParamValue(paramTypeId.ToString(), paramValueId.ToString());
        }



        /// <summary>理事（2000）/常务理事（2002）推荐是否开放：ParamTypeID 与 ParamValue（大于 0 为开放）</summary>
        public DataTable GetMemberRecommand()
        {
            DataTable dt = new DataTable();
            // ParamValueID is compared as text '1'. At most one row per type is expected, ordered
            // 2000 before 2002.
            DataSource.Query("Select ParamTypeID,ParamValue From System_ParamValue Where ParamTypeID In (2000,2002) And ParamValueID='1' Order By ParamTypeID", dt);
            return dt;
        }

        /// <summary>某类型的全部参数，按参数号排序</summary>
        public DataTable queryParam(int paramTypeId)
        {
            // Same query as the long overload. An int argument, such as a literal, binds to this
            // one.
            ParameterList pl = new ParameterList();
            pl.addParameter("@ParamTypeID", paramTypeId);
            DataTable dt = new DataTable();
            DataSource.Query("Select * From System_ParamValue Where ParamTypeID=@ParamTypeID Order By ParamValueID", pl, dt);
            return dt;
        }


        /// <summary>
        /// 文件存放路径（参数类型 typeId 的首个参数值）；相对路径按站点根目录展开，末尾带目录分隔符
        /// </summary>
        public DataTable SelectFilePath(long typeId)
        {
            ParameterList pl = new ParameterList();
            pl.addParameter("@ParamTypeID", typeId);
            DataTable dt = new DataTable();
            // Every value of the type is normalized, though SystemFile reads only the first row.
            DataSource.Query("Select ParamValue From System_ParamValue Where ParamTypeID=@ParamTypeID Order By ParamValueID", pl, dt);
            foreach (DataRow dr in dt.Rows)
            {
                string path = PublicFuction.CNullToStr(dr[0]);
                // A relative value is combined with the application's physical root: "Upload"
                // under "D:\Site\" becomes "D:\Site\Upload". Outside hosting, AppDomainAppPath is
                // null and the value stays relative.
                if (!System.IO.Path.IsPathRooted(path) && System.Web.HttpRuntime.AppDomainAppPath != null)
                    path = System.IO.Path.Combine(System.Web.HttpRuntime.AppDomainAppPath, path);
                // The trailing separator lets callers append a relative file URL directly, e.g.
                // "D:\Site\Upload\".
                if (!path.EndsWith("/") && !path.EndsWith("\\"))
                    path += System.IO.Path.DirectorySeparatorChar;
                dr[0] = path;
            }
            return dt;
        }


        /// <summary>后台网站地址（appSettings BackWebUrl，未设置时为本站地址 SystemAddress），资料介绍中的图片从这里取</summary>
        public string GetBackWebUrl()
        {
            string url = System.Configuration.ConfigurationManager.AppSettings["BackWebUrl"];
            // An empty or missing BackWebUrl falls back to SystemAddress. If both are missing, the
            // result is an empty string.
            if (string.IsNullOrEmpty(url)) url = System.Configuration.ConfigurationManager.AppSettings["SystemAddress"];
            return url ?? string.Empty;
        }

        /// <summary>参数名称（ParamValueName），没有时返回空串</summary>
        public string getParamValueName(string paramTypeId, string paramValueId)
        {
            // The number passes through long and back to a string, so "007" is looked up as "7".
            return getParamValueName(paramTypeId, PublicFuction.CNullToInt64(paramValueId));
        }

        public string getParamValueName(string paramTypeId, long paramValueId)
        {
            ParameterList pl = new ParameterList();
            pl.addParameter("@ParamTypeID", paramTypeId);
            pl.addParameter("@ParamValueID", paramValueId.ToString());
            DataTable dt = new DataTable();
            DataSource.Query("Select ParamValueName From System_ParamValue Where ParamTypeID=@ParamTypeID And ParamValueID=@ParamValueID", pl, dt);
            return dt.Rows.Count > 0 ? PublicFuction.CNullToStr(dt.Rows[0][0]) : string.Empty;
        }
    }
}
