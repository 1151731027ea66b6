-- 花名册查询（FindUsers.Query）：操作人（@UserID）有权限的部门中的员工，与 FindUsers.Query(string) 同样的列；
-- @IsFirelist=1 时为离职员工查询（FindUsers.QueryFire：IsDifficulty=3，带最近一次离职的日期、类别与原因），否则为在职员工（IsDifficulty 0/1/2）。
CREATE PROCEDURE System_Users_Query
    @UserID bigint,
    @IsFirelist int = 0
AS
BEGIN
    SELECT A.*, D.DepartmentName, D.AncestorName, P.ParamValueName AS PostName, f.ParamValueName AS BusinessName, g.ParamValueName AS SalaryLevelName,
        CASE WHEN A.UserStatus = '0' THEN N'新建' WHEN A.UserStatus = '1' THEN N'在用' WHEN A.UserStatus = '2' THEN N'禁用' END AS StatusName,
        CASE WHEN A.isDifficulty IN (1, 2, 3) THEN s.ParamValueName ELSE N'新进' END AS isDifficultyName,
        m.ParamValueName AS userTypeName,
        CONVERT(varchar(10), cd.ForceDate, 120) AS FireDate, z.ParamValueName AS FireTypeName, cd.DimissionReasonID, cd.DimissionReason
    FROM System_Users A
    INNER JOIN System_UserDepartmentRight DR ON DR.UserID = @UserID AND DR.DepartmentID = A.DepartmentID
    LEFT JOIN System_Department D ON A.DepartmentID = D.DepartmentID
    LEFT JOIN System_ParamValue P ON A.Post = P.ParamValue AND P.ParamTypeID = '30'
    LEFT JOIN System_ParamValue f ON A.Business = f.ParamValue AND f.ParamTypeID = '10400501'
    LEFT JOIN System_ParamValue g ON A.SalaryLevel = g.ParamValue AND g.ParamTypeID = '27'
    LEFT JOIN System_ParamValue s ON A.isDifficulty = s.ParamValue AND s.ParamTypeID = '31'
    LEFT JOIN System_ParamValue m ON A.userType = m.ParamValue AND m.ParamTypeID = '10405009'
    LEFT JOIN HR_ChangeDetail_View cd ON cd.UserID = A.UserID
    LEFT JOIN System_ParamValue z ON cd.IsCancleWorkNo = z.ParamValue AND z.ParamTypeID = '22'
    WHERE (IsNull(@IsFirelist, 0) = 1 AND A.isDifficulty = 3)
       OR (IsNull(@IsFirelist, 0) <> 1 AND A.isDifficulty IN (0, 1, 2))
    ORDER BY D.OrderStr, P.OrderID, f.OrderID, g.OrderID, A.OrderID, A.workDate
END
GO
