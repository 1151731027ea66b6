/*
 * Keeps post training records in HR_PostTrain and mirrors the latest training state onto the
 * user's row in System_Users. find and Query read records not marked deleted, with department,
 * business, post and grade level names resolved through left joins. Save inserts or edits a record
 * and Delete marks one deleted. Both append an update of the user's IsTrain flag and training
 * dates to the same batch, so the flag changes together with the record. Inserts and edits both
 * copy the user's current business, department, post and grade level from System_Users into the
 * Now columns.
 */
using System;
using System.Data;
using COSystemLib;
using COSystemLib.Base;


namespace HumanResourceLib.HumanInfo
{
    /// <summary>
    /// 人员岗位培训信息
    /// </summary>
    public class UserPostTrain : COSystemLib.BusinessBase
    {
        public UserPostTrain()
            : base("HR_PostTrain")
        {
        }

        public DataTable find(string userId)
        {
            string SqlString= " SELECT A.*,B.UserName,D.DepartmentName AS NowDepName,D1.DepartmentName AS NewDepName, \n"+
					" E.ParamValueName AS NowBusinessName,E1.ParamValueName AS NewBusinessName, \n"+
					" E2.ParamValueName AS NowPostName,E3.ParamValueName AS NowGradeLevelName, \n"+
					" B1.UserName AS UpdateUserName \n"+
					" FROM HR_PostTrain A WITH(NOLOCK) \n"+
					" LEFT JOIN System_Users B WITH(NOLOCK) ON A.UserID=B.UserID \n"+
					" LEFT JOIN System_Users B1 WITH(NOLOCK) ON A.UpdateUserID=B1.UserID \n"+
					" LEFT JOIN System_Department D WITH(NOLOCK) ON A.NowDep = D.DepartmentID \n"+
					" LEFT JOIN System_Department D1 WITH(NOLOCK) ON A.NewDep = D1.DepartmentID \n"+
					" LEFT JOIN System_ParamValue E WITH(NOLOCK) ON A.NowBusinessID = E.ParamValue AND E.ParamTypeID='10400501' \n"+
					" LEFT JOIN System_ParamValue E1 WITH(NOLOCK) ON A.NewBusinessID = E1.ParamValue AND E1.ParamTypeID='10400501' \n"+
					" LEFT JOIN System_ParamValue E2 WITH(NOLOCK) ON A.NowPostID = E2.ParamValue AND E2.ParamTypeID='30' \n"+
					" LEFT JOIN System_ParamValue E3 WITH(NOLOCK) ON A.NowGradeLevelID = E3.ParamValue AND E3.ParamTypeID='1040051170' \n"+
					" WHERE 1=1 AND IsNull(A.IsDel,0)=0 \n";
            ParameterList pl = new ParameterList();
            if (userId != null && !userId.Equals(""))
            {
                SqlString += " And A.userId = @userId";
                pl.addParameter("@userId", userId);
            }
            SqlString += " Order by A.ID ";

            DataTable dt = new DataTable();
            DataSource.Query(SqlString, pl, dt);
            return dt;
        }

        /// <summary>
        /// Same columns and IsDel filter as find, but Condition is appended verbatim after that
        /// filter and must begin with " And".
        /// </summary>
        public DataTable Query(string Condition)
        {
            string SqlString = " SELECT A.*,B.UserName,D.DepartmentName AS NowDepName,D1.DepartmentName AS NewDepName, \n"+
				" E.ParamValueName AS NowBusinessName,E1.ParamValueName AS NewBusinessName, \n"+
				" E2.ParamValueName AS NowPostName,E3.ParamValueName AS NowGradeLevelName, \n"+
				" B1.UserName AS UpdateUserName \n"+
				" FROM HR_PostTrain A WITH(NOLOCK) \n"+
				" LEFT JOIN System_Users B WITH(NOLOCK) ON A.UserID=B.UserID \n"+
				" LEFT JOIN System_Users B1 WITH(NOLOCK) ON A.UpdateUserID=B1.UserID \n"+
				" LEFT JOIN System_Department D WITH(NOLOCK) ON A.NowDep = D.DepartmentID \n"+
				" LEFT JOIN System_Department D1 WITH(NOLOCK) ON A.NewDep = D1.DepartmentID \n"+
				" LEFT JOIN System_ParamValue E WITH(NOLOCK) ON A.NowBusinessID = E.ParamValue AND E.ParamTypeID='10400501' \n"+
				" LEFT JOIN System_ParamValue E1 WITH(NOLOCK) ON A.NewBusinessID = E1.ParamValue AND E1.ParamTypeID='10400501' \n"+
				" LEFT JOIN System_ParamValue E2 WITH(NOLOCK) ON A.NowPostID = E2.ParamValue AND E2.ParamTypeID='30' \n"+
				" LEFT JOIN System_ParamValue E3 WITH(NOLOCK) ON A.NowGradeLevelID = E3.ParamValue AND E3.ParamTypeID='1040051170' \n"+
				" WHERE 1=1 AND IsNull(A.IsDel,0)=0 \n";

            if (!string.IsNullOrEmpty(Condition))
            {
                SqlString += Condition;
            }
            SqlString += " Order by A.ID ";

            DataTable dt = new DataTable();
            DataSource.Query(SqlString, null, dt);

            return dt;
        }

