-- 年假统计：@CheckYear 年操作员（@UserID）可管辖部门员工（@DepartmentID 含下级部门，@UserName 模糊）的年假（应休、已休、可休）
-- 与调休（存入、已用、可用）；第二个结果为合计（HR_WorkCheck_Year_Query_Total）
CREATE PROCEDURE HR_WorkCheck_Year_Query
    @CheckYear varchar(10),
    @DepartmentID varchar(50) = '',
    @UserName nvarchar(50) = '',
    @UserID bigint
AS
BEGIN
    SELECT T.*, T.YearDays - T.UseDays AS RemainDays, T.ExchangeDays - T.ExchangeUseDays AS ExchangeRemainDays FROM (
        SELECT U.UserID, U.UserName, U.DepartmentID, D.DepartmentName, CONVERT(int, @CheckYear) AS CheckYear,
            IsNull((SELECT Sum(Y.YearDays) FROM HR_WorkCheckYear Y WHERE Y.UserID = U.UserID AND Y.CheckYear = @CheckYear), 0) AS YearDays,
            IsNull((SELECT Sum(A.Number) FROM HR_WorkCheck A INNER JOIN HR_WorkCheckType W ON A.WorkCheckType = W.ID AND W.IsYear = 1
                    INNER JOIN HR_MonthClosing M ON A.CheckDate >= M.BeginDate AND A.CheckDate <= M.EndDate
                    WHERE A.UserID = U.UserID AND M.CloseMonth / 100 = @CheckYear), 0) AS UseDays,
            IsNull((SELECT Sum(A.Number) FROM HR_WorkCheck A INNER JOIN HR_WorkCheckType W ON A.WorkCheckType = W.ID AND W.ExchangingHolidayType = 1
                    INNER JOIN HR_MonthClosing M ON A.CheckDate >= M.BeginDate AND A.CheckDate <= M.EndDate
                    WHERE A.UserID = U.UserID AND M.CloseMonth / 100 = @CheckYear), 0) AS ExchangeDays,
            IsNull((SELECT Sum(A.Number) FROM HR_WorkCheck A INNER JOIN HR_WorkCheckType W ON A.WorkCheckType = W.ID AND W.ExchangingHolidayType = 2
                    INNER JOIN HR_MonthClosing M ON A.CheckDate >= M.BeginDate AND A.CheckDate <= M.EndDate
                    WHERE A.UserID = U.UserID AND M.CloseMonth / 100 = @CheckYear), 0) AS ExchangeUseDays,
            D.OrderStr, U.OrderID
        FROM System_Users U
        INNER JOIN System_UserDepartmentRight DR ON DR.UserID = @UserID AND DR.DepartmentID = U.DepartmentID
        LEFT JOIN System_Department D ON U.DepartmentID = D.DepartmentID
        WHERE U.isDifficulty IN (1, 2)
          AND (IsNull(@DepartmentID, '') = '' OR U.DepartmentID IN (SELECT DepartmentID FROM FN_System_Department_ChildrenAll(@DepartmentID)))
          AND (IsNull(@UserName, '') = '' OR U.UserName LIKE '%' + @UserName + '%')
    ) T
    ORDER BY T.OrderStr, T.OrderID, T.UserID
    EXEC HR_WorkCheck_Year_Query_Total @CheckYear = @CheckYear, @DepartmentID = @DepartmentID, @UserName = @UserName, @UserID = @UserID
END
GO
