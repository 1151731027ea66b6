/*
 * Reads and writes a member's annual credit report. The report has a main CreditReportingMain row
 * and a basic-info row, three lists that are replaced as a whole (bad credit, work results and
 * awards), property projects, operate logs, pre-reports and the public list of approved ratings.
 * Write methods first resolve the main ID: they use the given id when it converts to a positive
 * number, and otherwise call GetMainID with the resource and member. Each write is guarded by a
 * check that the main row belongs to the member and has ReportingStatus 3, 4 or 5. Most saves end
 * in SaveReportingMain, which applies the status change and returns the main ID as a one-row
 * table. After projects change, UpdateProjectNumAndArea recomputes the totals on the main row from
 * the project rows.
 */
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Data;
using System.Text;
using COSystemLib;
using COSystemLib.Base;

namespace RegisterManager.Activity
{
    /// <summary>
    /// 诚信建设信息采集（CreditReportingMain 年度上报主表，CreditProject 物业服务项目清单，CreditOperateLogs 操作日志）
    /// 上报状态 ReportingStatus 见 ProjectStatus
    /// </summary>
    public class CreditInfoProject
    {
        /// <summary>某会员在某次上报活动中的上报主表编号（没有时新建）</summary>
        public string GetMainID(string resourceID, string userID)
        {
            // The lookup is done entirely by the stored procedure Credit_GetMainID, and the method
            // reads only column ID of its first row.
            ParameterList pl = new ParameterList();
            pl.addParameter("@ResourceID", SqlDbType.NVarChar, 20, resourceID);
            pl.addParameter("@UserID", SqlDbType.NVarChar, 20, userID);
            DataTable dt = new DataTable();
            DataSource.RunProc("Credit_GetMainID", pl, dt);
            // When the procedure returns no rows the result is an empty string, so callers test it
            // with CNullToInt64 > 0 rather than for null.
            return dt.Rows.Count > 0 ? PublicFuction.CNullToStr(dt.Rows[0]["ID"]) : string.Empty;
        }

        /// <summary>某会员在某次上报活动中已有的上报主表（ID），没有时为空表</summary>
        public DataTable GetMainIDByResourceIDAndUserID(string resourceID, string userID)
        {
            ParameterList pl = new ParameterList();
            pl.addParameter("@ResourceID", SqlDbType.NVarChar, 20, PublicFuction.CNullToStr(resourceID));
            pl.addParameter("@UserID", SqlDbType.NVarChar, 20, PublicFuction.CNullToStr(userID));
            DataTable dt = new DataTable();
            // Newest first, so callers reading row 0 get the latest main row when a member has
            // more than one for the same resource.
            DataSource.Query("Select ID From CreditReportingMain Where ResourceID=@ResourceID And CreateMemberID=@UserID Order By ID Desc", pl, dt);
            return dt;
        }