        /// <summary>
        /// ht must hold ID, UserID, NewBusinessID, NewDep, TrainBeginDate, TrainEndDate and
        /// Summary; for a missing key ToString is called on null and throws. An empty ID inserts,
        /// and any other ID edits that record.
        /// </summary>
        public ReturnCode Save(System.Collections.Hashtable ht)
        {
            ReturnCode returnCode = new ReturnCode();
            string SqlString = "";
            ParameterList pl = new ParameterList();

            if (ht["ID"].ToString() == "")
            { //添加

                // The INSERT selects from System_Users, so the Now columns take the user's current
                // Business, DepartmentID, Post and GradeLevel. If no user has that UserID, nothing
                // is inserted.
                SqlString = "Insert into HR_PostTrain(UserID ,NowBusinessID ,NewBusinessID , \n"+
                            " NowDep ,NewDep ,TrainBeginDate ,TrainEndDate ,NowPostID , NowGradeLevelID , \n"+
                            " Summary ,GreateUserID ,CreateDate ,UpdateUserID ,UpdateDate ) \n"+
                            " Select @UserID,Business,@NewBusinessID,DepartmentID,@NewDep,@TrainBeginDate, \n"+
                            " @TrainEndDate,Post,GradeLevel,@Summary,@GreateUserID,GetDate(),@UpdateUserID,GetDate() \n"+
                            " FROM System_Users  \n"+
                            " Where UserID = @UserID \n";

                pl.addParameter("@NewBusinessID", ht["NewBusinessID"].ToString());
                pl.addParameter("@NewDep", ht["NewDep"].ToString());
                pl.addParameter("@TrainBeginDate", ht["TrainBeginDate"].ToString());
                pl.addParameter("@TrainEndDate", ht["TrainEndDate"].ToString());
                pl.addParameter("@Summary", ht["Summary"].ToString());
                pl.addParameter("@GreateUserID", COSystemLib.Ado.SystemUsers.UserID.ToString());
                pl.addParameter("@UpdateUserID", COSystemLib.Ado.SystemUsers.UserID.ToString());
            }
            else
            { //修改

                // Editing also refreshes the Now columns from the user's current values, so they
                // reflect the last save rather than the creation.
                SqlString = "Update A Set NewBusinessID=@NewBusinessID, NewDep=@NewDep,TrainBeginDate=@TrainBeginDate, \n"+
                            " TrainEndDate=@TrainEndDate,Summary=@Summary,UpdateUserID=@UpdateUserID,UpdateDate=GetDate(), \n"+
                            " NowBusinessID=B.Business,NowDep= B.DepartmentID,NowPostID=B.Post,NowGradeLevelID=B.GradeLevel \n"+
                            " FROM HR_PostTrain A \n"+
                            " LEFT JOIN System_Users B ON A.UserID=B.UserID \n"+
                            " Where A.ID=@ID \n";

                pl.addParameter("@ID", ht["ID"].ToString());
                pl.addParameter("@NewBusinessID", ht["NewBusinessID"].ToString());
                pl.addParameter("@NewDep", ht["NewDep"].ToString());
                pl.addParameter("@TrainBeginDate", ht["TrainBeginDate"].ToString());
                pl.addParameter("@TrainEndDate", ht["TrainEndDate"].ToString());
                pl.addParameter("@Summary", ht["Summary"].ToString());
                pl.addParameter("@UpdateUserID", COSystemLib.Ado.SystemUsers.UserID.ToString());
            }

            //添加/修改之后要修改系统代码表的培训情况
            if (COSystemLib.Base.PublicFuction.CNullToDate(ht["TrainEndDate"]) <= DateTime.Today)
            {
                // An end date on or before today clears the user's training flag and dates; a
                // later end date sets IsTrain=1 with this record's dates. So a training that ended
                // yesterday clears the flag, while one ending tomorrow sets it.
                SqlString += " Update System_Users Set IsTrain=0,TrainBeginDate=null,TrainEndDate=null where UserID = @UserID \n";

            }
            else
            {
                SqlString += " Update System_Users Set IsTrain=1,TrainBeginDate=@TrainBeginDate,TrainEndDate=@TrainEndDate where UserID = @UserID \n";
            }
            // @UserID is added after both branches because the INSERT and the trailing
            // System_Users update both use it.
            pl.addParameter("@UserID", ht["UserID"].ToString());

            returnCode = DataSource.Execute(SqlString, pl);

            return returnCode;
        }

        /// <summary>
        /// Soft-deletes a record by setting IsDel=1, so find and Query stop returning it. It then
        /// clears the user's training flag and dates, whether or not other records for that user
        /// remain.
        /// </summary>
        public ReturnCode Delete(string ID, string UserID)
        {
            ReturnCode returnCode = new ReturnCode();
            string SqlString = "";
            ParameterList pl = new ParameterList();

            //修改
            SqlString = "Update HR_PostTrain Set IsDel=1 Where ID=@ID \n";

            //删除之后要修改系统代码表的培训情况
            SqlString += " Update System_Users Set IsTrain=0,TrainBeginDate=null,TrainEndDate=null where UserID = @UserID \n";

            pl.addParameter("@ID", ID);
            pl.addParameter("@UserID", UserID);

            returnCode = DataSource.Execute(SqlString, pl);

            return returnCode;
        }
    }
}
