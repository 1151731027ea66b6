-- 工资监控记录：本期（@CAID）各次检查发现的员工数
CREATE PROCEDURE HR_Salary_CheckQuery
    @CAID bigint,
    @UserID bigint = 0
AS
BEGIN
    SELECT L.ID, L.CAID, L.Percents, L.CreateDate, U.UserName AS CreateUserName,
        (SELECT Count(*) FROM HR_SalaryMonthCheckLogList T WHERE T.CheckID = L.ID) AS UserCount
    FROM HR_SalaryMonthCheckLog L
    LEFT JOIN System_Users U ON L.CreateBy = U.UserID
    WHERE L.CAID = @CAID
    ORDER BY L.ID DESC
    RETURN 0
END
GO
