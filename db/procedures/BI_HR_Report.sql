-- 人事月度分析报表：第一个结果为该月汇总，第二个为操作员（@UserID）可管辖部门的分部门数字
CREATE PROCEDURE BI_HR_Report
    @MonthID bigint,
    @UserID bigint
AS
BEGIN
    SELECT A.* FROM BI_HR_Month A WHERE A.ID = @MonthID
    SELECT B.*, D.DepartmentName, D.AncestorName FROM BI_HR_MonthDepartment B
    INNER JOIN System_Department D ON B.DepartmentID = D.DepartmentID
    INNER JOIN System_UserDepartmentRight DR ON DR.UserID = @UserID AND DR.DepartmentID = B.DepartmentID
    WHERE B.MonthID = @MonthID
    ORDER BY D.OrderStr
END
GO
