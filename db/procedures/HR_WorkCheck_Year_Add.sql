-- 设年假：员工（@Users 逗号分隔）@CheckYear 年应休 @YearDays 天；已有的改天数，并重算已休
CREATE PROCEDURE HR_WorkCheck_Year_Add
    @CheckYear varchar(10),
    @Users varchar(8000),
    @YearDays varchar(20),
    @UserID bigint
AS
BEGIN
    IF IsNull(@Users,'') = ''
    BEGIN
        SELECT -1 AS NS_Code, '请选择员工' AS NS_Summary
        RETURN
    END
    UPDATE HR_WorkCheckYear SET YearDays = CONVERT(decimal(18,2), @YearDays)
    WHERE CheckYear = @CheckYear AND UserID IN (SELECT F1 FROM f_splitstr(@Users, ','))
    INSERT INTO HR_WorkCheckYear(UserID, CheckYear, YearDays, UseDays, CreateUserID)
    SELECT U.UserID, CONVERT(int, @CheckYear), CONVERT(decimal(18,2), @YearDays), 0, @UserID FROM System_Users U
    WHERE U.UserID IN (SELECT F1 FROM f_splitstr(@Users, ','))
      AND NOT EXISTS(SELECT 1 FROM HR_WorkCheckYear Y WHERE Y.UserID = U.UserID AND Y.CheckYear = @CheckYear)
    EXEC HR_WorkCheck_Year_Use @Users = @Users, @UserID = @UserID
    SELECT 100 AS NS_Code, '保存成功' AS NS_Summary
END
GO
