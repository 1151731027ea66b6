/*
 * Manages assessment categories in Hr_AssessOfSet: listing them, inserting and updating them from
 * column hashtables or named parameters, and deleting them. Del is the guarded path: it deletes
 * categories only when no hr_AssessSetList row uses them, and otherwise returns a -99 code with a
 * message.
 */
using System.Data;

using System.Data.SqlClient;
using System.Collections;

using COSystemLib.Base;
using COSystemLib;

namespace Hr.Assess
{
    /// <summary>
    /// 考核种类
    /// </summary>
    public class AssessOfSet : BusinessBase
    {
        public AssessOfSet()
            : base("Hr_AssessOfSet")
        {
        }
        /// <summary>
        /// 取得考核种类
        /// </summary>
        public DataTable Query(string Condition)
        {
            // Condition is appended after Where 1=1, so it must start with a connector such as
            // And; an empty string lists every category ordered by AssessListID.
            string sql = " Select A.* from Hr_AssessOfSet A Where 1=1 ";
            sql += Condition;
            sql += " Order By A.AssessListID \n";
            DataTable dt = new DataTable();
            DataSource.Query(sql, null, dt);
            return dt;
        }

        /// <summary>
        /// 增加考核种类
        /// </summary>
        /// <returns></returns>
        public ReturnCode Add(Hashtable ht)
        {
            // The Hashtable is turned into an INSERT by PublicFunction.GetInsertSql and run
            // directly, not through the Parameters path used by add.
            return DataSource.Execute(PublicFunction.GetInsertSql(ht, "Hr_AssessOfSet"));
        }
        public ReturnCode Edit(Hashtable ht, long ID)
        {
            return DataSource.Execute(PublicFunction.GetUpdateSql(ht, "Hr_AssessOfSet", ID));
        }
        //删除考核种类
        public ReturnCode Del(string ID)
        {
            string strSql;
            DataTable dt;
            ReturnCode Rt;
            // IdList turns text like 3, '5' into 3,5; a piece that is not a whole number makes
            // long.Parse throw before any SQL runs.
            ID = IdList(ID);
            // The check and the delete run in one batch. If any id is still used, nothing is
            // deleted, and the batch returns one row with NS_Code -99, which Data2Code folds into
            // Rt.
            strSql = @"IF Not Exists(Select 1 From Hr_AssessSetList A Where A.AssessListID IN(" + ID + ") )\n"
                + "Begin\n"
                + "Delete Hr_AssessOfSet Where AssessListID IN(" + ID + ") \n"
                + "End\n"
                + "Else \n"
                + "Begin\n"
                + "Select -99 NS_Code,'考核种类已经调用本项目！' NS_Summary \n"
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
        //查询所有考核种类
        public DataTable findA()
        {
            string sql = " Select * from Hr_AssessOfSet ";
            DataTable dt = new DataTable();
            DataSource.Query(sql, null, dt);
            return dt;
        }
		 /// <summary>
        /// add
        /// </summary>
        /// <param name="AssessListName"></param>
        /// <param name="Remark"></param>
        /// <returns></returns>
        public int add(string AssessListName, string Remark)
        {
            Parameters.addParameter("@AssessListName", AssessListName);
            Parameters.addParameter("@Remark", Remark);
            return base.submit(OperatorType.Add, LoggerType.WithMessage);
        }
		 /// <summary>
        /// update
        /// </summary>
        /// <param name="AssessListName"></param>
        /// <param name="Remark"></param>
		/// <param name="ID"></param>
        /// <returns></returns>
        public int update(string AssessListName, string Remark,string ID)
        {
            Parameters.addParameter("@AssessListName", AssessListName);
            Parameters.addParameter("@Remark", Remark);
            // ID is parsed to long before going into the condition, so non-numeric text throws
            // FormatException.
            Parameters.addConditions("AND", "AssessListID=" + long.Parse(ID));
            return base.submit(OperatorType.Update, LoggerType.WithMessage);
        }
		 /// <summary>
        /// delete
        /// </summary>
        /// <param name="ID"></param>
        /// <returns></returns>
        public int delete(string ID)
        {
            Parameters.addConditions("AND", "AssessListID=" + long.Parse(ID));
            return base.submit(OperatorType.Delete);
        }
    }

}
