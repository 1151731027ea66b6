-- 查询一个人一次发放（@PayID）的工资：每个工资项一行（未算的项金额为 0），供逐项查看与修改。
CREATE PROCEDURE HR_Salary_QuerySalaryOneUser
    @PayID bigint,
    @UserID bigint = 0
AS
BEGIN
    SELECT @PayID AS PayID, P.CAID, P.UserID, U.UserName, D.DepartmentName, P.SYear, P.SMonth, P.PayCounts,
        T.SalaryID, T.SalaryName, T.SalaryType, T.IsEdit, T.OrderID, IsNull(S.PersonMoney, 0) AS PersonMoney
    FROM HR_SalaryPayRelation P
    CROSS JOIN HR_SalarySet T
    LEFT JOIN HR_Salary S ON S.PayID = P.ID AND S.SalaryID = T.SalaryID
    LEFT JOIN System_Users U ON P.UserID = U.UserID
    LEFT JOIN System_Department D ON P.DepartmentID = D.DepartmentID
    WHERE P.ID = @PayID
    ORDER BY T.OrderID
    RETURN 0
END
GO
