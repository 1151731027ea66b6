-- 异动基数统计：期间（按生效日期 @StartDate～@EndDate）内各基数项目的调整人数、次数、调增调减金额，
-- 只统计操作员 @OpUserID 有部门权限的员工
CREATE PROCEDURE HumanResource_Report_SalaryWellUnUsual
    @OpUserID bigint,
    @StartDate datetime = NULL,
    @EndDate datetime = NULL
AS
BEGIN
    SELECT W.ID AS WellID, W.WellName,
        Count(DISTINCT L.UserID) AS UserCount,
        Count(L.ID) AS ChangeCount,
        Sum(CASE WHEN IsNull(L.NewMoney, 0) > IsNull(L.OldMoney, 0) THEN IsNull(L.NewMoney, 0) - IsNull(L.OldMoney, 0) ELSE 0 END) AS AddMoney,
        Sum(CASE WHEN IsNull(L.NewMoney, 0) < IsNull(L.OldMoney, 0) THEN IsNull(L.OldMoney, 0) - IsNull(L.NewMoney, 0) ELSE 0 END) AS SubMoney
    FROM HR_SalaryWell W
    INNER JOIN HR_SalaryUserWellLog L ON L.WellID = W.ID
    INNER JOIN System_Users U ON U.UserID = L.UserID
    INNER JOIN System_UserDepartmentRight DR ON DR.UserID = @OpUserID AND DR.DepartmentID = U.DepartmentID
    WHERE (@StartDate IS NULL OR IsNull(L.StartDate, L.CreateTime) >= @StartDate)
      AND (@EndDate IS NULL OR IsNull(L.StartDate, L.CreateTime) < DateAdd(day, 1, @EndDate))
    GROUP BY W.ID, W.WellName, W.OrderID
    ORDER BY W.OrderID, W.ID
END
GO
