/*
 * Loads and saves job seeker records and their child lists (education, training, work history,
 * certificates and family members) by running SQL through the shared COSystemLib data source. Read
 * methods each fill and return a fresh DataTable. GetJobInfo resolves code columns into display
 * names through System_ParamValue lookups. AddJob inserts or updates the main WEB_JobSeeker row
 * and returns its key. The caller then passes that key to the list-saving methods, which read
 * numbered form fields from a Hashtable and send all inserts, updates and deletes as one batch.
 * Every write stamps the current user from SystemUsers.UserID.
 */
namespace HumanResourceLib.Recruitting
{
    using System;
    using System.Collections;
    using System.Collections.Generic;
    using System.Data;
    using System.Text;
    using System.Web;
    using COSystemLib.Ado;
    using COSystemLib.Base;

    /// <summary>
    /// 求职者相关
    /// </summary>
    public class JobSeeker : COSystemLib.BusinessBase
    {
        /// <summary>
        /// Passes the table name WEB_JobSeeker to the business base class.
        /// </summary>
        public JobSeeker()
            : base("WEB_JobSeeker")
        {
        }

        #region 求职者信息

        /// <summary>
        ///  求职者信息
        /// </summary>
        public DataTable GetJobInfo(long ID)
        {
            // Each left join on system_paramValue turns a stored code into its display name,
            // filtered by a type id so codes from different lists don't collide. Because the joins
            // are left joins, an unmatched code gives a null name instead of dropping the row. Sex
            // is the only one with a fallback: it shows 男 when no match is found. Age comes from
            // DateDiff(Year), which counts calendar year boundaries crossed. For example, a
            // birthday on 1990-12-31 read on 2021-01-01 gives 31, even though the person has not
            // had that birthday yet.
            string Sql = @"Select A.*, 
                isnull(P.paramValueName,'男') As SexName,
                DateDiff(Year,A.Birthday,GetDate()) Age,
                C.AncestorName,C.departmentName,D.paramvalueName as StationName,
                E.paramValueName as eduLevelName, 
                F.paramValueName as NationName,G.paramValueName as ResidenceTypeName, 
                H.paramValueName as MarriedName, I.paramValueName as FertilityPlanningName, 
                J.paramValueName as polityName, K.paramValueName as bloodName,L.paramValueName as constellationName,
                M.paramValueName as IDTypeName, N.paramValueName as teachDutyClassName, O.paramValueName as FirstEduLevelName,
                U.UserName As CreateUserName,
                uLock.UserName as LockUpdateUserName,
                uBlack.UserName as BlacklistUpdateUserName
                From WEB_JobSeeker A WITH(NOLOCK) 
                left join system_department C WITH(NOLOCK) on A.DepartmentID= c.departmentId 
                left join System_Users U WITH(NOLOCK) on A.CreateUserID= U.UserID 
                left join system_paramValue D on A.station = D.paramvalue and D.paramTypeid = '30' 
                left join system_paramValue E on A.eduLevel = e.paramvalue and e.paramTypeid = '5' 
                left join system_paramValue F on A.Nation = F.paramvalue and F.paramTypeid = '10400502'
                left join system_paramValue G on A.ResidenceType = G.paramvalue and G.paramTypeid = '10400504'
                left join system_paramValue H on A.married = H.paramvalue and H.paramTypeid = '7'
                left join system_paramValue I on A.FertilityPlanning = I.paramvalue and I.paramTypeid = '10405016'
                left join system_paramValue J on A.polity = J.paramvalue and J.paramTypeid = '16'
                left join system_paramValue K on A.blood = K.paramvalue and K.paramTypeid = '4'
                left join system_paramValue L on A.constellation = L.paramvalue and L.paramTypeid = '10400512'
                left join system_paramValue M on A.IDType = M.paramvalue and M.paramTypeid = '1040051216'
                left join system_paramValue N on A.teachDutyClass = N.paramvalue and N.paramTypeid = '17'
                left join system_paramValue O on A.FirstEduLevel = O.paramvalue and O.paramTypeid = '5'
                left join system_paramValue P on A.Sex = P.paramvalue and P.paramTypeid = '6'
                left join System_Users uLock WITH(NOLOCK) on A.LockUpdateUserID = uLock.UserID
                left join System_Users uBlack WITH(NOLOCK) on A.BlacklistUpdateUserID = uBlack.UserID
                Where A.ID=@ID";

            // The ID is bound as a BigInt parameter, not spliced into the SQL text.
            ParameterList Para = new ParameterList();
            Para.addParameter("@ID", SqlDbType.BigInt, 0, ID);
            DataTable dt = new DataTable();
            // Query fills dt in place. An unknown ID returns a table with the full column set and
            // zero rows, not null.
            COSystemLib.DataSource.Query(Sql, Para, dt);

            return dt;
        }

        #region 学历信息

