-- 考勤月度报审与审核
-- @Type 1 报审：@AuditMonth 月的 @DepartmentID（逗号分隔）报审为待审核（5）；该月已报审或已通过的部门不能再报
--       2 审核通过（6）、3 退回（1）：@AuditID 的报审单
--       4 撤销：删除未通过或待审核的 @AuditID 报审单
CREATE PROCEDURE HR_WorkCheck_Audit
    @Type varchar(10),
    @AuditMonth varchar(20) = '',
    @DepartmentID varchar(8000) = '',
    @AuditID varchar(20) = '0',
    @Remark varchar(500) = '',
    @UserID bigint
AS
BEGIN
    DECLARE @Month datetime
    IF @Type = '1'
    BEGIN
        SET @Month = CONVERT(datetime, CONVERT(varchar(7), CONVERT(datetime, @AuditMonth), 120) + '-01')
        DECLARE @Dept TABLE(DepartmentID bigint)
        INSERT INTO @Dept(DepartmentID)
        SELECT D.DepartmentID FROM HR_WorkCheckDepartment D
        WHERE D.DepartmentID IN (SELECT F1 FROM f_splitstr(@DepartmentID, ','))
        IF NOT EXISTS(SELECT 1 FROM @Dept)
        BEGIN
            SELECT -1 AS NS_Code, '没有需要报审的部门' AS NS_Summary
            RETURN
        END
        IF EXISTS(SELECT 1 FROM HR_WorkCheckAuditList L INNER JOIN HR_WorkCheckAudit A ON L.AuditID = A.ID
                  WHERE L.AuditMonth = @Month AND A.AuditStatus IN (5, 6) AND L.DepartmentID IN (SELECT DepartmentID FROM @Dept))
        BEGIN
            SELECT -2 AS NS_Code, '部门本月考勤已经报审' AS NS_Summary
            RETURN
        END
        DECLARE @ID bigint
        INSERT INTO HR_WorkCheckAudit(AuditMonth, CurrAuditMonth, DepartmentID, TrialDepartmentID, AuditStatus, CreateBy, CreateDate, CheckUserID, Remark)
        SELECT @Month, @Month, Min(DepartmentID), Min(DepartmentID), 5, @UserID, GetDate(), @UserID, @Remark FROM @Dept
        SET @ID = SCOPE_IDENTITY()
        INSERT INTO HR_WorkCheckAuditList(AuditID, DepartmentID, AuditMonth) SELECT @ID, DepartmentID, @Month FROM @Dept
        SELECT 100 AS NS_Code, '报审成功' AS NS_Summary, @ID AS AuditID
        RETURN
    END
    IF NOT EXISTS(SELECT 1 FROM HR_WorkCheckAudit WHERE ID = @AuditID)
    BEGIN
        SELECT -3 AS NS_Code, '报审单不存在' AS NS_Summary
        RETURN
    END
    IF @Type IN ('2', '3')
    BEGIN
        IF NOT EXISTS(SELECT 1 FROM HR_WorkCheckAudit WHERE ID = @AuditID AND AuditStatus = 5)
        BEGIN
            SELECT -4 AS NS_Code, '报审单不是待审核状态' AS NS_Summary
            RETURN
        END
        UPDATE HR_WorkCheckAudit
        SET AuditStatus = CASE WHEN @Type = '2' THEN 6 ELSE 1 END, AuditBy = @UserID, AuditUserID = @UserID, AuditDate = GetDate(), Remark = @Remark
        WHERE ID = @AuditID
        SELECT 100 AS NS_Code, CASE WHEN @Type = '2' THEN '审核通过' ELSE '已退回' END AS NS_Summary
        RETURN
    END
    IF @Type = '4'
    BEGIN
        IF EXISTS(SELECT 1 FROM HR_WorkCheckAudit WHERE ID = @AuditID AND AuditStatus = 6)
        BEGIN
            SELECT -5 AS NS_Code, '审核已通过，不能撤销' AS NS_Summary
            RETURN
        END
        DELETE FROM HR_WorkCheckAuditList WHERE AuditID = @AuditID
        DELETE FROM HR_WorkCheckAudit WHERE ID = @AuditID
        SELECT 100 AS NS_Code, '已撤销' AS NS_Summary
        RETURN
    END
    SELECT -9 AS NS_Code, '未知操作' AS NS_Summary
END
GO
