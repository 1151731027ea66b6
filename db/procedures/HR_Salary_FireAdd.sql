-- 离职工资：为已离职员工（@FireUserID，IsDifficulty=3，离职日期 System_Users.Children）在离职当月另开一次发放
-- （HR_CompanyAccount：该月 PayCounts 取最大加一，FlowStatus=-1；该月已有未月结的离职发放则共用），
-- 把该员工按当时的部门、岗位等加入发放名单（IsFire=1，PayMonth 为离职月份 yyyyMM），回该次发放的 CAID；
-- 该员工当月已有离职发放时不重复加入，回原来的 CAID；离职当月已月结的不能再发。工资随后按本期（CAID）计算。
CREATE PROCEDURE HR_Salary_FireAdd
    @FireUserID bigint,
    @UserID bigint = 0
AS
BEGIN
    DECLARE @FireDate datetime, @SYear int, @SMonth int, @PayMonth varchar(10), @CAID bigint, @PayCounts int
    SELECT @FireDate = Children FROM System_Users WHERE UserID = @FireUserID AND IsDifficulty = 3
    IF @FireDate IS NULL
    BEGIN
        SELECT -1 AS NS_Code, N'该员工没有办理离职' AS NS_Summary
        RETURN -1
    END
    SELECT @SYear = YEAR(@FireDate), @SMonth = MONTH(@FireDate)
    SET @PayMonth = CAST(@SYear * 100 + @SMonth AS varchar(10))

    SELECT TOP 1 @CAID = S.CAID FROM HR_SalaryPayRelation S INNER JOIN HR_CompanyAccount A ON S.CAID = A.ID
    WHERE S.UserID = @FireUserID AND S.PayMonth = @PayMonth AND A.FlowStatus = -1
    IF @CAID IS NOT NULL
    BEGIN
        SELECT @CAID AS CAID
        RETURN 0
    END

    IF EXISTS(SELECT 1 FROM HR_CompanyAccount WHERE SYear = @SYear AND SMonth = @SMonth AND isClose = 1)
    BEGIN
        SELECT -2 AS NS_Code, N'离职当月已月结' AS NS_Summary
        RETURN -2
    END
    SELECT TOP 1 @CAID = ID FROM HR_CompanyAccount WHERE SYear = @SYear AND SMonth = @SMonth AND FlowStatus = -1 AND isClose = 0 ORDER BY ID DESC
    IF @CAID IS NULL
    BEGIN
        SELECT @PayCounts = IsNull(Max(PayCounts), 0) + 1 FROM HR_CompanyAccount WHERE SYear = @SYear AND SMonth = @SMonth
        INSERT INTO HR_CompanyAccount(SYear, SMonth, PayCounts, isClose, FlowStatus, OpDate, ActionUserID, Remark)
        VALUES(@SYear, @SMonth, @PayCounts, 0, -1, GETDATE(), @UserID, N'离职工资')
        SET @CAID = SCOPE_IDENTITY()
    END
    SELECT @PayCounts = PayCounts FROM HR_CompanyAccount WHERE ID = @CAID

    INSERT INTO HR_SalaryPayRelation(CAID, UserID, SYear, SMonth, PayCounts, DepartmentID, PostID, BusinessID, SalaryLevelID, UserType, WorkType, AccountID, PayType, IsPay, IsFire, PayMonth)
    SELECT @CAID, U.UserID, @SYear, @SMonth, @PayCounts, U.DepartmentID, U.Post, U.Business, U.SalaryLevel, U.userType, U.worktype,
        IsNull(U.SalaryAccountSet, 0), CASE WHEN IsNull(U.BankCode, '') = '' THEN 2 ELSE 1 END, 1, 1, @PayMonth
    FROM System_Users U WHERE U.UserID = @FireUserID
    SELECT @CAID AS CAID
    RETURN 0
END
GO