        /// <summary>
        ///  求职者学历信息
        /// </summary>
        public DataTable GetEducation(long JobID)
        {
            // A null IsGraduation is treated as 0. The name column shows 是 only for 1 and is blank
            // otherwise.
            string Sql = @"Select A.*,B.ParamValueName AS EduLevelName,C.ParamValueName AS DegreeLevelName,
                           CASE WHEN ISNULL(A.IsGraduation,0)=1 THEN '是' ELSE '' END AS IsGraduationName
                           From JOB_Education A WITH(NOLOCK) 
                           LEFT JOIN dbo.System_ParamValue B WITH(NOLOCK) ON A.EduLevel=B.ParamValue AND B.ParamTypeID='5'
                           LEFT JOIN dbo.System_ParamValue C WITH(NOLOCK) ON A.degreeLevel=C.ParamValue AND C.ParamTypeID='10400535'
                           Where A.JobUserID=@JobID";

            // JobID is the WEB_JobSeeker key. The same value that AddJob returns selects all child
            // rows through JobUserID.
            ParameterList Para = new ParameterList();
            Para.addParameter("@JobID", SqlDbType.BigInt, 0, JobID);
            DataTable dt = new DataTable();
            COSystemLib.DataSource.Query(Sql, Para, dt);

            return dt;
        }

        #endregion

        #region 培训经历信息

        /// <summary>
        ///  求职者培训经历信息
        /// </summary>
        public DataTable GetTrainExperience(long JobID)
        {
            // Returns every training row for the seeker, with no lookups and no fixed order.
            string Sql = @"Select A.* From JOB_TrainExperience A WITH(NOLOCK) Where A.JobUserID=@JobID";

            ParameterList Para = new ParameterList();
            Para.addParameter("@JobID", SqlDbType.BigInt, 0, JobID);
            DataTable dt = new DataTable();
            COSystemLib.DataSource.Query(Sql, Para, dt);

            return dt;
        }

        #endregion

        #region 工作经历

        /// <summary>
        ///  求职者工作经历信息
        /// </summary>
        public DataTable GetWorkExperience(long JobID)
        {
            // Returns every work history row for the seeker, with no lookups and no fixed order.
            string Sql = @"Select A.* From JOB_WorkExperience A WITH(NOLOCK) Where A.JobUserID=@JobID";

            ParameterList Para = new ParameterList();
            Para.addParameter("@JobID", SqlDbType.BigInt, 0, JobID);
            DataTable dt = new DataTable();
            COSystemLib.DataSource.Query(Sql, Para, dt);

            return dt;
        }

        #endregion

        #region 求职者证书

        /// <summary>
        ///  求职者证书
        /// </summary>
        public DataTable GetCertificate(long JobID)
        {
            // Unlike education, a CertiForever that is null or anything other than 1 shows 否
            // instead of blank. Type and level names come from two separate lookup lists.
            string Sql = @"Select A.*,B.ParamValueName AS CertificateTypeName,C.ParamValueName AS CertificateLevelName,
                Case When Isnull(CertiForever,0)=1 then '是' else '否' END AS CertiForeverName
                From JOB_Certificate A WITH(NOLOCK) 
                LEFT JOIN dbo.System_ParamValue B WITH(NOLOCK) ON A.CertificateType=B.ParamValue AND B.ParamTypeID='10405010'
                LEFT JOIN dbo.System_ParamValue C WITH(NOLOCK) ON A.CertificateLevel=C.ParamValue AND C.ParamTypeID='10400538'
                Where A.JobUserID=@JobID";

            ParameterList Para = new ParameterList();
            Para.addParameter("@JobID", SqlDbType.BigInt, 0, JobID);
            DataTable dt = new DataTable();
            COSystemLib.DataSource.Query(Sql, Para, dt);

            return dt;
        }

        #endregion

        #region 求职者家庭成员

        /// <summary>
        ///  求职者家庭成员
        /// </summary>
        public DataTable GetFimaly(long JobID)
        {
            // Returns every family member row for the seeker, with no joins.
            string Sql = @"Select A.* From JOB_Fimaly A WITH(NOLOCK) Where A.JobUserID=@JobID";

            ParameterList Para = new ParameterList();
            Para.addParameter("@JobID", SqlDbType.BigInt, 0, JobID);
            DataTable dt = new DataTable();
            COSystemLib.DataSource.Query(Sql, Para, dt);

            return dt;
        }

        #endregion

        #region 求职者信息

        /// <summary>
        ///  求职者信息
        /// </summary>
        public DataTable GetJobSeeker(long ID)
        {
            // Returns the raw WEB_JobSeeker row without any of the display-name joins that
            // GetJobInfo adds. This suits reloading values into an edit form.
            string Sql = @"Select * From WEB_JobSeeker WITH(NOLOCK) Where ID=@ID ";

            ParameterList Para = new ParameterList();
            Para.addParameter("@ID", SqlDbType.BigInt, 0, ID);
            DataTable dt = new DataTable();
            COSystemLib.DataSource.Query(Sql, Para, dt);

            return dt;
        }

        #endregion

        #region 判断求职者是否存在

