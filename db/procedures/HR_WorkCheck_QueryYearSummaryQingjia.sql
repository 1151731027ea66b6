-- 年假汇总的请假情况：部门 @DepartmentID（含下级部门）员工 @CheckYear 年（按考勤月结所属年份）各种请假（按工作日计的考勤种类）的天数；
-- 操作员（@UserID）可管辖的部门
CREATE PROCEDURE HR_WorkCheck_QueryYearSummaryQingjia
    @CheckYear varchar(10),
    @DepartmentID varchar(50) = '',
    @UserID bigint
AS
BEGIN
    SELECT U.UserID, U.UserName, U.DepartmentID, D.DepartmentName, W.ID AS WorkCheckID, W.WorkCheckName, W.IsYear, Sum(A.Number) AS Days
    FROM HR_WorkCheck A
    INNER JOIN HR_WorkCheckType W ON A.WorkCheckType = W.ID AND IsNull(W.Units, 1) = 1
    INNER JOIN HR_MonthClosing M ON A.CheckDate >= M.BeginDate AND A.CheckDate <= M.EndDate
    INNER JOIN System_Users U ON A.UserID = U.UserID
    INNER JOIN System_UserDepartmentRight DR ON DR.UserID = @UserID AND DR.DepartmentID = U.DepartmentID
    LEFT JOIN System_Department D ON U.DepartmentID = D.DepartmentID
    WHERE M.CloseMonth / 100 = @CheckYear
      AND (IsNull(@DepartmentID, '') = '' OR U.DepartmentID IN (SELECT DepartmentID FROM FN_System_Department_ChildrenAll(@DepartmentID)))
    GROUP BY U.UserID, U.UserName, U.DepartmentID, D.DepartmentName, W.ID, W.WorkCheckName, W.IsYear
    ORDER BY U.UserID, W.ID
END
GO
