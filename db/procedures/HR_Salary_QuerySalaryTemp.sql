-- 取要计算工资的人名单：本期（@CAID）发放名单上的人，Computed 为已算出未保存（在 HR_SalaryTotalTemp 中），
-- Saved 为已保存（HR_Salary 中有工资）；@IsPay 可选，只取该发放标志的人。
CREATE PROCEDURE HR_Salary_QuerySalaryTemp
    @CAID bigint,
    @IsPay int = NULL,
    @UserID bigint = 0
AS
BEGIN
    SELECT P.ID AS PayID, P.UserID, U.UserName, P.DepartmentID, D.DepartmentName, IsNull(P.PayType, 1) AS PayType, IsNull(P.IsPay, 1) AS IsPay,
        CASE WHEN EXISTS(SELECT 1 FROM HR_SalaryTotalTemp T WHERE T.PayID = P.ID) THEN 1 ELSE 0 END AS Computed,
        CASE WHEN EXISTS(SELECT 1 FROM HR_Salary S WHERE S.PayID = P.ID) THEN 1 ELSE 0 END AS Saved
    FROM HR_SalaryPayRelation P
    LEFT JOIN System_Users U ON P.UserID = U.UserID
    LEFT JOIN System_Department D ON P.DepartmentID = D.DepartmentID
    WHERE P.CAID = @CAID AND (@IsPay IS NULL OR IsNull(P.IsPay, 1) = @IsPay)
    ORDER BY D.OrderStr, U.OrderID, P.UserID
    RETURN 0
END
GO
