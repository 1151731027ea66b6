-- 查询本期（@CAID）发放人员和工资合计：每次发放一行，Money 为 @SalaryIDs（逗号分隔的工资项，空为全部项）的合计；
-- 只含操作人（@UserID）可管辖部门的人员。
CREATE PROCEDURE HR_Salary_QuerySalary_Total
    @CAID bigint,
    @SalaryIDs nvarchar(2000) = NULL,
    @UserID bigint = 0
AS
BEGIN
    SELECT P.ID AS PayID, P.UserID, U.UserName, U.certificateName AS UserCode, P.DepartmentID, D.DepartmentName,
        IsNull(P.PayType, 1) AS PayType, IsNull(P.IsPay, 1) AS IsPay, P.Remark,
        IsNull((SELECT Sum(S.PersonMoney) FROM HR_Salary S WHERE S.PayID = P.ID
            AND (IsNull(@SalaryIDs, '') = '' OR CHARINDEX(',' + S.SalaryID + ',', ',' + @SalaryIDs + ',') > 0)), 0) AS Money
    FROM HR_SalaryPayRelation P
    INNER JOIN System_UserDepartmentRight DR ON DR.UserID = @UserID AND DR.DepartmentID = P.DepartmentID
    LEFT JOIN System_Users U ON P.UserID = U.UserID
    LEFT JOIN System_Department D ON P.DepartmentID = D.DepartmentID
    WHERE P.CAID = @CAID
    ORDER BY D.OrderStr, U.OrderID, P.UserID
    RETURN 0
END
GO
