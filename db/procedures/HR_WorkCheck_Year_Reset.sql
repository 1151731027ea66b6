-- 年假清零：员工（@Users 逗号分隔，空为全部）@CheckYear 年的应休天数改为已休天数（不再有可休天数）
CREATE PROCEDURE HR_WorkCheck_Year_Reset
    @CheckYear varchar(10),
    @Users varchar(8000) = '',
    @UserID bigint
AS
BEGIN
    UPDATE HR_WorkCheckYear SET YearDays = UseDays, CreateUserID = @UserID, CreateTime = GetDate()
    WHERE CheckYear = @CheckYear AND (IsNull(@Users, '') = '' OR UserID IN (SELECT F1 FROM f_splitstr(@Users, ',')))
    SELECT 100 AS NS_Code, '已清零' AS NS_Summary
END
GO
