/*
 * Keeps resignation records in HR_Fire. add, update and delete go through the inherited
 * BusinessBase helpers: they place column values or an ID condition on the shared Parameters list,
 * then call submit with an operation type. The two readers build SQL text themselves and run it
 * directly. add needs getMaxBusinessId first, because the new fireId is taken as the current
 * maximum plus one. It also asks SystemFile for an attachment number and returns that number
 * through an out parameter.
 */
using System;
using System.Data;
using System.Data.SqlClient;
using System.Data.OleDb;
using COSystemLib;
using COSystemLib.Base;
using COSystemLib.Ado;

namespace HumanResourceLib.HumanInfo
{
    /// <summary>
    /// 辞职管理
    /// </summary>
    public class Fire : BusinessBase
    {
        /// <summary>
        /// 辞职管理
        /// </summary>
        public Fire() : base("HR_Fire") { }

        /// <summary>
        /// 根据辞职申请ID查询
        /// </summary>
        /// <param name="fireId">辞职申请的ID</param>
        /// <returns></returns>
        public int findbyFireId(string fireId)
        {
            // WITH(NOLOCK) reads without taking shared locks, so the result can include rows that
            // other transactions have not yet committed.
            string cmdTxt = " SELECT * FROM " + this.TableName+" WITH(NOLOCK) ";
            // A null or empty fireId adds no WHERE clause, so the query then covers every row in
            // the table.
            if (fireId != null && !fireId.Equals(""))
            {
                // Each single quote is doubled so the value stays inside the SQL string literal;
                // for example, ab'c is sent as 'ab''c'.
                cmdTxt += " WHERE fireId = '" + fireId.Replace("'", "''") + "'";
            }
        
            // The int comes straight from submit in Query mode. This method adds no meaning of its
            // own to the value.
            return this.submit(cmdTxt, OperatorType.Query);
        }
        /// <summary>
        /// 查询
        /// </summary>
        /// <param name="condition">查询条件</param>
        /// <returns></returns>
        public DataTable query(string condition)
        {
            // CONVERT style 120 into VARCHAR(10) keeps only the year-month-day part of WorkEndDate
            // as text. The LEFT JOINs keep each resignation row even when no matching user,
            // department or parameter value exists; the looked-up names are then NULL.
            string cmdTxt = " SELECT A.*,B.UserName,C.DepartmentName,D.ParamValueName,CONVERT(VARCHAR(10),A.WorkEndDate,120) AS NewWorkEndDate \n"
            + "From HR_Fire A WITH(NOLOCK) \n"
                    + "LEFT JOIN System_users B WITH(NOLOCK) on A.UserID = B.UserID \n"
                    + "LEFT JOIN System_department C WITH(NOLOCK) on A.DepartmentID = C.DepartmentID \n"
                    + "LEFT JOIN System_ParamValue D WITH(NOLOCK) on A.FireType = D.ParamValue AND D.ParamTypeID=22";
            // The condition is added after WHERE exactly as given, so it must not contain the
            // WHERE keyword itself. An empty string still adds a bare WHERE, so callers pass null
            // when they want no filter.
            if (condition != null)
                cmdTxt += " WHERE " + condition;
            // Rows come back with the latest leaving date first.
            cmdTxt += " order by A.workenddate desc \n";
            
            DataTable dt = new DataTable();
            DataSource.Query(cmdTxt, null, dt);

            return dt;
        }

        /// <summary>
        /// 获取最大申请ID
        /// </summary>
        /// <returns>最大申请ID</returns>
        public override long getMaxBusinessId()
        {
            // ISNULL turns the NULL MAX of an empty table into 0, so the first record gets fireId
            // 1.
            string cmdTxt = " SELECT ISNULL(MAX(fireId),0) AS MaxID FROM " + this.TableName+" WITH(NOLOCK) ";
            
            DataTable dt = new DataTable();
            DataSource.Query(cmdTxt, null, dt);

            // The base implementation is used only when the query returns no row at all.
            if (dt != null && dt.Rows.Count > 0)
                return Convert.ToInt64(dt.Rows[0].ItemArray[0]);
            else
                return base.getMaxBusinessId();
        }

