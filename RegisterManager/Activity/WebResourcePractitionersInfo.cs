/*
 * Reads and saves practitioner statistics submissions. Each submission has one header row,
 * identified by member and statistics activity, and two detail rows, one for the current period
 * and one for the previous period. Save creates or updates the header and then calls SaveDetail
 * twice. SaveDetail finds the detail columns from the table schema and pulls their values from
 * form fields named column plus suffix. Members may change only their own unsubmitted headers,
 * while a back-office editor may change any header. The read methods return the header, its
 * details, or a member's submitted current-period rows.
 */
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Data;
using COSystemLib;
using COSystemLib.Base;

namespace RegisterManager.Activity
{
    /// <summary>
    /// 从业人员统计填报（Register_WebResourcePractitionersInfo）：会员在统计活动（ResourceID）下的一次填报，
    /// Status 0 暂存，1 已提交
    /// </summary>
    public class WebResourcePractitionersInfo
    {
        /// <summary>
        /// The trailing Where 1=1 lets each reader append " And ..." conditions. C.Title is null
        /// when the activity no longer exists.
        /// </summary>
        private const string SelectSql = "Select A.*,C.Title From Register_WebResourcePractitionersInfo A Left Join WEB_Resource C On A.ResourceID=C.ID Where 1=1 ";

        /// <summary>会员在某统计活动下的填报</summary>
        public DataTable GetWebResourcePractitionersInfo(string memberID, string resourceID)
        {
            ParameterList pl = new ParameterList();
            pl.addParameter("@MemberID", PublicFuction.CNullToInt64(memberID));
            pl.addParameter("@ResourceID", PublicFuction.CNullToInt64(resourceID));
            DataTable dt = new DataTable();
            // Save refuses a second submission for the same member and resource, so this normally
            // yields at most one row.
            DataSource.Query(SelectSql + " And A.MemberID=@MemberID And A.ResourceID=@ResourceID", pl, dt);
            return dt;
        }

        /// <summary>按 ID 取填报</summary>
        public DataTable GetWebResourcePractitionersInfo(string id)
        {
            ParameterList pl = new ParameterList();
            pl.addParameter("@ID", PublicFuction.CNullToInt64(id));
            DataTable dt = new DataTable();
            DataSource.Query(SelectSql + " And A.ID=@ID", pl, dt);
            return dt;
        }

        /// <summary>会员的填报（条件以 a 引用填报表、b 引用统计活动 WEB_Resource），最新的在前</summary>
        public DataTable GetWebResourcePractitionersInfoList(string memberID, string where)
        {
            ParameterList pl = new ParameterList();
            pl.addParameter("@MemberID", PublicFuction.CNullToInt64(memberID));
            DataTable dt = new DataTable();
            // The caller's fragment sits between the member filter and the Order By, so it must
            // begin with And and use the aliases a and b.
            DataSource.Query("Select a.*,b.Title,b.TypeID From Register_WebResourcePractitionersInfo a Left Join WEB_Resource b On a.ResourceID=b.ID Where a.MemberID=@MemberID " + where + " Order By a.CreateDate Desc", pl, dt);
            return dt;
        }
    }

    /// <summary>
    /// 从业人员统计的明细（Register_WebResourcePractitionersInfoDetail）：每次填报两行，PeriodType 0 本期（本年度/本季度），1 上期（上年度/上季度）。
    /// 表单字段为“列名_序号”：_0、_2 为本期，_1、_3 为上期
    /// </summary>
    public class WebResourcePractitionersInfoDetail
    {
        /// <summary>
        /// These are the header columns copied from the form. Only fields present in the form are
        /// written, so fields left out keep their stored values on update.
        /// </summary>
        private static readonly string[] InfoColumns = { "InfoContactName", "JobTitle", "ContactNumber", "CompanyInfoFile" };

