-- 取账期（@Month 为 yyyyMM）的起止日期：有月结设置（HR_MonthClosing）的用设置，否则为自然月
CREATE PROCEDURE HR_MonthClosing_GetDate
    @Month int,
    @BeginDate varchar(20) OUTPUT,
    @EndDate varchar(20) OUTPUT
AS
BEGIN
    SELECT @BeginDate = NULL, @EndDate = NULL
    SELECT @BeginDate = CONVERT(varchar(10), BeginDate, 23), @EndDate = CONVERT(varchar(10), EndDate, 23) FROM HR_MonthClosing WHERE CloseMonth = @Month
    IF @BeginDate IS NULL
    BEGIN
        DECLARE @First datetime
        SET @First = CONVERT(datetime, CONVERT(varchar(6), @Month) + '01')
        SET @BeginDate = CONVERT(varchar(10), @First, 23)
        SET @EndDate = CONVERT(varchar(10), DateAdd(day, -1, DateAdd(month, 1, @First)), 23)
    END
END
GO
