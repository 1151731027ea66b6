/*
 * Manages insurance records in HR_Insurance. find and Query read rows with the user name and
 * looked-up type and status names. Query also marks which record is the latest per user and
 * insurance type. add, update and delete use the inherited Parameters list and submit. Edit and
 * EditBySalaryInfo write SQL text directly, from a Hashtable of column values or from a
 * 'ζ'-separated batch of ID and Money pairs. UserMaxDate finds the latest EndDate among a user's
 * records whose InsuranceInfo is 1.
 */
using System;
using System.Collections;
using System.Data;
using System.Text;
using System.Data.SqlClient;
using System.Data.OleDb;
using COSystemLib;
using COSystemLib.Base;
using COSystemLib.Ado;


namespace HumanResourceLib.HumanInfo
{
    /// <summary>
    /// 保险管理
    /// </summary>
    public class Insurance : BusinessBase
    {
        /// <summary>
        /// 保险管理
        /// </summary>
        public Insurance() : base("HR_Insurance") { }

        /// <summary>
        /// 根据雇员ID查询
        /// </summary>
        /// <param name="userId">雇员ID</param>
        /// <returns></returns>
        public DataTable find(string userId)
        {
            // The CASE turns InsuranceInfo codes 1 to 4 into fixed text labels; any other code
            // gives NULL for infoName. EndDate is also formatted as year-month-day text.
            string cmdTxt = " SELECT A.*, \n"
                            +"case when a.insuranceinfo =1 then '参保' when a.insuranceinfo =2 then '退保' when a.insuranceinfo =3 then '终止' when a.insuranceinfo =4 then '转个人卡' end as infoName,"
                            + "   CONVERT(VARCHAR(10),A.EndDate,120) AS EndDateTime, \n"
                          + "B.UserName AS UserName,C.paramValueName as TypeName FROM HR_Insurance A WITH(NOLOCK) \n"
                          + "LEFT JOIN System_users B WITH(NOLOCK) on A.UserID = B.UserID \n"
                          + "left join system_paramValue c on a.InsuranceType = c.paramValue and c.paramTypeId=10400503 \n";
            ParameterList pl = null;
            // A null or empty userId returns every insurance record. Otherwise the id is passed as
            // @userId.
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
        /// 查询
        /// </summary>
        /// <param name="Condition">查询条件</param>
        /// <returns></returns>
        public DataTable Query(string Condition)
        {
            // Subquery z keeps record A only when no other record B for the same user and type has
            // an EndDate at least as late and a larger ID. Example: ids 5 and 7 of one type, where
            // 7 ends later; A=5 is matched by B=7 and dropped, and A=7 remains, so IsEnd=1. If id
            // 9 ended earlier than 7, neither would match the other, and both 7 and 9 would get
            // IsEnd=1.
            string cmdTxt = " SELECT A.*,Case When z.ID Is Not Null Then 1 Else 0 End As IsEnd, \n"
                            + "B.UserName AS UserName,C.paramValueName as TypeName,x.ParamValueName As InfoName \n"
                            + " FROM HR_Insurance A WITH(NOLOCK) \n"
                            + "LEFT JOIN System_users B WITH(NOLOCK) on A.UserID = B.UserID \n"
                            + " Left Join ( \n"
                            + " select A.ID  from HR_Insurance A WITH(NOLOCK) Left Join \n"
                            + "      HR_Insurance B WITH(NOLOCK) On A.UserID=B.UserID And A.InsuranceType=B.InsuranceType and A.EndDate<=B.EndDate and A.ID<B.ID   \n"
                            + "      Where B.ID Is Null ) z On A.ID=z.ID \n"
                            + "left join system_paramValue X on A.InsuranceInfo= X.paramValue and X.paramTypeId='10405008' \n"
                            + "left join system_paramValue c on a.InsuranceType = c.paramValue and c.paramTypeId=10400503 \n"
                            + " Where 1=1 \n";
            // Condition is added after "Where 1=1" and must start with AND.
            if (!string.IsNullOrEmpty(Condition))
            {
                cmdTxt += Condition;
            }
            // Rows are sorted by earliest EndDate first, and by ID when EndDates are equal.
            cmdTxt += " Order By A.EndDate,A.ID \n";
            DataTable dt = new DataTable();
            DataSource.Query(cmdTxt, null, dt);

            return dt;
        }

        /// <summary>
        /// 用户在册最后日期
        /// </summary>
        /// <param name="UserID"></param>
        /// <returns></returns>
        public DateTime UserMaxDate(long UserID)
        {
            // Only records with InsuranceInfo=1 are counted. UserID is a long, so it is added to
            // the SQL as digits.
            string cmdTxt = "Select Max(A.EndDate) EndDate From HR_Insurance A Where A.UserID=" + UserID + " And InsuranceInfo=1 ";
            DataTable dt = new DataTable();
            DataSource.Query(cmdTxt, null, dt);
            // An aggregate without GROUP BY always returns one row. When the user has no matching
            // record, MAX is NULL, its text is empty, and the method returns DateTime.MinValue.
            if (dt.Rows.Count > 0)
            {
                return dt.Rows[0][0].ToString().Trim().Equals(string.Empty) ? DateTime.MinValue : PublicFuction.CNullToDate(dt.Rows[0][0]);
            }
            else
            {
                return DateTime.MinValue;
            }
        }

        /// <summary>
        /// Builds a single UPDATE wrapped in Begin/Commit Transaction. Each Hashtable key becomes a
        /// bracketed column name. A value that is empty or only spaces is written as NULL; any
        /// other value is quoted with its single quotes doubled. A null value would throw when
        /// ToString is called on it, and this method does not catch that.
        /// </summary>
        public ReturnCode Edit(Hashtable ht, long ID)
        {
            StringBuilder fildSql = new StringBuilder();
            string sqlstr = "Begin Transaction \n" +
                "Update HR_Insurance Set ";
            IDictionaryEnumerator ienum = ht.GetEnumerator();
            while (ienum.MoveNext())
            {
                fildSql.Append("\n [" + ienum.Key.ToString() + "]=");
                if (!ienum.Value.ToString().Trim().Equals(""))
                {
                    fildSql.Append("'" + ienum.Value.ToString().Replace("'", "''") + "',");
                }
                else
                {
                    fildSql.Append("Null,");
                }
            }
            // With an empty Hashtable no UPDATE is added, and only Begin Transaction and Commit
            // Transaction are sent.
            if (!fildSql.ToString().Equals(""))
            {
                // Substring removes the trailing comma left by the last column. For example,
                // "[A]='1',[B]=Null," becomes "[A]='1',[B]=Null".
                sqlstr += fildSql.ToString().Substring(0, fildSql.ToString().Length - 1) + " \n"
                         + " Where ID=" + ID +" \n";
            }
            sqlstr += "Commit Transaction";
            return DataSource.Execute(sqlstr, null);
        }

        /// <summary>
        /// 保存调剂工资信息
        /// </summary>
        /// <param name="SaveString">set值</param>
        /// <returns></returns>
        public ReturnCode EditBySalaryInfo(string SaveString)
        {
            ReturnCode rc = new ReturnCode();
            StringBuilder sbSql = new StringBuilder();
            try
            {
                // Each 'ζ' segment describes one record. Blank segments are skipped.
                string[] sValue = SaveString.Split('ζ');

                for (int i = 0; i < sValue.Length; i++)
                {
                    string str = sValue[i];
                    if (str.Trim().Length > 0)
                    {
                        Hashtable ht = PublicFunction.Str2HashTable(str);
                        // A missing ID becomes 0, so that segment produces no SQL. A missing Money
                        // value is written as 0.
                        long id = ht["ID"] == null ? 0 : PublicFuction.CNullToInt64(ht["ID"]);
                        decimal money = ht["Money"] == null ? 0 : PublicFuction.CNullToDec(ht["Money"]);

                        if (id > 0)
                        {
                            // The IF Exists guard makes IDs with no matching row do nothing
                            // instead of failing. All guarded updates are sent together as one
                            // batch.
                            sbSql.Append("IF Exists(Select 1 From HR_Insurance Where ID=" + id + " ) \n");
                            sbSql.Append("Begin \n    Update HR_Insurance Set Money=" + money + " where ID=" + id + " \n");
                            sbSql.Append("End \n");
                        }

                    }
                }


                if (sbSql.Length > 0)
                    rc = DataSource.Execute(sbSql.ToString(), null);
            }
            catch (Exception e)
            {
                // Any exception while parsing the segments returns code -100, and none of the
                // updates are run.
                rc.Code = -100;
                rc.Summary = e.Message;
            }

            return rc;
        }

        /// <summary>
        /// 添加
        /// </summary>
        /// <param name="insuranceType">类型</param>
        /// <param name="userID">雇员ID</param>
        /// <param name="insuranceInfo">保险状态</param>
        /// <param name="endDate">截至日期</param>
        /// <param name="money">个人每月扣款额</param>
        /// <param name="operatorUserID">操作人ID</param>
        /// <param name="remark">备注</param>
        /// <returns></returns>
        public int add(string insuranceType, string userID, string insuranceInfo, string endDate, string ChargeDate, string money, string operatorUserID, string remark, string DueDate)
        {
            //添加参数
            this.Parameters.addParameter("@insuranceType", insuranceType);
            this.Parameters.addParameter("@userID", userID);
            this.Parameters.addParameter("@insuranceInfo", insuranceInfo);
            this.Parameters.addParameter("@endDate", endDate);
            // An empty ChargeDate is sent as a null parameter instead of an empty string. DueDate
            // below is handled the same way.
            if (ChargeDate != null && !ChargeDate.Equals(""))
            {
                this.Parameters.addParameter("@ChargeDate", ChargeDate);
            }
            else
            {
                this.Parameters.addParameter("@ChargeDate", null);
            }
            this.Parameters.addParameter("@money", money);
            this.Parameters.addParameter("@RegisterPerson", operatorUserID);
            this.Parameters.addParameter("@RegisterTime", PublicFuction.CDateToStr(DateTime.Now));
            if (DueDate != null && !DueDate.Equals(""))
            {
                this.Parameters.addParameter("@DueDate", DueDate);
            }
            else
            {
                this.Parameters.addParameter("@DueDate", null);
            }

            if (remark != null)
                this.Parameters.addParameter("@remark", remark);


            // Unlike the other write methods here, add passes no LoggerType to submit.
            return this.submit(OperatorType.Add);
        }


        /// <summary>
        /// 删除
        /// </summary>
        /// <param name="Id">保险记录的ID</param>
        /// <returns></returns>
        public int delete(long Id)
        {
            // Before the record is deleted, OutDate, OutInfo and LinkID are cleared on every
            // record whose LinkID points to it. This statement runs separately and its result is
            // not checked, so the clearing stays in place even if the delete that follows fails.
            string sqlstr = "Update HR_Insurance Set OutDate=null , OutInfo=null , LinkID=null Where LinkID=" + Id + "";
            DataSource.Execute(sqlstr, null);
            //添加条件
            this.Parameters.addConditions("AND", "ID=" + Convert.ToString(Id));
            //提交操作
            return this.submit(OperatorType.Delete,LoggerType.Add);
        }


        /// <summary>
        /// 修改
        /// </summary>
        /// <param name="insuranceType">类型</param>
        /// <param name="insuranceInfo">保险状态</param>
        /// <param name="endDate">截至日期</param>
        /// <param name="money">个人每月扣款额</param>
        /// <param name="remark">备注</param>
        /// <param name="Id">保险记录的ID</param>
        /// <returns></returns>
        public int update(string insuranceType, string insuranceInfo, string endDate, string ChargeDate, string money, string remark, string DueDate, string Id)
        {
            //添加参数
            this.Parameters.addParameter("@insuranceType", insuranceType);
            // userID is not staged, so an update cannot move a record to a different employee.
            this.Parameters.addParameter("@insuranceInfo", insuranceInfo);
            this.Parameters.addParameter("@endDate", endDate);
            if (ChargeDate != null && !ChargeDate.Equals(""))
            {
                this.Parameters.addParameter("@ChargeDate", ChargeDate);
            }
            else
            {
                this.Parameters.addParameter("@ChargeDate", null);
            }
            this.Parameters.addParameter("@money", money);
            if (DueDate != null && !DueDate.Equals(""))
            {
                this.Parameters.addParameter("@DueDate", DueDate);
            }
            else
            {
                this.Parameters.addParameter("@DueDate", null);
            }
            if (remark != null)
                this.Parameters.addParameter("@remark", remark);

            //添加条件
            this.Parameters.addConditions("AND", "ID=" + Convert.ToString(Convert.ToInt64(Id)));
            //提交操作
            return this.submit(OperatorType.Update);
        }

        

    }
}
