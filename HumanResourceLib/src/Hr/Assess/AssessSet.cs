/*
 * Manages assessment schemes in Hr_AssessSet: listing them with their cycle name from
 * System_paramValue, and inserting, updating and deleting them. After add, MaxID holds the table's
 * largest AssessID. Del removes a scheme together with its hr_AssessSetList items, but only when
 * no Hr_AssessOf sheet refers to it.
 */
using System;
using System.Data;

using System.Data.SqlClient;

using COSystemLib.Base;
using COSystemLib;

namespace Hr.Assess
{
    /// <summary>
    /// 考核种类
    /// </summary>
    public class AssessSet : BusinessBase
    {
		/// <summary>
		/// Set only by add; it stays 0 until add has run on this instance.
		/// </summary>
		public long MaxID=0;
        public AssessSet()
            : base("Hr_AssessSet")
        {
        }
        /// <summary>
        /// 取得考核种类
        /// </summary>
        public DataTable Query(string Condition)
        {
            // Condition is appended after Where 1=1 and must begin with a connector. The LEFT JOIN
            // keeps schemes whose AssessCycle has no matching parameter value, with CycleName
            // null.
            string sql = " Select A.* ,"
            +"\nB.ParamValueName as CycleName "
            +"\nfrom Hr_AssessSet A \n"
            +"Left join System_paramValue B on (A.AssessCycle = B.ParamValue and B.ParamTypeId ='10405005') \n"
            +"Where 1=1 " + Condition + " Order by A.AssessID Desc ";
            DataTable dt = new DataTable();
            DataSource.Query(sql, null, dt);
            return dt;
        }
        //查询所有考核种类
        public DataTable findA()
        {
            // Same join as Query with no extra filter, newest AssessID first.
            string sql = " Select A.* ,B.ParamValueName as CycleName from Hr_AssessSet A" +
            " Left join System_paramValue B " +
            "on (A.AssessCycle = B.ParamValue and B.ParamTypeId =10405005) Order by A.AssessID Desc ";
            DataTable dt = new DataTable();
            DataSource.Query(sql, null, dt);
            return dt;
        }
        //删除考核种类
        public ReturnCode Del(string ID)
        {
            string strSql;
            DataTable dt;
            ReturnCode Rt;
            ID = IdList(ID);
            // Items in Hr_AssessSetList are deleted before their schemes, inside the same IF. A
            // scheme still referenced by a sheet keeps both its row and its items, and the batch
            // returns NS_Code -99 for Data2Code instead.
            strSql = @"IF Not Exists(Select top 1 1 From Hr_AssessOf A Where A.AssessID IN(" + ID + ") )\n"
                + "Begin\n"
                + "Delete Hr_AssessSetList Where AssessID IN(" + ID + ")\n"
                + "Delete Hr_AssessSet Where AssessID IN(" + ID + ") \n"
                + "End\n"
                + "Else \n"
                + "Begin\n"
                + "Select -99 NS_Code,'考核种类已经被使用！' NS_Summary \n"
                + "End\n";
            dt = new DataTable();
            Rt = DataSource.Query(strSql, null, dt);
            PublicFunction.Data2Code(dt, ref Rt);
            return Rt;
        }
        private static string IdList(string ID)
        {
            string[] parts = ID.Split(',');
            for (int i = 0; i < parts.Length; i++)
                parts[i] = long.Parse(parts[i].Trim().Trim('\'')).ToString();
            return string.Join(",", parts);
        }
		 /// <summary>
        /// add
        /// </summary>
        /// <param name="AssessName"></param>
		/// <param name="AssessCycle"></param>
		/// <param name="AssessType"></param>
		/// <param name="PostID"></param>
		/// <param name="PostName"></param>
        /// <param name="Remark"></param>
        /// <returns></returns>
        public int add(string AssessName,string AssessCycle,string AssessType,string PostID,string PostName, string Remark)
        {
            Parameters.addParameter("@AssessName", AssessName);
            Parameters.addParameter("@AssessCycle", AssessCycle);
            Parameters.addParameter("@AssessType", AssessType);
            Parameters.addParameter("@PostID", PostID);
            Parameters.addParameter("@PostName", PostName);
			Parameters.addParameter("@Remark", Remark);
            int i= base.submit(OperatorType.Add, LoggerType.WithMessage);
            // MaxID is read by a separate query after submit, so it is the table's largest
            // AssessID at that moment, whatever value i holds.
            MaxID = getMaxId();
            return i;
        }

		public long getMaxId()
		{
			//获取最大AssessID
			string s = " SELECT ISNULL(MAX(AssessID),0) AS MaxID FROM " + TableName+"";
			DataTable dt = new DataTable();
			DataSource.Query(s, null, dt);
			if (dt != null && dt.Rows.Count > 0) return Convert.ToInt64(dt.Rows[0].ItemArray[0]);
			else return base.getMaxBusinessId();
		}
		 /// <summary>
        /// update
        /// </summary>
        /// <param name="AssessName"></param>
		/// <param name="AssessCycle"></param>
		/// <param name="AssessType"></param>
		/// <param name="PostID"></param>
		/// <param name="PostName"></param>
		/// <param name="Remark"></param>
		/// <param name="ID"></param>
        /// <returns></returns>
        public int update(string AssessName, string AssessCycle, string AssessType, string PostID, string PostName, string Remark, string ID)
        {
            Parameters.addParameter("@AssessName", AssessName);
            Parameters.addParameter("@AssessCycle", AssessCycle);
            Parameters.addParameter("@AssessType", AssessType);
            Parameters.addParameter("@PostID", PostID);
            Parameters.addParameter("@PostName", PostName);
            Parameters.addParameter("@Remark", Remark);
            // ID is parsed to long before concatenation, so non-numeric text throws
            // FormatException.
            Parameters.addConditions("AND","AssessID=" + long.Parse(ID));
            return base.submit(OperatorType.Update, LoggerType.WithMessage);
        }
		 /// <summary>
        /// delete
        /// </summary>
        /// <param name="ID"></param>
        /// <returns></returns>
        public int delete(string ID)
        {
            // No reference check is made here, unlike Del.
            Parameters.addConditions("AND", "AssessID=" + long.Parse(ID));
            return base.submit(OperatorType.Delete);
        }
    }

}
