/*
 * Maintains tax bracket rows in HR_TaxSet through the BusinessBase parameter-and-submit mechanism.
 * The add and update methods queue named parameters, update and delete attach an ID condition, and
 * submit then runs the chosen operation.
 */
using System;
using COSystemLib;
using COSystemLib.Base;
using System.Data;

namespace HumanResourceLib.Salary
{
    public class TaxSet:BusinessBase
    {
        public TaxSet()
            : base("HR_TaxSet")
        { }

        /// <summary>
        /// 查询所有数据
        /// </summary>
        /// <returns>返回数据集</returns>
        public DataTable findAll()
        {
           
            String sql = " SELECT * FROM " + TableName;
            DataTable dt = new DataTable();
            DataSource.Query(sql, null, dt);
            return dt;
        }
        /// <summary>
        /// 添加
        /// </summary>
        public int add(string cityId, string beginMoney, string endMoney, string scale, string kMoney, string summary)
        {
            // A null cityId leaves the parameter out entirely, while an empty string is stored as
            // "0".
            if (cityId != null)
            {
                cityId = cityId.Equals("") ? "0" : cityId;
                Parameters.addParameter("@cityId", cityId);
            }
            Parameters.addParameter("@beginMoney", beginMoney);
            Parameters.addParameter("@endMoney", endMoney);
            Parameters.addParameter("@scale", scale);
            Parameters.addParameter("@kMoney", kMoney);
            Parameters.addParameter("@summary", summary);
            // Add and update submit with logging off, whereas delete uses the submit overload
            // without a logger argument.
            return this.submit(OperatorType.Add, LoggerType.Off);
        }
        /// <summary>
        /// 修改
        /// </summary>
        public int update(string cityId, string beginMoney, string endMoney, string scale, string kMoney, string summary, string id)
        {
            // Unlike add, update passes cityId as given, including null or an empty string.
            Parameters.addParameter("@cityId", cityId);
            Parameters.addParameter("@beginMoney", beginMoney);
            Parameters.addParameter("@endMoney", endMoney);
            Parameters.addParameter("@scale", scale);
            Parameters.addParameter("@kMoney", kMoney);
            Parameters.addParameter("@summary", summary);
            // The id is converted to a number with CNullToInt64 before it is placed into the
            // condition text.
            Parameters.addConditions("AND", "ID=" + PublicFuction.CNullToInt64(id));
            return this.submit(OperatorType.Update, LoggerType.Off);
        }
        /// <summary>
        /// 删除
        /// </summary>
        /// <param name="Id">id</param>
        /// <returns>int</returns>
        public int delete(String Id)
        {
            Parameters.addConditions("AND", "ID=" + PublicFuction.CNullToInt64(Id));
            return this.submit(OperatorType.Delete);
        }
    }
}
