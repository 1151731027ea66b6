using System.Data;
using COSystemLib;
using COSystemLib.Base;

namespace RegisterManagerLib
{
    /// <summary>
    /// 网站信息（WEB_Resource）与信息类别（WEB_ResourceKind）
    /// </summary>
    public class Resource
    {
        /// <summary>按条件（" and A.xxx"，类别表别名 A）查信息类别</summary>
        public DataTable QueryKindList(string where)
        {
            DataTable dt = new DataTable();
            DataSource.Query("Select A.* From WEB_ResourceKind A Where 1=1 " + where, dt);
            return dt;
        }

        /// <summary>按ID取信息</summary>
        public DataTable GetResourceById(string id)
        {
            ParameterList pl = new ParameterList();
            pl.addParameter("@ID", PublicFuction.CNullToInt64(id));
            DataTable dt = new DataTable();
            DataSource.Query("Select * From WEB_Resource Where ID=@ID", pl, dt);
            return dt;
        }

        /// <summary>某类别（含下级类别）最新的 top 条信息</summary>
        public DataTable QueryKindResource(string kindID, int top)
        {
            ParameterList pl = new ParameterList();
            pl.addParameter("@KindID", PublicFuction.CNullToInt64(kindID));
            pl.addParameter("@Top", top);
            DataTable dt = new DataTable();
            DataSource.Query(@"Select Top (@Top) A.* From WEB_Resource A Left Join WEB_ResourceKind B On A.KindID=B.KindID
                Where (A.KindID=@KindID Or B.Parent=@KindID) Order By A.PublicDate Desc,A.ID Desc", pl, dt);
            return dt;
        }

        /// <summary>
        /// 某栏目在发布期内的信息，附当前会员的报名数（SignUpCount，Register_WebResourceActivity）；
        /// onlyOpen 为 true 时只取未截止的。where 为以 and 开头的条件，A 为 WEB_Resource。
        /// </summary>
        public DataTable QueryKindResource2(string kindID, int top, string where, string memberID, bool onlyOpen)
        {
            ParameterList pl = new ParameterList();
            pl.addParameter("@KindID", PublicFuction.CNullToStr(kindID));
            pl.addParameter("@Top", top);
            pl.addParameter("@MemberID", PublicFuction.CNullToInt64(memberID));
            DataTable dt = new DataTable();
            DataSource.Query(@"Select Top (@Top) A.*,A.ResourceID As ID,
                    (Select Count(*) From Register_WebResourceActivity S Where S.ResourceID=A.ResourceID And S.MemberID=@MemberID) As SignUpCount
                From WEB_Resource A
                Where A.KindID=@KindID And A.Status=1 And (A.StartDate Is Null Or A.StartDate<=GETDATE()) "
                + (onlyOpen ? " And (A.EndDate Is Null Or A.EndDate>=GETDATE()) " : "")
                + where + " Order By A.PublicDate Desc,A.ResourceID Desc", pl, dt);
            return dt;
        }

        /// <summary>评星活动（栏目 kindID）及会员在其下申报的状态 ActivityStatus、会员活动申报 ActivityID（未申报为空）；where 以 A 引用 WEB_Resource</summary>
        public DataTable QueryKindResourceHzSRL(string kindID, int top, string where, string memberID)
        {
            ParameterList pl = new ParameterList();
            pl.addParameter("@KindID", PublicFuction.CNullToStr(kindID));
            pl.addParameter("@Top", top);
            pl.addParameter("@MemberID", PublicFuction.CNullToInt64(memberID));
            DataTable dt = new DataTable();
            DataSource.Query(@"Select Top (@Top) A.*,A.ResourceID As ID,S.ID As ActivityID,S.Status As ActivityStatus
                From WEB_Resource A Left Join Register_WebResourceActivity S On S.ResourceID=A.ResourceID And S.MemberID=@MemberID
                Where A.KindID=@KindID And A.Status=1 " + where + " Order By A.PublicDate Desc,A.ResourceID Desc", pl, dt);
            return dt;
        }

        /// <summary>会员在评星活动（栏目 kindID）下的申报记录（Status 为上报状态），最新的在前</summary>
        public DataTable QueryKindResourceHzSRLRecord(string kindID, int top, string where, string memberID)
        {
            ParameterList pl = new ParameterList();
            pl.addParameter("@KindID", PublicFuction.CNullToStr(kindID));
            pl.addParameter("@Top", top);
            pl.addParameter("@MemberID", PublicFuction.CNullToInt64(memberID));
            DataTable dt = new DataTable();
            DataSource.Query(@"Select Top (@Top) S.ID,S.ResourceID,S.Status,S.CreateDate,A.Title,A.TypeID
                From Register_WebResourceActivity S Inner Join WEB_Resource A On S.ResourceID=A.ResourceID
                Where S.MemberID=@MemberID And A.KindID=@KindID " + where + " Order By S.CreateDate Desc", pl, dt);
            return dt;
        }

        /// <summary>从业人员统计活动（栏目 kindID，TypeID 区分季度/年度）及会员在其下的填报 InfoID、InfoStatus（未填报为空）；where 以 A 引用 WEB_Resource</summary>
        public DataTable QueryKindResource3(string kindID, int top, string where, string memberID)
        {
            ParameterList pl = new ParameterList();
            pl.addParameter("@KindID", PublicFuction.CNullToStr(kindID));
            pl.addParameter("@Top", top);
            pl.addParameter("@MemberID", PublicFuction.CNullToInt64(memberID));
            DataTable dt = new DataTable();
            DataSource.Query(@"Select Top (@Top) A.*,A.ResourceID As ID,P.ID As InfoID,P.Status As InfoStatus
                From WEB_Resource A Left Join Register_WebResourcePractitionersInfo P On P.ResourceID=A.ResourceID And P.MemberID=@MemberID
                Where A.KindID=@KindID And A.Status=1 " + where + " Order By A.PublicDate Desc,A.ResourceID Desc", pl, dt);
            return dt;
        }

        /// <summary>同 QueryKindResource2，只取未截止的</summary>
        public DataTable GdQueryKindResource(string kindID, int top, string where, string memberID)
        {
            return QueryKindResource2(kindID, top, where, memberID, true);
        }


        /// <summary>某栏目最新的 top 条信息，另加条件（以别名 A 引用 WEB_Resource）</summary>
        public DataTable QueryKindResource(string kindId, int top, string where)
        {
            ParameterList pl = new ParameterList();
            pl.addParameter("@KindID", kindId);
            DataTable dt = new DataTable();
            DataSource.Query("Select Top " + top + " A.* From WEB_Resource A Left Join WEB_ResourceKind B On A.KindID=B.KindID Where B.Flag=1 And A.KindID=@KindID " + where + " Order By A.PublicDate Desc,A.ID Desc", pl, dt);
            return dt;
        }

        /// <summary>按条件取信息，条件以别名 A 引用 WEB_Resource（只取已发布栏目的）</summary>
        public DataTable Query(string where)
        {
            DataTable dt = new DataTable();
            DataSource.Query("Select A.*,B.KindName From WEB_Resource A Left Join WEB_ResourceKind B On A.KindID=B.KindID Where B.Flag=1 " + where + " Order By A.PublicDate Desc,A.ID Desc", dt);
            return dt;
        }

        /// <summary>
        /// 某类别（会议 10600103 等）最新的 top 条信息，条件以别名 A 引用 WEB_Resource；
        /// 附带 StudyDate（最早批次的开始日期）与 RegisterEndDate（最晚的报名截止日期）
        /// </summary>
        public DataTable QueryMeeting(string kindId, int top, string where)
        {
            ParameterList pl = new ParameterList();
            pl.addParameter("@KindID", kindId);
            DataTable dt = new DataTable();
            DataSource.Query("Select Top " + top + @" A.*,(Select Min(C.StudyDate) From Register_Meeting_TrainingClass C Where C.ResourceID=A.ID) As StudyDate,
 (Select Max(C.RegisterEndDate) From Register_Meeting_TrainingClass C Where C.ResourceID=A.ID) As RegisterEndDate
From WEB_Resource A Where A.KindID=@KindID " + where + " Order By A.PublicDate Desc,A.ID Desc", pl, dt);
            return dt;
        }

        /// <summary>会员的会员类型（Register_CompanyMember_Status.MemberType），没有时为空串</summary>
        public string GetUserMemberType(string memberId)
        {
            ParameterList pl = new ParameterList();
            pl.addParameter("@MemberID", PublicFuction.CNullToInt64(memberId));
            DataTable dt = new DataTable();
            DataSource.Query("Select MemberType From Register_CompanyMember_Status Where MemberID=@MemberID", pl, dt);
            return dt.Rows.Count > 0 ? PublicFuction.CNullToStr(dt.Rows[0][0]) : string.Empty;
        }

        /// <summary>会员的注册类型（Register_Member.RegisterType）</summary>
        public string GetRegisterType(string memberId)
        {
            ParameterList pl = new ParameterList();
            pl.addParameter("@ID", PublicFuction.CNullToInt64(memberId));
            DataTable dt = new DataTable();
            DataSource.Query("Select RegisterType From Register_Member Where ID=@ID", pl, dt);
            return dt.Rows.Count > 0 ? PublicFuction.CNullToStr(dt.Rows[0][0]) : string.Empty;
        }

        /// <summary>会员是否为其单位的法定代表人（单位会员资料 LegalPerson 与会员姓名相同；单位取会员本身或其主会员的）</summary>
        public bool IsOrNotMemberRepresentative(string memberId)
        {
            ParameterList pl = new ParameterList();
            pl.addParameter("@ID", PublicFuction.CNullToInt64(memberId));
            DataTable dt = new DataTable();
            DataSource.Query(@"Select Count(*) From Register_Member M Inner Join Register_CompanyMember C On C.MemberID In(M.ID,M.MainMemberID,M.FatherMemberID)
Where M.ID=@ID And IsNull(C.LegalPerson,'')<>'' And C.LegalPerson=M.MemberName", pl, dt);
            return dt.Rows.Count > 0 && PublicFuction.CNullToInt(dt.Rows[0][0]) > 0;
        }

        /// <summary>某类别（培训 10600101 等）最新的 top 条信息，条件以别名 A 引用 WEB_Resource</summary>
        public DataTable HzQueryKindResource(string kindId, int top, string where)
        {
            ParameterList pl = new ParameterList();
            pl.addParameter("@KindID", kindId);
            DataTable dt = new DataTable();
            DataSource.Query("Select Top " + top + " A.* From WEB_Resource A Where A.KindID=@KindID " + where + " Order By A.PublicDate Desc,A.ID Desc", pl, dt);
            return dt;
        }

        /// <summary>
        /// 信息的附件下载列表：A 为信息（WEB_Resource），K 为栏目（WEB_ResourceKind），F 为附件（System_File，按 A.FileID 一组）。
        /// 带 FID（附件 ID）、FileName、FileSize、FileHits（下载次数）与信息的 Title、PublicDate
        /// </summary>
        public DataTable QueryDownload(string where)
        {
            DataTable dt = new DataTable();
            DataSource.Query(@"Select A.ID,A.Title,A.PublicDate,A.KindID,F.ID As FID,F.FileName,F.FileSize,IsNull(F.Hits,0) As FileHits
From WEB_Resource A Left Join WEB_ResourceKind K On A.KindID=K.KindID Left Join System_File F On F.FileID=A.FileID And A.FileID>0
Where 1=1 " + where + " Order By A.PublicDate Desc,A.ID Desc,F.ID", dt);
            return dt;
        }
            /// <summary>
        /// 下载一个附件（System_File.ID）：下载次数加一，返回其记录；没有存放目录的，SavePath 为附件存放路径（参数 2010）的网站内目录
        /// </summary>
        public DataTable Down(long id)
        {
            ParameterList pl = new ParameterList();
            pl.addParameter("@ID", id);
            DataTable dt = new DataTable();
            DataSource.Query("Update System_File Set Hits=IsNull(Hits,0)+1 Where ID=@ID; Select * From System_File Where ID=@ID", pl, dt);
            string root = new COSystemLib.Ado.SystemParamValue().getParamValue("2010", "1");
            foreach (DataRow dr in dt.Rows)
                if (PublicFuction.CNullToStr(dr["SavePath"]).Length == 0 && !System.IO.Path.IsPathRooted(root)) dr["SavePath"] = "~/" + root.TrimStart('~', '/');
            return dt;
        }
    }
}
