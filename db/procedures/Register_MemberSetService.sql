-- 会员开启某项业务：MemberServices 的第 @ServiceIndex 位（从 0 起）置 1
CREATE PROCEDURE Register_MemberSetService
    @MemberID bigint,
    @ServiceIndex smallint
AS
BEGIN
    DECLARE @s nvarchar(20)
    SELECT @s = LEFT(ISNULL(MemberServices, '') + '00000', 20) FROM Register_Member WHERE ID=@MemberID
    IF @s IS NULL RETURN -1
    UPDATE Register_Member SET MemberServices = LEFT(@s, @ServiceIndex) + '1' + SUBSTRING(@s, @ServiceIndex + 2, 20) WHERE ID=@MemberID
    RETURN 0
END
GO
