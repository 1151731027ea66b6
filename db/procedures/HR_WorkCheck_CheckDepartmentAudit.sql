-- 发薪前检查考勤报审：列出须报审考勤（HR_WorkCheckDepartment）而该工资月份尚未审核通过（AuditStatus=6）的部门；
-- 没有须报审的部门时回 88（无需检查）。
CREATE PROCEDURE HR_WorkCheck_CheckDepartmentAudit
    @SYear int,
    @SMonth int,
    @UserID bigint = 0
AS
BEGIN
    IF NOT EXISTS(SELECT 1 FROM HR_WorkCheckDepartment)
    BEGIN
        SELECT 88 AS NS_Code, N'没有须报审考勤的部门' AS NS_Summary
        RETURN 0
    END
    SELECT D.DepartmentID, D.DepartmentName, D.AncestorName
    FROM HR_WorkCheckDepartment W
    INNER JOIN System_Department D ON W.DepartmentID = D.DepartmentID
    WHERE NOT EXISTS(SELECT 1 FROM HR_WorkCheckAudit A
                     WHERE A.DepartmentID = W.DepartmentID AND A.AuditStatus = 6
                       AND YEAR(A.AuditMonth) = @SYear AND MONTH(A.AuditMonth) = @SMonth)
    ORDER BY D.OrderStr
    RETURN 0
END
GO
