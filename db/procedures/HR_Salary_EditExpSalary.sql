-- 修改已保存的工资：工资月份 @SalaryMonth（@CAID 为 0 时取该月有这些人已保存工资、未月结的最后一期）中
-- 员工（@Users，逗号分隔）的工资项（@SalaryID）改为 @Money。这些人不在计算数据中时先按标准与考勤重新取出，
-- 再以已保存的各项数额覆盖（保留上次保存的修改），然后同 HR_Salary_ExpSalaryEdit 修改并重算公式与个税；
-- 修改后经 HR_Salary_Save 保存。
CREATE PROCEDURE HR_Salary_EditExpSalary
    @SalaryMonth datetime,
    @Users varchar(8000),
    @SalaryID nvarchar(20),
    @Money money = 0,
    @CAID bigint = 0,
    @UserID bigint = 0
AS
BEGIN
    SET @Users = IsNull(@Users, '')
    IF IsNull(@CAID, 0) = 0
        SELECT TOP 1 @CAID = S.CAID FROM HR_Salary S INNER JOIN HR_CompanyAccount A ON S.CAID = A.ID
        WHERE A.isClose = 0 AND S.SalaryMonth = CONVERT(varchar(6), @SalaryMonth, 112)
          AND CHARINDEX(',' + CAST(S.UserID AS varchar(20)) + ',', ',' + @Users + ',') > 0
        ORDER BY S.CAID DESC
    IF IsNull(@CAID, 0) = 0
    BEGIN
        SELECT -3 AS NS_Code, N'该月没有可修改的工资' AS NS_Summary
        RETURN -3
    END
    IF EXISTS(SELECT 1 FROM HR_CompanyAccount WHERE ID = @CAID AND isClose = 0)
       AND NOT EXISTS(SELECT 1 FROM HR_SalaryTotalTemp WHERE CAID = @CAID AND CHARINDEX(',' + CAST(UserID AS varchar(20)) + ',', ',' + @Users + ',') > 0)
    BEGIN
        EXEC HR_Salary_ExpSalary @CAID = @CAID, @UserID = @UserID, @Users = @Users, @NoResult = 1
        DECLARE @Items TABLE(N int IDENTITY(1,1), SalaryID nvarchar(20), Col nvarchar(210))
        INSERT INTO @Items(SalaryID, Col) SELECT SalaryID, '[' + REPLACE(SalaryName, ']', ']]') + ']' FROM HR_SalarySet ORDER BY OrderID
        DECLARE @i int, @n int, @Item nvarchar(20), @Col nvarchar(210), @sql nvarchar(4000)
        SELECT @i = 1, @n = Count(*) FROM @Items
        WHILE @i <= @n
        BEGIN
            SELECT @Item = SalaryID, @Col = Col FROM @Items WHERE N = @i
            SET @sql = N'UPDATE HR_SalaryTotalTemp SET ' + @Col + N' = (SELECT Sum(S.PersonMoney) FROM HR_Salary S
                    WHERE S.PayID = HR_SalaryTotalTemp.PayID AND S.SalaryID = @Item)
                WHERE CAID = @CAID AND CHARINDEX('','' + CAST(UserID AS varchar(20)) + '','', '','' + @Users + '','') > 0
                  AND EXISTS(SELECT 1 FROM HR_Salary S WHERE S.PayID = HR_SalaryTotalTemp.PayID AND S.SalaryID = @Item)'
            EXEC sp_executesql @sql, N'@CAID bigint, @Users varchar(8000), @Item nvarchar(20)', @CAID = @CAID, @Users = @Users, @Item = @Item
            SET @i = @i + 1
        END
    END
    EXEC HR_Salary_ExpSalaryEdit @CAID = @CAID, @Users = @Users, @SalaryID = @SalaryID, @Money = @Money, @UserID = @UserID
    RETURN 0
END
GO
