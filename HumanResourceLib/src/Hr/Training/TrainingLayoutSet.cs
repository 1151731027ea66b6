/*
 * Reads and writes training layout rows of HR_TrainingLayout, partly through the BusinessBase
 * helpers and partly through direct SQL. findA and Query share one department-scope rule. When the
 * session holds a non-empty ManageDepartmentsID, they return only layouts whose DepartmentID is 0,
 * null, or granted to the session user in System_UserDepartmentRight. queryLyaout reads the table
 * without that scope. add and update fill the inherited Parameters list and then call submit,
 * while Del runs its own parameterized delete.
 */
using System.Data;

namespace Hr.Training
{
	public class TrainingLayoutSet : COSystemLib.BusinessBase
	{
		public TrainingLayoutSet()
			: base("HR_TrainingLayout")
		{
		}
		public DataTable findA()
		{
			string sqlStr = " Select A.*,D.DepartmentName,D.AncestorName From HR_TrainingLayout A \n Left Join System_Department D On A.DepartmentID=D.DepartmentID \n Where 1=1 \n";
			COSystemLib.Base.ParameterList prmStr = null;
			// The scope filter is added only when ManageDepartmentsID is present and non-empty.
			// Session["UserID"] must then also be set, because ToString is called on it
			// unconditionally.
			if (System.Web.HttpContext.Current.Session["ManageDepartmentsID"] != null && !string.IsNullOrEmpty(System.Web.HttpContext.Current.Session["ManageDepartmentsID"].ToString()))
			{
				prmStr = new COSystemLib.Base.ParameterList();
				// The unioned 0 row lets layouts with a null or 0 DepartmentID pass for every
				// scoped user. This is why add and update store "0" for a blank department.
				sqlStr += " And Exists(Select 1 From (\n  Select 0 DepartmentID \n  Union \n  Select DepartmentID From System_UserDepartmentRight Where UserID=@UserID \n) DR Where IsNull(A.DepartmentID,0)=DR.DepartmentID  )\n";
				prmStr.addParameter("@UserID", SqlDbType.VarChar, 50, System.Web.HttpContext.Current.Session["UserID"].ToString());
			}
			sqlStr += " Order By  A.LayoutYear Desc,A.LayoutMonth Desc,A.LayoutID Desc ";
			DataTable dt = new DataTable();
			COSystemLib.DataSource.Query(sqlStr, prmStr, dt);
			return dt;
		}
		public DataTable Query(string Condition)
		{
			string Sql = " Select A.*,D.DepartmentName,D.AncestorName \nFrom HR_TrainingLayout A \n Left Join System_Department D On A.DepartmentID=D.DepartmentID \n Where 1=1 \n";
			COSystemLib.Base.ParameterList prmStr = null;
			if (System.Web.HttpContext.Current.Session["ManageDepartmentsID"] != null && !string.IsNullOrEmpty(System.Web.HttpContext.Current.Session["ManageDepartmentsID"].ToString()))
			{
				prmStr = new COSystemLib.Base.ParameterList();
				Sql += " And Exists(Select 1 From (\n  Select 0 DepartmentID \n  Union \n  Select DepartmentID From System_UserDepartmentRight Where UserID=@UserID \n) DR Where IsNull(A.DepartmentID,0)=DR.DepartmentID  )\n";
				prmStr.addParameter("@UserID", SqlDbType.VarChar, 50, System.Web.HttpContext.Current.Session["UserID"].ToString());
			}
			// Condition is appended right after "Where 1=1", so it must begin with a connective
			// such as " And ".
			Sql = Sql + Condition;
			// Year*100+Month gives one sortable number; for example, year 10 and month 4 give
			// 1004. For months 1 to 12 this orders the same as sorting by year and then by month.
			Sql = Sql + " Order By  (A.LayoutYear*100+A.LayoutMonth) Desc,A.LayoutID Desc ";
			DataTable dt = new DataTable();
			COSystemLib.DataSource.Query(Sql, prmStr, dt);
			return dt;
		}
		public DataTable queryLyaout(string Condition)
		{
			string Sql = " Select * From HR_TrainingLayout Where 1=1 \n";
			if (Condition != null)
			{
				Sql = Sql + Condition;
			}
			Sql = Sql + " Order By  LayoutYear Desc,LayoutMonth Desc ";
			DataTable dt = new DataTable();
			COSystemLib.DataSource.Query(Sql, null, dt);
			return dt;
		}
		public int add(string LayoutName, string Year, string Month, string LessonID, string LessonName, string Remark, string DepartmentID)
		{
			Parameters.addParameter("@LayoutName", LayoutName);
			Parameters.addParameter("@LayoutYear", SqlDbType.Int, 4, COSystemLib.Base.PublicFuction.CNullToInt(Year));
			Parameters.addParameter("@LayoutMonth", SqlDbType.Int, 2, COSystemLib.Base.PublicFuction.CNullToInt(Month));
			// PlanMonth carries the same Year*100+Month number alongside the separate year and
			// month parameters.
			Parameters.addParameter("@PlanMonth", SqlDbType.Int, 0, COSystemLib.Base.PublicFuction.CNullToInt(Year) * 100 + COSystemLib.Base.PublicFuction.CNullToInt(Month));
			Parameters.addParameter("@LessonID", LessonID);
			// An empty DepartmentID becomes "0" so the row stays visible under the department
			// scope in findA and Query. A null DepartmentID is passed through unchanged.
			Parameters.addParameter("@DepartmentID", DepartmentID != "" ? DepartmentID : "0");
			Parameters.addParameter("@LessonName", LessonName);
			Parameters.addParameter("@CreateUserID", SqlDbType.Int, 0, COSystemLib.Ado.SystemUsers.UserID);
			Parameters.addParameter("@Remark", Remark);
			return submit(OperatorType.Insert, LoggerType.Add);
		}
		public int update(string LayoutName, string Year, string Month, string LessonID, string LessonName, string Remark, string DepartmentID, string id)
		{
			Parameters.addParameter("@LayoutName", LayoutName);
			Parameters.addParameter("@LayoutYear", SqlDbType.Int, 4, COSystemLib.Base.PublicFuction.CNullToInt(Year));
			Parameters.addParameter("@LayoutMonth", SqlDbType.Int, 2, COSystemLib.Base.PublicFuction.CNullToInt(Month));
			Parameters.addParameter("@PlanMonth", SqlDbType.Int, 0, COSystemLib.Base.PublicFuction.CNullToInt(Year) * 100 + COSystemLib.Base.PublicFuction.CNullToInt(Month));
			Parameters.addParameter("@LessonID", LessonID);
			Parameters.addParameter("@LessonName", LessonName);
			Parameters.addParameter("@Remark", Remark);
			Parameters.addParameter("@DepartmentID", DepartmentID != "" ? DepartmentID : "0");
			long layoutID;
			// An id that does not parse leaves layoutID at 0, so the update targets LayoutID=0.
			long.TryParse(id, out layoutID);
			Parameters.addConditions("AND", "LayoutID=" + layoutID);
			return submit(OperatorType.Update, LoggerType.Add);
		}
		public COSystemLib.Base.ReturnCode Del(long LayerID)
		{
			string sqlStr = "Delete HR_TrainingLayout Where LayoutID=@LayerID";
			COSystemLib.Base.ParameterList prmStr = new COSystemLib.Base.ParameterList();
			prmStr.addParameter("@LayerID", SqlDbType.BigInt, 0, LayerID);
			return COSystemLib.DataSource.Execute(sqlStr, prmStr);
		}
	}
}