        /// <summary>
        /// 保存填报与两行明细：id 为空时会员 userID 在 form["resourceID"] 下新建，否则修改（editUserID 为后台修改人，会员只能改自己暂存的）；
        /// status 0 暂存、1 提交，-1 保持原状态。id 返回填报 ID
        /// </summary>
        public ReturnCode Save(NameValueCollection form, ref string id, int status, string userID, string editUserID)
        {
            long infoId = PublicFuction.CNullToInt64(id);
            // An explicit id takes precedence over form["id"]. A value below 1 from both sources
            // means a new submission.
            if (infoId < 1) infoId = PublicFuction.CNullToInt64(form["id"]);
            ParameterList pl = new ParameterList();
            List<string> cols = new List<string>();
            foreach (string c in InfoColumns)
                if (form[c] != null) { cols.Add(c); pl.addParameter("@" + c, form[c]); }
            // The same @Now value fills CreateDate on insert and UpdateDate on update.
            pl.addParameter("@Now", SqlDbType.DateTime, 8, DateTime.Now);
            pl.addParameter("@Status", status);
            ReturnCode rc;
            if (infoId < 1)
            {
                long member = PublicFuction.CNullToInt64(userID), resourceId = PublicFuction.CNullToInt64(form["resourceID"]);
                // A new submission needs both a positive member ID and a positive resource ID.
                if (member < 1 || resourceId < 1) return new ReturnCode(-1, "请从统计活动进入填报");
                pl.addParameter("@MemberID", member);
                pl.addParameter("@ResourceID", resourceId);
                DataTable exist = new DataTable();
                DataSource.Query("Select ID From Register_WebResourcePractitionersInfo Where MemberID=@MemberID And ResourceID=@ResourceID", pl, exist);
                // Allows only one submission per member and resource.
                if (exist.Rows.Count > 0) return new ReturnCode(-1, "已经填报过");
                DataTable dt = new DataTable();
                // The insert and SCOPE_IDENTITY() run in one batch, which returns the new ID. For
                // example, with InfoContactName and JobTitle present, the statement is
                // "...CreateDate,InfoContactName,JobTitle)
                // Values(...,@Now,@InfoContactName,@JobTitle)".
                rc = DataSource.Query("Insert Into Register_WebResourcePractitionersInfo(MemberID,ResourceID,Status,CreateDate" + (cols.Count > 0 ? "," + string.Join(",", cols) : "") +
                    ") Values(@MemberID,@ResourceID,@Status,@Now" + (cols.Count > 0 ? ",@" + string.Join(",@", cols) : "") + ") Select SCOPE_IDENTITY() As ID", pl, dt);
                // Returns before any detail rows are written when the insert fails or no ID row
                // comes back.
                if (rc.Code < 0 || dt.Rows.Count == 0) return rc;
                infoId = PublicFuction.CNullToInt64(dt.Rows[0]["ID"]);
            }
            else
            {
                pl.addParameter("@ID", infoId);
                DataTable cur = new DataTable();
                DataSource.Query("Select MemberID,Status From Register_WebResourcePractitionersInfo Where ID=@ID", pl, cur);
                if (cur.Rows.Count == 0) return new ReturnCode(-1, "填报不存在");
                // The ownership and status check applies only when editUserID is empty. A member
                // is refused when the stored MemberID, as text, differs from userID or when Status
                // is 1. A back-office editor skips this check.
                if (string.IsNullOrEmpty(editUserID) && (PublicFuction.CNullToStr(cur.Rows[0]["MemberID"]) != userID || PublicFuction.CNullToInt(cur.Rows[0]["Status"]) == 1))
                    return new ReturnCode(-1, "填报已提交或不属于本会员，不能修改");
                // The editor's ID is recorded when given; otherwise the member's own ID is
                // recorded.
                pl.addParameter("@UpdateUserID", PublicFuction.CNullToStr(string.IsNullOrEmpty(editUserID) ? userID : editUserID));
                List<string> sets = cols.ConvertAll(c => c + "=@" + c);
                sets.Add("UpdateUserID=@UpdateUserID");
                sets.Add("UpdateDate=@Now");
                // A status of -1 leaves out the Status assignment, so the stored status is kept.
                if (status >= 0) sets.Add("Status=@Status");
                rc = DataSource.Execute("Update Register_WebResourcePractitionersInfo Set " + string.Join(",", sets) + " Where ID=@ID", pl);
                if (rc.Code < 0) return rc;
            }
            // The ID is written back before the details are saved, so the caller gets the header
            // ID even if a detail save then fails.
            id = infoId.ToString();
            rc = SaveDetail(form, infoId, 0, "_0", "_2");
            // The previous-period row is saved only if the current-period save succeeded; by then
            // the header is already stored.
            if (rc.Code >= 0) rc = SaveDetail(form, infoId, 1, "_1", "_3");
            // On success the detail ReturnCode is replaced with a single success message.
            if (rc.Code >= 0) rc = new ReturnCode(ReturnCode.Success, "保存成功");
            return rc;
        }

