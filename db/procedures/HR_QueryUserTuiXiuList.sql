-- 退休提醒：操作人（@opUserID）有权限的部门（@DepartmentID 非 0 时只取该部门）中在职员工（IsDifficulty 0/1/2），
-- 按出生日期（System_Users.Birthday）与退休年龄（男 @ManAge，女 @WomanAge；性别取参数 6 的名称）算出退休日期，
-- 退休日期在今天起 @Days 天之内（含已到而仍在职的）的，按退休日期先后列出；RemindDays 为离退休的天数（负数为已超过）。
CREATE PROCEDURE HR_QueryUserTuiXiuList
    @opUserID bigint,
    @Days int = 90,
    @ManAge int = 60,
    @WomanAge int = 50,
    @DepartmentID bigint = 0
AS
BEGIN
    DECLARE @Today datetime, @Last datetime
    SET @Today = CONVERT(varchar(10), GETDATE(), 120)
    SET @Last = DATEADD(day, IsNull(@Days, 90), @Today)
    SELECT T.*, DATEDIFF(day, @Today, T.RetireDate) AS RemindDays, CONVERT(varchar(10), T.RetireDate, 120) AS RetireDateTime
    FROM (
        SELECT A.UserID, A.UserName, A.certificateName, A.DepartmentID, D.DepartmentName, D.AncestorName, D.OrderStr, A.OrderID,
            P.ParamValueName AS PostName, E.ParamValueName AS SexName,
            CONVERT(varchar(10), A.Birthday, 120) AS BirthdayDateTime,
            CONVERT(varchar(10), A.workDate, 120) AS WorkDateTime,
            DATEADD(year, CASE WHEN E.ParamValueName = N'女' THEN @WomanAge ELSE @ManAge END, A.Birthday) AS RetireDate
        FROM System_Users A
        INNER JOIN System_UserDepartmentRight DR ON DR.UserID = @opUserID AND DR.DepartmentID = A.DepartmentID
        LEFT JOIN System_Department D ON A.DepartmentID = D.DepartmentID
        LEFT JOIN System_ParamValue P ON A.Post = P.ParamValue AND P.ParamTypeID = '30'
        LEFT JOIN System_ParamValue E ON A.Sex = E.ParamValue AND E.ParamTypeID = '6'
        WHERE A.IsDifficulty IN (0, 1, 2) AND A.Birthday IS NOT NULL
          AND (IsNull(@DepartmentID, 0) = 0 OR A.DepartmentID = @DepartmentID)
    ) T
    WHERE T.RetireDate <= @Last
    ORDER BY T.RetireDate, T.OrderStr, T.OrderID
END
GO
