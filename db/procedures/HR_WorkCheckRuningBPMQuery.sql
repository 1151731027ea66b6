-- 审批中的考勤单（BPM 库流程状态 Running）：请假、外出、异常打卡、考勤变更、加班与调班单中与 @BeginDate~@EndDate 相交的，
-- @UserName 员工姓名（模糊）；只列操作员（@opUserID）可管辖部门的员工。考勤月报审前要等这些单据办完
CREATE PROCEDURE HR_WorkCheckRuningBPMQuery
    @BeginDate varchar(20),
    @EndDate varchar(20),
    @UserName nvarchar(50) = '',
    @opUserID bigint
AS
BEGIN
    DECLARE @BPMDB varchar(200), @Sql nvarchar(max)
    SELECT @BPMDB = ParamValue FROM System_ParamValue WHERE ParamTypeID = '100801' AND ParamValueID = 2
    SET @Sql = 'SELECT F.FormName, F.TaskID, F.UserID, U.UserName, D.DepartmentName, F.BeginDate, F.EndDate, B.State, B.OwnerAccount
    FROM (SELECT ''请假'' AS FormName, TaskID, UserID, BeginDate, EndDate FROM HR_BPM_WorkCheckQingjia
          UNION ALL SELECT ''外出'', TaskID, UserID, BeginDate, EndDate FROM HR_BPM_WorkCheckGoOut
          UNION ALL SELECT ''异常打卡'', TaskID, UserID, BeginDate, EndDate FROM HR_BPM_WorkCheckUnual
          UNION ALL SELECT ''考勤变更'', TaskID, UserID, BeginDate, EndDate FROM HR_BPM_WorkCheckChange
          UNION ALL SELECT ''加班'', TaskID, UserID, BeginDate, EndDate FROM HR_BPM_WorkCheckOverTime
          UNION ALL SELECT ''调班'', TaskID, UserID, BeginDate, EndDate FROM HR_BPM_WorkClassAdjust) F
    INNER JOIN ' + @BPMDB + '..BPMInstTasks B ON F.TaskID = B.TaskID AND B.State = ''Running''
    INNER JOIN System_Users U ON F.UserID = U.UserID
    INNER JOIN System_UserDepartmentRight DR ON DR.UserID = ' + CONVERT(varchar(20), @opUserID) + ' AND DR.DepartmentID = U.DepartmentID
    LEFT JOIN System_Department D ON U.DepartmentID = D.DepartmentID
    WHERE F.EndDate >= ''' + REPLACE(@BeginDate, '''', '''''') + ''' AND F.BeginDate <= ''' + REPLACE(@EndDate, '''', '''''') + ' 23:59:59'''
    IF IsNull(@UserName, '') <> '' SET @Sql = @Sql + ' AND U.UserName LIKE ''%' + REPLACE(@UserName, '''', '''''') + '%'''
    SET @Sql = @Sql + ' ORDER BY F.BeginDate, F.TaskID'
    EXEC(@Sql)
END
GO
