/*
 * Reads and maintains HR_BankSet rows, and builds the salary lists used for paying staff through a
 * bank. Query and discover assemble SQL text over salary, pay-relation, user, department and
 * parameter tables, and always inner-join System_UserDepartmentRight on Ado.SystemUsers.UserID, so
 * only departments that user holds rights to come back. discover also reads
 * CompanyAccount.isPayCounts to decide whether the pay-count filter applies. Save takes a
 * serialized field string and chooses UPDATE or INSERT by whether it carries an ID. add and update
 * queue values in the inherited Parameters list and commit them through submit, while delete runs
 * its own parameterized statement.
 */
using System;
using System.Transactions;
using System.Data;
using System.Collections;
using System.Text;

using COSystemLib;
using COSystemLib.Base;

using PublicFuction = COSystemLib.Base.PublicFuction;
using HumanInfo = HumanResourceLib.HumanInfo ;
using Ado = COSystemLib.Ado ;
namespace HumanResourceLib.Salary
{
    /// <summary>
    /// Each instance is bound to the HR_BankSet table through the base constructor. The add and
    /// update methods fill the inherited Parameters list before calling submit, so call one of them
    /// per fresh instance to avoid mixing queued values.
    /// </summary>
    public class BankSet : BusinessBase
    {
        #region  初始化

