-- 取工资内容：已保存的工资（HR_Salary）每人每项一行，只含操作人（@UserID）可管辖部门（System_UserDepartmentRight）的。
-- 条件都可选：@CAID 发放期间，@SYear/@SMonth 发放年月，@DepartmentID 部门（含下级），@QueryUserID 员工，@SalaryID 工资项。
CREATE PROCEDURE HR_Salary_QuerySalary
    @CAID bigint = NULL,
    @SYear int = NULL,
    @SMonth int = NULL,
    @DepartmentID varchar(50) = NULL,
    @QueryUserID bigint = NULL,
    @SalaryID nvarchar(20) = NULL,
    @UserID bigint = 0
AS
BEGIN
    SELECT A.*, B.SalaryName, B.SalaryType, B.OrderID, U.UserName, U.certificateName AS UserCode, C.DepartmentName, C.AncestorName,
        IsNull(P.PayType, 1) AS PayType, IsNull(P.IsPay, 1) AS IsPay, P.Remark
    FROM HR_Salary A
    INNER JOIN HR_SalaryPayRelation P ON A.PayID = P.ID
    INNER JOIN System_UserDepartmentRight DR ON DR.UserID = @UserID AND DR.DepartmentID = A.DepartmentID
    LEFT JOIN HR_SalarySet B ON A.SalaryID = B.SalaryID
    LEFT JOIN System_Users U ON A.UserID = U.UserID
    LEFT JOIN System_Department C ON A.DepartmentID = C.DepartmentID
    WHERE (@CAID IS NULL OR A.CAID = @CAID)
      AND (@SYear IS NULL OR A.SYear = @SYear) AND (@SMonth IS NULL OR A.SMonth = @SMonth)
      AND (IsNull(@DepartmentID, '') = '' OR A.DepartmentID IN (SELECT DepartmentID FROM System_Department
            WHERE '|' + IsNull(AncestorID, '') + CAST(DepartmentID AS varchar(20)) + '|' LIKE '%|' + @DepartmentID + '|%'))
      AND (@QueryUserID IS NULL OR A.UserID = @QueryUserID)
      AND (IsNull(@SalaryID, '') = '' OR A.SalaryID = @SalaryID)
    ORDER BY C.OrderStr, U.OrderID, A.UserID, A.PayCounts, B.OrderID
    RETURN 0
END
GO
