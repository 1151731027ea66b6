/*
 * Reads training classes and members' training registrations; each method fills and returns a new
 * DataTable through DataSource.Query. GetByResourceID does most of the work. It joins each class
 * to two grouped subqueries: one counts all live registrants and hotel users per class, the other
 * counts this member's own registrations. From these it derives the 0/1 flags that tell a page
 * whether signing up is still allowed. The other queries append a where fragment from the caller
 * after a fixed condition, so it must begin with " and".
 */
using System.Data;
using COSystemLib;
using COSystemLib.Base;

namespace RegisterManagerLib
{
    /// <summary>
    /// 培训班（Register_TrainingClass）与培训报名（Register_MemberRegister）的查询
    /// </summary>
    public class TrainingClass
    {
        /// <summary>
        /// 某培训（WEB_Resource）下的班次，条件以别名 A 引用班次表。附带：TrainingClassID，Title，RegisterAmount 已报名人数，
        /// OverDate 报名未开始或已截止，OverReg 该会员已报名，OverStudent 人数已满，OverHotel 住宿已满（1 是 0 否）。取消（2）与删除（5）的报名不计。
        /// </summary>
        public DataTable GetByResourceID(long resourceId, long memberId, string where)
        {
            ParameterList pl = new ParameterList();
            pl.addParameter("@ResourceID", resourceId);
            pl.addParameter("@MemberID", memberId);
            // @Now comes from the web server's clock rather than GETDATE(), so the open or closed
            // decision follows the application's time.
            pl.addParameter("@Now", SqlDbType.DateTime, 8, System.DateTime.Now);
            DataTable dt = new DataTable();
            // RegisterAmount counts student rows, not registrations: one registration with three
            // students adds 3. With StudentCount 30 and 30 counted students, OverStudent is 1; a
            // StudentCount that is null or 0 means no limit and always gives 0. HotelCount works
            // the same way, counting students whose Is_Hotel is positive. OverDate is 1 both
            // before RegisterBeginDate and after RegisterEndDate, and a null date leaves that side
            // open.
            DataSource.Query(@"Select A.*,A.ID As TrainingClassID,W.Title,
 IsNull(S.RegisterAmount,0) As RegisterAmount,
 Case When A.RegisterEndDate Is Not Null And A.RegisterEndDate<@Now Then 1 When A.RegisterBeginDate Is Not Null And A.RegisterBeginDate>@Now Then 1 Else 0 End As OverDate,
 Case When IsNull(R.RegCount,0)>0 Then 1 Else 0 End As OverReg,
 Case When IsNull(A.StudentCount,0)>0 And IsNull(S.RegisterAmount,0)>=A.StudentCount Then 1 Else 0 End As OverStudent,
 Case When IsNull(A.HotelCount,0)>0 And IsNull(S.HotelAmount,0)>=A.HotelCount Then 1 Else 0 End As OverHotel
From Register_TrainingClass A Left Join WEB_Resource W On A.ResourceID=W.ID
Left Join (Select C.TrainingClassID,Count(T.ID) As RegisterAmount,Sum(Case When IsNull(T.Is_Hotel,0)>0 Then 1 Else 0 End) As HotelAmount
  From Register_MemberRegisterTrainingClass C Inner Join Register_MemberRegister M On C.MemberRegisterID=M.ID
  Inner Join Register_TrainingClassStudent T On T.MemberRegisterTrainingClassID=C.ID
  Where M.Status Not In(2,5) Group By C.TrainingClassID) S On S.TrainingClassID=A.ID
Left Join (Select C.TrainingClassID,Count(C.ID) As RegCount From Register_MemberRegisterTrainingClass C Inner Join Register_MemberRegister M On C.MemberRegisterID=M.ID
  Where M.MemberID=@MemberID And M.Status Not In(2,5) Group By C.TrainingClassID) R On R.TrainingClassID=A.ID
Where A.ResourceID=@ResourceID " + where + " Order By A.ID", pl, dt);
            return dt;
        }

        /// <summary>同 GetByResourceID（一个会员可多次报名的协会用：页面不看 OverReg）</summary>
        public DataTable WhGetByResourceID(long resourceId, long memberId, string where)
        {
            // Passes the call straight through, so the columns are identical; only the calling
            // page ignores OverReg.
            return GetByResourceID(resourceId, memberId, where);
        }

        /// <summary>报名所选的班次，条件以别名 A 引用 Register_MemberRegisterTrainingClass</summary>
        public DataTable QueryTrainingClass(string where)
        {
            DataTable dt = new DataTable();
            // The left joins keep every selected-class row even when its class or training record
            // is gone, leaving the B and W columns null. TrainingClassName is returned as
            // ClassName.
            DataSource.Query(@"Select A.*,B.ResourceID,B.TrainingClassName As ClassName,B.TrainingClassType,B.Remark As TrainingClassRemark,B.StudyDate,B.StudyDateEnd,
 B.TrainingBeginDate,B.TrainingEndDate,B.StudyPlace,B.Price,B.DiscountPrice,B.LunchPrice,B.HotelMealsPrice,B.HotelPrice,W.Title
From Register_MemberRegisterTrainingClass A Left Join Register_TrainingClass B On A.TrainingClassID=B.ID Left Join WEB_Resource W On B.ResourceID=W.ID
Where 1=1 " + where + " Order By A.ID", dt);
            return dt;
        }

        /// <summary>
        /// 报名所选的班次连同班次的价格与培训日期，条件以别名 A 引用 Register_MemberRegisterTrainingClass；
        /// 带 RegisterID（M 报名）、InDate、OutDate（班次的培训起止日期）与 IsHotelFeeUnion（W 培训信息：住宿餐费是否合并收取）
        /// </summary>
        public DataTable QueryNewTrainingClass(string where)
        {
            DataTable dt = new DataTable();
            // IsNull(...,1) makes a missing IsHotelFeeUnion, including a missing training record,
            // read as 1.
            DataSource.Query(@"Select A.*,B.TrainingClassName,B.MemberType,B.Price,B.DiscountPrice,B.HotelPrice,B.HotelPrice2,B.LunchPrice,B.HotelMealsPrice,B.StudyPlace,B.StudyLink,
 M.RegisterID,B.TrainingBeginDate As InDate,B.TrainingEndDate As OutDate,IsNull(W.IsHotelFeeUnion,1) As IsHotelFeeUnion
From Register_MemberRegisterTrainingClass A Left Join Register_TrainingClass B On A.TrainingClassID=B.ID
Left Join Register_MemberRegister M On A.MemberRegisterID=M.ID Left Join WEB_Resource W On B.ResourceID=W.ID
Where 1=1 " + where + " Order By A.ID", dt);
            return dt;
        }

        /// <summary>
        /// 会员的培训报名列表，条件以别名 A 引用 Register_MemberRegister。
        /// 带 Content（培训标题）、StatusName（System_ParamValue 类型 10601505）、stuNum 人数
        /// </summary>
        public DataTable QueryList(string where)
        {
            DataTable dt = new DataTable();
            // Status 5 rows are always excluded, whatever where adds. stuNum counts students by
            // MemberRegisterID, and StatusName is null when the status has no matching parameter
            // value.
            DataSource.Query(@"Select A.*,W.Title As Content,S.ParamValueName As StatusName,
 (Select Count(*) From Register_TrainingClassStudent T Where T.MemberRegisterID=A.ID) As stuNum
From Register_MemberRegister A Left Join WEB_Resource W On A.ResourceID=W.ID
Left Join System_ParamValue S On S.ParamTypeID=10601505 And S.ParamValueID=A.Status
Where A.Status<>5 " + where + " Order By A.RegisterDate Desc", dt);
            return dt;
        }

        /// <summary>报名人员可选的所持证书（参数 10400537：ParamValue 值，ParamValueName 名称）</summary>
        public DataTable GetCertificate()
        {
            DataTable dt = new DataTable();
            // Sorted by OrderId, with ParamValueID breaking ties, so the list keeps the configured
            // display order.
            DataSource.Query("Select ParamValueID,ParamValue,ParamValueName From System_ParamValue Where ParamTypeID=10400537 Order By OrderId,ParamValueID", dt);
            return dt;
        }
    }
}