        /// <summary>
        ///  判断求职者是否存在
        /// </summary>
        public bool ExistJob(string IDCard, long ID)
        {
            // The record's own ID is excluded, so re-saving an existing seeker with an unchanged
            // card number is not a duplicate. AddJob passes 0 for a new record, so every row whose
            // ID is not 0 is checked.
            string Sql = @"Select A.* From WEB_JobSeeker A WITH(NOLOCK) Where IDCard=@IDCard And ID!=@ID ";

            ParameterList Para = new ParameterList();
            Para.addParameter("@IDCard", SqlDbType.VarChar, 100, IDCard);
            Para.addParameter("@ID", SqlDbType.BigInt, 0, ID);
            DataTable dt = new DataTable();
            COSystemLib.DataSource.Query(Sql, Para, dt);

            // Any matching row at all counts as a duplicate.
            return dt.Rows.Count > 0;
        }

        #endregion

        #region 增加求职者

        /// <summary>
        ///  增加求职者
        /// </summary>
        public ReturnCode AddJob(System.Collections.Hashtable ht, out long JobID)
        {
            // Takes the form's column/value pairs and inserts or updates one WEB_JobSeeker row.
            // The choice depends on whether ht carries a positive ID. ht is changed in place: ID
            // is removed, and user and attachment columns are added. The caller's table therefore
            // differs after the call.
            DataTable dtParameter = new DataTable();
            ReturnCode rc = new ReturnCode();
            // The ID is removed so it is not written as a column by the generated insert or update
            // SQL. For updates it is passed separately as the key.
            if (ht["ID"] != null)
            {
                JobID = PublicFuction.CNullToInt64(ht["ID"]);
                ht.Remove("ID");
            }
            else
            {
                JobID = 0;
            }

            // The duplicate check runs only when IDCard is present and non-empty. On a clash the
            // method returns code -100 with a message, and nothing is written.
            if (ht["IDCard"] != null && !string.IsNullOrEmpty(ht["IDCard"].ToString()))
            {
                if (this.ExistJob(ht["IDCard"].ToString(), JobID))
                {
                    rc.Code = -100;
                    rc.Summary = string.Format("已经存在证件号码为\"{0}\"的资料!", ht["IDCard"].ToString());
                    return rc;
                }
            }

            string strSql = string.Empty;
            // An update keeps the passed JobID as the output. It marks the current user and time
            // as the last updater, and leaves CreateUserID alone.
            if (JobID > 0)
            {
                ht.Add("UpdateUserID", COSystemLib.Ado.SystemUsers.UserID);
                ht.Add("UpdateTime", "GetDate()");
                strSql = PublicFunction.GetUpdateSql(ht,"WEB_JobSeeker",JobID);
                // Execute is called with no parameter list, so everything the update needs must
                // already be in strSql.
                rc = COSystemLib.DataSource.Execute(strSql, null);
            }
            else
            {
                // A new record always ends up with an attachment id. A present but zero
                // AttachmentID is replaced, and a missing one is added. Both come from
                // SystemFile.getFileId.
                if (ht.ContainsKey("AttachmentID")
                    && PublicFuction.CNullToInt64(ht["AttachmentID"]) == 0)
                {
                    ht["AttachmentID"] = new COSystemLib.Ado.SystemFile().getFileId();

                }
                else if (!ht.ContainsKey("AttachmentID"))
                {
                    ht.Add("AttachmentID", new COSystemLib.Ado.SystemFile().getFileId());
                }
                // On insert the creator and the last updater are both the current user.
                ht.Add("CreateUserID", COSystemLib.Ado.SystemUsers.UserID);
                ht.Add("UpdateUserID", COSystemLib.Ado.SystemUsers.UserID);
                // The batch appends Select @ID As JobID so the new key comes back as a result row.
                // That is why this branch uses Query with a DataTable instead of Execute.
                strSql = string.Format("{0} {1}", PublicFunction.GetInsertSql(ht,"WEB_JobSeeker"), " Select @ID As JobID");
                // After the insert, every System_File row of the current user whose FileID is zero
                // or below is given this record's AttachmentID. This ties those pending uploads to
                // the new seeker.
                strSql += " Update System_File Set FileID=" +
                    PublicFuction.CNullToInt64(ht["AttachmentID"]).ToString() + @" Where FileID<=0 And CreateUserID="
                    + COSystemLib.Ado.SystemUsers.UserID;
                rc = COSystemLib.DataSource.Query(strSql, null, dtParameter);
                // The new key is the first cell of the first returned row. If the batch returns no
                // rows, JobID is 0, which callers must treat as no record.
                JobID = dtParameter.Rows.Count > 0 ? PublicFuction.CNullToInt64(dtParameter.Rows[0][0]) : 0;
                 
            } 
            return rc;
        }

        #endregion

        #region 保存学习信息

