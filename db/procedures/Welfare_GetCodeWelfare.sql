-- 领取礼券：给会员一个未领取的编码并记下领取；已领过的返回原编码，领完时 @codeStr 为 '无'
CREATE PROCEDURE Welfare_GetCodeWelfare
    @userId varchar(32),
    @welfareId varchar(32),
    @codeStr nvarchar(100) OUTPUT
AS
BEGIN
    SET @codeStr = NULL
    SELECT TOP 1 @codeStr = CodeString FROM Register_WelfareCode WHERE WelfareId = @welfareId AND MemberId = @userId
    IF @codeStr IS NOT NULL RETURN 0
    DECLARE @codeId bigint
    SELECT TOP 1 @codeId = ID, @codeStr = CodeString FROM Register_WelfareCode WHERE WelfareId = @welfareId AND MemberId IS NULL ORDER BY ID
    IF @codeId IS NULL
    BEGIN
        SET @codeStr = N'无'
        RETURN 0
    END
    UPDATE Register_WelfareCode SET MemberId = @userId, GetTime = GETDATE() WHERE ID = @codeId AND MemberId IS NULL
    INSERT INTO Register_WelfareGetCondition (WelfareId, MemberId, CodeString, GetTime)
    VALUES (@welfareId, @userId, @codeStr, CONVERT(varchar(10), GETDATE(), 120))
END
GO
