-- 工资计算临时表补列：每个工资项（HR_SalarySet.SalaryName）与考勤种类（HR_WorkCheckType.WorkCheckName）
-- 在 HR_SalaryTotalTemp 与 HR_SalaryTotalTempForSY 中各有一个 Money 列；没有的加上。
CREATE PROCEDURE HR_Salary_CreateSalaryTemp
    @SalaryID varchar(200) = '',
    @UserID bigint = 0
AS
BEGIN
    DECLARE @Names TABLE(ID int IDENTITY(1,1), Name nvarchar(100))
    INSERT INTO @Names(Name) SELECT DISTINCT SalaryName FROM HR_SalarySet WHERE IsNull(SalaryName,'') <> ''
    INSERT INTO @Names(Name) SELECT DISTINCT WorkCheckName FROM HR_WorkCheckType
        WHERE IsNull(WorkCheckName,'') <> '' AND WorkCheckName NOT IN (SELECT Name FROM @Names)
    DECLARE @i int, @n int, @Name nvarchar(100), @Col nvarchar(210)
    SELECT @i = 1, @n = Count(*) FROM @Names
    WHILE @i <= @n
    BEGIN
        SELECT @Name = Name FROM @Names WHERE ID = @i
        SET @Col = '[' + REPLACE(@Name, ']', ']]') + ']'
        IF NOT EXISTS(SELECT 1 FROM sysobjects a LEFT JOIN syscolumns b ON a.id = b.id WHERE a.name = 'HR_SalaryTotalTemp' AND b.name = @Name)
            EXEC('ALTER TABLE HR_SalaryTotalTemp ADD ' + @Col + ' Money DEFAULT(0)')
        IF NOT EXISTS(SELECT 1 FROM sysobjects a LEFT JOIN syscolumns b ON a.id = b.id WHERE a.name = 'HR_SalaryTotalTempForSY' AND b.name = @Name)
            EXEC('ALTER TABLE HR_SalaryTotalTempForSY ADD ' + @Col + ' Money DEFAULT(0)')
        SET @i = @i + 1
    END
    RETURN 0
END
GO
