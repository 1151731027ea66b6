-- 导入考勤（Excel 每行调用一次）：员工（@UserCode 工号，无工号时按 @UserName）@CheckDate 的一种考勤（@WorkCheckName 考勤名称或标记）
-- @Number 天（次）；同日同种的原记录换为导入的，计入年假的重算已休年假
CREATE PROCEDURE HR_WorkCheck_LoadExcel
    @UserCode nvarchar(50) = '',
    @UserName nvarchar(50) = '',
    @CheckDate varchar(20),
    @WorkCheckName nvarchar(50),
    @Number varchar(20),
    @Reason nvarchar(1000) = '',
    @UserID bigint
AS
BEGIN
    DECLARE @U bigint, @Dept nvarchar(50), @Type bigint, @IsYear int
    SELECT @U = UserID, @Dept = DepartmentID FROM System_Users
    WHERE (IsNull(@UserCode, '') <> '' AND certificateName = @UserCode) OR (IsNull(@UserCode, '') = '' AND UserName = @UserName)
    IF @U IS NULL
    BEGIN
        SELECT -1 AS NS_Code, '员工不存在：' + IsNull(@UserCode, '') + IsNull(@UserName, '') AS NS_Summary
        RETURN
    END
    SELECT @Type = ID, @IsYear = IsNull(IsYear, 0) FROM HR_WorkCheckType WHERE WorkCheckName = @WorkCheckName OR Mark = @WorkCheckName
    IF @Type IS NULL
    BEGIN
        SELECT -2 AS NS_Code, '考勤种类不存在：' + @WorkCheckName AS NS_Summary
        RETURN
    END
    IF IsNumeric(@Number) = 0 OR IsDate(@CheckDate) = 0
    BEGIN
        SELECT -3 AS NS_Code, '日期或天数有误' AS NS_Summary
        RETURN
    END
    DELETE FROM HR_WorkCheck WHERE UserID = @U AND CheckDate = CONVERT(datetime, @CheckDate) AND WorkCheckType = @Type
    INSERT INTO HR_WorkCheck(UserID, WorkCheckType, Number, Reason, CheckDate, CheckBy, DepartmentID)
    VALUES(@U, @Type, CONVERT(decimal(18,2), @Number), @Reason, CONVERT(datetime, @CheckDate), @UserID, @Dept)
    IF @IsYear = 1
    BEGIN
        DECLARE @Users varchar(20)
        SET @Users = CONVERT(varchar(20), @U)
        EXEC HR_WorkCheck_Year_Use @Users = @Users, @UserID = @UserID
    END
    SELECT 100 AS NS_Code, '导入成功' AS NS_Summary
END
GO