        /// <summary>
        ///  保存学习信息
        /// </summary>
        public ReturnCode EduInfo(long JobID, System.Collections.Hashtable ht)
        {
            // Handles up to ten form rows, numbered 0 to 9, with keys such as GraduateDate_0 and
            // ID_0. All statements go into one batch, and the loop index is appended to each
            // parameter name so rows don't overwrite each other's values.
            StringBuilder strSql = new StringBuilder();
            ParameterList Para = new ParameterList();

            for (int i = 0; i < 10; i++)
            {
                // A slot is looked at only if its GraduateDate key exists. When it does, the other
                // keys of that slot (school, major, levels, IsGraduation, EducationFileID) must
                // also exist, since ToString is called on them directly.
                if (ht["GraduateDate_" + i] != null)
                {
                    // Date and school must both be non-empty after trimming for the row to be
                    // saved. Otherwise the slot counts as cleared and falls to the delete branch.
                    if (!string.IsNullOrEmpty(ht["GraduateDate_" + i].ToString().Trim())
                        && !string.IsNullOrEmpty(ht["GraduateSchool_" + i].ToString().Trim()))
                    {
                        Para.addParameter("@GraduateDate" + i, SqlDbType.NVarChar, 100, ht["GraduateDate_" + i].ToString().Trim());
                        Para.addParameter("@GraduateSchool" + i, SqlDbType.NVarChar, 300, ht["GraduateSchool_" + i].ToString().Trim());
                        Para.addParameter("@GraduateMajor" + i, SqlDbType.NVarChar, 200, ht["GraduateMajor_" + i].ToString().Trim());
                        Para.addParameter("@EduLevel" + i, SqlDbType.Int, 0, PublicFuction.CNullToInt(ht["EduLevel_" + i].ToString().Trim()));
                        Para.addParameter("@degreeLevel" + i, SqlDbType.Int, 0, PublicFuction.CNullToInt(ht["degreeLevel_" + i].ToString().Trim()));
                        Para.addParameter("@IsGraduation" + i, SqlDbType.Int, 0, PublicFuction.CNullToInt(ht["IsGraduation_" + i].ToString().Trim()));
                        // An empty or "0" file id means this row has no attachment group yet. A
                        // new id is taken, and the batch gains an update. That update gives the
                        // new id to the current user's System_File rows whose FileID is 0 and
                        // whose datetime is today or later. The date is formatted as yyyy-MM-dd,
                        // so it compares from midnight.
                        string FileID = ht["EducationFileID_" + i].ToString().Trim();
                        if (string.IsNullOrEmpty(FileID) || FileID == "0")
                        {
                            FileID = new COSystemLib.Ado.SystemFile().getFileId().ToString();

                            strSql.AppendLine(string.Format(
                           @" Update System_File set FileID= '{0}' where FileID=0 and datetime>='{1}' and CreateUserID={2} 
		if @@Error<>0 
			begin 
				rollback transaction 
			end 
",
                          FileID,
                          DateTime.Now.ToString("yyyy-MM-dd"),
                          COSystemLib.Ado.SystemUsers.UserID.ToString()

                              ));
                        }
                        // The file id is bound as Int, whether it was kept from the form or
                        // freshly allocated.
                        Para.addParameter("@FileID" + i, SqlDbType.Int, 0, PublicFuction.CNullToInt(FileID));

                        // A positive ID_i updates that existing row in place. The update also
                        // overwrites CreateUserID and CreateTime with the current user and time.
                        // Without an ID the row is inserted under @JobUserID.
                        if (ht["ID_" + i] != null && PublicFuction.CNullToInt64(ht["ID_" + i]) > 0)
                        {
                            strSql.AppendLine(string.Format(@"Update JOB_Education Set GraduateDate=@GraduateDate{0},GraduateSchool=@GraduateSchool{0},GraduateMajor=@GraduateMajor{0},EduLevel=@EduLevel{0},degreeLevel=@degreeLevel{0},IsGraduation=@IsGraduation{0},CreateUserID=@UserID,CreateTime=GetDate(),FileID=@FileID{0}  Where ID={1}",
                                i, PublicFuction.CNullToInt64(ht["ID_" + i])));
                        }
                        else
                        {
                            strSql.AppendLine(string.Format(@"Insert Into JOB_Education( JobUserID,GraduateDate,GraduateSchool,GraduateMajor,EduLevel,degreeLevel,IsGraduation,CreateUserID,FileID)Values(@JobUserID,@GraduateDate{0},@GraduateSchool{0},@GraduateMajor{0},@EduLevel{0},@degreeLevel{0},@IsGraduation{0},@UserID,@FileID{0})",
                                i, PublicFuction.CNullToInt64(ht["ID_" + i])));
                        }
                    }
                    else
                    {
                        // Example: GraduateDate_1 is blank and ID_1 is "16". No update is built
                        // for that slot; the batch gets Delete JOB_Education Where ID=16. A blank
                        // slot without an ID is simply skipped.
                        if (ht["ID_" + i] != null && PublicFuction.CNullToInt64(ht["ID_" + i]) > 0)
                        {
                            strSql.AppendLine(string.Format("Delete JOB_Education Where ID={0}", PublicFuction.CNullToInt64(ht["ID_" + i])));
                        }
                    }
                }
            }

            ReturnCode rc = new ReturnCode();
            // @JobUserID and @UserID are shared by every statement, so they are added once, after
            // the loop. When no slot produced SQL, the method reports success without touching the
            // database.
            if (strSql.Length > 0)
            {
                Para.addParameter("@JobUserID", SqlDbType.BigInt, 0, JobID);
                Para.addParameter("@UserID", SqlDbType.BigInt, 0, COSystemLib.Ado.SystemUsers.UserID);
                // The whole batch runs in a single Execute call. Its ReturnCode is returned as-is.
                rc = COSystemLib.DataSource.Execute(strSql.ToString(), Para);
            }
            else
            {
                rc.Code = ReturnCode.Success;
                rc.Summary = "保存成功";
            }

            return rc;
        }