        /// <summary>
        /// The only setup is handing the table name HR_BankSet to BusinessBase.
        /// </summary>
        public BankSet()
        : base("HR_BankSet")
        {
        }
        /// <summary>
        /// 查找某条件下的HR_BankSet的信息
        /// </summary>
        /// <returns>HR_BankSet信息DataTable形式</returns>
        public DataTable Query(string Condition)
        {
            // Starts from HR_SalaryPayRelation and left-joins everything else, so a relation row
            // still appears when it has no salary, user or lookup match. The final inner join
            // keeps only rows whose department the current user has a right to; the user ID is
            // written into the text as a number, not as a parameter.
            string strSql =
                "Select D.DepartmentName,D.AncestorName,R.DepartmentID,R.UserID,U.BankCode,U.UserName,U.PostTitle,U.BankDeposit,\n" +
                "P0.ParamValueName BankName,S.SalaryID,S.PersonMoney \n" +
                "From HR_SalaryPayRelation R WITH(NOLOCK) \n" +
                "Left Join HR_Salary S WITH(NOLOCK) On R.ID=S.PayID \n" +
                " Left join System_users U WITH(NOLOCK) on R.UserID=U.UserID  \n" +
                " left join system_department d WITH(NOLOCK) on R.DepartmentID=D.DepartmentID \n " +
                " Left join System_ParamValue P0 WITH(NOLOCK) on U.BankType = P0.ParamValue and P0.ParamTypeId='29' \n" +
                " Left join System_ParamValue P WITH(NOLOCK) on R.PostID = P.ParamValue and P.ParamTypeId='30' \n" +
                " left join system_paramvalue f WITH(NOLOCK) on R.BusinessID = f.paramvalue and f.paramtypeid = '10400501' \n" +
                " left join system_paramvalue g WITH(NOLOCK) on R.SalaryLevelID =g.paramvalue and g.paramtypeid = '27' \n" +
                " Inner Join System_UserDepartmentRight DR WITH(NOLOCK) ON DR.UserID=" + Ado.SystemUsers.UserID + " And R.DepartmentID=DR.DepartmentID";
            // The extra business-right join is added only when the system parameter comes back as
            // exactly "1"; any other value skips it.
            string IsBusiness = new COSystemLib.Ado.SystemParamValue().getParamValue("10402004", "1");
            if (IsBusiness.Equals("1"))
            {  //判断是否开启区分业务
                // This join has to be appended before the WHERE text below, because SQL requires
                // all joins to come ahead of the WHERE clause.
                strSql += "  Inner Join  System_UserBusinessRight UB WITH(NOLOCK) ON UB.UserID=" + Ado.SystemUsers.UserID + " And UB.BusinessID=R.BusinessID   \n";
            }
            // "Where 1=1" lets Condition be appended verbatim, so a caller's fragment must begin
            // with a connector, such as " AND R.PayType=2". A null Condition adds nothing, because
            // C# concatenates null as an empty string.
            strSql += " Where 1=1 \n";
            strSql += Condition;

            //0 按岗位 1按员工
            strSql += (HumanInfo.FindUsers.OrderByType == 1) ? " ORDER BY U.OrderID, D.OrderStr,P.OrderId,F.OrderID,G.OrderID,U.workDate,U.UserID  \n" : " Order by D.OrderStr,P.OrderId,F.OrderID,G.OrderID,U.OrderID,U.workDate,U.UserID \n";
            DataTable dt = new DataTable();
            // No parameter list is needed because every value is already written into the SQL
            // text.
            DataSource.Query(strSql, null, dt);
            return dt;
        }
        /// <summary>
        /// 根据查询性质查找员工工资
        /// </summary>
        /// <returns>员工工资DataTable形式</returns>
        public DataTable discover(string bankType, string year, string month, string PayCounts)
        {
            // Driven from HR_Salary with a forced index hint. HR_bankSet supplies the PartSymbol,
            // RightLen and SnapType format settings for each salary item, and the user join also
            // requires the user's bank type to match the setting's. Because the WHERE clause tests
            // B.bankCode, rows with no matching user or an empty bank code are dropped. The NOT
            // EXISTS matches year, month, pay count and user all together.
            string strCmd = " select B.UserID,B.BankCode,B.UserName,C.PersonMoney,A.PartSymbol,A.RightLen,A.SnapType, \n " +
                                            " g.departmentName ,g.AncestorName\n" +
                                            " from HR_Salary C WITH (INDEX (HR_Salary_idx_SalaryMonth)) \n " +
                                            " left join HR_bankSet A WITH(NOLOCK) on A.SalaryId = C.SalaryId  \n " +
                                            " Left join System_users B WITH(NOLOCK) on C.UserID=B.UserID And A.bankType = B.bankType \n " +
                                            " left join system_department g WITH(NOLOCK) on c.departmentid=g.departmentid \n " +
                                            " Left join System_ParamValue P WITH(NOLOCK) on B.Post = P.ParamValue and P.ParamTypeId='30' \n" +
                                            " left join system_paramvalue f1 WITH(NOLOCK) on B.Business = f1.paramvalue and f1.paramtypeid = '10400501' \n" +
                                            " left join system_paramvalue g1 WITH(NOLOCK) on B.SalaryLevel = g1.paramvalue and g1.paramtypeid = '27' \n" +
                                            " Inner Join System_UserDepartmentRight DR WITH(NOLOCK) ON DR.UserID=" + Ado.SystemUsers.UserID + " And c.DepartmentID=DR.DepartmentID " + //增加部门权限
                                            " where Len(B.bankCode)>=1 \n " +
                                            " and Not Exists(Select 1 From HR_SalaryPayRelation f WITH(NOLOCK) Where f.payType=2 And c.syear=f.syear and c.smonth = f.smonth And C.PayCounts=F.PayCounts and c.userid=f.userid   )  \n " +//过滤已经是银行发放的人员
                                            "";
            ParameterList pl = new ParameterList();
            // A null bankType lists every bank; otherwise the type is passed as a VarChar(50)
            // parameter.
            if (bankType != null)
            {
                strCmd += " AND B.BankType = @BankType\n";
                pl.addParameter("@BankType", SqlDbType.VarChar, 50, bankType);
            }
            if (year != null && month != null)
            {
                // Round-tripping through DateTime normalizes the month, so "03" is written as 3.
                // If the converted values are not a valid year and month, for example month 13,
                // the DateTime constructor throws and the query never runs. When either year or
                // month is null, no period filter is applied at all.
                DateTime date = new DateTime(PublicFuction.CNullToInt(year), PublicFuction.CNullToInt(month), 1);
                strCmd += " AND C.SYear = " + date.ToString("yyyy") + " And C.Smonth=" + date.Month + " \n";
            }
            //按期数查询
            if (CompanyAccount.isPayCounts && PayCounts != null && !PayCounts.Equals(""))
            {
                //如果为0 则表示当月
                if (PublicFuction.CNullToInt(PayCounts) > 0)
                {
                    // Only a pay count above zero narrows the query to one payout, for example
                    // "2". A value of "0" leaves every payout of the month in the result.
                    strCmd += " And C.PayCounts=@PayCounts \n";
                    pl.addParameter("@PayCounts", SqlDbType.VarChar, 50, PayCounts);
                }
            }
            // ORDER BY must follow every optional AND clause, so it is appended last.
            strCmd += " order by g.OrderStr,P.OrderId,f1.OrderID,g1.OrderID,b.OrderID,b.workDate,b.UserID  \n";

            DataTable dt = new DataTable();
            DataSource.Query(strCmd, pl, dt);
            return dt;
        }

