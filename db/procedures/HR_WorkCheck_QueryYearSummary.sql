-- 年假汇总：@CheckYear 年按部门合计设了年假的人数、应休、已休与可休天数；操作员（@UserID）可管辖的部门，@DepartmentID 含下级部门
CREATE PROCEDURE HR_WorkCheck_QueryYearSummary
    @CheckYear varchar(10),
    @DepartmentID varchar(50) = '',
    @UserID bigint
AS
BEGIN
    SELECT T.DepartmentID, D.DepartmentName, D.AncestorName, Count(*) AS Users, Sum(T.YearDays) AS YearDays, Sum(T.UseDays) AS UseDays,
        Sum(T.YearDays) - Sum(T.UseDays) AS RemainDays
    FROM (
        SELECT U.DepartmentID, Y.YearDays,
            IsNull((SELECT Sum(A.Number) FROM HR_WorkCheck A INNER JOIN HR_WorkCheckType W ON A.WorkCheckType = W.ID AND W.IsYear = 1
                    INNER JOIN HR_MonthClosing M ON A.CheckDate >= M.BeginDate AND A.CheckDate <= M.EndDate
                    WHERE A.UserID = U.UserID AND M.CloseMonth / 100 = @CheckYear), 0) AS UseDays
        FROM HR_WorkCheckYear Y
        INNER JOIN System_Users U ON Y.UserID = U.UserID
        INNER JOIN System_UserDepartmentRight DR ON DR.UserID = @UserID AND DR.DepartmentID = U.DepartmentID
        WHERE Y.CheckYear = @CheckYear
          AND (IsNull(@DepartmentID, '') = '' OR U.DepartmentID IN (SELECT DepartmentID FROM FN_System_Department_ChildrenAll(@DepartmentID)))
    ) T
    LEFT JOIN System_Department D ON T.DepartmentID = D.DepartmentID
    GROUP BY T.DepartmentID, D.DepartmentName, D.AncestorName, D.OrderStr
    ORDER BY D.OrderStr
END
GO
