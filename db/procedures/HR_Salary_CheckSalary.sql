-- 工资检查（监控）：本期（@CAID）每人工资与上月（上一个发放月份的全部发放）相比，变动超过 @Percents% 的记一次检查
-- （HR_SalaryMonthCheckLog）及其人员明细（HR_SalaryMonthCheckLogList，LastMoney 上月，ThisMoney 本期）。
-- 金额为 @SalaryID 工资项（空为全部项之和）；只比较上月也发放的人。回一行：变动超限的人数。
CREATE PROCEDURE HR_Salary_CheckSalary
    @CAID bigint,
    @Percents decimal(18,2) = 0,
    @SalaryID nvarchar(20) = NULL,
    @UserID bigint = 0
AS
BEGIN
    DECLARE @SYear int, @SMonth int, @LYear int, @LMonth int, @CheckID bigint, @Count int
    SELECT @SYear = SYear, @SMonth = SMonth FROM HR_CompanyAccount WHERE ID = @CAID
    IF @SYear IS NULL
    BEGIN
        SELECT -1 AS Code, N'发薪期间不存在' AS Summary
        RETURN -1
    END
    SELECT @LYear = CASE WHEN @SMonth = 1 THEN @SYear - 1 ELSE @SYear END, @LMonth = CASE WHEN @SMonth = 1 THEN 12 ELSE @SMonth - 1 END

    CREATE TABLE #Money(UserID bigint, LastMoney money, ThisMoney money)
    INSERT INTO #Money(UserID, LastMoney, ThisMoney)
    SELECT S.UserID,
        Sum(CASE WHEN S.SYear = @LYear AND S.SMonth = @LMonth THEN S.PersonMoney ELSE 0 END),
        Sum(CASE WHEN S.CAID = @CAID THEN S.PersonMoney ELSE 0 END)
    FROM HR_Salary S
    WHERE (S.CAID = @CAID OR (S.SYear = @LYear AND S.SMonth = @LMonth))
      AND (IsNull(@SalaryID, '') = '' OR S.SalaryID = @SalaryID)
    GROUP BY S.UserID
    DELETE FROM #Money WHERE LastMoney = 0
      OR NOT EXISTS(SELECT 1 FROM HR_SalaryPayRelation P WHERE P.CAID = @CAID AND P.UserID = #Money.UserID)
      OR Abs(ThisMoney - LastMoney) * 100 <= Abs(LastMoney) * IsNull(@Percents, 0)
    SELECT @Count = Count(*) FROM #Money

    INSERT INTO HR_SalaryMonthCheckLog(CAID, Percents, UserCount, CreateBy, CreateDate)
    VALUES(@CAID, @Percents, @Count, @UserID, GETDATE())
    SET @CheckID = SCOPE_IDENTITY()
    INSERT INTO HR_SalaryMonthCheckLogList(CheckID, UserID, LastMoney, ThisMoney)
    SELECT @CheckID, UserID, LastMoney, ThisMoney FROM #Money
    DROP TABLE #Money
    SELECT @Count AS UserCount, @CheckID AS CheckID
    RETURN 0
END
GO
