-- 合同到期提醒查询：与转正提醒（HR_ZhuanzhengRemindQuery）、退休提醒同样的参数。操作人（@opUserID）有权限的部门
-- （@DepartmentID 非 0 时只取该部门）中在职员工（IsDifficulty 0/1/2）的有效合同（Status 1 签订、2 续签），到期日落在今天起 @Days 天之内
-- 或已过期的；已有更晚到期的有效合同（已续签）的不列。RemindDays 为离到期的天数（负数为已过期）。
CREATE PROCEDURE HR_ContractRemindQuery
    @opUserID bigint,
    @Days int = 30,
    @DepartmentID bigint = 0
AS
BEGIN
    DECLARE @Today datetime, @Last datetime
    SET @Today = CONVERT(varchar(10), GETDATE(), 120)
    SET @Last = DATEADD(day, IsNull(@Days, 30), @Today)
    SELECT C.ID, C.ContractID, C.ContractCode, C.UserID, A.UserName, A.certificateName, A.DepartmentID, D.DepartmentName, D.AncestorName,
        P.ParamValueName AS PostName, E.ParamValueName AS SexName, ST.ParamValueName AS StatusName, CT.ParamValueName AS ContractTypeName,
        CONVERT(varchar(10), A.workDate, 120) AS WorkDateTime,
        CONVERT(varchar(10), C.BeginDate, 120) AS BeginDateTime, CONVERT(varchar(10), C.EndDate, 120) AS EndDateTime,
        DATEDIFF(day, @Today, C.EndDate) AS RemindDays
    FROM HR_Contract C
    INNER JOIN System_Users A ON C.UserID = A.UserID
    INNER JOIN System_UserDepartmentRight DR ON DR.UserID = @opUserID AND DR.DepartmentID = A.DepartmentID
    LEFT JOIN System_Department D ON A.DepartmentID = D.DepartmentID
    LEFT JOIN System_ParamValue P ON A.Post = P.ParamValue AND P.ParamTypeID = '30'
    LEFT JOIN System_ParamValue E ON A.Sex = E.ParamValue AND E.ParamTypeID = '6'
    LEFT JOIN System_ParamValue ST ON C.Status = ST.ParamValue AND ST.ParamTypeID = '10400505'
    LEFT JOIN System_ParamValue CT ON C.ContractType = CT.ParamValue AND CT.ParamTypeID = '10405011'
    WHERE A.IsDifficulty IN (0, 1, 2) AND C.Status IN ('1', '2') AND C.EndDate <= @Last
      AND NOT EXISTS (SELECT 1 FROM HR_Contract N WHERE N.UserID = C.UserID AND N.Status IN ('1', '2') AND N.EndDate > C.EndDate)
      AND (IsNull(@DepartmentID, 0) = 0 OR A.DepartmentID = @DepartmentID)
    ORDER BY C.EndDate, D.OrderStr, A.OrderID
END
GO
