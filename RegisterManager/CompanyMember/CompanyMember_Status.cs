/*
 * Tracks a member application through the Status values of Register_CompanyMember_Status. Add
 * inserts a row in the filling state and returns its identity. Submit moves a row owned by the
 * given member from 0 or 2 to 1, and QuitMember moves any row that is not already quit to 7. Each
 * write first reads the current Status, then reuses the same parameter list for its Update.
 * GetEntity maps one row into StatusEntity, which GetSubmitApplyDate reads, while
 * GetCompanyMemberInfo joins status rows to the application table using filter text from the
 * caller.
 */
using System.Data;
using COSystemLib;
using COSystemLib.Base;

namespace RegisterManager.CompanyMember
{
    /// <summary>
    /// 会员状态（Register_CompanyMember_Status），Status：0 填写中，1 已提交待审核，2 退回修改，5 审核中，6 已入会，7 已退会
    /// </summary>
    public class CompanyMember_Status
    {
        /// <summary>新建一条状态记录（填写中），返回其ID</summary>
        public long Add(long memberID, int memberType)
        {
            ParameterList pl = new ParameterList();
            pl.addParameter("@MemberID", memberID);
            pl.addParameter("@MemberType", memberType);
            DataTable dt = new DataTable();
            // The insert and the SCOPE_IDENTITY select run as one batch, so the ID read back is
            // the one for the row just inserted. Status and IsRepresent both start at 0.
            DataSource.Query(@"Insert Into Register_CompanyMember_Status(MemberID,MemberType,Status,IsRepresent,CreateDate) Values(@MemberID,@MemberType,0,0,getdate());
                Select SCOPE_IDENTITY() ID", pl, dt);
            // If the batch returns no row the method returns 0, so callers can treat 0 as not
            // created.
            return dt.Rows.Count > 0 ? PublicFuction.CNullToInt64(dt.Rows[0]["ID"]) : 0;
        }

        /// <summary>
        /// 提交申请（operType 1 = 提交）：本人的、填写中或退回修改的申请改为已提交（Status=1），source 记提交来源
        /// </summary>
        public ReturnCode Submit(string statusID, int operType, long memberID, int source)
        {
            // Only operType 1 is handled; any other value returns -1 before the database is
            // touched.
            if (operType != 1) return new ReturnCode(-1, "不支持的操作");
            ParameterList pl = new ParameterList();
            pl.addParameter("@ID", PublicFuction.CNullToInt64(statusID));
            pl.addParameter("@MemberID", memberID);
            pl.addParameter("@Source", source);
            DataTable dt = new DataTable();
            // Filtering on both ID and MemberID means an ID owned by another member gives the same
            // -1 as a missing one.
            ReturnCode rc = DataSource.Query("Select Status From Register_CompanyMember_Status Where ID=@ID And MemberID=@MemberID", pl, dt);
            if (rc.Code != ReturnCode.Success) return rc;
            if (dt.Rows.Count == 0) return new ReturnCode(-1, "申请不存在");
            int status = PublicFuction.CNullToInt(dt.Rows[0]["Status"]);
            // Only 0 (filling) and 2 (returned for changes) may be submitted; for example, a row
            // at 1, 5, 6 or 7 gives -2.
            if (status != 0 && status != 2) return new ReturnCode(-2, "申请已提交，不能重复提交");
            // The Update filters on ID only, so the ownership check in the select above is what
            // limits it to this member's row.
            rc = DataSource.Execute("Update Register_CompanyMember_Status Set Status=1,SubmitDate=getdate(),SubmitSource=@Source Where ID=@ID", pl);
            // Summary is replaced only on success; on failure the ReturnCode from Execute passes
            // through unchanged.
            if (rc.Code == ReturnCode.Success) rc.Summary = "提交成功";
            return rc;
        }

        /// <summary>退会：本状态记录改为已退会（Status=7）</summary>
        public ReturnCode QuitMember(string statusID, string remark)
        {
            ParameterList pl = new ParameterList();
            pl.addParameter("@ID", PublicFuction.CNullToInt64(statusID));
            pl.addParameter("@Remark", remark);
            DataTable dt = new DataTable();
            DataSource.Query("Select Status From Register_CompanyMember_Status Where ID=@ID", pl, dt);
            if (dt.Rows.Count == 0) return new ReturnCode(-1, "申请不存在");
            // Every status other than 7 may be quit, including 0 and 1; calling again on the same
            // row returns -2.
            if (PublicFuction.CNullToInt(dt.Rows[0]["Status"]) == 7) return new ReturnCode(-2, "已退会");
            ReturnCode rc = DataSource.Execute("Update Register_CompanyMember_Status Set Status=7,QuitDate=getdate(),QuitRemark=@Remark Where ID=@ID", pl);
            if (rc.Code == ReturnCode.Success) rc.Summary = "退会成功";
            return rc;
        }

        /// <summary>会员状态（别名 b）与其申请表（别名 a）按条件（" and b.xxx=..."）查询</summary>
        public DataTable GetCompanyMemberInfo(string where)
        {
            DataTable dt = new DataTable();
            // b drives the join, so a status row with no application still appears, with the a.*
            // columns empty. where is appended after 1=1 and must start with " and".
            DataSource.Query(@"Select a.*,b.ID StatusID,b.MemberID StatusMemberID,b.MemberType,b.CurMemberType,b.Status,b.IsRepresent,b.SubmitDate,b.CheckerDate,b.CheckerRemark
                From Register_CompanyMember_Status b Left Join Register_CompanyMember a On a.StatusID=b.ID Where 1=1 " + where, dt);
            return dt;
        }

        /// <summary>申请的提交日期（yyyy-MM-dd），未提交时为空</summary>
        public string GetSubmitApplyDate(long statusID)
        {
            StatusEntity entity = GetEntity(statusID);
            // A missing row gives an empty string; otherwise the result is whatever StatusEntity
            // produced from SubmitDate.
            return entity == null ? "" : entity.SubmitDate;
        }

        /// <summary>状态记录</summary>
        public StatusEntity GetEntity(long statusID)
        {
            ParameterList pl = new ParameterList();
            pl.addParameter("@ID", statusID);
            DataTable dt = new DataTable();
            DataSource.Query("Select * From Register_CompanyMember_Status Where ID=@ID", pl, dt);
            // Returns null when no row matches, which callers such as GetSubmitApplyDate must
            // check.
            return dt.Rows.Count > 0 ? new StatusEntity(dt.Rows[0]) : null;
        }

        /// <summary>会员类型名称</summary>
        public static string GetMemberTypeName(byte memberType)
        {
            // Only codes 2 to 6 have names; every other value, including 0 and 1, falls through to
            // the non-member name.
            switch (memberType)
            {
                case 2: return "会员单位";
                case 3: return "副会长单位";
                case 4: return "副秘书长单位";
                case 5: return "理事单位";
                case 6: return "常务理事单位";
                default: return "非会员单位";
            }
        }
    }

    /// <summary>会员状态记录</summary>
    public class StatusEntity
    {
        public long ID { get; set; }
        public long MemberID { get; set; }
        public int MemberType { get; set; }
        public int CurMemberType { get; set; }
        public int Status { get; set; }
        public int IsRepresent { get; set; }
        public string SubmitDate { get; set; }
        public string CheckerDate { get; set; }
        public string CheckerRemark { get; set; }

        public StatusEntity()
        {
        }

        /// <summary>
        /// Expects a row that has every column read here, as Select * on the status table gives. A
        /// missing column throws from the DataRow indexer.
        /// </summary>
        public StatusEntity(DataRow r)
        {
            ID = PublicFuction.CNullToInt64(r["ID"]);
            MemberID = PublicFuction.CNullToInt64(r["MemberID"]);
            MemberType = PublicFuction.CNullToInt(r["MemberType"]);
            CurMemberType = PublicFuction.CNullToInt(r["CurMemberType"]);
            Status = PublicFuction.CNullToInt(r["Status"]);
            IsRepresent = PublicFuction.CNullToInt(r["IsRepresent"]);
            SubmitDate = PublicFuction.CNullToDateString(r["SubmitDate"]);
            CheckerDate = PublicFuction.CNullToDateString(r["CheckerDate"]);
            CheckerRemark = PublicFuction.CNullToStr(r["CheckerRemark"]);
        }
    }
}
