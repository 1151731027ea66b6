/*
 * Keeps salary-grade change records in HR_FixSalary. find reads them with parameterised SQL and
 * turns both the previous and the current grade codes into display names. add, update and delete
 * place values or an ID condition on the inherited Parameters list, then call submit.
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
    /// 定薪管理
    /// </summary>
    public class FixSalary : BusinessBase
    {
        /// <summary>
        /// 定薪管理
        /// </summary>
        public FixSalary() : base("HR_FixSalary") { }

        /// <summary>
        /// 根据用户ID查询
        /// </summary>
        /// <param name="userId">雇员ID</param>
        /// <returns></returns>
        public DataTable find(string userId)
        {
            // Tables c and d both join system_paramValue with the same type, once for perLevel and
            // once for nowLevel, so each row carries a separate name for the old grade and the new
            // grade.
            string cmdTxt = " SELECT A.*,CONVERT(VARCHAR(10),A.FixSalaryDate,120) AS FixSalaryDateTime, \n"
                          + "B.UserName AS UserName,C.paramValueName as preLevelName,d.paramValueName as nowLevelName FROM HR_FixSalary A WITH(NOLOCK) \n"
                          + "LEFT JOIN System_users B WITH(NOLOCK) on A.UserID = B.UserID \n"
                          + "left join system_paramValue c WITH(NOLOCK) on a.perLevel = c.paramValue and c.paramTypeId=27 \n"
                          + "left join system_paramValue d WITH(NOLOCK) on a.nowLevel = d.paramValue and d.paramTypeId=27 \n";
            // pl stays null when there is no filter, and DataSource.Query then receives no
            // parameters.
            ParameterList pl = null;
            // A null or empty userId returns every salary record. Otherwise the id is sent as the
            // @userId parameter instead of being placed in the SQL text.
            if (userId != null && !userId.Equals(""))
            {
                cmdTxt += " WHERE A.userId = @userId";
                pl = new ParameterList();
                pl.addParameter("@userId", userId);
            }
            DataTable dt = new DataTable();
            DataSource.Query(cmdTxt, pl, dt);

            return dt;
        }


        /// <summary>
        /// 添加调薪信息
        /// </summary>
        /// <param name="userID">雇员ID</param>
        /// <param name="perLevel">前等级</param>
        /// <param name="nowLevel">现等级</param>
        /// <param name="fixSalaryDate">定薪日期</param>
        /// <param name="operatorUserID">登记人ID</param>
        /// <param name="remark">备注</param>
        /// <returns></returns>
        public int add(string userID, string perLevel, string nowLevel, string fixSalaryDate, string operatorUserID, string remark)
        {

            //添加参数
            this.Parameters.addParameter("@userID", userID);
            this.Parameters.addParameter("@perLevel", perLevel);
            this.Parameters.addParameter("@nowLevel", nowLevel);
            this.Parameters.addParameter("@fixSalaryDate", fixSalaryDate);
            // The registering operator is stored in the RegisterPerson column.
            this.Parameters.addParameter("@RegisterPerson", operatorUserID);
            // The registration time is always the current clock value formatted by CDateToStr,
            // never a value supplied by the caller.
            this.Parameters.addParameter("@registerDateTime", PublicFuction.CDateToStr(DateTime.Now));
            if (remark != null)
                this.Parameters.addParameter("@remark", remark);


            // submit's result is returned unchanged, and the add is logged as an Add operation.
            return this.submit(OperatorType.Add, LoggerType.Add);
        }


        /// <summary>
        /// 删除调薪记录
        /// </summary>
        /// <param name="Id">调薪记录的ID </param>
        /// <returns></returns>
        public int delete(long Id)
        {
            //添加条件
            this.Parameters.addConditions("AND", "ID=" + Convert.ToString(Id));
            //提交操作
            return this.submit(OperatorType.Delete);
        }


        /// <summary>
        /// 修改调薪信息
        /// </summary>
        /// <param name="nowLevel">现等级</param>
        /// <param name="fixSalaryDate">定薪日期</param>
        /// <param name="remark">备注</param>
        /// <param name="Id">调薪记录的ID</param>
        /// <returns></returns>
        public int update(string nowLevel, string fixSalaryDate, string remark, string Id)
        {
            //添加参数
            this.Parameters.addParameter("@nowLevel", nowLevel);
            // An update changes only nowLevel, fixSalaryDate and, when it is not null, remark;
            // perLevel and userID stay as they were. The Id string is converted with
            // Convert.ToInt64 next, so non-numeric text throws before submit.
            this.Parameters.addParameter("@fixSalaryDate", fixSalaryDate);
            if (remark != null)
                this.Parameters.addParameter("@remark", remark);

            //添加条件
            this.Parameters.addConditions("AND", "ID=" + Convert.ToString(Convert.ToInt64(Id)));
            //提交操作
            return this.submit(OperatorType.Update);
        }

    }
}
