-- 按操作人重算：操作人（@UserID）可管辖部门中在发放名单上的人员（@Users 非空时再限于其中这些人），
-- 在本期（@CAID；不给时取最后一次未月结的发放）按 HR_Salary_AgainExpSalary 重算，丢掉手工修改的数额，别人的不动。
-- 回 NS_Code 100 与重算的人数；没有可重算的人员回 -3，期间不存在或已月结时回 HR_Salary_AgainExpSalary 的 -1、-2。
CREATE PROCEDURE HR_Salary_SalaryUserAgainExp
    @CAID bigint = NULL,
    @Users varchar(8000) = '',
    @UserID bigint = 0
AS
BEGIN
    DECLARE @List varchar(8000)
    SET @Users = IsNull(@Users, '')
    IF @CAID IS NULL
        SELECT @CAID = Max(ID) FROM HR_CompanyAccount WHERE IsNull(isClose, 0) = 0
    SET @List = ''
    SELECT @List = @List + CAST(P.UserID AS varchar(20)) + ','
    FROM HR_SalaryPayRelation P
    INNER JOIN System_UserDepartmentRight DR ON DR.UserID = @UserID AND DR.DepartmentID = P.DepartmentID
    WHERE P.CAID = @CAID AND P.IsPay = 1
      AND (@Users = '' OR CHARINDEX(',' + CAST(P.UserID AS varchar(20)) + ',', ',' + @Users + ',') > 0)
    IF @List = '' AND EXISTS(SELECT 1 FROM HR_CompanyAccount WHERE ID = @CAID AND IsNull(isClose, 0) = 0)
    BEGIN
        SELECT -3 AS NS_Code, N'没有可重算的人员' AS NS_Summary
        RETURN 0
    END
    IF @List <> '' SET @List = LEFT(@List, LEN(@List) - 1)
    EXEC HR_Salary_AgainExpSalary @CAID = @CAID, @Users = @List, @UserID = @UserID
    RETURN 0
END
GO
