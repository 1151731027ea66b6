-- 重建视图 V_HR_SalarySubsidy：员工每月补贴，每个员工、发放期间一行，每个启用的补贴项目一列（金额合计）
CREATE PROCEDURE HR_SalarySubsidy_CreateView
AS
BEGIN
    DECLARE @Cols nvarchar(max), @ID bigint, @Name nvarchar(100), @Sql nvarchar(max)
    SELECT @Cols = '', @ID = 0
    WHILE 1 = 1
    BEGIN
        SET @Name = NULL
        SELECT TOP 1 @ID = ID, @Name = SubsidyName FROM HR_SalarySubsidySet WHERE ID > @ID AND IsNull(IsDel, 0) = 0 ORDER BY ID
        IF @Name IS NULL BREAK
        SET @Cols = @Cols + ', Sum(CASE WHEN A.SubsidyID = ' + CONVERT(varchar(20), @ID) + ' THEN IsNull(A.Money, 0) ELSE 0 END) AS [' + @Name + ']'
    END
    IF EXISTS(SELECT 1 FROM sysobjects WHERE name = 'V_HR_SalarySubsidy')
        EXEC('DROP VIEW V_HR_SalarySubsidy')
    SET @Sql = 'CREATE VIEW V_HR_SalarySubsidy AS SELECT A.UserID, A.StartMonth, A.EndMonth' + @Cols
        + ' FROM HR_SalarySubsidyDetail A GROUP BY A.UserID, A.StartMonth, A.EndMonth'
    EXEC(@Sql)
END
GO