        #endregion

        #region 保存培训经历

        /// <summary>
        ///  保存培训经历
        /// </summary>
        public ReturnCode TrainInfo(long JobID, System.Collections.Hashtable ht)
        {
            // Uses the same ten-slot batch pattern as EduInfo, over JOB_TrainExperience. Here the
            // slot is driven by TrainName_i, and only TrainName must be non-empty to save.
            StringBuilder strSql = new StringBuilder();
            ParameterList Para = new ParameterList();

            for (int i = 0; i < 10; i++)
            {
                if (ht["TrainName_" + i] != null)
                {
                    if (!string.IsNullOrEmpty(ht["TrainName_" + i].ToString().Trim())
                        && !string.IsNullOrEmpty(ht["TrainName_" + i].ToString().Trim()))
                    {
                        // TrainDate, TrainDep, Certificate_i and TrainExperienceFileID_i must
                        // exist for any slot that has a TrainName key. TrainDate is stored as
                        // text, not parsed.
                        Para.addParameter("@TrainDate" + i, SqlDbType.NVarChar, 100, ht["TrainDate_" + i].ToString().Trim());
                        Para.addParameter("@TrainDep" + i, SqlDbType.NVarChar, 300, ht["TrainDep_" + i].ToString().Trim());
                        Para.addParameter("@TrainName" + i, SqlDbType.NVarChar, 200, ht["TrainName_" + i].ToString().Trim());
                        Para.addParameter("@Certificate" + i, SqlDbType.Int, 0, PublicFuction.CNullToInt(ht["Certificate_" + i].ToString().Trim()));
                        // This follows the same allocation rule as EduInfo. A missing or zero file
                        // id gets a new id and a System_File update for today's unassigned uploads
                        // by this user.
                        string FileID = ht["TrainExperienceFileID_" + i].ToString().Trim();
                        if (string.IsNullOrEmpty(FileID) || FileID == "0")
                        {
                            FileID = new COSystemLib.Ado.SystemFile().getFileId().ToString();

                            strSql.AppendLine(string.Format(
                           @" Update System_File set FileID= '{0}' where FileID=0 and datetime>='{1}' and CreateUserID={2} 
		if @@Error<>0 
			begin 
				rollback transaction 
			end 
",
                          FileID,
                          DateTime.Now.ToString("yyyy-MM-dd"),
                          COSystemLib.Ado.SystemUsers.UserID.ToString()

                              ));
                        }
                        Para.addParameter("@FileID" + i, SqlDbType.Int, 0, PublicFuction.CNullToInt(FileID));

                        // A positive ID_i updates the row and resets its creator and creation
                        // time. Otherwise a new row is inserted for @JobUserID.
                        if (ht["ID_" + i] != null && PublicFuction.CNullToInt64(ht["ID_" + i]) > 0)
                        {
                            strSql.AppendLine(string.Format(@"Update [JOB_TrainExperience] Set TrainDate=@TrainDate{0},TrainDep=@TrainDep{0},TrainName=@TrainName{0},Certificate=@Certificate{0},FileID =@FileID{0},CreateUserID=@UserID,CreateTime=GetDate() Where ID={1}",
                                i, PublicFuction.CNullToInt64(ht["ID_" + i])));
                        }
                        else
                        {
                            strSql.AppendLine(string.Format(@"Insert Into [JOB_TrainExperience]( JobUserID,TrainDate,TrainDep,TrainName,Certificate,CreateUserID,FileID)Values(@JobUserID,@TrainDate{0},@TrainDep{0},@TrainName{0},@Certificate{0},@UserID,@FileID{0})",
                                i, PublicFuction.CNullToInt64(ht["ID_" + i])));
                        }
                    }
                    else
                    {
                        // A slot whose TrainName is blank but has a positive ID deletes that
                        // training row.
                        if (ht["ID_" + i] != null && PublicFuction.CNullToInt64(ht["ID_" + i]) > 0)
                        {
                            strSql.AppendLine(string.Format("Delete [JOB_TrainExperience] Where ID={0}", PublicFuction.CNullToInt64(ht["ID_" + i])));
                        }
                    }
                }
            }

            ReturnCode rc = new ReturnCode();
            // An empty batch skips the database and returns success.
            if (strSql.Length > 0)
            {
                Para.addParameter("@JobUserID", SqlDbType.BigInt, 0, JobID);
                Para.addParameter("@UserID", SqlDbType.BigInt, 0, COSystemLib.Ado.SystemUsers.UserID);
                rc = COSystemLib.DataSource.Execute(strSql.ToString(), Para);
            }
            else
            {
                rc.Code = ReturnCode.Success;
                rc.Summary = "保存成功";
            }

            return rc;
        }

        #endregion

        #region 保存工作经历

