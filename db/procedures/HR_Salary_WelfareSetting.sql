-- 按员工基数（HR_SalaryUserWell）重写基数汇总表 HR_SalaryTotalWelfare：每个有基数的员工一行，每个基数项目一列
CREATE PROCEDURE HR_Salary_WelfareSetting
AS
BEGIN
    INSERT INTO HR_SalaryTotalWelfare(UserID)
    SELECT DISTINCT A.UserID FROM HR_SalaryUserWell A
    WHERE NOT EXISTS(SELECT 1 FROM HR_SalaryTotalWelfare T WHERE T.UserID = A.UserID)

    DECLARE @ID bigint, @WellName nvarchar(200), @Sql nvarchar(1000)
    SET @ID = 0
    WHILE 1 = 1
    BEGIN
        SET @WellName = NULL
        SELECT TOP 1 @ID = ID, @WellName = WellName FROM HR_SalaryWell WHERE ID > @ID ORDER BY ID
        IF @WellName IS NULL BREAK
        IF EXISTS(SELECT 1 FROM sysobjects a INNER JOIN syscolumns b ON a.id = b.id WHERE a.name = 'HR_SalaryTotalWelfare' AND b.name = @WellName)
        BEGIN
            SET @Sql = 'UPDATE HR_SalaryTotalWelfare SET [' + @WellName + '] = IsNull((SELECT Max(W.[Money]) FROM HR_SalaryUserWell W WHERE W.UserID = HR_SalaryTotalWelfare.UserID AND W.WellID = ' + CONVERT(varchar(20), @ID) + '), 0)'
            EXEC(@Sql)
        END
    END
END
GO
