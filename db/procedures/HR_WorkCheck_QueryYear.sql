-- 年假查询：操作员（@UserID）可管辖部门的在职员工（@DepartmentID 含下级部门，@UserName 模糊）@CheckYear 年的应休、
-- 已休（计入年假的考勤按考勤月结所属年份合计）与可休天数；没有设年假的应休为 0
CREATE PROCEDURE HR_WorkCheck_QueryYear
    @CheckYear varchar(10),
    @DepartmentID varchar(50) = '',
    @UserName nvarchar(50) = '',
    @UserID bigint
AS
BEGIN
    SELECT T.*, T.YearDays - T.UseDays AS RemainDays FROM (
        SELECT Y.ID, U.UserID, U.UserName, U.certificateName AS UserCode, U.DepartmentID, D.DepartmentName, D.AncestorName, CONVERT(int, @CheckYear) AS CheckYear,
            IsNull(Y.YearDays, 0) AS YearDays,
            IsNull((SELECT Sum(A.Number) FROM HR_WorkCheck A INNER JOIN HR_WorkCheckType W ON A.WorkCheckType = W.ID AND W.IsYear = 1
                    INNER JOIN HR_MonthClosing M ON A.CheckDate >= M.BeginDate AND A.CheckDate <= M.EndDate
                    WHERE A.UserID = U.UserID AND M.CloseMonth / 100 = @CheckYear), 0) AS UseDays,
            D.OrderStr, U.OrderID
        FROM System_Users U
        INNER JOIN System_UserDepartmentRight DR ON DR.UserID = @UserID AND DR.DepartmentID = U.DepartmentID
        LEFT JOIN System_Department D ON U.DepartmentID = D.DepartmentID
        LEFT JOIN HR_WorkCheckYear Y ON Y.UserID = U.UserID AND Y.CheckYear = @CheckYear
        WHERE U.isDifficulty IN (1, 2)
          AND (IsNull(@DepartmentID, '') = '' OR U.DepartmentID IN (SELECT DepartmentID FROM FN_System_Department_ChildrenAll(@DepartmentID)))
          AND (IsNull(@UserName, '') = '' OR U.UserName LIKE '%' + @UserName + '%')
    ) T
    ORDER BY T.OrderStr, T.OrderID, T.UserID
END
GO