        /// <summary>
        ///  保存工作经历
        /// </summary>
        public ReturnCode WorkInfo(long JobID, System.Collections.Hashtable ht)
        {
            // Uses the same ten-slot batch pattern over JOB_WorkExperience. A slot is looked at
            // when WorkDep_i exists, and it is saved only when both WorkDate and WorkDep are
            // non-empty.
            StringBuilder strSql = new StringBuilder();
            ParameterList Para = new ParameterList();

            for (int i = 0; i < 10; i++)
            {
                if (ht["WorkDep_" + i] != null)
                {
                    if (!string.IsNullOrEmpty(ht["WorkDate_" + i].ToString().Trim())
                        && !string.IsNullOrEmpty(ht["WorkDep_" + i].ToString().Trim()))
                    {
                        // City, job, salary, leaving reason and witness keys must all exist for a
                        // slot that has WorkDep_i. They are all stored as trimmed text; salary is
                        // not parsed as a number.
                        Para.addParameter("@WorkDate" + i, SqlDbType.NVarChar, 100, ht["WorkDate_" + i].ToString().Trim());
                        Para.addParameter("@WorkDep" + i, SqlDbType.NVarChar, 300, ht["WorkDep_" + i].ToString().Trim());
                        Para.addParameter("@WorkCity" + i, SqlDbType.NVarChar, 200, ht["WorkCity_" + i].ToString().Trim());
                        Para.addParameter("@WorkJob" + i, SqlDbType.NVarChar, 200, ht["WorkJob_" + i].ToString().Trim());
                        Para.addParameter("@WorkSalary" + i, SqlDbType.NVarChar, 200, ht["WorkSalary_" + i].ToString().Trim());
                        Para.addParameter("@fireReason" + i, SqlDbType.NVarChar, 200, ht["fireReason_" + i].ToString().Trim());
                        Para.addParameter("@WorkWitness" + i, SqlDbType.NVarChar, 100, ht["WorkWitness_" + i].ToString().Trim());
                        // Same file-id rule as the other list savers: empty or "0" allocates a new
                        // id and claims today's unassigned uploads for it.
                        string FileID = ht["WorkExperienceFileID_" + i].ToString().Trim();
                        if (string.IsNullOrEmpty(FileID) || FileID == "0")
                        {
                            FileID = new COSystemLib.Ado.SystemFile().getFileId().ToString();

                            strSql.AppendLine(string.Format(
                           @" Update System_File set FileID= '{0}' where FileID=0 and datetime>='{1}' and CreateUserID={2} 
		if @@Error<>0 
			begin 
				rollback transaction 
			end 
",
                          FileID,
                          DateTime.Now.ToString("yyyy-MM-dd"),
                          COSystemLib.Ado.SystemUsers.UserID.ToString()

                              ));
                        }
                        Para.addParameter("@FileID" + i, SqlDbType.Int, 0, PublicFuction.CNullToInt(FileID));

                        // A positive ID_i updates the row and resets its creator and creation
                        // time. Otherwise a new row is inserted for @JobUserID.
                        if (ht["ID_" + i] != null && PublicFuction.CNullToInt64(ht["ID_" + i]) > 0)
                        {
                            strSql.AppendLine(string.Format(@"Update JOB_WorkExperience Set WorkDate=@WorkDate{0},WorkDep=@WorkDep{0},WorkCity=@WorkCity{0},WorkJob=@WorkJob{0},WorkSalary=@WorkSalary{0},fireReason=@fireReason{0},WorkWitness=@WorkWitness{0},CreateUserID=@UserID,CreateTime=GetDate(),FileID =@FileID{0}  Where ID={1}",
                                i, PublicFuction.CNullToInt64(ht["ID_" + i])));
                        }
                        else
                        {
                            strSql.AppendLine(string.Format(@"Insert Into JOB_WorkExperience( JobUserID,WorkDate,WorkDep,WorkCity,WorkJob,WorkSalary,fireReason,WorkWitness,CreateUserID,FileID)Values(@JobUserID,@WorkDate{0},@WorkDep{0},@WorkCity{0},@WorkJob{0},@WorkSalary{0},@fireReason{0},@WorkWitness{0},@UserID,@FileID{0})",
                                i, PublicFuction.CNullToInt64(ht["ID_" + i])));
                        }
                    }
                    else
                    {
                        // A blank date or company with a positive ID deletes the work row.
                        if (ht["ID_" + i] != null && PublicFuction.CNullToInt64(ht["ID_" + i]) > 0)
                        {
                            strSql.AppendLine(string.Format("Delete JOB_WorkExperience Where ID={0}", PublicFuction.CNullToInt64(ht["ID_" + i])));
                        }
                    }
                }
            }

            ReturnCode rc = new ReturnCode();
            // An empty batch skips the database and returns success.
            if (strSql.Length > 0)
            {
                Para.addParameter("@JobUserID", SqlDbType.BigInt, 0, JobID);
                Para.addParameter("@UserID", SqlDbType.BigInt, 0, COSystemLib.Ado.SystemUsers.UserID);
                rc = COSystemLib.DataSource.Execute(strSql.ToString(), Para);
            }
            else
            {
                rc.Code = ReturnCode.Success;
                rc.Summary = "保存成功";
            }

            return rc;
        }

