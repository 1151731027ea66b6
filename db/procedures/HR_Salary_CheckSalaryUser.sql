-- 发放前检查：本期（@CAID）发放的员工中还没有算出工资的，逐人列出（NS_Code -1）；都已算出时不回行。
CREATE PROCEDURE HR_Salary_CheckSalaryUser
    @CAID bigint,
    @UserID bigint = 0
AS
BEGIN
    IF NOT EXISTS(SELECT 1 FROM HR_CompanyAccount WHERE ID = @CAID)
    BEGIN
        SELECT -1 AS NS_Code, N'发薪期间不存在' AS NS_Summary
        RETURN 0
    END
    SELECT -1 AS NS_Code, N'有员工尚未计算工资：' + U.UserName AS NS_Summary,
        P.UserID, U.UserName, D.DepartmentName, D.AncestorName
    FROM HR_SalaryPayRelation P
    LEFT JOIN System_Users U ON P.UserID = U.UserID
    LEFT JOIN System_Department D ON P.DepartmentID = D.DepartmentID
    WHERE P.CAID = @CAID AND P.IsPay = 1
      AND NOT EXISTS(SELECT 1 FROM HR_Salary S WHERE S.PayID = P.ID)
    ORDER BY D.OrderStr, U.OrderID
    RETURN 0
END
GO
