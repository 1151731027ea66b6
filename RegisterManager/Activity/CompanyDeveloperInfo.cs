/*
 * Reads and writes enterprise credit declarations: a declaration row in
 * Register_CompanyDeveloperInfo hangs off a member's activity application in
 * Register_WebResourceActivity, owns its managed projects in Register_CompanyProject and has
 * good/bad information rows in Register_NegativeInfo. Most methods build a ParameterList, send SQL
 * through DataSource.Query or DataSource.Execute, and return a DataTable, DataSet or ReturnCode.
 * The class keeps no instance fields, so methods can be called in any order on any instance. The
 * save methods first read an empty schema and write only input keys that match real columns. A
 * project's per-property-type breakdown is stored as XML in SonProperty; it is built on save and
 * summed back into the declaration's project count and area totals. The Status values on the
 * activity and declaration rows decide whether a declaration may be edited, deleted, submitted,
 * confirmed or published.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Text;
using COSystemLib;
using COSystemLib.Base;

namespace RegisterManager.Activity
{
    /// <summary>
    /// 企业诚信申报（Register_CompanyDeveloperInfo 申报主表，Register_CompanyProject 在管项目）
    /// 申报状态 Status：空/0 填报中，2 已上报待审核，1 项目审核通过（区县初审），3 区县通过，4 区县未通过，5 市级通过，6 市级未通过，7 省级未通过
    /// </summary>
    public class CompanyDeveloperInfo
    {
        /// <summary>某会员的申报信息，最新的在前</summary>
        public DataTable GetBymemberid(string memberID)
        {
            // The member ID is converted to a 64-bit integer before binding. Rows come back with
            // the highest ID first.
            ParameterList pl = new ParameterList();
            pl.addParameter("@MemberID", PublicFuction.CNullToInt64(memberID));
            DataTable dt = new DataTable();
            DataSource.Query("Select * From Register_CompanyDeveloperInfo Where MemberID=@MemberID Order By ID Desc", pl, dt);
            return dt;
        }

        /// <summary>专业委员会（System_ParamValue 10400569，ParamFlag=1 可选）</summary>
        public DataTable GetCommitteeMembers()
        {
            DataTable dt = new DataTable();
            // Uses the Query overload without parameters. Only values with ParamFlag=1 under this
            // parameter type are returned, ordered by their ID.
            DataSource.Query("Select ParamValueID,ParamValueName From System_ParamValue Where ParamTypeID=10400569 And ParamFlag=1 Order By ParamValueID", dt);
            return dt;
        }

        #region 省市区街道
        /// <summary>省份（System_Area 第一层）</summary>
        public DataTable GetProvinces2()
        {
            DataTable dt = new DataTable();
            DataSource.Query("Select AreaCode,AreaName From System_Area Where Layer=1 Order By AreaCode", dt);
            return dt;
        }

        /// <summary>下级地区</summary>
        public DataTable GetCitys2(string areaCode)
        {
            ParameterList pl = new ParameterList();
            // CNullToStr turns a null area code into a string before binding. The result is the
            // direct children of that area, whatever layer the parent is on.
            pl.addParameter("@ParentAreaCode", PublicFuction.CNullToStr(areaCode));
            DataTable dt = new DataTable();
            DataSource.Query("Select AreaCode,AreaName From System_Area Where ParentAreaCode=@ParentAreaCode Order By AreaCode", pl, dt);
            return dt;
        }

        /// <summary>区县下的街道</summary>
        public DataTable GetStreets(string countyCode)
        {
            ParameterList pl = new ParameterList();
            pl.addParameter("@CountyCode", PublicFuction.CNullToStr(countyCode));
            DataTable dt = new DataTable();
            DataSource.Query("Select StreetCode,StreetName From Streets Where CountyCode=@CountyCode Order By StreetCode", pl, dt);
            return dt;
        }
        #endregion

        #region 申报与项目
        /// <summary>
        /// 删除附件后清空对应字段：basicInfo 为申报主表的附件字段，projectInfo 为项目的附件字段
        /// </summary>
        public ReturnCode UpdateFileInfo(string projectId, string developId, string fileType, string deleteOrigin)
        {
            // These two fixed arrays are the only source of the column name used in the UPDATE
            // below; fileType only selects one of them and is never concatenated itself.
            string[] projectFiles = { "ContractFile", "HouseFile", "OldFile" };
            string[] developFiles = { "BusinessLicenseFile", "TaxProofFile", "SocialSecurityFile" };
            // Any deleteOrigin other than exactly "projectInfo" targets the declaration table and
            // its three attachment columns.
            bool isProject = deleteOrigin == "projectInfo";
            // The match ignores case, and the array's own spelling is kept, so "contractfile"
            // becomes the column ContractFile.
            string column = Array.Find(isProject ? projectFiles : developFiles, c => string.Equals(c, fileType, StringComparison.OrdinalIgnoreCase));
            // An unknown attachment type, or a type from the wrong table, returns -1 before any
            // database call.
            if (column == null)
                return new ReturnCode(-1, "附件类别不正确");
            ParameterList pl = new ParameterList();
            // Either the project ID or the declaration ID is bound as @ID, depending on the table
            // chosen, and it is passed as the raw string.
            pl.addParameter("@ID", isProject ? projectId : developId);
            // The column is set to an empty string, not NULL; CheckFileState treats both forms as
            // missing through IsNull(ContractFile,'')=''.
            return DataSource.Execute("Update " + (isProject ? "Register_CompanyProject" : "Register_CompanyDeveloperInfo") + " Set " + column + "='' Where ID=@ID", pl);
        }

        /// <summary>项目编号是否已被使用</summary>
        public bool SelectSameProjectCode(string projectCode)
        {
            ParameterList pl = new ParameterList();
            pl.addParameter("@ProjectCode", projectCode);
            DataTable dt = new DataTable();
            // Count(1) produces a single row. The Rows.Count guard on the next line means an empty
            // result table reads as "not used" instead of throwing.
            DataSource.Query("Select Count(1) From Register_CompanyProject Where ProjectCode=@ProjectCode", pl, dt);
            return dt.Rows.Count > 0 && PublicFuction.CNullToInt(dt.Rows[0][0]) > 0;
        }

        /// <summary>
        /// 保存项目：字典中与 Register_CompanyProject 同名的键写入对应列；id 为空新增，否则修改。
        /// 物业类型可由 PropertyType/buildArea/CostStandard/ProjectHomeNum（逗号分隔，一一对应）组成 SonProperty。
        /// </summary>
        public ReturnCode SaveProjectForZjCredit(Dictionary<string, string> dc, ref string msg)
        {
            // Select Top 0 returns no rows but fills the column definitions. These are used to
            // filter dictionary keys and to tell string columns from other column types.
            DataTable schema = new DataTable();
            ReturnCode rc = DataSource.Query("Select Top 0 * From Register_CompanyProject", schema);
            // If the schema cannot be read, the error summary goes to msg and nothing is written.
            if (rc.Code < 0) { msg = rc.Summary; return rc; }

            // SonProperty is generated only when the caller did not supply one. It is stored back
            // into the caller's dictionary, so the loop below writes it like any other column.
            if (!dc.ContainsKey("SonProperty") && dc.ContainsKey("PropertyType"))
                dc["SonProperty"] = BuildSonProperty(dc);
            // A declaration ID is required for both insert and update. The check runs after
            // SonProperty has been added to the dictionary.
            if (!dc.ContainsKey("developId") || string.IsNullOrEmpty(dc["developId"]))
            {
                msg = "申报编号为空";
                return new ReturnCode(-1, msg);
            }
            // A missing or empty "id" key means the project is inserted; otherwise that project
            // row is updated.
            string id = dc.ContainsKey("id") ? dc["id"] : "";
            ParameterList pl = new ParameterList();
            List<string> cols = new List<string>();
            foreach (KeyValuePair<string, string> kv in dc)
            {
                // Keys are looked up by column name, and the schema's spelling is used afterwards.
                // This is why the "id" key resolves to the ID column, which the case-insensitive
                // check then skips.
                DataColumn col = schema.Columns[kv.Key];
                if (col == null || col.ColumnName.Equals("ID", StringComparison.OrdinalIgnoreCase)) continue;
                // On update, ProjectCode, CreateDate and CompanyMemberID are left out, so an edit
                // cannot change them. On insert they are written if present.
                if (!string.IsNullOrEmpty(id) && (col.ColumnName == "ProjectCode" || col.ColumnName == "CreateDate" || col.ColumnName == "CompanyMemberID")) continue;
                cols.Add(col.ColumnName);
                // An empty value for a non-string column is bound as null instead of an empty
                // string; empty strings are kept for string columns.
                pl.addParameter("@" + col.ColumnName, string.IsNullOrEmpty(kv.Value) && col.DataType != typeof(string) ? null : kv.Value);
            }
            string sql;
            if (string.IsNullOrEmpty(id))
                sql = "Insert Into Register_CompanyProject (" + string.Join(",", cols) + ") Values (@" + string.Join(",@", cols) + ")";
            else
            {
                // The project's own ID is bound to a separate @ProjectID parameter, because ID was
                // excluded from the column parameters.
                sql = "Update Register_CompanyProject Set " + string.Join(",", cols.ConvertAll(c => c + "=@" + c)) + " Where ID=@ProjectID";
                pl.addParameter("@ProjectID", id);
            }
            rc = DataSource.Execute(sql, pl);
            // msg is set on both paths: the database error summary on failure, or the fixed
            // success text.
            msg = rc.Code < 0 ? rc.Summary : "保存成功";
            return rc;
        }

        /// <summary>
        /// Turns parallel comma lists into SonProperty XML with one Item per PropertyType entry.
        /// Example: PropertyType "1,2", buildArea "100.5", no CostStandard gives Item
        /// PropertyType=1 buildArea=100.5 CostStandard from "0", then Item PropertyType=2 with
        /// buildArea also from "0", because the area list has only one entry.
        /// </summary>
        private static string BuildSonProperty(Dictionary<string, string> dc)
        {
            // The number of PropertyType entries sets the number of Items; extra entries in the
            // other lists are ignored. The caller checks that this key exists.
            string[] types = dc["PropertyType"].Split(',');
            // A list that is absent becomes an empty array, so every position in it falls back to
            // "0" below.
            string[] areas = dc.ContainsKey("buildArea") ? dc["buildArea"].Split(',') : new string[0];
            string[] costs = dc.ContainsKey("CostStandard") ? dc["CostStandard"].Split(',') : new string[0];
            string[] homes = dc.ContainsKey("ProjectHomeNum") ? dc["ProjectHomeNum"].Split(',') : new string[0];
            // Values pass through CNullToInt and CStrToDec before formatting, so the attributes
            // hold the helpers' output rather than the raw input text.
            StringBuilder sb = new StringBuilder("<Root>");
            for (int i = 0; i < types.Length; i++)
            {
                sb.AppendFormat("<Item PropertyType=\"{0}\" buildArea=\"{1}\" CostStandard=\"{2}\" ProjectHomeNum=\"{3}\"{4} />",
                    PublicFuction.CNullToInt(types[i]),
                    PublicFuction.CStrToDec(i < areas.Length ? areas[i] : "0"),
                    PublicFuction.CStrToDec(i < costs.Length ? costs[i] : "0"),
                    PublicFuction.CNullToInt(i < homes.Length ? homes[i] : "0"),
                    ItemAttr(dc, "HouseFold", i) + ItemAttr(dc, "ElectricLoss", i));
            }
            // The XML root is closed after the last Item; SumBuildArea and UpdateNumArea parse
            // this shape back by reading Root's child elements.
            return sb.Append("</Root>").ToString();
        }

        /// <summary>逗号分隔的项目子项值（二手房交易均价 HouseFold、年耗电量 ElectricLoss）中第 i 个，写成 Item 的属性</summary>
        private static string ItemAttr(Dictionary<string, string> dc, string key, int i)
        {
            // A missing or null key produces no attribute at all, rather than an attribute with
            // value 0.
            if (!dc.ContainsKey(key) || dc[key] == null) return "";
            string[] values = dc[key].Split(',');
            // The leading space separates this attribute from the one before it. A missing
            // position in a present list becomes "0". Example: HouseFold "3.2" at i=1 yields the
            // value of CStrToDec("0").
            return " " + key + "=\"" + PublicFuction.CStrToDec(i < values.Length ? values[i] : "0") + "\"";
        }

        /// <summary>
        /// Shared SELECT for project lists. The aliases p, c, a and s carry the province, city,
        /// area and street names. Left joins keep projects whose codes have no match. The text ends
        /// with a space so a Where clause can be appended directly.
        /// </summary>
        private const string ProjectSelect = @"Select P.*,A1.AreaName p,A2.AreaName c,A3.AreaName a,S.StreetName s
                From Register_CompanyProject P
                left join System_Area A1 on A1.AreaCode=P.Province
                left join System_Area A2 on A2.AreaCode=P.City
                left join System_Area A3 on A3.AreaCode=P.Area
                left join Streets S on S.StreetCode=P.Street ";

        /// <summary>某申报的全部项目</summary>
        public DataTable GetProjectsByDevelopId2(string developId)
        {
            ParameterList pl = new ParameterList();
            pl.addParameter("@developId", developId);
            DataTable dt = new DataTable();
            // The declaration ID is bound as the raw string, unlike GetProjectsByDevelopId, which
            // converts it to Int64 and skips the name joins.
            DataSource.Query(ProjectSelect + "Where P.developId=@developId Order By P.ID", pl, dt);
            return dt;
        }

        /// <summary>某申报中审核员所管辖区县（System_Users.AreaCode）内的项目</summary>
        public DataTable GetProjectsByDevelopIdAndArea(string developId, string userId)
        {
            ParameterList pl = new ParameterList();
            pl.addParameter("@developId", developId);
            pl.addParameter("@UserID", PublicFuction.CNullToInt(userId));
            DataTable dt = new DataTable();
            // Only projects whose Area code matches one of the auditor's System_Users.AreaCode
            // values are kept; an unknown user gives no rows.
            DataSource.Query(ProjectSelect + "Where P.developId=@developId And P.Area In (Select AreaCode From System_Users Where UserID=@UserID) Order By P.ID", pl, dt);
            return dt;
        }

        /// <summary>单个项目（含省市区名称 province/city/county）</summary>
        public DataTable GetProjectInfoByPid(string projectId)
        {
            ParameterList pl = new ParameterList();
            pl.addParameter("@ID", projectId);
            DataTable dt = new DataTable();
            // Uses different aliases (province, city, county) from ProjectSelect and has no street
            // join.
            DataSource.Query(@"Select P.*,A1.AreaName province,A2.AreaName city,A3.AreaName county From Register_CompanyProject P
                left join System_Area A1 on A1.AreaCode=P.Province
                left join System_Area A2 on A2.AreaCode=P.City
                left join System_Area A3 on A3.AreaCode=P.Area
                Where P.ID=@ID", pl, dt);
            return dt;
        }

        /// <summary>
        /// 删除会员的活动申报（Register_WebResourceActivity.ID）及其申报信息、项目、优良/不良信息；已上报（2）、审核通过（3）、已公示（5）的不能删除
        /// </summary>
        public ReturnCode del(string id)
        {
            ParameterList pl = new ParameterList();
            pl.addParameter("@ID", PublicFuction.CNullToInt64(id));
            DataTable dt = new DataTable();
            // Reads the status of the activity application, not of the declaration; IsNull turns a
            // missing status into 0.
            DataSource.Query("Select IsNull(Status,0) From Register_WebResourceActivity Where ID=@ID", pl, dt);
            // An ID with no activity row returns -1 and deletes nothing.
            if (dt.Rows.Count == 0) return new ReturnCode(-1, "申报不存在");
            int status = PublicFuction.CNullToInt(dt.Rows[0][0]);
            // Statuses 2, 3 and 5 block deletion; every other value, including 0, may be deleted.
            if (status == 2 || status == 3 || status == 5) return new ReturnCode(-1, "申报已上报，不能删除");
            // The statement order matters. Projects and negative info are found through
            // declaration rows, so they must be deleted while those rows still exist. Deleting the
            // declarations first would leave those rows orphaned.
            ReturnCode rc = DataSource.Execute(@"Delete From Register_CompanyProject Where developId In (Select ID From Register_CompanyDeveloperInfo Where WebResourceActivityID=@ID);
                Delete From Register_NegativeInfo Where DevelopID In (Select ID From Register_CompanyDeveloperInfo Where WebResourceActivityID=@ID);
                Delete From Register_CompanyDeveloperInfo Where WebResourceActivityID=@ID;
                Delete From Register_WebResourceActivity Where ID=@ID", pl);
            // The success text is set only when Code equals ReturnCode.Success; any other code
            // keeps DataSource's summary.
            if (rc.Code == ReturnCode.Success) rc.Summary = "删除成功";
            return rc;
        }

        /// <summary>删除项目</summary>
        public ReturnCode DelProject(string projectId)
        {
            ParameterList pl = new ParameterList();
            pl.addParameter("@ID", projectId);
            // Deletes by ID only; it does not check the declaration's status or owner.
            ReturnCode rc = DataSource.Execute("Delete From Register_CompanyProject Where ID=@ID", pl);
            // Here the success text depends on Code being greater than zero, not on
            // ReturnCode.Success.
            if (rc.Code > 0) rc.Summary = "删除成功";
            return rc;
        }

        /// <summary>申报全部信息：基本信息、优良信息、不良信息、项目</summary>
        public DataSet GetDevelopAllInfo(string developId)
        {
            ParameterList pl = new ParameterList();
            pl.addParameter("@ID", developId);
            DataSet ds = new DataSet();
            // Four result sets arrive in order: Tables[0] the declaration, Tables[1] Type=1 info
            // with the integral TypeName, Tables[2] Type=0 info, and Tables[3] the projects.
            DataSource.Query(@"Select * From Register_CompanyDeveloperInfo Where ID=@ID;
                Select N.*,T.TypeName From Register_NegativeInfo N left join Register_TypeValue_Integral T on T.TypeCode=N.IntegralID Where N.DevelopID=@ID And N.Type=1 Order By N.ID;
                Select N.* From Register_NegativeInfo N Where N.DevelopID=@ID And N.Type=0 Order By N.ID;
                Select * From Register_CompanyProject Where developId=@ID Order By ID", pl, ds);
            return ds;
        }

        /// <summary>申报状态（Status）</summary>
        public string GetDevelopRecordState(string developId)
        {
            ParameterList pl = new ParameterList();
            pl.addParameter("@ID", developId);
            DataTable dt = new DataTable();
            DataSource.Query("Select Status From Register_CompanyDeveloperInfo Where ID=@ID", pl, dt);
            // Returns an empty string both when the declaration does not exist and when CNullToStr
            // turns a null Status into empty.
            return dt.Rows.Count > 0 ? PublicFuction.CNullToStr(dt.Rows[0][0]) : string.Empty;
        }

        /// <summary>退回前的审核状态（BeforeStatus），从未审核过为空</summary>
        public string GetBeforeStatus(string developId)
        {
            ParameterList pl = new ParameterList();
            pl.addParameter("@ID", developId);
            DataTable dt = new DataTable();
            DataSource.Query("Select BeforeStatus From Register_CompanyDeveloperInfo Where ID=@ID", pl, dt);
            return dt.Rows.Count > 0 ? PublicFuction.CNullToStr(dt.Rows[0][0]) : string.Empty;
        }

        /// <summary>未上传合同附件的项目</summary>
        public DataTable CheckFileState(string developId)
        {
            ParameterList pl = new ParameterList();
            pl.addParameter("@developId", developId);
            DataTable dt = new DataTable();
            // IsNull(ContractFile,'')='' catches both a NULL column and the empty string that
            // UpdateFileInfo writes after a delete.
            DataSource.Query("Select ID,ProjectName From Register_CompanyProject Where developId=@developId And IsNull(ContractFile,'')='' Order By ID", pl, dt);
            return dt;
        }

        /// <summary>完成申报：状态改为已上报（2），记录上报时间；所属会员活动申报（WebResourceActivityID）同改为已上报</summary>
        public ReturnCode FinishDeclareInfo(string developId)
        {
            ParameterList pl = new ParameterList();
            pl.addParameter("@ID", developId);
            // The submit time is taken from the web server's clock and bound as DateTime.
            pl.addParameter("@SubmitDate", SqlDbType.DateTime, 8, DateTime.Now);
            // The declaration moves to 2 only from 0 (or null), 4, 6 or 7. The second statement
            // sees the first one's result, so the activity follows only if the declaration is now
            // at 2. Example: a declaration at 3 matches neither update.
            ReturnCode rc = DataSource.Execute(@"Update Register_CompanyDeveloperInfo Set Status=2,SubmitDate=@SubmitDate Where ID=@ID And IsNull(Status,0) In (0,4,6,7)
                Update Register_WebResourceActivity Set Status=2 Where ID=(Select WebResourceActivityID From Register_CompanyDeveloperInfo Where ID=@ID And Status=2)", pl);
            // The success text depends only on the batch's return code. A declaration whose status
            // was not eligible may still report success.
            if (rc.Code == ReturnCode.Success) rc.Summary = "上报成功";
            return rc;
        }

        /// <summary>按项目重算申报的项目数和总建筑面积</summary>
        public void UpdateProjectNumAndArea(ReturnCode rc, string developId, string type)
        {
            // Reuses the joined project query but reads only SonProperty; the row count becomes
            // ProjectNum.
            DataTable dt = GetProjectsByDevelopId2(developId);
            decimal area = 0;
            foreach (DataRow dr in dt.Rows)
                area += SumBuildArea(PublicFuction.CNullToStr(dr["SonProperty"]));
            ParameterList pl = new ParameterList();
            pl.addParameter("@ID", developId);
            pl.addParameter("@ProjectNum", dt.Rows.Count);
            pl.addParameter("@ProjectArea", SqlDbType.Decimal, 18, area);
            ReturnCode r = DataSource.Execute("Update Register_CompanyDeveloperInfo Set ProjectNum=@ProjectNum,ProjectArea=@ProjectArea Where ID=@ID", pl);
            // The result goes back through the caller's ReturnCode object. When rc is null the
            // outcome is discarded.
            if (rc != null) { rc.Code = r.Code; rc.Summary = r.Summary; }
        }

        /// <summary>SonProperty（&lt;Root&gt;&lt;Item buildArea=".."/&gt;&lt;/Root&gt;）中建筑面积之和</summary>
        public static decimal SumBuildArea(string sonProperty)
        {
            // Example: "<Root><Item buildArea=\"100\"/><Item buildArea=\"50.5\"/></Root>" sums to
            // 150.5. An empty or null input returns 0 at once.
            decimal area = 0;
            if (string.IsNullOrEmpty(sonProperty)) return 0;
            try
            {
                // Every child of the root is read whatever its name. A missing buildArea attribute
                // passes null to CNullToDec.
                foreach (System.Xml.Linq.XElement e in System.Xml.Linq.XElement.Parse(sonProperty).Elements())
                    area += PublicFuction.CNullToDec(e.Attribute("buildArea") == null ? null : e.Attribute("buildArea").Value);
            }
            catch (System.Xml.XmlException) { }
            // XElement.Parse reads the whole string before any element is visited, so malformed
            // XML throws before anything is added and the method returns 0. Only XmlException is
            // caught.
            return area;
        }

        /// <summary>会员最近的项目导入错误（Wygl_Charge_CalcError）</summary>
        public DataTable GetProjectError(string userId)
        {
            ParameterList pl = new ParameterList();
            pl.addParameter("@UserID", PublicFuction.CNullToStr(userId));
            DataTable dt = new DataTable();
            // The user ID is bound as a string and every row for that user is returned, oldest ID
            // first.
            DataSource.Query("Select * From Wygl_Charge_CalcError Where UserID=@UserID Order By ID", pl, dt);
            return dt;
        }

        /// <summary>写申报操作日志</summary>
        public ReturnCode AddDevelopOperateLogs(string userId, string developId, string type, string content)
        {
            ParameterList pl = new ParameterList();
            pl.addParameter("@UserID", PublicFuction.CNullToStr(userId));
            pl.addParameter("@DevelopID", PublicFuction.CNullToStr(developId));
            pl.addParameter("@Type", PublicFuction.CNullToStr(type));
            pl.addParameter("@Content", content);
            // CreateDate is the web server's current time, not a database default.
            pl.addParameter("@CreateDate", SqlDbType.DateTime, 8, DateTime.Now);
            return DataSource.Execute("Insert Into Register_DevelopOperateLogs (UserID,DevelopID,Type,Content,CreateDate) Values (@UserID,@DevelopID,@Type,@Content,@CreateDate)", pl);
        }
        #endregion

        #region 审核与公示
        /// <summary>审核员的角色名（System_Roles.RoleName），不是审核员为空</summary>
        public string GetCheckerName(string userId)
        {
            ParameterList pl = new ParameterList();
            pl.addParameter("@UserID", PublicFuction.CNullToInt(userId));
            DataTable dt = new DataTable();
            // Any role at all gives a non-empty name. The lowest RoleID decides which name is
            // returned, and an empty result is what other methods treat as "not an auditor".
            DataSource.Query(@"Select Top 1 c.RoleName From System_RoleUser b join System_Roles c on b.RoleID=c.RoleID
                Where b.UserID=@UserID Order By c.RoleID", pl, dt);
            return dt.Rows.Count > 0 ? PublicFuction.CNullToStr(dt.Rows[0][0]) : string.Empty;
        }

        /// <summary>审核员的角色编号，逗号分隔</summary>
        public string GetRoleIDString(string userId)
        {
            ParameterList pl = new ParameterList();
            pl.addParameter("@UserID", PublicFuction.CNullToInt(userId));
            DataTable dt = new DataTable();
            DataSource.Query("Select RoleID From System_RoleUser Where UserID=@UserID Order By RoleID", pl, dt);
            List<string> ids = new List<string>();
            foreach (DataRow dr in dt.Rows) ids.Add(PublicFuction.CNullToStr(dr[0]));
            // A user with no roles yields an empty string. Example: roles 3 and 7 give "3,7".
            return string.Join(",", ids);
        }

        /// <summary>审核员的角色编号</summary>
        public string[] GetRoleID(string userId)
        {
            // RemoveEmptyEntries turns the empty string of a user without roles into a zero-length
            // array rather than an array holding one empty string.
            return GetRoleIDString(userId).Split(new[] { ',' }, StringSplitOptions.RemoveEmptyEntries);
        }

        /// <summary>申报状态（Status）</summary>
        public string GetDevelopStatus(string developId)
        {
            return GetDevelopRecordState(developId);
        }

        /// <summary>申报信息；condition 以 and 开头，别名 a</summary>
        public DataTable GetCompanyDevelopInfos(string condition)
        {
            DataTable dt = new DataTable();
            // The condition is appended after "Where 1=1 ", so an empty condition returns every
            // declaration and a non-empty one must start with And.
            DataSource.Query("Select a.* From Register_CompanyDeveloperInfo a Where 1=1 " + condition, dt);
            return dt;
        }

        /// <summary>请求是否合法：type 为空时申报须是该会员的，审核类请求须是审核员</summary>
        public bool CheckRequestLegality(string developId, string userId, string type)
        {
            // An empty type means a member request: the declaration must have this ID and belong
            // to this member ID.
            if (string.IsNullOrEmpty(type))
            {
                ParameterList pl = new ParameterList();
                pl.addParameter("@ID", PublicFuction.CNullToInt64(developId));
                pl.addParameter("@MemberID", PublicFuction.CNullToInt64(userId));
                DataTable dt = new DataTable();
                DataSource.Query("Select ID From Register_CompanyDeveloperInfo Where ID=@ID And MemberID=@MemberID", pl, dt);
                return dt.Rows.Count > 0;
            }
            // Any non-empty type only requires the user to hold a role; the declaration ID is not
            // checked on this path.
            return !string.IsNullOrEmpty(GetCheckerName(userId));
        }

        /// <summary>项目（ID）所在的申报 ID，没有该项目时为空</summary>
        public string GetProjectDevelopId(string projectId)
        {
            DataTable project = GetProjectInfoByPid(projectId);
            // Goes through the project detail query and reads its developId column; a missing
            // project gives an empty string.
            return project.Rows.Count > 0 ? PublicFuction.CNullToStr(project.Rows[0]["developId"]) : "";
        }

        /// <summary>后台登录（Session["UserID"]），或申报属于当前登录会员（Session["WEBUserID"]）</summary>
        public bool IsMyDevelop(string developId)
        {
            // Outside an HTTP request, or without session state, session is null and the method
            // returns false.
            System.Web.SessionState.HttpSessionState session = System.Web.HttpContext.Current == null ? null : System.Web.HttpContext.Current.Session;
            // Any back-office login in the session accepts every declaration without checking
            // ownership.
            if (session != null && session["UserID"] != null) return true;
            // Front-end members must own the declaration; the empty type selects the ownership
            // branch of CheckRequestLegality.
            return session != null && session["WEBUserID"] != null && CheckRequestLegality(developId, session["WEBUserID"].ToString(), "");
        }

        /// <summary>省级确认：市级审核通过（5）的申报改为省级已确认（8），省级得分未给时取市级得分，追加确认意见</summary>
        public ReturnCode ProvinceConfirm(string developId, string userId, string remark)
        {
            string checker = GetCheckerName(userId);
            // A user without any role is refused with -100 before the database is touched.
            if (string.IsNullOrEmpty(checker)) return new ReturnCode(-100, "确认失败，请联系管理员！");
            ParameterList pl = new ParameterList();
            pl.addParameter("@ID", PublicFuction.CNullToInt64(developId));
            // The remark appended reads role name, a full-width colon, the text (or "确认" when
            // empty) and a full stop. Example: role X with no remark appends "X：确认。".
            pl.addParameter("@Remark", checker + "：" + (string.IsNullOrEmpty(remark) ? "确认" : remark) + "。");
            DataTable dt = new DataTable();
            // In SQL UPDATE, right-hand columns read pre-update values, so BeforeStatus receives
            // the old text "5". ProvinceScore is kept if already set and otherwise copied from
            // CityScore. @@ROWCOUNT in the same batch returns the affected rows through Query.
            ReturnCode rc = DataSource.Query(@"Update Register_CompanyDeveloperInfo Set BeforeStatus=Convert(nvarchar(10),Status),Status=8,
                ProvinceScore=IsNull(ProvinceScore,CityScore),AuditRemark=IsNull(AuditRemark,'')+@Remark Where ID=@ID And Status=5
                Select @@ROWCOUNT Affected", pl, dt);
            if (rc.Code < 0) return rc;
            // Zero affected rows means the declaration was missing or not at status 5, and no log
            // is written.
            if (dt.Rows.Count == 0 || PublicFuction.CNullToInt(dt.Rows[0][0]) == 0) return new ReturnCode(-100, "该申报不是市级审核通过状态，不能确认！");
            // The log is written only after a successful confirmation; its own return code is
            // ignored.
            AddDevelopOperateLogs(userId, developId, "provinceConfirm", "省级确认。");
            return new ReturnCode(ReturnCode.Success, "确认成功");
        }

        /// <summary>企业自评分（CompanyScore）作为区县评分</summary>
        public void UpdateCompanyScoresToCounty(ReturnCode rc, string developId)
        {
            // Copies the company's self-score into the county score column inside the database; a
            // null source copies as null.
            CopyScore(rc, developId, "CompanyScore", "CountyScore");
        }

        /// <summary>区县评分作为市级评分</summary>
        public void UpdateCountyScoresToCity(ReturnCode rc, string developId)
        {
            CopyScore(rc, developId, "CountyScore", "CityScore");
        }

        /// <summary>市级评分作为省级评分</summary>
        public void UpdateCityScoresToProvince(ReturnCode rc, string developId)
        {
            CopyScore(rc, developId, "CityScore", "ProvinceScore");
        }

        private static void CopyScore(ReturnCode rc, string developId, string from, string to)
        {
            ParameterList pl = new ParameterList();
            pl.addParameter("@ID", developId);
            // The column names come only from the three fixed calls above, so the UPDATE copies
            // one score column into another within the same row.
            ReturnCode r = DataSource.Execute("Update Register_CompanyDeveloperInfo Set " + to + "=" + from + " Where ID=@ID", pl);
            // Same pattern as UpdateProjectNumAndArea: the outcome is reported through rc only
            // when rc is not null.
            if (rc != null) { rc.Code = r.Code; rc.Summary = r.Summary; }
        }

        /// <summary>
        /// 公示：publishState 1 公示，0 取消公示；single 为一条申报，否则为 developIds 中逗号分隔的多条
        /// </summary>
        public ReturnCode PublishInfo(string userId, string developId, string publishState, string mode, string developIds)
        {
            ParameterList pl = new ParameterList();
            // publishState is converted to an int; the Coalesce follow-up below treats only 1 as
            // publishing.
            pl.addParameter("@PublishState", PublicFuction.CNullToInt(publishState));
            pl.addParameter("@PublishUserID", PublicFuction.CNullToStr(userId));
            pl.addParameter("@PublishDate", SqlDbType.DateTime, 8, DateTime.Now);
            string where;
            // Only the exact text "single" selects one declaration; any other mode uses the
            // developIds list.
            if (mode == "single")
            {
                pl.addParameter("@ID", developId);
                where = "ID=@ID";
            }
            else
            {
                // Each part is converted to Int64 and written back with ToString, so the In list
                // holds only positive integers. Example: "12,15" becomes "ID In (12,15)", and
                // parts that convert to 0 or less are dropped.
                List<string> ids = new List<string>();
                foreach (string s in PublicFuction.CNullToStr(developIds).Split(','))
                    if (PublicFuction.CNullToInt64(s) > 0) ids.Add(PublicFuction.CNullToInt64(s).ToString());
                // If no usable ID is left, -1 is returned before any update is made.
                if (ids.Count == 0) return new ReturnCode(-1, "没有要公示的申报");
                where = "ID In (" + string.Join(",", ids) + ")";
            }
            // The declarations are updated first; if that fails, the activity rows are left
            // untouched.
            ReturnCode rc = DataSource.Execute("Update Register_CompanyDeveloperInfo Set PublishState=@PublishState,PublishUserID=@PublishUserID,PublishDate=@PublishDate Where " + where, pl);
            if (rc.Code < 0) return rc;
            // 公示时把最终得分（省、市、区县、企业自评依次取有值的）与信用等级写入申报所属的活动记录（Status=5 已公示），取消公示时活动退回待公示（4）
            DataTable dt = new DataTable();
            // Reuses the same Where text and parameters. Coalesce takes the first non-null score
            // among province, city, county and company, else 0. Example: ProvinceScore null and
            // CityScore 35 gives 35.
            DataSource.Query("Select WebResourceActivityID,Coalesce(ProvinceScore,CityScore,CountyScore,CompanyScore,0) FinalScore From Register_CompanyDeveloperInfo Where " + where, pl, dt);
            bool publish = PublicFuction.CNullToInt(publishState) == 1;
            foreach (DataRow dr in dt.Rows)
            {
                decimal score = PublicFuction.CNullToDec(dr["FinalScore"]);
                ParameterList pa = new ParameterList();
                pa.addParameter("@ID", PublicFuction.CNullToInt64(dr["WebResourceActivityID"]));
                // Publishing sets the activity to 5 with the final score and rank. Unpublishing
                // sets only status 4 and leaves FinalTotal and CreRank unchanged.
                pa.addParameter("@Status", publish ? 5 : 4);
                pa.addParameter("@FinalTotal", SqlDbType.Decimal, 18, score);
                pa.addParameter("@CreRank", GetCreRank(score));
                // The return codes of these per-activity updates are not checked; the method's
                // result reflects only the declaration update.
                DataSource.Execute(publish ? "Update Register_WebResourceActivity Set Status=@Status,FinalTotal=@FinalTotal,CreRank=@CreRank Where ID=@ID"
                    : "Update Register_WebResourceActivity Set Status=@Status Where ID=@ID", pa);
            }
            // A positive Code from Execute is replaced by ReturnCode.Success; a zero Code is
            // returned unchanged.
            if (rc.Code > 0) rc.Code = ReturnCode.Success;
            return rc;
        }

        /// <summary>信用等级：40 分及以上 AAA，30 AA，20 A，10 B，其余 C</summary>
        public static string GetCreRank(decimal score)
        {
            // Each threshold is inclusive: 40 gives AAA, 39.9 gives AA, 10 gives B, and 9.99 or
            // any negative score gives C.
            return score >= 40 ? "AAA" : score >= 30 ? "AA" : score >= 20 ? "A" : score >= 10 ? "B" : "C";
        }
        #endregion

        #region 年度数据采集（物业服务企业数据采集表：会员活动申报 Register_WebResourceActivity + 申报主表 + 在管项目）
        /// <summary>省份名称（Province）</summary>
        public DataTable GetProvinces()
        {
            DataTable dt = new DataTable();
            // Returns names only, under the column name Province, for callers that look up
            // provinces by name.
            DataSource.Query("Select AreaName As Province From System_Area Where Layer=1 Order By AreaCode", dt);
            return dt;
        }

        /// <summary>省份（名称）下的城市名称（City，同 GetNewCitys）</summary>
        public DataTable GetCitys(string provinceName)
        {
            // Same result as GetNewCitys, including the City alias.
            return GetNewCitys(provinceName);
        }

        /// <summary>省份（名称）下的城市：编码 AreaCode、名称 AreaName（亦作 City）</summary>
        public DataTable GetNewCitys(string provinceName)
        {
            ParameterList pl = new ParameterList();
            pl.addParameter("@Province", PublicFuction.CNullToStr(provinceName));
            DataTable dt = new DataTable();
            // Self-join: A is the top-layer area with the given name and B are its direct
            // children, so only a province name matches.
            DataSource.Query("Select B.AreaCode,B.AreaName,B.AreaName As City From System_Area A Inner Join System_Area B On B.ParentAreaCode=A.AreaCode Where A.AreaName=@Province And A.Layer=1 Order By B.AreaCode", pl, dt);
            return dt;
        }

        /// <summary>
        /// 按会员活动申报 ID 取数据采集表：ID、ResourceID、Status 为会员活动申报的，DevelopID 为申报主表 ID，其后为申报主表各列
        /// </summary>
        public DataTable GetByResourceId(string webResourceActivityId)
        {
            ParameterList pl = new ParameterList();
            pl.addParameter("@ID", PublicFuction.CNullToInt64(webResourceActivityId));
            DataTable dt = new DataTable();
            // The activity's ID, status and remark come first. The declaration ID is exposed
            // separately as DevelopID, and the activity remark is renamed so it does not clash
            // with the declaration's own AuditRemark.
            DataSource.Query(@"Select B.ID,B.ResourceID,B.Status,B.AuditRemark As ActivityAuditRemark,C.Title,A.ID As DevelopID,A.*
                From Register_CompanyDeveloperInfo A Inner Join Register_WebResourceActivity B On A.WebResourceActivityID=B.ID
                Left Join WEB_Resource C On B.ResourceID=C.ID Where B.ID=@ID", pl, dt);
            return dt;
        }

        /// <summary>按会员活动申报 ID 取数据采集表（同 GetByResourceId）</summary>
        public DataTable GetCompanyDeveloperInfo(string webResourceActivityId)
        {
            // Delegates unchanged.
            return GetByResourceId(webResourceActivityId);
        }

        /// <summary>按申报主表 ID 取申报</summary>
        public DataTable GetCompanyDeveloperInfoById(string developId)
        {
            ParameterList pl = new ParameterList();
            pl.addParameter("@ID", PublicFuction.CNullToInt64(developId));
            DataTable dt = new DataTable();
            // Declaration ID is converted to Int64; zero or one row is expected.
            DataSource.Query("Select * From Register_CompanyDeveloperInfo Where ID=@ID", pl, dt);
            return dt;
        }

        /// <summary>按申报主表 ID 取申报（同 GetCompanyDeveloperInfoById）</summary>
        public DataTable GetByDevelopId(string developId)
        {
            // Delegates unchanged.
            return GetCompanyDeveloperInfoById(developId);
        }

        /// <summary>会员活动申报 ID 对应的申报主表记录</summary>
        public DataTable GetByWebResourceActivityID(string webResourceActivityId)
        {
            ParameterList pl = new ParameterList();
            pl.addParameter("@ID", PublicFuction.CNullToInt64(webResourceActivityId));
            DataTable dt = new DataTable();
            // Finds the declaration through its activity link rather than its own ID.
            DataSource.Query("Select * From Register_CompanyDeveloperInfo Where WebResourceActivityID=@ID", pl, dt);
            return dt;
        }

        /// <summary>会员活动申报 ID 对应的申报主表 ID</summary>
        public string GetDevelopIdByWebRid(string webResourceActivityId)
        {
            DataTable dt = GetByWebResourceActivityID(webResourceActivityId);
            // Only the first row's ID is used; an application with no declaration returns an empty
            // string.
            return dt.Rows.Count > 0 ? PublicFuction.CNullToStr(dt.Rows[0]["ID"]) : string.Empty;
        }

        /// <summary>
        /// 保存浙江信用申报的企业基本信息（同 Save）：developId（申报主表 ID）为空时在活动 form["resourceID"] 下为会员新建申报，
        /// 否则修改该申报。developId 返回申报主表 ID。
        /// </summary>
        public ReturnCode SaveBasicInfoForZjCredit(System.Collections.Specialized.NameValueCollection form, ref string developId, string memberID)
        {
            // An empty activity ID makes Save create a new application and declaration; a known
            // declaration makes Save update its activity.
            string activityId = "";
            if (!string.IsNullOrEmpty(developId))
            {
                DataTable dt = GetByDevelopId(developId);
                // An unknown declaration ID returns -1 without calling Save.
                if (dt.Rows.Count == 0) return new ReturnCode(-1, "申报不存在");
                activityId = PublicFuction.CNullToStr(dt.Rows[0]["WebResourceActivityID"]);
            }
            // Save fills activityId by reference, which is needed for a new application.
            ReturnCode rc = Save(form, ref activityId, memberID);
            // The declaration ID is resolved again from the activity only on success, so on
            // failure developId keeps its input value.
            if (rc.Code >= 0) developId = GetDevelopIdByWebRid(activityId);
            return rc;
        }

        /// <summary>数据采集表中会员所填各项（广东、武汉的表按列名逐项写到同名书签）</summary>
        private const string FormColumns = @"A.CompanyName,A.CompanyProvince,A.CompanyCity,A.Corporation,A.CorporationCode,A.Address,Convert(varchar(10),A.FoundDate,120) As FoundDate,
                A.LinkMan,A.MobilePhone,A.YearCapital,A.EmployeeNum,A.CompanyRange,A.ParentCompany,A.Relation,A.ProjectNum,A.ProjectArea";

        /// <summary>广东：按会员活动申报 ID 取数据采集表所填各项</summary>
        public DataTable GdGetByResourceId(string webResourceActivityId)
        {
            ParameterList pl = new ParameterList();
            pl.addParameter("@ID", PublicFuction.CNullToInt64(webResourceActivityId));
            DataTable dt = new DataTable();
            // FormColumns renders FoundDate with CONVERT style 120 into ten characters
            // (yyyy-mm-dd), so the date arrives as text.
            DataSource.Query("Select " + FormColumns + " From Register_CompanyDeveloperInfo A Where A.WebResourceActivityID=@ID", pl, dt);
            return dt;
        }

        /// <summary>武汉：按会员活动申报 ID 取数据采集表所填各项</summary>
        public DataTable WhGetByResourceId(string webResourceActivityId)
        {
            // Same query as the Guangdong version.
            return GdGetByResourceId(webResourceActivityId);
        }

        /// <summary>会员活动申报（ID 以逗号分隔）的全部在管项目，按申报、项目排序</summary>
        public DataTable GetAllCompanyDeveloperProjects(string webResourceActivityIds)
        {
            ParameterList pl = new ParameterList();
            List<string> ids = new List<string>();
            foreach (string part in PublicFuction.CNullToStr(webResourceActivityIds).Split(','))
            {
                // Blank parts are skipped without consuming a parameter number.
                if (part.Trim().Length == 0) continue;
                // The parameter is named from ids.Count before the Add on the next line, so names
                // and list positions match. Example: "7,,9" binds @ID0=7 and @ID1=9 and builds In
                // (@ID0,@ID1).
                pl.addParameter("@ID" + ids.Count, PublicFuction.CNullToInt64(part));
                ids.Add("@ID" + ids.Count);
            }
            DataTable dt = new DataTable();
            // With no IDs the query is skipped, and an empty table with no columns is returned.
            if (ids.Count == 0) return dt;
            DataSource.Query("Select P.* From Register_CompanyProject P Inner Join Register_CompanyDeveloperInfo A On P.developId=A.ID Where A.WebResourceActivityID In (" + string.Join(",", ids) + ") Order By A.ID,P.ID", pl, dt);
            return dt;
        }

        /// <summary>
        /// 保存数据采集表：id（会员活动申报 ID）为空时在活动 form["resourceID"] 下为会员新建会员活动申报与申报主表，否则修改；
        /// 表单中与申报主表同名的字段写入对应列，form["Status"] 写到会员活动申报上（默认 1 未上报）。
        /// 会员不能修改已上报（2、3、5）的申报。id 返回会员活动申报 ID。
        /// </summary>
        public ReturnCode Save(System.Collections.Specialized.NameValueCollection form, ref string id, string memberID)
        {
            DataTable schema = new DataTable();
            // The empty schema decides which form keys are real declaration columns and which
            // column types need null for blank input.
            ReturnCode rc = DataSource.Query("Select Top 0 * From Register_CompanyDeveloperInfo", schema);
            if (rc.Code < 0) return rc;
            // Keys, ownership, status and the project totals maintained by UpdateNumArea cannot be
            // set from the form; form Status is routed to the activity instead.
            string[] skip = { "ID", "WebResourceActivityID", "MemberID", "CreateUserID", "CreateDate", "Status", "ProjectNum", "ProjectArea" };
            ParameterList pl = new ParameterList();
            List<string> cols = new List<string>();
            foreach (string key in form.AllKeys)
            {
                // NameValueCollection can hold a null key, so null keys are skipped before the
                // schema lookup.
                if (key == null || !schema.Columns.Contains(key) || Array.Exists(skip, s => string.Equals(s, key, StringComparison.OrdinalIgnoreCase))) continue;
                DataColumn col = schema.Columns[key];
                string v = form[key];
                cols.Add(col.ColumnName);
                // Unlike the project saves, whitespace-only input for a non-string column also
                // becomes null.
                pl.addParameter("@" + col.ColumnName, string.IsNullOrWhiteSpace(v) && col.DataType != typeof(string) ? null : v);
            }
            long member = PublicFuction.CNullToInt64(memberID);
            int status = PublicFuction.CNullToInt(form["Status"]);
            pl.addParameter("@MemberID", member);
            // A status below 1, including a missing one, is stored as 1. Example: "2" stays 2,
            // while "" or "0" becomes 1.
            pl.addParameter("@Status", status < 1 ? 1 : status);
            // One timestamp is shared by both inserts so the activity and declaration creation
            // times match.
            pl.addParameter("@Now", SqlDbType.DateTime, 8, DateTime.Now);
            if (string.IsNullOrEmpty(id))
            {
                long resourceId = PublicFuction.CNullToInt64(form["resourceID"]);
                // New applications need a positive resource ID and a positive member ID.
                if (resourceId < 1 || member < 1) return new ReturnCode(-1, "请从活动进入申报");
                pl.addParameter("@ResourceID", resourceId);
                DataTable dt = new DataTable();
                // The INSERT copies TypeID from WEB_Resource in the same batch as
                // SCOPE_IDENTITY(). If the resource row is missing, nothing is inserted and the
                // identity comes back null.
                rc = DataSource.Query("Insert Into Register_WebResourceActivity(ResourceID,MemberID,TypeID,Status,CreateDate) Select @ResourceID,@MemberID,TypeID,@Status,@Now From WEB_Resource Where ID=@ResourceID Select SCOPE_IDENTITY() As ID", pl, dt);
                if (rc.Code < 0) return rc;
                // A null or non-positive identity is reported as a missing activity, and no
                // declaration is created.
                if (dt.Rows.Count == 0 || PublicFuction.CNullToInt64(dt.Rows[0]["ID"]) < 1) return new ReturnCode(-1, "活动不存在");
                long activityId = PublicFuction.CNullToInt64(dt.Rows[0]["ID"]);
                pl.addParameter("@WebResourceActivityID", activityId);
                // The member is recorded as both MemberID and CreateUserID. Form columns are
                // appended only when present, so the column and value lists stay aligned.
                rc = DataSource.Execute("Insert Into Register_CompanyDeveloperInfo(WebResourceActivityID,MemberID,CreateUserID,CreateDate" + (cols.Count > 0 ? "," + string.Join(",", cols) : "") +
                    ") Values(@WebResourceActivityID,@MemberID,@MemberID,@Now" + (cols.Count > 0 ? ",@" + string.Join(",@", cols) : "") + ")", pl);
                if (rc.Code < 0) return rc;
                // id returns the new activity application ID, not the declaration ID.
                id = activityId.ToString();
                return new ReturnCode(ReturnCode.Success, "保存成功");
            }
            pl.addParameter("@ID", PublicFuction.CNullToInt64(id));
            DataTable cur = new DataTable();
            // Looks up by activity ID and requires a linked declaration; otherwise "申报不存在" is
            // returned.
            DataSource.Query("Select B.MemberID,B.Status From Register_CompanyDeveloperInfo A Inner Join Register_WebResourceActivity B On A.WebResourceActivityID=B.ID Where B.ID=@ID", pl, cur);
            if (cur.Rows.Count == 0) return new ReturnCode(-1, "申报不存在");
            int curStatus = PublicFuction.CNullToInt(cur.Rows[0]["Status"]);
            // The lock on statuses 2, 3 and 5 applies only when the caller's member ID equals the
            // owner's; a different member ID passes this check.
            if (PublicFuction.CNullToInt64(cur.Rows[0]["MemberID"]) == member && (curStatus == 2 || curStatus == 3 || curStatus == 5))
                return new ReturnCode(-1, "申报已上报，不能修改");
            if (cols.Count > 0)
            {
                // Declaration columns are updated through the activity link, and only when the
                // form held at least one matching column.
                rc = DataSource.Execute("Update Register_CompanyDeveloperInfo Set " + string.Join(",", cols.ConvertAll(c => c + "=@" + c)) + " Where WebResourceActivityID=@ID", pl);
                if (rc.Code < 0) return rc;
            }
            // The activity status is written on every successful update path, even with no
            // declaration columns.
            rc = DataSource.Execute("Update Register_WebResourceActivity Set Status=@Status Where ID=@ID", pl);
            if (rc.Code >= 0) rc = new ReturnCode(ReturnCode.Success, "保存成功");
            return rc;
        }

        /// <summary>
        /// 把会员 type 年前（1 上一年，2 上上年）最近一次审核通过（会员活动申报 Status=5）的申报的项目拷贝到申报 developId，
        /// 申报已有项目时不拷贝。返回拷贝的项目数。
        /// </summary>
        public int CopyProject(string memberID, string developId, string type)
        {
            // Only type 2 looks back two years; any other value looks back one. Example: in year Y
            // with type "2", @Year is Y-2.
            int years = PublicFuction.CNullToInt(type) == 2 ? 2 : 1;
            ParameterList pl = new ParameterList();
            pl.addParameter("@MemberID", PublicFuction.CNullToInt64(memberID));
            pl.addParameter("@developId", PublicFuction.CNullToInt64(developId));
            pl.addParameter("@Year", DateTime.Now.Year - years);
            DataTable src = new DataTable();
            // Takes the newest published (activity status 5) declaration of that member from the
            // target year, excluding the target. The Not Exists clause empties the result when the
            // target already has projects, so projects are never merged.
            DataSource.Query(@"Select Top 1 A.ID From Register_CompanyDeveloperInfo A Inner Join Register_WebResourceActivity B On A.WebResourceActivityID=B.ID
                Where B.MemberID=@MemberID And B.Status=5 And A.ID<>@developId And Year(A.CreateDate)=@Year
                And Not Exists(Select 1 From Register_CompanyProject Where developId=@developId) Order By A.CreateDate Desc", pl, src);
            // No source declaration, or a target that already has projects, returns 0.
            if (src.Rows.Count == 0) return 0;
            pl.addParameter("@FromID", PublicFuction.CNullToInt64(src.Rows[0][0]));
            DataTable schema = new DataTable();
            DataSource.Query("Select Top 0 * From Register_CompanyProject", schema);
            List<string> cols = new List<string>();
            // The column list leaves out ID and developId, so copies get new IDs and are bound to
            // the target. The same list is used on both sides so the columns line up.
            foreach (DataColumn c in schema.Columns)
                if (c.ColumnName != "ID" && !c.ColumnName.Equals("developId", StringComparison.OrdinalIgnoreCase)) cols.Add(c.ColumnName);
            string list = string.Join(",", cols);
            ReturnCode rc = DataSource.Execute("Insert Into Register_CompanyProject(developId," + list + ") Select @developId," + list + " From Register_CompanyProject Where developId=@FromID", pl);
            // The copy count is the positive Code from Execute; anything else becomes 0.
            return rc.Code > 0 ? rc.Code : 0;
        }

        /// <summary>申报的全部项目</summary>
        public DataTable GetProjectsByDevelopId(string developId)
        {
            ParameterList pl = new ParameterList();
            pl.addParameter("@developId", PublicFuction.CNullToInt64(developId));
            DataTable dt = new DataTable();
            // Plain project rows without area names. The declaration ID is converted to Int64,
            // unlike GetProjectsByDevelopId2.
            DataSource.Query("Select * From Register_CompanyProject Where developId=@developId Order By ID", pl, dt);
            return dt;
        }

        /// <summary>保存项目（键 id 为项目 ID，developId 为申报主表 ID），devId 返回申报主表 ID</summary>
        public ReturnCode SaveProjectItems(Dictionary<string, string> dict, ref string devId)
        {
            string msg = "";
            // devId is set from the dictionary before saving, so it is returned even when the save
            // fails.
            devId = dict.ContainsKey("developId") ? dict["developId"] : "";
            ReturnCode rc = SaveProjectForZjCredit(dict, ref msg);
            // Any non-negative result is normalised to Success, and Summary is replaced by the
            // message SaveProjectForZjCredit produced.
            if (rc.Code >= 0) rc.Code = ReturnCode.Success;
            rc.Summary = msg;
            return rc;
        }

        /// <summary>保存项目到项目表 tableName（Register_CompanyProjectGy）：键 id 为项目 ID（空为新增），developId 为登记 ID，与表同名的键写入对应列；developId 返回登记 ID</summary>
        public ReturnCode SaveProjectItemsNew(Dictionary<string, string> dict, ref string developId, string tableName)
        {
            // Only this one table name is accepted, so the concatenated table name is always this
            // literal.
            if (tableName != "Register_CompanyProjectGy") return new ReturnCode(-1, "表名有误");
            developId = dict.ContainsKey("developId") ? dict["developId"] : "";
            // The registration ID must convert to a positive number, or -1 is returned before any
            // database work.
            if (PublicFuction.CNullToInt64(developId) < 1) return new ReturnCode(-1, "登记编号为空");
            DataTable schema = new DataTable();
            ReturnCode rc = DataSource.Query("Select Top 0 * From " + tableName, schema);
            if (rc.Code < 0) return rc;
            ParameterList pl = new ParameterList();
            List<string> cols = new List<string>();
            foreach (KeyValuePair<string, string> kv in dict)
            {
                DataColumn col = schema.Columns[kv.Key];
                // The "id" key resolves to the ID column and is skipped here. CreateDate is
                // skipped too: it is set from @Now on insert and left untouched on update.
                if (col == null || col.ColumnName == "ID" || col.ColumnName == "CreateDate") continue;
                cols.Add(col.ColumnName);
                pl.addParameter("@" + col.ColumnName, string.IsNullOrEmpty(kv.Value) && col.DataType != typeof(string) ? null : kv.Value);
            }
            // A missing, empty or non-positive id means insert.
            long id = PublicFuction.CNullToInt64(dict.ContainsKey("id") ? dict["id"] : "");
            pl.addParameter("@Now", SqlDbType.DateTime, 8, DateTime.Now);
            if (id < 1)
                rc = DataSource.Execute("Insert Into " + tableName + "(CreateDate," + string.Join(",", cols) + ") Values(@Now,@" + string.Join(",@", cols) + ")", pl);
            else
            {
                pl.addParameter("@ProjectID", id);
                rc = DataSource.Execute("Update " + tableName + " Set " + string.Join(",", cols.ConvertAll(c => c + "=@" + c)) + " Where ID=@ProjectID", pl);
            }
            if (rc.Code >= 0) rc = new ReturnCode(ReturnCode.Success, "保存成功");
            return rc;
        }

        /// <summary>保存项目，同一申报中已有同名项目时不保存，errorProList 返回重名的项目</summary>
        public ReturnCode CdSaveProjectItems(Dictionary<string, string> dict, ref string errorProList)
        {
            ParameterList pl = new ParameterList();
            pl.addParameter("@developId", PublicFuction.CNullToInt64(dict.ContainsKey("developId") ? dict["developId"] : ""));
            pl.addParameter("@ProjectName", dict.ContainsKey("ProjectName") ? dict["ProjectName"] : "");
            pl.addParameter("@ID", PublicFuction.CNullToInt64(dict.ContainsKey("id") ? dict["id"] : ""));
            DataTable dt = new DataTable();
            // Same name in the same declaration but a different ID counts as a duplicate. For a
            // new project the ID converts to 0, so every existing row with that name is compared.
            DataSource.Query("Select ProjectName From Register_CompanyProject Where developId=@developId And ProjectName=@ProjectName And ID<>@ID", pl, dt);
            if (dt.Rows.Count > 0)
            {
                // Only the first duplicate name is returned, even if several rows match.
                errorProList = PublicFuction.CNullToStr(dt.Rows[0][0]);
                return new ReturnCode(-1, "项目已存在");
            }
            string devId = "";
            // The declaration ID returned by SaveProjectItems is discarded here.
            return SaveProjectItems(dict, ref devId);
        }

        /// <summary>设置是否申报优秀项目（IsApplyGood）</summary>
        public ReturnCode SetApplygood(string value, string developId)
        {
            ParameterList pl = new ParameterList();
            // The flag is converted to an int before binding; a non-negative Execute result
            // becomes Success.
            pl.addParameter("@IsApplyGood", PublicFuction.CNullToInt(value));
            pl.addParameter("@ID", PublicFuction.CNullToInt64(developId));
            ReturnCode rc = DataSource.Execute("Update Register_CompanyDeveloperInfo Set IsApplyGood=@IsApplyGood Where ID=@ID", pl);
            if (rc.Code >= 0) rc.Code = ReturnCode.Success;
            return rc;
        }

        /// <summary>物业类型（SonProperty 的 PropertyType）对应的分类面积列，未列出的计入 OtherArea</summary>
        private static readonly string[] TypeAreaColumns = { "OtherArea", "MutipleFloorArea", "HighFloorArea", "OneFloorArea", "OfficeArea", "OfficeArea", "IndustryArea", "BusinessArea", "SchoolArea", "HospitalArea", "ArenaArea" };

        /// <summary>武汉的物业类型：1 多层住宅、2 高层住宅、3 独立式住宅、4 办公、5 工业、6 学校、7 医院、8 商业、9 场馆、10 其它</summary>
        private static readonly string[] WhTypeAreaColumns = { "OtherArea", "MutipleFloorArea", "HighFloorArea", "OneFloorArea", "OfficeArea", "IndustryArea", "SchoolArea", "HospitalArea", "BusinessArea", "ArenaArea", "OtherArea" };

        /// <summary>前一步成功（rc.Code=100）时按项目重算申报的项目数、总建筑面积与各物业类型的面积</summary>
        public void UpdateNumArea(ReturnCode rc, string developId)
        {
            // Uses the general type-to-column table; each index in the array is a PropertyType
            // value.
            UpdateNumArea(rc, developId, TypeAreaColumns);
        }

        /// <summary>同 UpdateNumArea，按武汉的物业类型归入各类面积</summary>
        public void WhUpdateNumArea(ReturnCode rc, string developId)
        {
            // Same recalculation using the Wuhan type-to-column table.
            UpdateNumArea(rc, developId, WhTypeAreaColumns);
        }

        /// <summary>武汉在管项目的保存（同 SaveProjectItems），devId 返回申报主表 ID</summary>
        public ReturnCode WhSaveProjectItems(Dictionary<string, string> dict, ref string devId)
        {
            // Delegates unchanged.
            return SaveProjectItems(dict, ref devId);
        }

        /// <summary>武汉在管项目的删除（同 DelProject）</summary>
        public ReturnCode WhDelProject(string projectId)
        {
            // Delegates unchanged.
            return DelProject(projectId);
        }

        private void UpdateNumArea(ReturnCode rc, string developId, string[] columns)
        {
            // Runs only when the caller's earlier step reported ReturnCode.Success; otherwise it
            // returns without touching the database.
            if (rc == null || rc.Code != ReturnCode.Success) return;
            Dictionary<string, decimal> areas = new Dictionary<string, decimal>();
            // Every category starts at 0, so categories that no project has are reset to 0.
            // Columns named twice in the array share one dictionary entry and appear once in the
            // SET list.
            foreach (string c in columns) areas[c] = 0;
            decimal total = 0;
            DataTable dt = GetProjectsByDevelopId(developId);
            foreach (DataRow dr in dt.Rows)
            {
                string son = PublicFuction.CNullToStr(dr["SonProperty"]);
                // Projects without SonProperty add no area but still count toward ProjectNum,
                // which is the row count.
                if (son.Length == 0) continue;
                try
                {
                    // One project's malformed XML is skipped as a whole, because parsing finishes
                    // before any Item is read.
                    foreach (System.Xml.Linq.XElement e in System.Xml.Linq.XElement.Parse(son).Elements())
                    {
                        decimal area = PublicFuction.CNullToDec(e.Attribute("buildArea") == null ? null : e.Attribute("buildArea").Value);
                        int type = PublicFuction.CNullToInt(e.Attribute("PropertyType") == null ? null : e.Attribute("PropertyType").Value);
                        // PropertyType indexes the column array; 0, missing or out-of-range types
                        // go to index 0, OtherArea. Example with the Wuhan table: type 5 goes to
                        // IndustryArea, type 10 to OtherArea, type 11 to OtherArea.
                        areas[columns[type > 0 && type < columns.Length ? type : 0]] += area;
                        // The total includes every Item's area, whatever its type, so ProjectArea
                        // equals the sum of the category columns.
                        total += area;
                    }
                }
                catch (System.Xml.XmlException) { }
            }
            ParameterList pl = new ParameterList();
            pl.addParameter("@ID", PublicFuction.CNullToInt64(developId));
            pl.addParameter("@ProjectNum", dt.Rows.Count);
            pl.addParameter("@ProjectArea", SqlDbType.Decimal, 18, total);
            List<string> sets = new List<string> { "ProjectNum=@ProjectNum", "ProjectArea=@ProjectArea" };
            foreach (KeyValuePair<string, decimal> kv in areas)
            {
                pl.addParameter("@" + kv.Key, SqlDbType.Decimal, 18, kv.Value);
                sets.Add(kv.Key + "=@" + kv.Key);
            }
            // One UPDATE writes the count, the total and every category column together.
            ReturnCode r = DataSource.Execute("Update Register_CompanyDeveloperInfo Set " + string.Join(",", sets) + " Where ID=@ID", pl);
            // A negative database code is kept; anything else becomes Success. The Summary always
            // comes from the database result.
            rc.Code = r.Code < 0 ? r.Code : ReturnCode.Success;
            rc.Summary = r.Summary;
        }
        #endregion

        #region 评审申报（活动类别 10600115 的企业申报、评审排名）
        /// <summary>会员在某活动下的申报（同 GetByResourceId 的列）</summary>
        public DataTable GetByResource(string resourceID, string memberID)
        {
            ParameterList pl = new ParameterList();
            pl.addParameter("@ResourceID", PublicFuction.CNullToInt64(resourceID));
            pl.addParameter("@MemberID", PublicFuction.CNullToInt64(memberID));
            DataTable dt = new DataTable();
            // Same columns as GetByResourceId, but filtered by resource and member instead of the
            // application ID.
            DataSource.Query(@"Select B.ID,B.ResourceID,B.Status,B.AuditRemark As ActivityAuditRemark,C.Title,A.ID As DevelopID,A.*
                From Register_CompanyDeveloperInfo A Inner Join Register_WebResourceActivity B On A.WebResourceActivityID=B.ID
                Left Join WEB_Resource C On B.ResourceID=C.ID Where B.ResourceID=@ResourceID And B.MemberID=@MemberID", pl, dt);
            return dt;
        }

        /// <summary>
        /// 申报企业的会员类型：前台（jumptype 为空）id 为会员 ID，取会员状态表的会员类型；
        /// 后台（jumptype 有值）id 为会员活动申报 ID，取申报上填的会员类型
        /// </summary>
        public string GetMemberType(string id, string jumptype)
        {
            ParameterList pl = new ParameterList();
            pl.addParameter("@ID", PublicFuction.CNullToInt64(id));
            DataTable dt = new DataTable();
            // The front-end path takes the member's status row with the highest ID; the
            // back-office path reads the type stored on the declaration.
            if (string.IsNullOrEmpty(jumptype))
                DataSource.Query("Select Top 1 MemberType From Register_CompanyMember_Status Where MemberID=@ID Order By ID Desc", pl, dt);
            else
                DataSource.Query("Select MemberType From Register_CompanyDeveloperInfo Where WebResourceActivityID=@ID", pl, dt);
            // Returns an empty string when no row is found.
            return dt.Rows.Count > 0 ? PublicFuction.CNullToStr(dt.Rows[0][0]) : string.Empty;
        }

        /// <summary>申报（RegisterID 为申报主表 ID）所附的纳税明细（Register_CompanyBill），Creator 为填写的会员</summary>
        public DataTable GetBillsByRegistID(string registerId)
        {
            ParameterList pl = new ParameterList();
            pl.addParameter("@RegisterID", PublicFuction.CNullToInt64(registerId));
            DataTable dt = new DataTable();
            // The register ID is converted to Int64, and bills come back in ID order.
            DataSource.Query("Select * From Register_CompanyBill Where RegisterID=@RegisterID Order By ID", pl, dt);
            return dt;
        }

        /// <summary>评审排名（Register_ReviewRank，别名 ReviewRank），条件以 and 开头；pageIndex 从 0 起，ds 的第一张表为当页</summary>
        public ReturnCode SearchReviewRank(int pageSize, int pageIndex, string where, DataSet ds)
        {
            DataTable dt;
            // pageIndex + 1 is passed, so callers count pages from 0 and the paging call receives
            // one more. Results are ordered by RankNum, then ID, and include the company name from
            // a left join.
            ReturnCode rc = DataSource.Query_Page("Register_ReviewRank ReviewRank Left Join Register_CompanyMember M On M.MemberID=ReviewRank.MemberID",
                "ReviewRank.*,M.CompanyName", "ReviewRank.RankNum,ReviewRank.ID", where, pageSize, pageIndex + 1, 0, out dt);
            // The page table is added to the caller's DataSet, so it must not already hold a table
            // of the same name.
            ds.Tables.Add(dt);
            return rc;
        }

        /// <summary>广东评审申报的保存（同 Save：id 为会员活动申报 ID）</summary>
        public ReturnCode GdSave(System.Collections.Specialized.NameValueCollection form, ref string id, string memberID)
        {
            // Delegates unchanged; id is the activity application ID.
            return Save(form, ref id, memberID);
        }

        /// <summary>
        /// 广东评审申报的项目保存（同 SaveProjectItems），outputId 返回申报主表 ID。广东的项目清单（同其导入）在 SonProperty 的
        /// Item 上读物业业态大类 LargePropertyType、小类 PropertyType、收费面积、物业费标准、合同总金额、房屋总户数与业委会情况
        /// </summary>
        public ReturnCode GdSaveProjectItems(Dictionary<string, string> dict, ref string outputId)
        {
            if (!dict.ContainsKey("SonProperty") && dict.ContainsKey("PropertyType"))
            {
                // A missing key reads as an empty string before the conversion helpers run.
                Func<string, string> v = k => dict.ContainsKey(k) ? dict[k] : "";
                // Builds a single Item from scalar fields, unlike BuildSonProperty's comma lists.
                // The attribute names, including QwnersCommittee, are written exactly as shown.
                dict["SonProperty"] = string.Format("<Root><Item LargePropertyType=\"{0}\" PropertyType=\"{1}\" buildArea=\"{2}\" CostStandard=\"{3}\" ContractCapital=\"{4}\" HouseNumber=\"{5}\" QwnersCommittee=\"{6}\" /></Root>",
                    PublicFuction.CNullToInt(v("LargePropertyType")), PublicFuction.CNullToInt(v("PropertyType")), PublicFuction.CStrToDec(v("buildArea")), PublicFuction.CStrToDec(v("CostStandard")),
                    PublicFuction.CStrToDec(v("ContractCapital")), PublicFuction.CNullToInt(v("HouseNumber")), PublicFuction.CNullToInt(v("QwnersCommittee")));
            }
            // SonProperty is already present when the save runs, so SaveProjectForZjCredit does
            // not rebuild it.
            return SaveProjectItems(dict, ref outputId);
        }

        /// <summary>修复：按项目重算全部申报的项目数与各类面积。Summary 为修复的申报数</summary>
        public ReturnCode GdUpdateNumAreaRepair()
        {
            DataTable dt = new DataTable();
            // Every declaration is processed in ID order.
            ReturnCode rc = DataSource.Query("Select ID From Register_CompanyDeveloperInfo Order By ID", dt);
            if (rc.Code < 0) return rc;
            int count = 0;
            foreach (DataRow dr in dt.Rows)
            {
                // A fresh Success code is needed for each declaration, because UpdateNumArea does
                // nothing unless it receives Success.
                ReturnCode one = new ReturnCode(ReturnCode.Success, "");
                UpdateNumArea(one, PublicFuction.CNullToStr(dr["ID"]));
                // The first failure stops the loop and is returned; declarations already processed
                // keep their new totals.
                if (one.Code != ReturnCode.Success) return one;
                count++;
            }
            // Summary holds the number of declarations recalculated, as text, and Type identifies
            // the operation.
            rc = new ReturnCode(ReturnCode.Success, count.ToString());
            rc.Type = "UpdateNumArea";
            return rc;
        }
        #endregion
    }
}