        #endregion

        #region 保存员工证书

        /// <summary>
        ///  保存员工证书
        /// </summary>
        public ReturnCode CertificateInfo(long JobID, System.Collections.Hashtable ht)
        {
            // Uses the same ten-slot batch pattern over JOB_Certificate. A slot is driven by
            // CertificateName_i, and only that field must be non-empty to save.
            StringBuilder strSql = new StringBuilder();
            ParameterList Para = new ParameterList();

            for (int i = 0; i < 10; i++)
            {
                if (ht["CertificateName_" + i] != null)
                {
                    if (!string.IsNullOrEmpty(ht["CertificateName_" + i].ToString().Trim())
                        && !string.IsNullOrEmpty(ht["CertificateName_" + i].ToString().Trim()))
                    {
                        // Level and type are converted to Int codes, which match the lookup lists
                        // joined in GetCertificate. CertiForever is bound as text.
                        Para.addParameter("@CertificateLevel" + i, SqlDbType.Int, 0, PublicFuction.CNullToInt(ht["CertificateLevel_" + i].ToString().Trim()));
                        Para.addParameter("@CertificateNo" + i, SqlDbType.NVarChar, 200, ht["CertificateNo_" + i].ToString().Trim());
                        Para.addParameter("@CertificateType" + i, SqlDbType.Int, 0, PublicFuction.CNullToInt(ht["CertificateType_" + i].ToString().Trim()));
                        Para.addParameter("@CertificateName" + i, SqlDbType.NVarChar, 300, ht["CertificateName_" + i].ToString().Trim());
                        Para.addParameter("@ByDep" + i, SqlDbType.NVarChar, 200, ht["ByDep_" + i].ToString().Trim());
                        Para.addParameter("@TransferDate" + i, SqlDbType.NVarChar, 100, ht["TransferDate_" + i].ToString().Trim());
                        Para.addParameter("@CertiForever" + i, SqlDbType.NVarChar, 100, ht["CertiForever_" + i].ToString().Trim());
                        // An empty end date is bound as null, so the column stays empty. The test
                        // looks at the untrimmed value. Whitespace such as "  " therefore goes to
                        // the else branch and is saved as an empty string after Trim, not as null.
                        if (ht["ValidDateEnd_" + i].ToString() == "")
                        {
                            Para.addParameter("@ValidDateEnd" + i, SqlDbType.NVarChar, 100, null);
                        }
                        else
                        {
                            Para.addParameter("@ValidDateEnd" + i, SqlDbType.NVarChar, 100, ht["ValidDateEnd_" + i].ToString().Trim());

                        }
                        // Same allocation rule as the other savers, but the parameter and column
                        // are named CertificateFileID instead of FileID.
                        string FileID = ht["CertificateFileID_" + i].ToString().Trim();
                        if (string.IsNullOrEmpty(FileID) || FileID == "0")
                        {
                            FileID = new COSystemLib.Ado.SystemFile().getFileId().ToString();

                            strSql.AppendLine(string.Format(
                           @" Update System_File set FileID= '{0}' where FileID=0 and datetime>='{1}' and CreateUserID={2} 
		if @@Error<>0 
			begin 
				rollback transaction 
			end 
",
                          FileID,
                          DateTime.Now.ToString("yyyy-MM-dd") ,
                          COSystemLib.Ado.SystemUsers.UserID.ToString()

                              ));
                        }
                        Para.addParameter("@CertificateFileID" + i, SqlDbType.Int, 0, PublicFuction.CNullToInt(FileID));

                        // A positive ID_i updates the certificate and resets its creator and
                        // creation time. Otherwise a new row is inserted for @JobUserID.
                        if (ht["ID_" + i] != null && PublicFuction.CNullToInt64(ht["ID_" + i]) > 0)
                        {
                            strSql.AppendLine(string.Format(@"Update JOB_Certificate Set CertificateLevel=@CertificateLevel{0},CertificateNo=@CertificateNo{0},CertificateType=@CertificateType{0},CertificateName=@CertificateName{0},ByDep=@ByDep{0},TransferDate=@TransferDate{0},CertiForever=@CertiForever{0},ValidDateEnd=@ValidDateEnd{0},CreateUserID=@UserID,CreateTime=GetDate(),CertificateFileID=@CertificateFileID{0}  Where ID={1}",
                                i, PublicFuction.CNullToInt64(ht["ID_" + i])));
                        }
                        else
                        {
                            strSql.AppendLine(string.Format(@"Insert Into JOB_Certificate( JobUserID,CertificateLevel,CertificateNo,CertificateType,CertificateName,ByDep,TransferDate,CertiForever,ValidDateEnd,CreateUserID,CertificateFileID)Values(@JobUserID,@CertificateLevel{0},@CertificateNo{0},@CertificateType{0},@CertificateName{0},@ByDep{0},@TransferDate{0},@CertiForever{0},@ValidDateEnd{0},@UserID,@CertificateFileID{0})",
                                i, PublicFuction.CNullToInt64(ht["ID_" + i])));
                        }
                    }
                    else
                    {
                        // A blank CertificateName with a positive ID deletes the certificate.
                        if (ht["ID_" + i] != null && PublicFuction.CNullToInt64(ht["ID_" + i]) > 0)
                        {
                            strSql.AppendLine(string.Format("Delete JOB_Certificate Where ID={0}", PublicFuction.CNullToInt64(ht["ID_" + i])));
                        }
                    }
                }
            }

            ReturnCode rc = new ReturnCode();
            // An empty batch skips the database and returns success.
            if (strSql.Length > 0)
            {
                Para.addParameter("@JobUserID", SqlDbType.BigInt, 0, JobID);
                Para.addParameter("@UserID", SqlDbType.BigInt, 0, COSystemLib.Ado.SystemUsers.UserID);
                rc = COSystemLib.DataSource.Execute(strSql.ToString(), Para);
            }
            else
            {
                rc.Code = ReturnCode.Success;
                rc.Summary = "保存成功";
            }

            return rc;
        }