        /// <summary>
        /// Gets the column list from a Top 0 query, which returns the schema and no rows. It skips
        /// the key columns and binds each other column that appears in the form under one of the
        /// suffixes. A blank value is stored as 0, and any other value is converted to a decimal,
        /// so every detail column is handled as a number.
        /// </summary>
        private static ReturnCode SaveDetail(NameValueCollection form, long infoId, int periodType, params string[] suffixes)
        {
            DataTable schema = new DataTable();
            ReturnCode rc = DataSource.Query("Select Top 0 * From Register_WebResourcePractitionersInfoDetail", schema);
            if (rc.Code < 0) return rc;
            ParameterList pl = new ParameterList();
            pl.addParameter("@InfoID", infoId);
            pl.addParameter("@PeriodType", periodType);
            List<string> cols = new List<string>();
            foreach (DataColumn c in schema.Columns)
            {
                if (c.ColumnName == "ID" || c.ColumnName == "InfoID" || c.ColumnName == "PeriodType") continue;
                string v = null;
                // When several suffixes are present, the last one wins: with both Total_0 and
                // Total_2 in the form, the value of Total_2 is used.
                foreach (string s in suffixes) if (form[c.ColumnName + s] != null) v = form[c.ColumnName + s];
                if (v == null) continue;
                cols.Add(c.ColumnName);
                pl.addParameter("@" + c.ColumnName, string.IsNullOrWhiteSpace(v) ? (object)0 : PublicFuction.CStrToDec(v));
            }
            DataTable exist = new DataTable();
            DataSource.Query("Select ID From Register_WebResourcePractitionersInfoDetail Where InfoID=@InfoID And PeriodType=@PeriodType", pl, exist);
            // An existing row for this period has only its submitted columns updated. When no
            // columns were submitted, the method returns success without running any statement.
            if (exist.Rows.Count > 0)
                return cols.Count == 0 ? new ReturnCode(ReturnCode.Success, "") :
                    DataSource.Execute("Update Register_WebResourcePractitionersInfoDetail Set " + string.Join(",", cols.ConvertAll(c => c + "=@" + c)) + " Where InfoID=@InfoID And PeriodType=@PeriodType", pl);
            // With no submitted columns, the insert still creates the period row, containing only
            // InfoID and PeriodType.
            return DataSource.Execute("Insert Into Register_WebResourcePractitionersInfoDetail(InfoID,PeriodType" + (cols.Count > 0 ? "," + string.Join(",", cols) : "") +
                ") Values(@InfoID,@PeriodType" + (cols.Count > 0 ? ",@" + string.Join(",@", cols) : "") + ")", pl);
        }

        /// <summary>填报的两行明细：本期在前，上期在后</summary>
        public DataTable GetWebResourcePractitionersInfoDetail(string infoId)
        {
            ParameterList pl = new ParameterList();
            pl.addParameter("@InfoID", PublicFuction.CNullToInt64(infoId));
            DataTable dt = new DataTable();
            // Ordering by PeriodType puts the current period (0) first and the previous period (1)
            // second.
            DataSource.Query("Select * From Register_WebResourcePractitionersInfoDetail Where InfoID=@InfoID Order By PeriodType", pl, dt);
            return dt;
        }

        /// <summary>会员已提交填报的本期明细，带统计活动标题</summary>
        public DataTable GetWebResourcePractitionersInfoDetailList(string memberID)
        {
            ParameterList pl = new ParameterList();
            pl.addParameter("@MemberID", PublicFuction.CNullToInt64(memberID));
            DataTable dt = new DataTable();
            // The inner join on PeriodType 0 leaves out submitted headers that have no
            // current-period row. Status=1 limits the result to submitted headers.
            DataSource.Query(@"Select A.ID As InfoID,C.Title,A.CreateDate,D.* From Register_WebResourcePractitionersInfo A
                Inner Join Register_WebResourcePractitionersInfoDetail D On D.InfoID=A.ID And D.PeriodType=0
                Left Join WEB_Resource C On A.ResourceID=C.ID Where A.MemberID=@MemberID And A.Status=1 Order By A.CreateDate Desc", pl, dt);
            return dt;
        }
    }
}
