-- 查询工资检查情况：本期（@CAID）最近一次工资检查（HR_SalaryMonthCheckLog）查出的人员及其上月、本期金额。
CREATE PROCEDURE HR_Salary_QueryCheckSalary
    @CAID bigint,
    @UserID bigint = 0
AS
BEGIN
    DECLARE @CheckID bigint
    SELECT TOP 1 @CheckID = ID FROM HR_SalaryMonthCheckLog WHERE CAID = @CAID ORDER BY ID DESC
    SELECT T.CheckID, C.Percents, C.CreateDate, T.UserID, U.UserName, D.DepartmentName, D.AncestorName,
        T.LastMoney, T.ThisMoney, T.ThisMoney - T.LastMoney AS DiffMoney
    FROM HR_SalaryMonthCheckLogList T
    INNER JOIN HR_SalaryMonthCheckLog C ON T.CheckID = C.ID
    LEFT JOIN System_Users U ON T.UserID = U.UserID
    LEFT JOIN System_Department D ON U.DepartmentID = D.DepartmentID
    WHERE T.CheckID = @CheckID
    ORDER BY D.OrderStr, U.OrderID, T.UserID
    RETURN 0
END
GO
