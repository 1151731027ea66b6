/*
 * Manages shift-rotation schedules in HR_CycWorkClass, each holding a comma-ended list of
 * HR_WorkClass IDs. Both Query overloads put the current user ID into the SQL text to keep only
 * rows in departments granted by Get_UserDepartmentRightFather and to compute IsEdit. The list
 * form uses DataSource.Query and the paged form uses Query_Page. Add, Edit and Delete return a
 * ReturnCode whose Summary carries any exception message. QueryClassName turns a stored list back
 * into HR_WorkClass rows in list order.
 */
using System;
using System.Collections.Generic;
using COSystemLib;
using System.Data;
using System.Data.SqlClient;
using COSystemLib.Base;

namespace HumanResourceLib.WorkClass
{
    /// <summary>
    /// 倒班班次类
    /// </summary>
    public class CycWorkClass
    {
        public CycWorkClass()
        {}

        /// <summary>
        /// (通用)根据条件查询
        /// </summary>
        /// <param name="Condition"></param>
        /// <returns></returns>
        public DataTable Query(string Condition)
        {
            DataTable dt = new DataTable();
            try
            {
                // string.Format puts SystemUsers.UserID into both {0} slots: once to filter
                // departments through the function, once to set IsEdit.
                string sql = string.Format(@"SELECT
a.ID,
CycClassName,
CycClassID As CycClassIDName,
UpdateDate,
a.UpdateUserID,
c.UserName UpdateUserName,
a.Remark,
a.DepartmentID,
d.DepartmentName,
Case When DR.DepartmentID>0 Then 1 When A.UpdateUserID={0} Then 1 Else 0 End As IsEdit,
d.AncestorName 
From HR_CycWorkClass a WITH(NOLOCK)
Inner Join Get_UserDepartmentRightFather({0}) DR On IsNull(A.DepartmentID,0)=DR.DepartmentID
LEFT JOIN System_Users c WITH(NOLOCK) on a.UpdateUserID = c.UserID
LEFT JOIN System_Department d WITH(NOLOCK) on a.DepartmentID = d.DepartmentID
WHERE 1=1", COSystemLib.Ado.SystemUsers.UserID);
                // A null Condition also passes this test, and appending null adds nothing; a
                // non-empty Condition should start with AND.
                if (Condition != "")
                    sql += Condition;
                sql += " Order By A.ID ";
                // Any exception in building or running the query is caught and ignored, so the
                // caller gets an empty table rather than an error.
                DataSource.Query(sql, (ParameterList)null, dt);
            }
            catch
            {
            }
            return dt;
        }

        #region 定义的函数

        /// <summary>
        /// (查询)通过ID查询
        /// </summary>
        /// <param name="ID"></param>
        /// <returns></returns>
        public DataTable Get(long ID)
        {
            // Returns the single row with that ID, or an empty table, and runs no
            // department-rights filter.
            string sql = "Select A.* From HR_CycWorkClass A WITH(NOLOCK) Where A.ID=@ID";
            ParameterList List = new ParameterList();
            List.addParameter("@ID", System.Data.SqlDbType.BigInt, 0, ID);
            DataTable dt = new DataTable();
            DataSource.Query(sql, List, dt);
            return dt;
        }

        /// <summary>
        /// (通用)根据条件查询
        /// </summary>
        /// <param name="Condition"></param>
        /// <returns></returns>
        public DataTable Query(string Condition, int PageSize, int PageIndex)
        {
            DataTable dt = new DataTable();
            try
            {
                // Holds the same columns as the unpaged Query but split into a column list and a
                // table expression, as Query_Page takes them; the user ID is formatted into both.
                string Colums = string.Format(@"a.ID,
                            CycClassName,
                            CycClassID As CycClassIDName,
                            UpdateDate,
                            a.UpdateUserID,
                            c.UserName UpdateUserName,
                            a.Remark,
                            a.DepartmentID,
                            d.DepartmentName,
                            Case When DR.DepartmentID>0 Then 1 When A.UpdateUserID={0} Then 1 Else 0 End As IsEdit,
                            d.AncestorName ", COSystemLib.Ado.SystemUsers.UserID);
                string table = string.Format(@"HR_CycWorkClass a WITH(NOLOCK)
                    Inner Join Get_UserDepartmentRightFather({0}) DR On IsNull(A.DepartmentID,0)=DR.DepartmentID
                    LEFT JOIN System_Users c WITH(NOLOCK) on a.UpdateUserID = c.UserID
                    LEFT JOIN System_Department d WITH(NOLOCK) on a.DepartmentID = d.DepartmentID
                    ", COSystemLib.Ado.SystemUsers.UserID);

                // A.ID is the field Query_Page pages by; Condition is passed through unchanged.
                string IndexField = " A.ID ";
                DataSource.Query_Page(table, Colums, IndexField, Condition, PageSize, PageIndex, 0, out dt);
            }
            catch
            {
            }
            return dt;
        }

        #endregion

        #region 操作该类的方法

        /// <summary>
        /// (添加)增加新倒班班次
        /// </summary>
        /// <param name="CycClassName"></param>
        /// <param name="CycClassID"></param>
        /// <param name="Remark"></param>
        /// <param name="DepartmentID"></param>
        /// <returns></returns>
        public ReturnCode Add(string CycClassName, string CycClassID, string Remark,long DepartmentID)
        {
            ReturnCode rc = new ReturnCode();
            try
            {
                // A CycClassID equal to the fixed error-marker text is turned into an exception,
                // so its message reaches the caller through rc.Summary and nothing is inserted.
                if (CycClassID == "查询出错！")
                    throw new Exception("倒班班次在班次设置中不存在！");
                // A trailing comma is added so the stored list always ends in one, for example
                // "3,5" becomes "3,5,".
                CycClassID = CycClassID + ",";
                string sql = "INSERT INTO HR_CycWorkClass (  \nCycClassName,CycClassID,UpdateDate,UpdateUserID,Remark,DepartmentID)VALUES ( \n@CycClassName,@CycClassID,getdate(),@UpdateUserID,@Remark,@DepartmentID)";
                ParameterList List = new ParameterList();
                List.addParameter("@CycClassName", CycClassName ?? "");
                List.addParameter("@CycClassID", CycClassID);
                // The updater ID is read from the web session; outside a request, or with no
                // UserID in the session, this throws and the error ends up in Summary.
                List.addParameter("@UpdateUserID", System.Web.HttpContext.Current.Session["UserID"].ToString());
                List.addParameter("@Remark", Remark ?? "");
                List.addParameter("@DepartmentID", System.Data.SqlDbType.BigInt, 0, DepartmentID);
                rc = DataSource.Execute(sql, List);
            }
            catch (Exception ex)
            {
                rc.Summary = ex.Message;
            }
            return rc;
        }

        /// <summary>
        /// (删除)删除倒班班次
        /// </summary>
        /// <param name="ID"></param>
        /// <returns></returns>
        public ReturnCode Delete(string ID)
        {
            ReturnCode rc = new ReturnCode();
            try
            {
                // ID may hold several comma-separated IDs, for example "4,9", and dbo.F_SplitStr
                // yields them as column F1 so one statement deletes them all.
                string sql = "DELETE FROM HR_CycWorkClass WHERE ID IN (  \nSelect A.F1 From dbo.F_SplitStr(@ID,',') A)";
                ParameterList List = new ParameterList();
                // A null ID is sent as an empty string.
                List.addParameter("@ID", ID ?? "");
                rc = DataSource.Execute(sql, List);
            }
            catch (Exception ex)
            {
                rc.Summary = ex.Message;
            }
            return rc;
        }

        /// <summary>
        /// (查询)通过ID查询班次名称
        /// </summary>
        /// <param name="CycClassID"></param>
        /// <returns></returns>
        public DataTable QueryClassName(string CycClassID)
        {
            // The identity column keeps the order in which F_SplitStr yields the IDs, so the ORDER
            // BY returns the work classes in list order, for example "12,4," gives row 12 then row
            // 4. IDs with no HR_WorkClass row are dropped by the inner join.
            string sql = "Declare @Temp Table (ID int identity,ClassID bigint) \n" +
                            "Insert Into @Temp(ClassID) Select A.F1 From dbo.F_SplitStr(@CycClassID,',') A \n" +
                            "Select A.* From @Temp T Inner Join HR_WorkClass A On T.ClassID=A.ID Order By T.ID ";
            ParameterList List = new ParameterList();
            List.addParameter("@CycClassID", CycClassID ?? "");
            DataTable dt = new DataTable();
            DataSource.Query(sql, List, dt);
            return dt;
        }

        /// <summary>
        /// (修改)修改倒班班次
        /// </summary>
        /// <param name="CycClassName"></param>
        /// <param name="CycClassID"></param>
        /// <param name="Remark"></param>
        /// <param name="ID"></param>
        /// <param name="DepartmentID"></param>
        /// <returns></returns>
        public ReturnCode Edit(string CycClassName, string CycClassID, string Remark, string ID, long DepartmentID)
        {
            ReturnCode rc = new ReturnCode();
            try
            {
                // Same checks as Add: the error-marker text throws, and a trailing comma is added
                // to the ID list before it is saved.
                if (CycClassID == "查询出错！")
                    throw new Exception("倒班班次在班次设置中不存在！");
                CycClassID = CycClassID + ",";
                string sql = "UPDATE HR_CycWorkClass SET  \nCycClassName = @CycClassName,CycClassID = @CycClassID" +
                    ",UpdateDate = getdate() ,UpdateUserID = @UpdateUserID,Remark  = @Remark,DepartmentID=@DepartmentID\n FROM HR_CycWorkClass WITH(NOLOCK)  WHERE ID = @ID";
                ParameterList List = new ParameterList();
                List.addParameter("@CycClassName", CycClassName ?? "");
                List.addParameter("@CycClassID", CycClassID);
                List.addParameter("@UpdateUserID", System.Web.HttpContext.Current.Session["UserID"].ToString());
                List.addParameter("@Remark", Remark ?? "");
                List.addParameter("@DepartmentID", System.Data.SqlDbType.BigInt, 0, DepartmentID);
                // ID is bound as a string, not as a BigInt like DepartmentID, and only the row
                // with that ID is updated.
                List.addParameter("@ID", ID);
                rc = DataSource.Execute(sql, List);
            }
            catch (Exception ex)
            {
                rc.Summary = ex.Message;
            }
            return rc;
        }

        #endregion
    }

}
