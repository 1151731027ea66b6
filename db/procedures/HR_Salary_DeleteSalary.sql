-- 删除本期（@CAID）某些员工（@Users，逗号分隔，空为全部）的工资与发放名单；已月结的期间不能删除。
CREATE PROCEDURE HR_Salary_DeleteSalary
    @CAID bigint,
    @Users varchar(8000) = '',
    @UserID bigint = 0
AS
BEGIN
    DECLARE @Closed int
    SELECT @Closed = isClose FROM HR_CompanyAccount WHERE ID = @CAID
    IF @Closed IS NULL RETURN -1
    IF @Closed = 1 RETURN -2
    DELETE FROM HR_Salary WHERE CAID = @CAID
        AND (IsNull(@Users, '') = '' OR CHARINDEX(',' + CAST(UserID AS varchar(20)) + ',', ',' + @Users + ',') > 0)
    DELETE FROM HR_SalaryTotalTemp WHERE CAID = @CAID
        AND (IsNull(@Users, '') = '' OR CHARINDEX(',' + CAST(UserID AS varchar(20)) + ',', ',' + @Users + ',') > 0)
    DELETE FROM HR_SalaryPayRelation WHERE CAID = @CAID
        AND (IsNull(@Users, '') = '' OR CHARINDEX(',' + CAST(UserID AS varchar(20)) + ',', ',' + @Users + ',') > 0)
    RETURN 0
END
GO
