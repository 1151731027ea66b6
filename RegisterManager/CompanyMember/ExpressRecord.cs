/*
 * Reads the Register_ExpressRecord table for listing, detail and ownership checks. The paged
 * listing runs a count query and then a page query over the same filter. The detail and ownership
 * lookups first pass comma-separated record numbers through IdList, which keeps only numeric
 * entries before they are spliced into an In (...) clause.
 */
using System;
using System.Collections.Generic;
using System.Data;
using COSystemLib;
using COSystemLib.Base;

namespace RegisterManager.CompanyMember
{
    /// <summary>
    /// 协会寄给会员的邮件记录（Register_ExpressRecord：SendDate 寄出日期，ExpressDate 发货日期）
    /// </summary>
    public class ExpressRecord
    {
        /// <summary>按条件（以 " and ..." 开头）分页取寄件记录；pageIndex 从 0 起</summary>
        public DataTable GetOrderExpressRecords(int pageSize, int pageIndex, string condition, string orderBy, out int recordCount)
        {
            // The 1=1 lets condition be appended as-is when it starts with " and ..."; the count
            // query and the page query share this clause, so recordCount matches the filtered
            // rows.
            string from = " From Register_ExpressRecord Where 1=1 " + condition;
            DataTable dtCount = new DataTable();
            DataSource.Query("Select Count(1)" + from, null, dtCount);
            // An empty result table yields 0 rather than an index error.
            recordCount = dtCount.Rows.Count > 0 ? PublicFuction.CNullToInt(dtCount.Rows[0][0]) : 0;
            ParameterList pl = new ParameterList();
            // Rows skipped equal pageSize × pageIndex, so pageSize 20 and pageIndex 2 skip 40 rows
            // and return rows 41–60.
            pl.addParameter("@Skip", pageSize * pageIndex);
            pl.addParameter("@Size", pageSize);
            DataTable dt = new DataTable();
            // When no order is given, ID Desc breaks ties between equal SendDate values so that
            // pages do not overlap. Offset/Fetch needs an Order By in SQL Server.
            DataSource.Query("Select *" + from + " Order By " + (string.IsNullOrEmpty(orderBy) ? "SendDate Desc,ID Desc" : orderBy)
                + " Offset @Skip Rows Fetch Next @Size Rows Only", pl, dt);
            return dt;
        }

        /// <summary>某会员的邮件记录，按寄出日期倒序</summary>
        public DataTable GetExpressRecords(string memberId)
        {
            ParameterList pl = new ParameterList();
            pl.addParameter("@MemberID", PublicFuction.CNullToInt64(memberId));
            DataTable dt = new DataTable();
            DataSource.Query("Select * From Register_ExpressRecord Where MemberID=@MemberID Order By SendDate Desc,ID Desc", pl, dt);
            return dt;
        }

        /// <summary>寄件记录明细，ids 为逗号分隔的记录号</summary>
        public DataTable GetExpressRecordDetail(string ids)
        {
            DataTable dt = new DataTable();
            // When no numeric ids remain, no query runs and the caller gets an empty DataTable
            // with no columns.
            string list = IdList(ids);
            if (list.Length > 0)
                DataSource.Query("Select * From Register_ExpressRecord Where ID In (" + list + ") Order By ID", null, dt);
            return dt;
        }

        /// <summary>制证所的寄件明细（物流公司另名 ExpressName），ids 为逗号分隔的记录号</summary>
        public DataTable GetExRecordDetailZzs(string ids)
        {
            DataTable dt = new DataTable();
            string list = IdList(ids);
            if (list.Length > 0)
                DataSource.Query("Select *,ExpressCompany ExpressName From Register_ExpressRecord Where ID In (" + list + ") Order By ID", null, dt);
            return dt;
        }

        /// <summary>ids（逗号分隔的记录号）中寄给会员 memberId 的记录号，逗号分隔</summary>
        public string GetMemberExpressIDs(string ids, string memberId)
        {
            DataTable dt = new DataTable();
            string list = IdList(ids);
            if (list.Length > 0)
            {
                ParameterList pl = new ParameterList();
                pl.addParameter("@MemberID", PublicFuction.CNullToInt64(memberId));
                // Both the member match and the id list must hold, so ids that belong to other
                // members are dropped from the result.
                DataSource.Query("Select ID From Register_ExpressRecord Where MemberID=@MemberID And ID In (" + list + ") Order By ID", pl, dt);
            }
            // With no valid ids, the loop adds nothing and the method returns an empty string.
            List<string> own = new List<string>();
            foreach (DataRow dr in dt.Rows) own.Add(PublicFuction.CNullToStr(dr["ID"]));
            return string.Join(",", own);
        }

        /// <summary>ids（逗号分隔的记录号）中属于微信用户 weChatId 所对应会员的记录号，逗号分隔</summary>
        public string GetWeChatExpressIDs(string ids, string weChatId)
        {
            DataTable dt = new DataTable();
            string list = IdList(ids);
            // An empty weChatId skips the query, so nothing is reported as owned.
            if (list.Length > 0 && !string.IsNullOrEmpty(weChatId))
            {
                ParameterList pl = new ParameterList();
                pl.addParameter("@WeChatID", weChatId);
                // The join goes through Register_Member to match records by the member's WeChatID.
                DataSource.Query("Select E.ID From Register_ExpressRecord E Inner Join Register_Member M On M.ID=E.MemberID Where M.WeChatID=@WeChatID And E.ID In (" + list + ") Order By E.ID", pl, dt);
            }
            List<string> own = new List<string>();
            foreach (DataRow dr in dt.Rows) own.Add(PublicFuction.CNullToStr(dr["ID"]));
            return string.Join(",", own);
        }

        /// <summary>逗号分隔的号码，只留数字</summary>
        private static string IdList(string ids)
        {
            List<string> list = new List<string>();
            // A null ids value is treated as empty, and empty entries such as those from ",," are
            // removed by the split.
            foreach (string s in (ids ?? string.Empty).Split(new[] { ',' }, StringSplitOptions.RemoveEmptyEntries))
            {
                long n;
                // Each entry is trimmed, parsed and re-formatted, so " 12, x,007" becomes "12,7".
                if (long.TryParse(s.Trim(), out n)) list.Add(n.ToString());
            }
            return string.Join(",", list);
        }
    }
}
