-- 重算：本期（@CAID）某些员工（@Users，逗号分隔，空为全部发放人员）的工资按标准、考勤、公式与个税重新计算，
-- 丢掉这些人手工修改过的数额，别人的计算结果不动；已月结的期间不能重算。回 NS_Code 100 与重算的人数。
CREATE PROCEDURE HR_Salary_AgainExpSalary
    @CAID bigint,
    @Users varchar(8000) = '',
    @UserID bigint = 0
AS
BEGIN
    DECLARE @Closed int, @Count int
    SELECT @Closed = isClose FROM HR_CompanyAccount WHERE ID = @CAID
    IF @Closed IS NULL
    BEGIN
        SELECT -1 AS NS_Code, N'发薪期间不存在' AS NS_Summary
        RETURN 0
    END
    IF @Closed = 1
    BEGIN
        SELECT -2 AS NS_Code, N'该期间已月结，不能重算' AS NS_Summary
        RETURN 0
    END
    SET @Users = IsNull(@Users, '')
    EXEC HR_Salary_ExpSalary @CAID = @CAID, @UserID = @UserID, @Users = @Users, @NoResult = 1
    SELECT @Count = Count(*) FROM HR_SalaryTotalTemp WHERE CAID = @CAID
        AND (@Users = '' OR CHARINDEX(',' + CAST(UserID AS varchar(20)) + ',', ',' + @Users + ',') > 0)
    SELECT 100 AS NS_Code, N'已重算' + CAST(@Count AS nvarchar(20)) + N'人' AS NS_Summary, @Count AS UserCount
    RETURN 0
END
GO