        /// <summary>
        /// 查找所有HR_BankSet的信息
        /// </summary>
        /// <returns>HR_BankSet信息DataTable形式</returns>
        public DataTable findAll()
        {
            // Returns every bank setting with the parameter name exposed as BankName and the
            // salary item name. It applies no filter and no department rights.
            string strSql = " SELECT A.*,B.ParamValueName BankName,C.SalaryName from HR_BankSet A WITH(NOLOCK) \n" +
                            " Left join System_paramValue B WITH(NOLOCK) on A.BankType = B.ParamValue and B.ParamTypeId = 29 \n" +
                            " Left join HR_SalarySet C WITH(NOLOCK) on A.SalaryId = C.SalaryId \n";
            DataTable dt = new DataTable();
            DataSource.Query(strSql, null, dt);
            return dt;
        }

        /// <summary>
        /// 保存HR_BankSet的信息
        /// </summary>
        /// <returns>执行结果</returns>
        public ReturnCode Save(string SaveString)
        {
            ReturnCode rc = new ReturnCode();
            StringBuilder sql = new StringBuilder();
            try
            {
                // The parsed Hashtable supplies the column/value pairs that GetUpdateSql or
                // GetInsertSql turn into SQL.
                Hashtable ht = PublicFunction.Str2HashTable(SaveString);
                if (ht["ID"] != null)//如果有ID，则执行修改
                {
                    // The ID is converted to Int64, which keeps the SQL text numeric. Removing the
                    // key afterwards stops it from being emitted as a column to set.
                    Int64 id = PublicFuction.CNullToInt64(ht["ID"]);
                    ht.Remove("ID"); //去掉索引的字段;
                    // The Declare of @ID is placed ahead of the generated UPDATE in the same
                    // batch, so the whole text runs as one command.
                    sql.Append("Declare @ID bigint \nSelect @ID=" + id + " \n");
                    sql.Append(PublicFunction.GetUpdateSql(ht, "HR_BankSet", id));
                }
                else
                {
                    sql.Append(PublicFunction.GetInsertSql(ht, "HR_BankSet"));
                }
                // An empty builder skips the database call, and rc is then returned with its
                // initial values.
                if (sql.Length > 0)
                    rc = DataSource.Execute(sql.ToString(), null);
            }
            catch (Exception ex)
            {
                // Any exception, whether from parsing, SQL building or execution, is turned into
                // Code -100 with the exception message. Callers must therefore check rc instead of
                // catching exceptions.
                rc.Code = -100;
                rc.Summary = ex.Message;
            }
            return rc;
        }
        /// <summary>
        /// 添加HR_BankSet的信息
        /// </summary>
        /// <param name="bankType">银行类型</param>
        /// <param name="salaryId">工资科目ID</param>
        /// <param name="partSymbol">分隔符</param>
        /// <param name="rightLen">位数</param>
        /// <param name="snapType">快照类型</param>
        /// <returns>1为成功0不成功</returns>
        public int add(string bankType, string salaryId, string partSymbol, string rightLen, string snapType)
        {
            // All five values are queued in the inherited Parameters list, and submit with ADD
            // performs the insert.
            Parameters.addParameter("@bankType", bankType);
            Parameters.addParameter("@salaryId", salaryId);
            Parameters.addParameter("@partSymbol", partSymbol);
            Parameters.addParameter("@rightLen", rightLen);
            Parameters.addParameter("@snapType", snapType);
            return submit(OperatorType.ADD);
        }
        /// <summary>
        /// 修改HR_BankSet的信息
        /// </summary>       
        /// <param name="salaryId">工资科目ID</param>
        /// <param name="partSymbol">分隔符</param>
        /// <param name="rightLen">位数</param>
        /// <param name="snapType">快照类型</param>
        /// <param name="id">ID</param>
        /// <returns>1为成功0不成功</returns>
        public int update(string salaryId, string partSymbol, string rightLen, string snapType, string id)
        {
            // bankType is not queued, so an update never moves a setting to another bank.
            Parameters.addParameter("@salaryId", salaryId);
            Parameters.addParameter("@partSymbol", partSymbol);
            Parameters.addParameter("@rightLen", rightLen);
            Parameters.addParameter("@snapType", snapType);
            // The ID is converted to Int64 before it is written into the condition text, so only a
            // number reaches the WHERE clause.
            Parameters.addConditions("AND", "ID=" + PublicFuction.CNullToInt64(id));
            return submit(OperatorType.UPDATE);
        }
        /// <summary>
        /// 删除某条HR_BankSet的信息
        /// </summary>
        /// <param name="Id">id</param>
        /// <returns>执行结果</returns>
        public ReturnCode delete(string Id)
        {
            string cmdText = "Delete HR_BankSet Where ID=@ID";
            ParameterList parameterList = new ParameterList();
            // The ID string is sent as a BigInt parameter, not concatenated into the text.
            parameterList.addParameter("@ID", SqlDbType.BigInt, 0, Id);
            return DataSource.Execute(cmdText, parameterList);
        }

        #endregion

    }
}
