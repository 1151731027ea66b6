-- 手机端按手机号登记会员：没有 RegisterID 为该手机号的会员时新增（密码为所给的 @PassWord），有时更新其资料；
-- 给出微信号（@WeChatID）时记在会员上
CREATE PROCEDURE Register_Member_UpPhoneMember
    @Mobile nvarchar(50),
    @MemberName nvarchar(50),
    @PostCode nvarchar(50),
    @Phone nvarchar(50),
    @Address nvarchar(200),
    @WorkCompany nvarchar(200),
    @WeChatID nvarchar(200),
    @PassWord nvarchar(100)
AS
BEGIN
    IF ISNULL(@Mobile, '') = ''
        RETURN -1
    IF EXISTS (SELECT 1 FROM Register_Member WHERE RegisterID = @Mobile)
        UPDATE Register_Member
           SET Mobile = @Mobile,
               MemberName = CASE WHEN ISNULL(@MemberName, '') = '' THEN MemberName ELSE @MemberName END,
               PostCode = CASE WHEN ISNULL(@PostCode, '') = '' THEN PostCode ELSE @PostCode END,
               Phone = CASE WHEN ISNULL(@Phone, '') = '' THEN Phone ELSE @Phone END,
               Address = CASE WHEN ISNULL(@Address, '') = '' THEN Address ELSE @Address END,
               WorkCompany = CASE WHEN ISNULL(@WorkCompany, '') = '' THEN WorkCompany ELSE @WorkCompany END,
               WeChatID = CASE WHEN ISNULL(@WeChatID, '') = '' THEN WeChatID ELSE @WeChatID END
         WHERE RegisterID = @Mobile
    ELSE
        INSERT INTO Register_Member (RegisterID, PassWord, MemberName, Mobile, Phone, PostCode, Address, WorkCompany, WeChatID, MemberType, RegisterDate, ChargePwdDate)
        VALUES (@Mobile, @PassWord, @MemberName, @Mobile, @Phone, @PostCode, @Address, @WorkCompany, @WeChatID, 0, GETDATE(), GETDATE())
    RETURN 0
END
GO
