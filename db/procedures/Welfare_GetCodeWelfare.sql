-- 领取礼券福利：福利未过期且本会员未领过时，取一张未领取的券码记到本会员并记下领取；
-- @codeStr 返回券码，没有可领的券码时返回 '无'
CREATE PROCEDURE Welfare_GetCodeWelfare
    @userId varchar(32),
    @welfareId varchar(32),
    @codeStr nvarchar(100) OUTPUT
AS
BEGIN
    DECLARE @codeId bigint
    SET @codeStr = N'无'
    IF NOT EXISTS (SELECT 1 FROM Register_Welfare WHERE ID = @welfareId AND Status = 1 AND WelfareType = 0
                   AND (EndDate IS NULL OR EndDate >= GETDATE()))
        RETURN 0
    IF EXISTS (SELECT 1 FROM Register_WelfareGetCondition WHERE WelfareId = @welfareId AND MemberId = @userId)
        RETURN 0
    SELECT TOP 1 @codeId = ID, @codeStr = CodeString FROM Register_WelfareCode
     WHERE WelfareId = @welfareId AND MemberId IS NULL ORDER BY ID
    IF @codeId IS NULL
    BEGIN
        SET @codeStr = N'无'
        RETURN 0
    END
    UPDATE Register_WelfareCode SET MemberId = @userId WHERE ID = @codeId AND MemberId IS NULL
    INSERT INTO Register_WelfareGetCondition (WelfareId, MemberId, CodeString, GetTime) VALUES (@welfareId, @userId, @codeStr, GETDATE())
    RETURN 0
END
GO
