-- 调整一条年假记录（@ID）的应休天数 @YearDays；应休天数不能少于已休天数。结果为 Code、Summary
CREATE PROCEDURE HR_WorkCheck_Year_Set
    @ID varchar(20),
    @YearDays varchar(20),
    @UserID bigint
AS
BEGIN
    DECLARE @Use decimal(18,2)
    SELECT @Use = UseDays FROM HR_WorkCheckYear WHERE ID = @ID
    IF @Use IS NULL
    BEGIN
        SELECT -1 AS Code, '年假记录不存在' AS Summary
        RETURN
    END
    IF CONVERT(decimal(18,2), @YearDays) < @Use
    BEGIN
        SELECT -2 AS Code, '应休天数不能少于已休天数' AS Summary
        RETURN
    END
    UPDATE HR_WorkCheckYear SET YearDays = CONVERT(decimal(18,2), @YearDays), CreateUserID = @UserID, CreateTime = GetDate() WHERE ID = @ID
    SELECT 100 AS Code, '保存成功' AS Summary
END
GO
