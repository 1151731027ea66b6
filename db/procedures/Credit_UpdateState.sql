-- 审核：@projectId 不为空时审核单个项目（@checkType 0 通过，项目状态为 1；其余不通过，项目状态为 2），否则审核整个申报（申报状态改为 @checkType，审核意见追加 @remark）
-- @errorCount 输出：0 成功，1 没有可审核的记录
CREATE PROCEDURE Credit_UpdateState
    @userId int,
    @developId varchar(20),
    @type varchar(20),
    @checkType int,
    @remark nvarchar(max),
    @projectId varchar(20),
    @errorCount int OUTPUT
AS
BEGIN
    SET @errorCount = 0
    IF ISNULL(@projectId, '') <> ''
    BEGIN
        UPDATE Register_CompanyProject
        SET status = CASE WHEN @checkType = 0 THEN 1 ELSE 2 END
        WHERE ID = @projectId AND developId = @developId
        IF @@ROWCOUNT = 0 SET @errorCount = 1
    END
    ELSE
    BEGIN
        UPDATE Register_CompanyDeveloperInfo
        SET BeforeStatus = CONVERT(nvarchar(10), Status),
            Status = @checkType,
            AuditRemark = ISNULL(AuditRemark, '') + ISNULL(@remark, '')
        WHERE ID = @developId
        IF @@ROWCOUNT = 0 SET @errorCount = 1
    END
END
GO
