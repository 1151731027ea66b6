-- 按操作人计算本期（@CAID）工资：只算发放名单上操作人（@UserID）可管辖部门的人员（@Users 非空时再限于其中这些人），
-- 计算规则与 HR_Salary_ExpSalary 相同（交其按这些人计算，别人的计算结果不动）；回这些人的计算结果。
CREATE PROCEDURE HR_Salary_ExpSalaryUser
    @CAID bigint,
    @Users varchar(8000) = '',
    @UserID bigint = 0
AS
BEGIN
    DECLARE @List varchar(8000), @Code int
    SET @Users = IsNull(@Users, '')
    SET @List = ''
    SELECT @List = @List + CAST(P.UserID AS varchar(20)) + ','
    FROM HR_SalaryPayRelation P
    INNER JOIN System_UserDepartmentRight DR ON DR.UserID = @UserID AND DR.DepartmentID = P.DepartmentID
    WHERE P.CAID = @CAID AND P.IsPay = 1
      AND (@Users = '' OR CHARINDEX(',' + CAST(P.UserID AS varchar(20)) + ',', ',' + @Users + ',') > 0)
    IF @List <> ''
    BEGIN
        EXEC @Code = HR_Salary_ExpSalary @CAID = @CAID, @UserID = @UserID, @Users = @List, @NoResult = 1
        IF @Code <> 0 RETURN @Code
    END
    SELECT T.*, U.UserName, D.DepartmentName
    FROM HR_SalaryTotalTemp T
    LEFT JOIN System_Users U ON T.UserID = U.UserID
    LEFT JOIN System_Department D ON T.DepartmentID = D.DepartmentID
    WHERE T.CAID = @CAID AND @List <> ''
      AND CHARINDEX(',' + CAST(T.UserID AS varchar(20)) + ',', ',' + @List) > 0
    ORDER BY D.OrderStr, U.OrderID, T.UserID
    RETURN 0
END
GO
