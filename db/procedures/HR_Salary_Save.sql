-- 保存本期（@CAID）算好的工资：HR_SalaryTotalTemp 每人每个工资项一行写入 HR_Salary（先删本期这些人的旧数据；
-- 工资月份与发放月份记为 yyyyMM），
-- 清掉临时数据，操作人的计算批次（HR_SalaryOperateLog）记为已保存。已月结的期间不能保存。
CREATE PROCEDURE HR_Salary_Save
    @CAID bigint,
    @UserID bigint = 0
AS
BEGIN
    DECLARE @Closed int
    SELECT @Closed = isClose FROM HR_CompanyAccount WHERE ID = @CAID
    IF @Closed IS NULL RETURN -1
    IF @Closed = 1 RETURN -2
    IF NOT EXISTS(SELECT 1 FROM HR_SalaryTotalTemp WHERE CAID = @CAID) RETURN -3

    DELETE FROM HR_Salary WHERE CAID = @CAID AND PayID IN (SELECT PayID FROM HR_SalaryTotalTemp WHERE CAID = @CAID)
    DECLARE @Items TABLE(N int IDENTITY(1,1), SalaryID nvarchar(20), Col nvarchar(210))
    INSERT INTO @Items(SalaryID, Col) SELECT SalaryID, '[' + REPLACE(SalaryName, ']', ']]') + ']' FROM HR_SalarySet ORDER BY OrderID
    DECLARE @i int, @n int, @SalaryID nvarchar(20), @Col nvarchar(210), @sql nvarchar(4000)
    SELECT @i = 1, @n = Count(*) FROM @Items
    WHILE @i <= @n
    BEGIN
        SELECT @SalaryID = SalaryID, @Col = Col FROM @Items WHERE N = @i
        SET @sql = N'INSERT INTO HR_Salary(PayID, CAID, UserID, SYear, SMonth, PayCounts, SalaryMonth, PayMonth, SalaryID, PersonMoney, DepartmentID)
            SELECT T.PayID, T.CAID, T.UserID, A.SYear, A.SMonth, A.PayCounts, CONVERT(varchar(6), T.SalaryMonth, 112), CAST(A.SYear * 100 + A.SMonth AS varchar(6)), @SalaryID, IsNull(T.' + @Col + N', 0), T.DepartmentID
            FROM HR_SalaryTotalTemp T INNER JOIN HR_CompanyAccount A ON T.CAID = A.ID WHERE T.CAID = @CAID'
        EXEC sp_executesql @sql, N'@CAID bigint, @SalaryID nvarchar(20)', @CAID = @CAID, @SalaryID = @SalaryID
        SET @i = @i + 1
    END
    DELETE FROM HR_SalaryTotalTemp WHERE CAID = @CAID
    UPDATE HR_SalaryOperateLog SET Status = 0, SaveTime = GETDATE() WHERE UserID = @UserID AND Status IN (1, 2)
    RETURN 0
END
GO
