/*
 * Keeps a member's entry for an activity in two tables: one row in Register_WebResourceActivity
 * holds the member, the activity and the report status, and one row in the subclass's own table is
 * joined to it through WebResourceActivityID. Every read starts from SelectSql, so callers add
 * conditions that begin with And. Save inserts the status row first and then the detail row that
 * points at its new identity. On edit it updates the detail columns and then rewrites the status.
 * Member edits and every Delete refuse entries whose status is 2, 3 or 5. IntegrityActivity and
 * ThemeActivity hang further child rows off the detail row's ID.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using COSystemLib;
using COSystemLib.Base;

namespace RegisterManager.Activity
{
    /// <summary>
    /// 会员参加活动的申报表（评优申报等）的公共操作：申报表 TableName 的每条记录挂在一条会员活动申报
    /// （Register_WebResourceActivity：ResourceID 活动，MemberID 会员，Status 状态）上，以 WebResourceActivityID 关联。
    /// 上报状态：1 未上报，2 已上报待初审，3 待资料审核，4 初审未通过，5 审核通过，6 资料审核未通过。
    /// </summary>
    public class ActivityBase
    {
        /// <summary>
        /// Name of the detail table. It is concatenated into every SQL statement, so it must name a
        /// real table whose rows carry ID, WebResourceActivityID, MemberID and CreateDate.
        /// </summary>
        public string TableName { get; private set; }

        public ActivityBase(string tableName)
        {
            TableName = tableName;
        }

        /// <summary>
        /// A is the detail row and B the status row it belongs to; the inner join means detail rows
        /// without one are never returned. C is the activity resource, and the left join still
        /// yields the row, with null Title and TypeID, when the resource is missing. B.CreateDate
        /// is renamed ActivityCreateDate so it does not clash with A.CreateDate. The text ends with
        /// Where 1=1 so any condition can be appended as " And ...".
        /// </summary>
        protected virtual string SelectSql
        {
            get
            {
                return "Select A.*,B.MemberID,B.ResourceID,B.Status,B.AuditRemark,B.EndAuditRemark,B.CreateDate As ActivityCreateDate,C.Title,C.TypeID From " + TableName +
                    " A Inner Join Register_WebResourceActivity B On A.WebResourceActivityID=B.ID Left Join WEB_Resource C On B.ResourceID=C.ID Where 1=1 ";
            }
        }

        /// <summary>按条件取申报，条件以 A 引用申报表、B 引用会员活动申报、C 引用活动（WEB_Resource）</summary>
        public DataTable GetInfoByQurey(string where)
        {
            // The where text is appended as given after Where 1=1, so it must start with And, or
            // be empty to list every entry.
            DataTable dt = new DataTable();
            DataSource.Query(SelectSql + where, dt);
            return dt;
        }

        /// <summary>按会员活动申报 ID 取申报</summary>
        public DataTable GetInfoByResourceActivityID(string webResourceActivityId)
        {
            // The string ID is converted to a 64-bit number before binding, so the filter is
            // numeric.
            ParameterList pl = new ParameterList();
            pl.addParameter("@ID", PublicFuction.CNullToInt64(webResourceActivityId));
            DataTable dt = new DataTable();
            DataSource.Query(SelectSql + " And A.WebResourceActivityID=@ID", pl, dt);
            return dt;
        }

        /// <summary>按会员活动申报 ID 取申报（同 GetInfoByResourceActivityID）</summary>
        public DataTable GetByResourceId(string webResourceActivityId)
        {
            return GetInfoByResourceActivityID(webResourceActivityId);
        }

        /// <summary>按申报表 ID 取申报</summary>
        public DataTable GetInfoByID(string id)
        {
            // Same as the lookup above, but it filters on the detail table's own ID instead of the
            // link column.
            ParameterList pl = new ParameterList();
            pl.addParameter("@ID", PublicFuction.CNullToInt64(id));
            DataTable dt = new DataTable();
            DataSource.Query(SelectSql + " And A.ID=@ID", pl, dt);
            return dt;
        }

        /// <summary>把 ht 中与表列同名的值写进参数列表，返回写入的列</summary>
        protected static List<string> Columns(string table, Hashtable ht, ParameterList pl, params string[] skip)
        {
            // Top 0 returns no rows but fills the DataTable with the table's columns and their
            // .NET types, which is all this helper reads.
            DataTable schema = new DataTable();
            DataSource.Query("Select Top 0 * From " + table, schema);
            List<string> cols = new List<string>();
            foreach (DictionaryEntry de in ht)
            {
                string key = PublicFuction.CNullToStr(de.Key);
                // Keys that are not columns of the table are dropped, and so are the names in
                // skip, compared ignoring case. DataColumnCollection.Contains and its indexer also
                // ignore case, so a key "title" matches a column "Title".
                if (!schema.Columns.Contains(key) || Array.Exists(skip, s => string.Equals(s, key, StringComparison.OrdinalIgnoreCase))) continue;
                DataColumn dc = schema.Columns[key];
                object v = de.Value;
                // A blank string for a non-string column becomes null, so an empty date or number
                // field is written as NULL instead of as text. Blank strings stay as they are for
                // text columns.
                if (v is string && ((string)v).Trim().Length == 0 && dc.DataType != typeof(string)) v = null;
                // The column's own spelling is used for both the list entry and the parameter
                // name. SQL built from cols therefore always matches the parameters added here,
                // whatever order the Hashtable enumerates in.
                cols.Add(dc.ColumnName);
                pl.addParameter("@" + dc.ColumnName, v);
            }
            return cols;
        }

        /// <summary>
        /// 保存申报：id 小于 1 时为会员 memberId 在活动 ht["ResourceID"] 下新建会员活动申报与申报记录，否则修改（会员只能改自己的）；
        /// 只写申报表中存在的列，ht["Status"] 写到会员活动申报上。id 返回申报表 ID。
        /// </summary>
        public virtual ReturnCode Save(Hashtable ht, ref long id, long memberId)
        {
            ParameterList pl = new ParameterList();
            // These four columns are excluded from the caller's values because Save sets them
            // itself below.
            List<string> cols = Columns(TableName, ht, pl, "ID", "WebResourceActivityID", "MemberID", "CreateDate");
            pl.addParameter("@MemberID", memberId);
            pl.addParameter("@Now", SqlDbType.DateTime, 8, DateTime.Now);
            // Status defaults to 1: any value that converts below 1 is stored as 1, while 2 stays
            // 2. The edit path also rewrites Status, so a save that omits it puts the entry back
            // to 1.
            int status = PublicFuction.CNullToInt(ht["Status"]);
            pl.addParameter("@Status", status < 1 ? 1 : status);
            ReturnCode rc;
            if (id < 1)
            {
                // The activity ID is read under either key spelling because Hashtable keys are
                // case-sensitive.
                long resourceId = PublicFuction.CNullToInt64(ht["ResourceID"] ?? ht["resourceId"]);
                // A new entry needs both a positive activity and a positive member, so a call with
                // memberId 0 cannot create one.
                if (resourceId < 1 || memberId < 1) return new ReturnCode(-1, "请从活动进入申报");
                pl.addParameter("@ResourceID", resourceId);
                DataTable exist = new DataTable();
                // Each member has one entry per activity. Any detail row linked to a status row
                // with the same ResourceID and MemberID blocks the insert with -9010.
                DataSource.Query("Select A.ID From " + TableName + " A Inner Join Register_WebResourceActivity B On A.WebResourceActivityID=B.ID Where B.ResourceID=@ResourceID And B.MemberID=@MemberID", pl, exist);
                if (exist.Rows.Count > 0) return new ReturnCode(-9010, "已经申报过该活动");
                DataTable dt = new DataTable();
                // The status row is inserted first, and SCOPE_IDENTITY in the same batch returns
                // its new ID for the detail row to reference.
                rc = DataSource.Query("Insert Into Register_WebResourceActivity(ResourceID,MemberID,Status,CreateDate) Values(@ResourceID,@MemberID,@Status,@Now) Select SCOPE_IDENTITY() As ID", pl, dt);
                if (rc.Code < 0 || dt.Rows.Count == 0) return rc;
                pl.addParameter("@WebResourceActivityID", PublicFuction.CNullToInt64(dt.Rows[0]["ID"]));
                dt = new DataTable();
                // The column list and the value list are built from the same cols in the same
                // order. When the caller supplies no columns, only the three fixed values are
                // inserted.
                rc = DataSource.Query("Insert Into " + TableName + "(WebResourceActivityID,MemberID,CreateDate" + (cols.Count > 0 ? "," + string.Join(",", cols) : "") +
                    ") Values(@WebResourceActivityID,@MemberID,@Now" + (cols.Count > 0 ? ",@" + string.Join(",@", cols) : "") + ") Select SCOPE_IDENTITY() As ID", pl, dt);
                // The detail row's new ID is written back to id only when the insert succeeded and
                // returned a row. Otherwise id keeps the caller's value.
                if (rc.Code >= 0 && dt.Rows.Count > 0) id = PublicFuction.CNullToInt64(dt.Rows[0]["ID"]);
                return rc;
            }
            pl.addParameter("@ID", id);
            // A positive memberId restricts the lookup to that member's rows, so another member's
            // entry reads as not found. A memberId of 0 or less skips the ownership filter.
            string own = memberId > 0 ? " And B.MemberID=@MemberID" : "";
            DataTable cur = new DataTable();
            DataSource.Query("Select A.WebResourceActivityID,B.Status From " + TableName + " A Inner Join Register_WebResourceActivity B On A.WebResourceActivityID=B.ID Where A.ID=@ID" + own, pl, cur);
            if (cur.Rows.Count == 0) return new ReturnCode(-1, "申报不存在");
            int curStatus = PublicFuction.CNullToInt(cur.Rows[0]["Status"]);
            // Only member saves are blocked for statuses 2, 3 and 5. A call with memberId 0 or
            // less can still edit and change the status.
            if (memberId > 0 && (curStatus == 2 || curStatus == 3 || curStatus == 5)) return new ReturnCode(-1, "申报已上报，不能修改");
            pl.addParameter("@WebResourceActivityID", PublicFuction.CNullToInt64(cur.Rows[0]["WebResourceActivityID"]));
            // With no writable columns the detail row is left alone and only the status is
            // updated.
            if (cols.Count > 0)
            {
                rc = DataSource.Execute("Update " + TableName + " Set " + string.Join(",", cols.ConvertAll(c => c + "=@" + c)) + " Where ID=@ID", pl);
                if (rc.Code < 0) return rc;
            }
            // The status row is reached through the link read above, not through the caller's id.
            return DataSource.Execute("Update Register_WebResourceActivity Set Status=@Status Where ID=@WebResourceActivityID", pl);
        }

        /// <summary>删除会员活动申报（ID）及其申报记录；已上报（2、3、5）的不能删除</summary>
        public virtual ReturnCode Delete(string webResourceActivityId)
        {
            ParameterList pl = new ParameterList();
            // webResourceActivityId is the status row's ID, not the detail ID that Save returns.
            pl.addParameter("@ID", PublicFuction.CNullToInt64(webResourceActivityId));
            DataTable cur = new DataTable();
            DataSource.Query("Select Status From Register_WebResourceActivity Where ID=@ID", pl, cur);
            if (cur.Rows.Count == 0) return new ReturnCode(-1, "申报不存在");
            int status = PublicFuction.CNullToInt(cur.Rows[0]["Status"]);
            // This check has no member filter, so it blocks every caller for statuses 2, 3 and 5.
            if (status == 2 || status == 3 || status == 5) return new ReturnCode(-1, "申报已上报，不能删除");
            // Detail rows are deleted before the status row they point to, in one batch sharing
            // @ID.
            return DataSource.Execute("Delete From " + TableName + " Where WebResourceActivityID=@ID\nDelete From Register_WebResourceActivity Where ID=@ID", pl);
        }
    }

    /// <summary>优秀住宅小区申报</summary>
    public class AdvancedCommunity : ActivityBase
    {
        /// <summary>
        /// Only supplies the table name; all behaviour comes from ActivityBase, as in the three
        /// classes that follow.
        /// </summary>
        public AdvancedCommunity(string tableName) : base(tableName) { }
    }

    /// <summary>优秀大厦、工业区申报</summary>
    public class AdvancedGarden : ActivityBase
    {
        public AdvancedGarden(string tableName) : base(tableName) { }
    }

    /// <summary>优秀项目经理申报</summary>
    public class AdvancedManager : ActivityBase
    {
        public AdvancedManager(string tableName) : base(tableName) { }
    }

    /// <summary>优秀服务能手申报</summary>
    public class AdvancedServicer : ActivityBase
    {
        public AdvancedServicer(string tableName) : base(tableName) { }
    }

    /// <summary>
    /// 诚信承诺申报，带荣誉（Register_IntegrityHonor）与项目（Register_IntegrityProject），
    /// 会员可把一次申报留作下次填写的参考（Register_IntegrityHistory）
    /// </summary>
    public class IntegrityActivity : ActivityBase
    {
        public IntegrityActivity(string tableName) : base(tableName) { }

        /// <summary>保存申报（同 Save），返回申报表 ID</summary>
        public ReturnCode NewSave(Hashtable ht, ref long id, long memberId)
        {
            return Save(ht, ref id, memberId);
        }

        /// <summary>会员最近一次申报（条件以 A 引用申报表、B 引用会员活动申报）</summary>
        public DataTable GetOldInfo(string where)
        {
            DataTable dt = new DataTable();
            // Rows are sorted newest first by the status row's creation time, then by detail ID
            // for entries created at the same moment, so the first row is the latest. The where
            // text must begin with And because the Order By is appended after it.
            DataSource.Query(SelectSql + where + " Order By B.CreateDate Desc,A.ID Desc", dt);
            return dt;
        }

        /// <summary>记下会员留作参考的申报</summary>
        public ReturnCode SetMemberHistory(long memberId, long integrityId)
        {
            ParameterList pl = new ParameterList();
            pl.addParameter("@MemberID", memberId);
            pl.addParameter("@IntegrityID", integrityId);
            pl.addParameter("@Now", SqlDbType.DateTime, 8, DateTime.Now);
            // The delete and insert run in one batch, so a member keeps at most one reference
            // entry and setting a new one replaces the old.
            return DataSource.Execute("Delete From Register_IntegrityHistory Where MemberID=@MemberID\nInsert Into Register_IntegrityHistory(MemberID,IntegrityID,CreateDate) Values(@MemberID,@IntegrityID,@Now)", pl);
        }

        /// <summary>会员留作参考的申报</summary>
        public DataTable GetMemberHistory(long memberId)
        {
            ParameterList pl = new ParameterList();
            pl.addParameter("@MemberID", memberId);
            DataTable dt = new DataTable();
            // integrityId is the detail table's ID, so it is matched against A.ID.
            DataSource.Query(SelectSql + " And A.ID In(Select IntegrityID From Register_IntegrityHistory Where MemberID=@MemberID)", pl, dt);
            return dt;
        }

        /// <summary>保存一条荣誉或项目（table 为 Register_IntegrityHonor 或 Register_IntegrityProject）：ht["id"] 大于 0 时修改，否则新增到 ht["IntegrityID"] 下</summary>
        public ReturnCode SaveHonorAndProject(Hashtable ht, string table, ref long id)
        {
            // Only the two child tables are accepted because the name is placed directly into the
            // SQL text.
            if (table != "Register_IntegrityHonor" && table != "Register_IntegrityProject") return new ReturnCode(-1, "表名有误");
            ParameterList pl = new ParameterList();
            // ID and IntegrityID never become written columns. The row ID is read from ht below,
            // and the parent link is set only on insert.
            List<string> cols = Columns(table, ht, pl, "ID", "IntegrityID");
            // The row ID may arrive as "id" or "ID". A positive value means update and is also
            // returned through id.
            long rowId = PublicFuction.CNullToInt64(ht["id"] ?? ht["ID"]);
            if (rowId > 0)
            {
                id = rowId;
                pl.addParameter("@ID", rowId);
                // When there is nothing to update, success is returned without a database call.
                if (cols.Count == 0) return new ReturnCode(ReturnCode.Success, string.Empty);
                return DataSource.Execute("Update " + table + " Set " + string.Join(",", cols.ConvertAll(c => c + "=@" + c)) + " Where ID=@ID", pl);
            }
            // A new honor or project needs a saved parent declaration; IntegrityID is the detail
            // table's ID.
            long integrityId = PublicFuction.CNullToInt64(ht["IntegrityID"]);
            if (integrityId < 1) return new ReturnCode(-1, "请先保存诚信承诺申报");
            pl.addParameter("@IntegrityID", integrityId);
            DataTable dt = new DataTable();
            ReturnCode rc = DataSource.Query("Insert Into " + table + "(IntegrityID" + (cols.Count > 0 ? "," + string.Join(",", cols) : "") +
                ") Values(@IntegrityID" + (cols.Count > 0 ? ",@" + string.Join(",@", cols) : "") + ") Select SCOPE_IDENTITY() As ID", pl, dt);
            if (rc.Code >= 0 && dt.Rows.Count > 0) id = PublicFuction.CNullToInt64(dt.Rows[0]["ID"]);
            return rc;
        }

        public ReturnCode DelHonor(string id)
        {
            ParameterList pl = new ParameterList();
            pl.addParameter("@ID", PublicFuction.CNullToInt64(id));
            return DataSource.Execute("Delete From Register_IntegrityHonor Where ID=@ID", pl);
        }

        public ReturnCode DelProject(string id)
        {
            ParameterList pl = new ParameterList();
            pl.addParameter("@ID", PublicFuction.CNullToInt64(id));
            return DataSource.Execute("Delete From Register_IntegrityProject Where ID=@ID", pl);
        }

        /// <summary>申报的荣誉（表 0）与项目（表 1）</summary>
        public DataSet GetHonorAndProjectByIntegrityID(string integrityId)
        {
            ParameterList pl = new ParameterList();
            // One parameter list serves both queries. Each table is filled separately and added in
            // order, so Tables[0] (named Honor) and Tables[1] (named Project) are always present,
            // and are empty when nothing matches.
            pl.addParameter("@IntegrityID", PublicFuction.CNullToInt64(integrityId));
            DataSet ds = new DataSet();
            DataTable honor = new DataTable("Honor"), project = new DataTable("Project");
            DataSource.Query("Select * From Register_IntegrityHonor Where IntegrityID=@IntegrityID Order By ID", pl, honor);
            DataSource.Query("Select * From Register_IntegrityProject Where IntegrityID=@IntegrityID Order By ID", pl, project);
            ds.Tables.Add(honor);
            ds.Tables.Add(project);
            return ds;
        }
    }

    /// <summary>主题活动申报，带活动明细（Register_ThemeActivityItem）</summary>
    public class ThemeActivity : ActivityBase
    {
        public ThemeActivity(string tableName) : base(tableName) { }

        /// <summary>保存主题活动申报（同 Save）</summary>
        public ReturnCode SaveTheme(Hashtable ht, ref long id, long memberId)
        {
            return Save(ht, ref id, memberId);
        }

        /// <summary>保存一条活动明细：itemId 小于 1 时新增到 ht["ThemeActivityID"]（或 ht["ID"]）下</summary>
        public ReturnCode SaveItem(Hashtable ht, ref long itemId)
        {
            ParameterList pl = new ParameterList();
            // ID and ThemeActivityID are never written as columns. ht["ID"] is read only as a
            // fallback parent ID when inserting.
            List<string> cols = Columns("Register_ThemeActivityItem", ht, pl, "ID", "ThemeActivityID");
            // A positive itemId updates that row. Otherwise a new row is added under the parent,
            // and its ID is returned in itemId.
            if (itemId > 0)
            {
                pl.addParameter("@ID", itemId);
                if (cols.Count == 0) return new ReturnCode(ReturnCode.Success, string.Empty);
                return DataSource.Execute("Update Register_ThemeActivityItem Set " + string.Join(",", cols.ConvertAll(c => c + "=@" + c)) + " Where ID=@ID", pl);
            }
            long themeId = PublicFuction.CNullToInt64(ht["ThemeActivityID"] ?? ht["ID"]);
            if (themeId < 1) return new ReturnCode(-1, "请先保存主题活动申报");
            pl.addParameter("@ThemeActivityID", themeId);
            DataTable dt = new DataTable();
            ReturnCode rc = DataSource.Query("Insert Into Register_ThemeActivityItem(ThemeActivityID" + (cols.Count > 0 ? "," + string.Join(",", cols) : "") +
                ") Values(@ThemeActivityID" + (cols.Count > 0 ? ",@" + string.Join(",@", cols) : "") + ") Select SCOPE_IDENTITY() As ID", pl, dt);
            if (rc.Code >= 0 && dt.Rows.Count > 0) itemId = PublicFuction.CNullToInt64(dt.Rows[0]["ID"]);
            return rc;
        }

        /// <summary>主题活动申报的明细</summary>
        public DataTable GetActivityItem(string themeActivityId)
        {
            ParameterList pl = new ParameterList();
            pl.addParameter("@ID", PublicFuction.CNullToInt64(themeActivityId));
            DataTable dt = new DataTable();
            DataSource.Query("Select * From Register_ThemeActivityItem Where ThemeActivityID=@ID Order By ID", pl, dt);
            return dt;
        }

        /// <summary>删除申报及其明细</summary>
        public override ReturnCode Delete(string webResourceActivityId)
        {
            ParameterList pl = new ParameterList();
            pl.addParameter("@ID", PublicFuction.CNullToInt64(webResourceActivityId));
            DataTable cur = new DataTable();
            // The detail IDs are read before the base delete, because afterwards the rows are gone
            // and the items could no longer be matched.
            DataSource.Query("Select ID From " + TableName + " Where WebResourceActivityID=@ID", pl, cur);
            ReturnCode rc = base.Delete(webResourceActivityId);
            // Items are removed only when the base delete succeeded, which it does not for
            // reported entries. One statement runs per detail row, and their results do not change
            // the returned code.
            if (rc.Code >= 0)
                foreach (DataRow r in cur.Rows)
                {
                    ParameterList pi = new ParameterList();
                    pi.addParameter("@ThemeActivityID", r["ID"]);
                    DataSource.Execute("Delete From Register_ThemeActivityItem Where ThemeActivityID=@ThemeActivityID", pi);
                }
            return rc;
        }
    }
}