        /// <summary>上报主表（附上报活动标题 Title），其后为企业基本信息 CreditBasicInfo 各列（其编号为 ID1，未填时为空）</summary>
        public DataTable GetCreditInfoReportingInfoById(string id)
        {
            ParameterList pl = new ParameterList();
            pl.addParameter("@ID", PublicFuction.CNullToInt64(id));
            DataTable dt = new DataTable();
            // The left joins keep the main row even when no basic info or resource exists. R.ID is
            // converted to nvarchar because ResourceID is compared as text. B.* repeats column
            // names of M, so the first ID in the row is the main ID.
            DataSource.Query(@"Select M.*,R.Title,B.* From CreditReportingMain M Left Join WEB_Resource R On Convert(nvarchar(20),R.ID)=M.ResourceID
                Left Join CreditBasicInfo B On B.MainID=M.ID Where M.ID=@ID", pl, dt);
            return dt;
        }

        /// <summary>会员的年度上报主表：id 大于 0 时按编号，否则按上报活动 resourceID</summary>
        public DataTable GetCreditInfoReportingMain(string id, string resourceID, string memberID)
        {
            ParameterList pl = new ParameterList();
            pl.addParameter("@ID", PublicFuction.CNullToInt64(id));
            pl.addParameter("@ResourceID", SqlDbType.NVarChar, 20, PublicFuction.CNullToStr(resourceID));
            pl.addParameter("@UserID", SqlDbType.NVarChar, 20, PublicFuction.CNullToStr(memberID));
            DataTable dt = new DataTable();
            // The @ID switch picks one lookup: an id of 12 matches only row 12 of this member, and
            // an id that is not positive falls back to every row of this member for the resource.
            // Either way, rows belonging to other members never match.
            DataSource.Query(@"Select * From CreditReportingMain Where CreateMemberID=@UserID
                And ((@ID>0 And ID=@ID) Or (@ID<=0 And ResourceID=@ResourceID)) Order By ID Desc", pl, dt);
            return dt;
        }

        /// <summary>保存企业人员信息（员工总数、管理人员数、项目经理数、中级以上职称人数），返回 MainID</summary>
        public DataTable SaveCreditInfoPersonnelInfo(NameValueCollection form, string id, string resourceID, int status, string memberID)
        {
            // These columns go through SaveReportingMain as decimals, and a blank form value is
            // stored as NULL rather than 0.
            return SaveReportingMain(form, id, resourceID, status, memberID, new[] { "EmployeeNum", "ManagerNum", "ProjectManagerNum", "TitledStaffNum" });
        }

        /// <summary>保存企业经营情况（注册资本、营业收入、利润总额、纳税额，万元），返回 MainID</summary>
        public DataTable SaveCreditInfoStatementOfOperations(NameValueCollection form, string id, string resourceID, int status, string memberID)
        {
            return SaveReportingMain(form, id, resourceID, status, memberID, new[] { "RegisteredCapital", "OperatingIncome", "TotalProfit", "TaxPaid" });
        }

        /// <summary>
        /// 保存企业基本信息（每次上报一条，没有时新增），附件组号 CompanyOperatingYearFile、CommunityGovernanceFile、PartyOrganizationFile；
        /// 只有填报中、未通过或退回的上报可以修改。返回 MainID
        /// </summary>
        public DataTable SaveCreditInfoBasicInfo(NameValueCollection form, string id, string resourceID, int status, string memberID)
        {
            // Same main-ID resolution as SaveReportingMain, done here because the basic-info SQL
            // below needs the ID before SaveReportingMain runs.
            string mainID = PublicFuction.CNullToInt64(id) > 0 ? id : GetMainID(resourceID, memberID);
            // One list drives three places: the parameters, the UPDATE assignments and the INSERT
            // column list. A name added here must exist as a column in CreditBasicInfo and as a
            // form key.
            string[] fields = { "CompanyName", "CorporationCode", "Corporation", "FoundDate", "RegisteredAddress", "Contact", "ContactPhone", "EvaluationApplyForJob",
                "CompanyOperatingYearFile", "CommunityGovernanceFile", "PartyOrganizationFile" };
            ParameterList pl = new ParameterList();
            foreach (string f in fields)
                pl.addParameter("@" + f, PublicFuction.CNullToStr(form[f]).Trim());
            pl.addParameter("@MainID", PublicFuction.CNullToInt64(mainID));
            pl.addParameter("@UserID", SqlDbType.NVarChar, 20, PublicFuction.CNullToStr(memberID));
            // The whole upsert runs only inside the ownership and status guard. The company name
            // is copied onto the main row only when it is not empty, so clearing it in the form
            // keeps the old name on the main row.
            DataSource.Execute(@"If Exists (Select 1 From CreditReportingMain Where ID=@MainID And CreateMemberID=@UserID And ReportingStatus In (3,4,5))
                Begin
                    If Exists (Select 1 From CreditBasicInfo Where MainID=@MainID)
                        Update CreditBasicInfo Set " + string.Join(",", Array.ConvertAll(fields, f => f + "=@" + f)) + @" Where MainID=@MainID
                    Else
                        Insert Into CreditBasicInfo (MainID," + string.Join(",", fields) + ") Values (@MainID,@" + string.Join(",@", fields) + @")
                    Update CreditReportingMain Set CompanyName=@CompanyName Where ID=@MainID And @CompanyName<>''
                End", pl);
            // An empty field list means SaveReportingMain only applies the status change and
            // returns the ID, and it does so even when the guard above skipped the upsert.
            return SaveReportingMain(form, mainID, resourceID, status, memberID, new string[0]);
        }

        /// <summary>
        /// 保存不良信用清单：表单每行以序号为前缀（0_BadName、0_BadBehavior ...，附件组号 0_BadFile），整表替换本上报的清单；
        /// 只有填报中、未通过或退回的上报可以修改。返回 MainID
        /// </summary>
        public DataTable SaveCreditInfoBadCredit(NameValueCollection form, string id, string resourceID, int status, string memberID)
        {
            string mainID = PublicFuction.CNullToInt64(id) > 0 ? id : GetMainID(resourceID, memberID);
            // ReplaceRows deletes and reinserts with no guard of its own, so the CanModify check
            // here is what keeps a submitted or approved report's list from being replaced.
            if (CanModify(mainID, resourceID, memberID))
                ReplaceRows(form, mainID, "CreditBadCredit", "BadName", new[] { "BadName", "BadBehavior", "BadBehaviorType", "BadHandlingAuthority", "BadProcessingDate", "BadProcessingValidityPeriod", "BadDeduction", "BadFile" },
                    new[] { "BadProcessingDate", "BadProcessingValidityPeriod" }, new[] { "BadDeduction" });
            // This still runs when CanModify was false. The status update inside it carries the
            // same 3, 4, 5 guard, so nothing changes, but the ID is returned anyway.
            return SaveReportingMain(form, mainID, resourceID, status, memberID, new string[0]);
        }

        /// <summary>
        /// 保存良好信用信息：主要成绩产出（0_WorkName ...）与所获奖励（0_AwardName ...）两张清单整表替换，业主满意度与公示附件组号写入上报主表；
        /// 只有填报中、未通过或退回的上报可以修改。返回 MainID
        /// </summary>
        public DataTable SaveCreditInfoOwnerSatisfaction(NameValueCollection form, string id, string resourceID, int status, string memberID)
        {
            // Resolved once, so both lists and the main-row update below all target the same
            // report.
            string mainID = PublicFuction.CNullToInt64(id) > 0 ? id : GetMainID(resourceID, memberID);
            if (CanModify(mainID, resourceID, memberID))
            {
                // WorkType and WorkLevel are written as numbers and WorkObtainDate as a date; all
                // other columns are written as trimmed strings.
                ReplaceRows(form, mainID, "CreditWork", "WorkName", new[] { "WorkName", "WorkType", "WorkLevel", "WorkAchievement", "WorkObtainDate", "WorkFile" },
                    new[] { "WorkObtainDate" }, new[] { "WorkType", "WorkLevel" });
                ReplaceRows(form, mainID, "CreditAward", "AwardName", new[] { "AwardName", "AwardParty", "AwardType", "AwardLevel", "AwardDate", "AwardFile" },
                    new[] { "AwardDate" }, new[] { "AwardLevel" });
                ParameterList pl = new ParameterList();
                pl.addParameter("@ID", PublicFuction.CNullToInt64(mainID));
                pl.addParameter("@PublicityFile", PublicFuction.CNullToStr(form["PublicityFile"]));
                // A blank rate is sent as NULL so an empty field clears the stored rate instead of
                // writing 0.
                string rate = PublicFuction.CNullToStr(form["OwnerSatisfactionRate"]).Trim();
                pl.addParameter("@OwnerSatisfactionRate", SqlDbType.Decimal, 18, rate.Length == 0 ? null : (object)PublicFuction.CStrToDec(rate));
                // This update has no status guard of its own; it relies on the CanModify check
                // above.
                DataSource.Execute("Update CreditReportingMain Set PublicityFile=@PublicityFile,OwnerSatisfactionRate=@OwnerSatisfactionRate Where ID=@ID", pl);
            }
            return SaveReportingMain(form, mainID, resourceID, status, memberID, new string[0]);
        }

        /// <summary>上报的主要成绩产出</summary>
        public DataTable GetCreditInfoWorkByMainId(string mainID)
        {
            return GetRows("CreditWork", mainID);
        }

        /// <summary>上报的所获奖励</summary>
        public DataTable GetCreditInfoAwardByMainId(string mainID)
        {
            return GetRows("CreditAward", mainID);
        }

        /// <summary>本会员的上报是否处于可修改状态（填报中、未通过或退回）</summary>
        private bool CanModify(string mainID, string resourceID, string memberID)
        {
            // mainID is passed as the id argument, so a positive ID is looked up directly and
            // anything else falls back to the member's newest report for the resource.
            DataTable main = GetCreditInfoReportingMain(mainID, resourceID, memberID);
            // Only row 0, the newest, is checked. If no row matches, modification is refused.
            return main.Rows.Count > 0 && Array.IndexOf(new[] { 3, 4, 5 }, PublicFuction.CNullToInt(main.Rows[0]["ReportingStatus"])) >= 0;
        }

        /// <summary>
        /// 用表单中的清单整表替换上报的某张清单：每行字段以序号为前缀（如 0_BadName），以 keyColumn 不为空的行为准；
        /// dateColumns 按日期、numberColumns 按数值写入
        /// </summary>
        private ReturnCode ReplaceRows(NameValueCollection form, string mainID, string table, string keyColumn, string[] cols, string[] dateColumns, string[] numberColumns)
        {
            // The DELETE and all INSERTs are built into one batch and sent in a single Execute. If
            // the form holds no rows, the batch only deletes, which empties the list.
            StringBuilder sql = new StringBuilder("Delete From " + table + " Where MainID=@MainID\n");
            ParameterList pl = new ParameterList();
            pl.addParameter("@MainID", PublicFuction.CNullToInt64(mainID));
            // The row counter is appended to every parameter name, so row 0 and row 1 get
            // @BadName0 and @BadName1 and do not collide in the shared ParameterList.
            int n = 0;
            foreach (string key in form.AllKeys)
            {
                // A form row exists only when its key ends in _ plus keyColumn and its value is
                // not blank. For example, 0_BadName "A" and 1_BadName "" give one inserted row.
                if (key == null || !key.EndsWith("_" + keyColumn) || string.IsNullOrWhiteSpace(form[key])) continue;
                // For key 0_BadName (9 characters) and keyColumn BadName (7 characters), the
                // prefix is the first 2 characters, "0_". That prefix is then used to find
                // 0_BadBehavior, 0_BadFile and so on.
                string prefix = key.Substring(0, key.Length - keyColumn.Length);
                foreach (string c in cols)
                {
                    string v = PublicFuction.CNullToStr(form[prefix + c]).Trim();
                    object value = v;
                    // A blank date becomes NULL. Number columns always go through CStrToDec, even
                    // when blank. Other columns stay trimmed strings.
                    if (Array.IndexOf(dateColumns, c) >= 0) value = v.Length == 0 ? null : (object)PublicFuction.CNullToDate(v);
                    else if (Array.IndexOf(numberColumns, c) >= 0) value = PublicFuction.CStrToDec(v);
                    pl.addParameter("@" + c + n, value);
                }
                sql.Append("Insert Into " + table + " (MainID," + string.Join(",", cols) + ") Values (@MainID," + string.Join(",", Array.ConvertAll(cols, c => "@" + c + n)) + ")\n");
                n++;
            }
            // Form keys are visited in collection order, so inserted IDs follow that order, and
            // GetRows later sorts by ID.
            return DataSource.Execute(sql.ToString(), pl);
        }

        private DataTable GetRows(string table, string mainID)
        {
            ParameterList pl = new ParameterList();
            pl.addParameter("@MainID", PublicFuction.CNullToInt64(mainID));
            DataTable dt = new DataTable();
            // table is concatenated into the SQL, and the callers pass only fixed table names from
            // this class.
            DataSource.Query("Select * From " + table + " Where MainID=@MainID Order By ID", pl, dt);
            return dt;
        }

        /// <summary>上报的不良信用清单</summary>
        public DataTable GetBadCreditByMainId(string mainID)
        {
            return GetRows("CreditBadCredit", mainID);
        }

        /// <summary>
        /// 把表单中的 fields 写入年度上报主表（id 为空时取或新建本会员本次上报的主表）；只有填报中、未通过或退回（3、4、5）的可以修改，
        /// status 为 1（上报）或 4（暂存）时同时改上报状态。返回 MainID
        /// </summary>
        private DataTable SaveReportingMain(NameValueCollection form, string id, string resourceID, int status, string memberID, string[] fields)
        {
            // Callers have usually resolved the ID already; this repeats the step so the method
            // also works when called with an empty id.
            string mainID = PublicFuction.CNullToInt64(id) > 0 ? id : GetMainID(resourceID, memberID);
            ParameterList pl = new ParameterList();
            foreach (string f in fields)
            {
                string v = PublicFuction.CNullToStr(form[f]).Trim();
                // Blank values are sent as NULL decimals so an empty input clears the column.
                pl.addParameter("@" + f, SqlDbType.Decimal, 18, v.Length == 0 ? null : (object)PublicFuction.CStrToDec(v));
            }
            pl.addParameter("@ID", PublicFuction.CNullToInt64(mainID));
            pl.addParameter("@UserID", SqlDbType.NVarChar, 20, PublicFuction.CNullToStr(memberID));
            // Only ProjectStatus.Sending or UnSending get through. Any other value becomes 0, and
            // the CASE below then keeps the current ReportingStatus.
            pl.addParameter("@Status", status == ProjectStatus.Sending || status == ProjectStatus.UnSending ? status : 0);
            pl.addParameter("@Now", SqlDbType.DateTime, 8, DateTime.Now);
            DataTable dt = new DataTable();
            // Each field assignment ends with a comma so the ReportingStatus assignment can
            // follow. With no fields, only status and SubmitDate are set. SubmitDate is stamped
            // only when the passed status is 1. The final Select always returns @ID, even when the
            // guard matched no row.
            DataSource.Query("Update CreditReportingMain Set " + string.Join("", Array.ConvertAll(fields, f => f + "=@" + f + ",")) + @"
                    ReportingStatus=Case When @Status>0 Then @Status Else ReportingStatus End,
                    SubmitDate=Case When @Status=1 Then @Now Else SubmitDate End
                Where ID=@ID And CreateMemberID=@UserID And ReportingStatus In (3,4,5)
                Select @ID MainID", pl, dt);
            return dt;
        }

        /// <summary>上报的全部项目（含省市名称 ProvinceName/CityName 与上报状态 ReportingStatus）</summary>
        public DataTable GetProjectsByMainID(string mainID)
        {
            ParameterList pl = new ParameterList();
            pl.addParameter("@MainID", PublicFuction.CNullToInt64(mainID));
            DataTable dt = new DataTable();
            // The inner join drops projects whose main row is missing. The left joins keep a
            // project even when its province or city code has no area name.
            DataSource.Query(@"Select P.*,A1.AreaName ProvinceName,A2.AreaName CityName,M.ReportingStatus
                From CreditProject P
                join CreditReportingMain M on M.ID=P.MainID
                left join System_Area A1 on A1.AreaCode=P.Province
                left join System_Area A2 on A2.AreaCode=P.City
                Where P.MainID=@MainID Order By P.ID", pl, dt);
            return dt;
        }

        /// <summary>单个项目</summary>
        public DataTable GetProjectByID(string projectID)
        {
            ParameterList pl = new ParameterList();
            pl.addParameter("@ID", PublicFuction.CNullToInt64(projectID));
            DataTable dt = new DataTable();
            DataSource.Query("Select * From CreditProject Where ID=@ID", pl, dt);
            return dt;
        }

        /// <summary>删除项目（上报主表处于可修改状态时）</summary>
        public ReturnCode DeleteProject(string projectID)
        {
            ParameterList pl = new ParameterList();
            pl.addParameter("@ID", PublicFuction.CNullToInt64(projectID));
            // The project is deleted only while its main report is in state 3, 4 or 5; otherwise
            // the delete affects nothing.
            ReturnCode rc = DataSource.Execute(@"Delete From CreditProject Where ID=@ID
                And MainID In (Select ID From CreditReportingMain Where ReportingStatus In (3,4,5))", pl);
            // A positive Code gets a fixed success message; otherwise the summary from the data
            // layer is passed through.
            rc.Summary = rc.Code > 0 ? "删除成功" : rc.Summary;
            return rc;
        }

        /// <summary>
        /// 保存一个物业服务项目：表单 ProjectID 为空新增，否则修改；mainID 为空时取（或新建）本会员本次上报的主表。
        /// 物业类型由 PropertyType/buildArea/CostStandard（多值，一一对应）组成 SonProperty。
        /// </summary>
        public ReturnCode SaveCreditInfoProject(NameValueCollection form, string mainID, string resourceID, int type, string userID)
        {
            // The second check catches the case where GetMainID returned nothing, so no project is
            // written under ID 0.
            if (PublicFuction.CNullToInt64(mainID) <= 0)
                mainID = GetMainID(resourceID, userID);
            if (PublicFuction.CNullToInt64(mainID) <= 0)
                return new ReturnCode(-1, "上报信息不存在");

            // The three form values are comma lists matched by position: the i-th type goes with
            // the i-th area and the i-th cost.
            string[] types = (form["PropertyType"] ?? "").Split(',');
            string[] areas = (form["buildArea"] ?? "").Split(',');
            string[] costs = (form["CostStandard"] ?? "").Split(',');
            StringBuilder son = new StringBuilder("<Root>");
            for (int i = 0; i < types.Length; i++)
            {
                // Entries with a type that is not positive are skipped. For example, types 1,0,3
                // with areas 100,50 give items (1, 100) and (3, 0); the second area is 0 because
                // index 2 is past the end of the areas list.
                if (PublicFuction.CNullToInt(types[i]) <= 0) continue;
                son.AppendFormat("<Item PropertyType=\"{0}\" buildArea=\"{1}\" CostStandard=\"{2}\" />",
                    PublicFuction.CNullToInt(types[i]),
                    PublicFuction.CStrToDec(i < areas.Length ? areas[i] : "0"),
                    PublicFuction.CStrToDec(i < costs.Length ? costs[i] : "0"));
            }
            son.Append("</Root>");
            // If every type was skipped, only the bare root is left, and the save is refused.
            if (son.ToString() == "<Root></Root>")
                return new ReturnCode(-1, "请填写物业类型");

            // These fields are stored exactly as posted, with no trimming or type conversion.
            string[] fields = { "Province", "City", "ProjectName", "ContractDeadline", "PropertyServiceFeesRate", "ChargeMethod", "OwnerCommitteeMember",
                "IsInformationDisclosure", "IsrefuseClassification", "IsPartyOrganization", "IsAffordableHousing", "IsOldResidentialArea", "Honor", "HonorFile" };
            ParameterList pl = new ParameterList();
            foreach (string f in fields)
                pl.addParameter("@" + f, PublicFuction.CNullToStr(form[f]));
            pl.addParameter("@SonProperty", son.ToString());
            pl.addParameter("@MainID", PublicFuction.CNullToInt64(mainID));
            pl.addParameter("@ResourceID", PublicFuction.CNullToStr(resourceID));
            pl.addParameter("@UserID", PublicFuction.CNullToStr(userID));
            pl.addParameter("@Type", type);
            // Only the INSERT uses @Status, so an update keeps the project's existing status.
            pl.addParameter("@Status", ProjectStatus.UnSending);
            pl.addParameter("@CreateDate", SqlDbType.DateTime, 8, DateTime.Now);
            // Without a positive ProjectID the project is inserted; otherwise it is updated, and
            // the update also requires the project to belong to @MainID.
            long projectID = PublicFuction.CNullToInt64(form["ProjectID"]);
            string sql;
            if (projectID <= 0)
                sql = "Insert Into CreditProject (MainID,ResourceID,UserID,Type,Status,CreateDate,SonProperty," + string.Join(",", fields) + ") Values (@MainID,@ResourceID,@UserID,@Type,@Status,@CreateDate,@SonProperty,@" + string.Join(",@", fields) + ")";
            else
            {
                pl.addParameter("@ID", projectID);
                sql = "Update CreditProject Set SonProperty=@SonProperty," + string.Join(",", Array.ConvertAll(fields, f => f + "=@" + f)) + " Where ID=@ID And MainID=@MainID";
            }
            // 只有填报中、未通过或退回的上报可以修改
            sql = "If Exists (Select 1 From CreditReportingMain Where ID=@MainID And CreateMemberID=@UserID And ReportingStatus In (3,4,5))\n" + sql;
            // The If Exists prefix applies only to the single INSERT or UPDATE that follows it, so
            // nothing is written unless the main row belongs to this user and has status 3, 4 or
            // 5.
            return DataSource.Execute(sql, pl);
        }

        /// <summary>按项目重算上报主表的项目数和总建筑面积</summary>
        public ReturnCode UpdateProjectNumAndArea(string mainID, string resourceID, int type, string userID)
        {
            // Falls back to the member's report for the resource, just as the save methods do.
            if (PublicFuction.CNullToInt64(mainID) <= 0)
                mainID = GetMainID(resourceID, userID);
            // ProjectNum is the row count of this query, so it includes every project joined to
            // the main row.
            DataTable dt = GetProjectsByMainID(mainID);
            decimal area = 0;
            foreach (DataRow dr in dt.Rows)
                area += CompanyDeveloperInfo.SumBuildArea(PublicFuction.CNullToStr(dr["SonProperty"]));
            ParameterList pl = new ParameterList();
            pl.addParameter("@ID", PublicFuction.CNullToInt64(mainID));
            pl.addParameter("@ProjectNum", dt.Rows.Count);
            pl.addParameter("@ProjectArea", SqlDbType.Decimal, 18, area);
            // Unlike the save methods, this update has no status or owner guard, so it refreshes
            // the totals whatever the report state.
            return DataSource.Execute("Update CreditReportingMain Set ProjectNum=@ProjectNum,ProjectArea=@ProjectArea Where ID=@ID", pl);
        }

        /// <summary>会员最近的导入错误（Wygl_Charge_CalcError）</summary>
        public DataTable GetProjectError(string userID)
        {
            ParameterList pl = new ParameterList();
            pl.addParameter("@UserID", PublicFuction.CNullToStr(userID));
            DataTable dt = new DataTable();
            // Returns all error rows for the user in insertion order, with no date or batch
            // filter.
            DataSource.Query("Select * From Wygl_Charge_CalcError Where UserID=@UserID Order By ID", pl, dt);
            return dt;
        }

        /// <summary>写上报操作日志</summary>
        public ReturnCode AddDevelopOperateLogs(string userID, string mainID, ProjectLogType logType, string content)
        {
            ParameterList pl = new ParameterList();
            pl.addParameter("@UserID", PublicFuction.CNullToStr(userID));
            // MainID is written as a string parameter, unlike the Int64 used elsewhere.
            pl.addParameter("@MainID", PublicFuction.CNullToStr(mainID));
            pl.addParameter("@LogType", (int)logType);
            pl.addParameter("@Content", content);
            pl.addParameter("@CreateDate", SqlDbType.DateTime, 8, DateTime.Now);
            return DataSource.Execute("Insert Into CreditOperateLogs (UserID,MainID,LogType,Content,CreateDate) Values (@UserID,@MainID,@LogType,@Content,@CreateDate)", pl);
        }
        #region 预填报、评级与公示
        /// <summary>会员的预填报（最新一条）：ReportingStatus 1 已上报待审核，2 审核通过，3 审核不通过</summary>
        public DataTable GetCreditInfoPreByMemberId(string memberID)
        {
            ParameterList pl = new ParameterList();
            pl.addParameter("@CreateMemberID", PublicFuction.CNullToStr(memberID));
            DataTable dt = new DataTable();
            // CreditCode is also exposed as CorporationCode, so the row offers the same column
            // name as the basic-info form.
            DataSource.Query("Select Top 1 *,CreditCode As CorporationCode From CreditPreReporting Where CreateMemberID=@CreateMemberID Order By ID Desc", pl, dt);
            return dt;
        }

        /// <summary>一条预填报</summary>
        public DataTable GetCreditInfoPreById(string id)
        {
            ParameterList pl = new ParameterList();
            pl.addParameter("@ID", PublicFuction.CNullToInt64(id));
            DataTable dt = new DataTable();
            DataSource.Query("Select * From CreditPreReporting Where ID=@ID", pl, dt);
            return dt;
        }

        /// <summary>
        /// 保存预填报（单位名称、信用代码、法人、联系人、电话、经营地区、营业执照附件组号），状态为已上报待审核；
        /// id 不为空时修改本会员审核未通过的那一条。返回 CreditPreReportingID
        /// </summary>
        public DataTable SaveCreditPreReporting(NameValueCollection form, string id, string memberID)
        {
            string[] fields = { "CompanyName", "CreditCode", "Corporation", "Contact", "ContactPhone", "AreaCodes", "BusinessLicense" };
            ParameterList pl = new ParameterList();
            foreach (string f in fields)
                pl.addParameter("@" + f, PublicFuction.CNullToStr(form[f]).Trim());
            pl.addParameter("@CreateMemberID", PublicFuction.CNullToStr(memberID));
            pl.addParameter("@Now", SqlDbType.DateTime, 8, DateTime.Now);
            string sql;
            // A new pre-report is inserted with ReportingStatus 1, and SCOPE_IDENTITY returns its
            // new ID.
            if (PublicFuction.CNullToInt64(id) <= 0)
                sql = "Insert Into CreditPreReporting (CreateMemberID,ReportingStatus,CreateDate," + string.Join(",", fields) + ") Values (@CreateMemberID,1,@Now,@" + string.Join(",@", fields) + @")
                    Select SCOPE_IDENTITY() CreditPreReportingID";
            else
            {
                pl.addParameter("@ID", PublicFuction.CNullToInt64(id));
                // Resubmission clears the audit result and works only on this member's row when
                // its status is 3. The ID is returned even when no row matched.
                sql = "Update CreditPreReporting Set ReportingStatus=1,AuditStatus=Null,AuditRemark=Null," + string.Join(",", Array.ConvertAll(fields, f => f + "=@" + f))
                    + @" Where ID=@ID And CreateMemberID=@CreateMemberID And ReportingStatus=3
                    Select @ID CreditPreReportingID";
            }
            DataTable dt = new DataTable();
            DataSource.Query(sql, pl, dt);
            return dt;
        }

        /// <summary>会员审核通过的年度上报，最新的在前</summary>
        public DataTable GetCreditInfoReportingMainByMemberId(string memberID)
        {
            ParameterList pl = new ParameterList();
            pl.addParameter("@CreateMemberID", PublicFuction.CNullToStr(memberID));
            DataTable dt = new DataTable();
            // Returns every main row of the member, newest first, with no status filter.
            DataSource.Query("Select * From CreditReportingMain Where CreateMemberID=@CreateMemberID Order By ID Desc", pl, dt);
            return dt;
        }

        /// <summary>会员的评级记录（Status 0/1 待审核，2 审核通过，4 审核不通过），最新的在前</summary>
        public DataTable GetCreditInfoReportingRecordByMemberId(string memberID)
        {
            ParameterList pl = new ParameterList();
            pl.addParameter("@MemberID", PublicFuction.CNullToStr(memberID));
            DataTable dt = new DataTable();
            // Rows are filtered only by member and ordered newest first; no status filter is
            // applied.
            DataSource.Query("Select * From CreditRatingRecord Where MemberID=@MemberID Order By ID Desc", pl, dt);
            return dt;
        }

        /// <summary>
        /// 信用公示：审核通过的评级记录（a），其年度上报（d）与预填报（c，经营地区 AreaCodes）；where 为调用方拼好的条件，分页从 0 起
        /// </summary>
        public DataTable GetCreditPublicityByQuery(int pageSize, int pageIndex, string where, ref int count)
        {
            // Only ratings with Status 2 are listed. c is the member's newest pre-report, chosen
            // by Max(ID). where is appended after "a.Status=2 ", so it must begin with a
            // connective such as And.
            string from = @" From CreditRatingRecord a
                join CreditReportingMain d on d.ID=a.MainID
                left join CreditPreReporting c on c.ID=(Select Max(ID) From CreditPreReporting Where CreateMemberID=d.CreateMemberID)
                Where a.Status=2 " + where;
            DataTable dtCount = new DataTable();
            // The count uses the same FROM and filter as the page query, so the total matches the
            // rows being paged.
            DataSource.Query("Select Count(1)" + from, dtCount);
            count = dtCount.Rows.Count > 0 ? PublicFuction.CNullToInt(dtCount.Rows[0][0]) : 0;
            ParameterList pl = new ParameterList();
            // Pages start at 0: pageIndex 0 with pageSize 10 returns RowNum 1 to 10, and pageIndex
            // 2 returns 21 to 30.
            pl.addParameter("@Begin", pageIndex * pageSize);
            pl.addParameter("@End", (pageIndex + 1) * pageSize);
            DataTable dt = new DataTable();
            DataSource.Query(@"Select * From (Select a.ID,d.CompanyName,a.CreditRating,a.Score,a.NorsalixAuditDate,Year(a.NorsalixAuditDate) RatingYear,c.AreaCodes,
                ROW_NUMBER() Over (Order By a.NorsalixAuditDate Desc,a.ID Desc) RowNum" + from + ") T Where RowNum>@Begin And RowNum<=@End Order By RowNum", pl, dt);
            return dt;
        }
        #endregion
    }
}
