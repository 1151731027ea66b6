-- 导入的工资转入工资表（HR_Salary，每人每个工资项一行）：操作员 @UserID 暂存的、已对应到员工（正常或已选定的重名）的行，
-- 发放月 @PayMonth（yyyyMM），部门 @DepartmentID；同部门同发放月以前导入的先删去（其导入记录 IsDel=1），记一条导入记录，清空暂存
CREATE PROCEDURE Wygl_System_TransDataForWyglSalarySY
    @PayMonth varchar(20),
    @DepartmentID varchar(50),
    @FileID varchar(50) = '0',
    @UserID varchar(20)
AS
BEGIN
    DECLARE @Month datetime, @SYear int, @SMonth int, @Count int
    SET @Month = CONVERT(datetime, @PayMonth + '01')
    SELECT @SYear = Year(@Month), @SMonth = Month(@Month)
    IF EXISTS(SELECT 1 FROM HR_SalaryTotalTempForSY WHERE CreateUserID = @UserID AND (UserID IS NULL OR UserState IN (1, 4)))
    BEGIN
        SELECT -100 AS NS_Code, '有不存在、重名未选定或重复的人员，不能导入！' AS NS_Summary
        RETURN
    END
    SELECT @Count = Count(*) FROM HR_SalaryTotalTempForSY WHERE CreateUserID = @UserID
    IF @Count = 0
    BEGIN
        SELECT -100 AS NS_Code, '没有要导入的数据！' AS NS_Summary
        RETURN
    END

    DELETE FROM HR_Salary WHERE CAID IS NULL AND SYear = @SYear AND SMonth = @SMonth AND DepartmentID = @DepartmentID
    UPDATE HR_SalaryImportLogForSy SET IsDel = 1 WHERE DepartmentID = @DepartmentID AND PayMonth = @PayMonth

    DECLARE @Items TABLE(N int IDENTITY(1,1), SalaryID nvarchar(20), Name nvarchar(100))
    INSERT INTO @Items(SalaryID, Name)
    SELECT S.SalaryID, S.SalaryName FROM HR_SalarySet S
    WHERE EXISTS(SELECT 1 FROM sysobjects a INNER JOIN syscolumns b ON a.id = b.id WHERE a.name = 'HR_SalaryTotalTempForSY' AND b.name = S.SalaryName)
    ORDER BY S.OrderID
    DECLARE @i int, @n int, @SalaryID nvarchar(20), @Name nvarchar(100), @Sql nvarchar(4000)
    SELECT @i = 1, @n = Count(*) FROM @Items
    WHILE @i <= @n
    BEGIN
        SELECT @SalaryID = SalaryID, @Name = Name FROM @Items WHERE N = @i
        SET @Sql = 'INSERT INTO HR_Salary(UserID, SYear, SMonth, PayCounts, SalaryMonth, PayMonth, SalaryID, PersonMoney, DepartmentID) '
            + 'SELECT UserID, ' + CONVERT(varchar(10), @SYear) + ', ' + CONVERT(varchar(10), @SMonth) + ', 1, ''' + CONVERT(varchar(6), @Month, 112) + ''', '''
            + CONVERT(varchar(6), @Month, 112) + ''', ''' + REPLACE(@SalaryID, '''', '''''') + ''', IsNull([' + REPLACE(@Name, ']', ']]') + '], 0), ' + CONVERT(varchar(20), CONVERT(bigint, @DepartmentID))
            + ' FROM HR_SalaryTotalTempForSY WHERE CreateUserID = ' + CONVERT(varchar(20), CONVERT(bigint, @UserID))
        EXEC(@Sql)
        SET @i = @i + 1
    END

    INSERT INTO HR_SalaryImportLogForSy(DepartmentID, UserID, PayMonth, UserCount, FileID, ImportDate, IsDel)
    VALUES(@DepartmentID, @UserID, @PayMonth, @Count, IsNull(@FileID, '0'), GetDate(), 0)
    DELETE FROM HR_SalaryTotalTempForSY WHERE CreateUserID = @UserID
END
GO
