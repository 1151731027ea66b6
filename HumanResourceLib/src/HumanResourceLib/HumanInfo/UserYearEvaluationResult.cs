/*
 * Stores annual evaluation entries in HR_YearEvaluationFill and a temporary table, and reads them
 * back by task and batch. Save checks the submitted name and certificate number against
 * System_Users before inserting. SaveTemp inserts without any checks. SaveAll passes the current
 * user, task and batch to the HR_YearEvaluationFillResult_Save procedure and returns the rows it
 * selects.
 */
using System;
using System.Data;
using System.Collections;
using System.Text;
using COSystemLib.Ado;
using COSystemLib.Base;
using COSystemLib;


namespace HumanResourceLib.HumanInfo
{
    public class UserYearEvaluationResult : COSystemLib.BusinessBase
    {
        public UserYearEvaluationResult() : base("HR_YearEvaluationFill")
        { }

        /// <summary>
        /// 按条件查询数据
        /// </summary>
        /// <param name="GUID">批次号</param>
        public DataTable Query(string TaskID,string GUID)
        { 
            DataTable dt = new DataTable();
            ParameterList pl = new ParameterList();
            string strSql = "select A.* from HR_YearEvaluationFill A with(nolock) \n Where 1=1 \n";
            // Only an empty string skips a filter. A null value still adds the condition and is
            // sent as "", so it matches rows whose TaskID or GUID is empty.
            if (TaskID != "")
            {
                strSql += " AND A.TaskID=@TaskID ";
                pl.addParameter("@TaskID", SqlDbType.VarChar, 0, TaskID ?? "");
            }
            if (GUID != "")
            {
                strSql += " AND A.GUID=@GUID ";
                pl.addParameter("@GUID", SqlDbType.VarChar, 0, GUID ?? "");
            }
            strSql += " Order by A.ID ";
            DataSource.Query(strSql, pl, dt);
            return dt;
        }
        //保存最终数据
        public ReturnCode Save(Hashtable ht)
        {
            ReturnCode rc = new ReturnCode();          
            // Checks run in this order: name filled, certificate number (held in PostTitle)
            // filled, number known, then number and name belonging to the same user. The first
            // failure returns code -100. A missing key makes ToString throw here.
            if (ht["UserName"].ToString()=="")
            {
                rc.Code = -100;
                rc.Summary = "姓名未填写";
                return rc;
            }
            else if (ht["PostTitle"].ToString() == "")
            {
                rc.Code = -100;
                rc.Summary = "证件号码未填写";
                return rc;
            }
            DataTable dtUser=new DataTable();
            // Single quotes are doubled before the values are placed in the condition text passed
            // to SystemUsers.Query.
            string UserInfo = " AND A.PostTitle= '" + ht["PostTitle"].ToString().Replace("'", "''") + "'";
            dtUser =new SystemUsers().Query(UserInfo);
            if (dtUser.Rows.Count == 0)
            {
                rc.Code = -100;
                rc.Summary = "证件号码不存在";
                return rc;
            }
            DataTable dt=new DataTable();
            UserInfo=" AND A.PostTitle='"+ht["PostTitle"].ToString().Replace("'", "''")+"' AND A.UserName='"+ht["UserName"].ToString().Replace("'", "''")+"'";
            dt = new SystemUsers().Query(UserInfo);
            if (dt.Rows.Count == 0)
            {
                rc.Code = -100;
                rc.Summary = "证件号码和姓名不匹配";
                return rc;
            }
            
            // The first matching user supplies UserID. Hashtable.Add throws if ht already contains
            // UserID, CreateUserID or CreateDate.
            string UserID=dt.Rows[0]["UserID"].ToString();
            ht.Add("UserID",UserID);
            ht.Add("CreateUserID", SystemUsers.UserID);
            ht.Add("CreateDate", System.DateTime.Now.ToString());
            StringBuilder sb = new StringBuilder();
            sb.Append(PublicFunction.GetInsertSql(ht, "HR_YearEvaluationFill"));
            rc = DataSource.Execute(sb.ToString(), null);
            if (rc.Code == ReturnCode.Success)
            {                
                rc.Summary = "保存成功！";
            }
            return rc;
            
        }
        //保存临时数据
        public ReturnCode SaveTemp(Hashtable ht)
        {
            ReturnCode rc = new ReturnCode();
            StringBuilder sb = new StringBuilder();
            // ht is passed to GetInsertSql exactly as given, with no validation and no added user
            // or date fields.
            sb.Append(PublicFunction.GetInsertSql(ht, "HR_YearEvaluationFillTemp"));
            rc = DataSource.Execute(sb.ToString(), null);
            if (rc.Code == ReturnCode.Success)
            {
                rc.Summary = "保存成功！";
            }
            return rc;
        }

        //读取所有数据处理
        public DataTable SaveAll(string TaskID, string GUID)
        {
            ParameterList pl = new ParameterList();
            // The table returned holds whatever the procedure selects for this user, task and
            // batch.
            pl.addParameter("@UserID", SqlDbType.BigInt, 0, SystemUsers.UserID);
            pl.addParameter("@TaskID", SqlDbType.VarChar, 0, TaskID);
            pl.addParameter("@GUID", SqlDbType.VarChar, 0, GUID);
            DataTable dt = new DataTable();
            DataSource.RunProc("HR_YearEvaluationFillResult_Save", pl, dt);
            return dt;
        }
    }

}
