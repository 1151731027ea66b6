-- 工资明细表：某工资月份（@SYear/@SMonth 发放期间）已保存工资的打印项（IsPrint=1），每人每项一行；
-- 只含操作人（@UserID）可管辖部门的；@DepartmentID 可选（含下级部门）。
CREATE PROCEDURE Salary_SalaryDetail
    @SYear int,
    @SMonth int,
    @DepartmentID varchar(50) = NULL,
    @UserID bigint = 0
AS
BEGIN
    SELECT A.UserID, U.UserName, U.PostTitle, A.DepartmentID, D.DepartmentName, A.SalaryMonth, A.PayMonth,
        CONVERT(varchar(20), A.PayCounts) AS PayCounts, IsNull(P.PayType, 1) AS PayType,
        (SELECT TOP 1 ParamValueName FROM System_ParamValue WHERE ParamTypeID = 30 AND ParamValue = P.PostID) AS PostName,
        A.SalaryID, B.SalaryName, P.AccountID AS SalaryAccountSet, A.PersonMoney, P.Remark
    FROM HR_Salary A
    INNER JOIN HR_SalaryPayRelation P ON A.PayID = P.ID
    INNER JOIN System_UserDepartmentRight DR ON DR.UserID = @UserID AND DR.DepartmentID = A.DepartmentID
    INNER JOIN HR_SalarySet B ON A.SalaryID = B.SalaryID
    LEFT JOIN System_Users U ON A.UserID = U.UserID
    LEFT JOIN System_Department D ON A.DepartmentID = D.DepartmentID
    WHERE A.SYear = @SYear AND A.SMonth = @SMonth AND IsNull(B.IsPrint, '1') = '1'
      AND (IsNull(@DepartmentID, '') = '' OR A.DepartmentID IN (SELECT DepartmentID FROM System_Department
            WHERE '|' + IsNull(AncestorID, '') + CAST(DepartmentID AS varchar(20)) + '|' LIKE '%|' + @DepartmentID + '|%'))
    ORDER BY D.OrderStr, U.OrderID, A.UserID, A.PayCounts, B.OrderID
    RETURN 0
END
GO
