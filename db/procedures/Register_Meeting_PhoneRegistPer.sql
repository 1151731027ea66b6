-- 微信报名的人员（Register_Member）：按微信号查找，没有时按姓名与手机查找；有则更新资料（并绑定微信号），无则新增。返回人员 ID
CREATE PROCEDURE Register_Meeting_PhoneRegistPer
    @WeChatID nvarchar(100) = NULL,
    @MemberName nvarchar(100),
    @Mobile nvarchar(50),
    @EntName nvarchar(200) = NULL,
    @Province nvarchar(50) = NULL,
    @City nvarchar(50) = NULL,
    @SiteType nvarchar(100) = NULL
AS
BEGIN
    DECLARE @ID bigint
    IF IsNull(@WeChatID, '') <> ''
        SELECT @ID = MAX(ID) FROM Register_Member WHERE WeChatID = @WeChatID
    IF @ID IS NULL
        SELECT @ID = MAX(ID) FROM Register_Member WHERE MemberName = @MemberName AND Mobile = @Mobile
    IF @ID IS NULL
    BEGIN
        INSERT INTO Register_Member (RegisterID, MemberName, Mobile, WorkCompany, EntName, ShengFen, MeetSite, WeChatID, MemberType, RegisterDate)
        VALUES (@Mobile, @MemberName, @Mobile, @EntName, @EntName, @Province, @SiteType, NullIf(@WeChatID, ''), 2, GETDATE())
        SET @ID = SCOPE_IDENTITY()
    END
    ELSE
        UPDATE Register_Member SET MemberName = @MemberName, Mobile = @Mobile, WorkCompany = @EntName, EntName = @EntName,
            ShengFen = IsNull(@Province, ShengFen), MeetSite = @SiteType, WeChatID = IsNull(NullIf(@WeChatID, ''), WeChatID)
        WHERE ID = @ID
    SELECT @ID AS ID
END
GO
