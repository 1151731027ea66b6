-- 某次发放（@CAID）的人员统计：按部门汇总发放人数，按银行卡/现金发放的人数，正常/缓发/不发/已发的人数；
-- 只含操作人（@UserID）可管辖部门的。
CREATE PROCEDURE HR_Salary_SalaryUserStatistics
    @UserID bigint = 0,
    @CAID bigint
AS
BEGIN
    SELECT P.DepartmentID, D.DepartmentName, Count(*) AS UserCount,
        Sum(CASE WHEN IsNull(P.PayType, 1) = 1 THEN 1 ELSE 0 END) AS BankCount,
        Sum(CASE WHEN P.PayType = 2 THEN 1 ELSE 0 END) AS CashCount,
        Sum(CASE WHEN IsNull(P.IsPay, 1) = 1 THEN 1 ELSE 0 END) AS NormalCount,
        Sum(CASE WHEN P.IsPay = 2 THEN 1 ELSE 0 END) AS DelayCount,
        Sum(CASE WHEN P.IsPay = 3 THEN 1 ELSE 0 END) AS StopCount,
        Sum(CASE WHEN P.IsPay = 4 THEN 1 ELSE 0 END) AS PaidCount
    FROM HR_SalaryPayRelation P
    INNER JOIN System_UserDepartmentRight DR ON DR.UserID = @UserID AND DR.DepartmentID = P.DepartmentID
    LEFT JOIN System_Department D ON P.DepartmentID = D.DepartmentID
    WHERE P.CAID = @CAID
    GROUP BY P.DepartmentID, D.DepartmentName, D.OrderStr
    ORDER BY D.OrderStr
    RETURN 0
END
GO
