-- 年假汇总的明细：部门 @DepartmentID（含下级部门）员工 @CheckYear 年各考勤月休的年假天数；操作员（@UserID）可管辖的部门
CREATE PROCEDURE HR_WorkCheck_QueryYearSummaryDetail
    @CheckYear varchar(10),
    @DepartmentID varchar(50) = '',
    @UserID bigint
AS
BEGIN
    SELECT U.UserID, U.UserName, U.DepartmentID, D.DepartmentName, M.CloseMonth, Sum(A.Number) AS UseDays
    FROM HR_WorkCheck A
    INNER JOIN HR_WorkCheckType W ON A.WorkCheckType = W.ID AND W.IsYear = 1
    INNER JOIN HR_MonthClosing M ON A.CheckDate >= M.BeginDate AND A.CheckDate <= M.EndDate
    INNER JOIN System_Users U ON A.UserID = U.UserID
    INNER JOIN System_UserDepartmentRight DR ON DR.UserID = @UserID AND DR.DepartmentID = U.DepartmentID
    LEFT JOIN System_Department D ON U.DepartmentID = D.DepartmentID
    WHERE M.CloseMonth / 100 = @CheckYear
      AND (IsNull(@DepartmentID, '') = '' OR U.DepartmentID IN (SELECT DepartmentID FROM FN_System_Department_ChildrenAll(@DepartmentID)))
    GROUP BY U.UserID, U.UserName, U.DepartmentID, D.DepartmentName, M.CloseMonth
    ORDER BY U.UserID, M.CloseMonth
END
GO
