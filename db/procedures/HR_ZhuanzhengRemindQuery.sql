-- 转正提醒：操作人（@opUserID）有权限的部门（@DepartmentID 非 0 时只取该部门）中在职员工（IsDifficulty 0/1/2），
-- 其有效劳动合同（HR_Contract.Status 1 签订、2 续签）的试用期截止日（ProbationDate）落在今天起 @Days 天之内的，按截止日先后列出；
-- RemindDays 为离试用期满的天数。
CREATE PROCEDURE HR_ZhuanzhengRemindQuery
    @opUserID bigint,
    @Days int = 30,
    @DepartmentID bigint = 0
AS
BEGIN
    DECLARE @Today datetime, @Last datetime
    SET @Today = CONVERT(varchar(10), GETDATE(), 120)
    SET @Last = DATEADD(day, IsNull(@Days, 30), @Today)
    SELECT A.UserID, A.UserName, A.certificateName, A.DepartmentID, D.DepartmentName, D.AncestorName,
        P.ParamValueName AS PostName, E.ParamValueName AS SexName,
        CONVERT(varchar(10), A.workDate, 120) AS WorkDateTime,
        C.ContractCode, CONVERT(varchar(10), C.BeginDate, 120) AS BeginDateTime,
        CONVERT(varchar(10), C.ProbationDate, 120) AS ProbationDateTime,
        DATEDIFF(day, @Today, C.ProbationDate) AS RemindDays
    FROM System_Users A
    INNER JOIN HR_Contract C ON C.UserID = A.UserID AND C.Status IN ('1', '2')
    INNER JOIN System_UserDepartmentRight DR ON DR.UserID = @opUserID AND DR.DepartmentID = A.DepartmentID
    LEFT JOIN System_Department D ON A.DepartmentID = D.DepartmentID
    LEFT JOIN System_ParamValue P ON A.Post = P.ParamValue AND P.ParamTypeID = '30'
    LEFT JOIN System_ParamValue E ON A.Sex = E.ParamValue AND E.ParamTypeID = '6'
    WHERE A.IsDifficulty IN (0, 1, 2)
      AND C.ProbationDate >= @Today AND C.ProbationDate <= @Last
      AND (IsNull(@DepartmentID, 0) = 0 OR A.DepartmentID = @DepartmentID)
    ORDER BY C.ProbationDate, D.OrderStr, A.OrderID
END
GO
