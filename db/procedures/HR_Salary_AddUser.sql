-- 选人：把员工（@Users，逗号分隔）加入本期（@CAID）发放名单，记下其当时的部门、岗位、业务线、薪级、类型与账套；
-- 已在名单中的不重复加入；已月结的期间不能加人。回本期名单。
CREATE PROCEDURE HR_Salary_AddUser
    @CAID bigint,
    @Users varchar(8000),
    @UserID bigint = 0
AS
BEGIN
    DECLARE @SYear int, @SMonth int, @PayCounts int, @Closed int
    SELECT @SYear = SYear, @SMonth = SMonth, @PayCounts = PayCounts, @Closed = isClose FROM HR_CompanyAccount WHERE ID = @CAID
    IF @SYear IS NULL
    BEGIN
        SELECT -1 AS NS_Code, N'发薪期间不存在' AS NS_Summary
        RETURN -1
    END
    IF @Closed = 1
    BEGIN
        SELECT -2 AS NS_Code, N'该期间已月结' AS NS_Summary
        RETURN -2
    END
    INSERT INTO HR_SalaryPayRelation(CAID, UserID, SYear, SMonth, PayCounts, DepartmentID, PostID, BusinessID, SalaryLevelID, UserType, WorkType, AccountID, PayType, IsPay)
    SELECT @CAID, U.UserID, @SYear, @SMonth, @PayCounts, U.DepartmentID, U.Post, U.Business, U.SalaryLevel, U.userType, U.worktype,
        IsNull(U.SalaryAccountSet, 0), CASE WHEN IsNull(U.BankCode, '') = '' THEN 2 ELSE 1 END, 1
    FROM System_Users U
    WHERE CHARINDEX(',' + CAST(U.UserID AS varchar(20)) + ',', ',' + @Users + ',') > 0
      AND NOT EXISTS(SELECT 1 FROM HR_SalaryPayRelation P WHERE P.CAID = @CAID AND P.UserID = U.UserID)
    SELECT P.*, U.UserName, D.DepartmentName
    FROM HR_SalaryPayRelation P
    LEFT JOIN System_Users U ON P.UserID = U.UserID
    LEFT JOIN System_Department D ON P.DepartmentID = D.DepartmentID
    WHERE P.CAID = @CAID
    ORDER BY D.OrderStr, U.OrderID, P.UserID
    RETURN 0
END
GO
