-- 工资项 @SalaryID 的预警设置：第一个结果为操作员（@UserID）可管辖的预警部门与各业务线的设置（Val 为区间“最小-最大”或金额列表），
-- 第二个结果为指定金额的明细
CREATE PROCEDURE HR_Salary_WarningQuery
    @SalaryID varchar(200),
    @UserID bigint
AS
BEGIN
    SELECT W.DepartmentID, D.DepartmentName, D.AncestorName, S.ID AS SID, S.BusinessID, P.ParamValueName AS BusinessName,
        S.WarningType, S.MinMoney, S.MaxMoney,
        CASE WHEN S.WarningType = 0 THEN CONVERT(varchar(20), CONVERT(int, S.MinMoney)) + '-' + CONVERT(varchar(20), CONVERT(int, S.MaxMoney)) ELSE '' END AS Val
    FROM HR_SalaryWarningDepartment W
    INNER JOIN System_Department D ON W.DepartmentID = D.DepartmentID
    INNER JOIN System_UserDepartmentRight DR ON DR.UserID = @UserID AND DR.DepartmentID = W.DepartmentID
    LEFT JOIN HR_SalaryWarningSetting S ON S.DepartmentID = W.DepartmentID AND S.SalaryID = @SalaryID
    LEFT JOIN System_ParamValue P ON P.ParamTypeID = 10400501 AND P.ParamValue = CONVERT(varchar(20), S.BusinessID)
    ORDER BY D.OrderStr, S.BusinessID
    SELECT L.SID, L.[Money] FROM HR_SalaryWarningSettingList L
    INNER JOIN HR_SalaryWarningSetting S ON L.SID = S.ID
    WHERE S.SalaryID = @SalaryID
    ORDER BY L.SID, L.[Money]
END
GO
