-- 微信报名的人员（Register_Member）：按微信号查找，没有时按姓名与手机查找；有则更新资料（并绑定微信号），无则新增。返回人员 ID。
-- 单位名称可由 @EntName 或 @ComPanyName 传入
CREATE PROCEDURE Register_Meeting_PhoneRegistPer
    @WeChatID nvarchar(100) = NULL,
    @MemberName nvarchar(100),
    @Mobile nvarchar(50),
    @EntName nvarchar(200) = NULL,
    @Province nvarchar(50) = NULL,
    @City nvarchar(50) = NULL,
    @SiteType nvarchar(100) = NULL,
    @ComPanyName nvarchar(200) = NULL,
    @Sex nvarchar(10) = NULL,
    @JobTitle int = NULL,
    @NickName nvarchar(100) = NULL
AS
BEGIN
    DECLARE @ID bigint
    SET @EntName = IsNull(@EntName, @ComPanyName)
    IF IsNull(@WeChatID, '') <> ''
        SELECT @ID = MAX(ID) FROM Register_Member WHERE WeChatID = @WeChatID
    IF @ID IS NULL
        SELECT @ID = MAX(ID) FROM Register_Member WHERE MemberName = @MemberName AND Mobile = @Mobile
    IF @ID IS NULL
    BEGIN
        INSERT INTO Register_Member (RegisterID, MemberName, Mobile, WorkCompany, EntName, ShengFen, MeetSite, WeChatID, Sex, JobTitle, MemberType, RegisterDate)
        VALUES (@Mobile, @MemberName, @Mobile, @EntName, @EntName, @Province, @SiteType, NullIf(@WeChatID, ''), @Sex, @JobTitle, 2, GETDATE())
        SET @ID = SCOPE_IDENTITY()
    END
    ELSE
        UPDATE Register_Member SET MemberName = @MemberName, Mobile = @Mobile, WorkCompany = @EntName, EntName = @EntName,
            ShengFen = IsNull(@Province, ShengFen), MeetSite = IsNull(@SiteType, MeetSite), WeChatID = IsNull(NullIf(@WeChatID, ''), WeChatID),
            Sex = IsNull(@Sex, Sex), JobTitle = IsNull(@JobTitle, JobTitle)
        WHERE ID = @ID
    SELECT @ID AS ID
END
GO