        /// <summary>
        /// 添加
        /// </summary>
        /// <param name="title">标题</param>
        /// <param name="userID">用户ID</param>
        /// <param name="departmentId">部门ID</param>
        /// <param name="fireType">辞职类型</param>
        /// <param name="workEndDate">离职日期</param>
        /// <param name="remark">备注</param>
        /// <param name="operatorUserID">申请人ID</param>
        /// <returns></returns>
        public long add(string title, string userID, string departmentId, string fireType, string workEndDate, string remark, string operatorUserID,
            string cancle,string isDifficulty,string certificateName,out long outFileId
            )
        {
            //获取最大ID
            long fireId = this.getMaxBusinessId() + 1;
            //生成附件号
            long fileId = (new SystemFile()).getFileId();
            // By this point a fileId has already been drawn from SystemFile. outFileId starts at
            // -1 and stays -1 unless submit reports success, so callers can tell whether the
            // attachment number was used.
            outFileId = -1;

            //添加参数
            this.Parameters.addParameter("@fireId", Convert.ToString(fireId));
            this.Parameters.addParameter("@title", title);
            this.Parameters.addParameter("@userID", userID);
            this.Parameters.addParameter("@departmentId", departmentId);
            this.Parameters.addParameter("@fireType", fireType);
            this.Parameters.addParameter("@workEndDate", workEndDate);
            // When remark is null, no @remark parameter is added, so this call supplies no value
            // for that column.
            if (remark != null)
                this.Parameters.addParameter("@remark", remark);

            this.Parameters.addParameter("@operatorUserID", operatorUserID);
            this.Parameters.addParameter("@cancleCN", cancle);
            this.Parameters.addParameter("@isDifficulty", isDifficulty);
            this.Parameters.addParameter("@certificateName", certificateName);
            // The attachment number is stored on the record, which links later uploaded files to
            // this resignation.
            this.Parameters.addParameter("@fileID", PublicFuction.CNullToStr(fileId));
            // The time stamp is built from the short date and short time strings, so its text
            // follows the current culture's format.
            this.Parameters.addParameter("@OperationDate", DateTime.Now.ToShortDateString() + " " + DateTime.Now.ToShortTimeString());
            //提交操作
            long rt = 0;
            // A negative result means failure. Any other result is replaced by fireId, so with a
            // current maximum of 41 the caller gets back 42, not an affected-row count.
            rt = this.submit(OperatorType.Add, LoggerType.Add);
            if (rt >= 0)
            {
                outFileId = fileId;
                rt = fireId;
            }

            return rt;
        }


        /// <summary>
        /// 删除
        /// </summary>
        /// <param name="Id">辞职申请的ID</param>
        /// <returns></returns>
        public int delete(long Id)
        {
            //添加条件
            this.Parameters.addConditions("AND", "ID=" + Convert.ToString(Id));
            //提交操作
            return this.submit(OperatorType.Delete);
        }


        /// <summary>
        /// 修改
        /// </summary>
        /// <param name="title">标题</param>
        /// <param name="userID">用户ID</param>
        /// <param name="departmentId">部门ID</param>
        /// <param name="fireType">辞职类型</param>
        /// <param name="workEndDate">离职日期</param>
        /// <param name="remark">备注</param>
        /// <param name="Id">辞职申请的ID</param>
        /// <returns></returns>
        public int update(string title, string userID, string departmentId, string fireType, string workEndDate, string remark, string cancle, string Id)
        {
            //添加参数
            this.Parameters.addParameter("@title", title);
            // Only the columns staged here are changed. operatorUserID, isDifficulty,
            // certificateName and fileID are not staged and keep their stored values.
            this.Parameters.addParameter("@userID", userID);
            this.Parameters.addParameter("@departmentId", departmentId);
            this.Parameters.addParameter("@fireType", fireType);
            this.Parameters.addParameter("@workEndDate", workEndDate);
            if (remark != null)
                this.Parameters.addParameter("@remark", remark);
            this.Parameters.addParameter("@cancleCN", cancle);
            // The Id string is then converted with Convert.ToInt64 before the condition is built,
            // so a non-numeric Id throws FormatException before anything reaches submit.
            this.Parameters.addParameter("@OperationDate", DateTime.Now.ToShortDateString() + " " + DateTime.Now.ToShortTimeString());

            //添加条件
            this.Parameters.addConditions("AND", "ID=" + Convert.ToString(Convert.ToInt64(Id)));
            //提交操作
            return this.submit(OperatorType.Update);
        }

        

    }
}
