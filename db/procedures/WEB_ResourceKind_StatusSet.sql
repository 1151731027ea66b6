-- 启用、禁用信息类别：把类别 @KindID（可逗号分隔多个）及其各级下级的 Status 设为 @Status（1 启用，0 禁用）。
-- 禁用的类别不再列在首页与查询条件里（Status=1 才列）。回 NS_Code 100 与改动的类别数；类别不存在回 -2。
CREATE PROCEDURE WEB_ResourceKind_StatusSet
    @KindID varchar(2000),
    @Status int
AS
BEGIN
    DECLARE @Kinds TABLE(KindID varchar(20))
    DECLARE @n int
    INSERT INTO @Kinds(KindID) SELECT KindID FROM WEB_ResourceKind WHERE KindID IN (SELECT F1 FROM f_splitstr(@KindID, ','))
    IF NOT EXISTS(SELECT 1 FROM @Kinds)
    BEGIN
        SELECT -2 AS NS_Code, N'类别不存在' AS NS_Summary
        RETURN 0
    END
    SET @n = 1
    WHILE @n > 0
    BEGIN
        INSERT INTO @Kinds(KindID)
        SELECT K.KindID FROM WEB_ResourceKind K
        WHERE K.Parent IN (SELECT KindID FROM @Kinds) AND K.KindID NOT IN (SELECT KindID FROM @Kinds)
        SET @n = @@ROWCOUNT
    END
    UPDATE WEB_ResourceKind SET Status = @Status WHERE KindID IN (SELECT KindID FROM @Kinds)
    SET @n = @@ROWCOUNT
    SELECT 100 AS NS_Code, N'已设置' + CAST(@n AS nvarchar(20)) + N'个类别' AS NS_Summary, @n AS KindCount
    RETURN 0
END
GO
