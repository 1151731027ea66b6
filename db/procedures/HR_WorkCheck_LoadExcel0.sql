-- 导入月度出勤汇总（Excel 每行调用一次）：员工（@UserCode 工号，无工号时按 @UserName）@CheckMonth 月（yyyy-MM）的
-- 应出勤 @WorkDay、实出勤 @RealDay 天与说明，写入 HR_WorkCheckInfo（已有的改写）
CREATE PROCEDURE HR_WorkCheck_LoadExcel0
    @UserCode nvarchar(50) = '',
    @UserName nvarchar(50) = '',
    @CheckMonth varchar(20),
    @WorkDay varchar(20),
    @RealDay varchar(20),
    @Remark nvarchar(1000) = '',
    @UserID bigint
AS
BEGIN
    DECLARE @U bigint, @Dept nvarchar(50), @Month int, @First datetime
    SELECT @U = UserID, @Dept = DepartmentID FROM System_Users
    WHERE (IsNull(@UserCode, '') <> '' AND certificateName = @UserCode) OR (IsNull(@UserCode, '') = '' AND UserName = @UserName)
    IF @U IS NULL
    BEGIN
        SELECT -1 AS NS_Code, '员工不存在：' + IsNull(@UserCode, '') + IsNull(@UserName, '') AS NS_Summary
        RETURN
    END
    IF IsNumeric(@WorkDay) = 0 OR IsNumeric(@RealDay) = 0
    BEGIN
        SELECT -3 AS NS_Code, '天数有误' AS NS_Summary
        RETURN
    END
    SET @First = CONVERT(datetime, LEFT(@CheckMonth, 7) + '-01')
    SET @Month = YEAR(@First) * 100 + MONTH(@First)
    IF EXISTS(SELECT 1 FROM HR_WorkCheckInfo WHERE UserID = @U AND CheckMonth = @Month)
        UPDATE HR_WorkCheckInfo SET WorkDay = CONVERT(decimal(18,2), @WorkDay), RealDay = CONVERT(decimal(18,2), @RealDay), Remark = @Remark, CreateUserID = @UserID
        WHERE UserID = @U AND CheckMonth = @Month
    ELSE
        INSERT INTO HR_WorkCheckInfo(UserID, CheckMonth, WorkDay, RealDay, Remark, CreateUserID, DepartmentID)
        VALUES(@U, @Month, CONVERT(decimal(18,2), @WorkDay), CONVERT(decimal(18,2), @RealDay), @Remark, @UserID, @Dept)
    SELECT 100 AS NS_Code, '导入成功' AS NS_Summary
END
GO
