-- 年假清零前的员工：@CheckYear 年还有可休天数（应休多于已休）的员工（@Users 逗号分隔，空为操作员 @UserID 可管辖部门的全部），
-- 清零（HR_WorkCheck_Year_Reset）把应休改为已休
CREATE PROCEDURE HR_WorkCheck_Year_QueryClearUser
    @CheckYear varchar(10),
    @Users varchar(8000) = '',
    @UserID bigint
AS
BEGIN
    SELECT Y.ID, Y.UserID, U.UserName, D.DepartmentName, Y.CheckYear, Y.YearDays, Y.UseDays, Y.YearDays - Y.UseDays AS RemainDays
    FROM HR_WorkCheckYear Y
    INNER JOIN System_Users U ON Y.UserID = U.UserID
    INNER JOIN System_UserDepartmentRight DR ON DR.UserID = @UserID AND DR.DepartmentID = U.DepartmentID
    LEFT JOIN System_Department D ON U.DepartmentID = D.DepartmentID
    WHERE Y.CheckYear = @CheckYear AND Y.YearDays > Y.UseDays
      AND (IsNull(@Users, '') = '' OR Y.UserID IN (SELECT F1 FROM f_splitstr(@Users, ',')))
    ORDER BY D.OrderStr, U.OrderID, U.UserID
END
GO
