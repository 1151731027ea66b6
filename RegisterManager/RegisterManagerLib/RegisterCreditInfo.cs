/*
 * Stores a multi-step credit-rating application across one Register_WebResourceActivity row and
 * its child rows in Register_CreditBasic, Register_CreditProject and Register_CreditEmployee,
 * writing the child rows through SaveRow, which matches posted form fields to table columns.
 * SaveBasic creates the activity with Status 1 on the first save. Later saves, submission and
 * deletion first ask Editable, which passes only while the status is 1. CompleteCredit moves the
 * status from 1 to 2. The query methods append a caller-built condition that starts with "and".
 * GetCheckScore recomputes per-level scores on Register_CompanyDeveloperInfo from a stored
 * procedure and from sums over Register_NegativeInfo.
 */
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Data;
using System.Web;
using COSystemLib;
using COSystemLib.Base;

namespace RegisterManagerLib
{
    /// <summary>
    /// 信用等级申报（四步）：Register_WebResourceActivity 一次申报（Status 见参数 10750001：1 填报中，2 已提交待审核），
    /// Register_CreditBasic 企业基本信息，Register_CreditProject 在管项目，Register_CreditEmployee 人员（EmployeeType 1 管理人员，2 客户）
    /// </summary>
    public class RegisterCreditInfo
    {
        /// <summary>
        /// Returns an empty table that carries only the column names and types, which SaveRow uses
        /// to decide which form fields become parameters.
        /// </summary>
        private static DataTable Columns(string table)
        {
            DataTable schema = new DataTable();
            // "Top 0" returns the schema without reading any rows.
            DataSource.Query("Select Top 0 * From " + table, schema);
            return schema;
        }

        /// <summary>表单中与表列同名的字段写入一行：id 大于 0 修改该行，否则新增；返回行号</summary>
        private static ReturnCode SaveRow(string table, NameValueCollection form, Dictionary<string, object> fixedValues, ref long id)
        {
            DataTable schema = Columns(table);
            ParameterList pl = new ParameterList();
            List<string> cols = new List<string>();
            foreach (DataColumn c in schema.Columns)
            {
                // ID is skipped because the database assigns it on insert and it is only used in
                // the Where clause on update.
                if (c.ColumnName.Equals("ID", StringComparison.OrdinalIgnoreCase)) continue;
                object v;
                // A fixed value takes precedence over a form field of the same name, so a posted
                // WebResourceActivityID cannot move the row to another activity; callers build
                // this dictionary with OrdinalIgnoreCase so it matches column names in any case.
                if (fixedValues.TryGetValue(c.ColumnName, out v)) { }
                else if (form[c.ColumnName] != null)
                {
                    string s = form[c.ColumnName].Trim();
                    // A blank entry becomes NULL for non-string columns and stays "" for string
                    // columns; for example, Capital="" on a decimal column is sent as NULL and
                    // Name=" A " is sent as "A". A column with no form field at all is skipped, so
                    // an update leaves it unchanged.
                    v = s.Length == 0 && c.DataType != typeof(string) ? null : s;
                }
                else continue;
                cols.Add(c.ColumnName);
                pl.addParameter("@" + c.ColumnName, v);
            }
            ReturnCode rc;
            // A positive id updates that row; zero or a negative id inserts a new row.
            if (id > 0)
            {
                pl.addParameter("@ID", id);
                rc = DataSource.Execute("Update " + table + " Set " + string.Join(",", cols.ConvertAll(c => c + "=@" + c)) + " Where ID=@ID", pl);
            }
            else
            {
                DataTable dt = new DataTable();
                rc = DataSource.Query("Insert Into " + table + " (" + string.Join(",", cols) + ") Values (@" + string.Join(",@", cols) + ")\nSelect SCOPE_IDENTITY() NewID", pl, dt);
                if (rc.Code > 0 && dt.Rows.Count > 0) id = PublicFuction.CNullToInt64(dt.Rows[0]["NewID"]);
            }
            // On failure the caller sees the library's Summary text as the Message.
            rc.Message = rc.Code > 0 ? "保存成功" : rc.Summary;
            return rc;
        }

