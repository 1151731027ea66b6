-- 申请理事（MemberType 5）/常务理事（MemberType 6）：正式会员（状态 6）按单位资料新建推荐表（填写中，意向职位即申请类型），
-- 理事推荐表记入单位的 CouncilID、常务理事推荐表记入 EexCouncilID，状态记录的 GeneralStatus 置为 0（填写中）。
-- 已有未完结（0/1/2）的同类推荐表时沿用该表。成功时 @ErrMsg 为推荐表ID；失败 RETURN -1，@ErrMsg 为原因
CREATE PROCEDURE Register_CompanyMemberRecommen_GeneralSave
    @ErrMsg nvarchar(100) OUTPUT,
    @StatusID bigint,
    @MemberType int
AS
BEGIN
    DECLARE @MemberID bigint, @CompanyMemberID bigint, @RecommenID bigint
    IF @MemberType NOT IN (5, 6)
    BEGIN
        SET @ErrMsg = N'申请类型有误'
        RETURN -1
    END
    SELECT @MemberID = MemberID FROM Register_CompanyMember_Status WHERE ID = @StatusID AND Status = 6
    IF @MemberID IS NULL
    BEGIN
        SET @ErrMsg = N'正式会员才能申请'
        RETURN -1
    END
    SELECT @CompanyMemberID = ID FROM Register_CompanyMember WHERE StatusID = @StatusID
    SELECT @RecommenID = MAX(ID) FROM Register_CompanyMemberRecommen
        WHERE MemberID = @MemberID AND MemberType = @MemberType AND Status IN (0, 1, 2)
    IF @RecommenID IS NULL
    BEGIN
        INSERT INTO Register_CompanyMemberRecommen (MemberID, CompanyMemberID, MemberType, Status, CreateDate,
            CompanyName, ContactName, ContactJob, ContactMail, ContactMobile, CompanyType, WillingPosition)
        SELECT MemberID, ID, @MemberType, 0, GETDATE(),
            CompanyName, ContactName, ContactJob, ContactMail, ContactMobile, CompanyType, @MemberType
        FROM Register_CompanyMember WHERE ID = @CompanyMemberID
        SET @RecommenID = SCOPE_IDENTITY()
        IF @MemberType = 5
            UPDATE Register_CompanyMember SET CouncilID = @RecommenID WHERE ID = @CompanyMemberID
        ELSE
            UPDATE Register_CompanyMember SET EexCouncilID = @RecommenID WHERE ID = @CompanyMemberID
        UPDATE Register_CompanyMember_Status SET GeneralStatus = 0 WHERE ID = @StatusID
    END
    SET @ErrMsg = CAST(@RecommenID AS nvarchar(20))
END
GO
