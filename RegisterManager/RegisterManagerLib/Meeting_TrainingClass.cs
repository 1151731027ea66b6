/*
 * Reads registration batches from Register_Meeting_TrainingClass, each query left-joining
 * WEB_Resource so rows keep their batch data even when the meeting row is missing. Callers pass
 * raw SQL fragments as where; these are appended after a fixed condition, so a fragment must begin
 * with " And" and use the alias the method names. GetByResourceID adds per-batch counts and 0/1
 * flags for one member, mQuery adds only the head count, and the other methods are plain lookups
 * by batch ID or meeting ID. Every method fills and returns a new DataTable, and no state is
 * shared between calls.
 */
using System.Data;
using COSystemLib;
using COSystemLib.Base;

namespace RegisterManagerLib
{
    /// <summary>
    /// 会议、培训、活动的报名批次（Register_Meeting_TrainingClass）
    /// </summary>
    public class Meeting_TrainingClass
    {
        /// <summary>
        /// 某信息（WEB_Resource）下的批次，条件以别名 A 引用批次表。附带：TrainingClassID 批次 ID，Title 信息标题，RegisterAmount 已报名人数，
        /// OverDate 报名已截止，OverReg 该会员已报名，OverStudent 人数已满，OverHotel 住宿已满（1 是 0 否）。
        /// 取消（2）与删除（5）的报名不计。
        /// </summary>
        public DataTable GetByResourceID(long resourceId, long memberId, string where)
        {
            ParameterList pl = new ParameterList();
            pl.addParameter("@ResourceID", resourceId);
            pl.addParameter("@MemberID", memberId);
            // @Now comes from the application clock, so both date checks compare against one
            // instant, and a batch whose registration has not yet opened also gets OverDate 1.
            pl.addParameter("@Now", SqlDbType.DateTime, 8, System.DateTime.Now);
            // S counts student rows (T), not registrations, so one registration with three
            // students adds 3 to RegisterAmount, and if that registration has IsHotel 1 it adds 3
            // to HotelAmount. R counts only this member's batch links. A null or 0 StudentCount or
            // HotelCount means no limit, so the flag stays 0. For example, StudentCount 20 with
            // RegisterAmount 20 gives OverStudent 1.
            string sql = @"Select A.*,A.ID As TrainingClassID,W.Title,
 IsNull(S.RegisterAmount,0) As RegisterAmount,
 Case When A.RegisterEndDate Is Not Null And A.RegisterEndDate<@Now Then 1 When A.RegisterBeginDate Is Not Null And A.RegisterBeginDate>@Now Then 1 Else 0 End As OverDate,
 Case When IsNull(R.RegCount,0)>0 Then 1 Else 0 End As OverReg,
 Case When IsNull(A.StudentCount,0)>0 And IsNull(S.RegisterAmount,0)>=A.StudentCount Then 1 Else 0 End As OverStudent,
 Case When IsNull(A.HotelCount,0)>0 And IsNull(S.HotelAmount,0)>=A.HotelCount Then 1 Else 0 End As OverHotel
From Register_Meeting_TrainingClass A Left Join WEB_Resource W On A.ResourceID=W.ID
Left Join (Select C.TrainingClassID,Count(T.ID) As RegisterAmount,Sum(Case When IsNull(M.IsHotel,0)=1 Then 1 Else 0 End) As HotelAmount
  From Register_Meeting_MemberRegisterTrainingClass C Inner Join Register_Meeting_MemberRegister M On C.MemberRegisterID=M.ID
  Inner Join Register_Meeting_TrainingClassStudent T On T.MemberRegisterTrainingClassID=C.ID
  Where M.Status Not In(2,5) Group By C.TrainingClassID) S On S.TrainingClassID=A.ID
Left Join (Select C.TrainingClassID,Count(C.ID) As RegCount From Register_Meeting_MemberRegisterTrainingClass C Inner Join Register_Meeting_MemberRegister M On C.MemberRegisterID=M.ID
  Where M.MemberID=@MemberID And M.Status Not In(2,5) Group By C.TrainingClassID) R On R.TrainingClassID=A.ID
Where A.ResourceID=@ResourceID " + where + " Order By A.ID";
            DataTable dt = new DataTable();
            DataSource.Query(sql, pl, dt);
            return dt;
        }

