/*
 * Reads and updates director recommendation applications in Register_CompanyMemberRecommen. The
 * readers return DataTables, several of them left-joined to Register_CompanyMember through
 * CompanyMemberID to add party-building or company details, and the two Hz readers share the
 * HzSelect prefix. The two writers move Status: submitting goes only from 0 or 2 to 1, and
 * quitting goes from anything but 7 to 7. Each writer first reads the current status with a SELECT
 * and then runs a separate UPDATE with the same parameter list.
 */
using System.Data;
using COSystemLib;
using COSystemLib.Base;

namespace RegisterManager.CompanyMember
{
    /// <summary>
    /// 理事（MemberType 5）/常务理事（MemberType 6）推荐申请（Register_CompanyMemberRecommen），
    /// Status：0 填写中，1 已提交待审核，2 退回修改，6 通过，7 已退出
    /// </summary>
    public class CompanyMemberRecommen
    {
        /// <summary>某会员的推荐申请（每个类型取最新一条在前）</summary>
        public DataTable GetRecommenByMemberID(string memberID)
        {
            ParameterList pl = new ParameterList();
            pl.addParameter("@MemberID", PublicFuction.CNullToInt64(memberID));
            DataTable dt = new DataTable();
            // Orders all of the member's rows by ID only, highest first, with no grouping by type.
            DataSource.Query("Select * From Register_CompanyMemberRecommen Where MemberID=@MemberID Order By ID Desc", pl, dt);
            return dt;
        }

        /// <summary>按ID取推荐申请，带单位的党建信息（单位的党组织名称为 RealPartyName）</summary>
        public DataTable GetRecommenByID(string id)
        {
            ParameterList pl = new ParameterList();
            pl.addParameter("@ID", PublicFuction.CNullToInt64(id));
            DataTable dt = new DataTable();
            // The left join keeps the application even when no company row matches; in that case
            // every B column comes back null. B.PartyName is returned under the name
            // RealPartyName.
            DataSource.Query(@"Select A.*,B.PartyCompanyName,B.PartyCompanyNature,B.HasBuiltParty,B.PartyName As RealPartyName,B.PartyMemberNum,
                    B.PartyMemberFloatingNum,B.PartyContactPhone,B.ParentPartyName,B.PartyRemark
                From Register_CompanyMemberRecommen A Left Join Register_CompanyMember B On A.CompanyMemberID=B.ID
                Where A.ID=@ID", pl, dt);
            return dt;
        }

        private const string HzSelect = @"Select A.*,B.RegisterType,B.CompanyInfo,B.OtherContact
                From Register_CompanyMemberRecommen A Left Join Register_CompanyMember B On A.CompanyMemberID=B.ID ";

        /// <summary>按ID取推荐申请（杭州），带单位的注册类型、单位简介和其他联系人</summary>
        public DataTable HzGetRecommenByID(string id)
        {
            ParameterList pl = new ParameterList();
            pl.addParameter("@ID", PublicFuction.CNullToInt64(id));
            DataTable dt = new DataTable();
            DataSource.Query(HzSelect + "Where A.ID=@ID", pl, dt);
            return dt;
        }

        /// <summary>某会员的推荐申请（杭州），最新的在前</summary>
        public DataTable HzGetRecommenByMemberID(string memberID)
        {
            ParameterList pl = new ParameterList();
            pl.addParameter("@MemberID", PublicFuction.CNullToInt64(memberID));
            DataTable dt = new DataTable();
            DataSource.Query(HzSelect + "Where A.MemberID=@MemberID Order By A.ID Desc", pl, dt);
            return dt;
        }

        /// <summary>推荐申请（别名 A）与该会员的会员状态记录（别名 F）按条件（" and F.ID=..."、" and A.ID=..."）查询，新申请在前</summary>
        public DataTable GetRecommenByCondition(string where)
        {
            DataTable dt = new DataTable();
            // The inner join drops applications with no status row for the same MemberID. An
            // application is repeated once for each matching status row. The caller's text is
            // appended verbatim after 1=1, so it must be empty or start with " and " and use
            // aliases A and F.
            DataSource.Query(@"Select A.* From Register_CompanyMemberRecommen A Inner Join Register_CompanyMember_Status F On F.MemberID=A.MemberID
                Where 1=1 " + where + " Order By A.ID Desc", dt);
            return dt;
        }

        /// <summary>成都、河北的推荐表：与通用推荐申请同表同条件</summary>
        public DataTable CdGetRecommenByCondition(string where)
        {
            // Passes straight through, so results are identical to GetRecommenByCondition for the
            // same text.
            return GetRecommenByCondition(where);
        }

        /// <summary>提交推荐申请（operType 1 = 提交）：填写中或退回修改的改为已提交</summary>
        public ReturnCode Recommen_Submit(long id, int operType)
        {
            // Any other operType returns -1 without touching the database.
            if (operType != 1) return new ReturnCode(-1, "不支持的操作");
            ParameterList pl = new ParameterList();
            pl.addParameter("@ID", id);
            DataTable dt = new DataTable();
            // The same parameter list serves both the SELECT and the UPDATE, since each needs only
            // @ID.
            DataSource.Query("Select Status From Register_CompanyMemberRecommen Where ID=@ID", pl, dt);
            if (dt.Rows.Count == 0) return new ReturnCode(-1, "申请不存在");
            int status = PublicFuction.CNullToInt(dt.Rows[0]["Status"]);
            // Only 0 (being filled in) and 2 (returned) may be submitted; for example, status 1 or
            // 6 yields -2.
            if (status != 0 && status != 2) return new ReturnCode(-2, "申请已提交，不能重复提交");
            // SubmitDate comes from the database clock. The summary is replaced only on success,
            // so a failure keeps what Execute returned.
            ReturnCode rc = DataSource.Execute("Update Register_CompanyMemberRecommen Set Status=1,SubmitDate=getdate() Where ID=@ID", pl);
            if (rc.Code == ReturnCode.Success) rc.Summary = "提交成功";
            return rc;
        }

        /// <summary>退出理事/常务理事：推荐申请改为已退出（Status=7）</summary>
        public ReturnCode QuitMember(string id, string remark)
        {
            ParameterList pl = new ParameterList();
            // @Remark is bound alongside @ID; the SELECT ignores it and the UPDATE uses both.
            pl.addParameter("@ID", PublicFuction.CNullToInt64(id));
            pl.addParameter("@Remark", remark);
            DataTable dt = new DataTable();
            DataSource.Query("Select Status From Register_CompanyMemberRecommen Where ID=@ID", pl, dt);
            if (dt.Rows.Count == 0) return new ReturnCode(-1, "申请不存在");
            // Every status other than 7 is accepted, including 0 and 2, which have never been
            // approved.
            if (PublicFuction.CNullToInt(dt.Rows[0]["Status"]) == 7) return new ReturnCode(-2, "已退出");
            ReturnCode rc = DataSource.Execute("Update Register_CompanyMemberRecommen Set Status=7,QuitDate=getdate(),QuitRemark=@Remark Where ID=@ID", pl);
            if (rc.Code == ReturnCode.Success) rc.Summary = "退出成功";
            return rc;
        }
    }
}
