/*
 * Reads and writes company-member applications in Register_CompanyMember, each linked by StatusID
 * to its current Register_CompanyMember_Status record, and most reads join the two. SocSave and
 * MemberSaveSecond build Update statements from the form fields that match a table column; SocSave
 * first opens a new status record for a new or status-7 application and logs through AddLog
 * afterwards. Directory saves take only keys on a fixed list. Many queries append a caller
 * fragment after "Where 1=1". Paging runs through DataSource.Query_Page or QueryPage's RowNum
 * window, and both certificate lookups share CertificateSql, which is limited to status 6.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Data;
using System.Text.RegularExpressions;
using COSystemLib;
using COSystemLib.Base;

namespace RegisterManager.CompanyMember
{
    /// <summary>会员申请状态（中文名，与 Register_CompanyMember_Status.Status 对应）</summary>
    public enum EnumMemberStatus
    {
        /// <summary>
        /// The numbers are the stored status values and must not be renumbered; 3 to 5 have no name
        /// here. StatusType below uses the same numbers, and code in this class compares against 6
        /// and 7 directly.
        /// </summary>
        填写中 = 0,
        已提交 = 1,
        退回修改 = 2,
        已入会 = 6,
        作废 = 7
    }

    /// <summary>
    /// 单位会员（Register_CompanyMember）：入会申请表，StatusID 指向当前的会员状态记录（Register_CompanyMember_Status）
    /// </summary>
    public class CompanyMember
    {
        /// <summary>申请状态（Register_CompanyMember_Status.Status）</summary>
        public enum StatusType
        {
            /// <summary>填写中</summary>
            Edit = 0,
            /// <summary>已提交</summary>
            Submit = 1,
            /// <summary>退回修改</summary>
            Rejected = 2,
            /// <summary>已入会</summary>
            Member = 6,
            /// <summary>已退会，重新申请</summary>
            RenewRejected = 7
        }

        /// <summary>申请表中不由表单填写的列</summary>
        private static readonly string[] KeyColumns = { "ID", "MemberID", "StatusID", "CreateDate", "ModifyDate" };

        /// <summary>取某会员（Register_Member.ID）的单位会员资料，带当前状态、会员类型等状态列</summary>
        public DataTable GetCompanyMember(string memberID)
        {
            ParameterList pl = new ParameterList();
            pl.addParameter("@MemberID", PublicFuction.CNullToInt64(memberID));
            DataTable dt = new DataTable();
            // Newest application first, so callers that take row 0 get the member's latest
            // application.
            DataSource.Query(@"Select A.*,B.Status,B.MemberType,B.CurMemberType,B.GeneralStatus,B.IsRepresent,B.RepresentDate,B.RepresentRemark,
                    B.SubmitDate,B.CheckerDate,B.CheckerRemark,B.QuitDate
                From Register_CompanyMember A Inner Join Register_CompanyMember_Status B On A.StatusID=B.ID
                Where A.MemberID=@MemberID Order By A.ID Desc", pl, dt);
            return dt;
        }

        /// <summary>按单位会员ID取资料（带状态列）</summary>
        public DataTable GetCompanyMemberByID(string companyMemberID)
        {
            ParameterList pl = new ParameterList();
            pl.addParameter("@ID", PublicFuction.CNullToInt64(companyMemberID));
            DataTable dt = new DataTable();
            // SocSave reads StatusID, Status and MemberID from this row, so those columns must
            // stay in the select.
            DataSource.Query(@"Select A.*,B.Status,B.MemberType,B.CurMemberType,B.GeneralStatus,B.IsRepresent,B.SubmitDate
                From Register_CompanyMember A Inner Join Register_CompanyMember_Status B On A.StatusID=B.ID
                Where A.ID=@ID", pl, dt);
            return dt;
        }

        /// <summary>后台登录（Session["UserID"]），或单位会员属于当前登录会员（Session["WEBUserID"]）</summary>
        public bool IsMyCompanyMember(string companyMemberID)
        {
            System.Web.SessionState.HttpSessionState session = System.Web.HttpContext.Current == null ? null : System.Web.HttpContext.Current.Session;
            if (session != null && session["UserID"] != null) return true;
            // Without a session or a WEBUserID the lookup is skipped and the result is false.
            DataTable dt = session == null || session["WEBUserID"] == null ? null : GetCompanyMemberByID(companyMemberID);
            // The owner check compares MemberID and WEBUserID as strings.
            return dt != null && dt.Rows.Count > 0 && PublicFuction.CNullToStr(dt.Rows[0]["MemberID"]) == session["WEBUserID"].ToString();
        }

        /// <summary>单位会员申请表（别名 A）与其状态记录（别名 B）按条件（" and B.xxx=..."）查询，新申请在前</summary>
        public DataTable GetCompanyMemberByQuery(string where)
        {
            DataTable dt = new DataTable();
            // where is inserted as raw SQL after "Where 1=1", so it must start with " and " and
            // may use aliases A and B; an empty string returns every application.
            DataSource.Query(@"Select A.*,B.Status,B.MemberType,B.CurMemberType,B.GeneralStatus,B.IsRepresent,B.SubmitDate,B.CheckerDate,B.CheckerRemark
                From Register_CompanyMember A Inner Join Register_CompanyMember_Status B On A.StatusID=B.ID
                Where 1=1 " + where + " Order By A.ID Desc", dt);
            return dt;
        }

        /// <summary>入会通知（缴纳会费）：会员最新申请的单位名称与最近一条会费记录的年度、金额</summary>
        public DataTable GetPayFeeInfo(string memberID)
        {
            ParameterList pl = new ParameterList();
            pl.addParameter("@MemberID", PublicFuction.CNullToInt64(memberID));
            DataTable dt = new DataTable();
            // The fee row is the member's highest fee ID, and the Left Join keeps the company name
            // with null fee columns when no fee exists.
            DataSource.Query(@"Select Top 1 A.CompanyName,F.FeeYear,F.Fee From Register_CompanyMember A
                Left Join Register_CompanyMemberFee F On F.ID=(Select Max(ID) From Register_CompanyMemberFee Where MemberID=A.MemberID)
                Where A.MemberID=@MemberID Order By A.ID Desc", pl, dt);
            return dt;
        }

        /// <summary>会员账号资料（Register_Member），URL 为企业标志地址</summary>
        public DataTable GetRegister_MemberByID(string memberID)
        {
            ParameterList pl = new ParameterList();
            pl.addParameter("@ID", PublicFuction.CNullToInt64(memberID));
            DataTable dt = new DataTable();
            // URL is the same value as FileLogo under a second name.
            DataSource.Query("Select A.*,A.FileLogo URL From Register_Member A Where A.ID=@ID", pl, dt);
            return dt;
        }

        /// <summary>设企业标志/头像：LogoFileID 记附件组号，FileLogo 记其中最后上传文件的地址；附件组里没有文件时不改</summary>
        public ReturnCode UpdateRegister_MemberFileLogo(string memberID, int fileID)
        {
            ParameterList pl = new ParameterList();
            pl.addParameter("@ID", PublicFuction.CNullToInt64(memberID));
            // fileID is widened to long for the BigInt parameter that both the file lookup and the
            // update use.
            pl.addParameter("@FileID", SqlDbType.BigInt, 8, (long)fileID);
            DataTable dt = new DataTable();
            // The highest ID in the file group is taken as the last upload.
            DataSource.Query("Select Top 1 URL From System_File Where FileID=@FileID Order By ID Desc", pl, dt);
            // An empty file group returns -1 and leaves the member record unchanged.
            if (dt.Rows.Count == 0) return new ReturnCode(-1, "请上传图片");
            pl.addParameter("@FileLogo", PublicFuction.CNullToStr(dt.Rows[0][0]));
            ReturnCode rc = DataSource.Execute("Update Register_Member Set LogoFileID=@FileID,FileLogo=@FileLogo Where ID=@ID", pl);
            // Only a Success code gets the save message; other codes pass through as returned.
            if (rc.Code == ReturnCode.Success) rc.Summary = "保存成功";
            return rc;
        }

        /// <summary>推荐记录（理事/常务理事推荐）是否存在</summary>
        public bool JudgeIsOrNotRecommen(string recommenID)
        {
            ParameterList pl = new ParameterList();
            pl.addParameter("@ID", PublicFuction.CNullToInt64(recommenID));
            DataTable dt = new DataTable();
            DataSource.Query("Select Count(1) From Register_CompanyMemberRecommen Where ID=@ID", pl, dt);
            // Count always yields one row; the row check only guards a failed query.
            return dt.Rows.Count > 0 && PublicFuction.CNullToInt(dt.Rows[0][0]) > 0;
        }

        /// <summary>某单位会员申报的管理项目</summary>
        public DataTable GetNewProjectsByCompanyMemberId(string companyMemberID)
        {
            ParameterList pl = new ParameterList();
            pl.addParameter("@CompanyMemberID", PublicFuction.CNullToInt64(companyMemberID));
            DataTable dt = new DataTable();
            DataSource.Query("Select * From Register_CompanyMemberNewProject Where CompanyMemberID=@CompanyMemberID Order By ID", pl, dt);
            return dt;
        }

        /// <summary>杭州理事推荐表所附的在管项目（Register_CompanyMemberHzProject，别名 a），带推荐表的状态和申请类型；条件以 " and " 开头</summary>
        public DataTable GetHzProjectsByRecommenId(string where)
        {
            DataTable dt = new DataTable();
            // The fragment may filter on the project (a) or its recommendation (r); the Inner Join
            // drops projects whose RecommenId has no recommendation row.
            DataSource.Query(@"Select a.*,r.Status,r.MemberType
                From Register_CompanyMemberHzProject a Inner Join Register_CompanyMemberRecommen r On a.RecommenId=r.ID
                Where 1=1 " + where + " Order By a.ID", dt);
            return dt;
        }

        /// <summary>武汉协会物业企业的在管项目（Register_CompanyMemberQuaderioProject），带单位名称，条件以 " and " 开头</summary>
        public DataTable GetQuaderioProjectsByCompanyMemberId(string where)
        {
            DataTable dt = new DataTable();
            // Wrapping the query in T lets the fragment filter on the computed CompanyName and
            // makes Order By ID refer to the project ID.
            DataSource.Query(@"Select * From (Select P.*,(Select CompanyName From Register_CompanyMember Where ID=P.CompanyMemberId) CompanyName
                From Register_CompanyMemberQuaderioProject P) T Where 1=1 " + where + " Order By ID", dt);
            return dt;
        }

        /// <summary>入会申请第二步（Register_CompanyMemberSecond）的条数，条件以 " and " 开头</summary>
        public int GetSumMemberSecond(string where)
        {
            DataTable dt = new DataTable();
            DataSource.Query("Select Count(1) From Register_CompanyMemberSecond Where 1=1 " + where, dt);
            // A failed query also yields 0.
            return dt.Rows.Count > 0 ? PublicFuction.CNullToInt(dt.Rows[0][0]) : 0;
        }

        /// <summary>
        /// 保存入会申请表（第一步）：id 小于等于 0 时新建申请及其状态记录（未提交），否则修改；
        /// 已退会的申请重新开一条状态记录。表单中与表列同名的字段写入该列，MemberType 写入状态记录。
        /// </summary>
        public ReturnCode SocSave(NameValueCollection form, ref long id, long webUserID, long userID, string userName, string remark)
        {
            DataTable cols = new DataTable();
            // Top 0 returns only the column schema, which is used to match form fields to column
            // names and types.
            ReturnCode rc = DataSource.Query("Select Top 0 * From Register_CompanyMember", cols);
            if (rc.Code != ReturnCode.Success) return rc;

            long statusID = 0;
            int status = 0;
            // A new application belongs to webUserID; for an existing one MemberID is read from
            // the record and webUserID is ignored.
            long memberID = webUserID;
            if (id > 0)
            {
                DataTable cur = GetCompanyMemberByID(id.ToString());
                // An id that matches no application is rejected rather than created.
                if (cur.Rows.Count == 0) return new ReturnCode(-1, "申请不存在");
                statusID = PublicFuction.CNullToInt64(cur.Rows[0]["StatusID"]);
                status = PublicFuction.CNullToInt(cur.Rows[0]["Status"]);
                memberID = PublicFuction.CNullToInt64(cur.Rows[0]["MemberID"]);
            }
            int memberType = PublicFuction.CNullToInt(form["MemberType"]);
            // A new status record is opened for a new application or when the current status is 7;
            // its member type defaults to 2 when the form has no positive MemberType. Add must
            // return a positive ID, otherwise nothing is saved.
            if (statusID == 0 || status == 7)
            {
                statusID = new CompanyMember_Status().Add(memberID, memberType > 0 ? memberType : 2);
                if (statusID <= 0) return new ReturnCode(-1, "保存状态失败");
            }
            else if (memberType > 0)
            {
                ParameterList ps = new ParameterList();
                ps.addParameter("@ID", statusID);
                ps.addParameter("@MemberType", memberType);
                // For an existing status record, a positive MemberType updates it in place; the
                // result of this update is not checked.
                DataSource.Execute("Update Register_CompanyMember_Status Set MemberType=@MemberType Where ID=@ID", ps);
            }

            ParameterList pl = new ParameterList();
            string sets = "";
            int n = 0;
            // Builds one Set clause per form field whose name is a table column outside
            // KeyColumns, with parameters @p0, @p1 and so on in column order. Example: form
            // CompanyName="A" and FoundDate="" give ",CompanyName=@p0,FoundDate=@p1" with @p1
            // null. Form fields with no matching column are ignored.
            foreach (DataColumn c in cols.Columns)
            {
                if (Array.IndexOf(KeyColumns, c.ColumnName) >= 0 || form[c.ColumnName] == null) continue;
                string p = "@p" + (n++);
                sets += "," + c.ColumnName + "=" + p;
                string v = form[c.ColumnName];
                // An empty value for a non-string column becomes null, so the column is cleared
                // instead of failing type conversion; string columns keep the empty string.
                pl.addParameter(p, v == "" && c.DataType != typeof(string) ? null : v);
            }
            pl.addParameter("@StatusID", statusID);
            pl.addParameter("@MemberID", memberID);
            if (id <= 0)
            {
                DataTable dt = new DataTable();
                // The insert writes only the key columns and returns the new ID through
                // SCOPE_IDENTITY; the form values are then written by the same Update that edits
                // existing rows.
                rc = DataSource.Query("Insert Into Register_CompanyMember(MemberID,StatusID,CreateDate,ModifyDate) Values(@MemberID,@StatusID,getdate(),getdate()); Select SCOPE_IDENTITY() ID", pl, dt);
                if (rc.Code != ReturnCode.Success) return rc;
                id = PublicFuction.CNullToInt64(dt.Rows[0]["ID"]);
            }
            pl.addParameter("@ID", id);
            // StatusID is written on every save, which moves the application to the new status
            // record when one was opened above.
            rc = DataSource.Execute("Update Register_CompanyMember Set StatusID=@StatusID,ModifyDate=getdate()" + sets + " Where ID=@ID", pl);
            if (rc.Code != ReturnCode.Success) return rc;
            // A log entry is written only after the update succeeds.
            AddLog(id, userID, userName, "保存入会申请" + remark);
            return rc;
        }

        /// <summary>保存入会申请第二步（按申请类型 ctype 一条），表单中与表列同名的字段写入该列</summary>
        public ReturnCode MemberSaveSecond(NameValueCollection form, long statusID, string ctype, long userID)
        {
            DataTable cols = new DataTable();
            ReturnCode rc = DataSource.Query("Select Top 0 * From Register_CompanyMemberSecond", cols);
            if (rc.Code != ReturnCode.Success) return rc;
            ParameterList pl = new ParameterList();
            pl.addParameter("@StatusID", statusID);
            pl.addParameter("@CType", PublicFuction.CNullToInt(ctype));
            pl.addParameter("@UserID", userID);
            string sets = "";
            int n = 0;
            foreach (DataColumn c in cols.Columns)
            {
                // ID, StatusID and CType identify the row and are never taken from the form.
                if (c.ColumnName == "ID" || c.ColumnName == "StatusID" || c.ColumnName == "CType" || form[c.ColumnName] == null) continue;
                string p = "@p" + (n++);
                sets += "," + c.ColumnName + "=" + p;
                string v = form[c.ColumnName];
                // Same rule as SocSave: empty values for non-string columns are stored as null.
                pl.addParameter(p, v == "" && c.DataType != typeof(string) ? null : v);
            }
            // Works as an upsert keyed on StatusID and CType: a blank row is inserted when none
            // exists, and the same Update then fills it, so this method keeps one row per pair.
            return DataSource.Execute(@"If Not Exists(Select 1 From Register_CompanyMemberSecond Where StatusID=@StatusID And CType=@CType)
                    Insert Into Register_CompanyMemberSecond(StatusID,CType,ModifyUserID,ModifyDate) Values(@StatusID,@CType,@UserID,getdate());
                Update Register_CompanyMemberSecond Set ModifyUserID=@UserID,ModifyDate=getdate()" + sets + " Where StatusID=@StatusID And CType=@CType", pl);
        }

        /// <summary>记录单位会员资料的操作日志</summary>
        public void AddLog(long companyMemberID, long userID, string userName, string content)
        {
            ParameterList pl = new ParameterList();
            pl.addParameter("@CompanyMemberID", companyMemberID);
            pl.addParameter("@UserID", userID);
            pl.addParameter("@UserName", userName);
            pl.addParameter("@Content", content);
            // MemberID is copied from the application, so an unknown application ID inserts no log
            // row; the Execute result is discarded.
            DataSource.Execute(@"Insert Into Register_CompanyMember_Logs(MemberID,CompanyLogs,CreateUserID,CreateUserName,Remark)
                Select MemberID,@Content,@UserID,@UserName,'' From Register_CompanyMember Where ID=@CompanyMemberID", pl);
        }

        /// <summary>杭州会员申报的在管项目（Register_CompanyMemberHzProject，别名 a），带单位名称、类型与申请状态；条件以 " and " 开头</summary>
        public DataTable GetHzProjectsByCompanyMemberId(string where)
        {
            DataTable dt = new DataTable();
            // The Inner Join drops projects whose application is gone, while the Left Join keeps
            // projects whose status record is missing, with Status null.
            DataSource.Query(@"Select a.*,b.CompanyName,b.RegisterType,b.StatusID,c.Status
                From Register_CompanyMemberHzProject a Inner Join Register_CompanyMember b On a.CompanyMemberId=b.ID
                Left Join Register_CompanyMember_Status c On b.StatusID=c.ID
                Where 1=1 " + where + " Order By a.ID", dt);
            return dt;
        }

        /// <summary>删除一个在管项目（Register_CompanyMemberQuaderioProject.ID）</summary>
        public ReturnCode DelQuaderioProject(string id)
        {
            ParameterList pl = new ParameterList();
            pl.addParameter("@ID", PublicFuction.CNullToInt64(id));
            // The Execute result is returned unchanged, with no success message.
            return DataSource.Execute("Delete From Register_CompanyMemberQuaderioProject Where ID=@ID", pl);
        }

        /// <summary>申请已填写在管项目：会员状态的填写类别置为 2</summary>
        public ReturnCode UpFillType2(long companyMemberID)
        {
            ParameterList pl = new ParameterList();
            pl.addParameter("@ID", companyMemberID);
            // Changes the status record the application currently points to, found through its
            // StatusID.
            return DataSource.Execute("Update Register_CompanyMember_Status Set FillType=2 Where ID In (Select StatusID From Register_CompanyMember Where ID=@ID)", pl);
        }

        /// <summary>会员单位的总经理姓名，没有时为空串</summary>
        public string GetGeneralManager(string memberID)
        {
            ParameterList pl = new ParameterList();
            pl.addParameter("@MemberID", PublicFuction.CNullToInt64(memberID));
            DataTable dt = new DataTable();
            // Takes the latest application by ID.
            DataSource.Query("Select Top 1 GeneralManager From Register_CompanyMember Where MemberID=@MemberID Order By ID Desc", pl, dt);
            return dt.Rows.Count > 0 ? PublicFuction.CNullToStr(dt.Rows[0][0]) : string.Empty;
        }
        #region 会员名录（门户查询）
        /// <summary>会员单位的查询来源：单位会员资料、当前状态、会员类型（105513，排序用 P.OrderId）</summary>
        private const string ListFrom = @"Register_CompanyMember A Inner Join Register_CompanyMember_Status B On A.StatusID=B.ID
                Left Join System_ParamValue P On P.ParamTypeID=105513 And P.ParamValueID=B.MemberType";

        /// <summary>
        /// 分页查询会员单位：pageIndex 从 0 开始，where 为以 " and " 开头的条件（A 单位资料，B 状态，P 会员类型），
        /// order 为排序列；count 返回总条数
        /// </summary>
        public List<CompanyMemberEntity> GetListByQuery(int pageSize, int pageIndex, string where, string order, out int count)
        {
            count = 0;
            DataTable dt;
            // Query_Page receives pageIndex + 1, turning the caller's 0-based index into the next
            // page number; an empty order falls back to newest membership date first.
            DataSource.Query_Page(ListFrom, @"A.ID,A.MemberID,A.CompanyName,A.RegisterType,A.ZwhName,A.CompanyProvince,A.CompanyCity,A.Address,
                A.Telephone,A.WebSite,B.MemberType,P.ParamValueName MemberTypeName,B.MemberNo,B.MemberDate",
                string.IsNullOrEmpty(order) ? "B.MemberDate Desc" : order, where, pageSize, pageIndex + 1, 0, out dt);
            List<CompanyMemberEntity> list = new List<CompanyMemberEntity>();
            foreach (DataRow row in dt.Rows)
            {
                // Each row carries the total in RecordCount; count keeps the last row's value and
                // stays 0 when the page is empty.
                count = PublicFuction.CNullToInt(row["RecordCount"]);
                list.Add(new CompanyMemberEntity
                {
                    ID = PublicFuction.CNullToInt64(row["ID"]),
                    MemberID = PublicFuction.CNullToInt64(row["MemberID"]),
                    CompanyName = PublicFuction.CNullToStr(row["CompanyName"]),
                    RegisterType = PublicFuction.CNullToStr(row["RegisterType"]),
                    ZwhName = PublicFuction.CNullToStr(row["ZwhName"]),
                    CompanyProvince = PublicFuction.CNullToStr(row["CompanyProvince"]),
                    CompanyCity = PublicFuction.CNullToStr(row["CompanyCity"]),
                    Address = PublicFuction.CNullToStr(row["Address"]),
                    Telephone = PublicFuction.CNullToStr(row["Telephone"]),
                    WebSite = PublicFuction.CNullToStr(row["WebSite"]),
                    MemberType = PublicFuction.CNullToInt(row["MemberType"]),
                    MemberTypeName = PublicFuction.CNullToStr(row["MemberTypeName"]),
                    MemberNo = PublicFuction.CNullToStr(row["MemberNo"]),
                    MemberDate = row["MemberDate"] == DBNull.Value ? (DateTime?)null : Convert.ToDateTime(row["MemberDate"]),
                });
            }
            return list;
        }

        /// <summary>某省份（名称）下的城市，列 City</summary>
        public DataTable GetCitys(string province)
        {
            ParameterList pl = new ParameterList();
            pl.addParameter("@Province", PublicFuction.CNullToStr(province));
            DataTable dt = new DataTable();
            // Self-join that returns the children of a first-layer area with this exact name; an
            // unknown name gives an empty table.
            DataSource.Query(@"Select C.AreaName City From System_Area C Inner Join System_Area P On C.ParentAreaCode=P.AreaCode
                Where P.Layer=1 And P.AreaName=@Province Order By C.AreaCode", pl, dt);
            return dt;
        }

        /// <summary>省份（System_Area 第一层），名称另有列 Province</summary>
        public DataTable GetProvinces()
        {
            DataTable dt = new DataTable();
            // AreaName is returned twice so callers can bind either AreaName or Province.
            DataSource.Query("Select AreaCode,AreaName,AreaName As Province From System_Area Where Layer=1 Order By AreaCode", dt);
            return dt;
        }

        /// <summary>省份（System_Area 第一层），列名 Province</summary>
        public DataTable GetProvincesHz()
        {
            DataTable dt = new DataTable();
            DataSource.Query("Select AreaName As Province From System_Area Where Layer=1 Order By AreaCode", dt);
            return dt;
        }

        /// <summary>入会申请第二步：状态记录（别名 C，按状态ID查时亦作 B）及其申请表（A）、第二步资料（S），条件以 " and " 开头</summary>
        public DataTable GetCompanyMemberSecond(string where)
        {
            DataTable dt = new DataTable();
            // B is a second alias for the same status row (B.ID=C.ID), so fragments written with B
            // work here too. The Left Join keeps applications without second-step data, with S
            // columns null, and gives one row per CType when several exist.
            DataSource.Query(@"Select A.*,A.ID CompanyMemberID,C.ID CurStatusID,C.Status,C.MemberType,S.CType,S.ManagerProjectNum,S.ManagerProjectArea,S.EmployeeNum,S.Remark
                From Register_CompanyMember_Status C Inner Join Register_CompanyMember A On A.StatusID=C.ID Inner Join Register_CompanyMember_Status B On B.ID=C.ID
                Left Join Register_CompanyMemberSecond S On S.StatusID=C.ID
                Where 1=1 " + where + " Order By C.ID Desc", dt);
            return dt;
        }

        /// <summary>
        /// 分页查询会员名录（Register_MemberDirectory）：pageIndex 从 0 开始，where 以 " and " 开头
        /// （a 名录，b 单位会员资料，c 状态，p 会员类型），order 为含 "order by" 的排序；count 返回总条数
        /// </summary>
        public DataTable GetDirectoryByQuery(int pageSize, int pageIndex, string where, string order, ref int count)
        {
            // Strips a leading "order by" in any case and spacing, because Query_Page takes only
            // the column list: " ORDER BY c.MemberNo desc" becomes "c.MemberNo desc"; null or
            // empty falls back to c.MemberNo.
            string orderBy = Regex.Replace(PublicFuction.CNullToStr(order), @"^\s*order\s+by\s+", "", RegexOptions.IgnoreCase);
            DataTable dt;
            DataSource.Query_Page(@"Register_MemberDirectory a Inner Join Register_CompanyMember b On b.MemberID=a.MemberID
                Inner Join Register_CompanyMember_Status c On b.StatusID=c.ID
                Left Join System_ParamValue p On p.ParamTypeID=105513 And p.ParamValueID=c.MemberType
                Left Join System_File f On f.FileID=a.LogoFileID",
                @"a.ID,a.MemberID,a.CompanyProfile,a.WebsiteLink,a.ConcatName,a.ConcatPhone,b.CompanyName,b.RegisterType,
                c.MemberType,p.ParamValueName MemberTypeName,c.MemberNo,f.URL LogoUrl",
                orderBy.Length == 0 ? "c.MemberNo" : orderBy, where, pageSize, pageIndex + 1, 0, out dt);
            // The total comes from the first row's RecordCount, and is 0 when no row is returned.
            count = dt.Rows.Count > 0 ? PublicFuction.CNullToInt(dt.Rows[0]["RecordCount"]) : 0;
            return dt;
        }

        /// <summary>某会员（Register_Member.ID）的名录资料，带单位名称、标志、二维码与风采图片地址</summary>
        public DataTable GetDirectoryByMemberID(string memberID)
        {
            ParameterList pl = new ParameterList();
            pl.addParameter("@MemberID", PublicFuction.CNullToInt64(memberID));
            DataTable dt = new DataTable();
            // Each image URL is the newest file (highest ID) in its file group, and CompanyName
            // comes from the member's latest application; an empty group gives a null URL.
            DataSource.Query(@"Select a.*,(Select Top 1 CompanyName From Register_CompanyMember Where MemberID=a.MemberID Order By ID Desc) CompanyName,
                (Select Top 1 URL From System_File Where FileID=a.LogoFileID Order By ID Desc) LogoUrl,
                (Select Top 1 URL From System_File Where FileID=a.QrCodeFileID Order By ID Desc) QrCodeUrl,
                (Select Top 1 URL From System_File Where FileID=a.StyleFileID1 Order By ID Desc) StyleUrl1,
                (Select Top 1 URL From System_File Where FileID=a.StyleFileID2 Order By ID Desc) StyleUrl2,
                (Select Top 1 URL From System_File Where FileID=a.StyleFileID3 Order By ID Desc) StyleUrl3
                From Register_MemberDirectory a Where a.MemberID=@MemberID Order By a.ID Desc", pl, dt);
            return dt;
        }

        /// <summary>某会员名录下的项目案例，带图片地址</summary>
        public DataTable GetDirectoryProjectCaseByMemberID(string memberID)
        {
            ParameterList pl = new ParameterList();
            pl.addParameter("@MemberID", PublicFuction.CNullToInt64(memberID));
            DataTable dt = new DataTable();
            // Cases are linked through the directory row, so every directory record of the member
            // contributes its cases.
            DataSource.Query(@"Select j.*,(Select Top 1 URL From System_File Where FileID=j.FileID Order By ID Desc) URL
                From Register_MemberDirectoryProject j Inner Join Register_MemberDirectory a On j.DirectoryID=a.ID
                Where a.MemberID=@MemberID Order By j.ID", pl, dt);
            return dt;
        }

        /// <summary>会员名录的总条数</summary>
        public int GetAllDirectoryCount()
        {
            DataTable dt = new DataTable();
            DataSource.Query("Select Count(1) From Register_MemberDirectory", dt);
            // A failed count query also yields 0.
            return dt.Rows.Count > 0 ? PublicFuction.CNullToInt(dt.Rows[0][0]) : 0;
        }

        /// <summary>新增会员名录：键为 Register_MemberDirectory 的列名，ID 返回新记录号</summary>
        public ReturnCode InsertDirectory(Hashtable ht, ref long ID)
        {
            ParameterList pl = new ParameterList();
            // Column names and parameters come from DirectoryColumns in one pass, so each name
            // lines up with its @name value whatever order the Hashtable yields. Example:
            // {MemberID=5, Foo=1} gives "(MemberID) Values(@MemberID)" with Foo dropped.
            List<string> cols = DirectoryColumns(ht, pl);
            DataTable dt = new DataTable();
            ReturnCode rc = DataSource.Query("Insert Into Register_MemberDirectory(" + string.Join(",", cols) + ") Values(@" + string.Join(",@", cols) + @");
                Select SCOPE_IDENTITY() ID", pl, dt);
            if (rc.Code == ReturnCode.Success && dt.Rows.Count > 0)
                ID = PublicFuction.CNullToInt64(dt.Rows[0]["ID"]);
            return rc;
        }

        /// <summary>修改会员名录：键为 Register_MemberDirectory 的列名</summary>
        public ReturnCode UpdateDirectory(Hashtable ht, long ID)
        {
            ParameterList pl = new ParameterList();
            List<string> cols = DirectoryColumns(ht, pl);
            pl.addParameter("@ID", ID);
            // Each whitelisted key becomes "col=@col"; the record ID is supplied separately and
            // cannot be changed through ht.
            return DataSource.Execute("Update Register_MemberDirectory Set " + string.Join(",", cols.ConvertAll(c => c + "=@" + c)) + " Where ID=@ID", pl);
        }

        /// <summary>删除名录下的全部项目案例</summary>
        public ReturnCode DeleteDirectoryProject(long directoryID)
        {
            ParameterList pl = new ParameterList();
            pl.addParameter("@DirectoryID", directoryID);
            // Removes every case of the directory, not a single one.
            return DataSource.Execute("Delete From Register_MemberDirectoryProject Where DirectoryID=@DirectoryID", pl);
        }

        /// <summary>新增名录的项目案例（DirectoryID, Type, ProjectName, ProjectDescription, FileID），ID 返回新记录号</summary>
        public ReturnCode InsertDirectoryProject(Dictionary<string, string> values, ref string ID)
        {
            ParameterList pl = new ParameterList();
            // All five keys must be present, because the Dictionary indexer throws for a missing
            // key; DirectoryID and FileID are converted to numbers.
            pl.addParameter("@DirectoryID", PublicFuction.CNullToInt64(values["DirectoryID"]));
            pl.addParameter("@Type", values["Type"]);
            pl.addParameter("@ProjectName", values["ProjectName"]);
            pl.addParameter("@ProjectDescription", values["ProjectDescription"]);
            pl.addParameter("@FileID", PublicFuction.CNullToInt64(values["FileID"]));
            DataTable dt = new DataTable();
            ReturnCode rc = DataSource.Query(@"Insert Into Register_MemberDirectoryProject(DirectoryID,Type,ProjectName,ProjectDescription,FileID) Values(@DirectoryID,@Type,@ProjectName,@ProjectDescription,@FileID);
                Select SCOPE_IDENTITY() ID", pl, dt);
            if (rc.Code == ReturnCode.Success && dt.Rows.Count > 0)
                ID = PublicFuction.CNullToStr(dt.Rows[0]["ID"]);
            return rc;
        }

        /// <summary>名录的列：只取 Register_MemberDirectory 有的列名，值进参数表</summary>
        private static List<string> DirectoryColumns(Hashtable ht, ParameterList pl)
        {
            List<string> cols = new List<string>();
            foreach (DictionaryEntry e in ht)
            {
                string col = e.Key.ToString();
                if (Array.IndexOf(DirectoryColumnNames, col) < 0) continue;
                cols.Add(col);
                // Null values become DBNull so the parameter is sent as a database null.
                pl.addParameter("@" + col, e.Value ?? DBNull.Value);
            }
            return cols;
        }

        /// <summary>
        /// Whitelist of writable directory columns; ID is not on it, so a key named ID is ignored.
        /// </summary>
        private static readonly string[] DirectoryColumnNames = { "MemberID", "LogoType", "LogoFileID", "StyleFileID1", "StyleFileID2", "StyleFileID3", "QrCodeFileID",
            "CompanyProfile", "WebsiteLink", "ConcatName", "ConcatPhone", "DirectoryNum", "DirectoryStatus", "DirectoryUpDate", "CreateMemberID", "UpdateMemberID", "UpdateDate" };
        #endregion
        #region 资质查询（门户）
        /// <summary>
        /// 分页查询证书（有效的）：certificateType 为证书类别，name 为单位或持证人名称（模糊），number 为证书编号；pageIndex 从 0 开始
        /// </summary>
        public DataTable GetCertificateByQuery(int pageSize, int pageIndex, string certificateType, string name, string number, out int count)
        {
            ParameterList pl = new ParameterList();
            // Only certificates with CertStatus 1 are listed, and each optional filter adds its
            // condition and parameter only when non-empty.
            string where = " And C.CertStatus=1";
            if (!string.IsNullOrEmpty(certificateType)) { where += " And C.CertificateType=@Type"; pl.addParameter("@Type", certificateType); }
            // The name is wrapped in % for a contains match, and one parameter is tested against
            // both the company and owner names.
            if (!string.IsNullOrEmpty(name)) { where += " And (C.CompanyName Like @Name Or C.OwnerName Like @Name)"; pl.addParameter("@Name", "%" + name + "%"); }
            if (!string.IsNullOrEmpty(number)) { where += " And C.CertificateNumber=@Number"; pl.addParameter("@Number", number); }
            // RowNum numbers rows newest ID first; QueryPage pages on it.
            return QueryPage(@"Select C.ID,C.CompanyName,C.OwnerName,C.CertificateNumber,C.CertificateLevel,C.CertificateValidBeginDate,C.CertificateValidEndDate,K.KindName,
                ROW_NUMBER() Over(Order By C.ID Desc) RowNum From Register_Certificate C Left Join Register_CertificateKind K On K.KindId=C.CertificateType Where 1=1" + where,
                pl, pageSize, pageIndex, out count);
        }

        /// <summary>分页查询项目经理档案（工程资质）：projectName 项目名称、name 项目经理姓名（模糊），number 持有证书编号</summary>
        public DataTable GetCertificateByQuery2(int pageSize, int pageIndex, string projectName, string name, string number, out int count)
        {
            ParameterList pl = new ParameterList();
            string where = "";
            if (!string.IsNullOrEmpty(projectName)) { where += " And A.ProjectName Like @ProjectName"; pl.addParameter("@ProjectName", "%" + projectName + "%"); }
            if (!string.IsNullOrEmpty(name)) { where += " And A.ProjectManagerName Like @Name"; pl.addParameter("@Name", "%" + name + "%"); }
            if (!string.IsNullOrEmpty(number)) { where += " And A.HoldCertificate=@Number"; pl.addParameter("@Number", number); }
            // Same pattern without a status filter; RowNum orders by ID descending.
            return QueryPage(@"Select A.ID,A.ProjectName,A.ProjectManagerName,A.PropertyManagementCompany,A.HoldCertificate,A.LocationArea,
                ROW_NUMBER() Over(Order By A.ID Desc) RowNum From Register_ProjectManagerArchive A Where 1=1" + where,
                pl, pageSize, pageIndex, out count);
        }

        /// <summary>取带 RowNum 的查询的第 pageIndex 页（从 0 开始）</summary>
        private static DataTable QueryPage(string sql, ParameterList pl, int pageSize, int pageIndex, out int count)
        {
            // A non-positive page size falls back to 10.
            if (pageSize <= 0) pageSize = 10;
            // Keeps rows with Begin < RowNum <= End: pageSize 10 and pageIndex 2 give Begin 20 and
            // End 30, which is rows 21 to 30.
            pl.addParameter("@Begin", SqlDbType.Int, 0, pageIndex * pageSize);
            pl.addParameter("@End", SqlDbType.Int, 0, (pageIndex + 1) * pageSize);
            DataTable dt = new DataTable();
            // Count(*) Over() is evaluated before the page filter, so RecordCount holds the full
            // match count; the caller's SQL must produce a RowNum column.
            DataSource.Query("Select * From (Select T.*,Count(*) Over() RecordCount From (" + sql + ") T) P Where P.RowNum>@Begin And P.RowNum<=@End Order By P.RowNum", pl, dt);
            // A page past the end returns no rows and count 0, even when matches exist.
            count = dt.Rows.Count > 0 ? PublicFuction.CNullToInt(dt.Rows[0]["RecordCount"]) : 0;
            return dt;
        }
        #endregion

        /// <summary>
        /// 打印入会申请表：id 为单位会员ID（type 为 "member" 时为会员账号ID），返回申请表的 HTML，otherContact 为其他联系人的 HTML
        /// </summary>
        public string GetPrint(long id, string type, out string otherContact)
        {
            otherContact = string.Empty;
            // With type "member", id is an account ID and row 0 is that member's latest
            // application; any other type treats id as an application ID.
            DataTable dt = type == "member" ? GetCompanyMember(id.ToString()) : GetCompanyMemberByID(id.ToString());
            // When nothing is found, this message text is returned in place of HTML and
            // otherContact stays empty.
            if (dt.Rows.Count == 0) return "没有找到入会申请";
            DataRow r = dt.Rows[0];
            string[,] items = {
                { "单位名称", "CompanyName" }, { "会员类型", "MemberType" }, { "法定代表人", "LegalPerson" }, { "成立日期", "FoundDate" },
                { "注册资本（万元）", "RegisteredCapital" }, { "地址", "Address" }, { "联系人", "ContactName" }, { "职务", "ContactJob" },
                { "手机", "ContactMobile" }, { "电子邮箱", "ContactMail" }, { "资质等级", "ConstructionQuality" }, { "单位简介", "CompanyIntro" } };
            System.Text.StringBuilder sb = new System.Text.StringBuilder("<table class=\"print\">");
            for (int i = 0; i < items.GetLength(0); i++)
            {
                string col = items[i, 1];
                // MemberType becomes its display name through
                // CompanyMember_Status.GetMemberTypeName and FoundDate a date string; other
                // columns print as text, and every value is HTML-encoded.
                string v = col == "MemberType" ? CompanyMember_Status.GetMemberTypeName(PublicFuction.CNullToByte(r[col]))
                    : col == "FoundDate" ? PublicFuction.CNullToDateString(r[col]) : PublicFuction.CNullToStr(r[col]);
                sb.AppendFormat("<tr><th>{0}</th><td>{1}</td></tr>", items[i, 0], System.Web.HttpUtility.HtmlEncode(v));
            }
            sb.Append("</table>");
            string xml = PublicFuction.CNullToStr(r["OtherContact"]);
            if (xml != "")
            {
                System.Text.StringBuilder oc = new System.Text.StringBuilder();
                // OtherContact holds XML whose child elements each become one row built from four
                // attributes; a missing attribute casts to null and prints as an empty cell, and
                // malformed XML makes Parse throw.
                foreach (System.Xml.Linq.XElement c in System.Xml.Linq.XElement.Parse(xml).Elements())
                    oc.AppendFormat("<tr><td>{0}</td><td>{1}</td><td>{2}</td><td>{3}</td></tr>",
                        System.Web.HttpUtility.HtmlEncode((string)c.Attribute("ContactName")), System.Web.HttpUtility.HtmlEncode((string)c.Attribute("ContactTelephone")),
                        System.Web.HttpUtility.HtmlEncode((string)c.Attribute("ContactMobile")), System.Web.HttpUtility.HtmlEncode((string)c.Attribute("ContactMail")));
                otherContact = oc.ToString();
            }
            return sb.ToString();
        }


        /// <summary>某地区（名称）的下级地区名称（City）：省下的城市、城市下的区县……</summary>
        public DataTable GetCitysHz(string parentName)
        {
            ParameterList pl = new ParameterList();
            pl.addParameter("@Name", PublicFuction.CNullToStr(parentName));
            DataTable dt = new DataTable();
            // There is no layer filter, so the name may be a province, city or county; if several
            // areas share the name, their children are merged.
            DataSource.Query("Select B.AreaName As City From System_Area A Inner Join System_Area B On B.ParentAreaCode=A.AreaCode Where A.AreaName=@Name Order By B.AreaCode", pl, dt);
            return dt;
        }

        /// <summary>
        /// Shared base for member certificates that keeps only status 6 and ends with a space so
        /// callers can append "And ...". The fee is the highest ID within the member's latest
        /// FeeYear; with no fee, FeePrice is 0 and FeeYear is null.
        /// </summary>
        private const string CertificateSql = @"Select A.ID,A.MemberID,A.MemberNo,A.CompanyName,B.MemberType,P.ParamValueName,B.CheckerDate MemberDate,
                    IsNull(F.Fee,0) FeePrice,F.FeeYear,F.Status status
                From Register_CompanyMember A Inner Join Register_CompanyMember_Status B On A.StatusID=B.ID
                Left Join System_ParamValue P On P.ParamTypeID=105514 And P.ParamValueID=B.MemberType
                Left Join Register_CompanyMemberFee F On F.ID=(Select Max(ID) From Register_CompanyMemberFee Where MemberID=A.MemberID And FeeYear=(Select Max(FeeYear) From Register_CompanyMemberFee Where MemberID=A.MemberID))
                Where B.Status=6 ";

        /// <summary>会员证书：按会员证号取正式会员（证号为空时取该账号自己的），带会员类型名称、入会日期与最近一年会费</summary>
        public DataTable MemberCertificateInfo(string memberNumber, long memberID)
        {
            ParameterList pl = new ParameterList();
            pl.addParameter("@MemberNo", PublicFuction.CNullToStr(memberNumber));
            pl.addParameter("@MemberID", memberID);
            DataTable dt = new DataTable();
            // A non-empty number matches on MemberNo alone; an empty one switches to the account
            // itself, so "" with memberID 5 returns member 5's certificate.
            DataSource.Query(CertificateSql + "And (A.MemberNo=@MemberNo Or (@MemberNo='' And A.MemberID=@MemberID))", pl, dt);
            return dt;
        }

        /// <summary>会员证书查询：按会员证号和/或单位名称（模糊）查正式会员，两者都为空时不查</summary>
        public DataTable MemberCertificateInfo(string memberNo, string memberName)
        {
            ParameterList pl = new ParameterList();
            pl.addParameter("@MemberNo", PublicFuction.CNullToStr(memberNo).Trim());
            pl.addParameter("@MemberName", PublicFuction.CNullToStr(memberName).Trim());
            DataTable dt = new DataTable();
            // Both inputs are trimmed; if both are empty the first condition fails and no rows
            // come back, and otherwise each empty input disables only its own filter.
            DataSource.Query(CertificateSql + @"And (@MemberNo<>'' Or @MemberName<>'')
                And (@MemberNo='' Or A.MemberNo=@MemberNo) And (@MemberName='' Or A.CompanyName Like '%'+@MemberName+'%') Order By A.MemberNo", pl, dt);
            return dt;
        }
    }
}
