-- 申请理事/常务理事（杭州页面），规则同 Register_CompanyMemberRecommen_GeneralSave
CREATE PROCEDURE Register_CompanyMemberRecommen_GeneralSaveHz
    @ErrMsg nvarchar(100) OUTPUT,
    @StatusID bigint,
    @MemberType int
AS
BEGIN
    DECLARE @rc int
    EXEC @rc = Register_CompanyMemberRecommen_GeneralSave @ErrMsg = @ErrMsg OUTPUT, @StatusID = @StatusID, @MemberType = @MemberType
    RETURN @rc
END
GO
