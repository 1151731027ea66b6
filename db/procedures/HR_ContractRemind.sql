-- 合同到期提醒（首页）：按操作人（@UserID）的合同提醒设置（System_WakeSetup WakeType=2，先取其角色的设置，没有时取最新的一条；
-- TimeType 1 本周到期、2 本月到期、0 到期日在今天起 BeForeDays 天之内），列出其有权限部门中在职员工（IsDifficulty 0/1/2）的
-- 有效合同（Status 1 签订、2 续签），以及已过期的；已有更晚到期的有效合同（已续签）的不再提醒。RemindDays 为离到期的天数（负数为已过期）。
CREATE PROCEDURE HR_ContractRemind
    @UserID bigint
AS
BEGIN
    DECLARE @BeForeDays int, @TimeType int, @Today datetime
    SET @Today = CONVERT(varchar(10), GETDATE(), 120)
    SELECT TOP 1 @BeForeDays = BeForeDays, @TimeType = TimeType FROM System_WakeSetup
    WHERE WakeType = '2' AND Roles IN (SELECT CAST(RoleID AS varchar(50)) FROM System_RoleUser WHERE UserID = @UserID)
    ORDER BY ID DESC
    IF @BeForeDays IS NULL AND @TimeType IS NULL
        SELECT TOP 1 @BeForeDays = BeForeDays, @TimeType = TimeType FROM System_WakeSetup WHERE WakeType = '2' ORDER BY ID DESC
    SELECT C.ID, C.ContractID, C.ContractCode, C.UserID, A.UserName, A.certificateName, A.DepartmentID, D.DepartmentName, D.AncestorName,
        P.ParamValueName AS PostName, ST.ParamValueName AS StatusName, CT.ParamValueName AS ContractTypeName,
        CONVERT(varchar(10), C.BeginDate, 120) AS BeginDateTime, CONVERT(varchar(10), C.EndDate, 120) AS EndDateTime,
        DATEDIFF(day, @Today, C.EndDate) AS RemindDays
    FROM HR_Contract C
    INNER JOIN System_Users A ON C.UserID = A.UserID
    INNER JOIN System_UserDepartmentRight DR ON DR.UserID = @UserID AND DR.DepartmentID = A.DepartmentID
    LEFT JOIN System_Department D ON A.DepartmentID = D.DepartmentID
    LEFT JOIN System_ParamValue P ON A.Post = P.ParamValue AND P.ParamTypeID = '30'
    LEFT JOIN System_ParamValue ST ON C.Status = ST.ParamValue AND ST.ParamTypeID = '10400505'
    LEFT JOIN System_ParamValue CT ON C.ContractType = CT.ParamValue AND CT.ParamTypeID = '10405011'
    WHERE A.IsDifficulty IN (0, 1, 2) AND C.Status IN ('1', '2') AND C.EndDate IS NOT NULL
      AND NOT EXISTS (SELECT 1 FROM HR_Contract N WHERE N.UserID = C.UserID AND N.Status IN ('1', '2') AND N.EndDate > C.EndDate)
      AND (   (@TimeType = 1 AND DATEDIFF(week, @Today, C.EndDate) = 0)
           OR (@TimeType = 2 AND DATEDIFF(month, @Today, C.EndDate) = 0)
           OR (IsNull(@TimeType, 0) = 0 AND DATEDIFF(day, @Today, C.EndDate) BETWEEN 0 AND @BeForeDays)
           OR C.EndDate < @Today)
    ORDER BY C.EndDate, D.OrderStr, A.OrderID
END
GO
