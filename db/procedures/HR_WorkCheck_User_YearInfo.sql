-- 员工（@UserID）@CheckYear 年的假期：年假应休、已休（计入年假的考勤按考勤月结所属年份合计）、可休，
-- 调休存入（ExchangingHolidayType=1）、已用（=2）与可用
CREATE PROCEDURE HR_WorkCheck_User_YearInfo
    @UserID varchar(20),
    @CheckYear varchar(10) = ''
AS
BEGIN
    IF IsNull(@CheckYear, '') = '' SET @CheckYear = CONVERT(varchar(4), YEAR(GetDate()))
    DECLARE @Use TABLE(IsYear int, Exchange int, Number decimal(18,2))
    INSERT INTO @Use(IsYear, Exchange, Number)
    SELECT IsNull(W.IsYear, 0), IsNull(W.ExchangingHolidayType, 0), IsNull(A.Number, 0) FROM HR_WorkCheck A
    INNER JOIN HR_WorkCheckType W ON A.WorkCheckType = W.ID
    INNER JOIN HR_MonthClosing M ON A.CheckDate >= M.BeginDate AND A.CheckDate <= M.EndDate
    WHERE A.UserID = @UserID AND M.CloseMonth / 100 = @CheckYear
    DECLARE @YearDays decimal(18,2), @UseDays decimal(18,2), @In decimal(18,2), @Out decimal(18,2)
    SELECT @YearDays = IsNull(Sum(YearDays), 0) FROM HR_WorkCheckYear WHERE UserID = @UserID AND CheckYear = @CheckYear
    SELECT @UseDays = IsNull(Sum(Number), 0) FROM @Use WHERE IsYear = 1
    SELECT @In = IsNull(Sum(Number), 0) FROM @Use WHERE Exchange = 1
    SELECT @Out = IsNull(Sum(Number), 0) FROM @Use WHERE Exchange = 2
    SELECT U.UserID, U.UserName, CONVERT(int, @CheckYear) AS CheckYear, @YearDays AS YearDays, @UseDays AS UseDays, @YearDays - @UseDays AS RemainDays,
        @In AS ExchangeDays, @Out AS ExchangeUseDays, @In - @Out AS ExchangeRemainDays
    FROM System_Users U WHERE U.UserID = @UserID
END
GO