        /// <summary>批次及其会议（WEB_Resource 的 Title、Content），条件以别名 a 引用批次表</summary>
        public DataTable Query(string where)
        {
            DataTable dt = new DataTable();
            // "Where 1=1" keeps the statement valid when where is empty, so every batch is
            // returned.
            DataSource.Query("Select a.*,w.Title,w.Content,w.KindID From Register_Meeting_TrainingClass a Left Join WEB_Resource w On a.ResourceID=w.ID Where 1=1 " + where + " Order By a.ID", dt);
            return dt;
        }

        /// <summary>手机报名页的批次：批次、会议标题与内容、已报名人数（RegisterAmount），条件以别名 a 引用批次表</summary>
        public DataTable mQuery(string where)
        {
            DataTable dt = new DataTable();
            // The correlated subquery counts students per batch with the same status exclusions as
            // GetByResourceID. It runs once for each row returned.
            DataSource.Query(@"Select a.*,w.Title,w.Content,
 (Select Count(T.ID) From Register_Meeting_TrainingClassStudent T Inner Join Register_Meeting_MemberRegisterTrainingClass C On T.MemberRegisterTrainingClassID=C.ID
   Inner Join Register_Meeting_MemberRegister M On C.MemberRegisterID=M.ID Where C.TrainingClassID=a.ID And M.Status Not In(2,5)) As RegisterAmount
From Register_Meeting_TrainingClass a Left Join WEB_Resource w On a.ResourceID=w.ID Where 1=1 " + where + " Order By a.ID", dt);
            return dt;
        }

        /// <summary>一个会议（ResourceID）的全部批次，带会议标题（Title），按批次号排序</summary>
        public DataTable GetRegister_Meeting_TrainingClassListByResourceID(string resourceId)
        {
            ParameterList pl = new ParameterList();
            // The string ID is converted to long and bound as a parameter, so it never becomes
            // part of the SQL text.
            pl.addParameter("@ResourceID", PublicFuction.CNullToInt64(resourceId));
            DataTable dt = new DataTable();
            DataSource.Query("Select a.*,w.Title From Register_Meeting_TrainingClass a Left Join WEB_Resource w On a.ResourceID=w.ID Where a.ResourceID=@ResourceID Order By a.ID", pl, dt);
            return dt;
        }

        /// <summary>一个批次（ID），带会议标题（Title）</summary>
        public DataTable GetRegister_Meeting_TrainingClassByID(string id)
        {
            ParameterList pl = new ParameterList();
            pl.addParameter("@ID", PublicFuction.CNullToInt64(id));
            DataTable dt = new DataTable();
            DataSource.Query("Select a.*,w.Title From Register_Meeting_TrainingClass a Left Join WEB_Resource w On a.ResourceID=w.ID Where a.ID=@ID", pl, dt);
            return dt;
        }

        /// <summary>会议（WEB_Resource ID）的意向酒店（Register_Meeting_Hotel）：ID、HotelName、所属批次与房间总数</summary>
        public DataTable GetMeetHotel(string resourceId)
        {
            return GetMeetHotel(resourceId, string.Empty);
        }

        /// <summary>会议的意向酒店；trainingClassId 大于 0 时只取该批次的</summary>
        public DataTable GetMeetHotel(string resourceId, string trainingClassId)
        {
            ParameterList pl = new ParameterList();
            pl.addParameter("@ResourceID", PublicFuction.CNullToInt64(resourceId));
            pl.addParameter("@TrainingClassID", PublicFuction.CNullToInt64(trainingClassId));
            DataTable dt = new DataTable();
            // The inner join to the batch table limits hotels to those whose batch belongs to the
            // meeting. IsNull turns missing room totals into 0, so callers can add them up without
            // null checks.
            DataSource.Query(@"Select H.ID,H.HotelName,H.TrainingClassID,IsNull(H.StandRoomSum,0) As StandRoomSum,IsNull(H.SingRoomSum,0) As SingRoomSum
From Register_Meeting_Hotel H Inner Join Register_Meeting_TrainingClass C On H.TrainingClassID=C.ID
Where C.ResourceID=@ResourceID And (@TrainingClassID=0 Or H.TrainingClassID=@TrainingClassID) Order By H.ID", pl, dt);
            return dt;
        }
    }
}
