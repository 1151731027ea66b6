-- 工资月份统计：某年（@SYear）各发放月份、各工资项的合计金额与人数（已保存的工资），
-- 只含操作人（@UserID）可管辖部门的；@DepartmentID 可选（含下级部门）。
CREATE PROCEDURE HR_Salary_Report_MonthTotal
    @SYear int,
    @DepartmentID varchar(50) = NULL,
    @UserID bigint = 0
AS
BEGIN
    SELECT A.SYear, A.SMonth, A.SalaryID, B.SalaryName, B.OrderID,
        Count(DISTINCT A.UserID) AS UserCount, Sum(A.PersonMoney) AS Money
    FROM HR_Salary A
    INNER JOIN System_UserDepartmentRight DR ON DR.UserID = @UserID AND DR.DepartmentID = A.DepartmentID
    LEFT JOIN HR_SalarySet B ON A.SalaryID = B.SalaryID
    WHERE A.SYear = @SYear
      AND (IsNull(@DepartmentID, '') = '' OR A.DepartmentID IN (SELECT DepartmentID FROM System_Department
            WHERE '|' + IsNull(AncestorID, '') + CAST(DepartmentID AS varchar(20)) + '|' LIKE '%|' + @DepartmentID + '|%'))
    GROUP BY A.SYear, A.SMonth, A.SalaryID, B.SalaryName, B.OrderID
    ORDER BY A.SMonth, B.OrderID
    RETURN 0
END
GO
