-- 工资发放人员异动：本期（@CAID）与上月（上一个发放月份的全部发放）的发放名单相比，
-- 表一为本期新增的人员，表二为上月发放而本期没有的人员（均只含操作人 @UserID 可管辖部门的）。
CREATE PROCEDURE HR_Salary_QuerySalaryUserUnusual
    @CAID bigint,
    @UserID bigint = 0
AS
BEGIN
    DECLARE @SYear int, @SMonth int, @LYear int, @LMonth int
    SELECT @SYear = SYear, @SMonth = SMonth FROM HR_CompanyAccount WHERE ID = @CAID
    SELECT @LYear = CASE WHEN @SMonth = 1 THEN @SYear - 1 ELSE @SYear END, @LMonth = CASE WHEN @SMonth = 1 THEN 12 ELSE @SMonth - 1 END

    SELECT P.UserID, U.UserName, U.certificateName AS UserCode, D.DepartmentName, U.workDate AS WorkDate, U.Children, P.Remark
    FROM HR_SalaryPayRelation P
    INNER JOIN System_UserDepartmentRight DR ON DR.UserID = @UserID AND DR.DepartmentID = P.DepartmentID
    LEFT JOIN System_Users U ON P.UserID = U.UserID
    LEFT JOIN System_Department D ON P.DepartmentID = D.DepartmentID
    WHERE P.CAID = @CAID
      AND NOT EXISTS(SELECT 1 FROM HR_SalaryPayRelation L WHERE L.UserID = P.UserID AND L.SYear = @LYear AND L.SMonth = @LMonth)
    ORDER BY D.OrderStr, U.OrderID, P.UserID

    SELECT DISTINCT P.UserID, U.UserName, U.certificateName AS UserCode, D.DepartmentName, U.workDate AS WorkDate, U.Children, D.OrderStr, U.OrderID
    FROM HR_SalaryPayRelation P
    INNER JOIN System_UserDepartmentRight DR ON DR.UserID = @UserID AND DR.DepartmentID = P.DepartmentID
    LEFT JOIN System_Users U ON P.UserID = U.UserID
    LEFT JOIN System_Department D ON P.DepartmentID = D.DepartmentID
    WHERE P.SYear = @LYear AND P.SMonth = @LMonth
      AND NOT EXISTS(SELECT 1 FROM HR_SalaryPayRelation T WHERE T.UserID = P.UserID AND T.CAID = @CAID)
    ORDER BY D.OrderStr, U.OrderID, P.UserID
    RETURN 0
END
GO
