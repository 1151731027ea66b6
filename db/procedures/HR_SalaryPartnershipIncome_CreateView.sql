-- 重建视图 V_HR_SalaryPartnershipIncome：审批中或已完成流程的合伙人收益，每个流程、员工一行，每个启用的收益项目一列（金额合计）
CREATE PROCEDURE HR_SalaryPartnershipIncome_CreateView
AS
BEGIN
    DECLARE @BPMDB varchar(200), @Cols nvarchar(max), @ID bigint, @Name nvarchar(100), @Sql nvarchar(max)
    SELECT @BPMDB = ParamValue FROM System_ParamValue WHERE ParamTypeID = '100801' AND ParamValueID = 2
    SELECT @Cols = '', @ID = 0
    WHILE 1 = 1
    BEGIN
        SET @Name = NULL
        SELECT TOP 1 @ID = ID, @Name = IncomeSetName FROM HR_SalaryPartnershipIncomeSet WHERE ID > @ID AND IsNull(IsDel, 0) = 0 ORDER BY ID
        IF @Name IS NULL BREAK
        SET @Cols = @Cols + ', Sum(CASE WHEN A.IncomeSetID = ' + CONVERT(varchar(20), @ID) + ' THEN IsNull(A.Money, 0) ELSE 0 END) AS [' + @Name + ']'
    END
    IF EXISTS(SELECT 1 FROM sysobjects WHERE name = 'V_HR_SalaryPartnershipIncome')
        EXEC('DROP VIEW V_HR_SalaryPartnershipIncome')
    SET @Sql = 'CREATE VIEW V_HR_SalaryPartnershipIncome AS SELECT A.TaskID, A.UserID' + @Cols
        + ' FROM HR_SalaryPartnershipIncome A INNER JOIN ' + @BPMDB + '..BPMInstTasks B ON A.TaskID = B.TaskID AND B.State IN (''Running'', ''Approved'')'
        + ' GROUP BY A.TaskID, A.UserID'
    EXEC(@Sql)
END
GO
