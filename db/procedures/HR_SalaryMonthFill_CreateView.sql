-- 重建视图 V_HR_SalaryMonthFill：审批中或已完成流程的月度填报，每个流程、员工、工资月份一行，每个启用的填报项一列（金额合计）
CREATE PROCEDURE HR_SalaryMonthFill_CreateView
AS
BEGIN
    DECLARE @BPMDB varchar(200), @Cols nvarchar(max), @ID bigint, @Name nvarchar(100), @Sql nvarchar(max)
    SELECT @BPMDB = ParamValue FROM System_ParamValue WHERE ParamTypeID = '100801' AND ParamValueID = 2
    SELECT @Cols = '', @ID = 0
    WHILE 1 = 1
    BEGIN
        SET @Name = NULL
        SELECT TOP 1 @ID = ID, @Name = FillSetName FROM HR_SalaryMonthFillSet WHERE ID > @ID AND IsNull(IsDel, 0) = 0 ORDER BY ID
        IF @Name IS NULL BREAK
        SET @Cols = @Cols + ', Sum(CASE WHEN A.FillSetID = ' + CONVERT(varchar(20), @ID) + ' THEN IsNull(A.Money, 0) ELSE 0 END) AS [' + @Name + ']'
    END
    IF EXISTS(SELECT 1 FROM sysobjects WHERE name = 'V_HR_SalaryMonthFill')
        EXEC('DROP VIEW V_HR_SalaryMonthFill')
    SET @Sql = 'CREATE VIEW V_HR_SalaryMonthFill AS SELECT A.TaskID, A.UserID, A.SalaryMonth, A.PayMonth' + @Cols
        + ' FROM HR_SalaryMonthFill A INNER JOIN ' + @BPMDB + '..BPMInstTasks B ON A.TaskID = B.TaskID AND B.State IN (''Running'', ''Approved'')'
        + ' GROUP BY A.TaskID, A.UserID, A.SalaryMonth, A.PayMonth'
    EXEC(@Sql)
END
GO
