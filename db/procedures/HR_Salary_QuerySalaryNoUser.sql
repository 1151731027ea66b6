-- 本期发放记录中找不到员工档案（已删除的员工）的
CREATE PROCEDURE HR_Salary_QuerySalaryNoUser
    @CAID bigint,
    @UserID bigint = 0
AS
BEGIN
    SELECT P.* FROM HR_SalaryPayRelation P
    WHERE P.CAID = @CAID AND NOT EXISTS(SELECT 1 FROM System_Users U WHERE U.UserID = P.UserID)
    RETURN 0
END
GO
