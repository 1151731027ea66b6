-- 保存花名册查询：用户 @UserID 的查询 @SearchName（同名的覆盖）的条件 @Condition，返回该用户的全部保存查询
CREATE PROCEDURE HR_UserRosterSearch_Query
    @UserID bigint,
    @SearchName nvarchar(100),
    @Condition nvarchar(max)
AS
BEGIN
    IF IsNull(@SearchName, '') <> ''
    BEGIN
        IF EXISTS(SELECT 1 FROM HR_UserRosterSearch WHERE UserID = @UserID AND SearchName = @SearchName)
            UPDATE HR_UserRosterSearch SET Condition = @Condition, CreateTime = GetDate() WHERE UserID = @UserID AND SearchName = @SearchName
        ELSE
            INSERT INTO HR_UserRosterSearch(UserID, SearchName, Condition) VALUES(@UserID, @SearchName, @Condition)
    END
    SELECT ID, UserID, SearchName, Condition, CreateTime FROM HR_UserRosterSearch WHERE UserID = @UserID ORDER BY ID
END
GO
