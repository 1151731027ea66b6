-- 变更人员薪级（ChangeDetail.ChangeSalaryLevel）：操作人（@UserID）有权限部门中的员工（@Users 逗号分隔）改为薪级 @NewSalaryLevel（参数 27），
-- 自 @ForceDate 起（空为今天）；每人记一条人事变动（TypeID 2，ChangeFlag 0001 只变薪级，记下原部门、岗位、业务、薪级），
-- 生效日不晚于今天的即改员工档案的薪级（IsRun=1）。已是该薪级的员工不记。返回 NS_Code/NS_Summary。
CREATE PROCEDURE HR_User_ChangeDetail_SalaryLevel
    @Users varchar(8000),
    @NewSalaryLevel nvarchar(20),
    @ForceDate varchar(20) = '',
    @Summary nvarchar(1000) = '',
    @UserID bigint
AS
BEGIN
    DECLARE @Date datetime, @Count int, @IsRun bit
    IF NOT EXISTS (SELECT 1 FROM System_ParamValue WHERE ParamTypeID = '27' AND ParamValue = @NewSalaryLevel)
    BEGIN
        SELECT -1 AS NS_Code, N'薪级不存在' AS NS_Summary
        RETURN
    END
    SET @Date = CASE WHEN IsNull(@ForceDate, '') = '' THEN CONVERT(varchar(10), GETDATE(), 120) ELSE CONVERT(datetime, @ForceDate) END
    SET @IsRun = CASE WHEN @Date <= GETDATE() THEN 1 ELSE 0 END

    SELECT A.UserID INTO #Users FROM System_Users A
    INNER JOIN System_UserDepartmentRight DR ON DR.UserID = @UserID AND DR.DepartmentID = A.DepartmentID
    WHERE A.UserID IN (SELECT F1 FROM f_splitstr(@Users, ',')) AND IsNull(A.SalaryLevel, '') <> @NewSalaryLevel
    SELECT @Count = COUNT(*) FROM #Users
    IF @Count = 0
    BEGIN
        SELECT -1 AS NS_Code, N'没有需要变更薪级的员工' AS NS_Summary
        RETURN
    END

    BEGIN TRANSACTION
    INSERT INTO HR_ChangeDetail(TypeID, Title, UserID, NowDep, NowPost, NowBusiness, NowSalaryLevel, NowGradeLevel, NewSalaryLevel,
        NowDepDate, Summary, UserStatus, ForceDate, IsRun, ChangeFlag, OperatorUser, OperatorDate)
    SELECT 2, N'薪级变动', A.UserID, A.DepartmentID, A.Post, A.Business, A.SalaryLevel, A.GradeLevel, @NewSalaryLevel,
        @Date, @Summary, A.isDifficulty, @Date, @IsRun, '0001', @UserID, GETDATE()
    FROM System_Users A WHERE A.UserID IN (SELECT UserID FROM #Users)
    IF @IsRun = 1
        UPDATE System_Users SET SalaryLevel = @NewSalaryLevel WHERE UserID IN (SELECT UserID FROM #Users)
    COMMIT TRANSACTION
    DROP TABLE #Users
    SELECT 100 AS NS_Code, N'成功变更' + CONVERT(varchar(10), @Count) + N'人的薪级' AS NS_Summary
END
GO
