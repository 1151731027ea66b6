/*
 * Manages which departments count as business departments. Query lists them with department and
 * user names, but only for departments the current user has rights to. Add registers new ones in a
 * single batch. Del removes them together with their allocation rows in HR_BusinessDepartmentList.
 */
using System.Data;
using COSystemLib.Ado;
using COSystemLib.Base;
using COSystemLib;

namespace HumanResourceLib.HumanInfo
{
    public class BusinessDepartment : BusinessBase
    {

        public BusinessDepartment()
            : base("HR_BusinessDepartment")
        { }
        public DataTable Query(string Condition)
        {
            // The inner join on System_UserDepartmentRight drops every row whose department the
            // current user has no right to, and "where 1=1" lets Condition be appended as " And
            // ...".
            string SQL = @" Select A.*,U.UserName,
 D.DepartmentName,D.AncestorName 
 From HR_BusinessDepartment A WITH(NOLOCK) 
 Left Join System_Department D WITH(NOLOCK) ON A.DepartmentID=D.DepartmentID 
 Left Join System_Users U WITH(NOLOCK)  ON A.UserID=U.UserID 
 Inner Join System_UserDepartmentRight DR ON DR.UserID=" + SystemUsers.UserID + @" And A.DepartmentID=DR.DepartmentID  where 1=1 
";
            if (Condition != null)
                SQL += Condition;
            SQL += " Order By D.OrderStr ";
            DataTable dt = new DataTable();
            DataSource.Query(SQL, null, dt);
            return dt;
        }

        public ReturnCode Add(string DepartmentID)
        {
            // The table variable keeps only listed departments that exist and are not yet
            // registered, so the final count covers just the new rows; for example, IDs "5,6" with
            // 5 already present inserts and reports 1.
            string SQL = @"Declare @Table Table(DepartmentID bigint) 
Insert Into @Table(DepartmentID)
Select D.DepartmentID From System_Department D WITH(NOLOCK) Where D.DepartmentID IN(" + PublicFuction.FormatIN(DepartmentID) + @") 
And Not Exists(Select 1 From HR_BusinessDepartment W WITH(NOLOCK) Where W.DepartmentID=D.DepartmentID ) 
Insert Into HR_BusinessDepartment(DepartmentID,UserID) 
Select DepartmentID," + SystemUsers.UserID + @" From @Table 
Select Count(*) C From @Table ";

            DataTable dt = new DataTable();
            DataSource.Query(SQL, null, dt);
            ReturnCode rc = new ReturnCode();
            if (dt.Rows.Count > 0)
            {
                rc.Code = ReturnCode.Success;
                rc.Summary = "成功设置" + dt.Rows[0][0].ToString() + "个部门";
            }
            else
            {
                rc.Code = -100;
            }
            return rc;
        }

        public ReturnCode Del(string ID)
        {
            // Allocation rows are deleted first, while HR_BusinessDepartment still holds the
            // DepartmentIDs that the subquery looks up.
            string SQL = "Delete HR_BusinessDepartmentList Where DepartmentID IN(Select DepartmentID From HR_BusinessDepartment Where ID IN(" + PublicFuction.FormatIN(ID) + ")) ";
            SQL += "Delete HR_BusinessDepartment Where ID IN(" + PublicFuction.FormatIN(ID) + ") ";
            return DataSource.Execute(SQL, null);
        }
    }
}
