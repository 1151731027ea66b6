-- 用户会话信息（FindUsers.QueryForUser）：用户 @UserID 本人的一行：部门、岗位、业务、薪级、员工状态的名称，
-- 以及其可管辖的部门（ManageDepartmentsID，逗号分隔，库中按会话的 ManageDepartmentsID 限定部门）。
CREATE PROCEDURE System_Users_QueryForUserInfo
    @UserID bigint
AS
BEGIN
    DECLARE @Departments varchar(4000)
    SET @Departments = ''
    SELECT @Departments += ',' + CONVERT(varchar(20), DepartmentID)
    FROM System_UserDepartmentRight WHERE UserID = @UserID ORDER BY DepartmentID
    SELECT A.UserID, A.UserName, A.certificateName, A.RecordCode, A.DepartmentID, D.DepartmentName, D.AncestorName,
        A.Post, P.ParamValueName AS PostName, A.Business, f.ParamValueName AS BusinessName, A.SalaryLevel, g.ParamValueName AS SalaryLevelName,
        A.isDifficulty, s.ParamValueName AS isDifficultyName, A.UserStatus, A.Account,
        SUBSTRING(@Departments, 2, 4000) AS ManageDepartmentsID
    FROM System_Users A
    LEFT JOIN System_Department D ON A.DepartmentID = D.DepartmentID
    LEFT JOIN System_ParamValue P ON A.Post = P.ParamValue AND P.ParamTypeID = '30'
    LEFT JOIN System_ParamValue f ON A.Business = f.ParamValue AND f.ParamTypeID = '10400501'
    LEFT JOIN System_ParamValue g ON A.SalaryLevel = g.ParamValue AND g.ParamTypeID = '27'
    LEFT JOIN System_ParamValue s ON A.isDifficulty = s.ParamValue AND s.ParamTypeID = '31'
    WHERE A.UserID = @UserID
END
GO
