-- 异动基数统计明细：期间内（按生效日期）某基数项目（@WellID 为 0 时全部）的每条调整，只含操作员 @OpUserID 有部门权限的员工
CREATE PROCEDURE HumanResource_Report_USerUnUsualDetail
    @OpUserID bigint,
    @WellID bigint = 0,
    @StartDate datetime = NULL,
    @EndDate datetime = NULL
AS
BEGIN
    SELECT L.ID, L.UserID, U.UserName, U.certificateName, D.DepartmentName, L.WellID, W.WellName,
        IsNull(L.OldMoney, 0) AS OldMoney, IsNull(L.NewMoney, 0) AS NewMoney,
        IsNull(L.NewMoney, 0) - IsNull(L.OldMoney, 0) AS DiffMoney,
        L.StartDate, L.CreateTime, C.UserName AS CreateUserName, L.Remark
    FROM HR_SalaryUserWellLog L
    INNER JOIN HR_SalaryWell W ON W.ID = L.WellID
    INNER JOIN System_Users U ON U.UserID = L.UserID
    INNER JOIN System_UserDepartmentRight DR ON DR.UserID = @OpUserID AND DR.DepartmentID = U.DepartmentID
    LEFT JOIN System_Department D ON D.DepartmentID = U.DepartmentID
    LEFT JOIN System_Users C ON C.UserID = L.CreateUserID
    WHERE (IsNull(@WellID, 0) = 0 OR L.WellID = @WellID)
      AND (@StartDate IS NULL OR IsNull(L.StartDate, L.CreateTime) >= @StartDate)
      AND (@EndDate IS NULL OR IsNull(L.StartDate, L.CreateTime) < DateAdd(day, 1, @EndDate))
    ORDER BY D.DepartmentName, L.UserID, L.ID
END
GO