        private static DataTable List(string table, string condition)
        {
            DataTable dt = new DataTable();
            // Each child row is joined to its activity so the pages get status and
            // ActivityMemberID. The condition follows "Where 1=1", so it must begin with "and" and
            // use alias a for the child table and b for the activity.
            DataSource.Query("Select a.*,b.Status status,b.MemberID ActivityMemberID From " + table + " a join Register_WebResourceActivity b on b.ID=a.WebResourceActivityID Where 1=1 " + condition + " Order By a.ID", dt);
            return dt;
        }

        /// <summary>申报是否处于填报中（可修改）</summary>
        public static bool Editable(long activityID)
        {
            ParameterList pl = new ParameterList();
            pl.addParameter("@ID", activityID);
            DataTable dt = new DataTable();
            DataSource.Query("Select Status From Register_WebResourceActivity Where ID=@ID", pl, dt);
            // A missing activity also returns false, which is why callers reply "申报不存在或已提交" for
            // both cases.
            return dt.Rows.Count > 0 && PublicFuction.CNullToInt(dt.Rows[0][0]) == 1;
        }

        /// <summary>后台登录（Session["UserID"]），或申报属于当前登录会员（Session["WEBUserID"]）</summary>
        public bool IsMyCredit(long activityID)
        {
            // HttpContext.Current is null outside a web request, so both checks then fall through
            // to false.
            System.Web.SessionState.HttpSessionState session = HttpContext.Current == null ? null : HttpContext.Current.Session;
            // Any back-office login passes without an ownership check.
            if (session != null && session["UserID"] != null) return true;
            if (session == null || session["WEBUserID"] == null) return false;
            ParameterList pl = new ParameterList();
            pl.addParameter("@ID", activityID);
            pl.addParameter("@MemberID", PublicFuction.CNullToInt64(session["WEBUserID"]));
            DataTable dt = new DataTable();
            // A member passes only when the activity row carries that member's ID.
            DataSource.Query("Select ID From Register_WebResourceActivity Where ID=@ID And MemberID=@MemberID", pl, dt);
            return dt.Rows.Count > 0;
        }

        /// <summary>保存企业基本信息；ID 为申报号，为 0 时新建一次申报（填报中），属于表单 ResourceID 所指的信息采集</summary>
        public ReturnCode SaveBasic(NameValueCollection form, ref long ID)
        {
            // A non-positive ID starts a new application; otherwise the existing one must still be
            // editable.
            if (ID <= 0)
            {
                ParameterList pa = new ParameterList();
                pa.addParameter("@MemberID", PublicFuction.CNullToInt64(HttpContext.Current == null || HttpContext.Current.Session == null ? null : HttpContext.Current.Session["WEBUserID"]));
                pa.addParameter("@Now", SqlDbType.DateTime, 8, DateTime.Now);
                long resourceID = PublicFuction.CNullToInt64(form["ResourceID"]);
                // A missing or non-positive ResourceID is stored as NULL rather than 0.
                pa.addParameter("@ResourceID", resourceID > 0 ? (object)resourceID : null);
                DataTable dt = new DataTable();
                DataSource.Query("Insert Into Register_WebResourceActivity (ResourceID,MemberID,TypeID,Title,Status,CreateDate) Values (@ResourceID,@MemberID,10750,N'信用等级申报',1,@Now)\nSelect SCOPE_IDENTITY() NewID", pa, dt);
                ID = dt.Rows.Count > 0 ? PublicFuction.CNullToInt64(dt.Rows[0]["NewID"]) : 0;
                // If no identity comes back, ID is set to 0 and the method returns before any
                // basic row is written.
                if (ID <= 0) return new ReturnCode(-1, "新建申报失败") { Message = "新建申报失败" };
            }
            else if (!Editable(ID))
                return new ReturnCode(-1, "申报已提交，不能修改") { Message = "申报已提交，不能修改" };
            DataTable basic = getBasicList(" and a.WebResourceActivityID=" + ID);
            // Only the first basic row of the activity is used, so repeat saves update it instead
            // of adding another.
            long basicID = basic.Rows.Count > 0 ? PublicFuction.CNullToInt64(basic.Rows[0]["ID"]) : 0;
            Dictionary<string, object> fixedValues = new Dictionary<string, object>(StringComparer.OrdinalIgnoreCase) { { "WebResourceActivityID", ID } };
            // CreateDate is set only on insert, so later updates keep the first save time.
            if (basicID == 0) fixedValues["CreateDate"] = DateTime.Now;
            return SaveRow("Register_CreditBasic", form, fixedValues, ref basicID);
        }

