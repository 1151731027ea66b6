/*
 * Reads and reports filings for third-party service organisations, kept in two tables: an
 * organisation row, and business rows linked to it by ThirdPartyID. Lookups take IDs as strings
 * and convert them with CNullToInt64 before binding. The two Sub methods are the only writes. Each
 * stores the System_File ID of the uploaded form, sets Status to 1, stamps SubmitDate, and uses
 * the affected-row count from Execute to tell success apart from a missing row. The EntityFile
 * queries add a FileCount subquery and take raw filter text that refers to the main table as A.
 */
using System;
using System.Data;
using COSystemLib;
using COSystemLib.Base;

namespace RegisterManager.CompanyMember
{
    /// <summary>
    /// 第三方服务机构备案：机构信息（Register_CompanyThirdParty，会员一条）与业务备案（Register_CompanyThirdPartyBusiness，挂在机构上）。
    /// 上报时附申报表盖章扫描件（ReportingFileID 为 System_File.FileID），Status 1 已上报
    /// </summary>
    public class CompanyThirdParty
    {
        /// <summary>按 ID 取机构信息</summary>
        public DataTable GetThirdPartyByID(string id)
        {
            ParameterList pl = new ParameterList();
            pl.addParameter("@ID", PublicFuction.CNullToInt64(id));
            DataTable dt = new DataTable();
            DataSource.Query("Select * From Register_CompanyThirdParty Where ID=@ID", pl, dt);
            return dt;
        }

        /// <summary>会员的机构信息</summary>
        public DataTable GetThirdPartyByMemberID(string memberID)
        {
            ParameterList pl = new ParameterList();
            pl.addParameter("@MemberID", PublicFuction.CNullToInt64(memberID));
            DataTable dt = new DataTable();
            // A member can have several organisation rows; the newest ID comes first, so row 0 is
            // the latest.
            DataSource.Query("Select * From Register_CompanyThirdParty Where MemberID=@MemberID Order By ID Desc", pl, dt);
            return dt;
        }

        /// <summary>按 ID 取业务备案</summary>
        public DataTable GetThirdPartyBusinessByID(string id)
        {
            ParameterList pl = new ParameterList();
            pl.addParameter("@ID", PublicFuction.CNullToInt64(id));
            DataTable dt = new DataTable();
            DataSource.Query("Select * From Register_CompanyThirdPartyBusiness Where ID=@ID", pl, dt);
            return dt;
        }

        /// <summary>机构信息及其申报表附件数 FileCount（条件以 A 引用机构表）</summary>
        public DataTable GetThirdPartyInfoEntityFile(string where)
        {
            DataTable dt = new DataTable();
            // FileCount is 0 when ReportingFileID matches no System_File row, for example before
            // the first upload. where is appended after 1=1, must begin with " and", and refers to
            // the organisation table as A.
            DataSource.Query("Select A.*,(Select Count(1) From System_File F Where F.FileID=A.ReportingFileID) As FileCount From Register_CompanyThirdParty A Where 1=1 " + where + " Order By A.ID Desc", dt);
            return dt;
        }

        /// <summary>业务备案及其申报表附件数 FileCount（条件以 A 引用业务备案表）</summary>
        public DataTable GetThirdPartyBusinessEntityFile(string where)
        {
            DataTable dt = new DataTable();
            // Same as the organisation query, but A here is the business table.
            DataSource.Query("Select A.*,(Select Count(1) From System_File F Where F.FileID=A.ReportingFileID) As FileCount From Register_CompanyThirdPartyBusiness A Where 1=1 " + where + " Order By A.ID Desc", dt);
            return dt;
        }

        /// <summary>上报机构信息：记下申报表附件，状态改为已上报</summary>
        public ReturnCode SubThirdPartyInfo(string id, string reportingFileId)
        {
            ParameterList pl = new ParameterList();
            pl.addParameter("@ID", PublicFuction.CNullToInt64(id));
            pl.addParameter("@ReportingFileID", PublicFuction.CNullToInt64(reportingFileId));
            // The submit time comes from the application server clock, not the database's
            // getdate().
            pl.addParameter("@Now", SqlDbType.DateTime, 8, DateTime.Now);
            ReturnCode rc = DataSource.Execute("Update Register_CompanyThirdParty Set ReportingFileID=@ReportingFileID,Status=1,SubmitDate=@Now Where ID=@ID", pl);
            // Negative codes are database errors and pass through unchanged.
            if (rc.Code < 0) return rc;
            // Here Code carries the affected-row count. 0 means no organisation row has that ID,
            // which is reported as needing the organisation info filled in first.
            return rc.Code > 0 ? new ReturnCode(ReturnCode.Success, "上报成功") : new ReturnCode(-1, "请先填写机构信息");
        }

        /// <summary>上报业务备案：评价单位全称、满意度、评价日期与申报表附件，状态改为已上报</summary>
        public ReturnCode SubThirdPartyBusiness(string id, string evaluateFullName, string evaluateSatisfaction, string evaluateDate, string reportingFileId)
        {
            ParameterList pl = new ParameterList();
            pl.addParameter("@ID", PublicFuction.CNullToInt64(id));
            pl.addParameter("@EvaluateFullName", PublicFuction.CNullToStr(evaluateFullName));
            pl.addParameter("@EvaluateSatisfaction", PublicFuction.CNullToStr(evaluateSatisfaction));
            // An empty or null date is passed as null rather than as an empty string.
            pl.addParameter("@EvaluateDate", string.IsNullOrEmpty(evaluateDate) ? null : evaluateDate);
            pl.addParameter("@ReportingFileID", PublicFuction.CNullToInt64(reportingFileId));
            pl.addParameter("@Now", SqlDbType.DateTime, 8, DateTime.Now);
            ReturnCode rc = DataSource.Execute(@"Update Register_CompanyThirdPartyBusiness Set EvaluateFullName=@EvaluateFullName,EvaluateSatisfaction=@EvaluateSatisfaction,
                EvaluateDate=@EvaluateDate,ReportingFileID=@ReportingFileID,Status=1,SubmitDate=@Now Where ID=@ID", pl);
            if (rc.Code < 0) return rc;
            // As in SubThirdPartyInfo, 0 affected rows means the ID matched nothing.
            return rc.Code > 0 ? new ReturnCode(ReturnCode.Success, "上报成功") : new ReturnCode(-1, "业务备案不存在");
        }

        /// <summary>会员的业务备案，带所属机构名（ThirdPartyName），最新的在前</summary>
        public DataTable GetThirdPartyBusinessByMemberID(string memberID)
        {
            ParameterList pl = new ParameterList();
            pl.addParameter("@MemberID", PublicFuction.CNullToInt64(memberID));
            DataTable dt = new DataTable();
            // The left join keeps a business row whose ThirdPartyID matches no organisation; its
            // ThirdPartyName is then null.
            DataSource.Query("Select A.*,T.WorkCompany As ThirdPartyName From Register_CompanyThirdPartyBusiness A Left Join Register_CompanyThirdParty T On A.ThirdPartyID=T.ID Where A.MemberID=@MemberID Order By A.ID Desc", pl, dt);
            return dt;
        }
    }
}
