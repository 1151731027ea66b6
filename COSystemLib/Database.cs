using System.Data;
using COSystemLib;
using COSystemLib.Base;

namespace COSystemLib
{
    /// <summary>
    /// 数据访问：按 SQL 填表（经 DataSource）
    /// </summary>
    public class Database
    {
        /// <summary>执行查询，把结果填入 dt</summary>
        public ReturnCode ExecuteDataset(string sql, ParameterList pl, DataTable dt)
        {
            return DataSource.Query(sql, pl, dt);
        }
    }
}
