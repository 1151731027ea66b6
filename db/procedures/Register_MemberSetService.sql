-- 开通会员的某项业务：Register_Member.MemberServices 第 @ServiceIndex 位（从 1 起，共 5 位）置为 1
CREATE PROCEDURE Register_MemberSetService
    @MemberID bigint,
    @ServiceIndex smallint
AS
BEGIN
    IF @ServiceIndex < 1 OR @ServiceIndex > 5
        RETURN -1
    UPDATE Register_Member
       SET MemberServices = STUFF(LEFT(ISNULL(MemberServices, '') + '00000', 5), @ServiceIndex, 1, '1')
     WHERE ID = @MemberID
    RETURN 0
END
GO