        #endregion

        #region 保存家庭成员

        /// <summary>
        ///  保存家庭成员
        /// </summary>
        public ReturnCode FimalyInfo(long JobID, System.Collections.Hashtable ht)
        {
            // Uses the same ten-slot batch pattern over JOB_Fimaly, driven by MemberName_i. Unlike
            // the other savers, it has no file attachment step, so no System_File update is ever
            // added.
            StringBuilder strSql = new StringBuilder();
            ParameterList Para = new ParameterList();

            for (int i = 0; i < 10; i++)
            {
                if (ht["MemberName_" + i] != null)
                {
                    if (!string.IsNullOrEmpty(ht["MemberName_" + i].ToString().Trim())
                        && !string.IsNullOrEmpty(ht["MemberName_" + i].ToString().Trim()))
                    {
                        // Age is converted with CNullToInt before being bound, even though the
                        // parameter type is NVarChar. Relation, company, job and mobile keys must
                        // exist for the slot.
                        Para.addParameter("@MemberName" + i, SqlDbType.NVarChar, 100, PublicFuction.CNullToStr(ht["MemberName_" + i].ToString().Trim()));
                        Para.addParameter("@Relation" + i, SqlDbType.NVarChar, 200, ht["Relation_" + i].ToString().Trim());
                        Para.addParameter("@Age" + i, SqlDbType.NVarChar, 100, PublicFuction.CNullToInt(ht["Age_" + i].ToString().Trim()));
                        Para.addParameter("@WorkDep" + i, SqlDbType.NVarChar, 300, ht["WorkDep_" + i].ToString().Trim());
                        Para.addParameter("@WorkJob" + i, SqlDbType.NVarChar, 200, ht["WorkJob_" + i].ToString().Trim());
                        Para.addParameter("@Mobile" + i, SqlDbType.NVarChar, 100, ht["Mobile_" + i].ToString().Trim());

                        // A positive ID_i updates the member and resets its creator and creation
                        // time. Otherwise a new member is inserted for @JobUserID.
                        if (ht["ID_" + i] != null && PublicFuction.CNullToInt64(ht["ID_" + i]) > 0)
                        {
                            strSql.AppendLine(string.Format(@"Update JOB_Fimaly Set MemberName=@MemberName{0},Relation=@Relation{0},Age=@Age{0},WorkDep=@WorkDep{0},WorkJob=@WorkJob{0},Mobile=@Mobile{0},CreateUserID=@UserID,CreateTime=GetDate() Where ID={1}",
                                i, PublicFuction.CNullToInt64(ht["ID_" + i])));
                        }
                        else
                        {
                            strSql.AppendLine(string.Format(@"Insert Into JOB_Fimaly( JobUserID,MemberName,Relation,Age,WorkDep,WorkJob,Mobile,CreateUserID)Values(@JobUserID,@MemberName{0},@Relation{0},@Age{0},@WorkDep{0},@WorkJob{0},@Mobile{0},@UserID)",
                                i, PublicFuction.CNullToInt64(ht["ID_" + i])));
                        }
                    }
                    else
                    {
                        // A blank MemberName with a positive ID deletes that family member.
                        if (ht["ID_" + i] != null && PublicFuction.CNullToInt64(ht["ID_" + i]) > 0)
                        {
                            strSql.AppendLine(string.Format("Delete JOB_Fimaly Where ID={0}", PublicFuction.CNullToInt64(ht["ID_" + i])));
                        }
                    }
                }
            }

            ReturnCode rc = new ReturnCode();
            // An empty batch skips the database and returns success.
            if (strSql.Length > 0)
            {
                Para.addParameter("@JobUserID", SqlDbType.BigInt, 0, JobID);
                Para.addParameter("@UserID", SqlDbType.BigInt, 0, COSystemLib.Ado.SystemUsers.UserID);
                rc = COSystemLib.DataSource.Execute(strSql.ToString(), Para);
            }
            else
            {
                rc.Code = ReturnCode.Success;
                rc.Summary = "保存成功";
            }

            return rc;
        }

        #endregion

        #endregion
    }
}