        /// <summary>保存推荐材料附件</summary>
        public ReturnCode SaveRecommenFile(string recommenFile, long ID)
        {
            ParameterList pl = new ParameterList();
            pl.addParameter("@RecommenFile", recommenFile);
            pl.addParameter("@ID", ID);
            // ID here is the activity number, and the row is matched by WebResourceActivityID
            // rather than by the basic row's own ID.
            ReturnCode rc = DataSource.Execute("Update Register_CreditBasic Set RecommenFile=@RecommenFile Where WebResourceActivityID=@ID", pl);
            rc.Message = rc.Code > 0 ? "保存成功" : rc.Summary;
            return rc;
        }

        public DataTable getBasicList(string condition) { return List("Register_CreditBasic", condition); }

        /// <summary>打印用的企业基本信息：带申报类别名称 CreditTypeName（参数 10750004）；condition 以 and 开头，别名 b 为申报</summary>
        public DataTable getCreditPrint(string condition)
        {
            DataTable dt = new DataTable();
            // The left join keeps basic rows whose CreditType has no parameter entry; their
            // CreditTypeName is then NULL. CreditType is converted to varchar to compare with
            // ParamValueID.
            DataSource.Query(@"Select a.*,t.ParamValueName CreditTypeName,b.Status status,b.MemberID ActivityMemberID From Register_CreditBasic a
                join Register_WebResourceActivity b on b.ID=a.WebResourceActivityID
                left join System_ParamValue t on t.ParamTypeID=10750004 and t.ParamValueID=Convert(varchar(20),a.CreditType) Where 1=1 " + condition, dt);
            return dt;
        }

        /// <summary>保存项目；ID 为项目号（0 新增），申报号取表单 ActivityID</summary>
        public ReturnCode SaveProject(NameValueCollection form, ref long ID)
        {
            // The activity comes from the form's ActivityID, not from ID. ID names the project
            // row, where 0 inserts and a positive value updates.
            long activityID = PublicFuction.CNullToInt64(form["ActivityID"]);
            if (!Editable(activityID)) return new ReturnCode(-1, "申报不存在或已提交") { Message = "申报不存在或已提交" };
            return SaveRow("Register_CreditProject", form, new Dictionary<string, object>(StringComparer.OrdinalIgnoreCase) { { "WebResourceActivityID", activityID } }, ref ID);
        }

        public DataTable getProjectList(string condition) { return List("Register_CreditProject", condition); }

        public ReturnCode delProjectInfo(string condition)
        {
            // The condition starts with "and" and has no table alias, so it refers to the
            // Register_CreditProject columns directly.
            ReturnCode rc = DataSource.Execute("Delete From Register_CreditProject Where 1=1 " + condition);
            rc.Message = rc.Code > 0 ? "删除成功" : rc.Summary;
            return rc;
        }

        /// <summary>保存人员（EmployeeType 1 管理人员，2 客户）；ID 为人员号（0 新增），申报号取表单 ActivityID</summary>
        public ReturnCode SaveEmployee(NameValueCollection form, ref long ID)
        {
            // Same flow as SaveProject, but the row is written to Register_CreditEmployee.
            long activityID = PublicFuction.CNullToInt64(form["ActivityID"]);
            if (!Editable(activityID)) return new ReturnCode(-1, "申报不存在或已提交") { Message = "申报不存在或已提交" };
            return SaveRow("Register_CreditEmployee", form, new Dictionary<string, object>(StringComparer.OrdinalIgnoreCase) { { "WebResourceActivityID", activityID } }, ref ID);
        }

        public DataTable getEmployeeList(string condition) { return List("Register_CreditEmployee", condition); }

        public ReturnCode delEmployeeInfo(string condition)
        {
            // The condition starts with "and" and refers to the Register_CreditEmployee columns
            // directly.
            ReturnCode rc = DataSource.Execute("Delete From Register_CreditEmployee Where 1=1 " + condition);
            rc.Message = rc.Code > 0 ? "删除成功" : rc.Summary;
            return rc;
        }

        /// <summary>完成申报、通知审核：要有基本信息和至少一个项目，申报状态改为已提交待审核（2）</summary>
        public ReturnCode CompleteCredit(long activityID)
        {
            // The checks run in order (editable, then basic info, then at least one project), so
            // the first failure decides the message.
            if (!Editable(activityID)) return new ReturnCode(-1, "申报不存在或已提交") { Message = "申报不存在或已提交" };
            if (getBasicList(" and a.WebResourceActivityID=" + activityID).Rows.Count == 0)
                return new ReturnCode(-1, "请先填写企业基本信息") { Message = "请先填写企业基本信息" };
            if (getProjectList(" and a.WebResourceActivityID=" + activityID).Rows.Count == 0)
                return new ReturnCode(-1, "请至少填写一个在管项目") { Message = "请至少填写一个在管项目" };
            ParameterList pl = new ParameterList();
            pl.addParameter("@ID", activityID);
            // The extra "And Status=1" makes the update a no-op if the status changed after the
            // Editable check, so the status only ever moves from 1 to 2 here.
            ReturnCode rc = DataSource.Execute("Update Register_WebResourceActivity Set Status=2 Where ID=@ID And Status=1", pl);
            rc.Message = rc.Code > 0 ? "已提交，请等待审核" : rc.Summary;
            return rc;
        }
    
        #region 会员的信用等级申报列表
        /// <summary>会员的申报（四步申报，带所属信息采集活动的标题）；condition 以 and 开头，别名 a 为申报</summary>
        public DataTable getCreditList(string condition)
        {
            DataTable dt = new DataTable();
            // Exists limits the list to applications that have saved basic info. The left join
            // keeps rows without a WEB_Resource match, with Title NULL. Bulletin is 1 only for
            // Status 5, and the newest applications come first.
            DataSource.Query(@"Select a.ID,a.ResourceID,a.TypeID,a.Status,a.CreateDate,a.CreRank,a.FinalTotal,r.Title,
                Case When a.Status=5 Then 1 Else 0 End Bulletin
                From Register_WebResourceActivity a left join WEB_Resource r on r.ID=a.ResourceID
                Where Exists (Select 1 From Register_CreditBasic c Where c.WebResourceActivityID=a.ID) " + condition + " Order By a.ID Desc", dt);
            return dt;
        }

        /// <summary>申报在某审核级别的最近一条审核意见（Register_WebResourceActivityCheck）；condition 以 and 开头</summary>
        public DataTable GetTopCheckList(string condition)
        {
            DataTable dt = new DataTable();
            // Top 1 ordered by ID descending returns only the latest check row that matches the
            // condition, or no rows.
            DataSource.Query("Select Top 1 * From Register_WebResourceActivityCheck Where 1=1 " + condition + " Order By ID Desc", dt);
            return dt;
        }

        /// <summary>删除填报中的申报及其基本信息、项目、人员</summary>
        public ReturnCode DelActivityInfo(long activityID)
        {
            if (!Editable(activityID)) return new ReturnCode(-1, "申报不存在或已提交") { Message = "申报不存在或已提交" };
            ParameterList pl = new ParameterList();
            pl.addParameter("@ID", activityID);
            // The child rows are deleted before the activity row, in one batch with the same @ID.
            ReturnCode rc = DataSource.Execute(@"Delete From Register_CreditBasic Where WebResourceActivityID=@ID
                Delete From Register_CreditProject Where WebResourceActivityID=@ID
                Delete From Register_CreditEmployee Where WebResourceActivityID=@ID
                Delete From Register_WebResourceActivity Where ID=@ID", pl);
            rc.Message = rc.Code > 0 ? "删除成功" : rc.Summary;
            return rc;
        }
        #endregion

        #region 优良信息与不良行为（Register_NegativeInfo：Type 1 优良，0 不良）及审核评分
        /// <summary>优良、不良信息，带分值类型名；condition 以 and 开头，别名 a</summary>
        public DataTable QueryNegativeInfo(string condition)
        {
            DataTable dt = new DataTable();
            // The left join keeps rows whose IntegralID matches no score type; their TypeName is
            // then NULL.
            DataSource.Query("Select a.*,t.TypeName From Register_NegativeInfo a left join Register_TypeValue_Integral t on t.TypeCode=a.IntegralID Where 1=1 " + condition + " Order By a.ID", dt);
            return dt;
        }

        /// <summary>申报企业信息；condition 以 and 开头，别名 a</summary>
        public DataTable QueryCompanyInfo(string condition)
        {
            DataTable dt = new DataTable();
            DataSource.Query("Select a.* From Register_CompanyDeveloperInfo a Where 1=1 " + condition, dt);
            return dt;
        }

        /// <summary>申报及其所属的活动（会员）；condition 以 and 开头，别名 a 为申报</summary>
        public DataTable QueryResourceInfo(string condition)
        {
            DataTable dt = new DataTable();
            // The left join also returns developer rows with no activity, where ActivityMemberID
            // and ActivityStatus are NULL.
            DataSource.Query("Select a.*,b.MemberID ActivityMemberID,b.Status ActivityStatus From Register_CompanyDeveloperInfo a left join Register_WebResourceActivity b on b.ID=a.WebResourceActivityID Where 1=1 " + condition, dt);
            return dt;
        }

        /// <summary>分值类型（Register_TypeValue_Integral）；condition 以 and 开头，别名 a</summary>
        public DataTable GetTypeValue(string condition)
        {
            DataTable dt = new DataTable();
            DataSource.Query("Select a.* From Register_TypeValue_Integral a Where 1=1 " + condition + " Order By a.TypeCode", dt);
            return dt;
        }

        /// <summary>某类下的分值类型</summary>
        public DataTable findByParentCode(string parentCode)
        {
            ParameterList pl = new ParameterList();
            pl.addParameter("@ParentTypeCode", PublicFuction.CNullToStr(parentCode));
            DataTable dt = new DataTable();
            // Returns only the direct children of parentCode, ordered by TypeCode.
            DataSource.Query("Select * From Register_TypeValue_Integral Where ParentTypeCode=@ParentTypeCode Order By TypeCode", pl, dt);
            return dt;
        }

        /// <summary>与某分值类型同属一类的分值类型（下拉框的选项）</summary>
        public DataTable findByCode(string typeCode)
        {
            ParameterList pl = new ParameterList();
            pl.addParameter("@TypeCode", PublicFuction.CNullToStr(typeCode));
            DataTable dt = new DataTable();
            // Returns every type that shares the given type's parent, including the type itself.
            // An unknown typeCode gives no rows.
            DataSource.Query(@"Select * From Register_TypeValue_Integral Where ParentTypeCode In
                (Select ParentTypeCode From Register_TypeValue_Integral Where TypeCode=@TypeCode) Order By TypeCode", pl, dt);
            return dt;
        }

        /// <summary>审核结果写到申报的每条优良、不良信息</summary>
        public ReturnCode UpdateExcelentAndNegativeInfoAuditStatus(string status, string developId)
        {
            ParameterList pl = new ParameterList();
            pl.addParameter("@AuditStatus", PublicFuction.CNullToInt(status));
            pl.addParameter("@DevelopID", PublicFuction.CNullToInt64(developId));
            // Every Register_NegativeInfo row of the developer gets the same AuditStatus, whether
            // its Type is 1 or 0.
            return DataSource.Execute("Update Register_NegativeInfo Set AuditStatus=@AuditStatus Where DevelopID=@DevelopID", pl);
        }

        /// <summary>审核类型对应的评分级别：空 企业自评 0，totalFirstCheck 区县 3，finalCheck 市级 4，update 省级 6</summary>
        public static int CheckLevel(string checkType)
        {
            // The match is exact and case-sensitive, so "FinalCheck" or any unlisted text maps to
            // level 0.
            switch (PublicFuction.CNullToStr(checkType))
            {
                case "totalFirstCheck": return 3;
                case "finalCheck": return 4;
                case "update": return 6;
                default: return 0;
            }
        }

        /// <summary>按审核级别重算优良信息加分后的该级得分</summary>
        public ReturnCode CalculateExcellentInfoScores(string developId, string checkType, int userId, string[] roleIds)
        {
            // Delegates to GetCheckScore with type "1" and the level mapped from checkType.
            return GetCheckScore(developId, "1", CheckLevel(checkType), userId);
        }

        /// <summary>
        /// 重算申报在某级的得分：企业自评（0）由 Register_Credit_GetBasicInfoScoreByDevelopId 算出；
        /// 区县（3）、市级（4）、省级（6）为基础分 + 优良信息分 - 不良信息分，每条取该级或之前最近一级审核给的分（都没有给分取自评分）。
        /// type 为刚修改的信息类别（1 优良，0 不良），两类都会重算。
        /// </summary>
        public ReturnCode GetCheckScore(string developId, string type, int level, int userId)
        {
            ParameterList pl = new ParameterList();
            pl.addParameter("@DevelopId", PublicFuction.CNullToStr(developId));
            // The stored procedure runs first at every level. A negative Code or level 0 ends the
            // method there, so the self-assessment score comes only from the procedure.
            ReturnCode rc = DataSource.RunProc("Register_Credit_GetBasicInfoScoreByDevelopId", pl);
            if (rc.Code < 0 || level == 0) return rc;
            string column, score;
            // Levels 3 and 4 pick their own column, and any other non-zero level writes
            // ProvinceScore. Coalesce takes the newest audit score up to this level. For example,
            // at level 4 with SecondAuditScore NULL, FirstAuditScore 5 and NegativeScore 8, the
            // row counts 5.
            if (level == 3) { column = "CountyScore"; score = "Coalesce(n.FirstAuditScore,n.NegativeScore,0)"; }
            else if (level == 4) { column = "CityScore"; score = "Coalesce(n.SecondAuditScore,n.FirstAuditScore,n.NegativeScore,0)"; }
            else { column = "ProvinceScore"; score = "Coalesce(n.FinalAuditScore,n.SecondAuditScore,n.FirstAuditScore,n.NegativeScore,0)"; }
            ParameterList pa = new ParameterList();
            pa.addParameter("@ID", PublicFuction.CNullToInt64(developId));
            // IsNull turns missing sums into 0. For example, BasicInfoScore 80, type-1 scores 5
            // and 3, and one type-0 score of 2 gives 80 + 8 - 2 = 86.
            return DataSource.Execute("Update Register_CompanyDeveloperInfo Set " + column + "=IsNull(BasicInfoScore,0)"
                + "+IsNull((Select Sum(" + score + ") From Register_NegativeInfo n Where n.DevelopID=@ID And n.Type=1),0)"
                + "-IsNull((Select Sum(" + score + ") From Register_NegativeInfo n Where n.DevelopID=@ID And n.Type=0),0) Where ID=@ID", pa);
        }
        #endregion
    }
}
