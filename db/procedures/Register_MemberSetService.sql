-- 开通会员服务：把 Register_Member.MemberServices 的第 @ServiceIndex 位（从 1 起）置为 1，不足位补 0
CREATE PROCEDURE Register_MemberSetService
    @MemberID bigint,
    @ServiceIndex smallint
AS
BEGIN
    DECLARE @s nvarchar(20)
    SELECT @s = isnull(MemberServices, '') FROM Register_Member WHERE ID = @MemberID
    IF @s IS NULL RETURN
    WHILE len(@s) < @ServiceIndex
        SET @s = @s + '0'
    SET @s = left(@s, @ServiceIndex - 1) + '1' + substring(@s, @ServiceIndex + 1, 20)
    UPDATE Register_Member SET MemberServices = @s WHERE ID = @MemberID
END
GO
