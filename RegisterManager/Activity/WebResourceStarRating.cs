/*
 * Saves and reads star-rating and level-assessment declarations, each of which hangs off a member
 * activity declaration, together with the honor rows attached to them. Each save first writes the
 * declaration row through the inherited Save. It then reads the row back to learn the activity
 * declaration ID and the activity (ResourceID), and replaces that member's honor rows for the
 * activity and rating type with the ones parsed from the form. The read queries join the
 * declaration table (TableName) to Register_WebResourceActivity and WEB_Resource. SelectSql gives
 * the declaration table the alias A, while the …New queries give that alias to the activity
 * declaration. SubSRB separately marks an open declaration as submitted, and the last region
 * serves the public lookup of published rating results.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.Text.RegularExpressions;
using System.Web;
using COSystemLib;
using COSystemLib.Base;

namespace RegisterManager.Activity
{
    /// <summary>
    /// 物业服务星级评定申报（住宅 Register_WebResourceActivity_StarRating_Residential、非住宅 …_NonResidential、综合实力 …_Comprehensive、等级评定 Register_WebResourceActivity_LevelAssessment），
    /// 挂在会员活动申报上；页面以会员活动申报 ID 作为申报的 ID。申报所附荣誉在 Register_WebResourceActivity_StarRating_Honor
    /// （RatingType 1 住宅、2 非住宅、3 等级评定；HonorType 为页面上荣誉表格的序号：1 为 _R_ 或 _C 字段，2 为 _NR_ 或 _P 字段）
    /// </summary>
    public class WebResourceStarRating : ActivityBase
    {
        /// <summary>
        /// tableName is spliced as TableName into every query below, so it must name a declaration
        /// table that has a WebResourceActivityID column.
        /// </summary>
        public WebResourceStarRating(string tableName) : base(tableName) { }

        /// <summary>ID 为会员活动申报 ID，InfoID 为申报表 ID</summary>
        protected override string SelectSql
        {
            get
            {
                // The inner join drops declarations that have no activity declaration, while the
                // left join keeps rows whose activity is gone, with a null Title and TypeID.
                // B.CreateDate is renamed so it cannot clash with a CreateDate column from A.*.
                // The trailing "Where 1=1 " lets callers append conditions that start with " And".
                return "Select B.ID,A.ID As InfoID,A.*,B.ResourceID,B.Status,B.AuditRemark,B.EndAuditRemark,B.CreateDate As ActivityCreateDate,C.Title,C.TypeID From " + TableName +
                    " A Inner Join Register_WebResourceActivity B On A.WebResourceActivityID=B.ID Left Join WEB_Resource C On B.ResourceID=C.ID Where 1=1 ";
            }
        }

        /// <summary>
        /// 保存申报及荣誉：id 为会员活动申报 ID（"0" 或空为新建，返回新建的 ID）；status 为 1 时上报（状态 2），否则暂存（1）。
        /// ratingType 1 住宅、2 非住宅；荣誉取表单中 “序号_R_Honor*”（HonorType 1）与 “序号_NR_Honor*”（HonorType 2）
        /// </summary>
        public ReturnCode SRRSave(Hashtable ht, ref string id, string memberId, int status, int ratingType)
        {
            long member = PublicFuction.CNullToInt64(memberId);
            long resourceId;
            // The declaration must be saved first, because the honors are keyed by the ResourceID
            // read back from it. If it fails, the honors are not touched.
            ReturnCode rc = SaveInfo(ht, ref id, member, status, out resourceId);
            if (rc.Code < 0) return rc;
            // If this step fails, the declaration stays saved and the error code from SaveHonors
            // is returned.
            rc = SaveHonors(ht, resourceId, member, ratingType);
            // On success, any summary from the earlier steps is replaced by a fixed message.
            if (rc.Code >= 0) rc = new ReturnCode(ReturnCode.Success, "保存成功");
            return rc;
        }

        /// <summary>
        /// 综合实力申报（Register_WebResourceActivity_StarRating_Comprehensive）的保存，同 SRRSave 而不带荣誉：
        /// 申报的会员为当前登录会员（Session["WEBUserID"]），memberName 非空时作为申报单位名称（CompanyName）
        /// </summary>
        public ReturnCode SRCSave(Hashtable ht, ref string id, string memberName, int status)
        {
            // Outside a request, or when there is no session, null is passed on instead of reading
            // the session.
            long member = PublicFuction.CNullToInt64(HttpContext.Current == null || HttpContext.Current.Session == null ? null : HttpContext.Current.Session["WEBUserID"]);
            // A non-empty memberName overrides any CompanyName that came in with the form.
            if (!string.IsNullOrEmpty(memberName)) ht["CompanyName"] = memberName;
            long resourceId;
            // This kind of declaration has no honors, so the resourceId that comes back is not
            // used.
            ReturnCode rc = SaveInfo(ht, ref id, member, status, out resourceId);
            if (rc.Code >= 0) rc = new ReturnCode(ReturnCode.Success, "保存成功");
            return rc;
        }

        /// <summary>保存申报表与会员活动申报（status 为 1 时上报，状态 2，否则暂存 1）；id 返回会员活动申报 ID</summary>
        private ReturnCode SaveInfo(Hashtable ht, ref string id, long member, int status, out long resourceId)
        {
            resourceId = 0;
            long infoId = 0;
            // The page knows only the activity declaration ID, so the declaration's own row ID
            // (InfoID) is looked up for it. When id is empty, "0" or not positive, infoId stays 0
            // when it goes to Save.
            if (PublicFuction.CNullToInt64(id) > 0)
            {
                DataTable cur = GetInfoByResourceActivityID(id);
                // An ID that matches no declaration returns -1 before anything is written.
                if (cur.Rows.Count == 0) return new ReturnCode(-1, "申报不存在");
                infoId = PublicFuction.CNullToInt64(cur.Rows[0]["InfoID"]);
            }
            // Hashtable keys are case-sensitive by default, so a lowercase resourceid is copied to
            // ResourceID unless that key is already present.
            if (!ht.ContainsKey("ResourceID") && ht.ContainsKey("resourceid")) ht["ResourceID"] = ht["resourceid"];
            // status 1 stores "2"; any other value, including 0, stores "1".
            ht["Status"] = status == 1 ? "2" : "1";
            ReturnCode rc = Save(ht, ref infoId, member);
            if (rc.Code < 0) return rc;
            // The row is read back so that the caller receives the activity declaration ID and
            // ResourceID, which it does not have for a new declaration.
            DataTable dt = GetInfoByID(infoId.ToString());
            if (dt.Rows.Count == 0) return new ReturnCode(-1, "申报不存在");
            id = PublicFuction.CNullToStr(dt.Rows[0]["ID"]);
            resourceId = PublicFuction.CNullToInt64(dt.Rows[0]["ResourceID"]);
            return rc;
        }

        /// <summary>荣誉字段：住宅/非住宅为 “序号_R_Honor*”“序号_NR_Honor*”，等级评定为 “序号_Honor*_C”“序号_Honor*_P”</summary>
        private static readonly Regex HonorField = new Regex(@"^(\d+)_(?:(R|NR)_Honor([A-Za-z]+)|Honor([A-Za-z]+)_(C|P))$");

        /// <summary>
        /// Rebuilds the honor list for one (ResourceID, MemberID, RatingType): it deletes every row
        /// of every HonorType, then inserts one row for each named honor found in the form.
        /// </summary>
        private static ReturnCode SaveHonors(Hashtable ht, long resourceId, long memberId, int ratingType)
        {
            ParameterList pl = new ParameterList();
            pl.addParameter("@ResourceID", resourceId);
            pl.addParameter("@MemberID", memberId);
            pl.addParameter("@RatingType", ratingType);
            // Deleting first makes each save a full rewrite, so a row removed on the page
            // disappears. The delete is not limited by HonorType, so both tables are cleared
            // together.
            ReturnCode rc = DataSource.Execute("Delete From Register_WebResourceActivity_StarRating_Honor Where ResourceID=@ResourceID And MemberID=@MemberID And RatingType=@RatingType", pl);
            if (rc.Code < 0) return rc;
            // 按“序号+表格”收集一条荣誉的各字段
            Dictionary<string, Hashtable> honors = new Dictionary<string, Hashtable>();
            // HonorField groups: 1 is the row number; 2 (R/NR) with 3 as the field suffix; or 4 as
            // the field suffix with 5 (C/P). For example, "3_R_HonorName" gives key "3_1" and
            // field HonorName, and "2_HonorDate_P" gives key "2_2" and field HonorDate.
            foreach (DictionaryEntry de in ht)
            {
                Match m = HonorField.Match(PublicFuction.CNullToStr(de.Key));
                if (!m.Success) continue;
                // Group 5 succeeds only for the second alternative, the _C/_P form, so this flag
                // picks which groups hold the table and the field suffix.
                bool level = m.Groups[5].Success;
                int honorType = level ? (m.Groups[5].Value == "C" ? 1 : 2) : (m.Groups[2].Value == "R" ? 1 : 2);
                string key = m.Groups[1].Value + "_" + honorType;
                if (!honors.ContainsKey(key)) honors[key] = new Hashtable { { "HonorType", honorType } };
                honors[key]["Honor" + (level ? m.Groups[4].Value : m.Groups[3].Value)] = PublicFuction.CNullToStr(de.Value).Trim();
            }
            // Only these six fields are inserted. Any other suffix the pattern accepts, such as
            // HonorFoo, is collected and then ignored.
            string[] cols = { "HonorName", "HonorLevel", "HonorDate", "HonorScore", "HonorAwardingCompany", "HonorFile" };
            foreach (Hashtable h in honors.Values)
            {
                // A row without a name is skipped, so an empty line on the page creates nothing.
                if (PublicFuction.CNullToStr(h["HonorName"]).Length == 0) continue;
                ParameterList p = new ParameterList();
                p.addParameter("@ResourceID", resourceId);
                p.addParameter("@MemberID", memberId);
                p.addParameter("@RatingType", ratingType);
                p.addParameter("@HonorType", h["HonorType"]);
                foreach (string c in cols)
                {
                    string v = PublicFuction.CNullToStr(h[c]);
                    // Empty values become null, except HonorName, HonorLevel and
                    // HonorAwardingCompany, which keep "". This way an empty date, score or file
                    // goes in as NULL rather than an empty string.
                    p.addParameter("@" + c, v.Length == 0 && c != "HonorName" && c != "HonorLevel" && c != "HonorAwardingCompany" ? null : v);
                }
                // The column list and the parameter names are both built from cols, so they line
                // up: "…,HonorName,HonorLevel,…" pairs with "…,@HonorName,@HonorLevel,…".
                rc = DataSource.Execute("Insert Into Register_WebResourceActivity_StarRating_Honor(ResourceID,MemberID,RatingType,HonorType," + string.Join(",", cols) + ") Values(@ResourceID,@MemberID,@RatingType,@HonorType,@" + string.Join(",@", cols) + ")", p);
                // Processing stops at the first failed insert. Rows already inserted stay, and the
                // earlier delete is not undone.
                if (rc.Code < 0) return rc;
            }
            return new ReturnCode(ReturnCode.Success, "");
        }

        private static DataTable GetHonors(string resourceId, string memberId, int ratingType, int honorType)
        {
            ParameterList pl = new ParameterList();
            pl.addParameter("@ResourceID", PublicFuction.CNullToInt64(resourceId));
            pl.addParameter("@MemberID", PublicFuction.CNullToInt64(memberId));
            pl.addParameter("@RatingType", ratingType);
            pl.addParameter("@HonorType", honorType);
            DataTable dt = new DataTable();
            // Rows come back in ID order, which is the order they were inserted.
            DataSource.Query("Select * From Register_WebResourceActivity_StarRating_Honor Where ResourceID=@ResourceID And MemberID=@MemberID And RatingType=@RatingType And HonorType=@HonorType Order By ID", pl, dt);
            return dt;
        }

        /// <summary>住宅星级申报的荣誉（honorType 1、2）</summary>
        public DataTable GetStarRating_ResidentialHonor(string resourceId, string memberId, int honorType)
        {
            // The rating type is fixed at 1, so rows are found only if SRRSave was called with
            // ratingType 1.
            return GetHonors(resourceId, memberId, 1, honorType);
        }

        /// <summary>非住宅星级申报的荣誉（honorType 1、2）</summary>
        public DataTable GetStarRating_NonResidentialHonor(string resourceId, string memberId, int honorType)
        {
            return GetHonors(resourceId, memberId, 2, honorType);
        }

        /// <summary>等级评定申报的保存（同 SRRSave，荣誉为 “序号_Honor*_C”“序号_Honor*_P”）</summary>
        public ReturnCode SRLSave(Hashtable ht, ref string id, string memberId, int status)
        {
            // Rating type 3 keeps these honors apart from the residential and non-residential
            // ones. The same pattern still accepts the _R_/_NR_ keys as well.
            return SRRSave(ht, ref id, memberId, status, 3);
        }

        /// <summary>以会员活动申报为主（别名 A，ID 为其 ID；S 为申报表，InfoID 为申报表 ID；C 为活动），FileCount 为申报表盖章件（ReportingFile）的文件数</summary>
        private string SelectNewSql
        {
            get
            {
                // FileCount is 0 when no file exists in the ReportingFile group. Unlike SelectSql,
                // the activity CreateDate is not selected here.
                return "Select A.ID,S.ID As InfoID,S.*,A.ResourceID,A.Status,A.AuditRemark,A.EndAuditRemark,C.Title,(Select Count(1) From System_File F Where F.FileID=S.ReportingFile) As FileCount From Register_WebResourceActivity A Inner Join " + TableName +
                    " S On S.WebResourceActivityID=A.ID Left Join WEB_Resource C On A.ResourceID=C.ID Where 1=1 ";
            }
        }

        /// <summary>按条件取申报（条件以 A 引用会员活动申报、S 引用申报表、C 引用活动）</summary>
        public DataTable GetInfoByQureyNew(string where)
        {
            DataTable dt = new DataTable();
            // where is appended after "Where 1=1 " and must start with " And". The newest activity
            // declaration comes first.
            DataSource.Query(SelectNewSql + where + " Order By A.ID Desc", dt);
            return dt;
        }

        /// <summary>同 GetInfoByQureyNew（带申报表盖章件的文件数 FileCount）</summary>
        public DataTable GetSRRInfoByQureyNew(string where)
        {
            return GetInfoByQureyNew(where);
        }

        /// <summary>按会员活动申报 ID 取申报（同 GetInfoByQureyNew 的列）</summary>
        public DataTable GetInfoByResourceActivityIDNew(string webResourceActivityId)
        {
            ParameterList pl = new ParameterList();
            pl.addParameter("@ID", PublicFuction.CNullToInt64(webResourceActivityId));
            DataTable dt = new DataTable();
            DataSource.Query(SelectNewSql + " And A.ID=@ID", pl, dt);
            return dt;
        }

        /// <summary>活动（别名 A 为 WEB_Resource）离截止日期（EndDate）还有的天数 TopDays</summary>
        public DataTable GetTopDays(string where)
        {
            DataTable dt = new DataTable();
            // DateDiff(dd) counts day boundaries from the server's current time to EndDate, so the
            // result is negative once the deadline has passed. For example, a deadline at midnight
            // tonight seen late this evening gives 1. where must start with " And" and use alias
            // A.
            DataSource.Query("Select A.ID,A.EndDate,DateDiff(dd,GETDATE(),A.EndDate) As TopDays From WEB_Resource A Where 1=1 " + where, dt);
            return dt;
        }

        /// <summary>上报等级评定：会员在活动 resourceId 下的申报记下申报表盖章件（reportingFile 为文件组号）并改为已上报（2）；查看方式（type 为 view）下不能上报</summary>
        public ReturnCode SubSRB(string resourceId, string type, string reportingFile, string memberId)
        {
            // The view check comes before any lookup, and it returns the "already submitted"
            // message.
            if (type == "view") return new ReturnCode(-1, "申报已上报，不能修改");
            ParameterList pl = new ParameterList();
            pl.addParameter("@ResourceID", PublicFuction.CNullToInt64(resourceId));
            pl.addParameter("@MemberID", PublicFuction.CNullToInt64(memberId));
            pl.addParameter("@ReportingFile", PublicFuction.CNullToInt64(reportingFile));
            DataTable dt = new DataTable();
            // Finds this member's activity declaration in the activity that has a row in this
            // declaration table and whose status, with null read as 0, is not 2, 3 or 5.
            DataSource.Query("Select A.ID From Register_WebResourceActivity A Inner Join " + TableName + " S On S.WebResourceActivityID=A.ID Where A.ResourceID=@ResourceID And A.MemberID=@MemberID And IsNull(A.Status,0) Not In (2,3,5)", pl, dt);
            if (dt.Rows.Count == 0) return new ReturnCode(-1, "申报不存在或已上报");
            // The ID parameter is added to the same list, so the update batch can use the three
            // earlier parameters as well. Only the first returned row is updated.
            pl.addParameter("@ID", PublicFuction.CNullToInt64(dt.Rows[0][0]));
            // Both statements run in one batch: the stamped file group is stored on the
            // declaration row, then the activity declaration is set to status 2.
            ReturnCode rc = DataSource.Execute("Update " + TableName + " Set ReportingFile=@ReportingFile Where WebResourceActivityID=@ID\nUpdate Register_WebResourceActivity Set Status=2 Where ID=@ID", pl);
            if (rc.Code >= 0) rc = new ReturnCode(ReturnCode.Success, "上报成功");
            return rc;
        }

        /// <summary>等级评定申报（会员活动申报 ID）的荣誉（honorType 1、2）</summary>
        public DataTable GetStarRating_HonorByLevelAssessmentID(string webResourceActivityId, int honorType)
        {
            // Honors are keyed by activity and member, not by declaration, so both are read from
            // the activity declaration. An unknown ID returns an empty table with no columns.
            DataTable cur = Get(webResourceActivityId);
            if (cur.Rows.Count == 0) return new DataTable();
            return GetHonors(PublicFuction.CNullToStr(cur.Rows[0]["ResourceID"]), PublicFuction.CNullToStr(cur.Rows[0]["MemberID"]), 3, honorType);
        }

        private static DataTable Get(string webResourceActivityId)
        {
            ParameterList pl = new ParameterList();
            pl.addParameter("@ID", PublicFuction.CNullToInt64(webResourceActivityId));
            DataTable dt = new DataTable();
            DataSource.Query("Select * From Register_WebResourceActivity Where ID=@ID", pl, dt);
            return dt;
        }

        #region 星级评定结果公示（门户查询）
        /// <summary>评定年度（Register_MemberLevelTitle）：ID、Title</summary>
        public DataTable GetStarRatingTitle()
        {
            DataTable dt = new DataTable();
            // The newest assessment year comes first by OrderID, with ties broken by ID.
            DataSource.Query("Select ID,Title From Register_MemberLevelTitle Order By OrderID Desc,ID Desc", dt);
            return dt;
        }

        /// <summary>
        /// 查询公示的评定结果（Register_MemberLevel）：mode 1 为单位名称完全相同（一个单位的评定），mode 2 为名称包含；
        /// 日期为获得时间的起止，levelType 为评定年度ID，level 为等级名称；空的条件不限
        /// </summary>
        public DataTable GetStarRating(string memberName, string beginDate, string endDate, string levelType, string level, int mode)
        {
            ParameterList pl = new ParameterList();
            // Only records with Status 1 are ever returned.
            string where = " And A.Status=1";
            if (!string.IsNullOrEmpty(memberName))
            {
                where += mode == 1 ? " And A.CompanyName=@Name" : " And A.CompanyName Like @Name";
                pl.addParameter("@Name", mode == 1 ? memberName : "%" + memberName + "%");
            }
            DateTime date;
            // A begin date that cannot be parsed is ignored. A parsed one is inclusive, including
            // its time part if it has one.
            if (DateTime.TryParse(beginDate, out date)) { where += " And A.EvaluateDate>=@Begin"; pl.addParameter("@Begin", date); }
            // The end date is cut to its day and moved to the next midnight, then compared with
            // "<". This way every record on the end day matches, whatever its time.
            if (DateTime.TryParse(endDate, out date)) { where += " And A.EvaluateDate<@End"; pl.addParameter("@End", date.Date.AddDays(1)); }
            if (!string.IsNullOrEmpty(levelType)) { where += " And A.TitleID=@TitleID"; pl.addParameter("@TitleID", PublicFuction.CNullToInt64(levelType)); }
            if (!string.IsNullOrEmpty(level)) { where += " And A.MemberLevel=@Level"; pl.addParameter("@Level", level); }
            DataTable dt = new DataTable();
            // The left join keeps results whose year record is missing, with Title set to null.
            DataSource.Query(@"Select A.*,T.Title From Register_MemberLevel A Left Join Register_MemberLevelTitle T On T.ID=A.TitleID
                Where 1=1" + where + " Order By A.EvaluateDate Desc,A.ID Desc", pl, dt);
            return dt;
        }
        #endregion
    }
}
