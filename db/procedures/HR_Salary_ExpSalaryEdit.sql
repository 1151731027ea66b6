-- 修改算好的工资：本期（@CAID）员工（@Users，逗号分隔）的工资项（@SalaryID）改为 @Money，
-- 再在算好的数据上重算其余公式项与个税（标准与考勤不重取）；回这些人修改后的计算结果。
-- 还没有计算（HR_SalaryTotalTemp 中没有这些人）或已月结的期间不能修改。
CREATE PROCEDURE HR_Salary_ExpSalaryEdit
    @CAID bigint,
    @Users varchar(8000),
    @SalaryID nvarchar(20),
    @Money money = 0,
    @UserID bigint = 0
AS
BEGIN
    DECLARE @Closed int, @Col nvarchar(210), @sql nvarchar(4000)
    SELECT @Closed = isClose FROM HR_CompanyAccount WHERE ID = @CAID
    IF @Closed IS NULL
    BEGIN
        SELECT -1 AS NS_Code, N'发薪期间不存在' AS NS_Summary
        RETURN -1
    END
    IF @Closed = 1
    BEGIN
        SELECT -2 AS NS_Code, N'该期间已月结，不能修改' AS NS_Summary
        RETURN -2
    END
    SELECT @Col = '[' + REPLACE(SalaryName, ']', ']]') + ']' FROM HR_SalarySet WHERE SalaryID = @SalaryID
    IF @Col IS NULL
    BEGIN
        SELECT -4 AS NS_Code, N'工资项不存在' AS NS_Summary
        RETURN -4
    END
    IF NOT EXISTS(SELECT 1 FROM HR_SalaryTotalTemp WHERE CAID = @CAID AND CHARINDEX(',' + CAST(UserID AS varchar(20)) + ',', ',' + IsNull(@Users, '') + ',') > 0)
    BEGIN
        SELECT -3 AS NS_Code, N'请先计算工资' AS NS_Summary
        RETURN -3
    END
    SET @sql = N'UPDATE HR_SalaryTotalTemp SET ' + @Col + N' = @Money WHERE CAID = @CAID
        AND CHARINDEX('','' + CAST(UserID AS varchar(20)) + '','', '','' + @Users + '','') > 0'
    EXEC sp_executesql @sql, N'@CAID bigint, @Users varchar(8000), @Money money', @CAID = @CAID, @Users = @Users, @Money = @Money
    EXEC HR_Salary_ExpSalary @CAID = @CAID, @UserID = @UserID, @Users = @Users, @EditSalaryID = @SalaryID, @NoResult = 1
    SELECT T.*, U.UserName, D.DepartmentName
    FROM HR_SalaryTotalTemp T
    LEFT JOIN System_Users U ON T.UserID = U.UserID
    LEFT JOIN System_Department D ON T.DepartmentID = D.DepartmentID
    WHERE T.CAID = @CAID AND CHARINDEX(',' + CAST(T.UserID AS varchar(20)) + ',', ',' + @Users + ',') > 0
    ORDER BY D.OrderStr, U.OrderID, T.UserID
    RETURN 0
END
GO
