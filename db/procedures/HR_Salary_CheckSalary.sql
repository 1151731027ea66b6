-- 工资检查（月结前）：本期（@CAID）已保存的工资项（@SalaryID，如实发）逐人与其上一个月（本期之前最近一个有该项工资的月份，
-- 该月各次发放合计）比较，增减超过 @Percents% 的员工记入工资监控（HR_SalaryMonthCheckLog 一次检查一行，
-- HR_SalaryMonthCheckLogList 每人一行），回超出的人数（首列）与检查记录号。
CREATE PROCEDURE HR_Salary_CheckSalary
    @CAID bigint,
    @SalaryID nvarchar(20),
    @Percents decimal(18,2) = 20,
    @UserID bigint = 0
AS
BEGIN
    DECLARE @Month int, @CheckID bigint, @Count int
    SELECT @Month = SYear * 100 + SMonth FROM HR_CompanyAccount WHERE ID = @CAID
    IF @Month IS NULL
    BEGIN
        SELECT -1 AS NS_Code, N'发薪期间不存在' AS NS_Summary
        RETURN 0
    END
    DECLARE @This TABLE(UserID bigint, ThisMoney money, LastMonth int, LastMoney money)
    INSERT INTO @This(UserID, ThisMoney)
    SELECT UserID, Sum(PersonMoney) FROM HR_Salary WHERE CAID = @CAID AND SalaryID = @SalaryID GROUP BY UserID
    UPDATE T SET LastMonth = (SELECT Max(S.SYear * 100 + S.SMonth) FROM HR_Salary S
        WHERE S.UserID = T.UserID AND S.SalaryID = @SalaryID AND S.SYear * 100 + S.SMonth < @Month) FROM @This T
    UPDATE T SET LastMoney = IsNull((SELECT Sum(S.PersonMoney) FROM HR_Salary S
        WHERE S.UserID = T.UserID AND S.SalaryID = @SalaryID AND S.SYear * 100 + S.SMonth = T.LastMonth), 0) FROM @This T

    INSERT INTO HR_SalaryMonthCheckLog(CAID, Percents, UserCount, CreateBy, CreateDate) VALUES(@CAID, @Percents, 0, @UserID, GETDATE())
    SET @CheckID = SCOPE_IDENTITY()
    INSERT INTO HR_SalaryMonthCheckLogList(CheckID, UserID, LastMoney, ThisMoney)
    SELECT @CheckID, UserID, LastMoney, ThisMoney FROM @This
    WHERE LastMoney <> 0 AND ABS(ThisMoney - LastMoney) * 100 > ABS(LastMoney) * @Percents
    SELECT @Count = Count(*) FROM HR_SalaryMonthCheckLogList WHERE CheckID = @CheckID
    UPDATE HR_SalaryMonthCheckLog SET UserCount = @Count WHERE ID = @CheckID
    SELECT @Count AS UserCount, @CheckID AS CheckID
    RETURN 0
END
GO
