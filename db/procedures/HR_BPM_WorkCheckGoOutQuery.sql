-- 外出单查询（BPM 表单 HR_BPM_WorkCheckGoOut 与 BPM 库的流程状态）：
-- @BeginDate/@EndDate 与单据期间相交，@UserName 员工姓名（模糊），@State 流程状态（Running/Approved/Rejected，空为全部）；
-- 只列操作员（@opUserID）可管辖部门的员工
CREATE PROCEDURE HR_BPM_WorkCheckGoOutQuery
    @BeginDate varchar(20) = '',
    @EndDate varchar(20) = '',
    @UserName nvarchar(50) = '',
    @State varchar(20) = '',
    @opUserID bigint
AS
BEGIN
    DECLARE @BPMDB varchar(200), @Sql nvarchar(max)
    SELECT @BPMDB = ParamValue FROM System_ParamValue WHERE ParamTypeID = '100801' AND ParamValueID = 2
    SET @Sql = 'SELECT A.*, U.UserName, U.certificateName AS UserCode, D.DepartmentName, D.AncestorName, B.State,
        CASE B.State WHEN ''Running'' THEN ''审批中'' WHEN ''Approved'' THEN ''已通过'' WHEN ''Rejected'' THEN ''已退回'' ELSE ''已撤销'' END AS StateName
    FROM HR_BPM_WorkCheckGoOut A
    INNER JOIN ' + @BPMDB + '..BPMInstTasks B ON A.TaskID = B.TaskID
    INNER JOIN System_Users U ON A.UserID = U.UserID
    INNER JOIN System_UserDepartmentRight DR ON DR.UserID = ' + CONVERT(varchar(20), @opUserID) + ' AND DR.DepartmentID = U.DepartmentID
    LEFT JOIN System_Department D ON U.DepartmentID = D.DepartmentID
    WHERE 1 = 1 '
    IF IsNull(@BeginDate, '') <> '' SET @Sql = @Sql + ' AND A.EndDate >= ''' + REPLACE(@BeginDate, '''', '''''') + ''''
    IF IsNull(@EndDate, '') <> '' SET @Sql = @Sql + ' AND A.BeginDate <= ''' + REPLACE(@EndDate, '''', '''''') + ' 23:59:59'''
    IF IsNull(@UserName, '') <> '' SET @Sql = @Sql + ' AND U.UserName LIKE ''%' + REPLACE(@UserName, '''', '''''') + '%'''
    IF IsNull(@State, '') <> '' SET @Sql = @Sql + ' AND B.State = ''' + REPLACE(@State, '''', '''''') + ''''
    SET @Sql = @Sql + ' ORDER BY A.BeginDate DESC, A.ID DESC'
    EXEC(@Sql)
END
GO
